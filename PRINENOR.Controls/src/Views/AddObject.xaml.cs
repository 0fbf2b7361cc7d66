/*
 * A WPF dialog that either adds a new uploader group object or edits the value of an existing one,
 * working on the UPLOADERGROUPOBJECT it receives as its DataContext. The constructor localises
 * every label, fills the combo boxes from the UPLOADER's group list and UI filters, and in edit
 * mode locks every field except the value. Choosing a type in CmbBx_Type decides which value
 * editor is visible: plain text, enum combo, numeric box, date picker, time picker or hex box. The
 * Add/Update click validates according to the mode and the visible editor, writes the normalised
 * value back, sets IsValid, recolours BGCOLOR and closes. Cancel closes and, in edit mode,
 * restores the value held when the dialog opened.
 */
using DPI.Network;
using Microsoft.Windows.Controls;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using PRINENOR.Controls;
using System.Text.RegularExpressions;
using File = System.IO.File;
using Path = System.IO.Path;
using Xceed.Wpf.Toolkit;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for AddObject.xaml
    /// </summary>
    public partial class AddObject : VAWindowControl
    {
        /// <summary>
        /// Supplies the ResourceProvider used for every label, title and message box in this
        /// dialog.
        /// </summary>
        DeviceUI _device;
        /// <summary>
        /// VALUE as it was when the dialog opened in edit mode; Cancel writes it back so changes
        /// made while the dialog was open are undone.
        /// </summary>
        string _originalValue;
        /// <summary>
        /// Fixed at construction; it chooses the labels, which fields are editable, which branch of
        /// the click handler runs and how each type's editor is set up.
        /// </summary>
        bool _isEditOperation;
        /// <summary>
        /// Starts false and becomes true only when the click handler accepts the input, so closing
        /// through Cancel leaves it false.
        /// </summary>
        public bool IsValid { get; set; }

        public AddObject(DeviceUI device, string groupName, UPLOADERGROUPOBJECT uploaderGroupObj, UPLOADER uploaderObj, bool IsEditOperation)
        {
            InitializeComponent();
            _device = device;
            // Must be assigned before ApplyLabels, which reads it to pick the title and the main
            // button text.
            _isEditOperation = IsEditOperation;
            ApplyLabels();
            AddItemsToCmbBox(uploaderObj);

            if (IsEditOperation)
            {
                CmbBx_GroupName.Text = groupName;
                // Captured before any editing so btn_Cancel_Click can restore it.
                _originalValue = uploaderGroupObj.VALUE;
                // In edit mode only the value can change, so every descriptive field is locked and
                // the current value is shown beside the editor.
                DisableAllControls();
                Lbl_CurrentActuatorValue.Visibility = Txt_CurrentActuatorValue.Visibility = Visibility.Visible;
            }
            else
            {
                // New objects may use a group name or unit that is not yet in the lists, so these
                // two combos accept typed text.
                CmbBx_GroupName.IsEditable = true;
                CmbBx_Unit.IsEditable = true;
            }           

            DataContext = uploaderGroupObj;

            IsValid = false;
        }

        #region private method ...
        /// <summary>
        /// Each label text is looked up by resource key through the device's ResourceProvider; only
        /// the title and the main button differ between add and edit mode.
        /// </summary>
        private void ApplyLabels()
        {
            if(_isEditOperation)
            {
                Title = _device.ResourceProvider.GetString("res_EditObjectValue");
                btn_Add.Content = _device.ResourceProvider.GetString("res_update");
            }
            else
            {
                Title = _device.ResourceProvider.GetString("res_AddObjectWindowTitle");
                btn_Add.Content = _device.ResourceProvider.GetString("res_Add");
            }
            Lbl_GroupName.Content = _device.ResourceProvider.GetString("res_GroupName");
            Lbl_ParameterName.Content = _device.ResourceProvider.GetString("res_ParameterName");
            Lbl_ObjectId.Content = _device.ResourceProvider.GetString("res_ObjectID");
            Lbl_Mask.Content = _device.ResourceProvider.GetString("res_Mask");
            Lbl_Type.Content = _device.ResourceProvider.GetString("res_Type");
            Lbl_Size.Content = _device.ResourceProvider.GetString("res_Size");
            Lbl_RW.Content = _device.ResourceProvider.GetString("res_RW");
            Lbl_Unit.Content = _device.ResourceProvider.GetString("res_Unit");
            Lbl_SaclingFactor.Content = _device.ResourceProvider.GetString("res_ScalingFactor");
            Lbl_SubsetType.Content = _device.ResourceProvider.GetString("res_Subset");
            Lbl_MinValue.Content = _device.ResourceProvider.GetString("res_Minimum");
            Lbl_MaxValue.Content = _device.ResourceProvider.GetString("res_Maximum");
            Lbl_DefaultValue.Content = _device.ResourceProvider.GetString("res_DefaultValue");
            Lbl_CurrentActuatorValue.Content = _device.ResourceProvider.GetString("res_CurrentValue");
            Lbl_Value.Content = _device.ResourceProvider.GetString("res_Value");
            Lbl_Note.Content = _device.ResourceProvider.GetString("res_Notes");
            btn_Cancel.Content = _device.ResourceProvider.GetString("res_Cancel");
        }
        /// <summary>
        /// Group names come from GROUP_LIST; the other lists come from the UI_FILTERS entry whose
        /// upper-cased NAME is TYPE, RW, ENG_UNIT or SUBSET. When no filter matches, FirstOrDefault
        /// yields null and the ?. leaves that combo with no items.
        /// </summary>
        private void AddItemsToCmbBox(UPLOADER uploaderObj)
        {
            CmbBx_GroupName.ItemsSource = uploaderObj.GROUP_LIST.Select(obj => obj.NAME).ToList();
            CmbBx_Type.ItemsSource = uploaderObj.UI_FILTERS.Where(obj => obj.NAME.ToUpper().Equals("TYPE")).FirstOrDefault()?.ITEMS;
            CmbBx_RW.ItemsSource = uploaderObj.UI_FILTERS.Where(obj => obj.NAME.ToUpper().Equals("RW")).FirstOrDefault()?.ITEMS;
            CmbBx_Unit.ItemsSource = uploaderObj.UI_FILTERS.Where(obj => obj.NAME.ToUpper().Equals("ENG_UNIT")).FirstOrDefault()?.ITEMS;
            CmbBx_SubsetType.ItemsSource = uploaderObj.UI_FILTERS.Where(obj => obj.NAME.ToUpper().Equals("SUBSET")).FirstOrDefault()?.ITEMS;
        }
        /// <summary>
        /// Combos are disabled while text boxes are only made read-only, so their text can still be
        /// selected. The black foreground keeps the disabled group name readable. The thicker
        /// border goes on Txt_Value, which this method leaves editable.
        /// </summary>
        private void DisableAllControls()
        {
            CmbBx_GroupName.IsEnabled = false;
            CmbBx_GroupName.Foreground = Brushes.Black;
            Txt_ObjectId.IsReadOnly = true;
            Txt_Mask.IsEnabled = false;
            CmbBx_Type.IsEnabled = false;
            Txt_Size.IsReadOnly = true;
            CmbBx_RW.IsEnabled = false;
            CmbBx_Unit.IsEnabled = false;
            Txt_ScalingFator.IsReadOnly = true;
            CmbBx_SubsetType.IsEnabled = false;
            Txt_Min.IsReadOnly = true;
            Txt_Max.IsReadOnly = true;
            Txt_DefaultValue.IsReadOnly = true;
            txt_Description.IsReadOnly = true;
            Txt_ParameterName.IsReadOnly = true;
            Txt_Value.BorderThickness = new Thickness(2);
        }
        /// <summary>
        /// The edit branch checks whichever value editor is visible, and the add branch uses
        /// ValidateNewObjectValues. The window closes only at the end and only when IsValid is true
        /// and VALUE is not null, so a rejected input leaves the dialog open for correction.
        /// </summary>
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {

            if (_isEditOperation) // Edit operation 
            {
                UPLOADERGROUPOBJECT groupObj = DataContext as UPLOADERGROUPOBJECT;
                if (groupObj != null && groupObj != null)
                {
                    // Numeric editor: the value must parse and lie between MIN and MAX inclusive.
                    if (NumTxtBx_Value.Visibility == Visibility.Visible)
                    {
                        double min;
                        // MIN is stored with a "." separator, so it is parsed as en-US first. When
                        // the current culture uses another separator, it is formatted with "R" in
                        // that culture and parsed back, e.g. "1.5" becomes "1,5" and then 1.5
                        // again.
                        if (double.TryParse(groupObj.MIN, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out min) && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator !=
                            CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator)                         
                        {
                            double.TryParse(min.ToString("R", CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out min);
                        }
                        // MAX goes through the same en-US parse and culture round trip as MIN.
                        // When a parse fails, TryParse leaves the out value at 0, so a missing MIN
                        // gives a lower bound of 0.
                        double max;
                        if (double.TryParse(groupObj.MAX, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out max) && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator !=
                            CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator)
                        {
                            double.TryParse(max.ToString("R", CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out max);
                        }
                        // VALUE is read with the current culture when its decimal separator
                        // differs from en-US, otherwise with en-US. For example, under de-DE "2,5"
                        // parses as 2.5.
                        double validValue = 0;
                        bool bValueParsed = false;
                        if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != CultureInfo.GetCultureInfo("en-US").NumberFormat.NumberDecimalSeparator)
                        {
                            if (double.TryParse(groupObj.VALUE, NumberStyles.Any, CultureInfo.CurrentCulture, out validValue))
                            {
                                bValueParsed = true;
                            }
                        }
                        else if (double.TryParse(groupObj.VALUE, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out validValue))
                        {
                            bValueParsed = true;
                        }
                        if(bValueParsed)
                        {
                            // Both bounds are inclusive: with MIN "0" and MAX "100", the value 100
                            // passes and 100.5 fails.
                            IsValid = validValue >= min && validValue <= max;
                        
                            if (IsValid)
                            {
                                int scalingFactor;
                                // The number of digits in a positive scaling factor sets the
                                // decimal places: 10 gives one place, 100 gives two, 1000 gives
                                // three. For example, factor 100 and value 3.1 give "3.10".
                                // Factors of one digit or five or more leave VALUE unchanged.
                                // string.Format uses the current culture here, so the separator
                                // follows it.
                                if (!string.IsNullOrEmpty(groupObj.SCALING_FACTOR) && int.TryParse(groupObj.SCALING_FACTOR, out scalingFactor) && scalingFactor > 0)
                                {
                                    if (Convert.ToString(scalingFactor).Length == 2)
                                    {
                                        groupObj.VALUE = string.Format("{0:0.0}", validValue);
                                    }
                                    else if (Convert.ToString(scalingFactor).Length == 3)
                                    {
                                        groupObj.VALUE = string.Format("{0:0.00}", validValue);
                                    }
                                    else if (Convert.ToString(scalingFactor).Length == 4)
                                    {
                                        groupObj.VALUE = string.Format("{0:0.000}", validValue);
                                    }
                                }
                            }
                            else
                            {
                                // The message shows the parsed bounds. Focus returns to the
                                // numeric box with its text selected for retyping.
                                VAMessageBox.Show(_device.ResourceProvider, string.Format(_device.ResourceProvider.GetString("res_ValidValueRange"), min, max), "res_ApplicationTitle",
                                    MessageIcon.ErrorIcon, true);
                                NumTxtBx_Value.Focus(); NumTxtBx_Value.SelectAll();
                            }   
                        }
                        else
                        {
                            // The value does not parse as a number in the culture chosen above.
                            IsValid = false;
                            VAMessageBox.Show(_device.ResourceProvider, "res_ValidValuesMessage", "res_ApplicationTitle",
                                        MessageIcon.ErrorIcon, true);
                        }
                    }
                    else if (NumTxtBx_HexStringValue.Visibility == Visibility.Visible)
                    {
                        // Hex editor: the text is split on single spaces, and empty pieces from
                        // repeated spaces are skipped. Each piece must contain only hex digits and
                        // be at least two characters long, and the first bad piece stops the loop.
                        // Accepted pieces are rejoined with single spaces, so "0a  ff" becomes "0a
                        // ff". Text that is empty or only spaces never reaches the loop body, so
                        // IsValid keeps its previous value.
                        Regex regex = new Regex("^[0-9A-Fa-f]*$");
                        var hexStrs = NumTxtBx_HexStringValue.Text.Split(' ');
                        string hexStr = string.Empty;
                        foreach(var val in hexStrs)
                        {
                            if (!string.IsNullOrEmpty(val))
                            {
                                if (!regex.IsMatch(val) || val.Length < 2)
                                {
                                    VAMessageBox.Show(_device.ResourceProvider, _device.ResourceProvider.GetString("res_ValidValuesMessage"), "res_ApplicationTitle",
                                             MessageIcon.ErrorIcon, true);
                                    NumTxtBx_HexStringValue.Focus(); NumTxtBx_HexStringValue.SelectAll();
                                    IsValid = false;
                                    break;
                                }
                                else
                                {
                                    hexStr += val + " ";
                                    IsValid = true;
                                }
                            }
                        }
                        if(IsValid)
                            groupObj.VALUE = hexStr.Trim();
                    }
                    else
                        IsValid = true;
                }
                else
                    IsValid = true;
            }
            else
            {
                // Add mode: after validation, MAX, MIN and DEFAULT_VALUE are copied from their
                // text boxes when they are non-empty. MASK is copied only when TYPE equals "BIT"
                // exactly, which is a case-sensitive comparison.
                if (ValidateNewObjectValues())
                {
                    IsValid = true;
                    if(!string.IsNullOrEmpty(Txt_Max.Text))
                        (DataContext as UPLOADERGROUPOBJECT).MAX = Txt_Max.Text;
                    if (!string.IsNullOrEmpty(Txt_Min.Text))
                        (DataContext as UPLOADERGROUPOBJECT).MIN = Txt_Min.Text;
                    if (!string.IsNullOrEmpty(Txt_Min.Text))
                        (DataContext as UPLOADERGROUPOBJECT).MIN = Txt_Min.Text;
                    if (!string.IsNullOrEmpty(Txt_DefaultValue.Text))
                        (DataContext as UPLOADERGROUPOBJECT).DEFAULT_VALUE = Txt_DefaultValue.Text;
                    if (!string.IsNullOrEmpty(Txt_Mask.Text) && (DataContext as UPLOADERGROUPOBJECT).TYPE.Equals("BIT"))
                        (DataContext as UPLOADERGROUPOBJECT).MASK = Txt_Mask.Text;
                }
                else
                {
                    IsValid = false;
                    VAMessageBox.Show(_device.ResourceProvider, "res_ValidValuesMessage", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            // BGCOLOR takes the first colour when VALUE equals CONFIGFILEVALUE exactly, and the
            // second when they differ or CONFIGFILEVALUE is null. This is the only place the
            // dialog closes after Add/Update.
            if(IsValid && (DataContext as UPLOADERGROUPOBJECT) != null && (DataContext as UPLOADERGROUPOBJECT).VALUE != null)
            {
                (DataContext as UPLOADERGROUPOBJECT).BGCOLOR = (DataContext as UPLOADERGROUPOBJECT).CONFIGFILEVALUE != null && 
                    (DataContext as UPLOADERGROUPOBJECT).VALUE.Equals((DataContext as UPLOADERGROUPOBJECT).CONFIGFILEVALUE) ? "#E8F0FF" : "#FBB219";
                Close();
            }              
        }
        /// <summary>
        /// Fails when any required field is empty. BIT also requires a mask, every type except
        /// STRING requires min and max, and DATE and TIME require their picker. The || chain
        /// short-circuits, so SelectedValue is only read after CmbBx_Type.SelectedIndex has been
        /// checked as not -1. Txt_Value must be non-empty for every type.
        /// </summary>
        private bool ValidateNewObjectValues()
        {
            bool validValues = true;

            if (string.IsNullOrEmpty(CmbBx_GroupName.Text) || string.IsNullOrEmpty(Txt_ParameterName.Text) || 
                string.IsNullOrEmpty(Txt_ObjectId.Text) ||
                CmbBx_Type.SelectedIndex == -1 || string.IsNullOrEmpty(Txt_Size.Text) || (CmbBx_Type.SelectedValue.Equals("BIT") && string.IsNullOrEmpty(Txt_Mask.Text)) ||
                CmbBx_RW.SelectedIndex == -1 || CmbBx_SubsetType.SelectedIndex == -1 || (!CmbBx_Type.SelectedValue.Equals("STRING") && string.IsNullOrEmpty(Txt_Min.Text)) ||
                (!CmbBx_Type.SelectedValue.Equals("STRING") && string.IsNullOrEmpty(Txt_Max.Text)) || string.IsNullOrEmpty(Txt_DefaultValue.Text) || string.IsNullOrEmpty(Txt_Value.Text) ||
                (CmbBx_Type.SelectedValue.Equals("DATE") && string.IsNullOrEmpty(DatePicker_Value.Text)) || (CmbBx_Type.SelectedValue.Equals("TIME") && string.IsNullOrEmpty(TimePicker_Value.Text)))
            {
                validValues = false;
            }
            else
            {
                int size;
                // Size must be 0 to 240 inclusive. Only a size that parses can fail this check, so
                // non-numeric text passes it.
                if (int.TryParse(Txt_Size.Text, out size) && (size < 0 || size > 240))
                {
                    validValues = false;
                }
                else
                {
                    int objId;
                    // Object id must be -32767 to 32768 inclusive: 32768 passes and -32768 fails.
                    // As with size, only text that parses can be rejected here.
                    if (int.TryParse(Txt_ObjectId.Text, out objId) && (objId < -32767 || objId > 32768))
                    {
                        validValues = false;
                    }
                }
            }
            return validValues;
        }
        /// <summary>
        /// Occurs on window key down
        /// </summary>
        /// <param Name="sender">sender object</param>
        /// <param Name="e">key event argument</param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 is swallowed so it does not close the dialog. Escape and Enter raise the
            // button Click events, so they run the same handlers as mouse clicks, including
            // validation.
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                btn_Cancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            else if (e.Key == Key.Return)
            {
                btn_Add.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        /// <summary>
        /// Occurs on Cancel button click
        /// </summary>
        /// <param Name="sender">sender object</param>
        /// <param Name="e">routed event argument</param>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // In add mode the object is left as the bindings made it.
            if(_isEditOperation)
                (DataContext as UPLOADERGROUPOBJECT).VALUE = _originalValue;
            this.Close();
        }
        /// <summary>
        /// Occurs on selection of Type Combo box
        /// </summary>
        /// <param Name="sender">sender object</param>
        /// <param Name="e">Selection change</param>
        private void CmbBx_Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing changes while CmbBox_Value is still null or no type is selected.
            if (CmbBox_Value != null && !string.IsNullOrEmpty(Convert.ToString(CmbBx_Type.SelectedItem)))
            {
                // The type is upper-cased, so the cases below match regardless of case.
                string selectedType = CmbBx_Type.SelectedItem.ToString().ToUpper();
                UPLOADERGROUPOBJECT groupObj = DataContext as UPLOADERGROUPOBJECT;

                // Min and max are first reset to enabled and visible, and each case then hides
                // what it does not need. A type with no matching case keeps this state and
                // whichever value editor was visible before.
                Txt_Min.IsEnabled = true; Txt_Max.IsEnabled = true;
                Lbl_MaxValue.Visibility = Txt_Max.Visibility = Lbl_MinValue.Visibility = Txt_Min.Visibility = Visibility.Visible;

                switch(selectedType)
                {                    
                    // BIT shows the mask field. In edit mode, an object with an ENUM_LIST picks
                    // its value from the EnumDictionary values instead of typing it.
                    case "BIT":
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Visible;
                        if (_isEditOperation && groupObj != null && !string.IsNullOrEmpty(groupObj.ENUM_LIST))
                        {
                            CmbBox_Value.Visibility = Visibility.Visible;
                            CmbBox_Value.ItemsSource = groupObj.EnumDictionary.Values;
                            Txt_Value.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Txt_Value.Visibility =  Visibility.Visible;
                            CmbBox_Value.Visibility = Visibility.Collapsed;
                        }                       
                        TimePicker_Value.Visibility = DatePicker_Value.Visibility = NumTxtBx_Value.Visibility =
                            NumTxtBx_HexStringValue.Visibility = Visibility.Collapsed;
                        break;

                    // Integer types: in edit mode, an object with an enum uses the combo and one
                    // without uses the numeric box, prefilled from VALUE and range-checked on
                    // click. Add mode uses the plain text box. Mask is Hidden, not Collapsed, so
                    // it keeps its layout space.
                    case "INT8":
                    case "UINT8":
                    case "INT16":
                    case "INT32":
                    case "UINT16":
                    case "UINT32":
                        if (_isEditOperation && groupObj != null && !string.IsNullOrEmpty(groupObj.ENUM_LIST))
                        {
                            CmbBox_Value.Visibility = Visibility.Visible;
                            CmbBox_Value.ItemsSource = groupObj.EnumDictionary.Values;
                            Txt_Value.Visibility = NumTxtBx_Value.Visibility = Visibility.Collapsed;                            
                        }
                        else if (_isEditOperation && groupObj != null && string.IsNullOrEmpty(groupObj.ENUM_LIST))
                        {
                            if (_isEditOperation)
                                NumTxtBx_Value.Text = (DataContext as UPLOADERGROUPOBJECT).VALUE;
                            NumTxtBx_Value.Visibility = Visibility.Visible;
                            CmbBox_Value.Visibility = Txt_Value.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Txt_Value.Visibility = Visibility.Visible;
                            CmbBox_Value.Visibility = NumTxtBx_Value.Visibility = Visibility.Collapsed;
                        }
                        TimePicker_Value.Visibility = DatePicker_Value.Visibility = NumTxtBx_HexStringValue.Visibility
                               = Visibility.Collapsed;
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Hidden;
                        break;

                    // In add mode DATE gets a fixed range written into min and max, and both are
                    // disabled. Edit mode keeps the object's stored range.
                    case "DATE":
                        DatePicker_Value.Visibility = Visibility.Visible;
                        if (!_isEditOperation)
                        {
                            Txt_Min.Text = "01-Jan-2000"; Txt_Min.IsEnabled = false;
                            Txt_Max.Text = "31-Dec-2099"; Txt_Max.IsEnabled = false;
                        }
                        TimePicker_Value.Visibility = NumTxtBx_Value.Visibility = 
                            CmbBox_Value.Visibility = Txt_Value.Visibility = Visibility.Collapsed;
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Hidden;
                        NumTxtBx_HexStringValue.Visibility = Visibility.Collapsed;
                        break;

                    // TIME works like DATE: in add mode a full-day range is filled in and locked.
                    case "TIME":
                        TimePicker_Value.Visibility = Visibility.Visible;
                        if (!_isEditOperation)
                        {
                            Txt_Min.Text = "00:00:00"; Txt_Min.IsEnabled = false;
                            Txt_Max.Text = "23:59:59"; Txt_Max.IsEnabled = false;
                        }
                        DatePicker_Value.Visibility = NumTxtBx_Value.Visibility = 
                            CmbBox_Value.Visibility = Txt_Value.Visibility = Visibility.Collapsed;
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Hidden;
                        NumTxtBx_HexStringValue.Visibility = Visibility.Collapsed;
                        break;
                    // STRING has no range, so min and max are hidden. In edit mode the text length
                    // is capped at the object's SIZE.
                    case "STRING":
                        if (_isEditOperation)
                        {
                            Txt_Value.MaxLength = (int)groupObj.SIZE;
                            Txt_Value.Text = (DataContext as UPLOADERGROUPOBJECT).VALUE;
                        }
                        Txt_Value.Visibility = Visibility.Visible;
                        Lbl_MinValue.Visibility = Txt_Min.Visibility = Lbl_MaxValue.Visibility
                            = Txt_Max.Visibility = TimePicker_Value.Visibility = DatePicker_Value.Visibility = NumTxtBx_Value.Visibility = CmbBox_Value.Visibility = Visibility.Collapsed;
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Hidden;
                        NumTxtBx_HexStringValue.Visibility = Visibility.Collapsed;
                        break;
                    // MaxLength allows two digits per byte plus one space between bytes. For
                    // example, SIZE 4 gives 8 + 3 = 11 characters, as in "0A 1B 2C 3D".
                    case "HEXSTRING":
                        if (_isEditOperation)
                        {
                            NumTxtBx_HexStringValue.Text = (DataContext as UPLOADERGROUPOBJECT).VALUE;
                            NumTxtBx_HexStringValue.MaxLength = ((DataContext as UPLOADERGROUPOBJECT).SIZE * 2) + ((DataContext as UPLOADERGROUPOBJECT).SIZE - 1);
                        }
                        NumTxtBx_HexStringValue.Visibility = Visibility.Visible;
                        Lbl_MinValue.Visibility = Txt_Min.Visibility = Lbl_MaxValue.Visibility
                            = Txt_Max.Visibility = TimePicker_Value.Visibility = DatePicker_Value.Visibility = NumTxtBx_Value.Visibility = CmbBox_Value.Visibility = Visibility.Collapsed;
                        Lbl_Mask.Visibility = Txt_Mask.Visibility = Visibility.Hidden;
                        Txt_Value.Visibility = Visibility.Collapsed;
                        break;
                }
            }            
        }        
        //Validating controls for valid inputs
        private void TxtBx_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The sender's Tag holds the regex pattern, so every control wired to this handler
            // needs a Tag. Each typed chunk is tested on its own, and a mismatch is swallowed.
            e.Handled = !IsTextAllowed(e.Text, (sender as FrameworkElement).Tag.ToString());
        }
        /// <summary>
        /// Non-string data is refused. String data must match the Tag pattern, tested against the
        /// pasted text alone rather than the resulting box content.
        /// </summary>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text, (sender as FrameworkElement).Tag.ToString()))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        /// A new Regex is built for each call. IsMatch succeeds on a match anywhere, so a pattern
        /// that must cover the whole text needs its own anchors.
        /// </summary>
        private bool IsTextAllowed(string text, string regExpression)
        {
            Regex regex = new Regex(regExpression);
            return regex.IsMatch(text);
        }
        /// <summary>
        /// In edit mode, the value editor that becomes visible takes focus, and a text box also
        /// selects its text so typing replaces it. Focusable is set first because Focus does
        /// nothing on a control that is not focusable.
        /// </summary>
        private void Control_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_isEditOperation)
            {
                Control control = sender as Control;
                if (control != null && control.IsVisible)
                {
                    control.Focusable = true;
                    control.Focus();
                    TextBox txtBx = control as TextBox;
                    if (txtBx != null)
                        txtBx.SelectAll();
                }
            }
        }
        /// <summary>
        /// Filters each typed chunk for the numeric box. "-" is allowed only when Txt_Min parses as
        /// a negative number. A chunk that parses as a number, such as a digit, is allowed. The
        /// current culture's decimal separator is allowed only when a scaling factor is present.
        /// Position is not checked, so an allowed "-" can land anywhere.
        /// </summary>
        private void NumTxtBx_Value_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            double minValue;
            if(e.Text.Equals("-") && double.TryParse(Txt_Min.Text, out minValue) && minValue < 0)
            {
                e.Handled = false;
            }
            else
            {
                double value;
                if (double.TryParse(Convert.ToString(e.Text), out value))
                {
                    e.Handled = false;
                }
                else if (!string.IsNullOrEmpty(Txt_ScalingFator.Text) && !string.IsNullOrEmpty(e.Text) && (e.Text.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)))
                {
                    e.Handled = false;
                }
                else
                    e.Handled = true;
            }
        }
        /// <summary>
        /// The pasted text as a whole must parse as a double in the current culture; otherwise, or
        /// for non-string data, the paste is cancelled.
        /// </summary>
        private void NumTxtBx_ValuePasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                double doubleValue;
                String text = Convert.ToString((String)e.DataObject.GetData(typeof(String)));
                if (!double.TryParse(text, out doubleValue))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        /// Auto-formats hex input. Only a single hex character is accepted, and it is upper-cased.
        /// When the last space-separated group reaches two characters, the character and a trailing
        /// space are appended and the caret moves to the end: "0A 1" plus "b" gives "0A 1B ".
        /// Appends go to the end of the text, not to the caret.
        /// </summary>
        private void NumTxtBx_HexStringValue_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox txtBx = sender as TextBox;
            Regex HexValChars = new Regex("^([A-Fa-f0-9])$");//ignore lower and upper case of hexadecimal Values
            if (HexValChars.IsMatch(e.Text) && txtBx != null)
            {                
                string[] value = (txtBx.Text + e.Text.ToUpper()).Split(' ');
                if (value[value.Length - 1].Length == 2)
                {
                    txtBx.Text = txtBx.Text + e.Text.ToUpper() + " ";
                    txtBx.CaretIndex = txtBx.Text.Length;
                    e.Handled = true;
                }
                else if(value[value.Length - 1].Length > 2)
                {
                    string firstVal = value[value.Length - 1].Substring(0, 2);
                    string secVal = value[value.Length - 1].Replace(firstVal, Convert.ToString(' '));
                    txtBx.Text = txtBx.Text + secVal.ToUpper();
                    txtBx.CaretIndex = txtBx.Text.Length;
                    e.Handled = true;
                }
                else
                        e.Handled = false;                                
            }
            else
                e.Handled = true;
        }
        /// <summary>
        /// Non-string data is refused, and string data must pass IsHexText.
        /// </summary>
        private void NumTxtBx_HexStringValuePasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string hexText = (string)e.DataObject.GetData(typeof(String));
                if(!IsHexText(hexText))                
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        /// Splits on single spaces and requires each piece to contain only hex digits. Because the
        /// pattern uses *, empty pieces from extra spaces pass, and piece length is not checked, so
        /// "ABC" pastes. The click handler later rejects pieces shorter than two characters.
        /// </summary>
        private bool IsHexText(string hexText)
        {
            bool validVal = true;
            Regex HexValChars = new Regex("^[0-9A-Fa-f]*$");
            var hexValues = hexText.Split(' ');
            foreach (var value in hexValues)
            {
                if (!HexValChars.IsMatch(value))
                {
                    validVal = false;
                    break;
                }                
            }
            return validVal;
        }
        #endregion private method ...
    }
}
