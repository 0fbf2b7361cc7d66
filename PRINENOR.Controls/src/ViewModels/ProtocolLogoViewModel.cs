/*
 * Builds the label and value pairs shown beside a protocol's logo in the protocol view by counting
 * the ports and devices under the selected tree node. The constructor subscribes to language
 * changes, creates an empty list, and fills it once from the node. The node's Name selects one
 * branch: Modbus, Bluetooth, RS232, RTSACP, HART, Fieldbus, or DTMFF/DTMHart. Each branch walks
 * the node's children (ports) and grandchildren (devices), tallies them by port Mode and device
 * ConnectionType, and appends LogoViewData entries keyed by resource IDs. OnLanguageChanged
 * re-resolves the texts of those entries, and Dispose unsubscribes and releases the list and
 * template.
 */
namespace PRINENOR.Controls.ViewModels
{
    #region NameSpace
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Resources;
    using SOLRELIO.Common;
    using SOLRELIO.Core;
    using SOLRELIO.Localization;
    using SOLRELIO.UI;
    using SOLRELIO.Windows;
    #endregion

    /// <summary>
    /// This class provides methods and properties which are used to load logo details in Protocol view.
    /// </summary>
    public class ProtocolLogoViewModel : SOLRELIOBase
    {
        #region Fields
        /// <summary>
        /// Represents the list containing logo details of protocol view.
        /// </summary>
        private List<LogoViewData> _ProtocolLogoViewDataCollection;

        /// <summary>
        /// Represents the data template of the protocol information view.
        /// </summary>
        private DataTemplate _NodeInformationTemplate;

        /// <summary>
        /// Represents the port text.
        /// </summary>
        private string _Port = string.Empty;
        /// <summary>
        /// Backs SerialPortInformation and starts empty, so readers see an empty string rather than
        /// null.
        /// </summary>
        private string _SerialPortInformation = string.Empty;


        #endregion

        #region Properties

        /// <summary>
        /// This property is used to get/set the list containing logo details of protocol view.
        /// </summary>
        public List<LogoViewData> ProtocolLogoViewDataCollection
        {
            get
            {
                return _ProtocolLogoViewDataCollection;
            }
            set
            {
                _ProtocolLogoViewDataCollection = value;
                // Only assigning a new list raises a notification; List<T> raises no events of its
                // own, so entries later added to the existing list are not announced.
                this.OnPropertyChanged("ProtocolLogoViewDataCollection");
            }
        }

        /// <summary>
        /// This property is used to get/set the data template of the protocol information view.
        /// </summary>
        public DataTemplate NodeInformationTemplate
        {
            get
            {
                return _NodeInformationTemplate;
            }
            set
            {
                _NodeInformationTemplate = value;
                this.OnPropertyChanged("NodeInformationTemplate");
            }
        }

        /// <summary>
        /// This property is used to get/set the port text.
        /// </summary>
        public string Port
        {
            get { return _Port; }
            set
            {
                _Port = value;
                this.OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Gets/Sets the serial port information.
        /// </summary>
        public string SerialPortInformation
        {
            get { return _SerialPortInformation; }
            set
            {
                _SerialPortInformation = value;
                this.OnPropertyChanged("SerialPortInformation");
            }
        }


        #endregion

        #region Constructores

        /// <summary> 
        /// This class provides method to create an instance of ProtocolLogoViewModel class.
        /// </summary>
        /// <param name="unityContainer">Unity container.</param>
        /// <param name="resourceProvider">Resource provider object.</param>
        /// <param name="selectedNode">Node which is selected on protocol view.</param>
        public ProtocolLogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode)
            : base(unityContainer, resourceProvider)
        {
            // The handler is attached before any entries exist and is detached again in Dispose;
            // without that removal the resource provider would keep this view model reachable.
            this.ResourceProvider.LanguageChanged += new LanguageChangedDelegate(this.OnLanguageChanged);

            // The list must exist before LoadProtocolLogoViewData runs, because every branch
            // appends to it rather than assigning a new one.
            this.ProtocolLogoViewDataCollection = new List<LogoViewData>();
            this.LoadProtocolLogoViewData(selectedNode);
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method is used to load logo details in Protocol view.
        /// </summary>
        /// <param name="selectedNode">Node which is selected on protocol view.</param>
        private void LoadProtocolLogoViewData(INode selectedNode)
        {
            // The template is looked up in application resources on every load. FindResource
            // throws if the key is absent, and the "as" cast yields null if the resource is not a
            // DataTemplate.
            this.NodeInformationTemplate = Application.Current.FindResource("ProtocolLogoViewTemplate") as DataTemplate;

            // With a null node and an existing list, loading stops after the template is set and
            // the list stays empty.
            if (selectedNode == null && ProtocolLogoViewDataCollection != null)
            {
                return;
            }

            // string.Equals here is an ordinal, case-sensitive match, so the node name must match
            // these literals exactly. The Modbus branch does not return, but a name can match only
            // one of the later checks, so nothing else runs.
            if (selectedNode.Name.Equals("Modbus"))
            {
                int totalModbusDevices = 0;
                int modbusModems = 0;
                int slaveModems = 0;
                int modbusModemss = 0;
                int modbusTCPPorts = 0;
                int modbusRTUDevices = 0;
                int rdmSlaveModems = 0;
                int modbusTCPDevices = 0;
                // The foreach loops over devices cast every grandchild to DeviceNode, so each
                // port's children must be DeviceNode instances or the loop throws
                // InvalidCastException.
                foreach (INode subone in selectedNode.Childrens)
                {
                    foreach (DeviceNode node in subone.Childrens)
                    {
                        // Each device counts toward at most one connection-type tally and always
                        // toward the total. For example, devices with types rtu, rtu and one
                        // unlisted type give 2 RTU devices and 3 in total.
                        if (node.DeviceInfo.ConnectionType.Equals("solrelio.modbus.serial.rtu"))
                        {
                            modbusRTUDevices++;
                        }
                        else if (node.DeviceInfo.ConnectionType.Equals("solrelio.modbus.serial.tcp"))
                        {
                            modbusTCPDevices++;
                        }
                        else if (node.DeviceInfo.ConnectionType.Equals("solrelio.modbus.serial.rtuSlave"))
                        {
                            rdmSlaveModems++;
                        }

                        totalModbusDevices++;
                    }

                    if (subone != null)
                    {
                        // modbusModems counts ports in both MODBUS and RDM mode, while
                        // modbusModemss counts only MODBUS. For example, ports in MODBUS, RDM and
                        // MODBUSOVERTCP mode give modbusModems 2, modbusModemss 1, slaveModems 1
                        // and modbusTCPPorts 1.
                        if (subone.Mode == (int)FieldbusVersion.MODBUS)
                        {
                            modbusModemss++;
                            modbusModems++;
                        }
                        else if (subone.Mode == (int)FieldbusVersion.RDM)
                        {
                            slaveModems++;
                            modbusModems++;
                        }
                        else if (subone.Mode == (int)FieldbusVersion.MODBUSOVERTCP)
                        {
                            modbusTCPPorts++;
                        }
                    }
                }

                // Entries are appended in a fixed order, and the view shows them in that order;
                // each pairs a resource label ID with the count as text.
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusModems", modbusModems.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusRTUModems", modbusModemss.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_RDMSlaveModems", slaveModems.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ModbusTCPPorts", modbusTCPPorts.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusDevices", totalModbusDevices.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusRTUDevices", modbusRTUDevices.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalRDMSlaves", rdmSlaveModems.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalModbusTCPDevices", modbusTCPDevices.ToString()));
            }

            if (selectedNode.Name.Equals("Bluetooth"))
            {
                int bluetoothDevices = 0;
                int bluetoothPorts = 0;
                foreach (INode subone in selectedNode.Childrens)
                {
                    if (subone != null)
                    {
                        // A port counts as Bluetooth if its Mode is any one of these three
                        // fieldbus versions; devices are counted under every port regardless of
                        // its mode.
                        if (subone.Mode == (int)FieldbusVersion.XTERSCP || subone.Mode == (int)FieldbusVersion.XTERCP || subone.Mode == (int)FieldbusVersion.HARTCLASSICBTXTERCP)
                        {
                            bluetoothPorts++;
                        }
                    }

                    foreach (DeviceNode node in subone.Childrens)
                    {
                        ++bluetoothDevices;
                    }
                }

                // With zero ports, the value becomes "0" followed by a fixed English hint instead
                // of just the number.
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalBluetoothPorts", bluetoothPorts != 0 ? bluetoothPorts.ToString() : bluetoothPorts + " (If your PC has Bluetooth, please ensure it is ON)"));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalBluetoothDevices", bluetoothDevices.ToString()));
            }

            if (selectedNode.Name.Equals("RS232"))
            {
                int xterDevices = 0;
                int xterPorts = 0;
                foreach (INode subone in selectedNode.Childrens)
                {
                    // Devices are counted under every child of the RS232 node, but only children
                    // in XTERP mode count as ports.
                    foreach (DeviceNode node in subone.Childrens)
                    {
                        ++xterDevices;
                    }

                    if (subone != null && subone.Mode == (int)FieldbusVersion.XTERP)
                    {
                        xterPorts++;
                    }
                }

                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalXTERS232Ports", xterPorts.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalXTERS232Devices", xterDevices.ToString()));
            }

            if (selectedNode.Name.Equals("RTSACP"))
            {
                int rtsacpDevices = 0;
                int rtsacpModems = 0;
                foreach (INode subone in selectedNode.Childrens)
                {
                    // As in the RS232 branch, every device under every child is counted, and only
                    // children in RTSACP mode count as modems.
                    foreach (DeviceNode node in subone.Childrens)
                    {
                        ++rtsacpDevices;
                    }

                    if (subone != null && subone.Mode == (int)FieldbusVersion.RTSACP)
                    {
                        rtsacpModems++;
                    }
                }

                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalRTSACPModems", rtsacpModems.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalRTSACPDevices", rtsacpDevices.ToString()));
            }

            if (selectedNode.Name.Equals("HART"))
            {
                int totalHartDevices = 0;
                int hartModems = 0;

                int hartMTLMultiplexers = 0;
                int pnfMultiplexers = 0;
                int totalHartMultiplexers = 0;

                foreach (INode subone in selectedNode.Childrens)
                {
                    // The count flag is reset for each port, so at most one rs485 multiplexer
                    // device per port adds to the manufacturer tallies. For example, a port with
                    // two rs485 devices both carrying ID 64 adds 1 to hartMTLMultiplexers and 2 to
                    // totalHartDevices.
                    int count = 0;
                    foreach (DeviceNode node in subone.Childrens)
                    {
                        if (node.DeviceInfo.ConnectionType.Equals("solrelio.multiplexer.rs485") && count == 0)
                        {
                            count++;
                            // Only the manufacturer IDs 64 and 93 are tallied; an rs485 device
                            // with any other ID still uses up that port's single check.
                            if (node.DeviceInfo.MuxManufacturerID == 64)
                            {
                                hartMTLMultiplexers++;
                            }
                            else if (node.DeviceInfo.MuxManufacturerID == 93)
                            {
                                pnfMultiplexers++;
                            }
                        }

                        ++totalHartDevices;
                    }

                    // A port counts as a HART modem or a HART multiplexer by its Mode,
                    // independently of the device-level multiplexer tallies above.
                    if (subone != null)
                    {
                        if (subone.Mode == (int)FieldbusVersion.HART)
                        {
                            hartModems++;
                        }
                        else if (subone.Mode == (int)FieldbusVersion.HARTMULTIPLEXER)
                        {
                            totalHartMultiplexers++;
                        }
                    }
                }

                // The protocol revision is a fixed string, not derived from the tree.
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_HartProtocolRevision", "7.5"));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalHartModems", hartModems.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalHARTMultiplexers", totalHartMultiplexers.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalHartMTLMultiplexers", hartMTLMultiplexers.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalPandFMultiplexers", pnfMultiplexers.ToString()));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalHartDevices", totalHartDevices.ToString()));
                return;
            }

            if (selectedNode.Name.Equals("Fieldbus"))
            {
                // Both flags start as the localized "No" and are replaced by the localized "Yes"
                // only when a matching COM port description is found.
                string emersionCard = this.ResourceProvider.GetString("res_No");
                string nICard = this.ResourceProvider.GetString("res_No");

                int totalFieldbusDevices = 0;

                // The COM port list is read from the system on each load. A port whose description
                // contains both "Fieldbus" and "Interface" sets the Emerson flag. Because of the
                // else-if, such a port is never also checked for "USB-8486".
                COMPortInfo.GetCOMPortsInfo().ForEach(portInfo =>
                    {
                        if (portInfo != null && portInfo.Description.Contains("Fieldbus") && portInfo.Description.Contains("Interface"))
                        {
                            emersionCard = this.ResourceProvider.GetString("res_Yes");
                        }
                        else if (portInfo != null && portInfo.Description.Contains("USB-8486"))
                        {
                            nICard = this.ResourceProvider.GetString("res_Yes");
                        }
                    });

                foreach (INode firstSubChild in selectedNode.Childrens)
                {
                    foreach (INode secondSubChild in firstSubChild.Childrens)
                    {
                        // The Fieldbus tree is read three levels deep: children, grandchildren,
                        // then devices. Each grandchild is cast through IOPeriPheralNode to Node
                        // before its devices are enumerated.
                        foreach (DeviceNode node in ((Node)(secondSubChild as IOPeriPheralNode)).Childrens)
                        {
                            // Only devices with one of these two connection types are counted;
                            // other devices under the same peripherals are ignored.
                            if (node.DeviceInfo.ConnectionType.Equals("solrelio.emerson.ff") ||
                                node.DeviceInfo.ConnectionType.Equals("solrelio.ni.ff"))
                            {
                                totalFieldbusDevices++;
                            }
                        }
                    }
                }

                // The card flags hold strings localized at load time, so they are stored as data
                // values rather than as counts.
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NICard", nICard));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_EmersonFieldbusInterface", emersionCard));
                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TotalFieldbusDevices", totalFieldbusDevices.ToString()));
                return;
            }
            else if (selectedNode.Name.Equals("DTMFF") || selectedNode.Name.Equals("DTMHart"))
            {
                // The DTM branch runs only when the name is not Fieldbus, and it counts two levels
                // below the node.
                int numberOfDevices = default(int);

                foreach (INode firstSublevel in selectedNode.Childrens)
                {
                    foreach (INode subone in firstSublevel.Childrens)
                    {
                        // Here an "is" test is used instead of a typed foreach, so children that
                        // are not DeviceNode are skipped rather than causing an exception.
                        if (subone is DeviceNode)
                        {
                            numberOfDevices++;
                        }
                    }
                }

                ProtocolLogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_NumberOfDevices", numberOfDevices.ToString()));
            }
        }

        /// <summary>
        /// This method is invoked whenever language is changed.
        /// </summary>
        /// <param name="culture">New culture.</param>
        public void OnLanguageChanged(string culture)
        {
            // Each entry's label is re-read from its LabelID in the new language. Data is replaced
            // only when the entry has a DataID, so entries without one keep their existing value
            // text.
            _ProtocolLogoViewDataCollection.ForEach(LVD =>
            {
                LVD.Label = LVD.ResourceProvider.GetString(LVD.LabelID);
                if (!string.IsNullOrEmpty(LVD.DataID))
                {
                    LVD.Data = LVD.ResourceProvider.GetString(LVD.DataID);
                }
            });
        }
        
        /// <summary>
        /// This method is used to release unmanner object used for this class.
        /// </summary>
        /// <param name="isDisposable">Flag indicates whether this is disposable object.</param>
        protected override void Dispose(Boolean isDisposable)
        {
            if (isDisposable)
            {
                if (this.ResourceProvider != null)
                {
                    // Removing a new delegate instance works because delegate equality compares
                    // target and method, so this matches the handler added in the constructor.
                    this.ResourceProvider.LanguageChanged -= new LanguageChangedDelegate(this.OnLanguageChanged);
                }

                // The list is cleared and then nulled so its entries are released;
                // OnLanguageChanged reads this field directly and must not run after disposal.
                if (this._ProtocolLogoViewDataCollection != null)
                {
                    this._ProtocolLogoViewDataCollection.Clear();
                    this._ProtocolLogoViewDataCollection = null;
                }

                this._NodeInformationTemplate = null;
            }

            // The base class still runs its own release logic, whether or not isDisposable is
            // true.
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
