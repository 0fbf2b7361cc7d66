/*
 * Drives a HART polling screen for one serial peripheral node. It loads the saved polling range
 * for the node's COM port and lists the candidate addresses and the device types with their
 * colours. On Save it stores the range in preferences and starts polling. Each polling pass runs
 * on a BackgroundWorker that asks the network service to poll, then follows the device finder's
 * progress and colours each address item with the brush of the device model found there, or red.
 * When a pass completes, a new worker starts another pass unless the shared _StoppedManually flag
 * is set; Cancel, a failed poll or a device-finder error sets it. The Start, Stop and text-entry
 * enable flags switch together, so the view shows whether a session is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Windows.Media;
using Microsoft.Practices.Composite.Events;
using DPI;
using DPI.UI;
using DPI.Windows;
using DPI.Data;
using DPI.Core;
using DPI.Localization;
using DPI.Configuration;
using DPI.Common;
using DPI.Network;
using System.Reflection;
using PRINENOR.Controls.Events;


namespace PRINENOR.Controls.ViewModels
{
    public class HartPollingViewModel : BaseViewModel
    {
        #region Declarations

        /// <summary>
        /// Shared between the UI thread and the polling worker. Cancel, a failed poll and
        /// device-finder errors set it true; once true, the scan loop exits and the completion
        /// handler stops the session instead of starting another pass. Only a new validated pass
        /// resets it to false.
        /// </summary>
        private bool _StoppedManually;
        /// <summary>
        /// Lock object for SelectedAddress, which the polling worker writes while the view reads
        /// it.
        /// </summary>
        object _SelectedAddressObject = new object();
        /// <summary>
        /// Passed by ref to NetworkService.Poll, which fills it. It is then read for scan progress,
        /// errors and found devices, and RebuildNavigationTree clears it.
        /// </summary>
        private IDeviceFinder _DeviceFinder;
        /// <summary>
        /// PollDevice creates a new worker for every polling pass, and StopThreading detaches and
        /// disposes it.
        /// </summary>
        public BackgroundWorker _PollingThread;
        private IPreferenceSettingModel _PreferenceSettingModel;
        private Preference _Preference;
        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public HartPollingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {

            // Assigned first because every later setup step reads the node through this property
            // or its field.
            IOPeriPheralNode = periPheralNode;
            // Preferences load before SetSavedHARTPollingRange, which reads _Preference. With no
            // network service or no preference model, both stay null and PollingRange stays empty.
            if (NetworkService != null)
            {
                _PreferenceSettingModel = NetworkService.PreferenceSettingModel;

                if (_PreferenceSettingModel != null)
                {
                    _Preference = _PreferenceSettingModel.GetPreferenceSetting();
                }
            }

            // Setting PollingRange here also sets StartEnable, so Start is disabled when no saved
            // range is applied.
            SetSavedHARTPollingRange();
            GetPollingAddressList();
            GetPollingDeviceList();
            HartMode = this._IOPeriPheralNode.Mode;
            PollingRangeforMux = this._IOPeriPheralNode.MultiplexerAddressRange;


        }

        /// <summary>
        /// Sets the Saved HART Polling Range for HART Modem and MUX
        /// </summary>
        private void SetSavedHARTPollingRange()
        {
            try
            {

                string connectionType = string.Empty;
                // With no CONNECTIONTYPE entry the type stays empty, matches neither branch, and
                // PollingRange is left unchanged.
                if (_IOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE"))
                {
                    connectionType = _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"];
                }

                if (connectionType == "dpi.hart.serial.bel202")
                {
                    if (_Preference != null && _Preference.CommunicationSetting != null && _Preference.CommunicationSetting.HartModemSettings != null)
                    {
                        HartModemSetting hartModem = new HartModemSetting();
                        // The first entry whose ComPort equals the node's port wins. When none
                        // matches, the freshly constructed setting stays in hartModem, and its
                        // PollingRange is what gets applied.
                        foreach (HartModemSetting item in _Preference.CommunicationSetting.HartModemSettings)
                        {
                            if (item.ComPort.Equals(_IOPeriPheralNode.ComPort))
                            {
                                hartModem = item; break;
                            }
                        }
                        if (hartModem != null)
                        {
                            PollingRange = hartModem.PollingRange;

                        }
                    }
                }
                else if (connectionType == "dpi.multiplexer.rs485")
                {
                    if (_Preference != null && _Preference.CommunicationSetting != null && _Preference.CommunicationSetting.HartMuxSettings != null)
                    {
                        HartMuxSetting hartMux = new HartMuxSetting();
                        // Same lookup as the modem branch, over the multiplexer settings, matched
                        // by COM port.
                        foreach (HartMuxSetting item in _Preference.CommunicationSetting.HartMuxSettings.ToList())
                        {
                            if (item.ComPort.Equals(_IOPeriPheralNode.ComPort))
                            {
                                hartMux = item; break;
                            }
                        }
                        if (hartMux != null)
                        {
                            PollingRange = hartMux.PollingRange;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so construction continues with whatever
                // PollingRange was already set.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception Occured while setting saved Polling Range", exc);
            }
        }

        /// <summary>
        /// Prepares and updates the Available  addresses for polling
        /// </summary>
        void GetPollingAddressList()
        {
            // The start address is 1 when multidrop is enabled and 0 otherwise. The same value
            // fills the note's format placeholder and sets the first entry of the address list.
            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingRangeforHartProtcol"), this.IOPeriPheralNode.IsMultidropEnabled == true ? 1 : 0);
            BuildPollingAddress(this.IOPeriPheralNode.IsMultidropEnabled == true ? 1 : 0, 63);
        }

        /// <summary>
        /// Builds the PollingAddress uisng the start and ending values of Polling Address
        /// </summary>
        /// <param name="startValue">Start value of polling address</param>
        /// <param name="endValue">Ending value of polling address</param>
        private void BuildPollingAddress(int startValue, int endValue)
        {
            // Example: start 1 and end 63 give 63 items "1" to "63"; start 0 gives 64 items
            // beginning with "0". These Content strings are later matched against the finder's
            // current poll address turned into text.
            PollingAddress = new List<ListBoxItemData>();
            for (int item = startValue; item <= endValue; item++)
            {
                PollingAddress.Add(new ListBoxItemData()
                {
                    Content = item.ToString(),
                    Background = Brushes.Transparent
                });
            }
        }

        /// <summary>
        /// Prepares the Polling Devices list
        /// </summary>
        void GetPollingDeviceList()
        {
            // Assigns the field directly, so no change notification is raised for the new list;
            // the items below are added through the getter.
            _PollingDevices = new List<ListBoxItemData>();
            BrushConverter bc = new BrushConverter();
            DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach(K =>
            {
                ElementDefinition info = DeviceRegistry.Configuration.DeviceInformationDictionary[K];
                if (info != null)
                {
                    // Pink is the fallback when the registry entry has no BackColor; otherwise
                    // BrushConverter parses the colour string.
                    Brush onlinepingcolor = Brushes.Pink;
                    if (!string.IsNullOrEmpty(info.BackColor))
                    {
                        onlinepingcolor = bc.ConvertFrom(info.BackColor) as Brush;
                    }
                    //Exclude these devices from the list.
                    if (!(info.Name.Equals("HQDCM32", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("MPA", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("ICON2000", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("EFS", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("F01", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("BIFFIEOL", StringComparison.OrdinalIgnoreCase)
                    || info.Name.Equals("AMSUNKNOWN", StringComparison.OrdinalIgnoreCase)))
                    {
                        // Tag holds the registry name, which GetPolledDeviceBrush compares with a
                        // found device's model to pick this item's colour. Two fixed entries
                        // follow the loop: gray "Unknown" and red "NoReply".
                        PollingDevices.Add(new ListBoxItemData()
                        {
                            Content = ResourceProvider.GetString(info.Label),
                            Background = onlinepingcolor,
                            Tag = info.Name
                        });
                    }
                }
            });

            // Add Unknown Device to the list
            PollingDevices.Add(new ListBoxItemData()
            {
                Content = ResourceProvider.GetString("res_Unknown"),
                Background = Brushes.Gray,
                Tag = "Unknown"
            });

            // Add No Reply for the list
            PollingDevices.Add(new ListBoxItemData()
            {
                Content = ResourceProvider.GetString("res_NoReply"),
                Background = Brushes.Red,
                Tag = "NoReply"
            });
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// -1 means no address has been reported yet; UpdatePollingColor overwrites it with the
        /// finder's current poll address on every loop turn.
        /// </summary>
        private long _ProgressValue = -1;
        /// <summary>
        /// Progress bar value for polling progress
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

        /// <summary>
        /// Cleared while saving and polling; set back by an early return in Save, by failed range
        /// validation, and by StopPolling.
        /// </summary>
        private bool _TextEnable = true;
        /// <summary>
        /// TextBox enablility
        /// </summary>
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

        private List<ListBoxItemData> _PollingAddress;
        /// <summary>
        /// Polling Address collection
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

        private bool _StartEnable = true;
        /// <summary>
        /// Start button Enablility
        /// </summary>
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

        private bool _StopEnable;
        /// <summary>
        /// Stop Button Enable or Disable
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

        private string _PollingRange = string.Empty;
        /// <summary>
        /// Polling Range typed by user
        /// </summary>
        public string PollingRange
        {
            get
            {
                return _PollingRange;
            }
            set
            {
                _PollingRange = value;
                // An empty or null range disables Start, and any non-empty text enables it.
                // Whether the text is a valid range is checked only when Save runs.
                StartEnable = string.IsNullOrEmpty(_PollingRange) ? false : true;
                OnPropertyChanged("PollingRange");
            }
        }

        private string _PollingRangeforMux = string.Empty;
        /// <summary>
        /// Polling Range of the multiplexer
        /// </summary>
        public string PollingRangeforMux
        {
            get
            {
                return _PollingRangeforMux;
            }
            set
            {
                _PollingRangeforMux = value;
                OnPropertyChanged("PollingRangeforMux");
            }
        }

        private List<ListBoxItemData> _PollingDevices;
        /// <summary>
        /// Polling Devices for the device type and colors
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

        private ListBoxItemData _SelectedAddress = new ListBoxItemData();
        /// <summary>
        /// Selected polling address
        /// </summary>
        public ListBoxItemData SelectedAddress
        {
            get
            {
                // Both getter and setter lock, because UpdatePollingColor assigns this from the
                // worker thread while bindings read it.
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

        IOPeriPheralNode _IOPeriPheralNode;
        /// <summary>
        /// IOPeri Mux Node
        /// </summary>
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

        private string _PollingNote = string.Empty;
        /// <summary>
        /// Polling for multiple address note
        /// </summary>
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

        /// <summary>
        /// Copied from the node in the constructor and read by ValidateAndPollDevice before it
        /// writes the connection properties.
        /// </summary>
        private int _HartMode = 0;
        /// <summary>
        /// Hart Mode.
        /// </summary>
        public int HartMode
        {
            get { return _HartMode; }
            set { _HartMode = value; OnPropertyChanged("HartMode"); }
        }

        #endregion

        #region Event
        /// <summary>
        /// Event raised when the host want to refresh the view.
        /// </summary>
        public new event BaseViewModel.OnRefreshDelegate Refresh;
        #endregion

        #region Public Methods

        /// <summary>
        /// Save the polling range
        /// </summary>
        public override void Save(object parameter)
        {
            // Input is locked for the whole save-and-poll sequence.
            TextEnable = false;

            try
            {
                // Saving needs the global IsServiceRunning setting to be true and preferences to
                // be loaded. Otherwise the user sees an error, input is re-enabled, and neither
                // saving nor polling happens.
                if (!Convert.ToBoolean(DPI.Core.GlobalSetting.GetSetting("IsServiceRunning")) || _PreferenceSettingModel == null || _Preference == null)
                {
                    VAMessageBox.Show(ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    TextEnable = true;
                    return;
                }

                if (_IOPeriPheralNode != null)
                {
                    string connectionType = string.Empty;                    
                    // Stays Bad when the connection type matches neither branch, so an unknown
                    // type is logged as a failed update.
                    StatusCode status = StatusCode.Bad;
                    if (_IOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE"))
                    {
                        connectionType = _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"];
                    }

                    if (connectionType.Equals("dpi.hart.serial.bel202"))
                    {
                        status = UpdateHARTModemPollingRange();
                    }
                    else if (connectionType.Equals("dpi.multiplexer.rs485"))
                    {
                        status = UpdateHARTMultiplexerPollingRange();
                    }

                    if (status == StatusCode.Bad)
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Status Code is Bad: Problem While updating Polling Range for : " + _IOPeriPheralNode.ComPort + "::" + connectionType);
                    }

                }
            }
            catch (Exception exc)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while updating HART Polling Range to Preferences.xml file.", exc);
            }
            // Reached whether or not the save succeeded, so polling still starts after a failed
            // save as long as the node has connection properties.
            if (_IOPeriPheralNode.ConnectionProperties == null)
                return;

            ValidateAndPollDevice();
        }

        /// <summary>
        /// Updates the polling range for Hart modem
        /// </summary>
        private StatusCode UpdateHARTModemPollingRange()
        {
            DiagnosticInfo diagnostic = new DiagnosticInfo();
            try
            {
                if (_Preference != null && _Preference.CommunicationSetting != null && _Preference.CommunicationSetting.HartModemSettings != null)
                {
                    HartModemSetting hartModemSetting = new HartModemSetting();
                    // The matching entry from the preferences is changed in place: its COM port,
                    // range and Modified state are set, then it is handed to the model's save
                    // method. The DiagnosticInfo that call returns supplies the status.
                    foreach (HartModemSetting item in _Preference.CommunicationSetting.HartModemSettings.ToList())
                    {
                        if (item.ComPort == _IOPeriPheralNode.ComPort)
                        {
                            hartModemSetting = item; break;
                        }
                    }

                    if (hartModemSetting != null)
                    {
                        hartModemSetting.ComPort = _IOPeriPheralNode.ComPort;
                        hartModemSetting.PollingRange = PollingRange;
                        hartModemSetting.State = DPI.Data.State.Modified;
                    }
                    if (_PreferenceSettingModel != null)
                        diagnostic = _PreferenceSettingModel.SaveHARTModemCommunicationSetting(hartModemSetting);

                    if (diagnostic == null)
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "DiagnosticInfo is null. Exception occurred. Check SavePreferenceSetting function.");
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception during lookup or save forces the status to Bad, so Save logs the
                // failure before it goes on to poll.
                diagnostic.StatusCode = StatusCode.Bad;

                //Log exception
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "UpdateHARTModemPollingRange() :: Exception Occured while updating Polling Range for COMPORT : " + _IOPeriPheralNode.ComPort, exc);
            }
            return diagnostic.StatusCode;
        }

        /// <summary>
        /// Updates the polling range for MUX
        /// </summary>
        private StatusCode UpdateHARTMultiplexerPollingRange()
        {
            DiagnosticInfo diagnostic = new DiagnosticInfo();
            try
            {
                // Mirrors the modem update for multiplexer settings, saved through
                // SaveHARTMuxCommunicationSetting.
                if (_Preference != null && _Preference.CommunicationSetting.HartMuxSettings != null)
                {
                    HartMuxSetting hartMuxSetting = new HartMuxSetting();
                    foreach (DPI.Data.HartMuxSetting item in _Preference.CommunicationSetting.HartMuxSettings.ToList())
                    {
                        if (item.ComPort == _IOPeriPheralNode.ComPort)
                        {
                            hartMuxSetting = item; break;
                        }
                    }
                    if (hartMuxSetting != null)
                    {
                        hartMuxSetting.ComPort = _IOPeriPheralNode.ComPort;
                        hartMuxSetting.PollingRange = PollingRange;
                        hartMuxSetting.State = DPI.Data.State.Modified;
                    }

                    if (_PreferenceSettingModel != null)
                        diagnostic = _PreferenceSettingModel.SaveHARTMuxCommunicationSetting(hartMuxSetting);

                    if (diagnostic == null)
                    {
                        Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "DiagnosticInfo is null. Exception occurred. Check SavePreferenceSetting function.");
                    }
                }
            }
            catch (Exception exc)
            {
                diagnostic.StatusCode = StatusCode.Bad;
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "UpdateHARTMultiplexerPollingRange() :: Exception Occured while updating Polling Range for COMPORT : " + _IOPeriPheralNode.ComPort, exc);
            }
            return diagnostic.StatusCode;
        }

        /// <summary>
        /// Validates the Device Polling and starts polling if validation passes
        /// </summary>
        private void ValidateAndPollDevice()
        {
            // The start bound passed here is the same 1-or-0 multidrop choice used to build the
            // address list, and 63 matches that list's last address.
            if (ValidatePollingRange(PollingRange, this.IOPeriPheralNode.IsMultidropEnabled == true ? 1 : 0, 3, 63))
            {
                _StoppedManually = false;
                // Clears colours from any earlier pass, so only results from this pass are shown.
                PollingAddress.ForEach(PA =>
                {
                    PA.Background = Brushes.Transparent;
                });
                SelectedAddress = PollingAddress.FirstOrDefault();
                NamedProperties oProperties = _IOPeriPheralNode.ConnectionProperties;
                if (oProperties == null)
                    return;
                if (HartMode == 4)
                    oProperties["PORT"] = oProperties["PORT"];
                // The range text is stored under ADDRESSSET in the node's connection properties.
                // The worker passes these properties, as a string, to NetworkService.Poll.
                oProperties["ADDRESSSET"] = PollingRange;
                PollDevice();
            }
            else
            {
                // On an invalid range the user is informed, input is re-enabled, and no worker is
                // started.
                VAMessageBox.Show(ResourceProvider, "res_EnterValidRange", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                TextEnable = true;
                RefreshView();
            }
        }

        /// <summary>
        /// Poll the device to get the device information and health
        /// </summary>
        public void PollDevice()
        {
            // Any earlier worker is cancelled and detached first, so only one worker's handlers
            // are attached at a time.
            StopThreading();
            
            if (_PollingThread != null && _PollingThread.IsBusy && _IOPeriPheralNode == null)
            {
                return;
            }
            // Blocks the calling thread for half a second before the new worker starts.
            Thread.Sleep(500);
            // Sets StopEnable to true, then StartEnable to its negation, false.
            StartEnable = !(StopEnable = true);
            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(OnPollingThreadWork);
            _PollingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnPollingThreadWorkCompleted);
            // OnPollingThreadWorkCompleted runs after each pass and decides whether to start the
            // next one.
            _PollingThread.RunWorkerAsync();
        }

        /// <summary>
        /// Cancels polling operation if in progress / Closes polling page
        /// </summary>
        public override void Cancel(object parameter)
        {
            Thread.Sleep(300);
            // The flag stops the worker loop; StopThreading then detaches the completed handler,
            // so no further pass starts.
            _StoppedManually = true;
            // StopPolling stops the device finder, which also ends the scan loop in
            // UpdatePollingColor if a pass is still running.
            StopPolling();
            StopThreading();
            RefreshView();
        }

        /// <summary>
        /// Stop Polling Thread
        /// </summary>
        private void StopThreading()
        {
            if (_PollingThread != null)
            {
                if (_PollingThread.IsBusy)
                {
                    // CancelAsync only raises CancellationPending. The running pass ends through
                    // _StoppedManually or when the finder finishes, because OnPollingThreadWork
                    // never reads that flag.
                    _PollingThread.CancelAsync();
                }
                // Both DoWork and RunWorkerCompleted are detached here.
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        /// <summary>
        /// Worker thread that polls the given devices
        /// </summary>
        /// <param name="sender">The background thread</param>
        /// <param name="e">The event arguments for this event</param>
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Returning here leaves no result. Unless the stop flag is set, the completion
                // handler then starts another pass.
                if (NetworkService == null || _IOPeriPheralNode == null || _IOPeriPheralNode.ConnectionProperties == null)
                {
                    return;
                }

                //Start polling
                DiagnosticInfo info = NetworkService.Poll(_IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);
                // Poll fills _DeviceFinder by ref. A status that is not good shows the service's
                // message when there is one, and sets the stop flag so the completion handler ends
                // the session instead of polling again.
                if (info != null && !StatusCode.IsGood(info.StatusCode))
                {
                    if (!string.IsNullOrEmpty(info.AdditionalInfo) && ResourceProvider != null)
                    {
                        VAMessageBox.Show(ResourceProvider, info.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    _StoppedManually = true;
                    return;
                }
                // Blocks on this worker until the finder finishes or stops. Any error it returns
                // becomes e.Result for the completion handler.
                e.Result = UpdatePollingColor();
            }
            catch (Exception exc)
            {
                // Exceptions are logged only; e.Result stays unset.
                Log.ErrorException("Exception occurred while polling is in progress/stopped ", exc);
            }
        }

        /// <summary>
        /// Method invoked when polling worker thread complete execution
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This choice turns single passes into continuous polling: each completion starts a
            // new worker until the stop flag is set.
            if (_StoppedManually)
            {
                StopPolling();
            }
            else
            {
                PollDevice();
            }
            // An error from UpdatePollingColor is shown after the stop-or-restart choice. Because
            // that path also sets the stop flag, the session has already been stopped when the
            // message appears.
            if (e.Result is DiagnosticInfo)
            {
                DiagnosticInfo diagnostic = e.Result as DiagnosticInfo;
                if (diagnostic != null && !string.IsNullOrEmpty(diagnostic.AdditionalInfo))
                {
                    VAMessageBox.Show(ResourceProvider, diagnostic.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                    //Stop the polling if any error occurred 
                    if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                        _DeviceFinder.UpdateProgress(false);
                }
            }
        }

        /// <summary>
        /// Updates the color of the listbox item based on polling result
        /// </summary>
        private DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo diagnostic = null;
            // Checks the finder every 30 ms for as long as it reports a scan in progress; returns
            // null if the scan ends without errors.
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                Thread.Sleep(30);
                if (_PollingAddress == null || _StoppedManually)
                {
                    return diagnostic;
                }

                //Get diagnostic info
                DiagnosticInfoCollection diagnosticInfoCollection = _DeviceFinder.GetErrors();
                // The first reported error ends the scan, sets the stop flag and is returned for
                // display.
                if (diagnosticInfoCollection != null && diagnosticInfoCollection.Count > 0)
                {
                    _StoppedManually = true;
                    return diagnostic = diagnosticInfoCollection.FirstOrDefault();
                }
                // Example: the finder reports address 5, so ProgressValue becomes 5, the item "5"
                // is selected, and it takes the brush of the device found at address 5, or red.
                ProgressValue = _DeviceFinder.GetCurrentPollAddress();

                // When the range text is exactly "1", the background is written only when it
                // differs from the current brush. Other ranges always write it.
                if (_PollingRange == "1" && _ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    var color = GetPolledDeviceBrush(_ProgressValue);
                    if (_SelectedAddress != null && _SelectedAddress.Background != color)
                    {
                        SelectedAddress.Background = color;
                    }
                }
                else if (_ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();

                    if (_SelectedAddress != null)
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                }
                else
                {
                    // Covers ProgressValue of 0 or below. 0 selects the "0" item, which exists
                    // only when multidrop is off. The initial -1 matches no item, so
                    // SelectedAddress becomes null and nothing is coloured.
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == (_ProgressValue).ToString()).FirstOrDefault();
                    
                    if(_SelectedAddress != null)
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    
                }
            }
            return diagnostic;
        }
        /// <summary>
        /// Returns the brush for the polled device
        /// </summary>
        /// <param name="address">Device' polling address</param>
        private Brush GetPolledDeviceBrush(long address)
        {
            // Red, the same colour as the NoReply entry, is returned when the finder or device
            // lists are missing or empty, when no device is recorded at the address, or when its
            // model matches no Tag.
            Brush brush = Brushes.Red;
            if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
                return brush;

            DeviceIdentifierList identifierList = _DeviceFinder.GetDeviceList();
            if (identifierList == null || identifierList.Count <= 0)
                return brush;

            // Only identities that carry a POLLINGADDRESS key are compared, and the first one
            // whose address matches is used.
            DeviceIdentity device = identifierList.Where(PD => PD != null && PD.ContainsKey("POLLINGADDRESS") && PD.PollingAddress == address).FirstOrDefault();
            if (device == null)
                return brush;

            // Example: a device whose model is "Unknown" maps to the gray Unknown item. A model
            // absent from the list, such as one of the names excluded when the list was built,
            // falls back to red.
            ListBoxItemData Lb = PollingDevices.Where(PD => PD.Tag.ToString() == device.DeviceModel).FirstOrDefault();
            if (Lb == null)
                return brush;

            return brush = Lb.Background;
        }

        /// <summary>
        /// Refreshes the view
        /// </summary>
        public void RefreshView()
        {
            // Refresh is the event declared in this class, which hides the base one; it is raised
            // only when something has subscribed.
            if (Refresh != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Rebuilds the Navigation tree, so that the newly added device will be shown in the tree.
        /// </summary>
        public void RebuildNavigationTree()
        {
            try
            {
                // Check whether device finder is available or not
                if (_DeviceFinder == null)
                    return;

                //Get device identity list from device finder
                DeviceIdentifierList deviceIdentityList = _DeviceFinder.GetDeviceList();
                
                // Publishes the finder's device list together with the node's COM port.
                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnNavigationTreeRebuildEvent", ObjectNode = deviceIdentityList, ObjectInfo = _IOPeriPheralNode.ComPort });

                // With the finder cleared, later calls here return early and GetPolledDeviceBrush
                // returns red until the next Poll supplies a new finder.
                _DeviceFinder = null;
            }
            catch (Exception exc)
            {
                Log.ErrorException("RebuildNavigationTree():: Exception raised while rebuilding Tree View", exc);
            }
        }
        /// <summary>
        /// Stop the Polling 
        /// </summary>
        private void StopPolling()
        {
            // Does nothing unless a session is running. Calls from both Cancel and the completion
            // handler therefore apply the stop only once.
            if (StopEnable)
            {
                // Sets StopEnable to false, then StartEnable to its negation, true.
                StartEnable = !(StopEnable = false);
                TextEnable = true;
                if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                {
                    // Stopping the finder also ends the wait loop in UpdatePollingColor.
                    _DeviceFinder.Stop();
                }
                RefreshView();
            }
        }

              /// <summary>
              /// Splits the value on every character of cha. Each piece is either one number or a
              /// "low-high" pair, each bound must pass ValidateLength, and low must be strictly
              /// below high. Example with cha ",": "1,3-5" is valid, while "5-3" and "3-3" are not.
              /// </summary>
              private bool CheckLength(string value, string cha)
        {
            bool isLengthValid = true;
            string[] pieces = value.Split(cha.ToCharArray());
            if(pieces != null && pieces.Count() > 0)
            {
                foreach (string piece in pieces)
                {
                    if (!string.IsNullOrEmpty(piece) && (piece.Length >0) && piece.Contains("-"))
                    {
                        string[] values = piece.Split('-');
                        foreach (string bound in values)
                        {
                            if (!ValidateLength(bound))
                            {
                                isLengthValid = false;
                                break;
                            }
                        }
                        if (isLengthValid && values!=null && values.Count() > 1)
                        {
                            // The bounds have already passed ValidateLength, so each is at most
                            // three digits and long.Parse reads them as numbers.
                            if (long.Parse(values[0]) < long.Parse(values[1]))
                            {
                                isLengthValid = true;
                                continue;
                            }
                            else
                            {
                                isLengthValid = false;
                                break;
                            }
                        }
                        else if (isLengthValid && !ValidateLength(piece))
                        {
                            isLengthValid = false;
                            break;
                        }       
                    }
                    else if (!ValidateLength(piece))
                    {
                        isLengthValid = false;
                        break;
                    }
                }
            }
            else
            {
                isLengthValid = false;
            }
            return isLengthValid;
        }

        /// <summary>
        ///  Method to validatate the length of the polling items
        /// </summary>
        /// <param name="sub"> input value</param>
        /// <returns>true or false if valid or not</returns>
        private bool ValidateLength(string sub)
        {
            bool isLengthValid = true;
            // More than three characters fails. Exactly three must lie in 1 to 64, so "064" passes
            // and "100" fails. Shorter text must only be non-negative, so "99" passes. Empty or
            // non-numeric text makes Convert.ToInt32 throw FormatException, which is not caught
            // here.
            if (sub.Length > 3)
            {
                isLengthValid = false;
            }
            if(isLengthValid && sub.Length == 3)
            {
                int parsedValue = Convert.ToInt32(sub);
                if (parsedValue > 64 || parsedValue <= 0)
                {
                    isLengthValid = false;
                }
            }
            else if(isLengthValid && Convert.ToInt32(sub) < 0)
            {
                isLengthValid = false;
            }
            return isLengthValid;
        }
        #endregion

        #region Disposable

        /// <summary>
        /// Dispose managed resource
        /// </summary>
        /// <param name="isDisposable">Is Disposeable</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed cleanup empties and drops the device list, removes Refresh subscribers, and
            // releases the node and the lock object.
            if (isDisposable)
            {
                if (_PollingDevices != null)
                {
                    _PollingDevices.Clear();
                    _PollingDevices = null;
                }
                Refresh = null;
                _IOPeriPheralNode = null;
                _SelectedAddressObject = null;
            }
            // The base class disposal runs whether or not managed cleanup was requested.
            base.Dispose(isDisposable);
        }

        #endregion
    }
}
