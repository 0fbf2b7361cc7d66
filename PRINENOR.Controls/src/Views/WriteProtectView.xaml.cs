/*
 * Builds a modal write-protect dialog whose visible controls and text depend on the device's
 * protocol type, software revision and connection type. The constructor does nothing when device
 * is null. Otherwise it shows the Fieldbus grid or the grid for other devices, and switches to
 * Enable/Disable buttons for a HART device at either of two software revisions. It then creates
 * the view model, picks an owner window, subscribes to the view model's Close event, fills the
 * labels and shows the dialog. When the view model raises Close, OnClose closes the window and
 * disposes it, which detaches the handler and disposes the view model.
 */
namespace PRINENOR.Controls.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DPI.Controls;
    using DPI.UI;
    using DPI;
    using PRINENOR.Controls.ViewModels;
    using Microsoft.Practices.Composite.Events;

    /// <summary>
    /// Interaction logic for WriteProtectView.xaml
    /// </summary>
    public partial class WriteProtectView : WindowControl
    {
        #region Properties

        /// <summary>
        /// Gets or sets the View model.
        /// </summary>
        public WriteProtectViewModel ViewModel
        {
            // The view model is stored as the DataContext, so XAML bindings see the same object.
            // The getter returns null if the DataContext holds any other type.
            get { return this.DataContext as WriteProtectViewModel; }
            set { this.DataContext = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteProtectView"/> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="device">The device info.</param>
        public WriteProtectView(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            this.InitializeComponent();
            if (device != null)
            {
                if (device.Identity.ProtocolType.Equals("Fieldbus"))
                {
                    this.Grd_WriteProtectFF.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Grd_WriteProtectOthers.Visibility = Visibility.Visible;
                }

                // For a HART device at either of these two software revisions, the notes panel and
                // the single write-protect button are hidden and separate Enable and Disable
                // buttons are shown. ApplyLabels repeats this same test to fill those captions.
                if (device.Identity.ProtocolType.Equals("HART") && (device.Identity.SoftwareRevision.Equals(36866) || device.Identity.SoftwareRevision.Equals(36867)))
                {
                    this.Stk_Notes.Visibility = Visibility.Collapsed;
                    this.btnWriteProtect.Visibility = Visibility.Collapsed;
                    this.btnEnable.Visibility = Visibility.Visible;
                    this.btnDisable.Visibility = Visibility.Visible;
                }

                this.ViewModel = new WriteProtectViewModel(unityContainer, eventAggregator, device);
                if (this.ViewModel == null)
                {
                    return;
                }

                this.Owner = this.GetOwner();
                this.ShowInTaskbar = false;
                this.ViewModel.Close += this.OnClose;
                this.ApplyLabels(device);
                // ShowDialog blocks the constructor until the dialog closes, so every setup step
                // has to come before it. The Close subscription made above lets the view model end
                // the dialog.
                this.ShowDialog(); // show it as model dialog
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <returns>Main window as owner</returns>
        private Window GetOwner()
        {
            // With more than two open windows, the scan runs from last to first and returns the
            // first loaded window that is not a progress window, a live protocol view or a
            // dock/undock window. Null is returned if nothing qualifies or an exception is caught
            // and logged. Example: with windows [main, a DockUndockWindow, a VAProgressWindow],
            // index 2 and index 1 are skipped, and main is returned if it is loaded.
            Window owner = null;
            try
            {
                if (Application.Current.Windows.Count > 2)
                {
                    for (int i = Application.Current.Windows.Count - 1; i >= 0; i--)
                    {
                        Window tempWindow = Application.Current.Windows[i];
                        if ((tempWindow != null) && !(tempWindow is VAProgressWindow) && !(tempWindow is LiveCommunicationProtocolView) && tempWindow.IsLoaded && !(tempWindow is DockUndockWindow))
                        {
                            return tempWindow;
                        }
                    }
                }
                else
                {
                    // With one or two windows, index 0 is taken without the type and load filters.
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
        /// Applies the labels.
        /// </summary>
        /// <param name="device">To find whether its HART or any other device.</param>
        private void ApplyLabels(DeviceUI device)
        {
            this.Title = this.ViewModel.ResourceProvider.GetString("res_WriteProtect");
            // This is a three-way split: Fieldbus, HART at the two revisions, and everything else.
            // Each branch fills only the controls the constructor made visible for that case.
            if (device != null && device.Identity.ProtocolType.Equals("Fieldbus"))
            {
                this.FFtxtNote.Text = this.ViewModel.ResourceProvider.GetString("res_Note");
                this.FFtxtWriteProtectMsg.Text = this.ViewModel.ResourceProvider.GetString("res_WriteProtectTextMsgFF");
                // The Help button's CommandParameter is set only here and for the listed HART
                // connection types below; in every other case it keeps whatever the XAML gives it.
                this.btnHelp.CommandParameter = "FFWriteProtect";
            }
            else if (device.Identity.ProtocolType.Equals("HART") && (device.Identity.SoftwareRevision.Equals(36866) || device.Identity.SoftwareRevision.Equals(36867)))
            {
                this.btnEnable.Content = this.ViewModel.ResourceProvider.GetString("res_Enable");
                this.btnDisable.Content = this.ViewModel.ResourceProvider.GetString("res_Disable");
                this.txtMsg.Text = this.ViewModel.ResourceProvider.GetString("res_WriteProtectEnableDisable");
            }
            else
            {
                this.txtNote.Text = this.ViewModel.ResourceProvider.GetString("res_Note");
                this.btnWriteProtect.Content = this.ViewModel.ResourceProvider.GetString("res_WriteProtect");
                this.txtMsg.Text = this.ViewModel.ResourceProvider.GetString("res_WriteProtectMsg");
                // txtWriteProtectMsg gets the Modbus text for the two serial RTU connection types
                // and the HART text for the four listed connection types. For any other connection
                // type it is left unchanged.
                if (device.Identity.ConnectionType == "dpi.modbus.serial.rtu" || device.Identity.ConnectionType == "dpi.modbus.serial.rtuSlave")
                {
                    this.txtWriteProtectMsg.Text = this.ViewModel.ResourceProvider.GetString("res_WriteProtectTextMsgModbus");
                }
                else if (device.Identity.ConnectionType == "dpi.hart.serial.bel202"
                          || device.Identity.ConnectionType == "dpi.multiplexer.rs485"
                          || device.Identity.ConnectionType == "dpi.SnapOn.Hart"
                          || device.Identity.ConnectionType.Equals("dpi.dtm.hart"))
                {
                    this.txtWriteProtectMsg.Text = this.ViewModel.ResourceProvider.GetString("res_WriteProtectTextMsgHART");
                    this.btnHelp.CommandParameter = "HARTWriteProtect";
                }
            }

            this.btnClose.Content = this.ViewModel.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ViewModel.ResourceProvider.GetString("res_Help");
        }

        /// <summary>
        /// Handles the Close event of the View control.
        /// </summary>
        private void OnClose()
        {
            // Close runs first, then Dispose(true) detaches this handler and disposes the view
            // model, so a later Close event from that view model no longer reaches this view.
            this.Close();
            this.Dispose(true);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposable">if set to <c>true</c> [is disposable].</param>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable == true)
            {
                if (this.ViewModel != null)
                {
                    // Unsubscribing before disposing drops the view model's delegate reference
                    // back to this window.
                    this.ViewModel.Close -= this.OnClose;
                    this.ViewModel.Dispose();
                    this.ViewModel = null;
                }
            }

            base.Dispose(isDisposable);
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when Write Protect button is clicked for Fieldbus device.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event.</param>
        private void btnFFSoftwareWriteProtect_Click(object sender, RoutedEventArgs e)
        {
            // Once Dispose has cleared the view model, the click does nothing.
            if (this.ViewModel != null)
            {
                this.ViewModel.EnableOrDisableWriteLock();
            }
        }

        #endregion
    }
}
