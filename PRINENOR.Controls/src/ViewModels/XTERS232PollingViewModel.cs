/*
 * Drives the polling of one peripheral node and shows the result on the polling screen. The
 * constructor builds a single placeholder address and a colour legend of device types. Save marks
 * the node's communication setting complete and starts the first cycle. Each cycle runs the
 * network service's Poll on a BackgroundWorker, watches the returned device finder until it
 * finishes, and colours the address with the legend brush of the detected device. The completion
 * handler starts another cycle unless the stop flag is set, and it switches the baud rate after
 * repeated bad results. The UI thread and the worker share the stop flag, the device finder, the
 * retry counter and SelectedAddress, which is locked.
 */
namespace PRINENOR.Controls.ViewModels
{
    using DPI;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.Core;
    using DPI.Data;
    using DPI.Localization;
    using DPI.Network;
    using DPI.UI;
    using DPI.Windows;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Media;
   #region XTERS232 Polling Class
    public class XTERS232PollingViewModel : BaseViewModel
    {
        #region Members
        #region Private members
        /// <summary>
        /// Set to true by Cancel, by a failed Poll and by the first device-finder error. The
        /// completion handler reads it to choose between stopping and starting another cycle.
        /// UpdatePollingColor reads it to leave its wait loop early.
        /// ValidateAndPollDeviceForXTERS232 clears it.
        /// </summary>
        private bool _StoppedManually;
        /// <summary>
        /// Filled by the network service's Poll through a ref argument. UpdatePollingColor and
        /// GetPolledDeviceBrush read its progress and device list. RebuildNavigationTree consumes
        /// it and then clears it.
        /// </summary>
        private IDeviceFinder _DeviceFinder;
        private INetworkService _NetworkService;
        /// <summary>
        /// Holds the worker for the current cycle. PollDevice replaces it on every cycle, and
        /// StopThreading detaches its handlers and sets it to null.
        /// </summary>
        public BackgroundWorker _PollingThread;
        private IPreferenceSettingModel _PreferenceSettingModel;
        private Preference _Preference;
        /// <summary>
        /// Holds the single placeholder entry, with DummyAddressForXTE 0, that BuildPollingAddress
        /// creates.
        /// </summary>
        private List<ListBoxItemData> _PollingAddress;
        private bool _StopEnable;
        private IOPeriPheralNode _IOPeriPheralNode;
        /// <summary>
        /// Guards SelectedAddress, because the worker thread writes it from UpdatePollingColor
        /// while the UI thread may read it.
        /// </summary>
        private object _SelectedAddressObject = new object();
        /// <summary>
        /// Counts bad results at the current baud rate. It starts at 1. Trace: nine bad cycles
        /// raise it to 10. The next completion sees 10, switches the baud rate, and a bad result
        /// there makes it 11. The completion after that resets it to 0, and a bad result makes it 1
        /// again. A good result sets it to 0.
        /// </summary>
        private int _retryCounterInCurrentBaudRate = 1;
        #endregion
        #region Public members
        /// <summary>
        /// UpdatePollingColor sets this to 0 on every pass and then uses it as the address to look
        /// up, so the starting value of 1 is used only until the first pass.
        /// </summary>
        private long _ProgressValue = 1;
        public long ProgressValue
        {
            get { return _ProgressValue; }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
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
        private string _PollingRange = String.Empty;
        public string PollingRange
        {
            get
            {
                return _PollingRange;
            }
            set
            {
                _PollingRange = value;
                // If _PollingRange string list is empty, StartEnable is false
                StartEnable = (!string.IsNullOrEmpty(_PollingRange)) ? true : false;
                OnPropertyChanged("PollingRange");
            }
        }
        private string _PollingNote = String.Empty;
        public string PollingNote
        {
            get
            {
                return _PollingNote;
            }
            set
            {
                _PollingNote = value;
                OnPropertyChanged("PollingNote");
            }
        }

        private List<ListBoxItemData> _PollingDevices;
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

        /// <summary>
        /// The PropertyChanged notification is raised inside the lock, so handlers run while
        /// _SelectedAddressObject is held.
        /// </summary>
        private ListBoxItemData _SelectedAddress = new ListBoxItemData();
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

        public IOPeriPheralNode IOPeriPheralNode
        {
            get
            {
                return _IOPeriPheralNode;
            }
            set
            {
                _IOPeriPheralNode = value;
                OnPropertyChanged("IOPeriPheralNode");
            }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// The preference model is read only when the network service resolves, and the preference
        /// only when the model is present. When either is missing, _Preference stays null and Save
        /// refuses to run. Both lists are built here, so the view has its address and legend before
        /// any poll starts.
        /// </summary>
        public XTERS232PollingViewModel(IDPIContainer unityContainer, Microsoft.Practices.Composite.Events.IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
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
        #endregion
        #region Private functions
        #region GetPollingDeviceList
        /// <summary>
        /// Gets Polling Devices List from the device registry.
        /// </summary>
        private void GetPollingDeviceList()
        {
            try
            {
                // The backing field is assigned directly and entries are then added through the
                // getter. This means no PropertyChanged is raised for the new list itself.
                _PollingDevices = new List<ListBoxItemData>();
                DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach((K) =>
                {
                    ElementDefinition element = DeviceRegistry.Configuration.DeviceInformationDictionary[K];
                    // Device entries are added only when the node's Mode is 11. In any other mode
                    // the legend holds just Unknown and NoReply, so GetPolledDeviceBrush finds no
                    // model entry and returns red.
                    if ((element != null) && (_IOPeriPheralNode.Mode == 11))
                    {
                        // Each Tag is the key that GetPolledDeviceBrush matches against a found
                        // device's DeviceModel. Each Background is parsed from the registry's
                        // BackColor string, and a string that cannot be parsed throws into the
                        // catch below, so no further entries are added.
                        if (element.Name.Equals("XTE3000", System.StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData()
                            {
                                Content = ResourceProvider.GetString("res_XTE3000"),
                                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(element.BackColor)),
                                Tag = "XTE3000"
                            });
                        }
                        else if (element.Name.Equals("ICON3000", System.StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData()
                            {
                                Content = ResourceProvider.GetString("res_ICON3000"),
                                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(element.BackColor)),
                                Tag = "ICON3000"
                            });
                        }
                        else if (element.Name.Equals("ICON2000", System.StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData()
                            {
                                Content = ResourceProvider.GetString("res_ICON2000"),
                                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(element.BackColor)),
                                Tag = "ICON2000"
                            });
                        }
                        else if (element.Name.Equals("EFS", System.StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData()
                            {
                                Content = ResourceProvider.GetString("res_EFS"),
                                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(element.BackColor)),
                                Tag = "EFS"
                            });
                        }
                        else if (element.Name.Equals("F01", System.StringComparison.OrdinalIgnoreCase))
                        {
                            PollingDevices.Add(new ListBoxItemData()
                            {
                                Content = ResourceProvider.GetString("res_F01"),
                                Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(element.BackColor)),
                                Tag = "F01"
                            });
                        }
                    }
                });

                // Unknown (gray) and NoReply (red) are appended after all registry entries. Red is
                // also the default brush that GetPolledDeviceBrush returns when it finds no match.
                PollingDevices.Add(new ListBoxItemData()
                {
                    Content = ResourceProvider.GetString("res_Unknown"),
                    Background = Brushes.Gray,
                    Tag = "Unknown"
                });
                PollingDevices.Add(new ListBoxItemData()
                {
                    Content = ResourceProvider.GetString("res_NoReply"),
                    Background = Brushes.Red,
                    Tag = "NoReply"
                });

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion
        #region Save
        /// <summary>
        /// Saves Data into Model.
        /// </summary>
        /// <param name="parameter">object</param>
        public override void Save(object parameter)
        {
            try
            {
                // Editing is disabled for the whole save and poll. Only the service-not-running
                // path below re-enables it here; otherwise StopPolling re-enables it when the mode
                // is not 2.
                TextEnable = false;
                #region Save Polling Range to Preferences.xml
                try
                {
                    // The service flag is a stored setting converted to bool. Without it, or
                    // without loaded preferences, the user is told the service is not running and
                    // nothing is saved or polled.
                    if ((!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning"))) || (_PreferenceSettingModel == null) || (_Preference == null))
                    {
                        VAMessageBox.Show(ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        TextEnable = true;
                        return;
                    }
                    if ((_Preference != null) && (_Preference.CommunicationSetting != null) && (_Preference.CommunicationSetting.ModbusSettings != null))
                    {
                        // Mset starts as a new default setting. When no XTERS232 setting has the
                        // node's ComPort, that default object is what gets marked Complete and
                        // saved.
                        XTERS232Setting Mset = new XTERS232Setting();
                        DiagnosticInfo DI = new DiagnosticInfo();
                        foreach (XTERS232Setting objSetting in _Preference.CommunicationSetting.XTERS232Settings.ToList())
                        {
                            if (objSetting.ComPort == this._IOPeriPheralNode.ComPort)
                            {
                                Mset = objSetting;
                                break;
                            }
                        }
                        if (Mset != null)
                        {
                            Mset.State = State.Complete;
                        }
                        if (_PreferenceSettingModel != null)
                        {
                            // The state is passed to the save call by its enum name, "Complete".
                            DI = _PreferenceSettingModel.SaveXTERS232CommunicationSetting(Mset, Enum.GetName(typeof(State), State.Complete).ToString());
                        }
                        // A null DiagnosticInfo is only logged. Polling still goes ahead below.
                        if (DI == null)
                        {
                            Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "DiagnosticInfo is null. Exception occurred. Check SavePreferenceSetting function.");
                        }
                    }
                }
                catch (Exception exMPolling)
                {
                    Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised while updating Modbus Polling Range to Preferences.xml file.", exMPolling);
                }
                #endregion
                // Poll devices, if node has connection details
                if (_IOPeriPheralNode.ConnectionProperties == null)
                {
                    return;
                }
                // A save failure is caught by the inner handler above, so polling starts even when
                // the setting could not be written.
                ValidateAndPollDeviceForXTERS232();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        #endregion
        private void ValidateAndPollDeviceForXTERS232()
        {
            // The stop flag is cleared so the completion handler keeps starting new cycles.
            _StoppedManually = false;
            PollingAddress.ForEach((PA) =>
            {
                // Colours from an earlier run are cleared before the first cycle paints the
                // address again.
                PA.Background = Brushes.Transparent;
            });
            // Selects the only placeholder entry. UpdatePollingColor reselects it by address 0 on
            // each pass.
            SelectedAddress = PollingAddress.FirstOrDefault();
            if (_IOPeriPheralNode.ConnectionProperties == null)
            {
                return;
            }
            // The note shows the baud rate the node currently holds. The completion handler may
            // later switch this rate.
            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingInXTERS232InitialBaudRate"), IOPeriPheralNode.ConnectionProperties["BAUDRATE"]);
            PollDevice();
        }
        public void PollDevice()
        {
            // Any earlier worker is cancelled and detached from both handlers before a new one
            // is created.
            StopThreading();
            if ((_PollingThread != null) && _PollingThread.IsBusy && _IOPeriPheralNode == null)
            {
                return;
            }
            // Waits 500 ms on the calling thread before starting the next worker. This spaces out
            // cycles that the completion handler starts back to back.
            Thread.Sleep(500);
            // Add backgroundworker to find devices as multi threading
            StopEnable = true;
            StartEnable = false;

            // A new worker is made for each cycle. OnPollingThreadWork does not read
            // CancellationPending, so the handlers that StopThreading removes are what keep a
            // cancelled run from starting another cycle.
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += OnPollingThreadWork;
            _PollingThread.RunWorkerCompleted += OnPollingThreadWorkCompleted;
            _PollingThread.RunWorkerAsync();
        }
        /// <summary>
        /// Starts Polling
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">DoWorkEventArgs</param>
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            // Returning here leaves e.Result null. The completion handler then sees no
            // DiagnosticInfo and, unless stopped, starts another cycle without changing the retry
            // counter.
            if ((_NetworkService == null) || (_IOPeriPheralNode == null) || (_IOPeriPheralNode.ConnectionProperties == null))
            {
                return;
            }
            // The connection properties are passed as one string, and Poll returns the device
            // finder through _DeviceFinder.
            DiagnosticInfo result = _NetworkService.Poll(_IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);

            // A non-good Poll status shows its message when there is one and sets the stop flag.
            // The completion handler then stops polling instead of retrying.
            if ((result != null) && (!StatusCode.IsGood(result.StatusCode)))
            {
                if (!string.IsNullOrEmpty(result.AdditionalInfo) && (ResourceProvider != null))
                {
                    VAMessageBox.Show(ResourceProvider, result.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
                _StoppedManually = true;
                return;
            }
            // UpdatePollingColor blocks this worker until the finder finishes or stops. Its Good
            // or Bad result becomes the completion handler's input.
            e.Result = UpdatePollingColor();
        }
        /// <summary>
        /// Updated DiagnosticInfo when polling completed
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RunWorkerCompletedEventArgs</param>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A worker exception is logged as fatal. The handling below still runs.
                if (e.Error != null)
                {
                    Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                DiagnosticInfo di = null;
                // Stays null when the worker returned early without setting a result.
                if (e.Result is DiagnosticInfo)
                {
                    di = e.Result as DiagnosticInfo;
                }

                // A stopped run ends the cycle loop here. No further PollDevice call is made.
                if (_StoppedManually)
                {
                    StopPolling();
                }
                else
                {
                    // The baud rate switches only when the counter is exactly 10. For example, a
                    // node at 9600 moves to 115200, and one at 115200 moves back to 9600.
                    if (_retryCounterInCurrentBaudRate == 10)
                    {
                        // Only these two rates toggle. Any other BAUDRATE value stays unchanged
                        // and no note is written.
                        if (IOPeriPheralNode.ConnectionProperties["BAUDRATE"] == "9600")
                        {
                            IOPeriPheralNode.ConnectionProperties["BAUDRATE"] = "115200";
                            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingInXTERS232SwitchBaudRate"), IOPeriPheralNode.ConnectionProperties["BAUDRATE"]);
                        }
                        else if (IOPeriPheralNode.ConnectionProperties["BAUDRATE"] == "115200")
                        {
                            IOPeriPheralNode.ConnectionProperties["BAUDRATE"] = "9600";
                            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingInXTERS232SwitchBaudRate"), IOPeriPheralNode.ConnectionProperties["BAUDRATE"]);
                        }
                        // Pauses for 500 ms after the switch, before the next cycle starts.
                        Thread.Sleep(500);
                    }
                    else if (_retryCounterInCurrentBaudRate > 10)
                    {
                        // The counter resets one completion after the switch, which gives the new
                        // rate a fresh count.
                        _retryCounterInCurrentBaudRate = 0;
                    }
                    if (di != null && di.StatusCode.Code == StatusCode.Bad.Code)
                    {
                        // Only a result with the Bad code counts toward the switch. A null result
                        // leaves the counter unchanged.
                        _retryCounterInCurrentBaudRate++;
                    }
                    if ((di != null) && (di.StatusCode.Code == StatusCode.Good.Code))
                    {
                        // The connected note is written only when the counter was already 0.
                        // Because the counter starts at 1, a first good result just resets it, and
                        // the next good result shows the note.
                        if (_retryCounterInCurrentBaudRate == 0)
                        { 
                            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingInXTERS232ConnectedBaudRate"), IOPeriPheralNode.ConnectionProperties["BAUDRATE"]); 
                        }
                        _retryCounterInCurrentBaudRate = 0;
                    }
                    // Call Polling
                    PollDevice();
                }

                // A message from the result, such as the first finder error that
                // UpdatePollingColor returned, is shown whether or not polling continues.
                if (di != null && !string.IsNullOrEmpty(di.AdditionalInfo))
                {
                    VAMessageBox.Show(ResourceProvider, di.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        #region BuildPollingAddress
        /// <summary>
        /// Builds Polling Addressees
        /// </summary>
        private void BuildPollingAddress()
        {
            // One entry with empty content and address 0. This address matches the ProgressValue
            // of 0 that UpdatePollingColor looks up.
            PollingAddress = new List<ListBoxItemData>();  
            PollingAddress.Add(new ListBoxItemData() { Content = "" , DummyAddressForXTE=0, Background = Brushes.Transparent});
        }
        #endregion
        #region UpdatePollingColor
        /// <summary>
        /// Updates Polling Color
        /// </summary>
        private DiagnosticInfo UpdatePollingColor()
        {
            // The result starts as Bad and turns Good only after a pass finds a legend entry for a
            // detected device.
            DiagnosticInfo result = new DiagnosticInfo() { StatusCode = StatusCode.Bad };
            // When the finder is null or has already finished, the loop is skipped and Bad is
            // returned at once.
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                // Checks the finder about every 30 ms.
                System.Threading.Thread.Sleep(30);
                // A cleared address list or a stop request ends the wait with the current result.
                if (_PollingAddress == null || _StoppedManually)
                {
                    return result;
                }
                // The first finder error stops polling and becomes the returned result, so the
                // completion handler shows its message.
                DiagnosticInfoCollection errors = _DeviceFinder.GetErrors();
                if (errors != null && errors.Count > 0)
                {
                    _StoppedManually = true;
                    return result = errors.FirstOrDefault();
                }
                // Setting ProgressValue raises PropertyChanged on every pass, even though the
                // value stays 0.
                ProgressValue = 0;
                SelectedAddress = _PollingAddress.Where(PA => PA.DummyAddressForXTE == _ProgressValue).FirstOrDefault();  
                ListBoxItemData item = null;
                Brush selectedAddressBrush = GetPolledDeviceBrush(_ProgressValue, ref item);
                // The background is written only when it differs from the brush already shown.
                if (_SelectedAddress != null && _SelectedAddress.Background != selectedAddressBrush)
                {
                    SelectedAddress.Background = selectedAddressBrush;
                }
                // Once a pass matches an entry, the result stays Good for the rest of the loop.
                if (item != null)
                {
                    result.StatusCode = StatusCode.Good;
                }
            }

            return result;
        }
        #endregion

        #region Cancel
        /// <summary>
        /// Cancel Polling
        /// </summary>
        /// <param name="parameter">object</param>
        public override void Cancel(object parameter)
        {
            // The flag is set first; StopThreading then detaches the completion handler, so no
            // further poll starts.
            System.Threading.Thread.Sleep(300);
            _StoppedManually = true;
            // StopPolling acts only while StopEnable is true. It sleeps for 3 s and then stops the
            // finder if it is still running.
            StopPolling();
            StopThreading();
            // Lets the view reload by raising the Refresh event.
            RefreshView();
        }
        #endregion
        #region StopThreading
        /// <summary>
        /// Stops Background Worker
        /// </summary>
        private void StopThreading()
        {
            if (_PollingThread != null)
            {
                // CancelAsync is called only on a busy worker; calling it on an idle one has no
                // effect anyway.
                if (_PollingThread.IsBusy)
                {
                    _PollingThread.CancelAsync();
                }
                // Both handlers are detached, so a worker that is still running finishes without
                // calling OnPollingThreadWorkCompleted and cannot start another cycle.
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }
        #endregion
        #region StopPolling
        /// <summary>
        /// Stops Polling
        /// </summary>
        private void StopPolling()
        {
            // The StopEnable guard makes repeated calls do nothing after the first one, until
            // PollDevice sets StopEnable again.
            if (StopEnable)
            {
                // In mode 2 the text stays disabled after polling stops.
                if ((_IOPeriPheralNode != null) && (_IOPeriPheralNode.Mode != 2))
                {
                    TextEnable = true;
                }
                StopEnable = false;
                StartEnable = true;
                // Waits 3 s on the calling thread before checking whether the finder still needs
                // an explicit Stop.
                System.Threading.Thread.Sleep(3000);
                if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                {
                    _DeviceFinder.Stop();
                }
            }
        }
        #endregion
        #region RebuildNavigationTree
        /// <summary>
        /// Rebuilds NavigationTree with the found devices
        /// </summary>
        public void RebuildNavigationTree()
        {
            if (_DeviceFinder == null)
            {
                return;
            }
            // Reads the devices that the last poll found, whether or not that poll finished.
            DeviceIdentifierList list = _DeviceFinder.GetDeviceList();

            // In mode 3 the node's Label identifies the port sent with the event; otherwise its
            // ComPort does.
            string ComPort = _IOPeriPheralNode.Mode == 3 ? this._IOPeriPheralNode.Label : this._IOPeriPheralNode.ComPort;

            _UpdateControlEvent.Publish(new Events.WidgetInfo { EventName = "OnNavigationTreeRebuildEvent", ObjectNode = list, ObjectInfo = ComPort });
            // Clearing the finder makes a second call return early until the next poll creates a
            // new finder.
            _DeviceFinder = null;
        }
        #endregion
        #region GetPolledDeviceBrush
        /// <summary>
        /// Returns Brush as per device address
        /// </summary>
        /// <param name="address">long</param>
        /// <param name="item">ListBoxItemData</param>
        /// <returns>Brush</returns>
        private Brush GetPolledDeviceBrush(long address, ref ListBoxItemData item)
        {
            // Red is returned for every case where no legend entry matches.
            Brush brush = Brushes.Red;
            if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
            {
                return brush;
            }
            DeviceIdentifierList devices = _DeviceFinder.GetDeviceList();
            if (devices == null || devices.Count <= 0)
            {
                return brush;
            }

            // The address passed from UpdatePollingColor is 0. When no device has that type code,
            // a device with type code 1 is tried, then one with type code 3.
            DeviceIdentity device = devices.Where(PD => PD.DeviceTypeCode == address).FirstOrDefault();
            if (device == null)
            {
                device = devices.Where(PD => PD.DeviceTypeCode == 1).FirstOrDefault();
               
                if (device == null)
                { 
                    device = devices.Where(PD => PD.DeviceTypeCode == 3).FirstOrDefault();
                    if (device == null)
                    {
                        return brush;
                    }
                    // For a type-3 device, the lookup by DeviceModel below runs afterwards as
                    // well. For example, a lone type-3 "F01" device ends with the F01 legend entry
                    // and its brush.
                    if (device.DeviceModel.Equals("EFS"))
                    {
                        item = PollingDevices.Where(PD => PD.Tag.ToString() == "EFS").FirstOrDefault();
                    }
                    if (device.DeviceModel.Equals("F01"))
                    {
                        item = PollingDevices.Where(PD => PD.Tag.ToString() == "F01").FirstOrDefault();
                    }
                }
            }
            // The ICON2000 lookup and the general lookup both select by a Tag equal to the model
            // name.
            if (device.DeviceModel.Equals("ICON2000"))
            { 
                item = PollingDevices.Where(PD => PD.Tag.ToString() == "ICON2000").FirstOrDefault();
            }
            else
            {
                item = PollingDevices.Where(PD => PD.Tag.ToString() == device.DeviceModel).FirstOrDefault();
            }

            // When the model has no legend entry, for example outside mode 11, item stays null.
            // Red is returned and UpdatePollingColor does not mark the result Good.
            if (item == null)
            {
                return brush;
            }
            return brush = item.Background;
        }
        #endregion
        #region RefreshView
        /// <summary>
        /// Refreshes the view
        /// </summary>
        public void RefreshView()
        {
            // Raises Refresh only when the view has subscribed to it.
            if (Refresh != null)
            {
                Refresh();
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Disposes the objects used in Polling class
        /// </summary>
        /// <param name="isDisposable">bool</param>
        protected override void Dispose(bool isDisposable)
        {
            // References are released only on an explicit dispose. The base class disposes in both
            // cases.
            if (isDisposable)
            {
                if (_PollingThread != null)
                {
                    // Only the completion handler is detached, so a cycle that is still running
                    // ends without starting another.
                    _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                    _PollingThread = null;
                }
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
                Refresh = null;
                _DeviceFinder = null;
                _SelectedAddress = null;
                _NetworkService = null;
                _IOPeriPheralNode = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
        /// <summary>
        /// Raised by RefreshView and cleared in Dispose.
        /// </summary>
        public event OnRefreshDelegate Refresh;
        #endregion
    }

    #endregion
}
