/*
 * Backs the preferences window. The constructor reads the stored Preference from the network
 * service's preference model, loads each group of settings into bindable properties, then
 * refreshes the view. Every property setter stores its field and raises a change notification, so
 * bound controls update. The communication group builds a tree with one computer node at the top,
 * a child node for each protocol returned by GetProtocols, and under each protocol a node for each
 * configured port or interface, built by the Create*Node methods, which share the portNode field
 * as their result slot. Application-type flags decide whether the communication settings are
 * loaded and shown.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Practices.Composite.Events;
using DPI;
using DPI.Data;
using System.ComponentModel;
using DPI.Util;
using DPI.Windows;
using System.Reflection;
using DPI.Localization;
using System.Resources;
using DPI.UI;
using DPI.Common;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.View;
using System.Windows.Forms;
using System.Windows;
using DPI.Helper;
using DPI.User.UserAccounts;
using Microsoft.WindowsAPICodePack.Shell;
using System.Xml.Serialization;
using System.Windows.Shell;
using System.Threading;
using DPI.Modbus;
using DPI.Hart;
using DPI.Hart.DataModel;
using PRINENOR.Hart;
using PRINENOR.Hart.Device;
using DPI.XTERS232;
using DPI.RTSACP;
using PRINENOR.XTERS232;
using DPI.Core.Models;
using DPI.Core.Models.Asset;
using DPI.Core.Models.Device;
using DPI.Core.Models.Alert;
using PRINENOR.Controls.XTAlert;
using PRINENOR.Controls.View.XTAlert;
using DPI.Controls;
using XT=DPI.XTERS232.XTERS232;
using DPI.FF.DataModel;

namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        #region Variables

        public event OnClosedDelegate Close;
        public event OnRefreshDelegate Refresh;
        /// <summary>
        /// Snapshot of the stored preferences, read once in the constructor; it stays null when
        /// NetworkService is null.
        /// </summary>
        private Preference _Preference;
        /// <summary>
        /// Taken from NetworkService.PreferenceSettingModel, so it is also null when there is no
        /// network service.
        /// </summary>
        private IPreferenceSettingModel _PreferenceSettingModel;
        /// <summary>
        /// Shared result slot for CreateNode, CreateXTERS232Node and CreateRTSACPNode: each writes
        /// the node it builds here and returns this field, so the value is overwritten for every
        /// port processed.
        /// </summary>
        private INode portNode;
        private INode _SelectedNode;
        private int _AuditLog;
        private bool _ShowSupportedDevice;
        private bool _ShowNetworkTreeCollapsedOnStartup;
        private string _PollingRange = String.Empty;
        private bool _IsDigitalIndicator;
        /// <summary>
        /// Defaults to true, so this option starts on until something assigns a stored value.
        /// </summary>
        private bool _IsRDMSlaveInBackground = true;
        private bool _IsRawValueInPositionDial;
        private bool _IsTemperatureinDegFahrenheit;
        private Language _SelectedLanguage;
        private DefaultFilePath _DefaultFilePath;
        private ObservableCollectionEx<Language> _Languages;
        private PaperSize _SelectedPaperSize;
        private ObservableCollectionEx<PaperSize> _PaperSizes;
        private string _DefaultPath = string.Empty;
        private ReportType _SelectedReportType;
        private ObservableCollectionEx<ReportType> _ReportTypes;
        /// <summary>
        /// Held as text, with "31" as the starting value until a stored value is assigned.
        /// </summary>
        private string _PurgeLog = "31";
        private bool _EnableAllTaskType;
        private Server _SelectedServer;
        private ObservableCollectionEx<Server> _Servers;
        /// <summary>
        /// Starts true, like the RDM slave option above.
        /// </summary>
        private bool _SMTPProtocol = true;
        /// <summary>
        /// Backing list for the network tree; LoadCommunicationSetting replaces it with a new
        /// collection and adds the computer node to it.
        /// </summary>
        private ObservableCollectionEx<ComputerNode> _Root;
        private bool _EnableModifyButton;
        private bool _EnableAddButton;
        private Visibility _Visiblility;
        /// <summary>
        /// An unset Visibility field holds Visible, so the communication section shows unless the
        /// constructor collapses it.
        /// </summary>
        private Visibility _CommunicationViewVisiblility;
        /// <summary>
        /// Both timeouts are kept as text with the same starting value; LoadDTMSettings overwrites
        /// them from the stored DTM settings.
        /// </summary>
        private string _HartTimeout = "20000";
        private string _FFTimeout = "20000";

        #endregion

        #region "Property"

        /// <summary>
        /// Raises a notification on every assignment, including when the same node is assigned
        /// again.
        /// </summary>
        public INode SelectedNode
        {
            get { return _SelectedNode; }
            set
            {
                _SelectedNode = value;
                OnPropertyChanged("SelectedNode");
            }
        }

        public int AuditLog
        {
            get
            {
                return _AuditLog;
            }
            set
            {
                _AuditLog = value;
                OnPropertyChanged("AuditLog");
            }
        }

        public bool ShowSupportedDevice
        {
            get { return _ShowSupportedDevice; }
            set
            {
                _ShowSupportedDevice = value;
                OnPropertyChanged("ShowSupportedDevice");
            }
        }

        public bool ShowNetworkTreeCollapsedOnStartup
        {
            get { return _ShowNetworkTreeCollapsedOnStartup; }
            set
            {
                _ShowNetworkTreeCollapsedOnStartup = value;
                OnPropertyChanged("ShowNetworkTreeCollapsedOnStartup");
            }
        }

        /// <summary>
        /// Stored and exposed as raw text; this setter does no parsing or range check.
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
                OnPropertyChanged("PollingRange");
            }
        }
        public bool IsDigitalIndicator
        {
            get { return _IsDigitalIndicator; }
            set
            {
                _IsDigitalIndicator = value;
                OnPropertyChanged("IsDigitalIndicator");
            }
        }

        public bool IsRDMSlaveInBackground
        {
            get { return _IsRDMSlaveInBackground; }
            set
            {
                _IsRDMSlaveInBackground = value;
                OnPropertyChanged("IsRDMSlaveInBackground");
            }
        }

        public bool IsRawValueInPositionDial
        {
            get { return _IsRawValueInPositionDial; }
            set
            {
                _IsRawValueInPositionDial = value;
                OnPropertyChanged("IsRawValueInPositionDial");
            }
        }
        public bool IsTemperatureinDegFahrenheit
        {
            get { return _IsTemperatureinDegFahrenheit; }
            set
            {
                _IsTemperatureinDegFahrenheit = value;
                OnPropertyChanged("IsTemperatureinDegFahrenheit");
            }
        }

        public Language SelectedLanguage
        {
            get
            {
                return _SelectedLanguage;
            }
            set
            {
                _SelectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        public DefaultFilePath DefaultFilePath
        {
            get
            {
                return _DefaultFilePath;
            }
            set
            {
                _DefaultFilePath = value;
                OnPropertyChanged("DefaultFilePath");
            }
        }
        
        public ObservableCollectionEx<Language> Languages
        {
            get
            {
                return _Languages;
            }
            set
            {
                _Languages = value;
                OnPropertyChanged("Languages");
            }
        }


        public PaperSize SelectedPaperSize
        {
            get
            {
                return _SelectedPaperSize;
            }
            set
            {
                _SelectedPaperSize = value;
                OnPropertyChanged("SelectedPaperSize");
            }
        }
        public ObservableCollectionEx<PaperSize> PaperSizes
        {
            get { return _PaperSizes; }
            set
            {
                _PaperSizes = value;
                OnPropertyChanged("PaperSizes");
            }
        }
        public string DefaultPath
        {
            get { return _DefaultPath; }
            set
            {
                _DefaultPath = value;
                OnPropertyChanged("DefaultPath");
            }
        }

        
        public ReportType SelectedReportType
        {
            get
            {
                return _SelectedReportType;
            }
            set
            {
                _SelectedReportType = value;
                OnPropertyChanged("ReportType");
            }
        }
        public ObservableCollectionEx<ReportType> ReportTypes
        {
            get { return _ReportTypes; }
            set
            {
                _ReportTypes = value;
                OnPropertyChanged("ReportTypes");
            }
        }

        /// <summary>
        /// Stored as text, so the bound value is not checked here; any numeric meaning is applied
        /// by whatever reads it.
        /// </summary>
        public string PurgeLog
        {
            get
            {
                return _PurgeLog;
            }
            set
            {
                _PurgeLog = value;
                OnPropertyChanged("PurgeLog");
            }
        }

        public bool EnableAllTaskType
        {
            get
            {
                return _EnableAllTaskType;
            }
            set
            {
                _EnableAllTaskType = value;
                OnPropertyChanged("EnableAllTaskType");
            }
        }


        public Server SelectedServer
        {
            get
            {
                return _SelectedServer;
            }
            set
            {
                _SelectedServer = value;
                OnPropertyChanged("SelectedServer");
            }
        }
        public ObservableCollectionEx<Server> Servers
        {
            get { return _Servers; }
            set
            {
                _Servers = value;
                OnPropertyChanged("Servers");
            }
        }
     

        public bool SMTPProtocol
        {
            get 
            {
                return _SMTPProtocol;
            }
            set
            {
                _SMTPProtocol = value;
                OnPropertyChanged("SMTPProtocol");
            }
        }

        /// <summary>
        /// Assigning through this property notifies bindings, but LoadCommunicationSetting writes
        /// the field directly and then adds to the collection.
        /// </summary>
        public ObservableCollectionEx<ComputerNode> Root
        {
            get { return _Root; }
            set
            {
                _Root = value;
                OnPropertyChanged("Root");
            }
        }

        public bool EnableModifyButton
        {
            get
            {
                return _EnableModifyButton;
            }
            set
            {
                _EnableModifyButton = value;
                OnPropertyChanged("EnableModifyButton");
            }
        }

        public bool EnableAddButton
        {
            get
            {
                return _EnableAddButton;
            }
            set
            {
                _EnableAddButton = value;
                OnPropertyChanged("EnableAddButton");
            }
        }

        public Visibility Visiblility
        {
            get
            {
                return _Visiblility;
            }
            set
            {
                _Visiblility = value;
                OnPropertyChanged("Visiblility");
            }
        }

        /// <summary>
        /// The constructor collapses this for SNAPON and DTM application types; for every other
        /// type it keeps its default of Visible.
        /// </summary>
        public Visibility CommunicationViewVisiblility
        {
            get
            {
                return _CommunicationViewVisiblility;
            }
            set
            {
                _CommunicationViewVisiblility = value;
                OnPropertyChanged("CommunicationViewVisiblility");
            }
        }

        /// <summary>
        /// Filled from HartDTMSetting.CommunicationTimeout by LoadDTMSettings when the application
        /// type is DTM; FFTimeout is filled from FFDTMSetting in the same step.
        /// </summary>
        public string HartTimeout
        {
            get { return _HartTimeout; }
            set
            {
                _HartTimeout = value;
                OnPropertyChanged("HartTimeout");
            }
        }
        public string FFTimeout
        {
            get { return _FFTimeout; }
            set
            {
                _FFTimeout = value;
                OnPropertyChanged("FFTimeout");
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor having the dependency injection objects of
        /// Common Container , EventAggregator Object and Resource Provider
        /// </summary>
        /// <param name="unityContainer">Unity IContainer Object</param>
        /// <param name="eventAggregator">EventAggregator being passed by Dependency Injection</param>
        /// <param name="resourceProvider">Localized Resource Provider being passed by Dependency Injection</param>
        public PreferenceSettingViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Without a network service, both the model and the Preference snapshot stay null, and
            // the loaders that follow run with no stored preference.
            if (NetworkService != null)
            {
                _PreferenceSettingModel = NetworkService.PreferenceSettingModel;
                // Read once here; later changes to the stored preference are not picked up by this
                // instance.
                _Preference = _PreferenceSettingModel.GetPreferenceSetting();
            }
            
            if (_UpdateControlEvent != null)
            {
                // Each widget published on the update event is passed on to UpdateEvent.
                _UpdateControlEvent.Subscribe((widget) => { UpdateEvent(widget);});
            }
            // collapse the communication setting option for these application types.
            if (CurrentApplicationType.ISSNAPON || CurrentApplicationType.ISDTM)
            {
                CommunicationViewVisiblility = Visibility.Collapsed;
            }

            // Loading runs before RefreshView, so the refresh sees the populated properties and
            // the tree.
            LoadPreferenceSettings();
            RefreshView();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Calls the section loaders in a fixed order inside one try block. An exception in any
        /// loader is logged, and the loaders after it are skipped, so their properties keep their
        /// defaults.
        /// </summary>
        private void LoadPreferenceSettings()
        {
            try
            {               
                // SNAPON skips building the communication tree altogether, so Root stays null for
                // that type; DTM still builds it even though the constructor hides the view.
                if (!CurrentApplicationType.ISSNAPON)
                {
                    LoadCommunicationSetting();
                }
                LoadGeneralSettings();
                LoadLanguageSetting();                
                LoadReportSettings();
                LoadSchedulerSettings();
                LoadDefaultFilePathSettings();                     
            }
            catch (Exception ex)
            {
                // The log source is built from the assembly name, the declaring type and the
                // method name, for example
                // "<assembly>.PreferenceSettingViewModel.LoadPreferenceSettings", followed by the
                // exception message.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
                
            }
        }
        /// <summary>
        /// This method will Load Data related to AuditLog Setting
        /// </summary>
        private void LoadAuditLogSettings()
        {
            // Leaves AuditLog unchanged when the preference or its audit-log section is missing.
            if (Preference != null && Preference.AuditLogSetting != null)
            {
                // Convert.ToInt16 throws for values outside -32768 to 32767, and with no catch
                // here the exception reaches the caller; the short result is widened into the int
                // property.
                AuditLog = Convert.ToInt16(Preference.AuditLogSetting.MaxSize);
            }
        }

        /// <summary>
        /// This method will load network topology
        /// </summary>
        private void LoadCommunicationSetting()
        {
            ComputerNode rootNode;
            try
            {
                // A fresh collection replaces any earlier tree; because the field is written
                // rather than Root, no Root property notification is raised at this point.
                _Root = new ObservableCollectionEx<ComputerNode>();
                string resComputerText = "res_DCMlinkSoloVersion";

                // Top of the tree, with id "1" and name "Computer"; its label is the resource
                // string for the key above, and it uses the computer icon.
                rootNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ComputerNode), "1", "Computer", ResourceProvider.GetString(resComputerText), "ComputerIcon", string.Empty) as ComputerNode;

                // This list drives the second level; if it or the root node is null, nothing is
                // added and Root stays an empty collection.
                ObservableCollectionEx<HostNode> hosts = GetProtocols();

                if (rootNode != null && hosts != null)
                {
                    hosts.ToList().ForEach(host =>
                    {
                        // Each protocol becomes a node with id "2", named after host.Name,
                        // labelled with the resource string for host.Label, and using the host's
                        // icon.
                        ProtocolNode hostNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ProtocolNode), "2", host.Name, ResourceProvider.GetString(host.Label), host.IconName, string.Empty) as ProtocolNode;
                        if (hostNode != null)
                        {
                            // Protocol names are compared exactly and case-sensitively; a host
                            // whose name matches none of the five checks gets a node with no port
                            // children.
                            if (host.Name == "Modbus")
                            {
                                ObservableCollectionEx<ModbusSetting> modbusPorts = GetComPorts(host);
                                if (modbusPorts != null)
                                {
                                    // Each saved Modbus port setting becomes one child node
                                    // through CreateNode, in the order the settings are returned.
                                    modbusPorts.ToList().ForEach(MP => hostNode.AddChild(CreateNode(MP)));
                                }
                            }

                            if (host.Name == "RS232")
                            {
                                ObservableCollectionEx<XTERS232Setting> xters232Ports = GetXTERS232ComPorts(host);
                                if (xters232Ports != null)
                                {
                                    // RS232 ports go through CreateXTERS232Node, which only builds
                                    // a node for XTAlert mode.
                                    xters232Ports.ToList().ForEach(MP => hostNode.AddChild(CreateXTERS232Node(MP)));
                                }
                            }

                            if (host.Name == "RTSACP")
                            {
                                ObservableCollectionEx<RTSACPSetting> rtsacpPorts = GetRTSACPComPorts(host);
                                if (rtsacpPorts != null)
                                {
                                    // RTSACP ports are looked up and built with their own methods,
                                    // even though CreateRTSACPNode tests an XTERS232 mode value.
                                    rtsacpPorts.ToList().ForEach(MP => hostNode.AddChild(CreateRTSACPNode(MP)));
                                }
                            }

                            // HART takes two kinds of children: modem ports first, then
                            // multiplexer ports, both built through CreateHartNode.
                            if (host.Name == "HART")
                            {
                                ObservableCollectionEx<HartModemSetting> hartModemPorts = GetHartModemComPorts(host);
                                if (hartModemPorts != null)
                                {
                                    hartModemPorts.ToList().ForEach(MP => hostNode.AddChild(CreateHartNode(MP)));
                                }

                                ObservableCollectionEx<HartMuxSetting> hartMuxPorts = GetHartMuxComPorts(host);
                                if (hartMuxPorts != null)
                                {
                                    hartMuxPorts.ToList().ForEach(MP => hostNode.AddChild(CreateHartNode(MP)));
                                }
                            }

                            // Fieldbus likewise adds Emerson interface entries first and NI card
                            // entries after; these two lookups take no host argument.
                            if (host.Name == "Fieldbus")
                            {
                                ObservableCollectionEx<EmersonFieldbusInterfaceSetting> portsSetting = GetEmersonFieldbusPorts();
                                if (portsSetting != null)
                                {
                                    portsSetting.ToList().ForEach(ports => hostNode.AddChild(CreateFieldbusNode(ports)));
                                }

                                ObservableCollectionEx<FieldBusNICardSetting> nicardPortsSetting = GetNICardPorts();
                                if (nicardPortsSetting != null)
                                {
                                    nicardPortsSetting.ToList().ForEach(ports => hostNode.AddChild(CreateFieldbusNode(ports)));
                                }
                            }
                        }
                        // The protocol node is attached whether or not any port children were
                        // added to it.
                        rootNode.AddChild(hostNode);
                    });
                    // The root is added once, after every protocol has been attached, so Root ends
                    // up holding a single node.
                    Root.Add(rootNode);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown; if it happens inside the loop, the
                // computer node is never added and Root stays empty.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
       
        /// <summary>
        /// This method will load related data for DTM.
        /// </summary>
        private void LoadDTMSettings()
        {
            // Only the DTM application type reads the timeout values.
            if (CurrentApplicationType.ISDTM)
            {
                // All four levels must be present; if either protocol section is missing, neither
                // timeout is copied, and both keep their starting values.
                if (Preference != null && Preference.CommunicationSetting != null
                   && Preference.CommunicationSetting.HartDTMSetting != null &&
                   Preference.CommunicationSetting.FFDTMSetting != null)
                {

                    HartTimeout = Preference.CommunicationSetting.HartDTMSetting.CommunicationTimeout;
                    FFTimeout = Preference.CommunicationSetting.FFDTMSetting.CommunicationTimeout;
                }

            }
        }
        #endregion

        #region Create Node methods
        /// <summary>
        /// Builds one Modbus port node. The serial modes, RTU and RDM slave, get a label made of
        /// port, baud rate, parity, stop bit and delay; any other mode gets address, port and delay
        /// text. The node is stored in portNode and returned.
        /// </summary>
        private INode CreateNode(ModbusSetting modbusSetting)
        {

            string displayLabel = string.Empty;
            string displayLabelTooltip = string.Empty;
            try
            {
                #region Moved code from ModbusControlViewModel
                if (modbusSetting.Mode == ModbusCommunicationMode.RTU)
                {
                    // Example: ComPort "COM3", StopBit 1 and Delay 50 give "COM3, <baud text>,
                    // <parity text>, 1, 50" followed by the localized delay suffix; GetBaudRate
                    // and GetParity format the stored values for display.
                    displayLabel = modbusSetting.ComPort + ", " + GetBaudRate(modbusSetting.BaudRate) + ", " + GetParity(modbusSetting.Parity) + ", " + modbusSetting.StopBit + ", " + modbusSetting.Delay + ResourceProvider.GetString("res_MSDelay");
                }
                else if (modbusSetting.Mode == ModbusCommunicationMode.RDMSLAVE)
                {
                    // Same text as RTU, with " (" plus the localized RDM slave text plus ")"
                    // appended.
                    displayLabel = modbusSetting.ComPort + ", " + GetBaudRate(modbusSetting.BaudRate) + ", " + GetParity(modbusSetting.Parity) + ", " + modbusSetting.StopBit + ", " + modbusSetting.Delay + ResourceProvider.GetString("res_MSDelay") + " " + "(" + ResourceProvider.GetString("res_RDMSlave") + ")";
                }
                else
                {
                    // Any other mode gives "<IPAddress> : <IPPort>, <Delay>" plus the delay
                    // suffix.
                    displayLabelTooltip = modbusSetting.IPAddress + " : " + modbusSetting.IPPort + ", " + modbusSetting.Delay + ResourceProvider.GetString("res_MSDelay");
                }
                // The choice depends on ComPort, not on Mode. A non-empty ComPort picks the serial
                // label and uses the port as the node name; an empty one picks the address text
                // and uses IPAddress. In RTU mode with an empty ComPort, the label is empty,
                // because displayLabelTooltip was never filled.
                string Label = !string.IsNullOrEmpty(modbusSetting.ComPort) ? displayLabel : displayLabelTooltip; //display name modification for filter
                string HostNodeName = !string.IsNullOrEmpty(modbusSetting.ComPort) ? modbusSetting.ComPort : modbusSetting.IPAddress; //display name modification for filter
                if (modbusSetting.Mode == ModbusCommunicationMode.RTU || modbusSetting.Mode == ModbusCommunicationMode.RDMSLAVE)//same type created in USM
                {
                    // Serial overload: the built label is passed through
                    // ResourceProvider.GetString, and the port, formatted baud, mode name, parity,
                    // stop bit, delay and IsEncrypted flag are passed on.
                    portNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(Node), modbusSetting.ID.ToString(), HostNodeName, ResourceProvider.GetString(Label), modbusSetting.ComPort, GetBaudRate(modbusSetting.BaudRate), Convert.ToString(modbusSetting.Mode), modbusSetting.Parity, modbusSetting.StopBit, modbusSetting.Delay, "ModbusComPortIcon", modbusSetting.IsEncrypted) as INode;
                }
                else
                {
                    // Network overload: passes mode, address, port and delay, with no encryption
                    // flag.
                    portNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(Node), modbusSetting.ID.ToString(), HostNodeName, ResourceProvider.GetString(Label), Convert.ToString(modbusSetting.Mode), modbusSetting.IPAddress, modbusSetting.IPPort, modbusSetting.Delay, "ModbusComPortIcon") as INode;
                }
                #endregion
            }
            catch (Exception exp)
            {
                // The error is logged and not rethrown.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while creating modbus protocol node.", exp);
            }
            // Returns the shared field rather than a local, so the result is whatever was last
            // written there.
            return portNode;
        }

        /// <summary>
        /// Builds the node for one XTERS232 port; only XTAlert mode produces a label and a node.
        /// </summary>
        private INode CreateXTERS232Node(XTERS232Setting XTERS232Setting)
        {

            string displayLabel = string.Empty;
            try
            {
                #region Moved code from ModbusControlViewModel
                if (XTERS232Setting.Mode == XTERS232CommunicationMode.XTAlert)
                {
                    // Laid out like the Modbus serial label but formatted with
                    // GetXTERS232BaudRate; for example "COM5, <baud text>, <parity text>, 1, 50"
                    // plus the delay suffix.
                    displayLabel = XTERS232Setting.ComPort + ", " + GetXTERS232BaudRate(XTERS232Setting.BaudRate) + ", " + GetParity(XTERS232Setting.Parity) + ", " + XTERS232Setting.StopBit + ", " + XTERS232Setting.Delay + ResourceProvider.GetString("res_MSDelay");
                }               
                string Label = string.Empty; 
                string HostNodeName =string.Empty;
                // With an empty ComPort, both the label and the node name stay empty strings.
                if (!string.IsNullOrEmpty(XTERS232Setting.ComPort))
                {
                    Label = displayLabel;
                    HostNodeName = XTERS232Setting.ComPort;
                }
                if (XTERS232Setting.Mode == XTERS232CommunicationMode.XTAlert)//same type created in USM
                {
                    // The Bluetooth check result is assigned to the setting's BluetoothCOMPort and
                    // the same value is passed on, so building the node also updates the setting
                    // object. The user name and operator ID are passed on with the node.
                    portNode = NetworkTopologyModel.CreateXTERS232Node(ResourceProvider, typeof(Node), XTERS232Setting.ID.ToString(), HostNodeName, ResourceProvider.GetString(Label), XTERS232Setting.ComPort, GetXTERS232BaudRate(XTERS232Setting.BaudRate), Convert.ToString(XTERS232Setting.Mode), XTERS232Setting.Parity, XTERS232Setting.StopBit, XTERS232Setting.UserName, XTERS232Setting.OperatorID, XTERS232Setting.Delay, XTERS232Setting.BluetoothCOMPort=IsCOMPortMappedToBluetoothDevice(XTERS232Setting.ComPort), "ModbusComPortIcon") as INode;
                }              
                #endregion
            }
            catch (Exception exp)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while creating modbus protocol node.", exp);
            }
            // For modes other than XTAlert, no node is built, and the value returned is the
            // current content of portNode.
            return portNode;
        }

        /// <summary>
        /// Builds the node for one RTSACP port; the mode is compared against the RTSACP value of
        /// XTERS232CommunicationMode.
        /// </summary>
        private INode CreateRTSACPNode(RTSACPSetting RTSACPSetting)
        {

            string displayLabel = string.Empty;
            try
            {
                #region Moved code from ModbusControlViewModel
                if (RTSACPSetting.Mode == XTERS232CommunicationMode.RTSACP)
                {
                    // Unlike the other two builders, this one joins baud rate and parity as
                    // stored, without calling the formatting helpers.
                    displayLabel = RTSACPSetting.ComPort + ", " + RTSACPSetting.BaudRate + ", " + RTSACPSetting.Parity + ", " + RTSACPSetting.StopBit + ", " + RTSACPSetting.Delay + ResourceProvider.GetString("res_MSDelay");
                }
                string Label = string.Empty;
                string HostNodeName = string.Empty;
                if (!string.IsNullOrEmpty(RTSACPSetting.ComPort))
                {
                    Label = displayLabel;
                    HostNodeName = RTSACPSetting.ComPort;
                }
                if (RTSACPSetting.Mode == XTERS232CommunicationMode.RTSACP)//same type created in USM
                {
                    // Makes the same Bluetooth write-back into the setting as the XTERS232
                    // builder, but passes no user name or operator ID.
                    portNode = NetworkTopologyModel.CreateRTSACPNode(ResourceProvider, typeof(Node), RTSACPSetting.ID.ToString(), HostNodeName, ResourceProvider.GetString(Label), RTSACPSetting.ComPort, RTSACPSetting.BaudRate, Convert.ToString(RTSACPSetting.Mode), RTSACPSetting.Parity, RTSACPSetting.StopBit, RTSACPSetting.Delay, RTSACPSetting.BluetoothCOMPort = IsCOMPortMappedToBluetoothDevice(RTSACPSetting.ComPort), "ModbusComPortIcon") as INode;
                }
                #endregion
            }
            catch (Exception exp)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while creating modbus protocol node.", exp);
            }
            // As in the other builders, the shared portNode field is returned, including after a
            // logged exception.
            return portNode;
        }
        #endregion
    }
}
