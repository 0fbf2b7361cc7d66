/*
 * Runs a device restart chosen by widget name. The constructor marks the device busy, subscribes
 * to device status notifications and starts an asynchronous read of VA_Restart; the read callback
 * enables the command only when the value is "1". Save runs the restart on a background worker
 * behind a modal progress window. OnRestartWork writes the restart value, waits for the device,
 * shows the result and closes the dialog, then OnRestartWorkCompleted closes the window and
 * releases the worker. _IsDeviceDetected is shared between the notification handler and the
 * worker's wait loop. Dispose removes the subscription.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using SOLRELIO;
using SOLRELIO.Client;
using SOLRELIO.Common;
using SOLRELIO.Data;
using SOLRELIO.Localization;
using SOLRELIO.Network;
using SOLRELIO.UI;
using SOLRELIO.Util;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.CustomControls;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// This class provides the properties and methods to interact with Restart Options INTERACTION widget
    /// </summary>
    public class RestartOptionsViewModel : BaseViewModel
    {
        #region Event

        /// <summary>
        /// Close event For Widget is Closed
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion Event

        #region Member variables

        DeviceUI _Device;
        /// <summary>
        /// _RestartItem is created once; it is used for the read and gives the item name for the
        /// write.
        /// </summary>
        Item _RestartItem;
        DiagnosticInfo _DiagnosticInfo;
        BackgroundWorker _PollingThread;
        VAProgressWindow _ProgressWindow;
        /// <summary>
        /// _IsDeviceDetected is written by OnDeviceStatusUpdateEvent and polled by OnRestartWork.
        /// It starts as false.
        /// </summary>
        bool _IsDeviceDetected;
        /// <summary>
        /// _WidgetName selects both the value written and the result message. "RestartResource",
        /// "RestartDefaults" and "RestartProcessor" are the names handled.
        /// </summary>
        private string _WidgetName = string.Empty;
        #endregion

        #region Properties

        private bool _EnableOrDisable;
        /// <summary>
        /// EnableOrDisable gates OnRestartWork and is cleared after a good write, so a second Save
        /// does no restart.
        /// </summary>
        public bool EnableOrDisable
        {
            get { return _EnableOrDisable; }
            set
            {
                _EnableOrDisable = value;
                OnPropertyChanged("EnableOrDisable");
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RestartOptionsViewModel"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public RestartOptionsViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, DeviceUI device, string widgetName)
            : base(unityContainer, eventAggregator, device.ResourceProvider)
        {
            // The device is marked busy until the read callback resets it.
            _Device = device;
            _Device.SetCommunicationStatus(CommunicationStatus.DeviceNotConnected);
            _RestartItem = new Item("VA_Restart");
            _WidgetName = widgetName;
            // This subscription is removed in Dispose(true).
            NetworkService.OnDeviceStatusNotification += new DeviceStatusUpdateDelegate(OnDeviceStatusUpdateEvent);
            ReadRestart();
        }

        #endregion Constructors

        #region Interface Methods

        /// <summary>
        /// Reads the Restart state
        /// </summary>
        private void ReadRestart()
        {
            ItemCollection items = new ItemCollection();
            items.Add(_RestartItem);
            // Try reading from device
            if (_Device == null)
            {
                // With no device, only a debug log is written and the command stays disabled.
                Log.Debug("RestartOptionsViewModel::ReadRestart:failed to load device");
                return;
            }
            #region DEF 500

            _Device.ReadAsync(new OperationContext(), items, new DeviceReadCallback((ReadResponse readResponse) =>
            {
                // The status is reset before the response is checked, so the device shows
                // connected whatever the outcome.
                _Device.SetCommunicationStatus(CommunicationStatus.DeviceConnected);
                // A failed read returns without touching EnableOrDisable.
                if (readResponse == null || readResponse.ResultCollection == null || readResponse.ResultCollection["VA_Restart"].Value == null
                    || StatusCode.IsError(readResponse.Status))
                {
                    return;
                }
                if (StatusCode.IsGood(readResponse.Status.Code) && readResponse.ResultCollection.FirstOrDefault() != null)
                {
                    // A value of "1" enables the restart; any other value disables it.
                    EnableOrDisable = readResponse.ResultCollection["VA_Restart"].Value.ToString().Equals("1") ? true : false;
                }
            }));

            #endregion
        }

        #endregion Interface Methods

        #region Commands

        /// <summary>
        /// Each Save builds a fresh worker and window. The worker is started before ShowDialog,
        /// which blocks until OnRestartWorkCompleted closes the window.
        /// </summary>
        public override void Save(object parameter)
        {
            //Invoking Progress screen
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(OnRestartWork);
            _PollingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnRestartWorkCompleted);

            // show progres window here
            _ProgressWindow = new VAProgressWindow(UnityContainer);
            _ProgressWindow.Information = ResourceProvider.GetString("res_PleaseWait");
            _ProgressWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            _ProgressWindow.AttachWorker(_PollingThread);

            _PollingThread.RunWorkerAsync();
            _ProgressWindow.ShowDialog();
        }

        /// <summary>
        /// To get the restart item wise message
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <returns></returns>
        private string GetItemMessage(bool isSuccess)
        {
            string message = string.Empty;
            // Any other widget name returns string.Empty, and that empty key is then passed to
            // GetString.
            switch (_WidgetName)
            {
                case "RestartResource":
                    message = (isSuccess) ? "res_RestartResourceSuccessMsg" : "res_RestartResourceFailMsg";
                    break;
                case "RestartDefaults":
                    message = (isSuccess) ? "res_RestartwithDefaultsSuccessMsg" : "res_RestartwithDefaultsFailMsg";
                    break;
                case "RestartProcessor":
                    message = (isSuccess) ? "res_RestartProcessorSuccessMsg" : "res_RestartProcessorFailMsg";
                    break;
            }
            return message;
        }

        /// <summary>
        /// To get the restart item wise name
        /// </summary>
        /// <returns></returns>
        private ItemValue GetItemName()
        {
            ItemValue restartItem = null;
            // Any other widget name returns null, and that null is then passed to Write.
            switch (_WidgetName)
            {
                case "RestartResource":
                    restartItem = new ItemValue(_RestartItem.Name, 2);
                    break;
                case "RestartDefaults":
                    restartItem = new ItemValue(_RestartItem.Name, 3);
                    break;
                case "RestartProcessor":
                    restartItem = new ItemValue(_RestartItem.Name, 4);
                    break;
            }
            return restartItem;
        }

        /// <summary>
        /// Cancel event used to close the dialog box
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        #endregion Commands

        #region Private Methods

        /// <summary>
        /// To perform the restart operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRestartWork(object sender, DoWorkEventArgs e)
        {
            // Without an enabled command and a device, the worker ends at once, and only the
            // progress window closes.
            if (EnableOrDisable && _Device != null)
            {
                #region Code
                int deviceBlankInterval = 0;
                ItemValue restartItem = GetItemName();

                ItemResult itemResult = null;
                if (StatusCode.IsGood(_Device.Write(new OperationContext(), restartItem, out itemResult, out _DiagnosticInfo)))
                {
                    EnableOrDisable = false;
                    // For the "solrelio.ni.ff" connection type, the loop ends when the timer
                    // expires or after 2000 passes of 30 ms (about 60 s), whichever comes first.
                    HiPerfTimer timer = new HiPerfTimer();
                    timer.Start(10000);
                    if (_Device.Identity.ConnectionType.Equals("solrelio.ni.ff"))
                    {
                        while (!timer.IsExpired && deviceBlankInterval < 2000)
                        {
                            deviceBlankInterval++;
                            Thread.Sleep(30);
                        }
                    }
                    else
                    {
                        // For other connection types, the wait happens only when the written value
                        // is not "2" and the application is not DTM. It ends when a status
                        // notification sets _IsDeviceDetected or after 2000 × 30 ms ≈ 60 s.
                        if (restartItem.Value.ToString() != "2" && !CurrentApplicationType.ISDTM)
                        {
                            while (!_IsDeviceDetected && deviceBlankInterval < 2000)
                            {
                                deviceBlankInterval++;
                                Thread.Sleep(30);
                            }
                        }
                    }
                    // The success message comes after the wait, while a failed write shows the
                    // failure message straight away.
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString(GetItemMessage(true)), "res_ApplicationTitle", MessageIcon.InformationIcon, true);

                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString(GetItemMessage(false)), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                #endregion 
                // Close is raised here on the worker thread, after either message.
                Cancel(null);
            }
        }

        /// <summary>
        /// To clean up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRestartWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The window is closed and disposed, DoWork is detached, and the worker is disposed,
            // so the next Save starts from null fields.
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            if (_PollingThread != null)
            {
                _PollingThread.DoWork -= OnRestartWork;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        /// <summary>
        /// On Device Connect Status Changed
        /// </summary>
        /// <param name="deviceStatus"></param>
        private void OnDeviceStatusUpdateEvent(string deviceStatus)
        {
            // Any non-empty status other than "Deleted" counts as detected. For example, null, ""
            // and "Deleted" all give false.
            _IsDeviceDetected = (string.IsNullOrEmpty(deviceStatus) || deviceStatus.Equals("Deleted")) ? false : true;
        }

        /// <summary>
        /// Perform Close
        /// </summary>
        public void CloseView()
        {
            if (Close != null)
            {
                Close();
            }
        }

        #endregion "Private Methods"

        #region Dispose

        /// <summary>
        /// Dispose the Unmanaged resource
        /// </summary>
        /// <param name="isDisposable">if set to <c>true if needed to release all resources;otherwise </c> false.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Only the disposing path clears Close and _Device, releases the worker and window,
            // and unsubscribes.
            if (isDisposable)
            {
                Close = null;
                _Device = null;

                if (_PollingThread != null)
                {
                    _PollingThread.Dispose();
                    _PollingThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                if (NetworkService != null)
                {
                    // Removing a new delegate instance works because delegate equality compares
                    // target and method.
                    NetworkService.OnDeviceStatusNotification -= new DeviceStatusUpdateDelegate(OnDeviceStatusUpdateEvent);
                }
            }
            base.Dispose(isDisposable);
        }
        #endregion Dispose
    }
}
