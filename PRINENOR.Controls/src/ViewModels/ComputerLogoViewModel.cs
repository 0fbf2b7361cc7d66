/*
 * Builds the label and value rows shown for a computer node: how many connection ports of each
 * kind are set up and how many devices of each kind sit beneath them. LoadComputerNodeInformation
 * zeroes the counters it fills and walks each ProtocolNode child of the selected node with the
 * recursive UpdateCOM. UpdateCOM counts peripheral nodes by mode and passes each DeviceNode to
 * UpdateCOMPort, which counts it by protocol and connection type; the counters then become
 * LogoViewData rows. Which rows appear depends on the application-type flags. The language handler
 * is subscribed in the constructor and removed in Dispose, and it relabels the existing rows
 * without recounting.
 */
using DPI.Data;
using DPI.Common;
using DPI.Core;
using DPI.Localization;
using DPI.SnapOn;
using DPI.UI;
using DPI.Util;
using DPI.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.IO.Ports;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// ComputerLogoViewModel.
    /// </summary>
    public class ComputerLogoViewModel : DPIBase
    {
        /// <summary>
        /// Limits the RS-485 multiplexer count in UpdateCOMPort. It is set to 0 before each
        /// protocol node is walked and raised to 1 by the first device with that connection type,
        /// so one protocol node adds at most one multiplexer through device connection types.
        /// </summary>
        private int _ConnectionTypeCount;
        /// <summary>
        /// Rows shown by the view. They are created in the constructor, refilled by
        /// LoadComputerNodeInformation, relabelled by OnLanguageChanged and set to null in Dispose.
        /// </summary>
        private List<LogoViewData> _LogoViewDataCollection;
        private List<string> _PortName;
        private DataTemplate _NodeInformationTemplate;
        private int _SerialPortInstalled;
        private int _SerialPortConfiguration;
        /// <summary>
        /// UpdateCOM increments these port counters from peripheral node modes, and UpdateCOMPort
        /// increments the Total counters below from device nodes. Both write straight to the
        /// fields, so the property setters and their change notifications are not used during a
        /// load.
        /// </summary>
        private int _ModbusRTUModems;
        private int _RDMSlaveModems;
        private int _BluetoothPorts;
        private int _HARTModems;
        private int _HARTMultiplexers;
        private int _XTERS232Modems;
        private int _RTSACPModems;
        private int _FFModems;
        private int _ModbusTCPPorts;
        private int _TotalModbusDevices;
        private int _TotalModbusRTUDevices;
        private int _TotalRTSACPDevices;
        private int _TotalXTERS232Devices;
        private int _TotalRDMSlaves;
        private int _TotalBluetoothDevices;
        private int _TotalModbusTCPDevices;
        private int _TotalFFDevices;
        private int _TotalHARTDevices;
        private int _TotalFieldbusDevices;
        private string _ApplicationName = string.Empty;
        private string _Manufacturer = string.Empty;

        /// <summary>
        /// Gets or sets the LogoViewDataCollection
        /// </summary>
        public List<LogoViewData> LogoViewDataCollection
        {
            get { return _LogoViewDataCollection; }
            // Assigning a whole new list raises a change notification. Adding to the existing
            // list, as LoadComputerNodeInformation does, raises none, because List<T> has no
            // collection-change events.
            set
            {
                _LogoViewDataCollection = value;
                OnPropertyChanged("LogoViewDataCollection");
            }
        }

        /// <summary>
        /// Gets or sets the ApplicationName
        /// </summary>
        public string ApplicationName
        {
            get { return _ApplicationName; }
            set
            {
                _ApplicationName = value;
                OnPropertyChanged("ApplicationName");
            }
        }

        /// <summary>
        /// Gets or sets the Manufacturer
        /// </summary>
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set
            {
                _Manufacturer = value;
                OnPropertyChanged("Manufacturer");
            }
        }

        /// <summary>
        /// Gets or sets the CommPort name list
        /// </summary>
        public List<string> PortName
        {
            get { return _PortName; }
            // Unlike the other setters, this one raises no property change, so a binding will not
            // see a new list assigned here.
            set { _PortName = value; }
        }

        /// <summary>
        /// LoadComputerNodeInformation sets this from the application resources under the key
        /// ComputerNodeTemplate, and Dispose clears it.
        /// </summary>
        public DataTemplate NodeInformationTemplate
        {
            get { return _NodeInformationTemplate; }
            set
            {
                _NodeInformationTemplate = value;
                OnPropertyChanged("NodeInformationTemplate");
            }
        }

        /// <summary>
        /// The string passed to OnPropertyChanged matches this property's name exactly, and
        /// bindings rely on that match, so a rename must change both.
        /// </summary>
        public int SeriaPortInstalled
        {
            get { return _SerialPortInstalled; }
            set
            {
                _SerialPortInstalled = value;
                OnPropertyChanged("SeriaPortInstalled");
            }
        }

        public int SerialPortConfiguration
        {
            get { return _SerialPortConfiguration; }
            set
            {
                _SerialPortConfiguration = value;
                OnPropertyChanged("SerialPortConfiguration");
            }
        }

        public int ModbusRTUModems
        {
            get { return _ModbusRTUModems; }
            set
            {
                _ModbusRTUModems = value;
                OnPropertyChanged("ModbusRTUModems");
            }
        }

        public int RDMSlaveModems
        {
            get { return _RDMSlaveModems; }
            set
            {
                _RDMSlaveModems = value;
                OnPropertyChanged("RDMSlaveModems");
            }
        }

        public int BluetoothPorts
        {
            get { return _BluetoothPorts; }
            set
            {
                _BluetoothPorts = value;
                OnPropertyChanged("BluetoothPorts");
            }
        }

        public int HARTModems
        {
            get { return _HARTModems; }
            set
            {
                _HARTModems = value;
                OnPropertyChanged("HARTModems");
            }
        }

        public int HARTMultiplexers
        {
            get { return _HARTMultiplexers; }
            set
            {
                _HARTMultiplexers = value;
                OnPropertyChanged("HARTMultiplexers");
            }
        }
        public int XTERS232Modems
        {
            get { return _XTERS232Modems; }
            set
            {
                _XTERS232Modems = value;
                OnPropertyChanged("XTERS232Modems");
            }
        }
        public int RTSACPModems
        {
            get { return _RTSACPModems; }
            set
            {
                _RTSACPModems = value;
                OnPropertyChanged("RTSACPModems");
            }
        }
        public int FFModems
        {
            get { return _FFModems; }
            set
            {
                _FFModems = value;
                OnPropertyChanged("FFModems");
            }
        }

        public int ModbusTCPPorts
        {
            get { return _ModbusTCPPorts; }
            set
            {
                _ModbusTCPPorts = value;
                OnPropertyChanged("ModbusTCPPorts");
            }
        }

        /// <summary>
        /// Adds up the RTU, TCP and RTU-slave connection types, so after a load it equals
        /// TotalModbusRTUDevices plus TotalModbusTCPDevices plus TotalRDMSlaves.
        /// </summary>
        public int TotalModbusDevices
        {
            get { return _TotalModbusDevices; }
            set
            {
                _TotalModbusDevices = value;
                OnPropertyChanged("TotalModbusDevices");
            }
        }

        public int TotalModbusRTUDevices
        {
            get { return _TotalModbusRTUDevices; }
            set
            {
                _TotalModbusRTUDevices = value;
                OnPropertyChanged("TotalModbusRTUDevices");
            }
        }

        public int TotalRTSACPDevices
        {
            get { return _TotalRTSACPDevices; }
            set
            {
                _TotalRTSACPDevices = value;
                OnPropertyChanged("TotalRTSACPDevices");
            }
        }

        public int TotalXTERS232Devices
        {
            get { return _TotalXTERS232Devices; }
            set
            {
                _TotalXTERS232Devices = value;
                OnPropertyChanged("TotalXTERS232Devices");
            }
        }

        public int TotalRDMSlaves
        {
            get { return _TotalRDMSlaves; }
            set
            {
                _TotalRDMSlaves = value;
                OnPropertyChanged("TotalRDMSlaves");
            }
        }

        public int TotalBluetoothDevices
        {
            get { return _TotalBluetoothDevices; }
            set
            {
                _TotalBluetoothDevices = value;
                OnPropertyChanged("TotalBluetoothDevices");
            }
        }
        public int TotalModbusTCPDevices
        {
            get { return _TotalModbusTCPDevices; }
            set
            {
                _TotalModbusTCPDevices = value;
                OnPropertyChanged("TotalModbusTCPDevices");
            }
        }

        public int TotalFFDevices
        {
            get { return _TotalFFDevices; }
            set
            {
                _TotalFFDevices = value;
                OnPropertyChanged("TotalFFDevices");
            }
        }

        public int TotalHARTDevices
        {
            get { return _TotalHARTDevices; }
            set
            {
                _TotalHARTDevices = value;
                OnPropertyChanged("TotalHARTDevices");
            }
        }

        public int TotalFieldbusDevices
        {
            get { return _TotalFieldbusDevices; }
            set
            {
                _TotalFieldbusDevices = value;
                OnPropertyChanged("TotalFieldbusDevices");
            }
        }

        /// <summary>
        /// ComputerLogoViewModel constructor.
        /// </summary>
        /// <param name="unityContainer">DPI Container.</param>
        /// <param name="resourceProvider">Resource Provider.</param>
        /// <param name="selectedNode">Node accosiated with this view</param>
        public ComputerLogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode) : base(unityContainer, resourceProvider)
        {
            // The list must exist before LoadComputerNodeInformation runs, because that method
            // clears it first and would throw on null.
            _LogoViewDataCollection = new List<LogoViewData>();
            // Subscribed here and removed in Dispose. Until then the resource provider keeps this
            // view model reachable through the handler.
            ResourceProvider.LanguageChanged += OnLanguageChanged;
            LoadComputerNodeInformation(selectedNode);
        }

        #region Private Methods

        /// <summary>
        /// Method to load and initialize all port information.
        /// </summary>
        /// <param name="selectedNode"></param>
        public void LoadComputerNodeInformation(INode selectedNode)
        {
            // Zeroing first lets the method be called again: a second call recounts from scratch
            // instead of adding to the previous totals.
            _HARTModems = 0;
            _HARTMultiplexers = 0;
            _RTSACPModems = 0;
            _FFModems = 0;
            _XTERS232Modems = 0;
            _BluetoothPorts = 0;
            _ModbusTCPPorts = 0;
            _RDMSlaveModems = 0;
            _ModbusRTUModems = 0;
            _TotalHARTDevices = 0;
            _TotalModbusDevices = 0;
            _TotalFFDevices = 0;
            _TotalXTERS232Devices = 0;
            _TotalRTSACPDevices = 0;
            _TotalBluetoothDevices = 0;
            _TotalModbusTCPDevices = 0;
            _TotalRDMSlaves = 0;
            _TotalModbusRTUDevices = 0;
            // Drops the rows from a previous load so the list is not duplicated.
            _LogoViewDataCollection.Clear();
            // When neither ISSNAPON nor ISDTM is set, the selected node is replaced by the INode
            // registered in the container, if there is one. This happens when the node has no
            // children or its first child is already a device or peripheral; the loop below then
            // walks that node's children. Only the first child is inspected.
            if (!CurrentApplicationType.ISSNAPON && !CurrentApplicationType.ISDTM)
            {
                if (selectedNode.Childrens.Count == 0 || selectedNode.Childrens[0] is DeviceNode || selectedNode.Childrens[0] is IOPeriPheralNode)
                {
                    INode node = UnityContainer.Resolve<INode>();
                    if (node != null)
                    {
                        selectedNode = node;
                    }
                }
            }
            // Only direct ProtocolNode children are walked here, and other child types are
            // skipped. The multiplexer guard is reset for each protocol node, so two protocol
            // nodes that each hold RS-485 multiplexer devices add one multiplexer each.
            foreach (INode protocoleNode in selectedNode.Childrens)
            {
                if (protocoleNode is ProtocolNode)
                {
                    _ConnectionTypeCount = 0;
                    UpdateCOM(protocoleNode);
                }
            }
            // FindResource throws if the key is missing from the application resources. The
            // as-cast gives null if the resource is not a DataTemplate.
            NodeInformationTemplate = Application.Current.FindResource("ComputerNodeTemplate") as DataTemplate;
            string applicationName = string.Empty;
            // The application-name row's data is a resource key chosen by application type, and
            // ISSNAPON takes precedence over ISDTM.
            if (CurrentApplicationType.ISSNAPON)
            {
                applicationName = "res_DCMlinkSnapOnVersion";
            }
            else if (CurrentApplicationType.ISDTM)
            {
                applicationName = "res_DCMlinkDTMVersion";
            }
            else
            {
                applicationName = "res_DCMlinkSoloVersion";
            }
            // The first two rows pass resource keys as their data together with true. The count
            // rows below pass numbers already converted to text.
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ApplicationName", applicationName, true));
            LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Manufacturer", "res_Velledex", true));
            // The full port and device table is built only when ISSNAPON is false. Otherwise the
            // counts above are still computed, but only a single version row is added below.
            if (!CurrentApplicationType.ISSNAPON)
            {
                // Counts the serial port names the operating system reports, whatever the
                // configuration says. For example, COM1 and COM3 present gives "2".
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_SerialPortsInstalled", SerialPort.GetPortNames().Count().ToString()));
                // Counts the ComPort entries found in the saved preferences (see GetComPorts), so
                // this figure can differ from the installed count above.
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_SerialPortsConfigured", (GetComPorts()).Count.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusRTUModems", _ModbusRTUModems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_RDMSlaveModems", _RDMSlaveModems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ModbusTCPPorts", _ModbusTCPPorts.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_BluetoothPorts", _BluetoothPorts.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_HARTModems", _HARTModems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_HARTMultiplexers", _HARTMultiplexers.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_XTERS232Modems", _XTERS232Modems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_RTSACPModems", _RTSACPModems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_FieldbusModems", _FFModems.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusDevices", _TotalModbusDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusRTUDevices", _TotalModbusRTUDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalRDMSlaves", _TotalRDMSlaves.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusTCPDevices", _TotalModbusTCPDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalBluetoothDevices", _TotalBluetoothDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalHARTDevices", _TotalHARTDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalXTERS232Devices", _TotalXTERS232Devices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalRTSACPDevices", _TotalRTSACPDevices.ToString()));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalFFDevices", _TotalFFDevices.ToString()));
            }
            else
            {
                // If the container yields no topology object, no version row is added and only the
                // two name rows remain.
                AMSNetworkTopology aMSNetworkTopology = UnityContainer.Resolve<AMSNetworkTopology>();
                if (aMSNetworkTopology != null)
                {
                    // Formats the text as the localized name, a space, then MaxVersion.MinVersion.
                    // For example, MaxVersion 14 and MinVersion 1 give "<name> 14.1".
                    string aMSVersion = string.Format("{0} {1}.{2}", ResourceProvider.GetString("res_AMSIntelligentDeviceManager"), aMSNetworkTopology.MaxVersion, aMSNetworkTopology.MinVersion);
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_SNAPONFor", aMSVersion));
                }
            }
        }

        /// <summary>
        /// Method to get port count.
        /// </summary>
        /// <param name="protocolNode">COMPort Node</param>
        private void UpdateCOM(INode protocolNode)
        {
            // Each call handles one node of a recursive walk, and a null node ends that branch.
            if (protocolNode != null)
            {
                // A peripheral node is counted once by its Mode, each mode falls into at most one
                // counter, and modes not listed add nothing. For example, Modem or EnhancedModem
                // adds one HART modem, and any of the three Bluetooth modes adds one Bluetooth
                // port.
                if (protocolNode is IOPeriPheralNode)
                {
                    if (protocolNode.Mode == (int)ConnectionMode.Multiplexer)
                    {
                        _HARTMultiplexers += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.Modem || protocolNode.Mode == (int)ConnectionMode.EnhancedModem)
                    {
                        _HARTModems += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.ModbusBluetooth || protocolNode.Mode == (int)ConnectionMode.XTERS232Bluetooth || protocolNode.Mode == (int)ConnectionMode.RTSACPBluetooth)
                    {
                        _BluetoothPorts += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.ModbusModem)
                    {
                        _ModbusRTUModems += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.RDMModem)
                    {
                        _RDMSlaveModems += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.ModbusEthernet)
                    {
                        _ModbusTCPPorts += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.XTERS232Modem)
                    {
                        _XTERS232Modems += 1;
                    }
                    else if (protocolNode.Mode == (int)ConnectionMode.RTSACPModem)
                    {
                        _RTSACPModems += 1;
                    }
                }
                // Device nodes end the walk and are counted by UpdateCOMPort; any other node,
                // including a peripheral just counted, has its children walked. For example, a
                // Multiplexer-mode peripheral with three HART devices beneath it yields one
                // multiplexer and three HART devices.
                if (protocolNode is DeviceNode)
                {
                    UpdateCOMPort(protocolNode);
                }
                else
                {
                    // Nested protocol and peripheral nodes are walked with the same rules, so the
                    // counts cover the whole subtree.
                    foreach (INode disvoceNode in protocolNode.Childrens)
                    {
                        UpdateCOM(disvoceNode);
                    }
                }
            }
        }

        /// <summary>
        /// Method to get PortCount.
        /// </summary>
        /// <param name="node">COMPort Node</param>
        private void UpdateCOMPort(INode node)
        {
            // Nodes that are not DeviceNode instances are ignored.
            DeviceNode deviceNode = node as DeviceNode;
            if (deviceNode != null)
            {
                // The null-or-empty check comes before the instance Equals call, which would throw
                // on null. This test sits outside the chain below, so one device can add a
                // multiplexer and also be counted by protocol.
                if (!string.IsNullOrEmpty(deviceNode.DeviceInfo.ConnectionType) && deviceNode.DeviceInfo.ConnectionType.Equals("dpi.multiplexer.rs485") && _ConnectionTypeCount == 0)
                {
                    _ConnectionTypeCount += 1;
                    _HARTMultiplexers += 1;
                }
                // Each device lands in at most one category of this chain, and the order decides
                // which one. ProtocolType HART is tested first, so a HART device counts as HART
                // whatever its connection type, and Fieldbus is reached only after every
                // connection-type test fails. The static string.Equals compares ordinally and
                // returns false, not an exception, for a null connection type.
                if (deviceNode.DeviceInfo.ProtocolType == "HART")
                {
                    _TotalHARTDevices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.modbus.serial.rtu"))
                {
                    _TotalModbusRTUDevices += 1;
                    _TotalModbusDevices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.modbus.serial.tcp"))
                {
                    _TotalModbusTCPDevices += 1;
                    _TotalModbusDevices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.modbus.serial.rtuSlave"))
                {
                    _TotalRDMSlaves += 1;
                    _TotalModbusDevices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.xters232.serial.rs232"))
                {
                    _TotalXTERS232Devices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.rtsacp.serial.rtsacp"))
                {
                    _TotalRTSACPDevices += 1;
                }
                else if (string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.xters232.serial.bluetooth") ||
                         string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.modbus.serial.bluetooth") ||
                         string.Equals(deviceNode.DeviceInfo.ConnectionType, "dpi.rtsacp.serial.bluetooth")
                         )
                {
                    _TotalBluetoothDevices += 1;
                }
                else if (deviceNode.DeviceInfo.ProtocolType == "Fieldbus")
                {
                    _TotalFFDevices += 1;
                }
            }
        }

        /// <summary>
        /// Gets the comm port name list
        /// </summary>
        /// <returns>Observable Collection of Port Name List.</returns>
        private ObservableCollectionEx<string> GetComPorts()
        {
            ObservableCollectionEx<string> ports = new ObservableCollectionEx<string>();
            // Reads the preference object from the global settings. If the preferences or their
            // communication settings are missing, the method returns an empty list and the
            // configured count shows 0.
            Preference preferenceData = GlobalSetting.GetSetting("PreferenceSetting") as Preference;
            if (preferenceData == null || preferenceData.CommunicationSetting == null)
            {
                return ports;
            }
            // Each of the five setting lists is optional, and entries with a null ComPort are
            // skipped. No duplicate check is made here, so Modbus entries on COM3 and COM4 plus a
            // HART modem entry on COM3 lead to three Add calls.
            if (preferenceData.CommunicationSetting.ModbusSettings != null)
            {
                preferenceData.CommunicationSetting.ModbusSettings.ToList().ForEach(M =>
                {
                    if (M.ComPort != null)
                    {
                        ports.Add(M.ComPort);
                    }
                });
            }
            if (preferenceData.CommunicationSetting.RTSACPSettings != null)
            {
                preferenceData.CommunicationSetting.RTSACPSettings.ToList().ForEach(M =>
                {
                    if (M.ComPort != null)
                    {
                        ports.Add(M.ComPort);
                    }
                });
            }
            if (preferenceData.CommunicationSetting.XTERS232Settings != null)
            {
                preferenceData.CommunicationSetting.XTERS232Settings.ToList().ForEach(M =>
                {
                    if (M.ComPort != null)
                    {
                        ports.Add(M.ComPort);
                    }
                });
            }
            if (preferenceData.CommunicationSetting.HartMuxSettings != null)
            {
                preferenceData.CommunicationSetting.HartMuxSettings.ToList().ForEach(M =>
                {
                    if (M.ComPort != null)
                    {
                        ports.Add(M.ComPort);
                    }
                });
            }
            if (preferenceData.CommunicationSetting.HartModemSettings != null)
            {
                preferenceData.CommunicationSetting.HartModemSettings.ToList().ForEach(M =>
                {
                    if (M.ComPort != null)
                    {
                        ports.Add(M.ComPort);
                    }
                });
            }
            return ports;
        }

        /// <summary>
        /// Before switching to new language, update the the string content for current language.
        /// </summary>
        /// <param name="culture">CurrentCulture</param>
        private void OnLanguageChanged(string culture)
        {
            // Refreshes the existing rows in place instead of rebuilding them, and the counts are
            // not recomputed. Each label is re-read from its LabelID, and the data is re-read only
            // for rows with a non-empty DataID. The culture argument is not read, because each
            // row's own ResourceProvider supplies the strings.
            _LogoViewDataCollection.ForEach(LVD =>
            {
                LVD.Label = LVD.ResourceProvider.GetString(LVD.LabelID);
                if (!string.IsNullOrEmpty(LVD.DataID))
                {
                    LVD.Data = LVD.ResourceProvider.GetString(LVD.DataID);
                }
            });
        }

        /// <summary>
        /// Releases resources only on explicit disposal. The language handler is removed first so
        /// no callback reaches the list after it is set to null, then the rows and the template are
        /// released. The base class is called in both cases.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (ResourceProvider != null)
                {
                    ResourceProvider.LanguageChanged -= OnLanguageChanged;
                }
                if (_LogoViewDataCollection != null)
                {
                    _LogoViewDataCollection.Clear();
                    _LogoViewDataCollection = null;
                }
                _NodeInformationTemplate = null;
            }
            base.Dispose(isDisposable);
        }

        #endregion Private Methods
    }
}
