/*
 * Backs a dialog for adding a Modbus connection or editing one that already exists in the loaded
 * preferences. The constructor gets the Preference from the network service's preference-setting
 * model and fills the mode, baud-rate, parity, stop-bit and COM-port lists with defaults. For an
 * existing node, Initialize must be called next so that the stored values replace those defaults.
 * Save checks the delay and the fields each mode requires, then builds a new ModbusSetting or
 * edits the stored one in place. It hands the setting to SaveModbusCommunicationSetting and, when
 * the status is good, publishes a tree-refresh event and raises Close. Dispose releases the
 * selections and lists and empties the collections of the Preference object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Practices.Composite.Events;
using DPI.Common;
using DPI.Core;
using DPI.Data;
using DPI.Localization;
using DPI.UI;
using DPI.Util;
using DPI.Windows;

namespace PRINENOR.Controls.ViewModels
{
    public class ModbusSettingViewModel : BaseViewModel
    {
        #region Delegates / Events

        /// <summary>
        /// Raised by CloseView, both after a successful Save and on Cancel. Dispose sets it to
        /// null, so no handler outlives the view model.
        /// </summary>
        public event OnClosedDelegate Close;

        #endregion

        #region Fields

        /// <summary>
        /// Chooses between create and update in Save. When false, LoadModes sets IsEnable to false,
        /// so the mode of an existing setting stays fixed while it is edited.
        /// </summary>
        private bool _IsNew;
        /// <summary>
        /// The node being edited. Its ID picks the stored setting, and Save reads its Mode,
        /// address, port and COM port to build the key it saves under. Dispose disposes it.
        /// </summary>
        private INode _SelectedNode;
        /// <summary>
        /// Stays null when no network service or preference model is available. The constructor
        /// then returns before any option list is loaded.
        /// </summary>
        protected Preference _Preference;
        private IPreferenceSettingModel _PreferenceSettingModel;
        /// <summary>
        /// The default is kept as text because it is bound to an input. It lies inside the 100 to
        /// 5000 range that IsValid accepts.
        /// </summary>
        private string _Delay = "1000";
        private ModbusMode _SelectedMode;
        private ObservableCollectionEx<ModbusMode> _Modes;
        private BaudRate _SelectedBaudRate;
        private ObservableCollectionEx<BaudRate> _BaudRates;
        private Parity _SelectedParity;
        private ObservableCollectionEx<Parity> _Parities;
        private string _SelectedStopBit;
        private ObservableCollectionEx<string> _StopBits;
        private string _IpAddress;
        private string _IPPort;
        /// <summary>
        /// Bound enable flag. LoadModes clears it for an existing setting.
        /// </summary>
        private bool _IsEnable = true;
        /// <summary>
        /// Cleared when the Slave mode is selected; see SelectedMode.
        /// </summary>
        private bool _EnableRDM = true;
        private bool _IsEncrypted;

        #endregion

        #region Properties

        public string Delay
        {
            get { return _Delay; }
            set
            {
                _Delay = value;
                OnPropertyChanged("Delay");
            }
        }

        public ModbusMode SelectedMode
        {
            get { return _SelectedMode; }
            set
            {
                _SelectedMode = value;
                // Selecting the Slave mode turns EnableRDM off. Any other mode, or null, turns it
                // back on. The flag is updated before the SelectedMode change is announced.
                if (_SelectedMode != null && _SelectedMode.ID == (int)CommunicationEnums.ModbusModes.Slave) EnableRDM = false;
                else EnableRDM = true;
                OnPropertyChanged("SelectedMode");
            }
        }

        public ObservableCollectionEx<ModbusMode> ModbusModes
        {
            get { return _Modes; }
            set
            {
                // The setter edits the incoming collection, taking out an entry named "Bluetooth"
                // so that mode is never offered. If several entries have that name, only the last
                // one found is removed. The value must not be null, because foreach walks it.
                ModbusMode deleteMode = null;
                foreach (ModbusMode mode in value)
                    if (mode.Name.Equals("Bluetooth"))
                        deleteMode = mode;
                if (deleteMode != null)
                    value.Remove(deleteMode);
                _Modes = value;
                OnPropertyChanged("ModbusModes");
            }
        }

        public BaudRate SelectedBaudRate
        {
            get { return _SelectedBaudRate; }
            set
            {
                _SelectedBaudRate = value;
                OnPropertyChanged("SelectedBaudRate");
            }
        }

        public ObservableCollectionEx<BaudRate> BaudRates
        {
            get { return _BaudRates; }
            set
            {
                _BaudRates = value;
                OnPropertyChanged("BaudRates");
            }
        }

        public Parity SelectedParity
        {
            get { return _SelectedParity; }
            set
            {
                _SelectedParity = value;
                OnPropertyChanged("SelectedParity");
            }
        }

        public ObservableCollectionEx<Parity> Parities
        {
            get { return _Parities; }
            set
            {
                _Parities = value;
                OnPropertyChanged("Parities");
            }
        }

        public string SelectedStopBit
        {
            get { return _SelectedStopBit; }
            set
            {
                _SelectedStopBit = value;
                OnPropertyChanged("SelectedStopBit");
            }
        }

        public ObservableCollectionEx<string> StopBits
        {
            get { return _StopBits; }
            set
            {
                _StopBits = value;
                OnPropertyChanged("StopBits");
            }
        }

        public string IpAddress
        {
            get { return _IpAddress; }
            set
            {
                _IpAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        public string IPPort
        {
            get { return _IPPort; }

            set
            {
                // A value containing a space is dropped and the previous port is kept. The change
                // notification is still raised, so the bound field falls back to the stored value.
                // The value must not be null.
                if (!value.Contains(" "))
                    _IPPort = value;
                OnPropertyChanged("IPPort");
            }
        }


        public bool IsEnable
        {
            get { return _IsEnable; }
            set
            {
                _IsEnable = value;
                OnPropertyChanged("IsEnable");
            }
        }

        public bool EnableRDM
        {
            get { return _EnableRDM; }
            set
            {
                _EnableRDM = value;
                OnPropertyChanged("EnableRDM");
            }
        }
        public bool IsEncrypted
        {
            get { return _IsEncrypted; }
            set
            {
                _IsEncrypted = value;
                OnPropertyChanged("IsEncrypted");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// isNew and selectedNode are stored before anything is loaded, because LoadModes and Save
        /// read them.
        /// </summary>
        public ModbusSettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider, bool isNew, INode selectedNode)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            _IsNew = isNew;
            _SelectedNode = selectedNode;

            if (NetworkService != null)
            {
                _PreferenceSettingModel = NetworkService.PreferenceSettingModel;

                if (_PreferenceSettingModel != null)
                {
                    _Preference = _PreferenceSettingModel.GetPreferenceSetting();
                }
            }
            if (_Preference == null)
                return;

            // Loads defaults: the id 0 arguments select the first mode, the 9600 baud rate, the
            // first parity and stop bit "1". For an existing node, Initialize later reloads these
            // lists with the stored values.
            LoadComPorts(string.Empty, "Modbus");
            LoadModes(0);
            LoadBaudRates(0);
            LoadParities(0);
            LoadStopBits(string.Empty);
        }

        #endregion

        #region Methods

        #region Private Methods

        /// <summary>
        /// Rebuilds ComPorts from the serial port names the system reports. An empty comPort means
        /// a new connection: ports already used by saved Modbus settings are removed and the first
        /// free port is selected. For example, with COM1 and COM3 present and COM1 in use, COM3 is
        /// selected. A named port is selected when it is present; otherwise SelectedCom becomes
        /// null. Exceptions are logged, not rethrown.
        /// </summary>
        private void LoadComPorts(string comPort)
        {
            try
            {
                ComPorts = new System.Collections.ObjectModel.ObservableCollection<string>(System.IO.Ports.SerialPort.GetPortNames());
                if (string.IsNullOrEmpty(comPort))
                {
                    if (_Preference.CommunicationSetting.ModbusSettings != null)
                    {
                        // ToList iterates a snapshot of the saved settings. Settings with no COM
                        // port, such as TCP ones, are skipped.
                        _Preference.CommunicationSetting.ModbusSettings.ToList().ForEach(M => {
                            if (M.ComPort != null)
                                ComPorts.Remove(M.ComPort);
                        });
                    }
                    if (ComPorts != null && ComPorts.Count > 0)
                    {
                        SelectedCom = ComPorts.FirstOrDefault();
                    }
                }
                else if (ComPorts != null && !string.IsNullOrEmpty(comPort))
                {
                    SelectedCom = ComPorts.Where(CP => CP == comPort).FirstOrDefault();
                }
                else
                {
                    SelectedCom = ComPorts.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reloads the mode list through the ModbusModes setter, which drops Bluetooth. Setting
        /// SelectedMode here also updates EnableRDM.
        /// </summary>
        private void LoadModes(int modeID)
        {
            if (!_IsNew)
                IsEnable = false;

            ModbusModes = ModbusMode.ModbusModes(ResourceProvider);
            // A positive modeID selects the mode with that ID, or null if none matches. Zero or a
            // negative value selects the first mode.
            if (ModbusModes != null && modeID > 0)
            {
                SelectedMode = ModbusModes.Where(M => M.ID == modeID).FirstOrDefault();
            }
            else
            {
                SelectedMode = ModbusModes.FirstOrDefault();
            }
        }

        private void LoadBaudRates(int baudRateID)
        {
            // Without a positive ID, the selection falls back to the 9600 entry rather than the
            // first in the list.
            BaudRates = DPI.Data.BaudRate.BaudRates();
            if (BaudRates != null && baudRateID > 0)
            {
                SelectedBaudRate = BaudRates.Where(BR => BR.ID == baudRateID).FirstOrDefault();
            }
            else
            {
                SelectedBaudRate = BaudRates.Where(BR => BR.ID == (int)CommunicationEnums.BaudRates.type9600).FirstOrDefault();
            }

        }

        private void LoadParities(int parityID)
        {
            // Same rule as the modes: a positive ID selects that entry, anything else selects the
            // first.
            Parities = DPI.Data.Parity.Parities(ResourceProvider);

            if (Parities != null && parityID > 0)
            {
                SelectedParity = Parities.Where(P => P.ID == parityID).FirstOrDefault();
            }
            else
            {
                SelectedParity = Parities.FirstOrDefault();
            }
        }

        /// <summary>
        /// The stop-bit choices are always "1" and "2". Text matching neither, such as "1.5",
        /// leaves SelectedStopBit null; null or empty text selects "1".
        /// </summary>
        private void LoadStopBits(string stopBits)
        {
            ObservableCollectionEx<string> stopBitList = new ObservableCollectionEx<string>();
            stopBitList.Add("1");
            stopBitList.Add("2");
            StopBits = stopBitList;

            if (stopBits != null && !string.IsNullOrEmpty(stopBits))
            {
                SelectedStopBit = StopBits.Where(CP => CP == stopBits).FirstOrDefault();
            }
            else
            {
                SelectedStopBit = StopBits.FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs the steps in order: delay range, mode-specific mandatory fields, build or update
        /// the setting, persist, then update the in-memory list and the tree. Any failed check
        /// shows a message and returns before anything is written.
        /// </summary>
        public override void Save(object parameter)
        {
            if (!ValidateSettings())
                return;
            try
            {
                // TCP mode needs a usable address and a positive port. A port that is not a number
                // makes Convert.ToInt32 throw, and the catch below logs it without showing a
                // message.
                if ((SelectedMode.Name == "ModbusTCP") && !CheckTCPMandatory())
                {
                    VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
                // The serial modes need a selected COM port and a delay made only of digits.
                if ((SelectedMode.Name == "ModbusMaster") || (SelectedMode.Name == "RDMSlave"))
                {
                    if (!CheckMasterMandatory())
                    {
                        VAMessageBox.Show(ResourceProvider, "res_MandatoryFields", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        return;
                    }
                }
                ModbusSetting modbusSetting = null;
                DiagnosticInfo result = null;
                // A new setting gets a fresh GUID. An edit changes the stored object in place and
                // returns that same object.
                modbusSetting = _IsNew ? CreateNewModbusSetting() : UpdateModbusSetting(_SelectedNode.ID);

                if (PreferenceSettingModel != null)
                {
                    string comport = string.Empty;
                    if (_SelectedNode.Mode == 3)
                    {
                        comport = _SelectedNode.IPAddress + _SelectedNode.IPPort;
                    }
                    else
                    {
                        comport = _SelectedNode.ComPort;
                    }

                    result = PreferenceSettingModel.SaveModbusCommunicationSetting(modbusSetting, comport);
                }

                // A null result, when no preference model is available, also takes the else
                // branch.
                if (result != null && StatusCode.IsGood(result.StatusCode))
                {
                    if (_IsNew)
                    {
                        // Only a new setting is added to the in-memory list. An edited one is
                        // already in it, changed in place by UpdateModbusSetting.
                        Preference.CommunicationSetting.ModbusSettings.Add(modbusSetting);
                        // The refresh event carries the setting and a New or Edit state, so the
                        // tree can add a node or update the existing one.
                        if (_UpdateControlEvent != null) _UpdateControlEvent.Publish(new Events.WidgetInfo { EventName = Events.EventEnums.OnRefreshTreeEvent.ToString(), ObjectInfo = "Comport", ObjectNode = modbusSetting, WidgetName = DPI.Data.State.New.ToString() });
                    }
                    else
                    {
                        if (_UpdateControlEvent != null) _UpdateControlEvent.Publish(new Events.WidgetInfo { EventName = Events.EventEnums.OnRefreshTreeEvent.ToString(), ObjectInfo = _SelectedNode.DisplayString, ObjectNode = modbusSetting, WidgetName = DPI.Data.State.Edit.ToString() });
                    }
                    // The flag is set and the audit entry written only after a good status. The
                    // view is closed last.
                    IsSaved = true;
                    AuditLogEntry("Changed Preferences", EventCategories.Administration, string.Empty, string.Empty);
                    CloseView();
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, result.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                    return;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Shows an information box and returns false when the delay is outside the accepted range.
        /// </summary>
        public bool ValidateSettings()
        {
            bool result = true;

            if (!IsValid(Delay))
            {
                VAMessageBox.Show(ResourceProvider, "res_TimeoutDelayRangeNotValid", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Accepts whole numbers from 100 to 5000 inclusive. For example, "99" and "abc" fail while
        /// "100" and "5000" pass. int.TryParse with default styles also accepts surrounding spaces,
        /// so " 200 " passes.
        /// </summary>
        public static bool IsValid(string str)
        {
            int val;
            var isInt = int.TryParse(str, out val);
            return isInt && val >= 100 && val <= 5000;
        }

        private bool CheckTCPMandatory()
        {
            // Rejects an empty address or port, a port of 0 or less, runs of dots, and a leading
            // or trailing dot. For example, "192.168..1" and ".10.0.0.1" fail here.
            if (string.IsNullOrEmpty(IpAddress) || string.IsNullOrEmpty(IPPort) || (Convert.ToInt32(IPPort) <= 0)
                || IpAddress.Contains("...") || IpAddress.Contains("..") || IpAddress.StartsWith(".") || IpAddress.EndsWith("."))
            {
                return false;
            }
            string[] values = IpAddress.Split('.');
            if ((values == null && values.Count() <= 0) || (Convert.ToInt32(values[0]) <= 0))
            {
                return false;
            }
            return true;
        }

        private bool CheckMasterMandatory()
        {
            // Trims the bound Delay in place, so the saved setting has no surrounding spaces even
            // though IsValid accepted them.
            Delay = Delay.Trim();
            if (SelectedCom == null || string.IsNullOrEmpty(Delay) || !ValidateIntegerType(Delay))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The pattern allows only the digits 0 to 9. An empty string matches, which is why
        /// CheckMasterMandatory tests for empty first.
        /// </summary>
        private bool ValidateIntegerType(string text)
        {
            Regex regex = new Regex("^[0-9]*$");
            if (regex.IsMatch(text))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Closes without saving; changes made so far exist only in the bound properties.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        private void CloseView()
        {
            if (Close != null)
                Close();
        }
        #endregion

        #region Setting Methods

        /// <summary>
        /// Finds the stored setting with the node's ID and writes the current inputs into it.
        /// Master and Slave entries get baud rate, parity, stop bit, delay and encryption. TCP
        /// entries get address, port and delay. Mode and COM port are never changed, and other
        /// modes are left as they are. The setting is returned even if the loop throws; the
        /// exception is only logged.
        /// </summary>
        private ModbusSetting UpdateModbusSetting(string id)
        {
            ModbusSetting existingModbusSetting = GetModbusSetting(_SelectedNode.ID);
            try
            {
                if (existingModbusSetting != null)
                {
                    Preference.CommunicationSetting.ModbusSettings.ToList().ForEach(M => {
                        if ((M.ID == existingModbusSetting.ID && M.Mode.Equals(DPI.Data.CommunicationEnums.ModbusModes.Master.GetHashCode())) || (M.ID == existingModbusSetting.ID && M.Mode.Equals(DPI.Data.CommunicationEnums.ModbusModes.Slave.GetHashCode())))
                        {
                            // Baud rate and parity are stored as the text of their IDs, the form
                            // Initialize reads back with Convert.ToInt16.
                            M.BaudRate = SelectedBaudRate.ID.ToString();
                            M.Parity = SelectedParity.ID.ToString();
                            M.StopBit = SelectedStopBit;
                            M.Delay = Delay;
                            M.IsEncrypted = IsEncrypted;
                        }
                        else if ((M.ID == existingModbusSetting.ID))
                        {
                            if (M.Mode.Equals(DPI.Data.CommunicationEnums.ModbusModes.TCP.GetHashCode()))
                            {
                                M.IPAddress = IpAddress;
                                M.IPPort = IPPort;
                                M.Delay = Delay;
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return existingModbusSetting;
        }

        /// <summary>
        /// The modes named ModbusMaster, RDMSlave and Bluetooth get a serial setting; every other
        /// mode gets a TCP setting.
        /// </summary>
        private ModbusSetting CreateNewModbusSetting()
        {
            if ((SelectedMode.Name == "ModbusMaster") || (SelectedMode.Name == "RDMSlave") || (SelectedMode.Name == "Bluetooth"))
            {
                return CreateModbusRTUSetting();
            }
            else
            {
                return CreateModbusTCPSetting();
            }
        }

        /// <summary>
        /// Builds a serial setting from the current selections, with a new GUID as its ID and
        /// State.New. The baud-rate and parity selections must not be null, because their IDs are
        /// read.
        /// </summary>
        private ModbusSetting CreateModbusRTUSetting()
        {
            ModbusSetting modbus = new ModbusSetting();
            modbus.ID = Guid.NewGuid().ToString();
            modbus.Mode = SelectedMode.ID;
            modbus.ComPort = SelectedCom;
            modbus.BaudRate = SelectedBaudRate.ID.ToString();
            modbus.Parity = SelectedParity.ID.ToString();
            modbus.StopBit = SelectedStopBit;
            modbus.Delay = Delay;
            modbus.IsEncrypted = IsEncrypted;
            modbus.State = DPI.Data.State.New;
            return modbus;
        }

        /// <summary>
        /// A TCP setting carries only address, port and delay besides mode, ID and state. It has no
        /// COM port, baud rate, parity or encryption.
        /// </summary>
        public ModbusSetting CreateModbusTCPSetting()
        {
            ModbusSetting modbus = new ModbusSetting();
            modbus.ID = Guid.NewGuid().ToString();
            modbus.Mode = SelectedMode.ID;
            modbus.IPAddress = IpAddress;
            modbus.IPPort = IPPort;
            modbus.Delay = Delay;
            modbus.State = DPI.Data.State.New;
            return modbus;
        }

        /// <summary>
        /// Must run after the constructor, because it reads SelectedMode.Name. Nodes in Master or
        /// Slave mode, or a current Bluetooth selection, load the serial fields; everything else
        /// loads the TCP fields. A node with an empty ID loads nothing, and the defaults stay.
        /// </summary>
        internal void Initialize(INode selectedNode)
        {
            if ((selectedNode.Mode == (int)DPI.Data.CommunicationEnums.ModbusModes.Master) || (selectedNode.Mode == (int)DPI.Data.CommunicationEnums.ModbusModes.Slave) || ((this.SelectedMode.Name == "Bluetooth")))
            {
                if (!string.IsNullOrEmpty(selectedNode.ID))
                {
                    InitializeRTUModbusSetting(selectedNode.ID);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(selectedNode.ID))
                {
                    InitializeTCPModbusSetting(selectedNode.ID);
                }
            }
        }

        /// <summary>
        /// LoadModes runs first so that IsEnable and EnableRDM match the stored mode before the
        /// other fields load. The stored strings are IDs turned back into numbers; for example, a
        /// stored BaudRate of "3" selects the baud rate with ID 3.
        /// </summary>
        private void InitializeRTUModbusSetting(string id)
        {
            ModbusSetting modbus = GetModbusSetting(id);
            if (modbus == null)
                return;
            LoadModes(Convert.ToInt16(modbus.Mode));
            LoadComPorts(modbus.ComPort, "Modbus");
            // With a non-empty name, the one-argument overload keeps every port and selects the
            // stored one, or null if that port is no longer present.
            LoadComPorts(modbus.ComPort);
            LoadBaudRates(Convert.ToInt16(modbus.BaudRate));
            LoadParities(Convert.ToInt16(modbus.Parity));
            LoadStopBits(modbus.StopBit);
            Delay = modbus.Delay;
            IsEncrypted = modbus.IsEncrypted;
        }

        /// <summary>
        /// TCP edits restore only mode, address, port and delay. The serial lists keep their
        /// constructor defaults.
        /// </summary>
        private void InitializeTCPModbusSetting(string id)
        {
            ModbusSetting modbus = GetModbusSetting(id);
            if (modbus == null)
                return;
            LoadModes(Convert.ToInt16(modbus.Mode));
            IpAddress = modbus.IPAddress;
            IPPort = modbus.IPPort;
            Delay = modbus.Delay;
        }

        /// <summary>
        /// Returns the stored setting with the given ID and marks it State.Edit as a side effect,
        /// which is the state the update path saves. An empty ID or a missing settings collection
        /// returns null. When no entry matches, the State assignment throws, the catch logs it, and
        /// null is returned.
        /// </summary>
        private ModbusSetting GetModbusSetting(string id)
        {
            ModbusSetting modbus = null;
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    if (Preference == null || Preference.CommunicationSetting == null || Preference.CommunicationSetting.ModbusSettings == null)
                        return null;
                    modbus = Preference.CommunicationSetting.ModbusSettings.Where(M => M.ID == id).FirstOrDefault();
                    modbus.State = DPI.Data.State.Edit;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return modbus;
        }

        #region Dispose

        /// <summary>
        /// Disposes the node passed in at construction and the selected items, empties the option
        /// lists, and strips the Preference object. Close and the model reference are cleared last,
        /// before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_SelectedNode != null)
                {
                    _SelectedNode.Dispose();
                    _SelectedNode = null;
                }
                if (_SelectedMode != null)
                {
                    _SelectedMode.Dispose();
                    _SelectedMode = null;
                }
                if (_SelectedBaudRate != null)
                {
                    _SelectedBaudRate.Dispose();
                    _SelectedBaudRate = null;
                }
                if (_SelectedParity != null)
                {
                    _SelectedParity.Dispose();
                    _SelectedParity = null;
                }
                if (_Modes != null)
                {
                    _Modes.Clear();
                    _Modes = null;
                }
                if (_BaudRates != null)
                {
                    _BaudRates.Clear();
                    _BaudRates = null;
                }
                if (_Parities != null)
                {
                    _Parities.Clear();
                    _Parities = null;
                }
                if (_StopBits != null)
                {
                    _StopBits.Clear();
                    _StopBits = null;
                }
                if (_Preference != null)
                {
                    ClerePreferenceValue(Preference);
                    _Preference = null;
                }
                
                Close = null;
                _PreferenceSettingModel = null;
            }
            base.Dispose(isDisposable);
        }

        /// <summary>
        /// Empties and nulls each device-setting collection of the communication settings, then
        /// nulls the language, report, scheduler, audit-log, e-mail and general sections of the
        /// same Preference object.
        /// </summary>
        private void ClerePreferenceValue()
        {
            if (Preference.CommunicationSetting != null)
            {
                if (Preference.CommunicationSetting.HartModemSettings != null)
                {
                    Preference.CommunicationSetting.HartModemSettings.Clear();
                    Preference.CommunicationSetting.HartModemSettings = null;
                }
                if (Preference.CommunicationSetting.HartMuxSettings != null)
                {
                    Preference.CommunicationSetting.HartMuxSettings.Clear();
                    Preference.CommunicationSetting.HartMuxSettings = null;
                }
                if (Preference.CommunicationSetting.ModbusSettings != null)
                {
                    Preference.CommunicationSetting.ModbusSettings.Clear();
                    Preference.CommunicationSetting.ModbusSettings = null;
                }
                if (Preference.CommunicationSetting.XTERS232Settings != null)
                {
                    Preference.CommunicationSetting.XTERS232Settings.Clear();
                    Preference.CommunicationSetting.XTERS232Settings = null;
                }
                if (Preference.CommunicationSetting.FieldBusNIcardSettings != null)
                {
                    Preference.CommunicationSetting.FieldBusNIcardSettings.Clear();
                    Preference.CommunicationSetting.FieldBusNIcardSettings = null;
                }
                if (Preference.CommunicationSetting.EmersonFieldbusInterfacesettings != null)
                {
                    Preference.CommunicationSetting.EmersonFieldbusInterfacesettings.Clear();
                    Preference.CommunicationSetting.EmersonFieldbusInterfacesettings = null;
                }
                if (Preference.CommunicationSetting.BluetoothSettings != null)
                {
                    Preference.CommunicationSetting.BluetoothSettings.Clear();
                    Preference.CommunicationSetting.BluetoothSettings = null;
                }
            }
            Preference.LanguageSetting = null;
            Preference.ReportSetting = null;
            Preference.SchedulerSetting = null;
            Preference.AuditLogSetting = null;
            Preference.EMailSetting = null;
            Preference.GeneralSetting = null;
        }

        #endregion
        #endregion

        #endregion
    }
}
