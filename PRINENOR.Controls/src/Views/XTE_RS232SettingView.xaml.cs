/*
 * A modal WPF dialog for editing RS232 connection settings and a user password, backed by
 * XTERS232SettingViewModel. The constructor builds the view model, loads the selected node when
 * editing an existing entry, subscribes to the view model's Close event, applies localized labels
 * and then shows the dialog. Key filters limit what can be typed, and a password box and a plain
 * text box mirror each other so both feed ViewModel.Password. Closing without saving writes an
 * audit entry, and Dispose detaches the Close handler and releases the view model.
 */
using System;
using DPI.Localization;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels;
using System.Windows;
using System.Windows.Controls;
using DPI.Common;
using System.ComponentModel;
using DPI.UI;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Linq;
namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for XTERS232SettingView.xaml
    /// </summary>
    public partial class XTERS232SettingView : VAWindowControl
    {
        /// <summary>
        /// Stored as the DataContext, so XAML bindings and code-behind share one instance; the
        /// getter yields null if the DataContext is anything else.
        /// </summary>
        public XTERS232SettingViewModel ViewModel
        {
            get { return this.DataContext as XTERS232SettingViewModel; }
            set { this.DataContext = value; }
        }

        public XTERS232SettingView(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, bool isNew, INode selectedNode)
        {
            InitializeComponent();
            this.ViewModel = new XTERS232SettingViewModel(unityContainer, eventAggregator, resourceProvider,
                isNew, selectedNode);

            if (this.ViewModel == null)
            {
                return;
            }

            // A new entry keeps the view model's defaults; only an existing entry is filled from
            // selectedNode.
            if (!isNew)
            {
                this.ViewModel.Initialize(selectedNode);
            }

            this.ViewModel.Close += new BaseViewModel.OnClosedDelegate(this.OnClose);

            this.ApplyLables();

            // ShowDialog blocks, so the constructor returns only after the dialog has been closed
            // by the user or by the view model's Close event.
            this.ShowDialog();
        }

        private void ApplyLables()
        {
            // Without a resource provider the XAML default texts stay in place.
            if (this.ViewModel == null || this.ViewModel.ResourceProvider == null)
            {
                return;
            }

            this.Title = this.ViewModel.ResourceProvider.GetString("res_XTERS232");


            this.btnSave.Content = this.ViewModel.ResourceProvider.GetString("res_Save");
            this.btnCancel.Content = this.ViewModel.ResourceProvider.GetString("res_Cancel");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
            
            this.gbModbusSetting.Header = this.ViewModel.ResourceProvider.GetString("res_XTERS232Settings");
            this.txtComPort.Text = this.ViewModel.ResourceProvider.GetString("res_ComPort");
            this.txtBaudRate.Text = this.ViewModel.ResourceProvider.GetString("res_BaudRate");
            this.txtTimeOutDelay.Text = this.ViewModel.ResourceProvider.GetString("res_TimeoutDelay");
            this.txtMSec.Text = this.ViewModel.ResourceProvider.GetString("res_PortTimeoutDelayRange");
            this.txtOperatorID.Text = this.ViewModel.ResourceProvider.GetString("res_OperatorID");
            this.txtUserName.Text = this.ViewModel.ResourceProvider.GetString("res_UserName");
            this.UserNamePasswordLabel.Text = this.ViewModel.ResourceProvider.GetString("res_UserPassword");
        }

        private void OnClose()
        {
            Close();
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Char.IsNumber accepts any Unicode numeric character, not only 0 to 9; an empty input
            // passes because All is true for no characters.
            e.Handled = !e.Text.All(Char.IsNumber);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                var value = cmb.SelectedItem;
            }
        }                                                

        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            if (this.ViewModel != null)
            {
                if (!this.ViewModel.IsSaved)
                {
                    // The close is not cancelled; the entry only records that changes were
                    // dropped.
                    this.ViewModel.AuditLogEntry("Did not save Preferences changes", EventCategories.Settings);
                }
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The * lets an empty composition through, while any non-digit character blocks the
            // whole input.
            Regex r = new Regex("^[0-9]*$");
            if (r.IsMatch(e.Text))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (this.ViewModel != null)
                {
                    // Removing a new delegate instance works because delegates compare equal by
                    // target and method.
                    this.ViewModel.Close -= new BaseViewModel.OnClosedDelegate(this.OnClose);
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
        private void UserNameShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            this.UserNamePasswordBox.Visibility = Visibility.Collapsed;
            this.UserNameTxtBox.Visibility = Visibility.Visible;
            // Copies the hidden password into the now-visible text box; the equality check avoids
            // an extra TextChanged when they already match.
            if (!this.UserNameTxtBox.Text.Equals(this.UserNamePasswordBox.Password))
            {
                this.UserNameTxtBox.Text = this.UserNamePasswordBox.Password;
            }
        }
        private void UserNameShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            this.UserNameTxtBox.Visibility = Visibility.Collapsed;
            this.UserNamePasswordBox.Visibility = Visibility.Visible;
            // Copies edits made in plain text back into the password box before it is shown again.
            if (!this.UserNameTxtBox.Text.Equals(this.UserNamePasswordBox.Password))
            {
                this.UserNamePasswordBox.Password = this.UserNameTxtBox.Text;
            }
        }

        private void TxtBlk_NewPassword_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!Regex.IsMatch(e.Text, "^[0-9a-zA-Z]*$"))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// This and the text-box handler below both write ViewModel.Password, so whichever control
        /// is edited, the view model holds the latest value.
        /// </summary>
        private void UserNamePasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Password = (sender as PasswordBox).Password;
        }
        private void UserNameTxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ViewModel.Password = (sender as TextBox).Text;
        }
    }
}
