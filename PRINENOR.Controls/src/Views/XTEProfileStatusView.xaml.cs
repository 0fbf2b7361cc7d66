using System;
using System.Windows;
using System.Windows.Input;
using SOLRELIO.UI;
using PRINENOR.Controls.ViewModels.Common;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for XTEProfileStatusView.xaml
    /// </summary>
    public partial class XTEProfileStatusView : VAWindowWithOutClose
    {
        private DeviceUI _device;

        /// <summary>
        /// Gets or sets the device level view model of this view.
        /// </summary>
        public XTEProfileStatusViewModel ViewModel { get { return DataContext as XTEProfileStatusViewModel; } set { DataContext = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="XTEProfileStatusView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unitycontainer that provides the services required in the business layer.</param>
        /// <param name="eventAggregator">To allow the sub/pub of events used for unity's event aggregator interface.</param>
        /// <param name="device">The selected Device (here XTE) whose profile status is shown.</param>
        public XTEProfileStatusView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();
            _device = device;
            this.ViewModel = new XTEProfileStatusViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
            {
                return;
            }

            // This must be subscribed before ShowDialog, which blocks until the window closes. The
            // view model ends the dialog by raising Close.
            ViewModel.Close += new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
            ApplyLables();
            this.Owner = GetOwner();
            // The dialog is kept off the taskbar so that only its owner appears there.
            this.ShowInTaskbar = false;
            // This call blocks, so the constructor returns only after the dialog has closed and
            // been disposed.
            this.ShowDialog();
        }

        /// <summary>
        /// set data to field on screen.
        /// </summary>
        private void ApplyLables()
        {
            // The device must be a SOLRELIO.Network.Device. Otherwise each cast throws
            // InvalidCastException out of the constructor.
            this.Title = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_PSTStatusCommand");
            ViewModel.StatusLabel = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_PSTStatus");
            ViewModel.TorqueLabel = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_XTETorque");
            ViewModel.PositionLabel = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_XTEPosition");
            // The progress bar starts at zero each time the dialog opens.
            ViewModel.ProgressBarValue = 0;
            btnClose.Content = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_Close");
            btnHelp.Content = ((SOLRELIO.Network.Device)_device).ResourceProvider.GetString("res_Help");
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
                if ((System.Windows.Application.Current.Windows.Count) > 2)
                {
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
                SOLRELIO.Log.ErrorException("Exception captured while setting window properties", ex);
            }
            return owner;
        }

        /// <summary>
        /// Function to handle the actions to do after setting complete.
        /// </summary>
        private void OnClose()
        {
            // The window closes first and is then disposed. Dispose drops the view model, so
            // nothing may use ViewModel afterwards.
            this.Close();
            Dispose(true);
        }

        /// <summary>
        /// Handle the window level key down event to suppress 
        /// ESC key behavior.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
                e.Handled = true;
        }

        /// <summary>
        /// Allows to release resources from memory.
        /// </summary>
        /// <param name="isDisposable">Flag to be kept TRUE to perform removal of resources</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the subscription made in the constructor.
                    ViewModel.Close -= new PRINENOR.Controls.BaseViewModel.OnClosedDelegate(OnClose);
                    ViewModel.Dispose();
                    // Setting this to null also clears the DataContext. The null check above makes
                    // a second Dispose call harmless.
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Suppresses the ESC and Alt+F4 keys on the window.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void VAWindowWithOutClose_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before KeyDown. Once these keys are marked handled here, the
            // KeyDown handler no longer receives them.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
                e.Handled = true;
        }
    }
}
