/*
 * Drives a dialog that polls HART addresses and colours each address by what answered there. The
 * constructor fills the address list and the legend lists. Save writes PollingRange into the
 * connection's ADDRESSSET property, and PollDevice starts a BackgroundWorker. On that worker,
 * NetworkService.Poll hands back _DeviceFinder, and UpdatePollingColor checks it every 30 ms,
 * moving SelectedAddress and its brush along with the finder's current address. _StoppedManually
 * is shared by Cancel, the worker and the completion handler: once it is set, the loop exits and
 * completion skips the success message. RebuildNavigationTree later publishes the devices the
 * finder found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using DPI.Common;
using DPI.Configuration;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class RebuildHartNetworkViewModel : BaseViewModel
    {
        /// <summary>
        /// Lock object for SelectedAddress, whose getter and setter are reached both from the
        /// worker loop and from bindings.
        /// </summary>
        private object _SelectedAddressObject = new object();
        private bool _StoppedManually;
        /// <summary>
        /// Filled by NetworkService.Poll through its ref argument. It is read by the worker loop,
        /// the completion handler, StopPolling, CheckProgress and RebuildNavigationTree, and only
        /// RebuildNavigationTree clears it.
        /// </summary>
        private IDeviceFinder _DeviceFinder;
        /// <summary>
        /// Replaced by each PollDevice call, and disposed and set to null by StopThreading.
        /// </summary>
        public BackgroundWorker _PollingThread;
        private List<ListBoxItemData> _PollingAddress;
        private bool _StopEnable;
        private int _DeviceCount;
        private int _MuxCount;
        private List<ListBoxItemData> _PollingDevices;
        private List<ListBoxItemData> _PollingList;
        /// <summary>
        /// Holds the address the finder is polling now; it starts at 1 and is overwritten from
        /// GetCurrentPollAddress on each loop pass.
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
        private bool _TextEnable = true;
        public bool TextEnable
        {
            get { return _TextEnable; }
            set 
            { 
                _TextEnable = value;
                OnPropertyChanged("TextEnable");
            }
        }

        private DPI.Windows.IOPeriPheralNode _IOPeriPheralNode;
        private int _HartMode;
        public event OnClosedDelegate Close;

        public List<ListBoxItemData> PollingAddress
        {
            get { return _PollingAddress; }
            set 
            { 
                _PollingAddress = value;
                OnPropertyChanged("PollingAddress");
            }
        }
        private bool _StartEnable = true;
        public bool StartEnable
        {
            get { return _StartEnable; }
            set 
            { 
                _StartEnable = value;
                OnPropertyChanged("StartEnable");
            }
        }

        public bool StopEnable
        {
            get { return _StopEnable; }
            set 
            { 
                _StopEnable = value;
                OnPropertyChanged("StopEnable");
            }
        }

        private string _PollingRange = "0-63";
        public string PollingRange
        {
            get { return _PollingRange; }
            set 
            { 
                _PollingRange = value;                
                // Start is offered only while a range is entered: null or "" disables it, and any
                // other text enables it without the text being checked.
                StartEnable = !string.IsNullOrEmpty(_PollingRange);
                OnPropertyChanged("PollingRange");
            }
        }

        public int DeviceCount
        {
            get { return _DeviceCount; }
            set 
            { 
                _DeviceCount = value;
                OnPropertyChanged("DeviceCount");
            }
        }

        public int MuxCount
        {
            get { return _MuxCount; }
            set 
            { 
                _MuxCount = value;
                OnPropertyChanged("MuxCount");
            }
        }

        private string _PollingRangeforMux = "0-63";
        public string PollingRangeforMux
        {
            get { return _PollingRangeforMux; }
            set 
            { 
                _PollingRangeforMux = value;
                OnPropertyChanged("PollingRangeforMux");
            }
        }

        public List<ListBoxItemData> PollingDevices
        {
            get { return _PollingDevices; }
            set 
            { 
                _PollingDevices = value;
                OnPropertyChanged("PollingDevices");
            }
        }
        public List<ListBoxItemData> PollingList
        {
            get { return _PollingList; }
            set 
            { 
                _PollingList = value;
                OnPropertyChanged("PollingList");
            }
        }
        /// <summary>
        /// Starts as an empty item. ValidateAndPollDevice replaces it with the first address, and
        /// the worker loop moves it to each polled address, which leaves it null when no item
        /// matches.
        /// </summary>
        private ListBoxItemData _SelectedAddress = new ListBoxItemData();
        public ListBoxItemData SelectedAddress
        {
            get 
            {
                lock(_SelectedAddressObject)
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
            get { return _IOPeriPheralNode; }
            set 
            { 
                _IOPeriPheralNode = value;
                OnPropertyChanged("IOPeriPheralNode");
            }
        }
        public int HartMode
        {
            get { return _HartMode; }
            set 
            { 
                _HartMode = value;
                OnPropertyChanged("HartMode");
            }
        }
        
        /// <summary>
        /// The node must be set before GetPollingAddressList reads IsMultidropEnabled, and HartMode
        /// copies the node's Mode, so a null periPheralNode throws here.
        /// </summary>
        public RebuildHartNetworkViewModel(IDPIContainer unityContainer,IEventAggregator eventAggregator,
                                            IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            IOPeriPheralNode = periPheralNode;
            GetPollingAddressList();
            GetPollingDeviceList();
            HartMode = _IOPeriPheralNode.Mode;
        }

        private void GetPollingAddressList()
        {
            // Multidrop skips address 0: with IsMultidropEnabled the list holds 1 to 63 (63
            // items), otherwise 0 to 63 (64 items).
            BuildPollingAddress(IOPeriPheralNode.IsMultidropEnabled ? 1 : 0, 63);
        }

        /// <summary>
        /// Both bounds are inclusive. Each item starts transparent and shows its number as text,
        /// which the worker loop later compares against the current poll address.
        /// </summary>
        private void BuildPollingAddress(int startValue, int endValue)
        {
            PollingAddress = new List<ListBoxItemData>();
            for (int i = startValue; i <= endValue; i++)
            {
                PollingAddress.Add(new ListBoxItemData() { Content = i.ToString(), Background = Brushes.Transparent });
            }
        }

        private void GetPollingDeviceList()
        {
            // The field is assigned directly, so no change notification is raised for
            // PollingDevices; the getter used below returns this same list.
            _PollingDevices = new List<ListBoxItemData>();

            // One legend entry is added per registry key whose ElementDefinition isn't null. Tag
            // holds the definition's Name, which GetPolledDeviceBrush matches against a found
            // device's DeviceModel.
            DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach(K =>
            {
                ElementDefinition ED = DeviceRegistry.Configuration.DeviceInformationDictionary[K];

                if (ED != null)
                {
                    PollingDevices.Add(new ListBoxItemData() { Content = ResourceProvider.GetString(ED.Label), Background = Brushes.Blue, Tag = ED.Name });
                }
            });

            // The Unknown entry is blue like the registry models; NoReply is the one red entry in
            // this list.
            PollingDevices.Add(new ListBoxItemData() { Content = ResourceProvider.GetString("res_Unknown"), Background = Brushes.Blue, Tag = "Unknown" });
            PollingDevices.Add(new ListBoxItemData() { Content = ResourceProvider.GetString("res_NoReply"), Background = Brushes.Red, Tag = "NoReply" });

            // A separate two-entry legend: blue for found and red for not found, matching the
            // default red that GetPolledDeviceBrush returns.
            PollingList = new List<ListBoxItemData>();
            PollingList.Add(new ListBoxItemData() { Content = ResourceProvider.GetString("res_Found"), Background = Brushes.Blue, Tag = "res_Found" });
            PollingList.Add(new ListBoxItemData() { Content = ResourceProvider.GetString("res_NotFound"), Background = Brushes.Red, Tag = "res_NotFound" });
        }

        public override void Save(object parameter)
        {
            // Text input is disabled before the null check, and StopPolling re-enables it when
            // polling ends.
            TextEnable = false;
            if (_IOPeriPheralNode.ConnectionProperties == null)
            {
                return;
            }
            ValidateAndPollDevice();
        }

        private void ValidateAndPollDevice()
        {            
            _StoppedManually = false;
            // Clears the colours from any earlier run and puts the selection on the first address
            // before the new poll starts.
            PollingAddress.ForEach(PA => PA.Background = Brushes.Transparent);
            SelectedAddress = PollingAddress.FirstOrDefault();

            NamedProperties devNamedProperties = _IOPeriPheralNode.ConnectionProperties;
            if (devNamedProperties == null)
            {
                return;
            }

            if (HartMode == (int)Enumerations.HartMode.HAPIModemPlus)
            {
                devNamedProperties["PORT"] = devNamedProperties["PORT"];
            }
            // The range text goes into the connection properties, whose string form Poll receives
            // on the worker.
            devNamedProperties["ADDRESSSET"] = PollingRange;
            PollDevice();
        }

        public void PollDevice()
        {
            // Detaches and disposes any previous worker, so its DoWork handler can't run again
            // alongside the new one.
            StopThreading();

            if (_PollingThread != null && _PollingThread.IsBusy && _IOPeriPheralNode == null)
            {
                return;
            }
            Thread.Sleep(500);

            // Sets StopEnable to true and StartEnable to false in one statement; StopPolling later
            // reverses both, and acts only while StopEnable is true.
            StartEnable = !(StopEnable = true);            

            _PollingThread = new BackgroundWorker();

            _PollingThread.WorkerReportsProgress = true;
            // Cancellation support lets StopThreading call CancelAsync. OnPollingThreadWork does
            // not read CancellationPending, so a poll ends through _StoppedManually and
            // _DeviceFinder.Stop.
            _PollingThread.WorkerSupportsCancellation = true;

            _PollingThread.DoWork += OnPollingThreadWork;
            _PollingThread.RunWorkerCompleted += OnPollingThreadWorkCompleted;

            _PollingThread.RunWorkerAsync();
        }       

        /// <summary>
        /// Sets _StoppedManually before stopping, so the worker loop returns on its next pass and
        /// the completion handler skips the success message. StopPolling then stops the finder and
        /// re-enables Start, and StopThreading drops the worker.
        /// </summary>
        public override void Cancel(object parameter)
        {
            Thread.Sleep(300);
            _StoppedManually = true;
            StopPolling();            
            StopThreading();
            VAMessageBox.Show(ResourceProvider, "res_NetworkRebuildCancelled", "res_DCMlinkHARTNetworkRebuild",
                                MessageIcon.ErrorIcon, true);
        }
        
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
        /// <summary>
        /// Runs on the worker thread. If Poll returns a result whose status isn't good, its
        /// AdditionalInfo is shown when present and the run is marked stopped; otherwise the method
        /// waits in UpdatePollingColor until the finder finishes. Exceptions are logged and not
        /// rethrown, so completion still runs without an error.
        /// </summary>
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (NetworkService == null || _IOPeriPheralNode == null || _IOPeriPheralNode.ConnectionProperties == null)
                {
                    return;
                }
                // Poll receives the connection properties as a string and assigns the finder
                // through the ref argument.
                DiagnosticInfo retValue = NetworkService.Poll(_IOPeriPheralNode.ConnectionProperties.ToString(), ref _DeviceFinder);
                if (retValue != null && !StatusCode.IsGood(retValue.StatusCode))
                {
                    if (!string.IsNullOrEmpty(retValue.AdditionalInfo) && ResourceProvider != null)
                    {
                        VAMessageBox.Show(ResourceProvider, retValue.AdditionalInfo, "res_ApplicationTitle",
                                            MessageIcon.ErrorIcon, true);
                    }
                    _StoppedManually = true;
                    return;
                }
                e.Result = UpdatePollingColor();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException("Exception occurred while polling is in progress/stopped ", ex);
            }
        }
        /// <summary>
        /// For an RS485 multiplexer connection, the finder's first error, if any, is shown and
        /// marks the run stopped. A stopped run only resets the buttons; otherwise the complete
        /// message is shown first and the buttons are reset afterwards.
        /// </summary>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_IOPeriPheralNode != null && _DeviceFinder != null &&
            _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485"))
            {
                DiagnosticInfoCollection errors = _DeviceFinder.GetErrors();
                if (errors != null && errors.Count > 0)
                {
                    _StoppedManually = true;
                    DiagnosticInfo error = errors.FirstOrDefault();
                    VAMessageBox.Show(ResourceProvider, error.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
            }
            if (_StoppedManually)
            {
                StopPolling();
                return;
            }
            VAMessageBox.Show(ResourceProvider, "res_NetworkRebuildComplete", "res_DCMlinkHARTNetworkRebuild",
                                MessageIcon.InformationIcon, true);
            StopPolling();
        }

        /// <summary>
        /// Checks the finder every 30 ms while it reports progress. Each pass returns early when
        /// the address list is gone or the run was stopped. It returns the first finder error after
        /// marking the run stopped; otherwise it copies the current poll address into ProgressValue
        /// and recolours the matching list item. It returns null when the finder ends normally.
        /// </summary>
        private DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo lastError = null;
            while (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                Thread.Sleep(30);
                if (_PollingAddress == null || _StoppedManually)
                {
                    return lastError;
                }
                DiagnosticInfoCollection DICollection = _DeviceFinder.GetErrors();

                if (DICollection != null && DICollection.Count > 0)
                {
                    _StoppedManually = true;
                    return lastError = DICollection.FirstOrDefault();
                }
                ProgressValue = _DeviceFinder.GetCurrentPollAddress();

                // The mux count is requested only for RS485 multiplexer connections, and only
                // until a positive count is stored.
                if (MuxCount <= 0 && _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485"))
                {
                    MuxCount = _DeviceFinder.GetMuxCount();
                }
                // Each branch selects the item whose text equals the current address and sets its
                // brush from GetPolledDeviceBrush. This first branch, used when the range text is
                // exactly "1", writes the brush only when it differs.
                if (_PollingRange == "1" && _ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    Brush pb = GetPolledDeviceBrush(_ProgressValue);
                    {
                        if (_SelectedAddress != null && _SelectedAddress.Background != pb)
                        {
                            SelectedAddress.Background = pb;
                        }
                    }    
                }
                else if(_ProgressValue > 0)
                {
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }
                }
                else
                {
                    // Reached for address 0 or below. With multidrop enabled the list starts at 1,
                    // so address 0 finds no item, SelectedAddress becomes null and nothing is
                    // coloured.
                    SelectedAddress = _PollingAddress.Where(PA => PA.Content == _ProgressValue.ToString()).FirstOrDefault();
                    if (_SelectedAddress != null)
                    {
                        SelectedAddress.Background = GetPolledDeviceBrush(_ProgressValue);
                    }
                }
            }
            return lastError;
        }

        /// <summary>
        /// Returns red unless a found device sits at this address and its DeviceModel equals a
        /// legend Tag, in which case that legend colour is returned. Example: a device at address 5
        /// with model X, plus a registry entry named X, gives blue for address 5. A device whose
        /// model matches no Tag, or an empty address, gives red.
        /// </summary>
        private Brush GetPolledDeviceBrush(long address)
        {
            Brush retValue = Brushes.Red;

            if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
            {
                return retValue;
            }

            DeviceIdentifierList deviceDentifierList = _DeviceFinder.GetDeviceList();

            if (deviceDentifierList != null)
            {
                // The found-device count shown in the view is refreshed on every lookup.
                DeviceCount = deviceDentifierList.Count;
            }
            if (deviceDentifierList == null || deviceDentifierList.Count <= 0)
            {
                return retValue;
            }
            // Entries without a POLLINGADDRESS key are skipped, and the first entry at this
            // address wins.
            DeviceIdentity deviceIdentity = deviceDentifierList.Where(PD => PD != null && PD.ContainsKey("POLLINGADDRESS")
                                            && PD.PollingAddress == address).FirstOrDefault();

            if (deviceIdentity == null)
            {
                return retValue;
            }

            ListBoxItemData deviceData = PollingDevices.Where(PD => PD.Tag.ToString() == deviceIdentity.DeviceModel).FirstOrDefault();
            if (deviceData == null)
            {
                return retValue;
            }

            return retValue = deviceData.Background;
        }
        /// <summary>
        /// Publishes the devices found, together with the node's COM port, as an
        /// OnNavigationTreeRebuildEvent. It then drops the finder, so a second call before another
        /// poll does nothing.
        /// </summary>
        public void RebuildNavigationTree()
        {
            if (_DeviceFinder == null)
            {
                return;
            }
            DeviceIdentifierList devicesFound = _DeviceFinder.GetDeviceList();
            _UpdateControlEvent.Publish(new Events.WidgetInfo()
            {
                EventName = "OnNavigationTreeRebuildEvent",
                ObjectNode = devicesFound,
                ObjectInfo = _IOPeriPheralNode.ComPort
            });
            _DeviceFinder = null;
        }

        /// <summary>
        /// Guarded by StopEnable, so repeated calls (Cancel, then the completion handler) reset the
        /// buttons and stop the finder only once.
        /// </summary>
        private void StopPolling()
        {
            if (StopEnable)
            {
                StartEnable = !(StopEnable = false);
                TextEnable = true;
                if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
                {
                   _DeviceFinder.Stop();
                }
            }
        }

        /// <summary>
        /// True while a finder exists and reports progress. False before any poll, after the poll
        /// ends, or after RebuildNavigationTree.
        /// </summary>
        internal bool CheckProgress()
        {
            if (_DeviceFinder != null && _DeviceFinder.IsInProgress())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only raises Close; polling state is left as it is.
        /// </summary>
        public override void Remove(object parameter)
        {
            if (Close != null)
            {
                Close();
            }
        }

        /// <summary>
        /// Releases the legend list, the Close subscribers, the node and the lock object; the
        /// address list and any finder are not touched here.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_PollingDevices != null)
                {
                    _PollingDevices.Clear();
                    _PollingDevices = null;
                }
                Close = null;
                _IOPeriPheralNode = null;
                _SelectedAddressObject = null;
            }
            base.Dispose(isDisposable);
        }
    }
}
