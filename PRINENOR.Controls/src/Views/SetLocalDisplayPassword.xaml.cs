using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DPI;
using Microsoft.Practices.Composite.Events;
using System.Text.RegularExpressions;
using VA.Hart;
using DPI.Hart;
using DPI.Common;
using DPI.Modbus;
using VA.XTERS.RTS.ACP;
using DPI.Controls;
using System.Windows.Threading;
using DPI.UI;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Converters;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for SetLocalDisplayPassword.xaml
    /// </summary>
    public partial class SetLocalDisplayPassword : VAWindowControl
    {

        DeviceUI _device;
        /// <summary>
        /// This is the constructor of the class SetLocalDisplayPassword.
        /// Labels are set in the window and the dialog is shown.
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="eventAggregator"></param>        
        public SetLocalDisplayPassword(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _device = device;
            this.ApplyLabel();
            // The key handler is attached before ShowDialog, because the constructor blocks from
            // that point until the window closes.
            this.PreviewKeyDown += SetLocalDisplayPassword_PreviewKeyDown;
            this.ShowDialog();

        }

        /// <summary>
        /// This is the control of the method ApplyLabel.
        /// Labels are set in the window.
        /// </summary>
        private void ApplyLabel()
        {
            // _device is dereferenced here without a check, so a null device throws before the
            // window is shown.
            this.Title = _device.ResourceProvider.GetString("res_SetUserLevel");
            this.TxtBlk_LocalDisplayPassword.Text = _device.ResourceProvider.GetString("res_LocalDisplayPassword");            
            this.Btn_SendCommand.Content = _device.ResourceProvider.GetString("res_Set");            
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
            this.showPassword.Visibility = System.Windows.Visibility.Visible;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
            this.btnClose.Content = _device.ResourceProvider.GetString("res_Close");
            this.TxtBlk_StatusMessageText.Text = _device.ResourceProvider.GetString("res_StatusMessageColon");
        }

        #region Control Events

        /// <summary>
        /// This is the control for the method TxtBlk_Password_PreviewTextInput.
        /// This method is used to restrict user input to only accept numeric values in a text box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtBlk_Password_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Only digit characters are accepted while typing. Paste goes through TextBoxPasting,
            // because PreviewTextInput does not see pasted text.
            if (!Regex.IsMatch(e.Text, @"^[0-9]+$"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This is the control for the method Btn_SendCommand_Click.
        /// This method is used to send command to set the local display password when the user clicks send button.
        /// It writes the entered password to the local display password tag and shows the result of the request.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SendCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The two boxes are synced only on checkbox toggle, so the password is taken from
            // whichever box is visible.
            string password = PwdBx_Password.Visibility == System.Windows.Visibility.Visible ? PwdBx_Password.Password : TxtBx_Password.Text;


            // Input filtering cannot stop an empty field, so empty input is rejected here before
            // any write. Line breaks in the message are flattened to spaces so it fits the
            // single-line status area.
            if (String.IsNullOrEmpty(password))
            {
                TxtBlk_StatusMessage.Text = _device.ResourceProvider.GetString("res_InvalidPassword").Replace("\r\n", " ");
                TxtBlk_StatusMessage.Foreground = System.Windows.Media.Brushes.Red;
                return;
            }

            // The password is written as the digit string entered, not converted to a number.
            // Leading zeros are therefore passed on as typed.
            ServerStatus statusCode = _device.Write("VA_LocalDisplayPassword", password);
            
            if (StatusCode.IsGood(statusCode))
            {
                TxtBlk_StatusMessage.Text = _device.ResourceProvider.GetString("res_SucessfullySetLocalDisplayPassword");
                TxtBlk_StatusMessage.Foreground = System.Windows.Media.Brushes.Green;
            }
            else
            {
                TxtBlk_StatusMessage.Text = _device.ResourceProvider.GetString("res_FailedToSetLocalDispalyPassword");
                TxtBlk_StatusMessage.Foreground = System.Windows.Media.Brushes.Red;
            }
        }

        /// <summary>
        /// This is the control for the method Btn_CloseCommand_Click.
        /// This method is used to close the set local display password form when the close button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_CloseCommand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This is the control for the method ShowPassword_Checked.
        /// This method is used to display entered password in readable format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPassword_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.TxtBx_Password.Text = this.PwdBx_Password.Password;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Hidden;
            this.TxtBx_Password.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// This is the control for the method ShowPassword_Unchecked.
        /// This method is used to display entered password in non readable format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPassword_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PwdBx_Password.Password = this.TxtBx_Password.Text;
            this.TxtBx_Password.Visibility = System.Windows.Visibility.Hidden;
            this.PwdBx_Password.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Escape is marked handled, so it goes no further than this window's preview stage.
        /// </summary>
        private void SetLocalDisplayPassword_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This method is to restrict user to type alphabet,special characters and allow only numbers 
        /// when the user pastes data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted text is accepted only if it is made up entirely of digits. A paste with no
            // string format, such as an image or files, is cancelled as well.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string text = (string)e.DataObject.GetData(typeof(String));
                if (!Regex.IsMatch(text, @"^[0-9]+$"))
                {
                    //To cancel the pasted string
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        #endregion

    }
}
