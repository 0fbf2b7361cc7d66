/*
 * Shows a device's card report in a modal WPF window backed by a CardReportViewModel, which is
 * kept in DataContext. The constructor builds the view model, hides Write for Modbus devices at
 * software revision 0x9002 or 0x9003, sets localized labels, reads the report and then blocks in
 * ShowDialog. Refresh reads the report again. Write goes through a user-level check and, on serial
 * Bluetooth or RS232 connections, also needs the device to be connected and in stop mode. The view
 * model's Close event closes the window, and Dispose unhooks that handler before disposing the
 * view model.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Resources;
using DPI.UI;
using DPI.Network;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.ViewModels.CardReport;
using VA.Core;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for CardReportViewer.xaml
    /// </summary>
    public partial class CardReportViewer : VAWindowControl
    {
        #region Fields
        /// <summary>
        /// Device whose Identity picks the protocol-specific behaviour and whose ResourceProvider
        /// supplies the labels and message texts.
        /// </summary>
        DeviceUI _Device;
        #endregion

        #region Ctors
        public CardReportViewer(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device)
        {
            InitializeComponent();

            this._Device = device;

            ViewModel = new CardReportViewModel(unityContainer, eventAggregator, device);
            if (ViewModel == null)
            {
                return;
            }
            // HART devices at these revisions keep the Write button; only Modbus at 0x9002 or
            // 0x9003 loses it.
            if (this._Device.Identity.ProtocolType.Equals("Modbus"))
            {
                if (this._Device.Identity.SoftwareRevision.Equals(0x9002) || this._Device.Identity.SoftwareRevision.Equals(0x9003))
                {
                    this.btnWrite.Visibility = Visibility.Collapsed;
                }
            }

            // Subscribed before ShowDialog, because ShowDialog blocks; without it the view model
            // could not close the window.
            ViewModel.Close += new BaseViewModel.OnClosedDelegate(OnClose);

            this.ApplyLabels();

            ViewModel.ReadCardsReport();
            DataContext = ViewModel;
            // The constructor does not return until the dialog closes.
            ShowDialog();
        }

        #endregion

        #region Private Methods
        private void ApplyLabels()
        {
            if (ViewModel != null && ViewModel.ResourceProvider != null)
            {
                // HART or Modbus at 0x9002 or 0x9003 gets the same five labels and returns early;
                // other devices get them from the lower block. Both read from the device's
                // ResourceProvider, not the view model's.
                if (this._Device.Identity.ProtocolType.Equals("HART") || this._Device.Identity.ProtocolType.Equals("Modbus"))
                {
                    if (this._Device.Identity.SoftwareRevision.Equals(0x9002) || this._Device.Identity.SoftwareRevision.Equals(0x9003))
                    {
                        this.Title = this._Device.ResourceProvider.GetString("res_CardsReport");
                        this.btnRefresh.Content = _Device.ResourceProvider.GetString("res_Refresh");
                        this.btnClose.Content = _Device.ResourceProvider.GetString("res_Close");
                        this.btnHelp.Content = _Device.ResourceProvider.GetString("res_Help");
                        this.btnWrite.Content = this._Device.ResourceProvider.GetString("res_Write");
                        return;
                    }
                }
                this.Title = this._Device.ResourceProvider.GetString("res_CardsReport");
                this.btnRefresh.Content = _Device.ResourceProvider.GetString("res_Refresh");
                this.btnClose.Content = _Device.ResourceProvider.GetString("res_Close");
                this.btnHelp.Content = _Device.ResourceProvider.GetString("res_Help");
                this.btnWrite.Content = this._Device.ResourceProvider.GetString("res_Write");
            }
        }

        #endregion

        #region Events Handler

        #region Window

        /// <summary>
        /// Called when [close].
        /// </summary>
        private void OnClose()
        {
            this.Close();
        }

        #endregion
        #region KeyDown

        private void BtnWrite_Click(Object sender, RoutedEventArgs e)
        {

            if (ViewModel != null)
            {
                // Only these connections check connection and stop mode first; all others go
                // straight to the user-level check.
                if (this._Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || this._Device.Identity.ProtocolType.Equals("RS232"))
                {
                    bool isConnected;
                    // The out value is tested first, so a disconnected device shows the disconnect
                    // error whatever the stop-mode result is.
                    bool isStopMode = ViewModel.IsStopMode(out isConnected);
                    if (isConnected == true)
                    {
                        if (isStopMode == true)
                        {
                            this.WriteCardsReport();
                            return;
                        }
                        VAMessageBox.Show(this._Device.ResourceProvider, "res_ActuatorShallBeInStopMode", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                        return;
                    }
                    else
                    {
                        VAMessageBox.Show(this._Device.ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return;
                    }
                }
                else
                {
                    this.WriteCardsReport();
                }
            }
        }

        private void WriteCardsReport()
        {
            // Stays 0 if neither key exists or if XTERS232_USERID does not parse, since TryParse
            // yields 0 on failure. For example, "3" gives 3 and the write runs, while "abc" gives
            // 0 and the message is shown.
            int userLevel = 0;
            if (this._Device.Identity.ContainsKey("USER_LEVEL"))
            {
                userLevel = this._Device.Identity.UserLevel;
            }
            else if (this._Device.Identity.ContainsKey("XTERS232_USERID"))
            {
                int.TryParse(Convert.ToString(this._Device.Identity["XTERS232_USERID"]), out userLevel);
            }
            // Only level 3 may write; any other level gets the manufacturer-only message.
            if (userLevel == 3)
            {
                ViewModel.WriteCardsReport();
                return;
            }
            VAMessageBox.Show(this._Device.ResourceProvider, "res_ManufacturerCanExecute", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        private void BtnRefresh_Click(Object sender, RoutedEventArgs e)
        {

            if (ViewModel != null)
            {
                ViewModel.ReadCardsReport();
            }
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public CardReportViewModel ViewModel
        {
            // Returns null if DataContext holds some other type, which is why the handlers check
            // ViewModel for null.
            get { return DataContext as CardReportViewModel; }
            set { DataContext = value; }
        }
        #endregion

        #region WindowKeyDown
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Escape, and Alt+F4, which WPF reports as Key.System with SystemKey F4, are marked
            // handled; other keys pass untouched.
            if (e.Key == System.Windows.Input.Key.Escape || (e.SystemKey == System.Windows.Input.Key.F4) && e.Key == System.Windows.Input.Key.System)
            {
                e.Handled = true;
            }
        }
        #endregion

        protected override void Dispose( bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // A new delegate over the same method and target removes the earlier
                    // subscription.
                    ViewModel.Close -= new BaseViewModel.OnClosedDelegate(this.OnClose);
                    ViewModel.Dispose();
                    // Setting null also clears DataContext, so later ViewModel checks see null.
                    ViewModel = null;
                }
                Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
    }
}
