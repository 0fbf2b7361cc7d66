/*
 * Provides a window for building one request frame in hexadecimal, sending it through the EOL
 * testing view model and showing the device's reply. A radio button picks the mode: a protocol
 * frame made from an object ID, a read/write choice and an optional data field, or a free-text
 * frame sent as raw bytes. Key handlers group typed hex into space-separated pairs, and patterns
 * held in each control's Tag screen other typing and pastes. On Send, ValidateData parses the
 * active text box into bytes, these travel to the view model inside CustomFrameData, and the reply
 * bytes come back in the same object for display.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DPI;
using PRINENOR.Controls.ViewModels.EOLTestingViewModel;

namespace PRINENOR.Controls.Views.EOLTesting
{
    /// <summary>
    /// Interaction logic for CustomFrameBuilder.xaml
    /// </summary>
    public partial class CustomFrameBuilder : VAWindowControl
    {
        #region Private Fields

        /// <summary>
        /// Supplies the ResourceProvider used for the window's labels and the error message box.
        /// </summary>
        private readonly DeviceUI _device;
        /// <summary>
        /// Performs the actual frame exchange with the device in Btn_Send_Click.
        /// </summary>
        private readonly EOLTestingViewModel _viewModel;

        /// <summary>
        /// Single space shared by the typing formatter, the hex parser and the response formatter,
        /// so text the user types parses back byte by byte.
        /// </summary>
        private const char DELIMITER = ' ';

        #endregion Private Fields

        #region Constructor

        public CustomFrameBuilder(DeviceUI device, EOLTestingViewModel viewModel)
        {
            _device = device;
            _viewModel = viewModel;
            // ApplyLabels must run after InitializeComponent, because it writes to the named
            // controls that InitializeComponent creates.
            InitializeComponent();
            ApplyLabels();
        }

        #endregion Constructor

        #region Private Methods & Events

        /// <summary>
        /// Close button click event
        /// </summary>
        /// <param name="sender">sender Of Btn_Close_Click</param>
        /// <param name="e">(e) RoutedEventArgs</param>
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// To validate data
        /// </summary>
        /// <param name="sender">Sender of TxtBx_PreviewTextInput</param>
        /// <param name="e">(e) TextCompositionEventArgs</param>
        private void TxtBx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The sender's Tag holds a regular expression pattern; setting Handled to true drops
            // the typed text when it does not match.
            e.Handled = !IsTextAllowed(e.Text, (sender as FrameworkElement).Tag.ToString());
        }

        /// <summary>
        /// To validate pasted data
        /// </summary>
        /// <param name="sender">sender of TextBoxPasting</param>
        /// <param name="e">e DataObjectPastingEventArgs</param>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Any paste that is not plain string data is cancelled outright, as is a string that
            // fails the Tag pattern of the target box.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(clipboard, (sender as FrameworkElement).Tag.ToString()))
                {
                    e.CancelCommand();
                }
            }
            else
                e.CancelCommand();
        }

        /// <summary>
        /// To send message to device
        /// </summary>
        /// <param name="sender">sender of Btn_Click</param>
        /// <param name="e">e for Routed Event Args</param>
        private void Btn_Send_Click(object sender, RoutedEventArgs e)
        {
            // Both response boxes are cleared first, so a failed validation leaves no stale reply
            // from an earlier send on screen.
            TxtBx_Response.Text = string.Empty;
            TxtBx_FreeFrameResponse.Text = string.Empty;

            if (ValidateData(out byte[] dataByte))
            {
                CustomFrameData data = new CustomFrameData();
                
                if (RBtn_CustomFrame.IsChecked == true)
                {
                    data.IsFreeTextFrame = false;
                    data.objectId = Convert.ToInt32(NumTxtBx_ObjectId.Value);
                    // Index 0 means read, so no request bytes are attached; any other index is
                    // treated as a write carrying the parsed data field.
                    if (Cmb_OperationType.SelectedIndex == 0)
                        data.IsReadOperation = true;
                    else
                    {
                        data.IsReadOperation = false;
                        data.RequestByteFrame = dataByte;
                    }
                }
                else
                {
                    data.IsFreeTextFrame = true;
                    data.RequestByteFrame = dataByte;
                }

                // The view model fills ResponseByteFrame on the same object passed by reference; a
                // null value after the call is shown as a timeout.
                _viewModel.ReadWriteCustomFrame(ref data);

                if (data.ResponseByteFrame != null)
                {
                    // The reply goes to the response box of whichever mode is selected at this
                    // point, green for bytes received and red for no response.
                    if (RBtn_CustomFrame.IsChecked == true)
                    {
                        TxtBx_Response.Text = ConverToHexaValue(data.ResponseByteFrame);
                        TxtBx_Response.Foreground = Brushes.Green;
                    }
                    else
                    {
                        TxtBx_FreeFrameResponse.Text = ConverToHexaValue(data.ResponseByteFrame);
                        TxtBx_FreeFrameResponse.Foreground = Brushes.Green;
                    }
                }
                else
                {
                    if (RBtn_CustomFrame.IsChecked == true)
                    {
                        TxtBx_Response.Text = "Timeout Error: No response from device";
                        TxtBx_Response.Foreground = Brushes.Red;
                    }
                    else
                    {
                        TxtBx_FreeFrameResponse.Text = "Timeout Error: No response from device";
                        TxtBx_FreeFrameResponse.Foreground = Brushes.Red;
                    }
                }
            }
            else
                VAMessageBox.Show(_device.ResourceProvider, "Frame data not Valid.", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
        }

        /// <summary>
        /// Pasting handler of the hex data text boxes
        /// </summary>
        private void TxtBx_DataFieldPasting(object sender, DataObjectPastingEventArgs e)
        {
        }

        private void TxtBx_HexCodePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var data = sender as TextBox;
            // Only a single hex digit per keystroke passes; anything else, including a typed
            // space, is blocked by setting Handled to true.
            Regex regex = new Regex(@"^([A-Fa-f0-9])$");

            if (regex.IsMatch(e.Text) && data != null)
            {
                // The new character is assumed to land at the end of the text, so the last
                // space-separated group shows how long the current byte would become.
                string[] dataArray = (data.Text + e.Text).Split(DELIMITER);

                // To add space after every 2 character
                if (dataArray[dataArray.Length - 1].Length == 2)
                {
                    // Example: text "0A 1" plus typed "F" gives last group "1F", so the text
                    // becomes "0A 1F " with the character upper-cased and a space already added
                    // for the next byte.
                    data.Text = data.Text + e.Text.ToUpper() + DELIMITER;
                    data.CaretIndex = data.Text.Length;
                    e.Handled = true;
                }
                else if (dataArray[dataArray.Length - 1].Length > 2)
                {
                    // Handles a last group already longer than two characters, such as hex typed
                    // into the box without separators, by rebuilding its tail and moving the caret
                    // to the end.
                    string firstString = dataArray[dataArray.Length - 1].Substring(0, 2);
                    string remainingString = dataArray[dataArray.Length - 1].Replace(firstString, Convert.ToString(DELIMITER));
                    data.Text = data.Text + remainingString.ToUpper();
                    data.CaretIndex = data.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    // A first digit of a new byte is left to the text box's normal input handling,
                    // so it is inserted as typed and not upper-cased.
                    e.Handled = false;
                }
            }
            else
            { 
                e.Handled = true;
            }
        }

        private void Cmb_OperationType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check is needed because SelectionChanged can fire while InitializeComponent
            // is still building the window, before the response box exists.
            if (TxtBx_Response != null)
                TxtBx_Response.Text = string.Empty;
        }

        private void Btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            // Only the fields of the active mode are cleared; the other mode's request and
            // response are kept.
            if (RBtn_CustomFrame.IsChecked == true)
            {
                TxtBx_DataField.Text = string.Empty;
                TxtBx_Response.Text = string.Empty;
            }
            else
            { 
                TxtBx_FreeFrameMessage.Text = string.Empty;
                TxtBx_FreeFrameResponse.Text = string.Empty;
            }
        }

        /// <summary>
        /// Apply labels of the screen
        /// </summary>
        private void ApplyLabels()
        {
            // If any resource lookup throws, the exception is logged and the controls after it
            // keep their XAML text instead of closing the window.
            try
            {
                this.Title = _device.ResourceProvider.GetString("res_CustomFrame");
                LBL_SelectFrameType.Text = _device.ResourceProvider.GetString("res_SelectFrameType");
                RBtn_CustomFrame.Content = _device.ResourceProvider.GetString("res_AManagerProtocol");
                RBtn_FreeFrame.Content = _device.ResourceProvider.GetString("res_FreeText");
                LBL_ObjectID.Text = _device.ResourceProvider.GetString("res_ObjectID");
                Lbl_Type.Text = _device.ResourceProvider.GetString("res_Type");
                Lbl_DataField.Text = _device.ResourceProvider.GetString("res_DataField");
                Lbl_Response.Text = _device.ResourceProvider.GetString("res_ResponseHEX");
                Lbl_FreeFrameMessage.Text = _device.ResourceProvider.GetString("res_MessageHEX");
                Lbl_FreeFrameResponse.Text = _device.ResourceProvider.GetString("res_ResponseHEX");
                Btn_Clear.Content = _device.ResourceProvider.GetString("res_Clear");
                Btn_Send.Content = _device.ResourceProvider.GetString("res_Send");
                btnClose.Content = _device.ResourceProvider.GetString("res_Close");
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, $"{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name}.{System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name}.{System.Reflection.MethodInfo.GetCurrentMethod().Name}", "Exception occurred while applying labels for Custom Frame builder screen.", ex);
            }
        }

        /// <summary>
        /// To validate entered data in textbox
        /// </summary>
        /// <param name="text">entered data</param>
        /// <param name="regExpression">Validation parameter</param>
        /// <returns>true if allowed</returns>
        private static bool IsTextAllowed(string text, string regExpression)
        {
            // The pattern is compiled on each call, and IsMatch succeeds on a match anywhere in
            // the text unless the pattern itself is anchored.
            Regex regex = new Regex(regExpression); //To regularise entered data
            return regex.IsMatch(text);
        }

        /// <summary>
        /// To validate the frame data
        /// </summary>
        /// <returns>true if validated</returns>
        private bool ValidateData(out byte[] dataByte)
        {
            // dataByte stays null for a protocol read, which Btn_Send_Click never reads in that
            // case.
            dataByte = null;
            if (RBtn_CustomFrame.IsChecked == true)
            { 
                if (NumTxtBx_ObjectId.Value == null) //To check objectID should not be null
                    return false;
                // Only index 1 gets data checks here, while Btn_Send_Click treats every non-zero
                // index as a write.
                if (Cmb_OperationType.SelectedIndex == 1) // for write operation
                {
                    if (string.IsNullOrEmpty(TxtBx_DataField.Text)) // To check textbox should not be empty
                        return false;
                    // Text that passes the empty check but holds only spaces still fails, because
                    // parsing then yields null.
                    dataByte = ConvertHexStringToByteArray(TxtBx_DataField.Text);

                    if (dataByte == null)
                        return false;
                    return true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(TxtBx_FreeFrameMessage.Text)) // To check textbox should not be empty
                    return false;

                dataByte = ConvertHexStringToByteArray(TxtBx_FreeFrameMessage.Text);

                if (dataByte == null)
                    return false;


                return true;
            }

            // A protocol read needs only an object ID, so it is valid without any data field.
            return true; // for read operation
        }

        private byte[] ConvertHexStringToByteArray(string HexStringWithDelimiter)
        {
            // Example: "0A FF" splits into "0A" and "FF", giving bytes 0x0A and 0xFF; a double
            // space produces an empty token that fails parsing, making the whole result null.
            string[] hexValuesSplit = HexStringWithDelimiter.Trim().Split(DELIMITER);
            byte[] convertedBytesArray = new byte[hexValuesSplit.Length];
            for (int Index = 0; Index < convertedBytesArray.Length; Index++)
            {
                // A token that does not fit in a byte, such as "1FF", also fails TryParse and
                // rejects the whole frame.
                if (byte.TryParse(hexValuesSplit[Index], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte convertedValue))
                {
                    convertedBytesArray[Index] = convertedValue;
                }
                else
                {
                    return null;
                }
            }
            return convertedBytesArray;
        }

        private string ConverToHexaValue(byte[] bytes)
        {
            // BitConverter gives upper-case pairs joined by dashes, for example "0A-FF", which
            // become "0A FF" to match the input format; an empty array gives an empty string.
            var hex = BitConverter.ToString(bytes);

            if (!string.IsNullOrEmpty(hex) && hex.Contains("-"))
            {
                hex = hex.Replace("-", Convert.ToString(DELIMITER));
            }
            return hex;
        }
        #endregion Private Methods & Events
    }
}
