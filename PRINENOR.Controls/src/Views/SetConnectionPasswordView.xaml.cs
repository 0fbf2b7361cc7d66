using SOLRELIO;
using SOLRELIO.Network.XTERS232;
using SOLRELIO.Network.XTERS232.Protocol;
using SOLRELIO.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for Set Connection Password View.
    /// </summary>
    public partial class SetConnectionPasswordView : VAWindowControl
    {
        private DeviceUI _Device;

        /// <summary>
        /// SetConnectionPassword Control's ViewModel.
        /// </summary>
        private SetConnectionPasswordViewModel _ViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetConnectionPasswordView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unitycontainer that provides the services required in the business layer.</param>
        /// <param name="eventAggregator">To allow the sub/pub of events used for unity's event aggregator interface.</param>
        /// <param name="device">The selected Device for which the connection password is set.</param>
        public SetConnectionPasswordView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            _ViewModel = new SetConnectionPasswordViewModel(unityContainer, eventAggregator, device);
            if (_ViewModel == null)
            {
                Log.Error(Thread.CurrentThread.ManagedThreadId, string.Join(".",
                    Assembly.GetExecutingAssembly().GetName().Name,
                    MethodBase.GetCurrentMethod().DeclaringType.Name,
                    MethodBase.GetCurrentMethod().Name), "RTSDefaultPasswordViewModel::Constructor : Failed to fetch" +
                    " Business Logic.");
            }
            else
            {
                // The DataContext is set before the labels are applied and the dialog is shown, so
                // bindings use this view model from the first layout pass.
                DataContext = _ViewModel;
                // This must be subscribed before ShowDialog, because ShowDialog blocks until the
                // window closes. The view model ends the dialog by raising Close.
                _ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
                ApplyLabels();
                this.Owner = GetOwner();
                // ShowDialog blocks, so this constructor does not return to its caller until the
                // window has closed.
                this.ShowDialog();
            }
        }

        /// <summary>
        /// Initialise the Set Connection Password screen controls with resource strings.
        /// </summary>
        private void ApplyLabels()
        {
            TxtBlk_SetNewPassword.Text = _ViewModel.ResourceProvider.GetString("res_SetNewPassword");
            Title = _ViewModel.ResourceProvider.GetString("res_SetConnectionPassword");
            btnSet.Content = _ViewModel.ResourceProvider.GetString("res_Set");
            btnCancel.Content = _ViewModel.ResourceProvider.GetString("res_Cancel");
            txtPassword.ToolTip = _ViewModel.ResourceProvider.GetString("res_OnlyAlphanumerics");
        }

        /// <summary>
        /// This event method allows only alphanumeric entry in the passcode.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void TxtBlk_NewPassword_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only A-Z, a-z and 0-9 pass. Any other character, such as an accented letter or a
            // symbol, is dropped by marking the input handled. An empty text matches.
            Regex regex = new Regex("^[0-9a-zA-Z]*$");
            if (!regex.IsMatch(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This event method if fired trigger the closure of set password window
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// triggers when the show password check box is unchecked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            // Only the visible box holds the latest text, so it is copied into the PasswordBox
            // before the boxes swap.
            txtPassword.Password = passwordTxtBox.Text;
            passwordTxtBox.Visibility = System.Windows.Visibility.Collapsed;
            txtPassword.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Triggers when the show password check box is checked.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void ShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            // The PasswordBox holds the latest text, so it is copied into the plain TextBox before
            // that box is shown.
            passwordTxtBox.Text = txtPassword.Password;
            txtPassword.Visibility = System.Windows.Visibility.Collapsed;
            passwordTxtBox.Visibility = System.Windows.Visibility.Visible;
            _ViewModel.ShowPasswordEnabled = true;
        }

        /// <summary>
        /// Handle the window level key down event to suppress 
        /// ESC key behavior.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+F4 arrives as Key.System with F4 in SystemKey. Both it and Escape are swallowed
            // so neither key closes the dialog.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// To get the owner of the View.
        /// </summary>
        /// <returns>Window - Windows type.</returns>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                // This window is already in Application.Windows but is not yet loaded, so the
                // IsLoaded test stops it becoming its own owner. With two windows or fewer, the
                // first one is taken.
                if ((System.Windows.Application.Current.Windows.Count) > 2)
                {
                    // The search runs from the last entry back and skips progress, protocol-log
                    // and dock windows. If none qualifies, the owner stays null.
                    for (int i = (System.Windows.Application.Current.Windows.Count - 1); i >= 0; i--)
                    {
                        var window = System.Windows.Application.Current.Windows[i];
                        if (window != null && !(window is VAProgressWindow) &&
                            !(window is LiveCommunicationProtocolView) && window.IsLoaded &&
                            !(window is DockUndockWindow))  // Ignore any dockundock window parenting to ensure the connection
                                                            // parenting for help pdf.
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    owner = System.Windows.Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception captured while setting window properties in XTE PST Status view.",
                    ex);
            }
            return owner;
        }

        /// <summary>
        /// On clicking Set button handles the password set functionality.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // Typing updates only the visible box, so the password is read from the box that
            // matches the check box state.
            if (showPassword.IsChecked == true)
            {
                _ViewModel.ConnectionPassword = passwordTxtBox.Text;
            }
            else
            {
                _ViewModel.ConnectionPassword = txtPassword.Password;
            }
            _ViewModel.Save(null);
        }
    }
}
