/*
 * Shows a modal dialog of FDI settings for a device, but only after the device reports that its
 * hardware is configured. The constructor reads the configuration flag, builds the view model,
 * fills labels from the view model's resource provider, picks an owner window and shows or
 * collapses the error panel according to the device connection. It then blocks in ShowDialog until
 * the view model raises Close. That event closes the window and disposes it, which detaches the
 * handler and releases the view model.
 */
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VA.Core.Events;
using PRINENOR.Controls.ViewModels.Common;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for FDIControlView.xaml
    /// </summary>
    public partial class FDIControlView : VAWindowControl
    {
        private DeviceUI _Device;

        public FDIControlViewModel ViewModel
        {
            get { return DataContext as FDIControlViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Because ShowDialog blocks, the constructor returns only after the dialog has closed.
        /// When the hardware check fails, no view model is created and the window is never shown.
        /// </summary>
        public FDIControlView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _Device = device;
            if (ReadHardwareConfiguration())
            {
                ViewModel = new FDIControlViewModel(unityContainer, eventAggregator, device);

                if (ViewModel == null)
                    return;

                ViewModel.Close += OnClose;
                // This call must follow the view model assignment, because the label text is
                // looked up through the view model's resource provider.
                ApplyLables();
                Owner = GetOwner();
                ShowInTaskbar = false;
                if(!ViewModel.IsDeviceConnected)
                {
                    Stk_ErrorMessage.Visibility = Visibility.Visible;
                }
                else
                {
                    Stk_ErrorMessage.Visibility = Visibility.Collapsed;
                }
                ShowDialog();
            }
        }
        /// <summary>
        /// Copies the view model's resource provider onto the window, then fills the title, group
        /// header, field labels, buttons and error text. Nothing changes when the view model or its
        /// provider is missing. Any exception is logged under a name built from the assembly,
        /// declaring type and method, and the dialog still opens.
        /// </summary>
        private void ApplyLables()
        {
            try
            {
                if (ViewModel != null && ViewModel.ResourceProvider != null)
                {
                    ResourceProvider = ViewModel.ResourceProvider;

                    Title = ResourceProvider.GetString(ResourceProvider.GetString("res_FDIControl"));
                    Grp_FDIControls.Header = ResourceProvider.GetString("res_FDIControl");
                    NodeTypeLabel.Content = ResourceProvider.GetString("res_NodeType");
                    AddressModeLabel.Content = ResourceProvider.GetString("res_AddressMode");
                    LoopTimeLabel.Content = ResourceProvider.GetString("res_LoopTime");
                    NetworkALabel.Content = ResourceProvider.GetString("res_NetworkA");
                    NetworkBLabel.Content = ResourceProvider.GetString("res_NetworkB");
                    btnClose.Content = ResourceProvider.GetString("res_Close");
                    btnHelp.Content = ResourceProvider.GetString("res_Help");
                    Txt_ErrorMessage.Text = ResourceProvider.GetString("res_FDIBadPacketErrorMsg");
                }
            }
            catch (Exception e)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception occurred while applying labels for FDI control parameters", e);
            }
        }

        /// <summary>
        /// Returns true only when the read of VA_HardwareConfiguration gives a Good status code and
        /// a non-null value that converts to true. A value that converts to false shows an
        /// information message. A failed read or a null value shows an error message. Both of these
        /// cases return false. A value that Convert.ToBoolean cannot convert throws, and that
        /// exception is not caught here.
        /// </summary>
        public bool ReadHardwareConfiguration()
        {
            bool hwConfigured = false;
            object hardwareConfiguration = null;
            DPI.Common.IStatusCode status = DPI.Common.StatusCode.Bad;
            status = _Device.Read("VA_HardwareConfiguration", out hardwareConfiguration);
            if (status.Code.Equals(DPI.Common.StatusCode.Good.Code) && hardwareConfiguration != null)
            {
                if (Convert.ToBoolean(hardwareConfiguration) == true)
                {
                    hwConfigured = true;
                }
                else
                {
                    VAMessageBox.Show(_Device.ResourceProvider, "res_HardwareConfigurationMessage",
                        "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            else
            {
                VAMessageBox.Show(_Device.ResourceProvider, "res_HardwareConfigurationErrorMessage",
                "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
            return hwConfigured;
        }
        /// <summary>
        /// With more than two open windows, it scans from the last index down to 0 and returns the
        /// first loaded window that is not a progress, live communication or dock/undock window, or
        /// null if none qualifies. For example, with three windows it checks indexes 2, 1 and 0.
        /// With two or fewer windows it takes index 0. Any exception is logged and null is
        /// returned.
        /// </summary>
        private Window GetOwner()
        {
            Window owner = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        var window = Application.Current.Windows[i];
                        if (window != null && (!(window is VAProgressWindow) && !(window is LiveCommunicationProtocolView))
                                                && window.IsLoaded && !(window is DockUndockWindow))
                        {
                            return window;
                        }
                    }
                }
                else
                {
                    owner = Application.Current.Windows[0];
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }

        /// <summary>
        /// Closing first ends the ShowDialog call. Dispose then detaches this handler, disposes the
        /// view model and clears DataContext.
        /// </summary>
        private void OnClose()
        {
            this.Close();
            this.Dispose(true);
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.Close -= OnClose;
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                // Resources are cleared only on explicit disposal, but the base dispose runs in
                // both cases.
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Escape, and Alt+F4 (which arrives as Key.System with SystemKey F4), are marked handled.
        /// Every other key passes through unchanged.
        /// </summary>
        public override void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((e.Key == Key.Escape) || ((e.Key == Key.System) && (e.SystemKey == Key.F4)))
            {
                e.Handled = true;
            }
        }
    }
}
