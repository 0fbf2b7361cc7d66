/*
 * Drives a dialog that polls one serial or USB peripheral for an RTS device over RTSACP and shows
 * the outcome as a coloured address entry. Save stores the user level and password in the node's
 * connection properties, enables the matching RTSACP communication setting through the preference
 * model, then starts a BackgroundWorker. The worker asks the network service to poll, which fills
 * the shared device finder, and watches it until it finishes, recolouring the single address entry
 * from the device legend. The completion handler and Cancel both reset the Start/Stop buttons and
 * stop the finder, and RebuildNavigationTree publishes what the finder found.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Media;
using Node = DPI.Windows.Node;

namespace PRINENOR.Controls.ViewModels
{
    public class RTSACPPollingViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised by RefreshView, which Cancel calls once polling has been torn down.
        /// </summary>
        public event OnRefreshDelegate Refresh;

        /// <summary>
        /// Set by Cancel and by any poll error; the worker's watch loop in UpdatePollingColor
        /// checks it every 30 ms and returns when it is true. ValidateAndPollDeviceForRTSACP clears
        /// it before each run.
        /// </summary>
        private bool _StoppedManually = false;
        /// <summary>
        /// Filled by INetworkService.Poll through a ref argument, then read by the worker, the
        /// brush lookup and RebuildNavigationTree. RebuildNavigationTree and Dispose set it back to
        /// null.
        /// </summary>
        private IDeviceFinder _DeviceFinder;
        private INetworkService _NetworkService = null;
        /// <summary>
        /// Created again on every PollDevice call and released by StopThreading.
        /// </summary>
        public BackgroundWorker _PollingThread;
        private IPreferenceSettingModel _PreferenceSettingModel = null;
        private Preference _Preference = null;
        /// <summary>
        /// Lock object for the SelectedAddress property, which both the worker thread and the UI
        /// thread read and assign.
        /// </summary>
        private object _SelectedAddressObject = new object();

        List<ListBoxItemData> _PollingAddress = null;
        /// <summary>
        /// Holds exactly one entry, built by BuildPollingAddress. UpdatePollingColor selects it by
        /// DummyAddressForRTS and paints its background.
        /// </summary>
        public List<ListBoxItemData> PollingAddress
        {
            get
            {
                return _PollingAddress;
            }
            set
            {
                _PollingAddress = value;
                OnPropertyChanged("PollingAddress");
            }
        }
        private long _ProgressValue = 1;
        /// <summary>
        /// Starts at 1, but UpdatePollingColor sets it to 0 on every loop pass and uses it as the
        /// address key, so it always selects the entry whose DummyAddressForRTS is 0.
        /// </summary>
        public long ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        private bool _StopEnable = false;
        /// <summary>
        /// Works as a "poll is running" flag. PollDevice sets it true, and StopPolling only does
        /// anything while it is true.
        /// </summary>
        public bool StopEnable
        {
            get
            {
                return _StopEnable;
            }
            set
            {
                _StopEnable = value;
                OnPropertyChanged("StopEnable");
            }
        }

        private bool _TextEnable = true;
        public bool TextEnable
        {
            get
            {
                return _TextEnable;
            }
            set
            {
                _TextEnable = value;
                OnPropertyChanged("TextEnable");
            }
        }

        private bool _StartEnable = true;
        public bool StartEnable
        {
            get
            {
                return _StartEnable;
            }
            set
            {
                _StartEnable = value;
                OnPropertyChanged("StartEnable");
            }
        }




        List<ListBoxItemData> _PollingDevices;
        /// <summary>
        /// Legend of possible outcomes; each entry's Tag is compared with the model name reported
        /// by the device finder, and its Background becomes the address colour.
        /// </summary>
        public List<ListBoxItemData> PollingDevices
        {
            get
            {
                return _PollingDevices;
            }
            set
            {
                _PollingDevices = value;
                OnPropertyChanged("PollingDevices");
            }
        }


        ListBoxItemData _SelectedAddress = new ListBoxItemData();
        /// <summary>
        /// The lock covers both the reference swap and the change notification. UpdatePollingColor
        /// still reads the _SelectedAddress field directly, outside the lock.
        /// </summary>
        public ListBoxItemData SelectedAddress
        {
            get
            {
                lock (_SelectedAddressObject)
                {
                    return _SelectedAddress;
                }
            }
            set
            {
                lock (_SelectedAddressObject)
                {
                    _SelectedAddress = value;
                    OnPropertyChanged("SelectedAddress");
                }
            }
        }

        private IOPeriPheralNode _IOPeriPheralNode;
        public IOPeriPheralNode IOPeriPheralNode
        {
            get { return _IOPeriPheralNode; }
            set
            {
                _IOPeriPheralNode = value;
                OnPropertyChanged("IOPeriPheralNode");
            }
        }

        public string RTSACPUserLevel { get; set; }

        public string RTSACPUserPassword { get; set; }
        /// <summary>
        /// Preferences are read only once, here. If the network service or its preference model
        /// cannot be resolved, _Preference stays null and Save later reports that the service is
        /// not running.
        /// </summary>
        public RTSACPPollingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator,
            IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            IOPeriPheralNode = periPheralNode;
            _NetworkService = UnityContainer.Resolve<INetworkService>();
            if (_NetworkService != null)
            {
                _PreferenceSettingModel = _NetworkService.PreferenceSettingModel;
                if (_PreferenceSettingModel != null)
                {
                    _Preference = _PreferenceSettingModel.GetPreferenceSetting();
                }
            }
            BuildPollingAddress();
            GetPollingDeviceList();
        }

        /// <summary>
        /// The list is assigned to the backing field, so no change notification is raised, and the
        /// Add calls then go through the getter. An orange RTS entry is added for each registry
        /// definition named "RTS", but only when the node is in RTSACP mode. The gray Unknown and
        /// red NoReply entries are always appended, so in any other mode the legend has only those
        /// two.
        /// </summary>
        private void GetPollingDeviceList()
        {
            try
            {
                _PollingDevices = new List<ListBoxItemData>();

                DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach(
                delegate (string K)
                {
                    ElementDefinition ED = DeviceRegistry.Configuration.DeviceInformationDictionary[K];
                    if (ED != null)
                    {
                        if (_IOPeriPheralNode.Mode == (int)DPI.Data.EIO_Mode.RTSACP && ED.Name.Equals("RTS", StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData
                            {
                                Content = ResourceProvider.GetString("res_RTS"),
                                Background = Brushes.Orange,
                                Tag = "RTS"
                            });
                        }
                    }
                });
                PollingDevices.Add(new ListBoxItemData
                {
                    Content = ResourceProvider.GetString("res_Unknown"),
                    Background = Brushes.Gray,
                    Tag = "Unknown"
                });
                PollingDevices.Add(new ListBoxItemData
                {
                    Content = ResourceProvider.GetString("res_NoReply"),
                    Background = Brushes.Red,
                    Tag = "NoReply"
                });
            }
            catch (Exception ex)
            {
                // On an exception the list keeps whatever entries were added before the failure.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Expects the view model itself as the parameter. Any other value skips the credential and
        /// preference steps, but polling is still attempted afterwards.
        /// </summary>
        public override void Save(object parameter)
        {
            try
            {
                TextEnable = false;
                #region Polling Mode,Timeout & Cycle Time
                // The inner try keeps a failure while saving preferences from stopping the poll
                // that follows.
                try
                {
                    RTSACPPollingViewModel RTSACPModel = parameter as RTSACPPollingViewModel;

                    if (RTSACPModel != null)
                    {
                        if (string.IsNullOrEmpty(RTSACPModel.RTSACPUserPassword))
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_EnterPassword", "res_ApplicationTitle", MessageIcon.StopIcon, true);
                            return;
                        }
                        // The credentials go into ConnectionProperties, whose ToString() output is
                        // later passed to INetworkService.Poll, so they take part in the poll
                        // request.
                        _IOPeriPheralNode.ConnectionProperties["USER_LEVEL"] = RTSACPModel.RTSACPUserLevel;
                        _IOPeriPheralNode.ConnectionProperties["USER_PASSWORD"] = RTSACPModel.RTSACPUserPassword;
                        Log.Info(MethodBase.GetCurrentMethod().DeclaringType.Name + ". Your preferred user level is: '" + RTSACPModel.RTSACPUserLevel + "'");


                        // Stops here when the global IsServiceRunning setting is not true, or when
                        // the preferences were not loaded in the constructor. The text fields are
                        // re-enabled before returning.
                        if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")) || _PreferenceSettingModel == null || _Preference == null)
                        {
                            VAMessageBox.Show(ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                            TextEnable = true;
                            return;
                        }
                        if (_Preference != null && _Preference.CommunicationSetting != null && _Preference.CommunicationSetting.ModbusSettings != null)
                        {
                            // If no setting has the node's ComPort, this newly constructed default
                            // instance is the one that gets enabled and saved.
                            RTSACPSetting RTSACPSettingCol = new RTSACPSetting();
                            DiagnosticInfo DI = new DiagnosticInfo();
                            foreach (RTSACPSetting RTSACPSetting in _Preference.CommunicationSetting.RTSACPSettings.ToList())
                            {
                                if (RTSACPSetting.ComPort == _IOPeriPheralNode.ComPort)
                                {
                                    RTSACPSettingCol = RTSACPSetting;
                                    break;
                                }
                            }

                            if (RTSACPSettingCol != null)
                            {

                                RTSACPSettingCol.State = State.Enabled;
                            }

                            if (_PreferenceSettingModel != null)
                            {
                                // DI is replaced by the model's return value, so the null check
                                // below only fires when the save itself returns null.
                                DI = _PreferenceSettingModel.SaveRTSACPCommunicationSetting(RTSACPSettingCol, State.Enabled.ToString());
                            }
                            if (DI == null)
                            {
                                Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "DiagnosticInfo is null. Exception occurred. Check SavePreferenceSetting function.");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while updating Modbus Polling Range to Preferences.xml file.", ex);
                }
                #endregion
                // The settings block can be skipped or fail, but polling still runs as long as
                // connection properties exist.
                if (_IOPeriPheralNode.ConnectionProperties == null)
                    return;
                ValidateAndPollDeviceForRTSACP();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears the colour left from the last run and re-selects the single address before
        /// starting a new worker.
        /// </summary>
        private void ValidateAndPollDeviceForRTSACP()
        {
            _StoppedManually = false;

            PollingAddress.ForEach(delegate (ListBoxItemData PA)
            {
                PA.Background = Brushes.Transparent;
            });

            SelectedAddress = PollingAddress.FirstOrDefault();


            if (_IOPeriPheralNode.ConnectionProperties == null)
            {
                return;
            }

            PollDevice();
        }

        /// <summary>
        /// StopThreading has already set _PollingThread to null by the time of the check below, so
        /// that check does not return. The 500 ms pause comes between tearing down the old worker
        /// and starting the new one.
        /// </summary>
        public void PollDevice()
        {
            StopThreading();
            if (_PollingThread != null && _PollingThread.IsBusy && _IOPeriPheralNode == null)
                return;
            Thread.Sleep(500);

            // Sets StopEnable to true and StartEnable to its negation, false, in one statement.
            StartEnable = !(StopEnable = true);

            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += OnPollingThreadWork;
            _PollingThread.RunWorkerCompleted += OnPollingThreadWorkCompleted;
            _PollingThread.RunWorkerAsync();
        }



        /// <summary>
        /// Runs on the worker thread, so the message boxes and property setters reached from here
        /// execute off the UI thread. A bad Poll result sets _StoppedManually and leaves e.Result
        /// unset.
        /// </summary>
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            if (_NetworkService == null || _IOPeriPheralNode == null || _IOPeriPheralNode.ConnectionProperties == null)
                return;


            DiagnosticInfo DI = _NetworkService.Poll((_IOPeriPheralNode.ConnectionProperties).ToString(), ref _DeviceFinder);
            if (DI != null && !StatusCode.IsGood(DI.StatusCode))
            {
                if (!string.IsNullOrEmpty(DI.AdditionalInfo) && ResourceProvider != null)
                    VAMessageBox.Show(ResourceProvider, DI.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                _StoppedManually = true;
                return;
            }
            if (_DeviceFinder == null)
                return;
            // Waits one second so the finder has time to report early errors before they are read.
            Thread.Sleep(1000);
            DiagnosticInfoCollection DIC = _DeviceFinder.GetErrors();
            if (DIC != null && DIC.Count > 0)
            {
                // The first finder error becomes the result, so the completion handler shows its
                // AdditionalInfo.
                e.Result = DIC.FirstOrDefault();
                _StoppedManually = true;
                return;
            }

            e.Result = UpdatePollingColor();
        }

        /// <summary>
        /// Runs after every worker finish, including an error or an early return. StopPolling
        /// resets the buttons before any message is shown.
        /// </summary>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }

                DiagnosticInfo DI = null;
                // Only a DiagnosticInfo result is used; a missing result leaves DI null and no
                // message is shown.
                if (e.Result is DiagnosticInfo)
                    DI = e.Result as DiagnosticInfo;
                // StopPolling blocks the calling thread for three seconds whenever a poll was
                // active.
                StopPolling();
                if (DI != null && !string.IsNullOrEmpty(DI.AdditionalInfo))
                    VAMessageBox.Show(ResourceProvider, DI.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Content is left empty; DummyAddressForRTS 0 is the key UpdatePollingColor matches via
        /// ProgressValue.
        /// </summary>
        private void BuildPollingAddress()
        {
            PollingAddress = new List<ListBoxItemData>();
            PollingAddress.Add(new ListBoxItemData
            {
                Content = "",
                DummyAddressForRTS = 0,
                Background = Brushes.Transparent
            });
        }

        /// <summary>
        /// Starts as Bad and turns Good as soon as one pass finds an RTS device whose model matches
        /// a legend tag. Once Good it stays Good, even if later passes find nothing. Example: the
        /// finder lists a device of type RTS with model "RTS" → the orange legend entry is
        /// returned, the address turns orange, and the result is Good.
        /// </summary>
        private DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo DI = new DiagnosticInfo
            {
                StatusCode = StatusCode.Bad
            };
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                Thread.Sleep(30);
                // This is the cancellation path, because the worker never checks
                // CancellationPending.
                if (_PollingAddress == null || _StoppedManually)
                    return DI;

                DiagnosticInfoCollection DIC = _DeviceFinder.GetErrors();
                if (DIC != null && DIC.Count > 0)
                {
                    _StoppedManually = true;
                    DI = DIC.FirstOrDefault();
                    return DI;
                }
                ProgressValue = 0;
                SelectedAddress = _PollingAddress.Where(PA => PA.DummyAddressForRTS == _ProgressValue).FirstOrDefault();


                ListBoxItemData item = null;
                Brush brush = GetPolledDeviceBrush(ref item);


                // The brush is assigned only when it changes, to avoid a change notification every
                // 30 ms. With no match the brush is red, the same colour as the NoReply legend
                // entry.
                if (_SelectedAddress != null && _SelectedAddress.Background != brush)
                {
                    SelectedAddress.Background = brush;
                }

                if (item != null)
                {
                    DI.StatusCode = StatusCode.Good;
                }
            }
            return DI;
        }

        /// <summary>
        /// The pause comes before the flag is set. Setting _StoppedManually before StopPolling
        /// makes the worker's loop exit while StopPolling waits for the finder.
        /// </summary>
        public override void Cancel(object parameter)
        {
            Thread.Sleep(300);
            _StoppedManually = true;

            StopPolling();
            StopThreading();
            RefreshView();
        }

        /// <summary>
        /// CancelAsync only requests cancellation, so a busy worker keeps running until its loop
        /// sees _StoppedManually. DoWork is unsubscribed but RunWorkerCompleted is not, so the
        /// completion handler still runs for a worker released here.
        /// </summary>
        private void StopThreading()
        {
            if (_PollingThread != null)
            {
                if (_PollingThread.IsBusy)
                {
                    _PollingThread.CancelAsync();
                }
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        private void StopPolling()
        {
            // The StopEnable guard makes a second call a no-op, so the completion handler and
            // Cancel can both call this method.
            if (StopEnable)
            {
                // In Port mode the text fields stay disabled after polling ends.
                if (_IOPeriPheralNode != null && _IOPeriPheralNode.Mode != (int)EIO_Mode.Port)
                {
                    TextEnable = true;
                }
                StartEnable = !(StopEnable = false);

                // After the three-second wait, the finder is stopped only if it is still running.
                Thread.Sleep(3000);

                if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                {
                    _DeviceFinder.Stop();
                }
            }
        }

        /// <summary>
        /// Does nothing if no poll has run or the tree was already rebuilt, because the finder is
        /// cleared after publishing. The event carries the node label for USB nodes and the COM
        /// port for all other modes.
        /// </summary>
        public void RebuildNavigationTree()
        {
            if (_DeviceFinder == null) return;

            DeviceIdentifierList DIL = _DeviceFinder.GetDeviceList();

            string ObjInfo = _IOPeriPheralNode.Mode == (int)EIO_Mode.USB ? _IOPeriPheralNode.Label : _IOPeriPheralNode.ComPort;

            _UpdateControlEvent.Publish(new Events.WidgetInfo()
            {
                EventName = "OnNavigationTreeRebuildEvent",
                ObjectNode = DIL,
                ObjectInfo = ObjInfo
            });
            _DeviceFinder = null;
        }

        /// <summary>
        /// Red is returned whenever any step finds nothing: no finder, an empty legend, an empty
        /// device list, no device of type RTS, or no tag equal to its model. Only the first RTS
        /// device is considered. item is set only when a legend entry matches.
        /// </summary>
        private Brush GetPolledDeviceBrush(ref ListBoxItemData item)
        {
            Brush Brush = Brushes.Red;
            if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
                return Brush;
            DeviceIdentifierList DIL = _DeviceFinder.GetDeviceList();

            if (DIL == null || DIL.Count <= 0)
                return Brush;
            DeviceIdentity device = DIL.Where(PD => PD.DeviceTypeCode == (int)eDeviceType.RTS).FirstOrDefault();

            if (device == null)
                return Brush;

            // Tag.ToString() is compared exactly with DeviceModel, so the match is case-sensitive.
            item = PollingDevices.Where(PD => PD.Tag.ToString() ==
            (device.DeviceModel)).FirstOrDefault();

            if (item == null)
                return Brush;

            return Brush = item.Background;
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        public void RefreshView()
        {
            if (Refresh == null)
                return;
            Refresh();
        }

        #region Dispose
        /// <summary>
        /// Only the completion handler is detached here, and the worker is dropped without being
        /// stopped.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_PollingThread != null)
                {
                    _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                    _PollingThread = null;
                }

                #region List Clear
                if (_PollingDevices != null)
                {
                    _PollingDevices.Clear();
                    _PollingDevices = null;
                }
                if (_PollingAddress != null)
                {
                    _PollingAddress.Clear();
                    _PollingAddress = null;
                }
                #endregion List Clear

                Refresh = null;
                _DeviceFinder = null;
                _SelectedAddress = null;
                _NetworkService = null;
                _IOPeriPheralNode = null;
            }

            base.Dispose(isDisposable);
        }
        #endregion
    }
}
