/*
 * Runs a modal firmware download window for one device node. The constructor builds the view
 * model, returns early if the view model, its device or its resource provider is missing, applies
 * localized labels, then blocks inside ShowDialog until the window closes. Checkbox handlers copy
 * their state into view model flags and work out whether Upgrade is enabled. A shared counter of
 * checked LDM/RDM and language boxes decides whether the "apply to" group is shown. The window
 * closes only through the view model's close event: OnClose copies IsShowDialog, closes and
 * disposes, and Dispose unhooks the event and releases the view model.
 */
using System;
using DPI.UI;
using DPI.Windows;
using System.Windows;
using DPI.Localization;
using System.Windows.Input;
using DPI.Windows.DataStore;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.ViewModels.FirmwareUpgrade;
namespace PRINENOR.Controls.Views.FirmwareUpgrade
{
    public partial class UpgradeFirmwareView : VAWindowWithOutClose
    {
        #region Private Data
        /// <summary>
        /// Count of checked LDM/RDM and language boxes: each check adds one and each uncheck
        /// subtracts one. With both checked it is 2, and unchecking one leaves 1, so the "apply to"
        /// group stays visible.
        /// </summary>
        private byte _LDMLANGCheckBoxClickCount = 0;
        private DeviceNode _DeviceNode;
        #endregion

        #region Public Properties
        /// <summary>
        /// Stays true unless construction returns early. The constructor and OnClose overwrite it
        /// from the view model, so callers read the outcome once the blocking constructor returns.
        /// </summary>
        private bool _IsShowDialog = true;
        public bool IsShowDialog
        {
            get { return _IsShowDialog; }
            set { _IsShowDialog = value; }
        }

        /// <summary>
        /// View model of the window
        /// </summary>
        public UpgradeFirmwareViewModel ViewModel
        {
            get
            {
                // The as cast yields null when DataContext is unset, cleared by Dispose, or of
                // another type, which is why the handlers test ViewModel for null.
                return DataContext as UpgradeFirmwareViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        #endregion

        #region Constructor
        public UpgradeFirmwareView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceNode deviceNode)
        {
            InitializeComponent();

            this.ViewModel = new UpgradeFirmwareViewModel(unityContainer, eventAggregator, resourceProvider, deviceNode);
            // On any missing dependency the window is never shown, and IsShowDialog stays false
            // for the caller.
            if ((this.ViewModel == null) || (this.ViewModel.Device == null) || (this.ViewModel._ResourceProvider == null))
            {
                IsShowDialog = false;
                return;
            }

            this.Loaded += new RoutedEventHandler(UpgradeFirmwareView_Loaded);

            // A null device node also returns before ShowDialog, but IsShowDialog keeps its true
            // value here.
            if (deviceNode == null)
                return;
            this._DeviceNode = deviceNode;
            // Must be hooked before ShowDialog, because ShowDialog blocks and the view model can
            // then end the dialog only through this event.
            this.ViewModel.close += new BaseViewModel.OnClosedDelegate(this.OnClose);

            this.ApplyLabels();

            this.IsShowDialog = ViewModel.IsShowDialog;
            this.ShowInTaskbar = false;
            // Modal and blocking: the constructor does not return until OnClose has closed the
            // window.
            this.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Details: Apply Label
        /// </summary>
        private void ApplyLabels()
        {
            if ((this.ViewModel == null) || (this.ViewModel._ResourceProvider == null))
            {
                return;
            }

            // Labels, the title and the message boxes in btnRead_Click all use this provider.
            this.ResourceProvider = this.ViewModel._ResourceProvider;

            if (_DeviceNode != null)
            {
                // A serial Modbus RTU connection gets the Modbus-specific title string; every
                // other connection type gets the general one.
                if (_DeviceNode.DeviceInfo.ConnectionType == "dpi.modbus.serial.rtu")
                {
                    this.Title = _DeviceNode.DisplayString + " : " + this.ResourceProvider.GetString("res_FirmwareDownloadForModbus");
                }
                else
                {
                    this.Title = _DeviceNode.DisplayString + " : " + this.ResourceProvider.GetString("res_FirmwareDownload");
                }
            }

            this.grpFwCurrentVersions.Header = this.ResourceProvider.GetString("res_CurrentFWVersions");

            // A chained assignment gives the same string to the group header, the checkbox and the
            // label.
            this.grpCCM.Header = this.chkCCM.Content = lblCCM.Text = this.ResourceProvider.GetString("res_CCM");
            this.chkLDM.Content = lblLDM.Text = this.ResourceProvider.GetString("res_LDM");
            this.chkLANG.Content = this.ResourceProvider.GetString("res_LANGUAGE");
            lblRDM1.Text = this.ResourceProvider.GetString("res_RDM1");
            lblRDM2.Text = this.ResourceProvider.GetString("res_RDM2");

            this.grpBrowseFiles.Header = this.ResourceProvider.GetString("res_BrowseFWFiles");
            this.grpLDMRDM.Header = this.chkLDMRDM.Content = this.ResourceProvider.GetString("res_LDMRDM1RDM2");
            this.chkRDM1.Content = this.ResourceProvider.GetString("res_RDM1");
            this.chkRDM2.Content = this.ResourceProvider.GetString("res_RDM2");

            this.grpchkAppyTo.Header = this.ResourceProvider.GetString("res_ApplyTo");

            this.btnCCMBrowse.Content = this.btnLANGMBrowse.Content = this.btnLDMRDMBrowse.Content = this.ResourceProvider.GetString("res_Browse");

            this.grpStatus.Header = this.ResourceProvider.GetString("res_Status");

            this.btnClose.Content = this.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ResourceProvider.GetString("res_Help");
            this.btnRead.Content = this.ResourceProvider.GetString("res_Read");
            this.btnUpgrade.Content = this.ResourceProvider.GetString("res_Download");

        }

        /// <summary>
        /// Details: Hide and UNHide "Apply to groupbox" dynamically according to check click count event of LDM/RDM/LANG
        /// </summary>
        private void VisibileAppyToGroupBox()
        {
            // Any checked LDM/RDM or language box shows the group and preselects LDM as the
            // target, which also enables Upgrade. At zero the group collapses and all three
            // targets are cleared, so no hidden target stays selected.
            if (_LDMLANGCheckBoxClickCount > 0)
            {
                this.grpchkAppyTo.Visibility = Visibility.Visible;

                if (ViewModel != null)
                {
                    ViewModel.IsUpgradeEnable = ViewModel.IsApplyToLDMChecked = true;
                }
            }
            else
            {
                this.grpchkAppyTo.Visibility = Visibility.Collapsed;

                if (ViewModel != null)
                {
                    ViewModel.IsApplyToLDMChecked = false;
                    ViewModel.IsApplyToRDM1Checked = false;
                    ViewModel.IsApplyToRDM2Checked = false;
                }
            }
        }

        private void UpgradeFirmwareView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Starts collapsed because the counter is zero when the window opens.
            this.grpchkAppyTo.Visibility = Visibility.Collapsed;
        }

        private void CheckUpgradeEnable()
        {
            if (ViewModel != null)
            {
                // GetValueOrDefault treats an indeterminate (null) state as unchecked. The LDM/RDM
                // and language source boxes are not tested here; they reach IsUpgradeEnable
                // through VisibileAppyToGroupBox.
                if ((this.chkCCM.IsChecked.GetValueOrDefault() == true) || (this.chkLDM.IsChecked.GetValueOrDefault() == true) ||
                         (this.chkRDM1.IsChecked.GetValueOrDefault() == true) || (this.chkRDM2.IsChecked.GetValueOrDefault() == true))
                {
                    ViewModel.IsUpgradeEnable = true;
                }
                else
                {
                    ViewModel.IsUpgradeEnable = false;
                }
            }
        }

        #region CheckBox and Button Events


        /// <summary>
        /// Unchecking CCM also clears the chosen CCM file name, then the Upgrade state is
        /// recomputed.
        /// </summary>
        private void OnChkCCMCheckChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Assumes the handler is attached only to a CheckBox; any other sender makes the
                // cast null and the access throw.
                if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
                {
                    ViewModel.IsCCMChecked = true;
                }
                else
                {
                    ViewModel.IsCCMChecked = false;

                    if (ViewModel != null)
                        ViewModel.CCMFirmwareFileName = string.Empty;
                }

                CheckUpgradeEnable();
            }
        }

        /// <summary>
        /// Shares the counter with the language box, so the group collapses only when both are
        /// unchecked. Unchecking also clears the LDM/RDM file name.
        /// </summary>
        private void OnChkLDMRDMCheckChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
            {
                _LDMLANGCheckBoxClickCount++;

            }
            else
            {
                _LDMLANGCheckBoxClickCount--;
                if (ViewModel != null)
                    ViewModel.LDMRDMFirmwareFileName = string.Empty;
            }

            VisibileAppyToGroupBox();
        }

        /// <summary>
        /// Same counting as OnChkLDMRDMCheckChanged; unchecking clears the language file name
        /// instead.
        /// </summary>
        private void OnChkLANGCheckChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
            {
                _LDMLANGCheckBoxClickCount++;
            }
            else
            {
                _LDMLANGCheckBoxClickCount--;

                if (ViewModel != null)
                    ViewModel.LANGFileName = string.Empty;
            }
            VisibileAppyToGroupBox();
        }

        private void btnCCMBrowse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The file type tells the view model which file name property the chosen file goes
                // to.
                ViewModel.BrowseFile(FirmwareFileType.CCMFirmwareFile);
            }
        }

        private void btnLDMRDMBrowse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.BrowseFile(FirmwareFileType.LDMRDMFirmwareFile);
            }
        }

        private void btnLANGMBrowse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.BrowseFile(FirmwareFileType.LDMRDMLanguageFile);
            }
        }

        /// <summary>
        /// Clicking an "apply to" target sets the matching view model flag and recomputes whether
        /// Upgrade is enabled.
        /// </summary>
        private void chkLDM_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
                {
                    ViewModel.IsApplyToLDMChecked = true;
                }
                else
                {
                    ViewModel.IsApplyToLDMChecked = false;

                }

                CheckUpgradeEnable();
            }
        }

        private void chkRDM1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
                {
                    ViewModel.IsApplyToRDM1Checked = true;
                }
                else
                {
                    ViewModel.IsApplyToRDM1Checked = false;

                }

                CheckUpgradeEnable();
            }
        }

        private void chkRDM2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if ((sender as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault() == true)
                {
                    ViewModel.IsApplyToRDM2Checked = true;
                }
                else
                {
                    ViewModel.IsApplyToRDM2Checked = false;

                }

                CheckUpgradeEnable();
            }
        }

        private void btnRead_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Device null check: if the device disconnects during a read, Device may be null.
                if ((ViewModel.Device != null)
                    && (ViewModel.Device.Identity != null)
                    && (String.IsNullOrEmpty(ViewModel.Device.Identity.Port)))
                {
                    VAMessageBox.Show(this.ResourceProvider, this.ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }

                // A failed read result shows the same disconnected message as the port check.
                FWD_RESULT result = ViewModel.ReadCurrentVersions();

                if (!result.ResultPass)
                {
                    VAMessageBox.Show(this.ResourceProvider, this.ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Details: Close the View
        /// </summary>
        private void OnClose()
        {
            if (ViewModel != null)
            {
                // Copied before Close so the caller sees the view model's final choice after the
                // constructor returns.
                this.IsShowDialog = ViewModel.IsShowDialog;
            }
            this.Close();
            // After Dispose the view model and DataContext are null, so handlers that still fire
            // fall through their null checks.
            this.Dispose(true);
        }


        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Escape and Alt+F4 are swallowed; WPF reports Alt+F4 as Key.System with SystemKey F4.
            // The keyboard therefore cannot close the window, and closing goes only through the
            // view model.
            if ((e.Key == Key.Escape) || ((e.Key == Key.System) && (e.SystemKey == Key.F4)))
            {
                e.Handled = true;
            }
        }

        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    // Removing a new delegate with the same target and method detaches the handler
                    // added in the constructor.
                    ViewModel.close -= new BaseViewModel.OnClosedDelegate(this.OnClose);
                    ViewModel.Dispose();
                    // Setting ViewModel to null clears DataContext, which drops the bindings to
                    // the disposed view model.
                    ViewModel = null;
                }

                this.Resources.Clear();
            }

            base.Dispose(isDisposable);
        }
    }
}
