using System;
using System.Reflection;
using DPI.Common;
using DPI.UI;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using System.Windows;

namespace PRINENOR.Controls.Views.RTSDefaultPassword
{
    /// <summary>
    /// Interaction logic for RTSDefaultPasswordView.xaml
    /// </summary>
    public partial class RTSDefaultPasswordView
    {
        private DeviceUI _Device;
        
        private PRINENOR.Controls.ViewModels.RTSDefaultPassword.RTSDefaultPasswordViewModel  _ViewModel;
        /// <summary>
        /// Constructor
        /// </summary>
        public RTSDefaultPasswordView(IDPIContainer unityContainer,
                        IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            _ViewModel = new PRINENOR.Controls.ViewModels.RTSDefaultPassword.RTSDefaultPasswordViewModel(unityContainer, eventAggregator, device); 
            if (_ViewModel == null)
            {
                DPI.Log.Error(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "RTSDefaultPasswordViewModel::Constructor : Failed to fetch Business Logic.");
                return;
            }

            this.DataContext = _ViewModel;
            _ViewModel.Close += OnClose;   
            // The labels are read only once, from the constructor.
            ApplyLabels();
        }

        /// <summary>
        /// Applies the labels to controls.
        /// </summary>
        private void ApplyLabels()
        {
            // Without a view model or a ResourceProvider, the labels stay empty instead of
            // throwing.
            if (null == _ViewModel)
                return;
            if (null == _ViewModel.ResourceProvider)
                return;
            TxtBlk_UserLevel5.Text = _ViewModel.ResourceProvider.GetString("res_DefaultPasswordUserLevel5");
            // The local-display row uses the same resource key as the wireless row, so both rows
            // show the same user-level text.
            TxtBlk_LocalUserLevel5.Text = _ViewModel.ResourceProvider.GetString("res_DefaultPasswordUserLevel5");
            GrpBx_WirelessPassword.Header = _ViewModel.ResourceProvider.GetString("res_WirelessPasswords");
            GrpBx_LocalDisplayPassword.Header = _ViewModel.ResourceProvider.GetString("res_LocalDisplayPassword");
            Title = _ViewModel.ResourceProvider.GetString("res_DefaultPasswordServiceUser");
            btnClose.Content = _ViewModel.ResourceProvider.GetString("res_Close");
            btnHelp.Content = _ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Closes the window when the view model requests it.
        /// </summary>
        private void OnClose()
        {
            //Call the Close action method
            this.Close();
        }

        /// <summary>
        /// Function called to close and dispose all related windows/control/media elements
        /// </summary>
        /// <param name="isDisposable">True if disposable is required for object</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (null != _ViewModel)
                {
                    // Unsubscribe before disposing, so that a Close raised by the view model after
                    // this point no longer reaches the window.
                    _ViewModel.Close -= OnClose;
                    _ViewModel.Dispose();
                    // Setting this to null makes a second Dispose skip this block.
                    _ViewModel = null;
                }
                this.Resources.Clear();
            }
           base.Dispose(isDisposable);
        }

        /// <summary>
        /// Handles the Loaded event of the VAWindowControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void VAWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure while loading the passwords is logged and swallowed, and the window
                // still opens.
                _ViewModel.LoadPassword();      
            }
            catch(Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while showing default password for user level 5 and 6", ex);
            }
        }
    }
}
