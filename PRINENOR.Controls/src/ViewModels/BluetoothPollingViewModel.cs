/*
 * Lets the user pick a Bluetooth device, writes the connection settings for that device's family
 * into a peripheral node, then polls the device on a background worker while a modal progress
 * window is open, and colours the device by the model the poll finds. Save picks the connection
 * type from the device name and calls PollDevice. PollDevice starts the worker and blocks on the
 * dialog. OnPollingThreadWork runs the network poll, which fills _DeviceFinder, and then waits in
 * UpdatePollingColor until the finder is done. The completion handler re-enables the buttons and
 * closes the dialog. Cancel stops the finder and the worker, and BlueToothStuff removes a pairing
 * through the native Windows Bluetooth API.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Core;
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
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class BluetoothPollingViewModel : BaseViewModel
    {
        #region Properties(Set Get)
        /// <summary>
        /// Raised only through RefreshView, which Cancel calls after stopping the poll.
        /// </summary>
        public event BaseViewModel.OnRefreshDelegate Refresh;
        private string _LastBitIPAddress = string.Empty;
        private bool _Result = true;
        private long _ProgressValue = 1;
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
        private bool _TextEnable = true;
        /// <summary>
        /// Dispose clears this list and sets it to null, so readers must allow for null afterwards.
        /// </summary>
        public List<System.Windows.Controls.ListBoxItem> PollingAddress
        {
            get { return _PollingAddress; }
            set
            {
                _PollingAddress = value;
                this.OnPropertyChanged("PollingAddress");
            }
        }
        public bool StopEnable
        {
            get { return _StopEnable; }
            set
            {
                _StopEnable = value; this.OnPropertyChanged("StopEnable");
            }
        }
        public bool TextEnable
        {
            get { return _TextEnable; }
            set
            {
                _TextEnable = value; this.OnPropertyChanged("TextEnable");
            }
        }
        private bool _StartEnable = true;
        public bool StartEnable
        {
            get { return _StartEnable; }
            set
            {
                _StartEnable = value; this.OnPropertyChanged("StartEnable");
            }
        }
        public bool ConnectBtnEnable
        {
            get { return _ConnectBtnEnable; }
            set { _ConnectBtnEnable = value; this.OnPropertyChanged("ConnectBtnEnable"); }
        }
        private string _PollingRange = string.Empty;
        /// <summary>
        /// Setting this also sets StartEnable and ConnectBtnEnable. For example, "" disables both
        /// buttons and any non-empty text enables both.
        /// </summary>
        public string PollingRange
        {
            get { return _PollingRange; }
            set
            {
                _PollingRange = value;
                StartEnable = ConnectBtnEnable = !string.IsNullOrEmpty(_PollingRange);
                this.OnPropertyChanged("PollingRange");
            }
        }
        /// <summary>
        /// The legend of known models plus the "Unknown" and "NoReply" entries.
        /// GetPolledDeviceBrush matches each item's Tag against a model name found by the poll.
        /// </summary>
        public List<ListBoxItemData> PollingDevices
        {
            get { return _PollingDevices; }
            set
            {
                _PollingDevices = value;
                this.OnPropertyChanged("PollingDevices");
            }
        }
        public System.Windows.Controls.ListBoxItem SelectedAddress
        {
            get { return _SelectedAddress; }
            set { _SelectedAddress = value; this.OnPropertyChanged("SelectedAddress"); }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; this.OnPropertyChanged("Name"); }
        }
        public string LocalAddress
        {
            get { return _LocalAddress; }
            set { _LocalAddress = value; this.OnPropertyChanged("LocalAddress"); }
        }
        /// <summary>
        /// The node whose ConnectionProperties Save and the worker fill in. Those methods write
        /// through the backing field, so they raise no change notification.
        /// </summary>
        public IOPeriPheralNode IOPeriPheralNode
        {
            get { return _IOPeriPheralNode; }
            set { _IOPeriPheralNode = value; this.OnPropertyChanged("IOPeriPheralNode"); }
        }
        private string _PollingNote = string.Empty;
        public string PollingNote
        {
            get { return _PollingNote; }
            set
            {
                _PollingNote = value;
                this.OnPropertyChanged("PollingNote");
            }
        }
        /// <summary>
        /// UpdatePollingColor resets this to false each time a poll reaches its wait loop.
        /// </summary>
        public bool ConfigureOverBluetooth { get; set; }
        #endregion
        #region Public Methods
        public BluetoothPollingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, IOPeriPheralNode periPheralNode)
        : base(unityContainer, eventAggregator, resourceProvider)
        {
            IOPeriPheralNode = periPheralNode;
            // The setting is turned into text and then parsed, so only text that Convert.ToBoolean
            // accepts, such as "True" or "False", keeps construction from throwing.
            this.SupportOnlyVADevices = Convert.ToBoolean(GlobalSetting.GetSetting("ShowOnlyVendorSupportedDevices").ToString());
            _NetworkService = UnityContainer.Resolve<INetworkService>();
            // The legend is built once here, so models added to the registry later do not appear
            // in it.
            GetPollingDeviceList();
        }
        private void GetPollingDeviceList()
        {
            try
            {
                // Writes to the field and not the property, so no PollingDevices change
                // notification is raised while the list is built.
                _PollingDevices = new List<ListBoxItemData>();
                System.Windows.Media.BrushConverter converter = new System.Windows.Media.BrushConverter();
                // Items follow the registry's key order, and only the nine listed model names are
                // kept. The two fixed entries are added after the loop, so they always come last.
                DPI.Common.DeviceRegistry.Configuration.DeviceInformationDictionary.Keys.ToList().ForEach(K =>
                {
                    ElementDefinition element = DPI.Common.DeviceRegistry.Configuration.DeviceInformationDictionary[K];

                    if (null != element) 
                    {
                        if (element.Name == "Model500" || element.Name == "TEC2Legacy" || element.Name == "TEC2" || element.Name == "RTS" || element.Name == "XTE3000" ||
                                                          element.Name == "ICON3000" || element.Name == "ICON2000" || element.Name == "EFS" || element.Name == "F01")
                        {
                            System.Windows.Media.Brush color = System.Windows.Media.Brushes.Pink;
                            // A model with no BackColor in the registry shows as Pink. Otherwise
                            // the text is parsed by BrushConverter, for example "#FF00FF" or a
                            // named colour.
                            if (!string.IsNullOrEmpty(element.BackColor))
                            {
                                color = converter.ConvertFrom(element.BackColor) as System.Windows.Media.Brush;
                            }
                            _PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString(element.Label), Background = color, Tag = element.Name });
                        }               
                    }
                });
                _PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString("res_Unknown"), Background = System.Windows.Media.Brushes.Gray, Tag = "Unknown" });
                _PollingDevices.Add(new ListBoxItemData { Content = ResourceProvider.GetString("res_NoReply"), Background = System.Windows.Media.Brushes.Red, Tag = "NoReply" });

            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }
        /// <summary>
        /// Chains three lookups: finder device list, then the entry whose PollingAddress equals the
        /// given address, then the legend item whose Tag equals that entry's DeviceModel. Any
        /// missing link returns Red. For example, address 5 reporting "RTS" returns the RTS legend
        /// colour.
        /// </summary>
        private System.Windows.Media.Brush GetPolledDeviceBrush(long address)
        {
            System.Windows.Media.Brush brush = System.Windows.Media.Brushes.Red;
            ListBoxItemData boxItem = null;
            try
            {
                if (_DeviceFinder == null || PollingDevices == null || PollingDevices.Count <= 0)
                    return brush;

                DeviceIdentifierList list = _DeviceFinder.GetDeviceList();
                if (list == null || list.Count <= 0)
                    return brush;

                DeviceIdentity identity = list.Where(PD => PD.PollingAddress == address).FirstOrDefault();
                if (identity == null)
                    return brush;

                boxItem = PollingDevices.Where(PD => PD.Tag.ToString() == identity.DeviceModel).FirstOrDefault();
                if (boxItem == null)
                    return brush;

            }
            catch (Exception e)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + e.Message, e);
            }
            return brush = boxItem.Background;
        }
        /// <summary>
        /// Only a BluetoothDevice argument does anything. The text input is disabled before the
        /// node checks, so it stays disabled even when those checks return early.
        /// </summary>
        public override void Save(object parameter)
        {
            if (!(parameter is BluetoothDevice)) return;
            TextEnable = false;

            if (_IOPeriPheralNode == null) return;
            if (_IOPeriPheralNode.ConnectionProperties == null) return;

            // Clears the colour of the device polled before, so only the newly chosen device
            // carries a result colour.
            if (_BluetoothDevice != null)
            {
                _BluetoothDevice.DeviceColor = System.Windows.Media.Brushes.Transparent;
            }
            _BluetoothDevice = parameter as BluetoothDevice;

            // The name tests are ordinal and case-sensitive. "BETTIS-XTE 01" matches this branch,
            // while "bettis-xte 01" falls through to the Modbus default.
            if ((_BluetoothDevice.DeviceName.Contains("BETTIS") && _BluetoothDevice.DeviceName.Contains("-XTE")) || (_BluetoothDevice.DeviceName.Contains("BETTIS") && _BluetoothDevice.DeviceName.Contains("-ICON")))
            {
                _IOPeriPheralNode.ConnectionProperties["OVER_BLUETOOTH"] = "XTERS232Bluetooth";
                _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.xters232.serial.bluetooth";
                _IOPeriPheralNode.ConnectionProperties["BLUETOOTH_TYPE"] = Convert.ToString(_BluetoothDevice.BluetoothType);
                _IOPeriPheralNode.ConnectionProperties["XTERS232_USERID"] = _BluetoothDevice.XTERS232UserId;
                _IOPeriPheralNode.ConnectionProperties["OPERATOR_ID"] = _BluetoothDevice.OperatorName;

                _IOPeriPheralNode.Mode = 12;
            }
            else if ((_BluetoothDevice.DeviceName.Contains("BIFFI") && (_BluetoothDevice.DeviceName.Contains("-ICON") || _BluetoothDevice.DeviceName.Contains("-EFS") || _BluetoothDevice.DeviceName.Contains("-F01"))) || (_BluetoothDevice.DeviceName.Contains("BIFFI") && _BluetoothDevice.DeviceName.Contains("-XTE")))
            {
                _IOPeriPheralNode.ConnectionProperties["OVER_BLUETOOTH"] = "XTERS232Bluetooth";
                _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.xters232.serial.bluetooth";
                _IOPeriPheralNode.ConnectionProperties["BLUETOOTH_TYPE"] = Convert.ToString(_BluetoothDevice.BluetoothType);
                _IOPeriPheralNode.ConnectionProperties["XTERS232_USERID"] = _BluetoothDevice.XTERS232UserId;
                _IOPeriPheralNode.ConnectionProperties["OPERATOR_ID"] = _BluetoothDevice.OperatorName;

                _IOPeriPheralNode.Mode = 12;
            }
            else if (_BluetoothDevice.DeviceName.StartsWith("Emerson") && _BluetoothDevice.DeviceName.EndsWith(" 005"))
            {
                _IOPeriPheralNode.ConnectionProperties["OVER_BLUETOOTH"] = "RTSACPOverBluetooth";
                _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.rtsacp.serial.bluetooth";
                _IOPeriPheralNode.ConnectionProperties["BLUETOOTH_TYPE"] = Convert.ToString(_BluetoothDevice.BluetoothType);
                _IOPeriPheralNode.ConnectionProperties["USER_LEVEL"] = _BluetoothDevice.RTSACPUserLevel;
                _IOPeriPheralNode.ConnectionProperties["USER_PASSWORD"] = _BluetoothDevice.RTSACPUserPassword;
                _IOPeriPheralNode.Mode = 13;
                // Only the user level is logged; the password stored just above is not.
                DPI.Log.Info(MethodBase.GetCurrentMethod().DeclaringType.Name + ". Your preferred user level is: '" + _BluetoothDevice.RTSACPUserLevel + "'");
            }
            else
            {
                _IOPeriPheralNode.ConnectionProperties["OVER_BLUETOOTH"] = "ModbusBluetooth";
                _IOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] = "dpi.modbus.serial.bluetooth";
                _IOPeriPheralNode.ConnectionProperties["BLUETOOTH_TYPE"] = Convert.ToString(_BluetoothDevice.BluetoothType);
                _IOPeriPheralNode.Mode = 10;
            }
            // Runs even when the node's ConnectionProperties were filled on an earlier call. Each
            // call rebuilds the worker.
            PollDevice();
        }
        public void PollDevice()
        {
            // Returns early only when all three conditions hold. In every other case a new worker
            // replaces the field.
            if (_PollingThread != null && _PollingThread.IsBusy && _IOPeriPheralNode == null)
                return;
            // The inner assignment runs first: StopEnable becomes true, and then Start and Connect
            // both become false.
            StartEnable = ConnectBtnEnable = !(StopEnable = true);
            _PollingThread = new BackgroundWorker();
            this._PollingThread.WorkerReportsProgress = true;
            this._PollingThread.WorkerSupportsCancellation = true;
            this._PollingThread.DoWork += new DoWorkEventHandler(this.OnPollingThreadWork);
            this._PollingThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.OnPollingThreadWorkCompleted);
            this._ProgressConnectWindow = new VAProgressWindow(UnityContainer);
            this._ProgressConnectWindow.Information = ResourceProvider.GetString("res_TryingToConnectActuator");
            // Attaching before RunWorkerAsync lets the window follow the worker from its first
            // event.
            this._ProgressConnectWindow.AttachWorker(this._PollingThread);
            this._PollingThread.RunWorkerAsync();
            // ShowDialog blocks this call until OnPollingThreadWorkCompleted closes the window, so
            // Save does not return while a poll is running.
            this._ProgressConnectWindow.ShowDialog();
        }
        private void OnPollingThreadWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Waits one second before the first access to the node.
                Thread.Sleep(1000);

                // Returning here leaves e.Result null, so the completion handler shows no message.
                if (_NetworkService == null || IOPeriPheralNode == null || IOPeriPheralNode.ConnectionProperties == null || _BluetoothDevice == null) return;

                // The destination addresses are written at work time from the device chosen in
                // Save, so they match that device even after several Saves.
                _IOPeriPheralNode.ConnectionProperties["BT_DEST_DEVICE_ADDRESS"] = _BluetoothDevice.ControllerAddress;
                _IOPeriPheralNode.ConnectionProperties["BT_DEST_DEVICE_NAME"] = _BluetoothDevice.DeviceName;
                _IOPeriPheralNode.ConnectionProperties["BT_ACTUATOR_ADDRESS"] = _BluetoothDevice.ActuatorAddress;


                // The whole property set goes as one string. Poll hands back the finder through
                // ref, which UpdatePollingColor and GetPolledDeviceBrush later read.
                DPI.Common.DiagnosticInfo error = _NetworkService.Poll(_IOPeriPheralNode.ConnectionProperties.ToString(),
                                                                            ref this._DeviceFinder);
                // A null result counts as success. Only a non-good status with text shows a
                // message, and it is shown from the worker thread.
                if (error != null && !StatusCode.IsGood(error.StatusCode))
                {
                    if (!string.IsNullOrEmpty(error.AdditionalInfo) && ResourceProvider != null)
                    {
                        VAMessageBox.Show(ResourceProvider, error.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                    return;
                }
                if (this._DeviceFinder == null)
                    return;

                // Stored as the worker's result so the completion handler can show the first
                // finder error.
                e.Result = UpdatePollingColor();
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while polling is in progress/stopped", exception);
            }
        }
        /// <summary>
        /// Polls the finder every second until it stops. It returns the first finder error, and the
        /// device is coloured Red in that case; otherwise it colours the device by the single model
        /// found and returns null.
        /// </summary>
        private DiagnosticInfo UpdatePollingColor()
        {
            DiagnosticInfo diagnostic = null;
            try
            {
                ConfigureOverBluetooth = false;
                DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Started");
                while (true)
                {
                    // Errors are checked before the sleep, so an error already present ends the
                    // wait at once with no one-second delay.
                    DiagnosticInfoCollection errors = _DeviceFinder.GetErrors();
                    if (errors != null && errors.Count > 0)
                    {
                        _BluetoothDevice.DeviceColor = System.Windows.Media.Brushes.Red;
                        return diagnostic = errors.FirstOrDefault();
                    }
                    Thread.Sleep(1000);
                    // Stopping the finder from Cancel makes IsInProgress false, and that is what
                    // ends this loop.
                    if (_DeviceFinder == null || !this._DeviceFinder.IsInProgress())
                        break;
                }
                string DeviceName = string.Empty;
                DeviceIdentifierList deviceList = _DeviceFinder.GetDeviceList();
                // A model is taken only when exactly one device answered. Zero or several devices
                // leave the name empty, which ends in the Red branch.
                if (deviceList != null && deviceList.Count == 1)
                {
                    DeviceName = deviceList[0].DeviceModel;
                }
                // These colours are fixed here and are not read from the registry BackColor that
                // GetPollingDeviceList uses. Model500 and TEC2Legacy share HotPink, and both ICON
                // models share Cyan.
                if (DeviceName == "TEC2")
                {
                    System.Windows.Media.Brush brushT2 = System.Windows.Media.Brushes.Olive;
                    _BluetoothDevice.DeviceColor = brushT2;
                }
                else if (DeviceName == "Model500")
                {
                    System.Windows.Media.Brush brushM500 = System.Windows.Media.Brushes.HotPink;
                    _BluetoothDevice.DeviceColor = brushM500;
                }
                else if (DeviceName == "TEC2Legacy")
                {
                    System.Windows.Media.Brush brushM500 = System.Windows.Media.Brushes.HotPink;
                    _BluetoothDevice.DeviceColor = brushM500;
                }
                else if (DeviceName == "RTS")
                {
                    System.Windows.Media.Brush brushRTS = System.Windows.Media.Brushes.Orange;
                    _BluetoothDevice.DeviceColor = brushRTS;
                }
                else if (DeviceName == "XTE3000")
                {
                    System.Windows.Media.Brush brushXTE = System.Windows.Media.Brushes.YellowGreen;
                    _BluetoothDevice.DeviceColor = brushXTE;
                }
                else if (DeviceName == "ICON3000")
                {
                    System.Windows.Media.Brush brushIcon = System.Windows.Media.Brushes.Cyan;
                    _BluetoothDevice.DeviceColor = brushIcon;
                }
                else if (DeviceName == "ICON2000")
                {
                    System.Windows.Media.Brush brushIcon = System.Windows.Media.Brushes.Cyan;
                    _BluetoothDevice.DeviceColor = brushIcon;
                }
                else if (DeviceName == "EFS")
                {
                    System.Windows.Media.Brush brushEFS11 = System.Windows.Media.Brushes.MediumPurple;
                    _BluetoothDevice.DeviceColor = brushEFS11;
                }
                else if (DeviceName == "F01")
                {
                    System.Windows.Media.Brush brushF011 = System.Windows.Media.Brushes.SteelBlue;
                    _BluetoothDevice.DeviceColor = brushF011;
                }
                else
                {
                    _BluetoothDevice.DeviceColor = System.Windows.Media.Brushes.Red;
                }
                DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Finished");
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
            return diagnostic;
        }
        /// <summary>
        /// BackgroundWorker raises this on the thread where RunWorkerAsync was called, here the UI
        /// thread that ran PollDevice.
        /// </summary>
        private void OnPollingThreadWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // OnPollingThreadWork catches its own exceptions, so Error is set only by an
                // exception thrown past that catch.
                if (e.Error != null)
                {
                    DPI.Log.Fatal(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, e.Error.Message);
                }
                // Restores the idle state. Stop is disabled and Start and Connect are enabled
                // whatever PollingRange holds.
                StartEnable = ConnectBtnEnable = !(StopEnable = false);
                // The result is the first finder error returned by UpdatePollingColor. It is null
                // on success and on every early return.
                if (e.Result is DPI.Common.DiagnosticInfo)
                {
                    var result = e.Result as DPI.Common.DiagnosticInfo;
                    if (result != null && !string.IsNullOrEmpty(result.AdditionalInfo))
                    {
                        VAMessageBox.Show(ResourceProvider, result.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    }
                }
                // Closing the window lets the ShowDialog call in PollDevice return.
                if (_ProgressConnectWindow != null)
                {
                    _ProgressConnectWindow.CloseWindow();
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }
        /// <summary>
        /// Text input is re-enabled unless the node's Mode is 2. The finder is stopped before the
        /// worker, because the work loop ends only when the finder is no longer in progress.
        /// </summary>
        public override void Cancel(object parameter)
        {
            if (_IOPeriPheralNode != null)
            {
                if (_IOPeriPheralNode.Mode != 2)
                {
                    TextEnable = true;
                }
            }
            StopPolling();
            StopThreading();
            RefreshView();
        }
        /// <summary>
        /// CancelAsync only sets CancellationPending, which the work method never reads. The
        /// RunWorkerCompleted handler stays attached, so a running poll still closes its dialog
        /// when it ends.
        /// </summary>
        private void StopThreading()
        {
            if (this._PollingThread != null)
            {
                if (this._PollingThread.IsBusy)
                {
                    this._PollingThread.CancelAsync();
                }
                this._PollingThread.DoWork -= new DoWorkEventHandler(this.OnPollingThreadWork);
                this._PollingThread.Dispose();
                // Set to null so the next PollDevice builds a new worker.
                this._PollingThread = null;
            }
        }
        private void StopPolling()
        {
            if (this._DeviceFinder != null)
            {
                if (this._DeviceFinder.IsInProgress())
                {
                    this._DeviceFinder.Stop();
                }
            }
        }
        /// <summary>
        /// Hands the found devices and the node's COM port to listeners on the update event. The
        /// finder is then cleared, so GetPolledDeviceBrush returns Red and StopPolling does nothing
        /// until the next poll. Needs a non-null node.
        /// </summary>
        public void RebuildNavigationTree()
        {
            if (_DeviceFinder == null) return;
            DeviceIdentifierList deviceList = _DeviceFinder.GetDeviceList();
            string strComPort = _IOPeriPheralNode.ComPort;
            this._UpdateControlEvent.Publish(new WidgetInfo
            {
                EventName = "OnNavigationTreeRebuildEvent",
                ObjectNode = deviceList,
                ObjectInfo = strComPort
            });
            _DeviceFinder = null;
        }
        public void RefreshView()
        {
            if (Refresh != null)
            {
                Refresh();
            }
        }
        /// <summary>
        /// True only when the native call returns 0. A non-zero code or an exception gives false,
        /// and the exception is logged.
        /// </summary>
        public bool UnPairBluetoothDevice(ulong bluetoothDeviceAddress)
        {
            try
            {
                uint ret = BlueToothStuff.Unpair(bluetoothDeviceAddress);
                if (ret == 0)
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while Unpair Bluetooth device: ", exception);
            }
            return false;

        }
        #endregion
        /// <summary>
        /// Detaches the completion handler and disposes the progress window before the base class
        /// disposes.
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
                if (_ProgressConnectWindow != null)
                {
                    _ProgressConnectWindow.Dispose();
                    _ProgressConnectWindow = null;
                }

                Refresh = null;
                _DeviceFinder = null;
                _SelectedAddress = null;
                _NetworkService = null;
                _IOPeriPheralNode = null;
            }
            base.Dispose(isDisposable);
        }
        #region Private Members
        /// <summary>
        /// Set by INetworkService.Poll through ref. It is read on both the worker thread and the UI
        /// thread.
        /// </summary>
        private DPI.Network.IDeviceFinder _DeviceFinder;
        private INetworkService _NetworkService;
        /// <summary>
        /// Replaced on each PollDevice and set to null by StopThreading and Dispose.
        /// </summary>
        public BackgroundWorker _PollingThread;
        /// <summary>
        /// The device most recently passed to Save. The worker reads its addresses and sets its
        /// colour.
        /// </summary>
        private BluetoothDevice _BluetoothDevice;
        private VAProgressWindow _ProgressConnectWindow;
        private List<System.Windows.Controls.ListBoxItem> _PollingAddress;
        private bool _StopEnable = false;
        private bool _ConnectBtnEnable;
        private List<ListBoxItemData> _PollingDevices;
        private string _Name;
        private string _LocalAddress;
        private System.Windows.Controls.ListBoxItem _SelectedAddress = new ListBoxItem();
        private IOPeriPheralNode _IOPeriPheralNode;
        #endregion
    }
    #region Code Behind For RTSACP SWC
    /// <summary>
    /// One Bluetooth device entry. Only DeviceColor, IsSelected, DeviceAddress and BluetoothType
    /// raise change notifications, so the other properties should be set before the entry is bound.
    /// </summary>
    public class BluetoothDevice : BaseViewModel
    {
        #region Public Properties
        /// <summary>
        /// Starts as Transparent, the same "no result" colour Save restores on the previously
        /// polled device.
        /// </summary>
        private System.Windows.Media.Brush _DeviceColor = System.Windows.Media.Brushes.Transparent;
        public System.Windows.Media.Brush DeviceColor
        {
            get { return _DeviceColor; }
            set { _DeviceColor = value; OnPropertyChanged("DeviceColor"); }
        }
        public System.Windows.Media.ImageSource DeviceImage { get; set; }
        public string DeviceName { get; set; }
        public string ConnectionType { get; set; }
        public string DeviceType { get; set; }
        public string ControllerAddress { get; set; }
        public string ActuatorAddress { get; set; }
        public string XTERS232UserId { get; set; }
        public string OperatorName { get; set; }
        public string RTSACPUserLevel { get; set; }
        public string RTSACPUserPassword { get; set; }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        private ulong _deviceAddress;
        public ulong DeviceAddress
        {
            get { return _deviceAddress; }
            set
            {
                _deviceAddress = value;
                OnPropertyChanged("DeviceAddress");
            }
        }
        private DPI.Common.BluetoothType _bluetoothType;
        public DPI.Common.BluetoothType BluetoothType
        {
            get { return _bluetoothType; }
            set
            {
                _bluetoothType = value;
                OnPropertyChanged("BluetoothType");
            }
        }
        #endregion
    }

    #endregion
    /// <summary>
    /// Wraps the native Windows call that removes a paired Bluetooth device.
    /// </summary>
    class BlueToothStuff
    {
        /// <summary>
        /// BluetoothRemoveDevice takes a pointer to the device address, so the declaration uses
        /// IntPtr and not a value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BluetoothAPIs.dll", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        private static extern uint BluetoothRemoveDevice(IntPtr pAddress);

        public static uint Unpair(ulong Address)
        {
            // The ulong is boxed and pinned so the garbage collector cannot move it while native
            // code reads its eight bytes. The handle is freed right after the call.
            GCHandle pinnedAddress = GCHandle.Alloc(Address, GCHandleType.Pinned);
            uint ret = BluetoothRemoveDevice(pinnedAddress.AddrOfPinnedObject());
            pinnedAddress.Free();
            return ret; // 0 = no errors
        }
    }
}
