/*
 * Collects a user level and password for an RTSACP peripheral node and hands them to a view model
 * that this window creates and uses as its DataContext. The constructor builds the view model from
 * the node, subscribes to its Refresh event, sets localized texts, then calls ShowDialog. The
 * Start button copies the chosen level and password into the view model and calls Save. Closing
 * the window cancels the view model's work and rebuilds the navigation tree. Dispose detaches the
 * handlers and disposes the view model.
 */
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.ViewModels;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for RTSACP Polling View
    /// </summary>
    public partial class RTSACPPollingView : VAWindowControl
    {
        #region Constructors

        public RTSACPPollingView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
        {
            InitializeComponent();

            // With a null node no view model is created, so ViewModel stays null and ApplyLables,
            // WindowKeyDown and btnStart_Click skip their view-model work.
            if (null == periPheralNode)
            {																													 
                return;
            }

            ViewModel = new RTSACPPollingViewModel(unityContainer, eventAggregator, resourceProvider, periPheralNode);                        
            if (null == ViewModel)
            {
                return;
            }

            // The handler is removed again in Dispose, so the view model's event does not keep a
            // reference to this view after disposal.
            ViewModel.Refresh += OnRefresh;

            ApplyLables();

            OnRefresh();

            (this as VAWindowControl).ShowDialog();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The view model is stored as the DataContext itself, so setting it also rebinds the XAML
        /// bindings. The getter returns null when the DataContext holds any other type.
        /// </summary>
        public RTSACPPollingViewModel ViewModel
        {
            get { return this.DataContext as RTSACPPollingViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Private Methods

        private void OnRefresh()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                }));
            }
        }

        /// <summary>
        /// Texts come from the view model's ResourceProvider, so this must run after ViewModel is
        /// assigned. The user-level items bound here are the RTSACPUserLevel objects whose LEVEL
        /// btnStart_Click later reads.
        /// </summary>
        private void ApplyLables()
        {
            if (null == ViewModel || null == ViewModel.ResourceProvider)
            {
                return;
            }

            Title = ViewModel.ResourceProvider.GetString("res_RTSACPNetworkScan");
            gbScan.Header = ViewModel.ResourceProvider.GetString("res_Scan");
            btnStart.Content = ViewModel.ResourceProvider.GetString("res_Connect");
            gbAddressStatusSelection.Header = ViewModel.ResourceProvider.GetString("res_StatusSelection");
            btnClose.Content = ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = ViewModel.ResourceProvider.GetString("res_Help");
            gbKey.Header = ViewModel.ResourceProvider.GetString("res_Key");                                    
            UserLevelLabel.Text = ViewModel.ResourceProvider.GetString("res_UserLevel");
            UserPasswordLabel.Text = ViewModel.ResourceProvider.GetString("res_UserPassword");
            CMB_UserLevel.ItemsSource = DPI.Data.RTSACPUserLevel.RTSACPUsers(ViewModel.ResourceProvider);
            UserPassword.ToolTip = ViewModel.ResourceProvider.GetString("res_OnlyAlphanumerics");
        }

        #endregion

        #region Base

        /// <summary>
        /// Virtual method allows subclasses not "connected" to ShellView to "clean up"
        /// </summary>
        public override void WindowClosing(object sender, CancelEventArgs e)
        {
            // Cancel runs before RebuildNavigationTree. Setting e.Cancel to false lets the close
            // go ahead.
            ViewModel.Cancel(null);

            ViewModel.RebuildNavigationTree();

            e.Cancel = false;
        }

        public override void WindowClosed(object sender, EventArgs e)
        {
            Close();
            Thread.Sleep(2000);
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
            Thread.Sleep(2000);
        }

        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape closes the window only when there is no polling thread or it is not busy.
                // While IsBusy is true, Escape is ignored. With a null ViewModel the window closes
                // without rebuilding the tree.
                if (null == ViewModel || null == ViewModel._PollingThread || (!ViewModel._PollingThread.IsBusy))
                {
                    if (null != ViewModel)
                    {
                        ViewModel.RebuildNavigationTree();
                    }

                    Close();
                }                
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Nothing is saved while no user level is selected.
                var selectedUserLevel = CMB_UserLevel.SelectedValue as DPI.Data.RTSACPUserLevel;
                if (null == selectedUserLevel)
                {
                    return;
                }
                // The level is stored as the text of its LEVEL value. The password is read from
                // whichever control is visible, because the show-password toggle decides which one
                // the user is typing into.
                ViewModel.RTSACPUserLevel = selectedUserLevel.LEVEL.ToString();
                ViewModel.RTSACPUserPassword = ((this.UserPassword.Visibility == Visibility.Visible) ? this.UserPassword.Password : passwordTxtBox.Text);
                // Only the user level is logged, not the password.
                DPI.Log.Info($"{System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name}. Your preferred user level is: '{ViewModel.RTSACPUserLevel}'");
                ViewModel.Save(ViewModel);
            }
        }

        /// <summary>
        /// Allows to enter only Chracters and alphabetes in the textbox
        /// </summary>        
        /// <param name="e">Event of preview text input</param>            
        private void TxtBlk_NewPassword_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Because the pattern is anchored and uses *, each input chunk must be made up
            // entirely of ASCII letters and digits. For example, "a1" passes, while "-" or "é" is
            // blocked by marking the event handled.
            if (!Regex.IsMatch(e.Text, "^[0-9a-zA-Z]*$"))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Method to show the password as plain text
        /// </summary>        
        /// <param name="e">Event of the show password check box</param>            
        private void ShowPassword_Checked(object sender, RoutedEventArgs e)
        {
            // The value is copied before the visibility swap, so the plain text box shows what was
            // typed in the masked box.
            passwordTxtBox.Text = UserPassword.Password;
            UserPassword.Visibility = Visibility.Collapsed;
            passwordTxtBox.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Method to mask the password again
        /// </summary>        
        /// <param name="e">Event of the show password check box</param>            
        private void ShowPassword_Unchecked(object sender, RoutedEventArgs e)
        {
            // Text edited while unmasked is copied back, so the masked box keeps those edits and
            // btnStart_Click reads the same value.
            UserPassword.Password = passwordTxtBox.Text;
            passwordTxtBox.Visibility = Visibility.Collapsed;
            UserPassword.Visibility = Visibility.Visible;
        }

        #endregion

        #region DisposableObject

        /// <summary>
        /// Calls dispose of base class DisposableObject
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The handler is detached before Dispose. Setting ViewModel to null also clears
                // the DataContext.
                if (null != ViewModel)
                {
                    ViewModel.Refresh -= OnRefresh;
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                // The click handler is removed and the field is cleared, so the button no longer
                // refers back to this view.
                if (null != btnClose)
                {
                    btnClose.Click -= OnCloseClick;
                    btnClose = null;
                }

                this.Resources.Clear();
            }
            // The base Dispose runs in both cases, whether or not the managed cleanup above was
            // done.
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
