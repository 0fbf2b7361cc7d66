/*
 * Builds the right-click menu for one navigation tree node and routes the chosen item to the rest
 * of the application. The constructor first checks that the serial port or TCP endpoint a
 * peripheral node relies on is still present. It then reads the "navigationSection" of a device
 * configuration file, picks a menu group by node type and device model, filters items by
 * application type and communication mode, and settles each item's enabled state. The resulting
 * ControlDefinitionData tree becomes WPF MenuItems bound to ContextMenuCommand. A click runs
 * ContextMenuMethod, which either publishes the request on the shared update event or handles it
 * in UpdateEvent, which then unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using PRINENOR.Controls.Events;
using Microsoft.Practices.Composite;
using DPI.Network;
using System.Threading;
using Microsoft.Practices.Composite.Presentation.Commands;
using PRINENOR.Controls.Views;
using DPI.Localization;
using DPI.Configuration;
using DPI.Windows;
using System.Windows.Controls;
using PRINENOR.Controls.TrafficLogging;
using DPI.Controls;
using System.Collections.ObjectModel;
using VA.Database;
using VA.Core.Factory;
using DPI.UI;
using DPI.Util;
using DPI.Common;
using PRINENOR.Controls.ViewModels;
using DPI.Modbus;
using VA.HART;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Holds the data for a single menu: the item list and menu are built once in the constructor
    /// from the node, device and monitoring flag passed in, so a change to any of them needs a new
    /// instance.
    /// </summary>
    public class ContextMenuViewModel : BaseViewModel
    {
        #region Data Members

        /// <summary>
        /// Tree node the menu is for; its runtime type (IOPeriPheralNode, DataBaseNode, DeviceNode
        /// or DatabaseDirectoryNode) selects the menu group, and its Mode drives visibility and
        /// enabling.
        /// </summary>
        DPI.Windows.INode _Node;
        /// <summary>
        /// When true, UpdateMenuItems disables every item, and CreateContextMenu also disables
        /// polling-dependent items.
        /// </summary>
        bool _IsDataMonitoring;
        /// <summary>
        /// Connected device, may be null; its widget count chooses between the two protocol node
        /// groups, and its identity tag gates the device-specific enabling rules.
        /// </summary>
        IDevice _Device;
        /// <summary>
        /// Top-level menu data built by LoadContextMenu; stays null when there is no node, section
        /// or group, and CreateContextMenu then builds no menu.
        /// </summary>
        List<ControlDefinitionData> ContextMenuList;

        /// <summary>
        /// Traffic logging view created by StartTrafficLogging, either for the peripheral node
        /// itself or for a node built from the device's model and COM port.
        /// </summary>
        CLogCommunication _liveCommunicationProtocolView;
        /// <summary>
        /// Navigation tree context menu
        /// </summary>
        public ContextMenu ContextMenu;
        /// <summary>
        /// Tag of the associated device; a non-empty value switches on the "Device" and "NotDevice"
        /// enabling rules in UpdateMenuItems.
        /// </summary>
        private string _DeviceTag = string.Empty;
        /// <summary>
        /// Filled from DeviceInfo.DeviceModel for device nodes only, so the model-name rule in
        /// UpdateMenuItems never applies to other node types.
        /// </summary>
        private string _DeviceName = string.Empty;
        /// <summary>
        /// Relative path of the device UI configuration file; GetContextMenuSection may rewrite its
        /// UIV0.xml file name before loading.
        /// </summary>
        private string _DeviceConfigurationPath = string.Empty;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets context menu command
        /// </summary>
        public DelegateCommand<object> ContextMenuCommand { get; set; }
        #endregion

        /// <summary>
        /// Ports from ComPortHelper.GetModbusPorts; set only for the five serial connection types
        /// of the constructor's first check, otherwise left null.
        /// </summary>
        private ObservableCollection<string> _ComPorts;
        public ObservableCollection<string> ComPorts { get => _ComPorts; set { _ComPorts = value; OnPropertyChanged("ComPorts"); } }

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unityContainer"></param>
        /// <param name="device"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="deviceConfigurationPath"></param>
        /// <param name="node"></param>
        /// <param name="deviceTag"></param>
        /// <param name="isDataMonitoring"></param>
        public ContextMenuViewModel(IDPIContainer unityContainer, IDevice device, IEventAggregator eventAggregator, IResourceProvider resourceProvider, string deviceConfigurationPath, INode node, string deviceTag, bool isDataMonitoring)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // All fields are stored before the port check below, since that check reads _Node and
            // may end the constructor early.
            this._Node = node;
            this._DeviceTag = deviceTag;
            this._DeviceConfigurationPath = deviceConfigurationPath;
            this._Device = device;
            this._IsDataMonitoring = isDataMonitoring;

            // Subscribing here lets launch requests published on this event, including those from
            // ContextMenuMethod, reach UpdateEvent; UpdateEvent removes the subscription after
            // handling one context menu item.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }

            // Connection checks apply only to peripheral nodes that carry connection properties;
            // the CONNECTIONTYPE value decides which availability test runs.
            if (this._Node is IOPeriPheralNode && ((_Node as IOPeriPheralNode).ConnectionProperties != null) && (_Node as IOPeriPheralNode).ConnectionProperties.Count > 0)
            {
                // These five serial connection types share the Modbus port list. If the node's COM
                // port is no longer listed, the user is told the port was removed and the
                // constructor returns, so ContextMenuCommand stays null, no menu is loaded or
                // built, and no traffic logging starts.
                if ((((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtu"))
                    || (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave"))
                    || (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.xters232.serial.rs232"))
                    || (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.rtsacp.serial.rtsacp"))
                    || (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485")))
                {
                    ComPorts = ComPortHelper.GetModbusPorts();
                    if (!ComPorts.Contains(_Node.ComPort))
                    {
                        VAMessageBox.Show(DPI.Controls.AppLocalizationConverter.AppResourceProvider, string.Format((DPI.Controls.AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage")), _Node.ComPort), "res_ApplicationTitle", Controls.MessageIcon.InformationIcon, true);
                        return;
                    }
                }
                else if (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202"))
                {
                    // HART modem connections are checked against the separate HART port list, with
                    // the same message and early return.
                    if (!ComPortHelper.GetHartPorts().Contains(_Node.ComPort))
                    {
                        VAMessageBox.Show(DPI.Controls.AppLocalizationConverter.AppResourceProvider, string.Format((DPI.Controls.AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage")), _Node.ComPort), "res_ApplicationTitle", Controls.MessageIcon.InformationIcon, true);
                        return;
                    }
                }
                else if (((IOPeriPheralNode)_Node).ConnectionProperties["CONNECTIONTYPE"].Equals("dpi.modbus.serial.tcp")
                            && ((IOPeriPheralNode)_Node).ConnectionProperties.ContainsKey("IPADDRESS")
                            && ((IOPeriPheralNode)_Node).ConnectionProperties.ContainsKey("TCPPORT"))
                {
                    // Both tests must fail for the message to appear: a host that answers the
                    // ping, or a TCP port that checks as available, lets construction go on.
                    // TCPPORT text such as "502" is converted to the integer 502 before the check.
                    if (!ComPortHelper.PingHost((_Node as IOPeriPheralNode).ConnectionProperties["IPADDRESS"])
                        && !ComPortHelper.CheckAvailableTCPPort(Convert.ToInt32(((_Node as IOPeriPheralNode).ConnectionProperties["TCPPORT"]))))
                    {
                        VAMessageBox.Show(DPI.Controls.AppLocalizationConverter.AppResourceProvider, string.Format((DPI.Controls.AppLocalizationConverter.AppResourceProvider.GetString("res_ConnectionRemovedAndDeviceDisconnectedMessage")), _Node.ComPort), "res_ApplicationTitle", Controls.MessageIcon.InformationIcon, true);
                        return;
                    }
                }
            }


            // The command must exist before LoadContextMenu, because GetContextMenuDefinitionData
            // copies ContextMenuCommand into every item; CreateContextMenu in turn needs the list
            // LoadContextMenu builds.
            ContextMenuCommand = new DelegateCommand<object>(ContextMenuMethod);
            LoadContextMenu();
            CreateContextMenu();

            // Traffic logging is skipped when the application runs as the SnapOn type.
            if (!DPI.Common.CurrentApplicationType.ISSNAPON)
            {
                StartTrafficLogging();
            }
        }

        #endregion

        #region Methods

        #region Context Menu Data Loading

        /// <summary>
        /// To Load context menu
        /// </summary>
        private void LoadContextMenu()
        {
            // Any exception while reading configuration or building items is logged here and
            // leaves ContextMenuList as it was, so the constructor goes on and CreateContextMenu
            // may find nothing to build.
            try
            {
                if (_Node == null)
                    return;

                Section ContexMenuSection = GetContextMenuSection();
                if (ContexMenuSection == null)
                    return;
                MenuGroupDefinition contextMenuGroup = null;

                // Protocol nodes get one of two groups: a connected device with widgets already
                // loaded selects the open-tag group, while no device or zero widgets gives the
                // plain protocol group.
                if (_Node is IOPeriPheralNode)
                {
                    if (_Device != null && _Device.WidgetCollection.Count != 0)
                        contextMenuGroup = ContexMenuSection.GetElement("ProtocolNodeForOpenTagContextMenuGroup") as MenuGroupDefinition;
                    else
                        contextMenuGroup = ContexMenuSection.GetElement("ProtocolNodeContextMenuGroup") as MenuGroupDefinition;
                }
                else if (_Node is DataBaseNode)
                    contextMenuGroup = ContexMenuSection.GetElement("DataBaseContextMenuGroup") as MenuGroupDefinition;
                else if (_Node is DeviceNode)
                {
                    DeviceNode devicenode = _Node as DeviceNode;
                    if (devicenode.DeviceInfo != null && !string.IsNullOrEmpty(devicenode.DeviceInfo.DeviceModel))
                        _DeviceName = devicenode.DeviceInfo.DeviceModel;

                    // Default group, kept when no model rule below matches and also when the inner
                    // XTE3000, ICON, EFS or F01 checks match none of their listed values.
                    string deviceGroup = "DeviceContextMenuGroup";
                    // Rules are tried in order with Contains, so specific names must come first:
                    // "TEC2Legacy" and "TEC2000" would both also match the later "TEC2" test,
                    // which is why they are checked before it.
                    if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("BIFFIEOL"))
                        deviceGroup = "BIFFIEOLDeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("TEC2000"))
                        deviceGroup = "TEC2000DeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("TEC2Legacy"))
                        deviceGroup = "Model500DeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("TEC2"))
                        deviceGroup = "TEC2M500DeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("EHO"))
                        deviceGroup = "EHODeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("MPA"))
                        deviceGroup = "MPADeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("M2CP"))
                    {
                        // Only revision 0x0169 gets its own group; ToString gives its decimal
                        // digits, so the name becomes "M2CP361DeviceContextMenuGroup". Any other
                        // revision uses the common M2CP group.
                        if (devicenode.DeviceInfo.SoftwareRevision == 0x0169)
                            deviceGroup = "M2CP" + devicenode.DeviceInfo.SoftwareRevision.ToString() + "DeviceContextMenuGroup";
                        else
                            deviceGroup = "M2CPDeviceContextMenuGroup";
                    }
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("RTS"))
                    {
                        deviceGroup = "RTSDeviceContextMenuGroup";
                        // For RTS devices on the RTS ACP serial or Bluetooth connection, or the
                        // RTSACP protocol, the names stored in the application property
                        // MenuNamesToHide are disabled before the group is read.
                        if (devicenode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") || devicenode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") || devicenode.DeviceInfo.ProtocolType.Equals(ProtocolType.RTSACP.ToString()))
                        {
                            if (System.Windows.Application.Current.Properties["MenuNamesToHide"] != null)
                            {
                                string menuNames = Convert.ToString(System.Windows.Application.Current.Properties["MenuNamesToHide"]);
                                if (!string.IsNullOrEmpty(menuNames))
                                {
                                    char[] delimiterChars = { ',' };
                                    // The list is cut at its last comma and then split, so "A,B,"
                                    // yields "A" and "B" while any text after the final comma is
                                    // dropped; names are compared exactly later, so the list must
                                    // hold no spaces around commas.
                                    string[] Items = menuNames.Remove(menuNames.LastIndexOf(',')).Split(delimiterChars);
                                    // RemoveMenuItems changes the loaded configuration elements
                                    // themselves, so GetContextMenuDefinitionData later copies
                                    // their disabled state into the menu data.
                                    RemoveMenuItems(ContexMenuSection.GetElement(deviceGroup) as MenuGroupDefinition, Items);

                                }
                            }
                        }
                    }
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("HQDCM33"))
                        deviceGroup = "HQDCM33DeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("HQDCM32"))
                        deviceGroup = "HQDCM32DeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("AMSUNKNOWN"))
                        deviceGroup = "AMSUNKNOWNDeviceContextMenuGroup";
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("XTE3000"))
                    {
                        // For XTE3000 the group depends on the protocol: HART compares the device
                        // type code with two listed values or checks the software revision, Modbus
                        // uses the revision alone, RS232 accepts device code or revision, and any
                        // other protocol gets the legacy group. A HART, Modbus or RS232 device
                        // matching neither value keeps the default group.
                        string protocolType = GetProtocolType(_Node as DeviceNode);
                        if (protocolType.Equals("HART"))
                        {
                            if ((devicenode.DeviceInfo.DeviceTypeCode.Equals(127)) || (devicenode.DeviceInfo.DeviceTypeCode.ToString().Equals("46975")) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9002))
                                deviceGroup = "XTE3000DeviceContextMenuGroup";
                            else if ((devicenode.DeviceInfo.DeviceTypeCode.Equals(126)) || (devicenode.DeviceInfo.DeviceTypeCode.ToString().Equals("46974")) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9000))
                                deviceGroup = "XTE3000LegacyDeviceContextMenuGroup";
                        }
                        else if (protocolType.Equals("Modbus"))
                        {
                            if (devicenode.DeviceInfo.SoftwareRevision == 0x9002)
                                deviceGroup = "XTE3000DeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.SoftwareRevision == 0x9000)
                                deviceGroup = "XTE3000LegacyDeviceContextMenuGroup";
                        }
                        else if (protocolType.Equals("RS232"))
                        {
                            if (devicenode.DeviceInfo.DeviceCode.Equals(0x9002) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9002))
                                deviceGroup = "XTE3000DeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.DeviceCode.Equals(0x9000) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9000))
                                deviceGroup = "XTE3000LegacyDeviceContextMenuGroup";
                        }
                        else
                            deviceGroup = "XTE3000LegacyDeviceContextMenuGroup";
                    }
                    else if (devicenode != null && devicenode.DeviceInfo != null && (devicenode.DeviceInfo.DeviceModel.Contains("ICON3000") || devicenode.DeviceInfo.DeviceModel.Contains("ICON2000")))
                    {
                        // ICON3000 and ICON2000 follow the XTE3000 scheme with their own revision
                        // values; only RS232 adds a third case, 0x8FFF, which selects the ICON2000
                        // legacy group.
                        string protocolType = GetProtocolType(_Node as DeviceNode);
                        if (protocolType.Equals("HART"))
                        {
                            if ((devicenode.DeviceInfo.DeviceTypeCode.Equals(127)) || (devicenode.DeviceInfo.DeviceTypeCode.ToString().Equals("46975")) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9003))
                                deviceGroup = "ICON3000DeviceContextMenuGroup";
                            else if ((devicenode.DeviceInfo.DeviceTypeCode.Equals(126)) || (devicenode.DeviceInfo.DeviceTypeCode.ToString().Equals("46974")) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9001))
                                deviceGroup = "ICON3000LegacyDeviceContextMenuGroup";
                        }
                        else if (protocolType.Equals("Modbus"))
                        {
                            if (devicenode.DeviceInfo.SoftwareRevision == 0x9003)
                                deviceGroup = "ICON3000DeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.SoftwareRevision == 0x9001)
                                deviceGroup = "ICON3000LegacyDeviceContextMenuGroup";
                        }
                        else if (protocolType.Equals("RS232"))
                        {
                            if (devicenode.DeviceInfo.DeviceCode.Equals(0x9003) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9003))
                                deviceGroup = "ICON3000DeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.DeviceCode.Equals(0x9001) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9001))
                                deviceGroup = "ICON3000LegacyDeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.DeviceCode.Equals(0x8FFF) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x8FFF))
                                deviceGroup = "ICON2000LegacyDeviceContextMenuGroup";
                        }
                        else
                            deviceGroup = "ICON3000LegacyDeviceContextMenuGroup";
                    }
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("EFS"))
                    {
                        // EFS tells its two groups apart only over RS232, by device code or
                        // revision; any other protocol uses the main EFS group, and an RS232
                        // device matching neither value keeps the default group.
                        if (GetProtocolType(_Node as DeviceNode).Equals("RS232"))
                        {
                            if (devicenode.DeviceInfo.DeviceCode.Equals(0x9005) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9005))
                                deviceGroup = "EFSDeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.DeviceCode.Equals(0x9004) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9004))
                                deviceGroup = "EFS2000DeviceContextMenuGroup";
                        }
                        else
                            deviceGroup = "EFSDeviceContextMenuGroup";
                    }
                    else if (devicenode != null && devicenode.DeviceInfo != null && devicenode.DeviceInfo.DeviceModel.Contains("F01"))
                    {
                        // F01 follows the same rule as EFS with its own pair of code values.
                        if (GetProtocolType(_Node as DeviceNode).Equals("RS232"))
                        {
                            if (devicenode.DeviceInfo.DeviceCode.Equals(0x9007) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9007))
                                deviceGroup = "F01DeviceContextMenuGroup";
                            else if (devicenode.DeviceInfo.DeviceCode.Equals(0x9006) || devicenode.DeviceInfo.SoftwareRevision.Equals(0x9006))
                                deviceGroup = "F012000DeviceContextMenuGroup";
                        }
                        else
                            deviceGroup = "F01DeviceContextMenuGroup";
                    }
                    // A group name not defined in the section yields null here, which ends loading
                    // at the check below.
                    contextMenuGroup = ContexMenuSection.GetElement(deviceGroup) as MenuGroupDefinition;
                }
                else if (_Node is DatabaseDirectoryNode)
                    contextMenuGroup = ContexMenuSection.GetElement("DataBaseSubGroupContextMenuGroup") as MenuGroupDefinition;

                // Node types not handled above also arrive here with a null group and produce no
                // menu.
                if (contextMenuGroup == null)
                    return;

                // A new list is built on each call; AddSubElements fills it recursively with the
                // visible items and their children.
                ContextMenuList = new List<ControlDefinitionData>();
                AddSubElements(ContextMenuList, contextMenuGroup.Children);
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// To remove menu items
        /// </summary>
        /// <param name="Element">IConfigurationElement</param>
        /// <param name="MenuItems">string[] MenuItems</param>
        private void RemoveMenuItems(IConfigurationElement Element, string[] MenuItems)
        {
            // Walks the whole element tree depth first; each MenuItemDefinition whose Name is in
            // the list gets an empty EnableIf and Enabled false. With EnableIf cleared,
            // UpdateMenuItems takes its no-rule branch, which copies the false value except for
            // ModifyTag and DeleteTag on untagged nodes.
            foreach (IConfigurationElement configurationElement in Element.Children)
            {
                if (configurationElement is MenuItemDefinition && MenuItems.Contains(configurationElement.Name))
                {
                    (configurationElement as MenuItemDefinition).EnableIf = string.Empty;
                    (configurationElement as MenuItemDefinition).Enabled = false;
                }

                if (configurationElement.Children.Count > 0)
                    RemoveMenuItems(configurationElement, MenuItems);
            }
        }

        /// <summary>
        /// To get context menu section
        /// </summary>
        /// <returns>returns Section</returns>
        private Section GetContextMenuSection()
        {
            // Chooses the configuration file and returns its navigation section. For EHO devices
            // whose data source reports PARAMETERSETVERSION, a path containing UIV0.xml (matched
            // case-insensitively) is first redirected to a version-specific file.
            DPI.Configuration.Configuration uivConfiguration = new DPI.Configuration.Configuration();

            if (_Device != null && _Device.Identity != null && _Device.Identity.DeviceModel.Equals("EHO") && _Device.DataSource != null && _Device.DataSource.ConnectionProperties.ContainsKey("PARAMETERSETVERSION"))
            {
                int index = _DeviceConfigurationPath.IndexOf("UIV0.xml", 0, StringComparison.CurrentCultureIgnoreCase);
                string version = _Device.DataSource.ConnectionProperties.GetValueAsString("PARAMETERSETVERSION");
                if (!string.IsNullOrEmpty(version) && index!=-1)
                {
                    // Mapping by major and build: 1.x below build 19, 2.x below 20 and every 3.x
                    // give UIV2_3.xml; 1.x from 19 and 2.x from 20 give UIV2_2.xml; 4.x build 0
                    // gives UIV2_4.xml and 4.x above 0 gives UIV2_5.xml. So "2.0.21" maps to
                    // UIV2_2.xml, "1.5" (build -1) to UIV2_3.xml, and other majors keep UIV0.xml.
                    // The field itself is rewritten, and an unparsable version throws into
                    // LoadContextMenu's handler.
                    Version vs = new Version(version);
                    if (((vs.Major == 1) && vs.Build < 19) || ((vs.Major == 2) && vs.Build < 20) || (vs.Major == 3))
                        _DeviceConfigurationPath = _DeviceConfigurationPath.Replace("UIV0.xml", "UIV2_3.xml");
                    else if (((vs.Major == 1) && vs.Build >= 19) || ((vs.Major == 2) && vs.Build >= 20))
                        _DeviceConfigurationPath = _DeviceConfigurationPath.Replace("UIV0.xml", "UIV2_2.xml");
                    else if ((vs.Major == 4) && (vs.Build == 0))
                        _DeviceConfigurationPath = _DeviceConfigurationPath.Replace("UIV0.xml", "UIV2_4.xml");
                    else if ((vs.Major == 4) && vs.Build > 0)
                        _DeviceConfigurationPath = _DeviceConfigurationPath.Replace("UIV0.xml", "UIV2_5.xml");
                }
            }

            // The path is made absolute only for loading; the log line records the relative path,
            // including any rewrite above.
            uivConfiguration.Load(DPI.Application.App.GetAbsoultePath(_DeviceConfigurationPath));
            DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Loading Device Configuration " + _DeviceConfigurationPath);
            // Menu groups are looked up by name inside this section.
            return uivConfiguration.GetSection("navigationSection");
        }

        /// <summary>
        /// To add sub elemets
        /// </summary>
        /// <param name="menuList">List<ControlDefinitionData> menuList</param>
        /// <param name="elementCollection">ReadOnlyObservableConfigurationElementCollection elementCollection</param>
        /// <returns>returns List<ControlDefinitionData></returns>
        private List<ControlDefinitionData> AddSubElements(List<ControlDefinitionData> menuList, ReadOnlyObservableConfigurationElementCollection elementCollection)
        {
            // Adds each element that passes its VisibleIf filter and recurses into submenu
            // definitions, so the returned tree mirrors the configuration. Every element is cast
            // to MenuItemDefinition, so any other element type throws and is caught in
            // LoadContextMenu.
            bool addMenu = false;
            List<string> includes;
            foreach (IConfigurationElement element in elementCollection)
            {
                MenuItemDefinition definition = (MenuItemDefinition)element;
                addMenu = false;              

                // An item with VisibleIf is shown if any one of its alternatives matches; an item
                // without it is shown whenever a node exists.
                if (!string.IsNullOrEmpty(definition.VisibleIf) && _Node != null)
                {
                    // Alternatives are separated by "OR" and trimmed, so "HART OR Modbus" yields
                    // "HART" and "Modbus".
                    includes = definition.VisibleIf.Split(new string[] { "OR" }, StringSplitOptions.None).Select(item => item.Trim()).ToList();
                    
                    // Application-type keywords are tested first; the mode tests below can only
                    // set addMenu, never clear it, so a match in either group is enough.
                    if ((!DPI.Common.CurrentApplicationType.ISSNAPON) && includes.Contains("NotSnapOn"))
                        addMenu = true;
                    else if ((DPI.Common.CurrentApplicationType.ISSNAPON) && includes.Contains("SnapOn"))
                        addMenu = true;
                    else if (!DPI.Common.CurrentApplicationType.ISDTM && includes.Contains("NotDtm"))
                        addMenu = true;
                
                    // Mode keywords: RS232 covers the XTERS232 and ModbusRTU modes, FFSOLO covers
                    // FF, FOUNDATIONFIELDBUS and DTM, HART covers four HART modes, a Modbus-mode
                    // node matches both Modbus and ModbusRTU, and RTSACP covers its serial and
                    // Bluetooth modes. A node in HARTBurstEnabled mode with VisibleIf "Modbus OR
                    // HART" is therefore shown.
                    if (((_Node.Mode == (int)DPI.Data.Modes.XTERS232) || (_Node.Mode == (int)DPI.Data.Modes.ModbusRTU)) && includes.Contains("RS232"))
                        addMenu = true;
                    else if ((_Node.Mode == (int)DPI.Data.Modes.FFSNAPON) && includes.Contains("FFSNAPON"))
                        addMenu = true;
                    else if (((_Node.Mode == (int)DPI.Data.Modes.FF) || (_Node.Mode == (int)DPI.Data.Modes.FOUNDATIONFIELDBUS) || (_Node.Mode == (int)DPI.Data.Modes.DTM))
                        && includes.Contains("FFSOLO"))
                        addMenu = true;
                    else if (((_Node.Mode == (int)DPI.Data.Modes.HART) || (_Node.Mode == (int)DPI.Data.Modes.HARTBurstDisabled)
                        || (_Node.Mode == (int)DPI.Data.Modes.HARTBurstEnabled) || (_Node.Mode == (int)DPI.Data.Modes.HARTSnapON))
                        && includes.Contains("HART"))
                        addMenu = true;
                    else if ((_Node.Mode == (int)DPI.Data.Modes.Modbus) && includes.Contains("Modbus"))
                        addMenu = true;
                    else if((_Node.Mode == (int)DPI.Data.Modes.Modbus) && (_Node.Mode != (int)DPI.Data.Modes.ModbusTCP) && includes.Contains("ModbusRTU") )
                        addMenu = true;
                    else if ((_Node.Mode == (int)DPI.Data.Modes.ModbusTCP) && includes.Contains("ModbusTCP"))
                        addMenu = true;
                    else if (((_Node.Mode == (int)DPI.Data.Modes.RTSACP) || (_Node.Mode == (int)DPI.Data.Modes.RTSACPBluetooth))
                            && includes.Contains("RTSACP"))
                        addMenu = true;
                }
                else if (_Node != null)
                    addMenu = true;

                // A hidden submenu drops its whole subtree, because recursion only runs for added
                // items; children go into the new item's Children list.
                if (addMenu)
                {
                    ControlDefinitionData definitionData = GetContextMenuDefinitionData(definition);
                    menuList.Add(definitionData);
                    if (definition is MenuDefinition)
                        AddSubElements(definitionData.Children, definition.Children);
                }
            }

            // The list passed in is returned, now filled.
            return menuList;
        }

        /// <summary>
        /// To get context menu definition data
        /// </summary>
        /// <param name="contextMenuItem">MenuItemDefinition contextMenuItem</param>
        /// <returns>returns ControlDefinitionData</returns>
        private ControlDefinitionData GetContextMenuDefinitionData(MenuItemDefinition contextMenuItem)
        {
            // Copies the configuration item into a ControlDefinitionData and settles Enabled in
            // three steps: the item's Enabled value, then the PrivilegeIf feature check when set,
            // then UpdateMenuItems, whose assignments win wherever it makes them.
            ControlDefinitionData definitionData = new ControlDefinitionData();

            try
            {
                definitionData.Name = contextMenuItem.Name;
                definitionData.CommandName = contextMenuItem.CommandName;
                definitionData.CanPrint = contextMenuItem.CanPrint;
                definitionData.IncludeIf = contextMenuItem.IncludeIf;
                definitionData.Source = contextMenuItem.Source;
                definitionData.LaunchModeIf = contextMenuItem.LaunchModeIf;
                definitionData.LicensedIf = contextMenuItem.LicensedIf;
                definitionData.PrivilegeIf = contextMenuItem.PrivilegeIf;
                definitionData.ShortCutKey = contextMenuItem.ShortCutKey;
                definitionData.SmallIconPath = contextMenuItem.SmallIconPath;
                definitionData.DisabledIconPath = contextMenuItem.DisabledIconPath;
                definitionData.MouseoverIconPath = contextMenuItem.MouseoverIconPath;
                // Label in the configuration is a resource key, resolved to text here.
                definitionData.Label = ResourceProvider.GetString(contextMenuItem.Label);
                definitionData.Command = ContextMenuCommand;
                // Separators get no WidgetInfo, so their entries carry no command parameter; other
                // items carry their name, placeholder and a ContextMenu owner, which
                // ContextMenuMethod and UpdateEvent use to route the click.
                if (contextMenuItem.TypeOf != "MenuSeparator")
                {
                    definitionData.ObjectInfo = new WidgetInfo() { WidgetName = contextMenuItem.Name, ObjectInfo = contextMenuItem.PlaceHolder, PublishOwner = PublishType.ContextMenu };
                }
                definitionData.Command = ContextMenuCommand;
                definitionData.Enabled = contextMenuItem.Enabled;

                // FeatureManager decides privilege-gated items, though UpdateMenuItems below can
                // still change the result.
                if (!string.IsNullOrEmpty(contextMenuItem.PrivilegeIf))
                    definitionData.Enabled = FeatureManager.IsFeatureSetMatch(contextMenuItem.PrivilegeIf);

                UpdateMenuItems(contextMenuItem, definitionData);
            }
            catch (Exception ex)
            {
                // On an exception the partly filled item is still returned and added to the menu.
                DPI.Log.ErrorException("Error raised while getting definition of context menu", ex);
            }

            return definitionData;
        }

        /// <summary>
        /// To update menu items
        /// </summary>
        /// <param name="contextMenuItem">MenuItemDefinition contextMenuItem</param>
        /// <param name="controlDefinitionData">ControlDefinitionData controlDefinitionData</param>
        private void UpdateMenuItems(MenuItemDefinition contextMenuItem, ControlDefinitionData controlDefinitionData)
        {
            // Sets Enabled from the item's EnableIf keywords and the node, device and monitoring
            // state. Data monitoring disables every item. Otherwise branches are tried in order
            // and the first match decides; several tests use Contains, so order matters, for
            // example "NotDevice" is tested before the general "Device" rules and
            // "NotDataMonitoring" before "DataMonitoring".
            if (_IsDataMonitoring)
            {
                controlDefinitionData.Enabled = false;
            }
            else
            {
                if (_Node != null && !string.IsNullOrEmpty(contextMenuItem.EnableIf))
                {
                    bool ValueSet = false;
                    // On peripheral nodes an EnableIf containing "Comport" enables the item; if it
                    // also names HART, only the HART and HARTBurstDisabled modes keep it enabled.
                    if (_Node is IOPeriPheralNode && contextMenuItem.EnableIf.Contains("Comport") && !ValueSet)
                    {
                        // setting the menu item for the serial protocol node we need to take the command "Comports" here as
                        // we don't know the device that is going to be associated to this protocol node.
                        controlDefinitionData.Enabled = true;

                        if (contextMenuItem.EnableIf.Contains("HART"))
                            controlDefinitionData.Enabled = (((_Node.Mode == (int)DPI.Data.Modes.HART) || (_Node.Mode == (int)DPI.Data.Modes.HARTBurstDisabled)) ? true : false);

                    }
                    else if (contextMenuItem.EnableIf.Contains("NotDevice") && !string.IsNullOrEmpty(_DeviceTag))
                    {
                        // Items marked NotDevice are disabled once a device tag is set.
                        controlDefinitionData.Enabled = false;
                        return;
                    }
                    else if (contextMenuItem.EnableIf.Contains("SqlCeConnection"))
                    {
                        // SqlCeConnection items are enabled only for a server database connection;
                        // a null Database disables them.
                        controlDefinitionData.Enabled = (this.Database != null && this.Database.DatabaseConnectionType.Equals(DatabaseConnectionType.ServerDB)) ? true : false;
                    }
                    else if (_Node is DeviceNode && (_Node as DeviceNode).IsDBDeviceOpened && contextMenuItem.EnableIf.Equals("Device"))
                    {
                        // An item whose EnableIf is exactly "Device" is disabled while the device
                        // node is opened from the database.
                        controlDefinitionData.Enabled = false;
                        return;
                    }
                    else if (contextMenuItem.EnableIf.Equals("DatabaseTag") && _Node.Type != NodeTypes.Database
                        && _Node.DeviceTag == DPI.Common.DeviceTag.None)
                    {
                        // Exactly "DatabaseTag" is disabled on non-database nodes whose device tag
                        // is None.
                        controlDefinitionData.Enabled = false;
                        return;
                    }
                    else if (contextMenuItem.EnableIf.Contains("DatabaseTag"))
                    {
                        // Other DatabaseTag items need at least one value in the database's Tag
                        // column; then NotDataMonitoring also requires a device tag,
                        // DataMonitoring stays enabled because monitoring is off in this branch,
                        // and NotDevice disables when a device tag exists.
                        controlDefinitionData.Enabled = (this.Database != null && this.Database.ReadSingleColumnValues("Tag", "Tag").Count > 0 && !_IsDataMonitoring) ? true : false;
                        if (controlDefinitionData.Enabled)
                        {
                            if (contextMenuItem.EnableIf.Contains("NotDataMonitoring"))
                            {
                                controlDefinitionData.Enabled = (!string.IsNullOrEmpty(_DeviceTag) && !_IsDataMonitoring) ? true : false;
                                return;
                            }
                            else if (contextMenuItem.EnableIf.Contains("DataMonitoring"))
                            {
                                controlDefinitionData.Enabled = (!string.IsNullOrEmpty(_DeviceTag) && _IsDataMonitoring) ? false : true;
                                return;
                            }
                            else if (contextMenuItem.EnableIf.Contains("NotDevice") && !string.IsNullOrEmpty(_DeviceTag))
                            {
                                controlDefinitionData.Enabled = false;
                                return;
                            }

                        }
                    }
                    else if (contextMenuItem.EnableIf.Equals("NotDataMonitoring"))
                    {
                        // Exactly "NotDataMonitoring" enables the item, as monitoring is off in
                        // this branch.
                        controlDefinitionData.Enabled = _IsDataMonitoring ? false : true;
                        return;
                    }
                    else if (contextMenuItem.EnableIf.Contains("Device") && !string.IsNullOrEmpty(_DeviceTag) && _Node.DeviceTag != DPI.Common.DeviceTag.Untagged)
                    {
                        // A tagged device needs its identity tag to equal the node's display
                        // string and loaded widgets; then EnableDiableProtocolSpecificMenus
                        // decides by protocol, and otherwise the item is disabled.
                        if (!_IsDataMonitoring && _Device != null && _Device.Identity.DeviceTag.Equals((_Node as DeviceNode).DisplayString) && _Device.WidgetCollection.Count > 0)
                            EnableDiableProtocolSpecificMenus(contextMenuItem, controlDefinitionData);
                        else
                        {
                            controlDefinitionData.Enabled = false;
                            return;
                        }
                    }
                    else if (contextMenuItem.EnableIf.Contains("Device") && !string.IsNullOrEmpty(_DeviceTag) && _Node.DeviceTag == DPI.Common.DeviceTag.Untagged)
                    {
                        // On an untagged device an item is switched on only when the protocol is
                        // Modbus or HART and EnableIf names it; in every other case Enabled keeps
                        // the value set before this call.
                        if (_Device != null && _Device.Identity.DeviceTag.Equals((_Node as DeviceNode).DisplayString) && !(_Node as DeviceNode).IsDBDeviceOpened && _Device.WidgetCollection.Count > 0)
                        {
                            string protocolType = GetProtocolType(_Node as DeviceNode);
                            if (protocolType.Equals("Modbus") && contextMenuItem.EnableIf.Contains("Modbus"))
                                controlDefinitionData.Enabled = true;
                            else if (protocolType.Equals("HART") && contextMenuItem.EnableIf.Contains("HART"))
                                controlDefinitionData.Enabled = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(_DeviceName) && contextMenuItem.EnableIf.Contains(_DeviceName))
                    {
                        // Reached only when EnableIf names the device model, and the first term is
                        // already true, so the item ends up enabled.
                        controlDefinitionData.Enabled = (contextMenuItem.EnableIf.Contains(_DeviceName) || contextMenuItem.EnableIf.Contains(_Node.DeviceTag.ToString()) || contextMenuItem.EnableIf.Contains("Device") || contextMenuItem.EnableIf.Equals("DatabaseTag")) ? true : false;
                        return;
                    }
                    else
                    {
                        // Items whose EnableIf is exactly "HART" are disabled unless the node is
                        // in plain HART mode, so other HART modes such as burst enabled disable
                        // them too.
                        if (_Node.Mode != (int)DPI.Data.Modes.HART)
                        {
                            if (contextMenuItem.EnableIf.Equals(DPI.Data.Modes.HART.ToString()))
                            {
                                controlDefinitionData.Enabled = false;
                                return;
                            }
                        }

                        // NotSnapOn items are disabled under SnapOn; outside SnapOn they change
                        // only when NotDataMonitoring is also named and otherwise keep the earlier
                        // value. Items with none of these keywords copy the definition's Enabled.
                        if (contextMenuItem.EnableIf.Contains("NotSnapOn") && !DPI.Common.CurrentApplicationType.ISSNAPON)
                        {
                            if (contextMenuItem.EnableIf.Contains("NotDataMonitoring"))
                                controlDefinitionData.Enabled = _IsDataMonitoring == true ? false : true;
                        }
                        else if (contextMenuItem.EnableIf.Contains("NotSnapOn") && DPI.Common.CurrentApplicationType.ISSNAPON)
                        {
                            controlDefinitionData.Enabled = false;
                        }
                        else if (contextMenuItem.EnableIf.Contains("NotDataMonitoring"))
                        {
                            controlDefinitionData.Enabled = _IsDataMonitoring == true ? false : true;
                        }
                        else
                            controlDefinitionData.Enabled = contextMenuItem.Enabled;
                    }
                }
                else
                {
                    // Without EnableIf, an untagged node that is not a database device enables
                    // ModifyTag and DeleteTag regardless of the definition; elsewhere the
                    // definition's Enabled is used. LoadContextMenu returns before building items
                    // when _Node is null, so _Node is set whenever this branch runs.
                    if (_Node.Type != NodeTypes.DatabaseDevice && _Node.DeviceTag == DPI.Common.DeviceTag.Untagged)
                        controlDefinitionData.Enabled = (((contextMenuItem.Name == "ModifyTag") || (contextMenuItem.Name == "DeleteTag") || (contextMenuItem.Enabled)) && !_IsDataMonitoring);
                    else
                        controlDefinitionData.Enabled = contextMenuItem.Enabled && !_IsDataMonitoring;

                }
            }

        }

        /// <summary>
        /// Enables the item when the device's protocol (Modbus, HART, RS232, RTSACP or Fieldbus)
        /// appears in EnableIf, or when EnableIf is exactly "Device" for any of these protocols;
        /// every other case disables it. For example, protocol "RS232" with EnableIf "HART Device"
        /// is disabled.
        /// </summary>
        private void EnableDiableProtocolSpecificMenus(MenuItemDefinition contextMenuItem, ControlDefinitionData controlDefinitionData)
        {
            string protocolType = GetProtocolType(_Node as DeviceNode);
            if (protocolType.Equals("Modbus") && contextMenuItem.EnableIf.Contains("Modbus"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("HART") && contextMenuItem.EnableIf.Contains("HART"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("RS232") && contextMenuItem.EnableIf.Contains("RS232"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("RTSACP") && contextMenuItem.EnableIf.Contains("RTSACP"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("Fieldbus") && contextMenuItem.EnableIf.Contains("Fieldbus"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("HART") && contextMenuItem.EnableIf.Equals("Device"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("Modbus") && contextMenuItem.EnableIf.Equals("Device"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("Fieldbus") && contextMenuItem.EnableIf.Equals("Device"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("RS232") && contextMenuItem.EnableIf.Equals("Device"))
                controlDefinitionData.Enabled = true;
            else if (protocolType.Equals("RTSACP") && contextMenuItem.EnableIf.Equals("Device"))
                controlDefinitionData.Enabled = true;
            else
                controlDefinitionData.Enabled = false;
        }

        /// <summary>
        /// To launch communication protocol
        /// </summary>
        private void StartTrafficLogging()
        {
            // Creates the CLogCommunication view for this node. A peripheral node is used
            // directly; for a device node a peripheral node is built by
            // NetworkTopologyModel.CreateNode from the device model (passed three times), the
            // model plus "Icon", and the node's COM port. Other node types get no view, and
            // failures are only logged.
            try
            {
                IOPeriPheralNode ioPeriPheralNode = _Node as IOPeriPheralNode;
                if (ioPeriPheralNode != null)
                {
                    _liveCommunicationProtocolView = new CLogCommunication(UnityContainer, EventAggregator, ResourceProvider, ioPeriPheralNode);
                }
                else
                {
                    DeviceNode deviceNode = _Node as DeviceNode;
                    if (deviceNode != null)
                    {
                        IOPeriPheralNode clonedioPeriPheralNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", deviceNode.DeviceInfo.DeviceModel, deviceNode.DeviceInfo.DeviceModel, deviceNode.DeviceInfo.DeviceModel + "Icon", deviceNode.ComPort) as IOPeriPheralNode;
                        _liveCommunicationProtocolView = new CLogCommunication(UnityContainer, EventAggregator, ResourceProvider, clonedioPeriPheralNode);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// To create the context menu
        /// </summary>
        private void CreateContextMenu()
        {
            // Turns the top-level item list into a WPF ContextMenu; when the list is null or
            // empty, ContextMenu stays null.
            try
            {
                if (ContextMenuList != null && ContextMenuList.Count > 0)
                {
                    // StopRDMSlave is offered only on peripheral nodes whose connection type is
                    // the Modbus RTU slave serial type; everywhere else that top-level item is
                    // skipped.
                    bool isRDMSlaveMode = false;
                    IOPeriPheralNode node = _Node as IOPeriPheralNode;
                    if ((node != null) && (node.ConnectionProperties != null) && (node.ConnectionProperties.Count > 0) && node.ConnectionProperties["CONNECTIONTYPE"] == "dpi.modbus.serial.rtuSlave")
                    {
                        isRDMSlaveMode = true;
                    }

                    ContextMenu = new ContextMenu { BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(0.5, 0.5, 1, 1) };

                    // Items labelled "Separator" become WPF separators with negative vertical
                    // margins; all others become MenuItems bound to the shared command, with their
                    // WidgetInfo as command parameter.
                    ContextMenuList.ForEach(delegate (ControlDefinitionData CM)
                    {
                        if (isRDMSlaveMode || (!CM.Name.Equals("StopRDMSlave")))
                        {
                            if (CM != null && CM.Label != "Separator")
                            {
                                MenuItem menuItem = new MenuItem()
                                {

                                    Header = ResourceProvider.GetString(CM.Label),
                                    Command = CM.Command,

                                    CommandParameter = CM.ObjectInfo,
                                    IsEnabled = CM.Enabled
                                };

                                // Submenus are built from Children before the item is added to the
                                // menu.
                                if (CM.Children != null && CM.Children.Count > 0)
                                    CreateChildContextMenu(CM.Children, menuItem);

                                // Items that depend on polling are disabled while monitoring goes on.
                                if (CM.Enabled && IsItemDependsOnPolling(CM.Name))
                                {
                                    menuItem.IsEnabled = !_IsDataMonitoring;
                                }

                                ContextMenu.Items.Add(menuItem);
                            }
                            else if (CM != null && CM.Label == "Separator")
                            {
                                ContextMenu.Items.Add(new Separator() { Margin = new Thickness(0, -1, 0, -1) });
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// To check whether the menu item be available while monitoring or not
        /// </summary>
        /// <param name="menuItemName">menuItemName</param>
        /// <returns>returns bool</returns>
        private bool IsItemDependsOnPolling(string menuItemName)
        {
            // Returns true only for the seven names listed below; any other name, including null,
            // gives false.
            bool isPollingDependent = false;

            switch (menuItemName)
            {
                case "Calibration":
                case "ActuatorModeWindow":
                case "ActuatorModeXTERS232Window":
                case "SynchronizeClock":
                case "PortCalibrationWindow":
                case "ExtractDeviceInfo":
                case "DetailedSetUpWidget":
                    isPollingDependent = true;
                    break;
            }

            return isPollingDependent;
        }

        /// <summary>
        /// To create child context menu
        /// </summary>
        /// <param name="list">List<ControlDefinitionData> list</param>
        /// <param name="menuitem">MenuItem menuitem</param>
        private void CreateChildContextMenu(List<ControlDefinitionData> list, MenuItem menuitem)
        {
            // Builds nested MenuItems recursively. Unlike the top level, no separator,
            // StopRDMSlave or polling handling is applied, and an exception stops the remaining
            // siblings at that level and is logged, while a failure deeper down stops only that
            // deeper level.
            try
            {
                if (list != null && list.Count > 0)
                {
                    list.ForEach(delegate (ControlDefinitionData CM)
                    {
                        MenuItem menuItem = new MenuItem()
                        {
                            Header = ResourceProvider.GetString(CM.Label),
                            Command = CM.Command,
                            CommandParameter = CM.ObjectInfo,

                            IsEnabled = CM.Enabled
                        };
                        menuitem.Items.Add(menuItem);
                        if (CM.Children != null && CM.Children.Count > 0)
                            CreateChildContextMenu(CM.Children, menuItem);
                    });
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error occurred while creating context menu child.", ex);
            }
        }

        /// <summary>
        /// To get confirmation whether current device and tag is same and connected to the right device or not
        /// </summary>
        /// <param name="parameter">Action parameter</param>
        /// <returns>returns bool</returns>
        private bool IsCurrentDeviceAndTagMatching(object parameter)
        {
            // Returns true for non-device nodes and for ModifyTag or DeleteTag without contacting
            // hardware. Otherwise it connects to the device described by DeviceInfo, reads
            // VA_SoftwareVersionID, and compares the result with the stored software revision as
            // text. A null parameter, missing NetworkService or DeviceInfo, or a failed connection
            // gives false.
            bool IsMatching = false;
            DiagnosticInfo diagnosticInfo = new DiagnosticInfo() { StatusCode = StatusCode.Bad };
            IDataSourceConnector dc = null;
            DeviceNode deviceNode = _Node as DeviceNode;

            try
            {
                WidgetInfo PublishInfo = parameter as WidgetInfo;
                if (deviceNode != null)
                {
                    if (PublishInfo != null)
                    {
                        if (PublishInfo.WidgetName.Equals("ModifyTag") || PublishInfo.WidgetName.Equals("DeleteTag"))
                            IsMatching = true;
                        else
                        {
                            DPI.Common.NamedProperties datasourceProperties = deviceNode.DeviceInfo;
                            if (NetworkService == null || datasourceProperties == null)
                                return IsMatching;

                            diagnosticInfo = NetworkService.ConnectDevice(datasourceProperties.ToString(), ref dc);
                            if (StatusCode.IsGood(diagnosticInfo.StatusCode) && dc != null && dc.DataSource != null)
                            {
                                DPI.Data.Item item = new DPI.Data.Item("VA_SoftwareVersionID");
                                DPI.Data.ItemValueResult result = null;
                                DiagnosticInfo info = null;
                                OperationContext context = new OperationContext() { NumberOfRetry = 1 };
                                // The read allows one retry, and its status replaces the
                                // connection status.
                                diagnosticInfo.StatusCode = dc.DataSource.Read(context, item, out result, out info);
                                if (StatusCode.IsGood(diagnosticInfo.StatusCode))
                                {
                                    if (result != null && result.Value != null && deviceNode.DeviceInfo != null)
                                    {
                                        // Texts are compared exactly, so a stored revision whose
                                        // text is "5" matches only a read value whose ToString is
                                        // "5"; a difference shows the mismatch message,
                                        // disconnects and returns false. A read without a value
                                        // counts as a match.
                                        if (!deviceNode.DeviceInfo.SoftwareRevision.ToString().Equals(result.Value.ToString()))
                                        {
                                            VAMessageBox.Show(DPI.Controls.AppLocalizationConverter.AppResourceProvider, "res_DeviceMisMatch", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                                            dc.DataSource.Disconnect();
                                            dc = null;
                                            diagnosticInfo.StatusCode = StatusCode.Bad;
                                        }
                                        else
                                            IsMatching = true;
                                    }
                                    else
                                        IsMatching = true;
                                }
                                else
                                {
                                    // A failed read is treated as good, so the device is taken as
                                    // matching.
                                    diagnosticInfo.StatusCode = StatusCode.Good;
                                    IsMatching = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    IsMatching = true;
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised in IsCurrentDeviceAndTagMatching()", ex);
            }
            // After a logged exception, the value held so far is returned, false unless set
            // earlier.
            return IsMatching;
        }

        /// <summary>
        /// To launch the context menu
        /// </summary>
        /// <param name="parameter">Action parameter</param>
        public void ContextMenuMethod(object parameter)
        {
            // Command handler for every menu item; the parameter is the item's WidgetInfo. Nothing
            // happens unless the update event exists and the parameter is a WidgetInfo, so
            // separator parameters and null are ignored.
            try
            {
                if (_UpdateControlEvent != null && parameter != null && parameter is WidgetInfo)
                {
                    WidgetInfo PublishInfo = parameter as WidgetInfo;
                    if (PublishInfo != null && !string.IsNullOrEmpty(PublishInfo.WidgetName))
                    {
                        // EventName and ObjectNode are set on the same WidgetInfo the menu item
                        // holds as its parameter, so each later click overwrites these values on
                        // that object.
                        PublishInfo.EventName = "OnWidgetLaunchEvent";
                        PublishInfo.ObjectNode = _Node;

                        // Items not owned by the context menu, or whose placeholder is "widget",
                        // go to the event's subscribers; other context menu items are handled here
                        // directly by UpdateEvent without publishing.
                        if (PublishInfo.PublishOwner != PublishType.ContextMenu
                            || PublishInfo.ObjectInfo == "widget")
                        {
                            _UpdateControlEvent.Publish(PublishInfo);
                        }
                        else
                        {
                            UpdateEvent(PublishInfo);
                        }
                    }
                    else
                    {
                        // An item with no widget name shows the not-implemented message.
                        VAMessageBox.Show(this.ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised in ContextMenuMethod(object parameter)", ex);
            }
        }

        /// <summary>
        /// To update event
        /// </summary>
        /// <param name="widgetInfo">WidgetInfo widgetInfo</param>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // Handles launch requests from context menu items whose placeholder is not "widget",
            // both from direct calls and through the constructor's subscription; every other event
            // is ignored.
            try
            {
                if (widgetInfo != null && (widgetInfo.EventName == "OnWidgetLaunchEvent"))
                {
                    if (widgetInfo.PublishOwner == PublishType.ContextMenu)
                    {
                        if (_Node != null && widgetInfo.ObjectInfo != "widget")
                        {
                            // Each widget name maps to one action: a polling window, a tree
                            // refresh, an RDM slave stop, a tag or popup event, a device view
                            // launch, a communication viewer or a HART network rebuild.
                            switch (widgetInfo.WidgetName)
                            {
                                case "NewDevices":
                                    IOPeriPheralNode piperalNode = _Node as IOPeriPheralNode;
                                    if (piperalNode != null)
                                    {
                                        HandlePollingWindow(piperalNode);
                                    }
                                    break;
                                case "RefreshDevices":
                                    IOPeriPheralNode iPPNode = _Node as IOPeriPheralNode;
                                    if ((iPPNode != null) && (_UpdateControlEvent != null))
                                    {
                                        // The refresh request carries the peripheral node and its
                                        // COM port.
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnNavigationTreeRefreshEvent", ObjectNode = iPPNode, ObjectInfo = iPPNode.ComPort });
                                    }
                                    break;
                                case "StopRDMSlave":
                                    IOPeriPheralNode ioPerNode = _Node as IOPeriPheralNode;
                                    if (ioPerNode != null)
                                    {
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnNavigationTreeStopRDMSlaveEvent", ObjectNode = widgetInfo.ObjectNode, ObjectInfo = ioPerNode.ComPort });
                                    }
                                    break;
                                case "LiveCommunicationProtocolViewer":
                                    IOPeriPheralNode ioPeripheralNode = _Node as IOPeriPheralNode;
                                    // Only one live viewer is kept per COM port; an existing one
                                    // is brought to front instead of opening another.
                                    if (ioPeripheralNode != null && !CheckForExistingCommunicationViewer(ioPeripheralNode.ComPort))
                                    {
                                        new LiveCommunicationProtocolView(UnityContainer, EventAggregator, ResourceProvider, ioPeripheralNode);
                                    }
                                    break;
                                case "NewHartTag":
                                case "NewXTERS232Tag":
                                case "CheckNetwork":
                                case "NewModbusTag":
                                case "CloseTag":
                                case "NewFFTag":
                                case "ModifyTag":
                                case "NewRTSACPBluetoothTag":
                                    // These names are republished as events whose name is the
                                    // widget name itself, with this node attached.
                                    if (_UpdateControlEvent != null)
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = widgetInfo.WidgetName, ObjectNode = _Node });
                                    break;
                                case "DeleteTag":
                                    // The delete request carries the node Guid as text and
                                    // WidgetName "false".
                                    if (_UpdateControlEvent != null)
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = _Node.Guid.ToString(), WidgetName = "false" });
                                    break;
                                case "SecurityGroups":
                                case "RepairDatabase":
                                case "CustomReport":
                                case "ProtocolMode":
                                case "WriteProtect":
                                case "ActuatorDisplayScreenshotWindow":
                                case "Preferences":
                                case "BatchRunner":
                                case "QuickReport":
                                case "HistoryLogs":
                                case "TagGroupNames":
                                case "ImportTagData":
                                case "ExportTagData":
                                case "ConvertToTEC2":
                                case "OpenOrModifyTag":
                                case "CompactDatabase":
                                case "Exit":
                                case "SwitchtoDatabase":
                                case "TagGroupSelections":
                                case "DetailedHistoryLogs":
                                    // These names are passed as plain strings to the device view
                                    // launch event.
                                    if (_LaunchDeviceViewEvent != null)
                                    {
                                        _LaunchDeviceViewEvent.Publish(widgetInfo.WidgetName);
                                    }
                                    break;
                                case "ActuatorModeWindow":
                                case "AnalogInput1CalibrationWindow":
                                case "AnalogInput2CalibrationWindow":
                                case "AnalogOutputCalibrationWindow":
                                case "AnalogOutput1CalibrationWindow":
                                case "AnalogOutput2CalibrationWindow":
                                case "AnalogTorquePotInputCalibrationWindow":
                                case "ActuatorModeWindowXTERS232":
                                    // Calibration and actuator mode windows open as popups through
                                    // the update event.
                                    _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnVAPopupLaunchEvent", ObjectNode = widgetInfo.ObjectNode, WidgetName = widgetInfo.WidgetName });
                                    break;
                                case "Rebuild":
                                    IOPeriPheralNode iOPP = _Node as IOPeriPheralNode;
                                    if (iOPP != null)
                                    {
                                        // A HART network rebuild starts only if the network
                                        // service reports the port in the connection properties
                                        // free; the view is created and disposed in one statement,
                                        // otherwise the service's AdditionalInfo text is shown.
                                        DiagnosticInfo diagnosticInfo = NetworkService.IsComPortFree(iOPP.ConnectionProperties.ToString());
                                        if (StatusCode.IsGood(diagnosticInfo.StatusCode))
                                            new RebuildHartNetworkView(UnityContainer, EventAggregator, ResourceProvider, widgetInfo.ObjectNode).Dispose();
                                        else
                                            VAMessageBox.Show(ResourceProvider, diagnosticInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                                    }
                                    break;
                                default:

                                    // Names not listed above open a popup only when their
                                    // placeholder is "window"; others do nothing.
                                    if (widgetInfo.ObjectInfo == "window")
                                    {
                                        if (_UpdateControlEvent != null)
                                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnVAPopupLaunchEvent", ObjectNode = widgetInfo.ObjectNode, WidgetName = widgetInfo.WidgetName });
                                    }
                                    break;
                            }
                            if (_UpdateControlEvent != null)
                            {
                                // After any handled context menu action the instance stops
                                // listening, so later published launch events no longer reach it.
                                _UpdateControlEvent.Unsubscribe(UpdateEvent);
                            }
                            widgetInfo = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// To check whether the selected com port have a live communication view is open or not
        /// </summary>
        /// <param name="comPort">comPort</param>
        /// <returns>returns bool</returns>
        private bool CheckForExistingCommunicationViewer(string comPort)
        {
            // Scans the application's open windows for a LiveCommunicationProtocolView on the same
            // COM port, activates the first one found and returns true; with at most one open
            // window the scan is skipped and false is returned.
            bool isOpen = false;
            if (System.Windows.Application.Current.Windows.Count > 1)
            {
                foreach (var item in System.Windows.Application.Current.Windows)
                {
                    LiveCommunicationProtocolView liveCommunicationView = item as LiveCommunicationProtocolView;
                    if (liveCommunicationView != null && comPort == liveCommunicationView.ComPort)
                    {
                        isOpen = true;
                        liveCommunicationView.Activate();
                        break;
                    }
                }
            }
            return isOpen;
        }



        #endregion

        #endregion
    }
}
