/*
 * Builds the label/value rows, the port text and the data template that a logo view shows for one
 * peripheral node, all during construction. The constructor subscribes to language changes,
 * creates an empty row list and hands the node to the loader. The loader picks a branch by the
 * node's CONNECTIONTYPE connection property, then by its DTM flag, and otherwise uses the TCP
 * layout. Each branch appends rows in display order, and helpers turn a parity number or a
 * power-mode flag into display text. On a language change the row labels are looked up again from
 * their stored resource keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DPI;
using DPI.Core;
using DPI.Data;
using DPI.Localization;
using DPI.UI;
using DPI.Util;
using DPI.Windows;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Class contains properties needed for displaying Node Information in LogoView.
    /// </summary>
    public class IOPeriPheralLogoViewModel : DPIBase
    {
        #region Properties

        #region Private Properties

        /// <summary>
        /// Rows shown in the node panel, each pairing a resource key for its label with a value.
        /// The loader only appends to this list, so the order of its Add calls is the display
        /// order.
        /// </summary>
        private List<LogoViewData> _LogoViewDataCollection;

        /// <summary>
        /// Filled only by GetParityName, so it stays null unless a serial-type node with a parity
        /// value was loaded.
        /// </summary>
        private ObservableCollectionEx<Parity> _Parities;

        /// <summary>
        /// The entry of Parities whose name went into the parity row; it is set as a side effect of
        /// GetParityName.
        /// </summary>
        private Parity _SelectedParity;

        /// <summary>
        /// Each loader branch that runs sets this. The serial, USB and DTM layouts use the node
        /// template, and the fallback uses the TCP template.
        /// </summary>
        private DataTemplate _NodeInformationTemplate;

        private string _MachineName = String.Empty;

        private string _Port = String.Empty;

        private string _Protocol = String.Empty;

        private string _SerialPortInformation = string.Empty;

        private string _IPAddress = String.Empty;

        /// <summary>
        /// Unlike the other text fields this starts as null. The TCP layout puts the node's address
        /// and port into rows rather than into IPAddress and IPPort.
        /// </summary>
        private string _IPPort;

        private ImageSource _ActuatorIcon;

        #endregion  Private Properties

        /// <summary>
        /// Gets or sets list of information data like serial number, mac id etc, specific to each node.
        /// </summary>
        public List<LogoViewData> LogoViewDataCollection
        {
            get { return _LogoViewDataCollection; }
            set
            {
                // Replacing the list raises a change notification. The loader instead adds rows to
                // the existing List<T>, which raises none; all rows are added inside the
                // constructor.
                _LogoViewDataCollection = value;
                OnPropertyChanged("LogoViewDataCollection");
            }
        }
        
        /// <summary>
        /// Gets or sets Machine name.
        /// </summary>
        public string MachineName
        {
            get { return _MachineName; }
            set 
            {
                _MachineName = value;
                OnPropertyChanged("MachineName");
            }
        }

        /// <summary>
        /// Gets or sets Port.
        /// </summary>
        public string Port
        {
            get { return _Port; }
            set 
            {
                _Port = value;
                OnPropertyChanged("Port");
            }
        }

        /// <summary>
        /// Gets or sets the list of Parities.
        /// </summary>
        public ObservableCollectionEx<Parity> Parities
        {
            get { return _Parities; }
            set
            {
                _Parities = value;
                OnPropertyChanged("Parities");
            }
        }

        /// <summary>
        /// Gets or sets the selected value of Parities.
        /// </summary>
        public Parity SelectedParity
        {
            get { return _SelectedParity; }
            set
            {
                _SelectedParity = value;
                OnPropertyChanged("SelectedParity");
            }
        }

        /// <summary>
        /// Gets or sets Protocol.
        /// </summary>
        public string Protocol 
        {
            get { return _Protocol; }
            set 
            {
                _Protocol = value;
                OnPropertyChanged("Protocol");
            }
        }

        /// <summary>
        /// Gets or sets SerialPortInformation.
        /// </summary>
        public string SerialPortInformation 
        {
            get { return _SerialPortInformation; }
            set 
            {
                _SerialPortInformation = value;
                OnPropertyChanged("SerialPortInformation");
            }
        }

        /// <summary>
        /// Gets or sets NodeInformationTemplate.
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
        /// Gets or sets IPPort.
        /// </summary>
        public string IPPort
        {
            get { return _IPPort; }
            set
            {
                _IPPort = value;
                OnPropertyChanged("IPPort");
            }
        }

        /// <summary>
        /// Gets or sets the IP Address of Device.
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                _IPAddress = value;
                OnPropertyChanged("IPAddress");
            }
        }


        /// <summary>
        /// Gets or sets ActuatorIcon.
        /// </summary>
        public ImageSource ActuatorIcon
        {
            get { return _ActuatorIcon; }
            set
            {
                _ActuatorIcon = value;
                OnPropertyChanged("ActuatorIcon");
            }
        }

        #endregion Properties

        #region Constructor
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="unityContainer">Instance of UnityContainer.</param>
        /// <param name="resourceProvider">Instance of ResourceProvider.</param>
        /// <param name="selectedNode">Instance of selected device node.</param>
        public IOPeriPheralLogoViewModel(IDPIContainer unityContainer, IResourceProvider resourceProvider, INode selectedNode)
         : base(unityContainer, resourceProvider)
        {
            // Subscribed before any rows exist. The handler relabels rows through their stored
            // LabelID, so rows added afterwards are covered too.
            ResourceProvider.LanguageChanged += OnLanguageChanged;
            // The list must exist before the loader runs, because every branch appends to it
            // rather than assigning a new list.
            LogoViewDataCollection = new List<LogoViewData>();
            // A node of any other type becomes null through the as cast. The loader then returns
            // at once, leaving the row list empty and no template set.
            LoadProtocalViewInformation(selectedNode as IOPeriPheralNode);
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Method to Load the node informations.
        /// </summary>
        /// <param name="iOPeriPheralNode">IOPeriPheralNode</param>
        private void LoadProtocalViewInformation(IOPeriPheralNode iOPeriPheralNode)
        {
            // Without a node or its connection-property dictionary there is nothing to show. The
            // indexer lookups below rely on the dictionary being non-null.
            if (iOPeriPheralNode == null || iOPeriPheralNode.ConnectionProperties == null)
            {
                return;
            }

            // Seven serial connection types share this layout: Modbus RTU, Modbus RTU slave,
            // RS232, RTSACP, and the Bluetooth variants of Modbus, RS232 and RTSACP. Each clause
            // checks ContainsKey before using the indexer. A node without CONNECTIONTYPE therefore
            // does not throw here and falls through to the later branches.
            if ((iOPeriPheralNode.ConnectionProperties.Count > 0 && iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.rtu") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.rtuSlave") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.bluetooth") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.xters232.serial.rs232") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.xters232.serial.bluetooth") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                    iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.rtsacp.serial.rtsacp") ||
                (iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.rtsacp.serial.bluetooth"))
            {
                // FindResource searches the application resources. The same node template serves
                // every layout except the TCP fallback.
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                Port = iOPeriPheralNode.ComPort;
                // This is the serial heading text by default. The Bluetooth case below replaces
                // it, so this assignment has to come first.
                SerialPortInformation = ResourceProvider.GetString("res_SerialPortInformation");
                // The machine-name row comes from the local computer, not from the node.
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MachineName", Environment.MachineName));

                // Baud Rate
                if (iOPeriPheralNode.BaudRate != null)
                {
                    // Optional values get a row only when present, so the number of rows varies
                    // from node to node.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_BaudRate", iOPeriPheralNode.BaudRate));
                }
                if (iOPeriPheralNode.Parity != null)
                {
                    // The raw parity is converted to an int ID and mapped to a localized name; for
                    // example, a stored parity of 2 selects the Parities entry whose ID is 2. The
                    // call also fills Parities and SelectedParity.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Parity", GetParityName(Convert.ToInt32(iOPeriPheralNode.Parity))));
                }
                if (iOPeriPheralNode.StopBit != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_StopBits", iOPeriPheralNode.StopBit));
                }
                if (iOPeriPheralNode.Delay != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TimeoutDelay", iOPeriPheralNode.Delay));
                }

                // Protocol
                if (iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.rtu")
                {
                    // For plain Modbus RTU, only the presence of the OVER_BLUETOOTH key matters,
                    // not its value.
                    if (iOPeriPheralNode.ConnectionProperties.ContainsKey("OVER_BLUETOOTH"))
                    {
                        Protocol = "Bluetooth";
                    }
                    else
                    {
                        Protocol = "Modbus RTU";
                    }                    
                }
                else if (iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.xters232.serial.rs232")
                {
                    Protocol = "RS232";
                }
                else if (iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.rtsacp.serial.rtsacp")
                {
                    Protocol = "RTSACP";
                }
                else if (iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.xters232.serial.bluetooth" ||
                         iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.bluetooth" ||
                         iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.rtsacp.serial.bluetooth")
                {
                    Protocol = "Bluetooth";
                    // Only the three Bluetooth connection types switch the heading text. An RTU
                    // node shown as Bluetooth through OVER_BLUETOOTH keeps the serial heading.
                    SerialPortInformation = ResourceProvider.GetString("res_BluetoothPortInformation");
                }
                else
                {
                    // The Modbus RTU slave type matches none of the tests above and ends here.
                    Protocol = "RDM Slave";
                }
                
                // This has to follow the mapping above, because the row takes the Protocol value
                // as it stands at this point.
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Protocol", Protocol));

                if (iOPeriPheralNode.Childrens != null)
                {
                    // Counts all direct children, whatever their type. A null child list omits the
                    // row, while an empty list shows 0.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DevicesAttached", iOPeriPheralNode.Childrens.Count.ToString()));
                }
            }
            else if (iOPeriPheralNode.ConnectionProperties.Count > 0 && iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.hart.serial.bel202")
            {
                // HART modem layout. Unlike the serial layout, the baud rate row is always added,
                // and the parity is shown as stored rather than mapped through GetParityName.
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                Port = iOPeriPheralNode.ComPort;
                SerialPortInformation = ResourceProvider.GetString("res_SerialPortInformation");
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MachineName", Environment.MachineName));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_BaudRate", iOPeriPheralNode.BaudRate));
                if (iOPeriPheralNode.Parity != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Parity", iOPeriPheralNode.Parity));
                }
                if (iOPeriPheralNode.StopBit != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_StopBits", iOPeriPheralNode.StopBit));
                }
                if (iOPeriPheralNode.Delay != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TimeoutDelay", iOPeriPheralNode.Delay));
                }

                if (iOPeriPheralNode.MasterType != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MasterType", iOPeriPheralNode.MasterType));
                }
                if (iOPeriPheralNode.ConnectionProperties.ContainsKey("ADDRESSSET"))
                {
                    // The ADDRESSSET value is shown through ToString, as it is stored in the
                    // dictionary.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ScanAddresses", iOPeriPheralNode.ConnectionProperties["ADDRESSSET"].ToString()));
                }
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Protocol", "HART"));
                // As in the other branches, the attached-devices row appears only when a child
                // list exists.
                if (iOPeriPheralNode.Childrens != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DevicesAttached", iOPeriPheralNode.Childrens.Count.ToString()));
                }
            }
            else if (iOPeriPheralNode.ConnectionProperties.Count > 0 && iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
                iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.multiplexer.rs485")
            {
                // Multiplexer layout. It matches the HART layout, except that the scan addresses
                // come from MultiplexerAddressRange and extra rows follow for multiplexers and
                // acceleration.
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                Port = iOPeriPheralNode.ComPort;
                SerialPortInformation = ResourceProvider.GetString("res_SerialPortInformation");
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MachineName", Environment.MachineName));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_BaudRate", iOPeriPheralNode.BaudRate));
                if (iOPeriPheralNode.Parity != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Parity", iOPeriPheralNode.Parity));
                }
                if (iOPeriPheralNode.StopBit != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_StopBits", iOPeriPheralNode.StopBit));
                }
                if (iOPeriPheralNode.Delay != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_TimeoutDelay", iOPeriPheralNode.Delay));
                }

                if (iOPeriPheralNode.MasterType != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MasterType", iOPeriPheralNode.MasterType));
                }
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ScanAddresses", iOPeriPheralNode.MultiplexerAddressRange));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Protocol", "HART"));
                if (iOPeriPheralNode.Childrens != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DevicesAttached", iOPeriPheralNode.Childrens.Count.ToString()));
                    // Shows 1 when the node has any child and 0 otherwise, whatever the count.
                    // With three children the rows read 3 devices attached and 1 multiplexer.
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_Multiplexers", iOPeriPheralNode.Childrens.Count > 0 ? "1" : "0"));
                }
                if (iOPeriPheralNode.Acceleration != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_AccelerationOffered", iOPeriPheralNode.Acceleration));
                }
            }
            else if (iOPeriPheralNode.ConnectionProperties.Count > 0 && iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
    iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.ni.ff")
            {
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                // USB-attached layouts take the port text from resources instead of ComPort and
                // add no machine-name row. The device name row shows the node's ID.
                Port = ResourceProvider.GetString("res_UsbPort");
                SerialPortInformation = ResourceProvider.GetString("res_Details");
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceName", iOPeriPheralNode.ID));
                // The device mode row is a fixed LAS text, not a value read from the node.
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceMode", "LAS"));
            }
            else if (iOPeriPheralNode.ConnectionProperties.Count > 0 && iOPeriPheralNode.ConnectionProperties.ContainsKey("CONNECTIONTYPE") &&
iOPeriPheralNode.ConnectionProperties["CONNECTIONTYPE"] == "dpi.velledex.ff")
            {
                // The same rows as the layout above, followed by a powered-mode row built by
                // GetPoweredMode.
                this.NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                this.Port = ResourceProvider.GetString("res_UsbPort");
                this.SerialPortInformation = ResourceProvider.GetString("res_Details");
                this.LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceName", iOPeriPheralNode.ID));
                this.LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DeviceMode", "LAS"));
                this.LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_PoweredMode", GetPoweredMode(iOPeriPheralNode)));
            }
            else if (iOPeriPheralNode.IsDTM)
            {
                // Reached only when CONNECTIONTYPE is absent or matches none of the types above,
                // and the node is flagged as DTM.
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralNodeTemplate") as DataTemplate;
                // The label is split on colons, and the first two parts become the DTM and channel
                // rows. For example, a label of A:B:C shows A and B, and C is not shown.
                string[] DeviceProtocolInformationArray = iOPeriPheralNode.Label.Split(':');

                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_DTMName", DeviceProtocolInformationArray[0]));
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_ChannelName", DeviceProtocolInformationArray[1]));
            }
            else
            {
                // Fallback for every other node, including one without a CONNECTIONTYPE entry. It
                // uses the TCP template and shows the machine name, then the IP address and port
                // when the node has them.
                NodeInformationTemplate = Application.Current.FindResource("IOPeriPheralTCPTemplate") as DataTemplate;
                LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_MachineName", Environment.MachineName));
                if (iOPeriPheralNode.IPAddress != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_IPAddress",
                        iOPeriPheralNode.IPAddress));
                }

                if (iOPeriPheralNode.IPPort != null)
                {
                    LogoViewDataCollection.Add(new LogoViewData(ResourceProvider, "res_IPPort",
                        iOPeriPheralNode.IPPort));
                }

            }
        }

        private string GetPoweredMode(IOPeriPheralNode iOPeriPheralNode)
        {
            // Starts as the Disabled resource key and is replaced only when ISPOWERMODEENABLED
            // exists. That value goes through Convert.ToBoolean, so the string True gives the
            // localized Enabled text and False gives the localized Disabled text. Without the key,
            // the initial value is returned unchanged.
            string PoweredModeResourceKey = "res_Disabled";
            if (iOPeriPheralNode.ConnectionProperties.ContainsKey("ISPOWERMODEENABLED"))
                PoweredModeResourceKey = Convert.ToBoolean(iOPeriPheralNode.ConnectionProperties["ISPOWERMODEENABLED"]) ? ResourceProvider.GetString("res_Enabled") : ResourceProvider.GetString(PoweredModeResourceKey);
            return PoweredModeResourceKey;

        }

        /// <summary>
        /// Get scanned address.
        /// </summary>
        /// <param name="nodeCollection">List of nodes.</param>
        /// <returns>Scanned Address.</returns>
        private string GetScannedAddress(List<INode> nodeCollection)
        {
            // Joins the Address of each DeviceNode in the list with a comma and a space, skipping
            // other node types. For example, device addresses 1 and 5 give "1, 5".
            string ScannedAddress = string.Empty;
            foreach (INode Node in nodeCollection)
            {
                if (Node is DeviceNode)
                    ScannedAddress += string.IsNullOrEmpty(ScannedAddress) ? Node.Address.ToString() : ", " + Node.Address.ToString();
            }

            // When no device node is found, the result is 0 rather than empty text.
            if (!string.IsNullOrEmpty(ScannedAddress))
                return ScannedAddress;
            else
                return "0";
        }

        /// <summary>
        /// Language change event handler.
        /// </summary>
        /// <param name="culture">Culture for which language information to retrieved.</param>
        public void OnLanguageChanged(string culture)
        {
            SerialPortInformation = ResourceProvider.GetString("res_SerialPortInformation");
            // Only the labels are refreshed here, from each row's LabelID. Data values such as the
            // protocol or parity name keep the text they were built with.
            LogoViewDataCollection.ForEach(delegate(LogoViewData LVDC)
            {
                LVDC.Label = LVDC.ResourceProvider.GetString(LVDC.LabelID);
            });
        }

        /// <summary>
        /// Get parity name.
        /// </summary>
        /// <param name="parityID">Parity ID.</param>
        private string GetParityName(int parityID)
        {
            // The parity list is rebuilt from the resource provider on every call. This replaces
            // Parities and SelectedParity as a side effect before the name is returned.
            Parities = Parity.Parities(ResourceProvider);
            if (Parities != null && parityID > 0)
            {
                // A positive ID picks the first entry with that ID; for example, ID 1 selects the
                // entry whose ID is 1.
                SelectedParity = Parities.Where(P => P.ID == parityID).FirstOrDefault();
            }
            else
            {
                // An ID of zero or below selects the first entry of the list.
                SelectedParity = Parities.FirstOrDefault();
            }
            return SelectedParity.Name;

        }

        /// <summary>
        /// Releases all resources associated with this object.
        /// </summary>
        /// <param name="isDisposable">True if disposing, False if destructing.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Only the template reference is dropped, and only when disposing. base.Dispose runs
            // in both cases.
            if (isDisposable)
            {
                _NodeInformationTemplate = null;
            }
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
