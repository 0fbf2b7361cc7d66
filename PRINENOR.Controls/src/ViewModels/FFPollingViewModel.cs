/*
 * Drives a window that polls a fieldbus peripheral node for devices across addresses 0 to 247,
 * colouring each address entry by the model of the device found there. The constructor builds the
 * address list and a colour legend of device models. Save validates the range text, writes it into
 * the node's connection properties and starts a BackgroundWorker that calls NetworkService.Poll
 * and then follows the shared _DeviceFinder until it is no longer in progress. Each completed
 * round starts another round unless _StoppedManually has been set by Cancel, a failed poll or
 * finder errors. StopPolling, RefreshView and RebuildNavigationTree hand state back to the UI and
 * the rest of the application.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// ViewModel of FFPollingWindow.
    /// </summary>
    public class FFPollingViewModel : BaseViewModel
    {
        #region [ Members ]
        /// <summary>
        /// Shared by the UI thread and the worker: set by Cancel, by a failed poll and by finder
        /// errors, cleared when a new range is validated; the completion handler reads it to choose
        /// between stopping and starting another round, and the work loop reads it to exit early.
        /// </summary>
        bool _StoppedManually;

        /// <summary>
        /// Passed by ref to NetworkService.Poll, which may replace it; later read by the work loop,
        /// the brush lookup, StopPolling and RebuildNavigationTree, and set to null only by
        /// RebuildNavigationTree.
        /// </summary>
        IDeviceFinder _DeviceFinder;
        /// <summary>
        /// Lock target for SelectedAddress, which the worker thread writes while the UI reads it.
        /// </summary>
        object _SelectedAddressObject = new object();

        /// <summary>
        /// Replaced with a new worker for every poll round and disposed and nulled by
        /// StopThreading.
        /// </summary>
        public BackgroundWorker _PollingThread;
        #endregion

        #region [ Public Events ]
        /// <summary>
        /// To refresh the data in FFPollingWindow.
        /// </summary>
        public event OnRefreshDelegate Refresh;
        #endregion

        #region [ Properties ]
        /// <summary>
        /// Gets or sets progress bar value.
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
                // UpdatePollingColor sets this from the DoWork thread, so this notification is
                // raised off the UI thread.
                OnPropertyChanged("ProgressValue");
            }
        }
        /// <summary>
        /// -1 means no address has been reported yet; the first value comes from
        /// GetCurrentPollAddress.
        /// </summary>
        long _ProgressValue = -1;

        /// <summary>
        /// Gets or sets value of Textbox enable property.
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
        bool _TextEnable = true;

        /// <summary>
        /// Gets or sets address.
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
        private List<ListBoxItemData> _PollingAddress;

        /// <summary>
        /// Gets or sets Start button Enable property.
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
        bool _StartEnable = true;

        /// <summary>
        /// Gets or sets Stop button Enable property.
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
        bool _StopEnable;

        /// <summary>
        /// Gets or sets Polling Range.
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

                // Start stays disabled while the range text is null or empty, e.g. "" gives false
                // and "1" gives true.
                StartEnable = !string.IsNullOrEmpty(_PollingRange);

                OnPropertyChanged("PollingRange");
            }
        }
        string _PollingRange;

        /// <summary>
        /// Gets or sets Polling list.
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
        List<ListBoxItemData> _PollingDevices;

        /// <summary>
        /// Gets or sets selected address.
        /// </summary>
        public ListBoxItemData SelectedAddress
        {
            get
            {
                // The setter raises PropertyChanged while still holding this lock, so handlers run
                // inside it.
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
        /// <summary>
        /// Starts as an empty item; ValidateAndPollDevice replaces it with the first address entry
        /// before polling.
        /// </summary>
        ListBoxItemData _SelectedAddress = new ListBoxItemData();

        /// <summary>
        /// Gets or sets IOPeRiPheralNode of FieldBus.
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
        IOPeriPheralNode _IOPeriPheralNode;

        /// <summary>
        /// Gets or sets polling range note.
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
        string _PollingNote = string.Empty;

        /// <summary>
        /// Gets the FFMode.
        /// </summary>
        public int FFMode
        {
            get { return _FFMode; }
            // Copied from the node once in the constructor and not refreshed afterwards.
            set { _FFMode = value; OnPropertyChanged("FFMode"); }
        }
        int _FFMode;
        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Initializes a new instance of the FFPollingViewModel class.
        /// </summary>
        /// <param name="unityContainer">Container to resolve services.</param>
        /// <param name="eventAggregator">To notify event.</param>
        /// <param name="resourceProvider">To get resource of given key.</param>
        /// <param name="periPheralNode">Instance of the IOPeriPheralNode class.</param>
        public FFPollingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Must run first: GetPollingAddressList reads _IOPeriPheralNode.IsMultidropEnabled and
            // the FFMode line reads _IOPeriPheralNode.Mode.
            IOPeriPheralNode = periPheralNode;
            GetPollingAddressList();
            GetPollingDeviceList();
            FFMode = _IOPeriPheralNode.Mode;
        }

        #endregion

        #region [ Private Methods ]
        /// <summary>
        /// Gets polling address list. FF polling address range is from 0 to 247.
        /// </summary>
        private void GetPollingAddressList()
        {
            // The note's format argument is 1 when multidrop is enabled on the node and 0
            // otherwise.
            PollingNote = string.Format(ResourceProvider.GetString("res_NotePollingRangeforFFProtcol"), _IOPeriPheralNode.IsMultidropEnabled ? 1 : 0);

            const int StartValue = 0;
            const int EndValue = 247;
            // Inclusive on both ends, so 248 entries are built, "0" through "247", with each
            // entry's index equal to its address.
            BuildPollingAddress(StartValue, EndValue);
        }

        /// <summary>
        /// Builds polling address.
        /// </summary>
        /// <param name="startValue">Starting address value.</param>
        /// <param name="endValue">Ending address value.</param>
        private void BuildPollingAddress(int startValue, int endValue)
        {
            // A fresh list raises one PollingAddress notification; the Add calls below raise none.
            PollingAddress = new List<ListBoxItemData>();
            for (int PollingAddressValue = startValue; PollingAddressValue <= endValue; PollingAddressValue++)
            {
                // Transparent marks an address that has not been polled yet; ValidateAndPollDevice
                // resets every entry to it.
                PollingAddress.Add(new ListBoxItemData { Content = PollingAddressValue.ToString(), Background = Brushes.Transparent});
            }
        }

        /// <summary>
        /// Gets the polling device list along with connected DCS device that is EFS and FF devices.
        /// </summary>
        private void GetPollingDeviceList()
        {
            // Assigned to the field, so no PropertyChanged is raised; the Add calls below go
            // through the property getter to this same list.
            _PollingDevices = new List<ListBoxItemData>();
            BrushConverter bc = new BrushConverter();
            DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList()
                .ForEach(delegate(string K)
                {
                    // Null entries in the configuration dictionary are skipped and produce no
                    // legend item.
                    ElementDefinition EG = DeviceRegistry.Configuration.DeviceInformationDictionary[K];
                    if (EG != null)
                    {
                        // Pink is used when a definition has no BackColor; otherwise
                        // BrushConverter parses the text, and the result is null if it is not a
                        // Brush.
                        Brush BGColor = Brushes.Pink;
                        if (!string.IsNullOrEmpty(EG.BackColor))
                        {
                            BGColor = bc.ConvertFrom(EG.BackColor) as Brush;
                        }

                        // Every name in this list is excluded, compared case-insensitively; any
                        // other non-null definition becomes a legend item whose Tag is its Name,
                        // which GetPolledDeviceBrush later matches against a device model.
                        if (!EG.Name.Equals("HQDCM32", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("HQDCM33", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("MPA", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("RTS", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("TEC2", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("TEC2000", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("Model500", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("TEC2Legacy", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("ICON2000", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("EFS", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("F01", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("BIFFIEOL", StringComparison.OrdinalIgnoreCase) &&
                            !EG.Name.Equals("AMSUNKNOWN", StringComparison.OrdinalIgnoreCase))
                            PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString(EG.Label), Background = BGColor, Tag = EG.Name });
                    }
                });

            // The two fixed entries are always appended after the device entries, Unknown in gray
            // and NoReply in red.
            PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString("res_Unknown"), Background = Brushes.Gray, Tag = "Unknown" });
            PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString("res_NoReply"), Background = Brushes.Red, Tag = "NoReply" });

        }
        #endregion

        #region [ Public Methods ]
        /// <summary>
        /// Performs save operation on clicking of save button .
        /// </summary>
        /// <param name="parameter">action parameter.</param>
        public override void Save(object parameter)
        {
            // The range box stays disabled until StopPolling or an invalid range turns it back on.
            TextEnable = false;
            if (_IOPeriPheralNode.ConnectionProperties != null)
            {
                ValidateAndPollDevice();
            }
        }
        /// <summary>
        /// Validate polling address and perform polling.
        /// </summary>
        private void ValidateAndPollDevice()
        {
            // ValidatePollingRange receives the raw range text together with 0, 3 and 247; only
            // text it accepts starts a poll.
            if (ValidatePollingRange(PollingRange, 0, 3, 247))
            {
                _StoppedManually = false;

                // Clears colours from any earlier round so that only addresses reported in this
                // round are coloured again.
                PollingAddress.ForEach(delegate(ListBoxItemData PA)
                {
                    PA.Background = Brushes.Transparent;
                });

                // Selection restarts at the first entry, address "0".
                SelectedAddress = PollingAddress.FirstOrDefault();

                NamedProperties NP = _IOPeriPheralNode.ConnectionProperties;
                if (NP == null)
                    return;

                // The range text is stored under ADDRESSSET in the connection properties that
                // OnPollingThreadWork later passes, as a string, to NetworkService.Poll.
                NP["ADDRESSSET"] = PollingRange;
                PollDevice();
            }
            else
            {
                VAMessageBox.Show(ResourceProvider, "res_EnterValidRange", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                TextEnable = true;
                RefreshView();
            }
        }
        /// <summary>
        /// Verifies the connected DCS device before polling.
        /// </summary>
        public void PollDevice()
        {
            // Detaches and disposes any earlier worker first, so its completion handler cannot
            // fire and start a second loop.
            StopThreading();
            if (_PollingThread != null && _PollingThread.IsBusy && _IOPeriPheralNode == null)
                return;
            // Blocks the calling thread for 500 ms between tearing down the old worker and
            // starting the new one; when reached from the completion handler this spaces out
            // successive rounds.
            System.Threading.Thread.Sleep(500);

            // Sets StopEnable to true and StartEnable to its negation, false, in one statement.
            StartEnable = !(StopEnable = true);

            _PollingThread = new BackgroundWorker();
            _PollingThread.WorkerReportsProgress = true;
            _PollingThread.WorkerSupportsCancellation = true;

            _PollingThread.DoWork += OnPollingThreadWork;
            _PollingThread.RunWorkerCompleted += OnPollingThreadWorkCompleted;

            // OnPollingThreadWork runs off the UI thread; OnPollingThreadWorkCompleted runs when
            // it returns.
            _PollingThread.RunWorkerAsync();
        }

        /// <summary>
        /// Invoked Polling is stopped manually.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Cancel(object parameter)
        {
            // The 300 ms pause happens before the flag is set, so the worker loop keeps running
            // during it.
            System.Threading.Thread.Sleep(300);
            // Set before StopPolling so that the loop in UpdatePollingColor returns on its next
            // check instead of starting another round.
            _StoppedManually = true;
            StopPolling();
            // Detaching the completion handler here stops that handler from calling PollDevice and
            // restarting the loop.
            StopThreading();
            RefreshView();
        }

        /// <summary>
        /// Terminates thread execution.
        /// </summary>
        private void StopThreading()
        {
            if (_PollingThread != null)
            {
                if (_PollingThread.IsBusy)
                {
                    // CancelAsync only sets CancellationPending; OnPollingThreadWork does not read
                    // it, so a running loop ends through _StoppedManually or the finder leaving
                    // its in-progress state.
                    _PollingThread.CancelAsync();
                }

                // Both handlers are detached, so a worker cancelled here no longer reports its
                // completion afterwards.
                _PollingThread.DoWork -= OnPollingThreadWork;
                _PollingThread.RunWorkerCompleted -= OnPollingThreadWorkCompleted;
                _PollingThread.Dispose();
                _PollingThread = null;
            }
        }

        /// <summary>
        /// The work that will be done when polling is in progress.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Returning here leaves e.Result null and the flag unchanged, so the completion
                // handler starts another round.
                if (NetworkService == null || _IOPeriPheralNode == null || _IOPeriPheralNode.ConnectionProperties == null)
                    return;

                // Poll receives the connection properties as a string and may replace
                // _DeviceFinder through the ref argument; UpdatePollingColor then follows that
                // finder.
                DiagnosticInfo pollInfo = NetworkService.Poll(_IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);
                if (pollInfo != null && !StatusCode.IsGood(pollInfo.StatusCode))
                {
                    if (!string.IsNullOrEmpty(pollInfo.AdditionalInfo) && ResourceProvider != null)
                    {
                        VAMessageBox.Show(ResourceProvider, pollInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }

                    // A poll whose status is not good sets the stop flag, so the completion
                    // handler calls StopPolling instead of polling again.
                    _StoppedManually = true;
                    return;
                }
                // The result is null when the finder finishes normally, or the first diagnostic
                // when it reported errors.
                e.Result = UpdatePollingColor();
            }
            catch (Exception E)
            {
                // A thrown exception is logged and leaves e.Result null; whether polling continues
                // then depends only on _StoppedManually.
                Log.ErrorException("Exception occurred while polling is in progress/stopped ", E);
            }
        }
        /// <summary>
        /// Polling work has been over.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restarting here makes polling continuous: each finished round starts the next until
            // the flag is set.
            if (_StoppedManually)
                StopPolling();
            else
                PollDevice();

            // Checked after the stop or restart decision; a diagnostic result always follows a
            // finder error, which has already set the flag, so it is shown after StopPolling.
            if (e.Result is DiagnosticInfo)
            {
                DiagnosticInfo DI = e.Result as DiagnosticInfo;
                if (DI != null && !string.IsNullOrEmpty(DI.AdditionalInfo))
                {
                    VAMessageBox.Show(ResourceProvider, DI.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
        }
        /// <summary>
        /// Refreshes the polling screen as pooling is in progress.
        /// </summary>
        /// <returns>Returns diagnostic information.</returns>
        private DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo ReturnValue = null;

            // Polls the finder every 30 ms for as long as it reports being in progress; a null
            // finder skips the loop and returns null.
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                System.Threading.Thread.Sleep(30);

                // Leaves the loop as soon as the flag is set, with no result.
                if (_PollingAddress == null || _StoppedManually)
                    return ReturnValue;

                DiagnosticInfoCollection Diagnostics = _DeviceFinder.GetErrors();

                // The first reported error ends the loop, sets the stop flag and becomes the
                // worker's result.
                if (Diagnostics != null && Diagnostics.Count > 0)
                {
                    _StoppedManually = true;
                    return ReturnValue = Diagnostics.FirstOrDefault();
                }

                // The finder's current address is matched by text against the address entries,
                // e.g. 12 selects the entry "12".
                ProgressValue = _DeviceFinder.GetCurrentPollAddress();

                // With the range text "1" and a positive address, the brush is written only when
                // it differs from the current one; the comparison is by reference.
                if (_PollingRange == "1" && _ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    Brush BGColor = GetPolledDeviceBrush(_ProgressValue);
                    if (_SelectedAddress != null && _SelectedAddress.Background != BGColor)
                    {
                        SelectedAddress.Background = BGColor;
                    }
                }
                else if (_ProgressValue > 0)
                {
                    // For any other range text and a positive address, the entry's brush is always
                    // overwritten.
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();

                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }

                }
                else
                {
                    // Address 0 and the initial -1 land here; -1 matches no entry, so nothing is
                    // coloured.
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();

                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }
                }
            }

            return ReturnValue;
        }
        /// <summary>
        /// To get node brush background.
        /// </summary>
        /// <param name="address">Address of node.</param>
        /// <returns>Supported brush.</returns>
        private Brush GetPolledDeviceBrush(long address)
        {
            // Red is returned for every failed lookup below, the same brush as the NoReply legend
            // entry.
            Brush ColorBrush = Brushes.Red;

            if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
                return ColorBrush;

            DeviceIdentifierList listDev = _DeviceFinder.GetDeviceList();
            if (listDev == null || listDev.Count <= 0)
            {
                return ColorBrush;
            }

            // Only identities that carry a POLLINGADDRESS key and whose PollingAddress equals the
            // address count; the first match is used.
            var devId = listDev.Where(delegate(DeviceIdentity PD)
            {
                return PD != null && PD.ContainsKey("POLLINGADDRESS") &&
                       PD.PollingAddress == address;
            }).FirstOrDefault();
            if (devId == null)
                return ColorBrush;

            // Matches the identity's DeviceModel against legend Tags, which hold definition names
            // or "Unknown" and "NoReply"; e.g. a model equal to a legend Tag returns that entry's
            // background.
            var PBIDevice = PollingDevices.Where(PD => PD.Tag.ToString() == devId.DeviceModel).FirstOrDefault();
            if (PBIDevice == null)
                return ColorBrush;

            return ColorBrush = PBIDevice.Background;
        }

        /// <summary>
        /// Invokes the refresh event.
        /// </summary>
        public void RefreshView()
        {
            // Handlers run synchronously on the calling thread; nothing happens when no handler is
            // attached.
            if (Refresh != null)
                Refresh();
        }
        /// <summary>
        /// Entire network tree is rebuilt on closing the polling window. 
        /// </summary>
        public void RebuildNavigationTree()
        {
            // Returns early once the finder has been cleared, so a second call publishes nothing.
            if (_DeviceFinder == null)
                return;

            DeviceIdentifierList listDev = _DeviceFinder.GetDeviceList();
            // Publishes the finder's device list and the node's COM port through
            // _UpdateControlEvent.
            _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnNavigationTreeRebuildEvent", ObjectNode = listDev, ObjectInfo = _IOPeriPheralNode.ComPort });
            // Clearing the finder leaves later brush lookups returning red until another poll sets
            // it again.
            _DeviceFinder = null;
        }
        /// <summary>
        /// Stops the polling process.
        /// </summary>
        private void StopPolling()
        {
            // Guarded by StopEnable, so a second call from Cancel or from the completion handler
            // does nothing.
            if (StopEnable)
            {
                // Sets StopEnable to false and StartEnable to true.
                StartEnable = !(StopEnable = false);
                TextEnable = true;

                // Stops the finder only while it is in progress; a finished finder is left as it
                // is.
                if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                {
                    _DeviceFinder.Stop();
                }

                RefreshView();
            }
        }
        /// <summary>
        /// perform dispose operation to release all managed and unmanaged resources.
        /// </summary>
        /// <param name="isDisposable">checks if isDisposable is true.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Managed references are released only for an explicit dispose; base.Dispose runs in
            // both cases.
            if (isDisposable)
            {
                if (_PollingDevices != null)
                {
                    _PollingDevices.Clear();
                    _PollingDevices = null;
                }

                // Drops every Refresh subscriber so that later RefreshView calls do nothing.
                Refresh = null;
                _IOPeriPheralNode = null;
                _SelectedAddressObject = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
