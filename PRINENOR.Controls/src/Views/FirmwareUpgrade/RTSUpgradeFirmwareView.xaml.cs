/*
 * A modal window that shows a device's current firmware versions, lets the user attach one
 * firmware file per hardware type and starts the firmware download through
 * RTSFirmwareUpgradeViewModel. The constructor builds the view model, hooks status-list scrolling
 * and the view model's close event, applies localized labels and then blocks in ShowDialog. Once
 * the window is loaded, versions are read on a BackgroundWorker while a modal progress window
 * waits. Adding a file runs a second worker flow that validates it. Both flows reuse the
 * _bgWorkerThread and _progressWindow fields, and each completion handler closes the progress
 * window to release the blocked caller.
 */
using DPI;
using DPI.Events.SourceData;
using DPI.Framework;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ViewModels.RTSFirmwareUpgrade;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using DPI.Framework.Utilities;
using System.Collections.Generic;
using System.Data;

namespace PRINENOR.Controls.Views.FirmwareUpgrade
{
    /// <summary>
    /// Interaction logic for RTSUpgradeFirmwareView.xaml
    /// </summary>
    public partial class RTSUpgradeFirmwareView : VAWindowWithOutClose
    {
        #region Private Member variables

        /// <summary>
        /// Each OpenFileDialog filter is a "description|pattern" pair whose pattern is one exact
        /// file name, so the dialog lists only the file with that name.
        /// </summary>
        private const string DISPLAY_FWFILTER = "Display Firmware File (D2FW.bin)|D2FW.bin";
        private const string LOGIK_FWFILTER = "Logik Firmware Files (L2FW.bin)|L2FW.bin";
        private const string BUS_FWFILTER = "Bus Firmware Files (B2FW.bin)|B2FW.bin";

        /// <summary>
        /// These are compared against CMB_HardwareType.SelectedValue with Equals, so the combo box
        /// values must match them exactly for a filter or the Bus warning to apply.
        /// </summary>
        private const string DISPLAY = "Display";
        private const string LOGIK = "Logik";
        private const string BUS = "Bus";

        /// <summary>
        /// Set only when the constructor receives a non-null device. The worker handlers use it to
        /// toggle IsDataMonitoring and to publish status-log events.
        /// </summary>
        private DeviceUI _Device;

        #endregion Private Member variables

        #region Public Properties

        /// <summary>
        /// Starts as true and is set to false when the view model lacks a device or resource
        /// provider. It is copied from the view model after labels are applied and again on close,
        /// so callers read the final value after the constructor returns.
        /// </summary>
        private bool _IsShowDialog = true;
        public bool IsShowDialog
        {
            get
            {
                return _IsShowDialog;
            }
            set
            {
                _IsShowDialog = value;
            }
        }

        private RTSFirmwareUpgradeViewModel _viewModel;
        /// <summary>
        /// The setter also assigns DataContext, so XAML bindings follow whichever view model is
        /// set, and setting null in Dispose detaches them.
        /// </summary>
        public RTSFirmwareUpgradeViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Reassigned by both the version-read flow and the file-validation flow; the completion
        /// handler of each flow closes and nulls _progressWindow.
        /// </summary>
        BackgroundWorker _bgWorkerThread = null;
        VAProgressWindow _progressWindow = null;

        IDPIContainer _unityContainer = null;
        #endregion "Public Properties"

        /// <summary>
        /// The constructor does not return until the window closes, because it ends in ShowDialog.
        /// On an incomplete view model it returns early and the window is never shown.
        /// </summary>
        public RTSUpgradeFirmwareView(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, DeviceUI device)
        {
            InitializeComponent();

            this._unityContainer = unityContainer;

            ViewModel = new RTSFirmwareUpgradeViewModel(unityContainer, eventAggregator, resourceProvider, device);

            if ((ViewModel == null) || (ViewModel.Device == null) || (ViewModel.ResourceProvider == null))
            {
                this.IsShowDialog = false;
                return;
            }

            ((INotifyCollectionChanged)this.StatusHolder.Items).CollectionChanged += StatusHolderCollectionChanged;

            // With a null device the window is not shown, and IsShowDialog keeps its current
            // value.
            if (device == null)
            {
                return;
            }
            _Device = device;
            // Lets the view model close this window by raising close, which is routed to OnClose.
            ViewModel.close += new BaseViewModel.OnClosedDelegate(OnClose);

            // Must run before anything that uses ResourceProvider, since ApplyLabels is where the
            // window's ResourceProvider gets assigned.
            ApplyLabels();
            this.IsShowDialog = ViewModel.IsShowDialog;

            this.ShowInTaskbar = false;
            // Blocks here; the Loaded handler then starts the firmware version read while the
            // window is open.
            this.ShowDialog();
        }

        /// <summary>
        /// Copies the view model's resource provider onto the window, then fills the titles,
        /// headers, buttons and the checkbox with localized strings. If the view model or its
        /// provider is null, nothing is changed.
        /// </summary>
        private void ApplyLabels()
        {
            if ((ViewModel == null) || (ViewModel.ResourceProvider == null))
            {
                return;
            }

            this.ResourceProvider = ViewModel.ResourceProvider;

            this.Title = this.ResourceProvider.GetString("res_FirmwareDownload");
            this.GB_CurrentFWDetails.Header = this.ResourceProvider.GetString("res_FwCurrentVersions");
            this.GB_BrowseFirmwareFiles.Header = this.ResourceProvider.GetString("res_BrowseFirmwareFiles");
            this.BTN_BrowseFile.Content = this.ResourceProvider.GetString("res_Add");
            this.BTN_BrowseFile.ToolTip = this.ResourceProvider.GetString("res_ClickToAddFirmware");
            this.BTN_StartOperation.Content = this.ResourceProvider.GetString("res_Start");
            this.btnClose.Content = this.ResourceProvider.GetString("res_Close");
            this.btnHelp.Content = this.ResourceProvider.GetString("res_Help");
            this.grpStatus.Header = this.ResourceProvider.GetString("res_Status");
            this.ChkBx_SkipResetMCU.Content = this.ResourceProvider.GetString("res_AlreadyInBootloaderMode");
        }

        /// <summary>
        /// Reads IsShowDialog before Close and Dispose, because Dispose sets ViewModel to null.
        /// </summary>
        void OnClose()
        {
            if (ViewModel != null)
            {
                this.IsShowDialog = ViewModel.IsShowDialog;
            }
            this.Close();
            this.Dispose(true);

        }

        #region "Event Methods"
        /// <summary>
        /// Brings the last status log entry into the view
        /// </summary>
        public void OnRefresh()
        {
            try
            {
                // Marshals the scroll onto the application dispatcher so the method can be called
                // from a non-UI thread. The try only covers queuing the action, not its later
                // execution.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (ViewModel.StatusLogs != null && ViewModel.StatusLogs.Count > 0 && this.StatusHolder != null)
                        {
                            // Scrolls to the last log entry; for example, with three entries it
                            // scrolls to StatusLogs[2].
                            this.StatusHolder.ScrollIntoView(ViewModel.StatusLogs[ViewModel.StatusLogs.Count - 1]);
                        }
                    }));
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// capture the collection changed event of the status holder and call the dispatcher action to 
        /// move the list box to the view of the added item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StatusHolderCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Queued on the dispatcher instead of running inside the change notification. Only
                // Add actions scroll, so removals and resets leave the position as it is.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        if (StatusHolder.Items.Count > 0)
                        {
                            StatusHolder.ScrollIntoView(StatusHolder.Items[StatusHolder.Items.Count - 1]);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void ReadCurrentFWVersion()
        {
            // A device identity with an empty port counts as disconnected. If Device or Identity
            // is null, this check is skipped and the read still runs.
            if (ViewModel.Device != null && ViewModel.Device.Identity != null && string.IsNullOrEmpty(ViewModel.Device.Identity.Port))
            {
                VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_DeviceDisconnected"), "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            _bgWorkerThread = new BackgroundWorker();
            _bgWorkerThread.WorkerReportsProgress = true;
            _bgWorkerThread.WorkerSupportsCancellation = true;

            _bgWorkerThread.DoWork += new DoWorkEventHandler(OnDoWork_ReadFWVersion);
            _bgWorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadFWVersion);

            _progressWindow = new VAProgressWindow(_unityContainer);
            _progressWindow.Information = ResourceProvider.GetString("res_ReadFirmwareDetails");
            _progressWindow.AttachWorker(_bgWorkerThread);
            _progressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The worker is started before ShowDialog, because ShowDialog blocks this method until
            // OnWorkCompleted_ReadFWVersion closes the progress window.
            _bgWorkerThread.RunWorkerAsync();

            _progressWindow.ShowDialog();
        }
        private void OnDoWork_ReadFWVersion(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. The monitoring flag stays on for the whole read and is
            // cleared in the completion handler whatever the outcome.
            _Device.IsDataMonitoring = true;
            // The view model's boolean result is passed to the completion handler through
            // e.Result.
            e.Result = ViewModel.ReadCurrentVersions();
        }

        private void OnWorkCompleted_ReadFWVersion(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing the window first releases the ShowDialog call in ReadCurrentFWVersion.
            if (_progressWindow != null)
            {
                _progressWindow.Close();
                _progressWindow = null;
            }

            // A thrown error is logged and a failure status key is published. A result of false
            // with no error publishes nothing.
            if (e.Error != null)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + e.Error.Message, e.Error);
                _Device.UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = "res_FWVersionReadFail" });
            }
            else if (e.Result != null && Convert.ToBoolean(e.Result))
            {
                // Only the first entry's bootloader number is checked. At 18, the browse group,
                // status group, progress bar and start button are hidden and a not-supported
                // message is shown; at 19 or above they stay visible. The success status is
                // published in both cases.
                if (ViewModel.CurrentFWDetails != null && ViewModel.CurrentFWDetails.Count > 0 && ViewModel.CurrentFWDetails[0].FWBootloaderNumber < 19)
                {
                    Txt_FWNotSupported.Visibility = System.Windows.Visibility.Visible;
                    Txt_FWNotSupported.Text = ResourceProvider.GetString("res_FWDownloadNotSupported");
                    GB_BrowseFirmwareFiles.Visibility = System.Windows.Visibility.Collapsed;
                    grpStatus.Visibility = System.Windows.Visibility.Collapsed;
                    PB_FirmwareProgress.Visibility = System.Windows.Visibility.Collapsed;
                    BTN_StartOperation.Visibility = System.Windows.Visibility.Collapsed;
                }
                _Device.UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateFWDStatusLogEvent", ObjectInfo = "res_FWVersionReadSuccess" });
            }

            // Runs on every path, including the error path.
            _Device.IsDataMonitoring = false;

            // Clear worker thread
            ClearWorkerThread();
        }

        private void ClearWorkerThread()
        {
            // Cancels the worker if it is still busy, detaches the version-read handlers, disposes
            // the worker and clears the field.
            if (_bgWorkerThread != null && _bgWorkerThread != null)
            {
                if (_bgWorkerThread.IsBusy)
                {
                    _bgWorkerThread.CancelAsync();
                }
                _bgWorkerThread.DoWork -= new DoWorkEventHandler(OnDoWork_ReadFWVersion);
                _bgWorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadFWVersion);

                _bgWorkerThread.Dispose();
                _bgWorkerThread = null;
            }
        }


        ///<sumary>Clean up any resources being used.</summary>
        protected override void Dispose(bool isDisposable)
        {
            // The close handler is detached before the view model is disposed, so disposal cannot
            // raise close back into OnClose.
            if (isDisposable)
            {
                if (ViewModel != null)
                {
                    ViewModel.close -= new BaseViewModel.OnClosedDelegate(OnClose);
                    ViewModel.Dispose();
                    ViewModel = null;
                }
                this.Resources.Clear();
            }
            base.Dispose(isDisposable);
        }
        #endregion

        #region UI Events

        /// <summary>
        /// This method launches the Open file dialog box to select a firmware file.
        /// </summary>
        /// <param name="sender">Button that fires this event</param>
        /// <param name="e">Click event</param>
        private void BTN_BrowseFile_Click(object sender, RoutedEventArgs e)
        {
            bool CanProcessFile = false;
            // With no hardware type selected, nothing happens. Bus needs an explicit Yes on a
            // warning prompt; Display and Logik go straight to the file dialog.
            if (CMB_HardwareType.SelectedValue != null)
            {
                if (CMB_HardwareType.SelectedValue.Equals(BUS))
                {
                    // Uses the resource provider of the device cast to Device, not the window's
                    // own provider.
                    if (VAMessageBox.Show_YesNo(((Device)_Device).ResourceProvider, "res_BusFirmwareSelectionWarning", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
                    {
                        CanProcessFile = true;
                    }
                }
                else
                {
                    CanProcessFile = true;
                }
            }
            if (CanProcessFile)
            {
                // The WinForms dialog is disposed by the using block. A hardware type other than
                // the three constants leaves the dialog without a filter.
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    if (CMB_HardwareType.SelectedValue.Equals(DISPLAY))
                    {
                        openFileDialog.Filter = DISPLAY_FWFILTER;
                    }
                    else if (CMB_HardwareType.SelectedValue.Equals(LOGIK))
                    {
                        openFileDialog.Filter = LOGIK_FWFILTER;
                    }
                    else if (CMB_HardwareType.SelectedValue.Equals(BUS))
                    {
                        openFileDialog.Filter = BUS_FWFILTER;
                    }
                    openFileDialog.Multiselect = false;
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Validation starts only after OK; cancelling the dialog changes nothing.
                        ValidateFirmwareFile(CMB_HardwareType.SelectedValue.ToString(), openFileDialog.FileName);
                    }
                }
            }
        }

        private void ValidateFirmwareFile(string HardwareType, string FWFilePath)
        {
            // RunWorkerAsync takes one argument, so the type and path are packed into a list and
            // read back as index 0 and index 1.
            List<string> lstArgs = new List<string>() { HardwareType, FWFilePath };
            _bgWorkerThread = new BackgroundWorker();
            _bgWorkerThread.WorkerReportsProgress = true;
            _bgWorkerThread.WorkerSupportsCancellation = true;

            _bgWorkerThread.DoWork += new DoWorkEventHandler(OnDoWork_ValidateFWFile);
            _bgWorkerThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_ValidateFWFile);

            _progressWindow = new VAProgressWindow(_unityContainer);
            _progressWindow.Information = ResourceProvider.GetString("res_LoadingFirmwareFile");
            _progressWindow.AttachWorker(_bgWorkerThread);
            _progressWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            _bgWorkerThread.RunWorkerAsync(lstArgs);

            // Blocks until OnWorkCompleted_ValidateFWFile closes the progress window.
            _progressWindow.ShowDialog();
        }

        private void OnDoWork_ValidateFWFile(object sender, DoWorkEventArgs e)
        {
            List<string> lstArgs = e.Argument as List<string>;
            // If the argument is missing or too short, e.Result stays null and the completion
            // handler treats the file as invalid.
            if (lstArgs != null && lstArgs.Count > 1)
            {
                e.Result = ViewModel.AddDetailsToFileList(lstArgs[0], lstArgs[1]);
            }
        }

        private void OnWorkCompleted_ValidateFWFile(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_progressWindow != null)
            {
                _progressWindow.Close();
                _progressWindow = null;
            }
            // An error, a null result or false all lead to the invalid-file message. On success,
            // the hardware type is removed from the combo list, so each type can take only one
            // file until its row is deleted.
            if (e.Error == null && e.Result != null && Convert.ToBoolean(e.Result))
            {
                // Reads the combo selection at completion time, which is the type the validated
                // file was added under.
                if (ViewModel.HardwareTypeList.Contains(CMB_HardwareType.SelectedValue.ToString()))
                {
                    ViewModel.HardwareTypeList.Remove(CMB_HardwareType.SelectedValue.ToString());
                }
            }
            else
            {
                VAMessageBox.Show(ResourceProvider, "res_InvalidFile", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }
        }

        private void BTN_DeleteRow_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The hardware type is captured before removal because the row's properties are no
                // longer reachable from the list afterwards. For example, deleting a Display row
                // adds "Display" back to HardwareTypeList and selects index 0.
                FirmwareFileProperties fileProperties = this.DG_FWFiles.SelectedValue as FirmwareFileProperties;
                if (fileProperties != null)
                {
                    string HardwareType = fileProperties.HeaderProperties.FWHardwareType;
                    if (ViewModel.RemoveItemFromFileList(fileProperties))
                    {
                        if (!ViewModel.HardwareTypeList.Contains(HardwareType))
                        {
                            ViewModel.HardwareTypeList.Add(Convert.ToString(HardwareType));
                            CMB_HardwareType.SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        private void BTN_StartOperation_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // When SkipResetMCU is true, the connection check is skipped; otherwise a
                // disconnected device produces an error message and no download starts.
                if (ViewModel.SkipResetMCU || ViewModel.IsDeviceConnected())
                {
                    if (VAMessageBox.Show_YesNo(ResourceProvider, "res_StartDownloadMessage", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == MessageBoxResult.Yes)
                    {
                        // Monitoring is switched on before the download starts and is not switched
                        // off in this method.
                        _Device.IsDataMonitoring = true;
                        ViewModel.StartFirmwareDownload();
                    }
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }
        #endregion

        #region Keyboard Events
        /// <summary>
        /// override the window key down to prevent the <c>Esc</c> and <c>Alt+F4</c> key to close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void WindowKeyDown(object sender, KeyEventArgs e)
        {
            // Esc and Alt+F4 (seen as Key.System with SystemKey F4) are marked handled so they
            // cannot close the window; all other keys are left untouched.
            if (e.Key == Key.Escape || (e.Key == Key.System && e.SystemKey == Key.F4))
            {
                e.Handled = true;
            }
        }
        #endregion

        private void VAWindowWithOutClose_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the versions each time the window raises Loaded, under the modal progress
            // window.
            ReadCurrentFWVersion();
        }
    }
}
