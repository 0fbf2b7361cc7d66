/*
 * Builds the menu tree for the currently selected node from the "navigationSection" of an XML
 * configuration file, and keeps each entry's label and enabled state in step with device,
 * monitoring, database and application state. The constructor subscribes UpdateEvent to the
 * inherited update-control event and performs a first load. Later events change _Node, _FilePath,
 * _IsDeviceOpened or _IsDataMonitoring, then rebuild the list through LoadMenuItems and raise
 * Refresh. LoadMenuItems picks a menu group by node type and device model. AddSubElements filters
 * items by their VisibleIf terms, and GetMenuDefinitionData turns each kept item into a
 * ControlDefinitionData whose Enabled flag is worked out by UpdateMenuItems and its helpers.
 * Clicking an entry runs MenuItemMethod, which either opens a document, dispatches the item
 * locally through UpdateEvent, or publishes it.
 */
using DPI;
using DPI.Application;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Localization;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Views;
using PRINENOR.Database;
using DPI.Windows;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// a view model for menu items layout.
    /// </summary>
    public class MenuViewModel : BaseViewModel
    {
        #region Variables

        /// <summary>
        /// The node the menu is built for, replaced only by OnNodeDefinitionEvent or
        /// OnUpdateUIEvent when they carry a non-null ObjectNode. While it is null, AddSubElements
        /// adds no items at all, because both of its inclusion branches require a node.
        /// </summary>
        private INode _Node;
        /// <summary>
        /// Set true by OnDeviceLoadedUpdateEvent and false by CloseTag. Many EnableIf rules disable
        /// items while a device is open, or enable them only then.
        /// </summary>
        private bool _IsDeviceOpened;
        /// <summary>
        /// Taken from the string form of ObjectNode in the monitoring, widget-loaded and
        /// device-loaded events. Any text that does not parse as a boolean leaves it false.
        /// </summary>
        private bool _IsDataMonitoring;
        /// <summary>
        /// Children of the group chosen by the last successful load. It is kept so that
        /// OnLanguageChanged can re-resolve labels against the same configuration items, and it is
        /// null when the named group was not found.
        /// </summary>
        private ReadOnlyObservableConfigurationElementCollection _InitialMenuItems;
        /// <summary>
        /// Relative path of the menu configuration, resolved through App.GetAbsoultePath on every
        /// load. An OnUpdateUIEvent whose ObjectInfo names a different path replaces it.
        /// </summary>
        private string _FilePath = string.Empty;
        /// <summary>
        /// Holds the last non-empty device model seen by LoadMenuItems. It is not reset when the
        /// node changes to one without a model.
        /// </summary>
        private string _DeviceName = string.Empty;
        private List<ControlDefinitionData> _MenuList = null;

        #endregion

        #region Events

        /// <summary>
        /// Raised through RefreshView after the menu has been rebuilt or its feature states
        /// updated, so the view can rebind. Dispose drops all handlers.
        /// </summary>
        public event OnRefreshDelegate Refresh;

        #endregion

        #region ICommand

        /// <summary>
        /// One command instance shared by every menu entry. Its handler, MenuItemMethod, acts only
        /// on a WidgetInfo parameter.
        /// </summary>
        public DelegateCommand<object> MenuItmCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning raises PropertyChanged, but in-place changes to the list raise nothing.
        /// LoadMenuItems assigns a fresh empty list and fills it afterwards, so the notice fires
        /// before the items exist; the event handlers that rebuild the menu follow with
        /// RefreshView.
        /// </summary>
        public List<ControlDefinitionData> MenuList
        {
            get { return _MenuList; }
            set
            {
                _MenuList = value;
                OnPropertyChanged("MenuList");
            }
        }

        #endregion

        /// <summary>
        /// Order matters here: the path and the command must be set before LoadMenuItems, because
        /// the load reads the path and copies the command into every entry.
        /// </summary>
        public MenuViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
           : base(unityContainer, eventAggregator, resourceProvider)
        {
            _FilePath = "Repositories\\FrameworkConfiguration.xml";
            MenuItmCommand = new DelegateCommand<object>(MenuItemMethod);

            // The update-control event comes from the base class. Without it the view model never
            // receives node, device or menu events, and MenuItemMethod ignores every click.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }

            // Kept for PublishInfoMessageEvent, which does nothing while this is null.
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();

            // _Node is still null at this point, so this first load reads the main group but
            // produces an empty MenuList; the real menu appears after a node arrives through
            // UpdateEvent.
            LoadMenuItems();
        }

        /// <summary>
        /// Chooses a menu group name, looks it up in the freshly loaded section and rebuilds
        /// MenuList from its children. An early return leaves both MenuList and _InitialMenuItems
        /// as they were. Any exception is logged and swallowed, which can leave a new, partly
        /// filled list in place.
        /// </summary>
        private void LoadMenuItems()
        {
            try
            {
                MenuGroupDefinition menuGroupDef = null;
                // A new Configuration object is built and loaded on every call, so RemoveMenuItems
                // below only alters the section read for this load.
                Section navigationSection = GetMenuSection();

                if (navigationSection == null)
                    return;

                // Non-device nodes, including a null node, use "MainMenuGroup". If that group is
                // missing, the previous menu stays in place.
                if (!(_Node is DeviceNode))
                {
                    menuGroupDef = navigationSection.GetElement("MainMenuGroup") as MenuGroupDefinition;

                    if (menuGroupDef == null)
                        return;
                }

                if (_Node is DeviceNode)
                {
                    menuGroupDef = null;
                    DeviceNode deviceNode = _Node as DeviceNode;

                    // Only a non-empty model overwrites the stored name.
                    if (deviceNode.DeviceInfo != null && !string.IsNullOrEmpty(deviceNode.DeviceInfo.DeviceModel))
                    {
                        _DeviceName = deviceNode.DeviceInfo.DeviceModel;
                    }

                    // Fallback name, kept when no model test below matches or when a
                    // protocol-specific branch finds no matching code.
                    string deviceMenuGroup = "DeviceMenuGroup";

                    // These tests use substring matching and the first match wins, so the order is
                    // significant. "TEC2000" and "TEC2Legacy" are tested before "TEC2" because a
                    // model containing either also contains "TEC2". A model "TEC2Legacy-X", for
                    // example, maps to "Model500DeviceMenuGroup". A null DeviceModel makes
                    // Contains throw, the catch logs it, and the menu is not rebuilt.
                    if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("BIFFIEOL"))
                    {
                        deviceMenuGroup = "BIFFIEOLDeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2000"))
                    {
                        deviceMenuGroup = "TEC2000DeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2Legacy"))
                    {
                        deviceMenuGroup = "Model500DeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2"))
                    {
                        deviceMenuGroup = "TEC2DeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("EHO"))
                    {
                        deviceMenuGroup = "EHODeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("MPA"))
                    {
                        deviceMenuGroup = "MPADeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("M2CP"))
                    {
                        // Only software revision 361 gets a group of its own, named
                        // "M2CP361DeviceMenuGroup"; every other revision shares
                        // "M2CPDeviceMenuGroup".
                        if (deviceNode.DeviceInfo.SoftwareRevision == 361)
                        {
                            deviceMenuGroup = "M2CP" + deviceNode.DeviceInfo.SoftwareRevision.ToString() + "DeviceMenuGroup";
                        }
                        else
                        {
                            deviceMenuGroup = "M2CPDeviceMenuGroup";
                        }
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("RTS"))
                    {
                        deviceMenuGroup = "RTSDeviceMenuGroup";

                        // For RTS devices reached over these two connection types, or using the
                        // RTSACP protocol, the items named in the application property
                        // "MenuNamesToHide" are disabled in the loaded group before it is read.
                        if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") || deviceNode.DeviceInfo.ProtocolType.Equals((ProtocolType.RTSACP).ToString()))
                        {
                            if (Application.Current.Properties["MenuNamesToHide"] != null)
                            {
                                string menuNamesToHide = Convert.ToString(Application.Current.Properties["MenuNamesToHide"]);

                                if (!string.IsNullOrEmpty(menuNamesToHide))
                                {
                                    // Everything after the last comma is dropped before splitting.
                                    // "A,B," gives ["A","B"], while "A,B" gives only ["A"]. A
                                    // value with no comma makes Remove(-1) throw, and the outer
                                    // catch logs it. Names are not trimmed, so " B" does not match
                                    // "B".
                                    string[] menuItems = menuNamesToHide.Remove(menuNamesToHide.LastIndexOf(',')).Split(',');

                                    RemoveMenuItems(navigationSection.GetElement(deviceMenuGroup) as MenuGroupDefinition, menuItems);
                                }
                            }
                        }
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("HQDCM33"))
                    {
                        deviceMenuGroup = "HQDCM33DeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("HQDCM32"))
                    {
                        deviceMenuGroup = "HQDCM32DeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("AMSUNKNOWN"))
                    {
                        deviceMenuGroup = "AMSUNKNOWNDeviceMenuGroup";
                    }
                    else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("XTE3000"))
                    {
                        // The XTE3000 group depends first on the protocol and then on type codes
                        // or revisions. Under HART, Modbus or RS232, a device whose numbers match
                        // neither list keeps "DeviceMenuGroup"; any other protocol falls back to
                        // the legacy group.
                        string protocol = GetProtocolType(_Node as DeviceNode);
                        if (protocol.Equals("HART"))
                        {
                            // Under HART, any one of three tests is enough: the type code as a
                            // number, its decimal text, or the software revision.
                            if (deviceNode.DeviceInfo.DeviceTypeCode.Equals(127) || deviceNode.DeviceInfo.DeviceTypeCode.ToString().Equals("46975") || deviceNode.DeviceInfo.SoftwareRevision.Equals(36866))
                            {
                                deviceMenuGroup = "XTE3000DeviceMenuGroup";
                            }
                            else if (deviceNode.DeviceInfo.DeviceTypeCode.Equals(126) || deviceNode.DeviceInfo.DeviceTypeCode.ToString().Equals("46974") || deviceNode.DeviceInfo.SoftwareRevision.Equals(36864))
                            {
                                deviceMenuGroup = "XTE3000LegacyDeviceMenuGroup";
                            }
                        }
                        else if (protocol.Equals("Modbus"))
                        {
                            // Under Modbus, only the software revision is consulted.
                            if (deviceNode.DeviceInfo.SoftwareRevision == 36866)
                            {
                                deviceMenuGroup = "XTE3000DeviceMenuGroup";
                            }
                            else if (deviceNode.DeviceInfo.SoftwareRevision == 36864)
                            {
                                deviceMenuGroup = "XTE3000LegacyDeviceMenuGroup";
                            }
                        }
                        else if (protocol.Equals("RS232"))
                        {
                            // Under RS232, either DeviceCode or SoftwareRevision can select the
                            // group.
                            if (deviceNode.DeviceInfo.DeviceCode.Equals(36866) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36866))
                            {
                                deviceMenuGroup = "XTE3000DeviceMenuGroup";
                            }
                            else if (deviceNode.DeviceInfo.DeviceCode.Equals(36864) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36864))
                            {
                                deviceMenuGroup = "XTE3000LegacyDeviceMenuGroup";
                            }
                        }
                        else
                        {
                            deviceMenuGroup = "XTE3000LegacyDeviceMenuGroup";
                        }
                    }
                    else
                    {
                        // ICON3000 and ICON2000 models share one selection. Only RS232 can pick
                        // "ICON2000LegacyDeviceMenuGroup", and only for code or revision 36863.
                        // With an unknown protocol, even an ICON2000 model gets
                        // "ICON3000LegacyDeviceMenuGroup".
                        if (deviceNode != null && deviceNode.DeviceInfo != null && (deviceNode.DeviceInfo.DeviceModel.Contains("ICON3000") || deviceNode.DeviceInfo.DeviceModel.Contains("ICON2000")))
                        {
                            string protocol = GetProtocolType(_Node as DeviceNode);
                            if (protocol.Equals("HART"))
                            {
                                if (deviceNode.DeviceInfo.DeviceTypeCode.Equals(127) || deviceNode.DeviceInfo.DeviceTypeCode.ToString().Equals("46975") || deviceNode.DeviceInfo.SoftwareRevision.Equals(36867))
                                {
                                    deviceMenuGroup = "ICON3000DeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.DeviceTypeCode.Equals(126) || deviceNode.DeviceInfo.DeviceTypeCode.ToString().Equals("46974") || deviceNode.DeviceInfo.SoftwareRevision.Equals(36865))
                                {
                                    deviceMenuGroup = "ICON3000LegacyDeviceMenuGroup";
                                }
                            }
                            else if (protocol.Equals("Modbus"))
                            {
                                if (deviceNode.DeviceInfo.SoftwareRevision == 36867)
                                {
                                    deviceMenuGroup = "ICON3000DeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.SoftwareRevision == 36865)
                                {
                                    deviceMenuGroup = "ICON3000LegacyDeviceMenuGroup";
                                }
                            }
                            else if (protocol.Equals("RS232"))
                            {
                                if (deviceNode.DeviceInfo.DeviceCode.Equals(36867) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36867))
                                {
                                    deviceMenuGroup = "ICON3000DeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.DeviceCode.Equals(36865) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36865))
                                {
                                    deviceMenuGroup = "ICON3000LegacyDeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.DeviceCode.Equals(36863) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36863))
                                {
                                    deviceMenuGroup = "ICON2000LegacyDeviceMenuGroup";
                                }
                            }
                            else
                            {
                                deviceMenuGroup = "ICON3000LegacyDeviceMenuGroup";
                            }
                        }
                        else if (deviceNode is not null && deviceNode.DeviceInfo is not null && deviceNode.DeviceInfo.DeviceModel.Contains("EFS"))
                        {
                            // Under RS232, the EFS group is chosen by code, and unmatched codes
                            // keep the fallback name. Every other protocol gets
                            // "EFSDeviceMenuGroup".
                            if (GetProtocolType(_Node as DeviceNode).Equals("RS232"))
                            {
                                if (deviceNode.DeviceInfo.DeviceCode.Equals(36869) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36869))
                                {
                                    deviceMenuGroup = "EFSDeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.DeviceCode.Equals(36868) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36868))
                                {
                                    deviceMenuGroup = "EFS2000DeviceMenuGroup";
                                }
                            }
                            else
                            {
                                deviceMenuGroup = "EFSDeviceMenuGroup";
                            }
                        }
                        else if (deviceNode is not null && deviceNode.DeviceInfo is not null && deviceNode.DeviceInfo.DeviceModel.Contains("F01"))
                        {
                            // F01 follows the same pattern as EFS: under RS232 the group is picked
                            // by code, and every other protocol gets "F01DeviceMenuGroup".
                            if (GetProtocolType(_Node as DeviceNode).Equals("RS232"))
                            {
                                if (deviceNode.DeviceInfo.DeviceCode.Equals(36871) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36871))
                                {
                                    deviceMenuGroup = "F01DeviceMenuGroup";
                                }
                                else if (deviceNode.DeviceInfo.DeviceCode.Equals(36870) || deviceNode.DeviceInfo.SoftwareRevision.Equals(36870))
                                {
                                    deviceMenuGroup = "F012000DeviceMenuGroup";
                                }
                            }
                            else
                            {
                                deviceMenuGroup = "F01DeviceMenuGroup";
                            }
                        }
                    }

                    // A name absent from the section yields null here. That leaves
                    // _InitialMenuItems null and MenuList empty.
                    menuGroupDef = navigationSection.GetElement(deviceMenuGroup) as MenuGroupDefinition;
                }

                // Stored for OnLanguageChanged, which walks these configuration items in parallel
                // with the built entries.
                _InitialMenuItems = menuGroupDef?.Children;

                // A new list on every load discards the previous entries, so all enabled states
                // are recomputed from the current flags.
                MenuList = new List<ControlDefinitionData>();

                AddSubElements(MenuList, _InitialMenuItems);
            }
            catch (Exception ex)
            {
                Log.ErrorException("LoadMenuItems: ", ex);
            }
        }

        /// <summary>
        /// Walks the whole element tree depth-first and disables every MenuItemDefinition whose
        /// name exactly matches one of the given names. Matched items stay in the menu. Clearing
        /// EnableIf matters: with it empty, HandleSoloMenus copies the now false Enabled value
        /// instead of applying an EnableIf rule that could turn the item back on.
        /// </summary>
        private void RemoveMenuItems(IConfigurationElement Element, string[] MenuItems)
        {
            foreach (IConfigurationElement element in Element.Children)
            {
                if ((element is MenuItemDefinition) && MenuItems.Contains(element.Name))
                {
                    (element as MenuItemDefinition).EnableIf = string.Empty;
                    (element as MenuItemDefinition).Enabled = false;
                }
                // The walk descends into every element that has children, whether it matched or
                // not, so nested items are reached too.
                if (element.Children.Count > 0)
                {
                    RemoveMenuItems(element, MenuItems);
                }
            }
        }

        /// <summary>
        /// Gets the menu section.
        /// </summary>
        private Section GetMenuSection()
        {
            // Returns the "navigationSection" of the configuration at _FilePath, or whatever
            // GetSection yields when the section is absent. LoadMenuItems treats a null result as
            // "nothing to show".
            DPI.Configuration.Configuration configuration = new();

            configuration.Load(App.GetAbsoultePath(_FilePath));

            return configuration.GetSection("navigationSection");
        }

        /// <summary>
        /// Appends the visible items of the collection to menuList and recurses into submenus. A
        /// skipped parent takes its whole subtree with it. Each element is cast to
        /// MenuItemDefinition, so any other element type throws, and LoadMenuItems logs it. A null
        /// collection adds nothing. The same list instance is returned.
        /// </summary>
        private List<ControlDefinitionData> AddSubElements(List<ControlDefinitionData> menuList, DPI.Configuration.ReadOnlyObservableConfigurationElementCollection collection)
        {
            if (collection != null)
            {
                bool isAddToList = false;
                List<String> visibleIfList;
                foreach (IConfigurationElement element in collection)
                {
                    MenuItemDefinition menuItem = (MenuItemDefinition)element;
                    isAddToList = false;

                    // VisibleIf is a list of terms joined by "OR" and trimmed. "NotSnapOn OR
                    // RS232", for example, becomes ["NotSnapOn", "RS232"]. The groups of tests
                    // below are independent and only ever set the flag to true, so a single
                    // matching term is enough to show the item.
                    if (!string.IsNullOrEmpty(menuItem.VisibleIf) && _Node != null)
                    {
                        visibleIfList = menuItem.VisibleIf.Split(new[] { "OR" }, StringSplitOptions.None).Select(item => item.Trim()).ToList();

                        // Application-type terms. For example, "NotSnapOn" shows the item whenever
                        // the application is not SnapOn, whatever the node mode.
                        if (!CurrentApplicationType.ISSNAPON && visibleIfList.Contains("NotSnapOn"))
                        {
                            isAddToList = true;
                        }
                        else if (CurrentApplicationType.ISSNAPON && visibleIfList.Contains("SnapOn"))
                        {
                            isAddToList = true;
                        }
                        else if (!CurrentApplicationType.ISDTM && visibleIfList.Contains("NotDtm"))
                        {
                            isAddToList = true;
                        }

                        // Node-mode terms: each one shows the item only when the node is in the
                        // matching peripheral mode.
                        if (_Node.Mode == (int)PeripheralConstants.RS232COM_MODE || _Node.Mode == (int)PeripheralConstants.RS232DEVICE_MODE)
                        {
                            if (visibleIfList.Contains("RS232"))
                            {
                                isAddToList = true;
                            }
                        }

                        //ModeFieldbus Device SNAP-ON
                        if (_Node.Mode == (int)PeripheralConstants.FFSNAPON_MODE && visibleIfList.Contains("FFSNAPON"))
                        {
                            isAddToList = true;
                        }
                        //Mode Fieldbus Device SOLO
                        else if (_Node.Mode == (int)PeripheralConstants.FFPORT_MODE || _Node.Mode == (int)PeripheralConstants.FFRESOURCE_MODE || _Node.Mode == (int)PeripheralConstants.FF_EXTERNALPORT_MODE)
                        {
                            if (visibleIfList.Contains("FFSOLO"))
                            {
                                isAddToList = true;
                            }
                        }
                        //HART Device
                        if (_Node.Mode == (int)PeripheralConstants.MODEM_MODE || _Node.Mode == (int)PeripheralConstants.HARTCHANNEL_MODE || _Node.Mode == (int)PeripheralConstants.MUX_MODE || _Node.Mode == (int)PeripheralConstants.CS340_MULTIPLEXER)
                        {
                            if (visibleIfList.Contains("HART"))
                            {
                                isAddToList = true;
                            }
                        }

                        // "ModbusRTU" can match only in MODBUSDEVICE_MODE, "ModbusTCP" only in
                        // MODBUS_TCP_MODE, and "RTSACP" in either RTS mode.
                        if (_Node.Mode == (int)PeripheralConstants.MODBUSDEVICE_MODE && visibleIfList.Contains("Modbus"))
                        {
                            isAddToList = true;
                        }
                        else if (_Node.Mode == (int)PeripheralConstants.MODBUSDEVICE_MODE && _Node.Mode != (int)PeripheralConstants.MODBUS_TCP_MODE && visibleIfList.Contains("ModbusRTU"))
                        {
                            isAddToList = true;
                        }
                        else if (_Node.Mode == (int)PeripheralConstants.MODBUS_TCP_MODE && visibleIfList.Contains("ModbusTCP"))
                        {
                            isAddToList = true;
                        }
                        else if ((_Node.Mode == (int)PeripheralConstants.RTSMAIN_MODE || _Node.Mode == (int)PeripheralConstants.RTSCONNECTION_MODE) && visibleIfList.Contains("RTSACP"))
                        {
                            isAddToList = true;
                        }
                    }
                    else if (_Node != null)
                    {
                        isAddToList = true;
                    }

                    // A submenu recurses into its own children, appending them to the new entry's
                    // Children list, so the same visibility rules apply at every depth.
                    if (isAddToList)
                    {
                        ControlDefinitionData menuDefinitionData = GetMenuDefinitionData(menuItem);
                        menuList.Add(menuDefinitionData);

                        if (menuItem is MenuDefinition)
                        {
                            AddSubElements(menuDefinitionData.Children, menuItem.Children);
                        }
                    }
                }
            }
            return menuList;
        }

        /// <summary>
        /// Determines whether the menu item depends on polling.
        /// </summary>
        /// <param name="menuItemName">Name of the menu item.</param>
        private bool IsItemDependsOnPolling(string menuItemName)
        {
            // Exact, case-sensitive match against a fixed set of five names. Any other name,
            // including null, gives false.
            bool isDependent = false;

            if (menuItemName == "Calibration" || menuItemName == "ActuatorModeWindow" || menuItemName == "ActuatorModeXTERS232Window" || menuItemName == "SynchronizeClock" || menuItemName == "PortCalibrationWindow")
            {
                isDependent = true;
            }

            return isDependent;
        }

        /// <summary>
        /// Gets the menu definition data.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        private ControlDefinitionData GetMenuDefinitionData(MenuItemDefinition menuItem)
        {
            // Copies the configuration item into a new entry and works out its enabled state. The
            // label is the item's Label used as a resource key. Later steps override earlier ones:
            // PrivilegeIf replaces the configured value, and UpdateMenuItems runs only when no
            // privilege is required or the privilege matched. The license check can then only
            // disable.
            ControlDefinitionData controlDefinitionData = new();

            controlDefinitionData.Name = menuItem.Name;
            controlDefinitionData.CommandName = menuItem.CommandName;
            controlDefinitionData.CanPrint = menuItem.CanPrint;
            controlDefinitionData.IncludeIf = menuItem.IncludeIf;
            controlDefinitionData.Source = menuItem.Source;
            controlDefinitionData.LaunchModeIf = menuItem.LaunchModeIf;
            controlDefinitionData.LicensedIf = menuItem.LicensedIf;
            controlDefinitionData.PrivilegeIf = menuItem.PrivilegeIf;
            controlDefinitionData.ShortCutKey = menuItem.ShortCutKey;
            controlDefinitionData.SmallIconPath = menuItem.SmallIconPath;
            controlDefinitionData.DisabledIconPath = menuItem.DisabledIconPath;
            controlDefinitionData.MouseoverIconPath = menuItem.MouseoverIconPath;
            controlDefinitionData.Label = ResourceProvider.GetString(menuItem.Label);
            controlDefinitionData.Command = MenuItmCommand;
            // Separators get no WidgetInfo. For other items, ObjectNode holds the configuration
            // item itself, which ProcessDocumentAttribute reads for DocumentPath when the entry is
            // clicked.
            if (menuItem.TypeOf != "MenuSeparator")
            {
                controlDefinitionData.ObjectInfo = new WidgetInfo
                {
                    WidgetName = menuItem.Name,
                    ObjectInfo = menuItem.PlaceHolder,
                    ObjectNode = menuItem,
                    PublishOwner = PublishType.Menu
                };
            }
            controlDefinitionData.Command = MenuItmCommand;
            controlDefinitionData.Enabled = menuItem.Enabled;
            controlDefinitionData.EnableIf = menuItem.EnableIf;

            if (!string.IsNullOrEmpty(menuItem.PrivilegeIf))
            {
                // Example: with PrivilegeIf set and no feature match, Enabled becomes false and
                // UpdateMenuItems is skipped, so no later rule re-enables the item.
                controlDefinitionData.Enabled = FeatureManager.IsFeatureSetMatch(menuItem.PrivilegeIf);
            }

            if (string.IsNullOrEmpty(menuItem.PrivilegeIf) || controlDefinitionData.Enabled)
            {
                UpdateMenuItems(menuItem, controlDefinitionData);
            }

            if (menuItem.Name.Equals("RTSDefaultPassword"))
            {
                bool flag = false;
                // The item is disabled only when the out flag comes back true and the feature is
                // reported unlicensed; otherwise its earlier state stands.
                bool isLicensed = LicenseManager.IsThisFeatureLicensed("Service", out flag);
                if (flag && (isLicensed == false))
                {
                    controlDefinitionData.Enabled = false;
                }
            }

            return controlDefinitionData;
        }

        /// <summary>
        /// update enable capability for child nodes
        /// </summary>
        private void UpdateMenuItems(MenuItemDefinition menuItem, ControlDefinitionData controlDefinitionData)
        {
            HandleSoloMenus(menuItem, controlDefinitionData);

            if (!string.IsNullOrEmpty(menuItem.EnableIf))
            {
                // Contains("SnapOn") is also true for "NotSnapOn", so in a SnapOn application
                // either term sends the item to HandleSnapOnAndDtmItems. For example, "NotSnapOn"
                // in a SnapOn application ends up disabled. Outside SnapOn and DTM applications,
                // nothing here runs.
                if ((menuItem.EnableIf.Contains("SnapOn") && CurrentApplicationType.ISSNAPON) ||
                    (menuItem.EnableIf.Contains("NotSnapOn") && CurrentApplicationType.ISSNAPON) ||
                    (menuItem.EnableIf.Contains("NotDTM") && CurrentApplicationType.ISDTM))
                {
                    HandleSnapOnAndDtmItems(menuItem, controlDefinitionData);
                }
            }

            // The label names the current connection type, and the item is disabled while a device
            // is open. For any other connection type, the label and state computed earlier are
            // kept.
            if (menuItem.Name == "SwitchtoDatabase")
            {
                if (Database.DatabaseConnectionType.Equals(DatabaseConnectionType.SqlServer))
                {
                    controlDefinitionData.Label = ResourceProvider.GetString("res_SwitchtoSQLServer");
                    controlDefinitionData.Enabled = !_IsDeviceOpened && menuItem.Enabled;
                }
                else if (Database.DatabaseConnectionType.Equals(DatabaseConnectionType.SqlServerCE))
                {
                    controlDefinitionData.Label = ResourceProvider.GetString("res_SwitchtoSQLCE");
                    controlDefinitionData.Enabled = !_IsDeviceOpened && menuItem.Enabled;
                }
            }
            // In a DTM application, Exit always takes the "res_Exit" label.
            if (CurrentApplicationType.ISDTM && menuItem.Name.Equals("Exit"))
            {
                controlDefinitionData.Label = ResourceProvider.GetString("res_Exit");
            }
        }

        /// <summary>
        /// Handle solo menus
        /// </summary>
        private void HandleSoloMenus(MenuItemDefinition menuItem, ControlDefinitionData controlDefinitionData)
        {
            if (_Node != null && !string.IsNullOrEmpty(menuItem.EnableIf))
            {
                if (menuItem.EnableIf.Contains("NotDevice"))
                {
                    // "NotDevice" items are disabled while a device is open. Adding
                    // "SqlCeConnection" further requires the database to be SqlServer.
                    controlDefinitionData.Enabled = !_IsDeviceOpened;

                    if (menuItem.EnableIf.Contains("SqlCeConnection") && controlDefinitionData.Enabled)
                    {
                        controlDefinitionData.Enabled = (Database != null && Database.DatabaseConnectionType.Equals(DatabaseConnectionType.SqlServer)) ? true : false;
                    }
                }
                else if ((_Node is DeviceNode) && (_Node as DeviceNode).IsDBDeviceOpened && menuItem.EnableIf.Contains("Device"))
                {
                    if (menuItem.Name.Contains("FactorySettingWidget") || menuItem.Name.Contains("CloseTag"))
                    {
                        controlDefinitionData.Enabled = true;
                    }
                    else
                    {
                        controlDefinitionData.Enabled = false;
                    }
                }
                else if (menuItem.EnableIf.Contains("Device") && menuItem.EnableIf.Contains("NotDataMonitoring"))
                {
                    controlDefinitionData.Enabled = !_IsDataMonitoring;

                    string protocol = GetProtocolType(_Node as DeviceNode);
                    if (menuItem.EnableIf.Contains("HART") || menuItem.EnableIf.Contains("Modbus") || menuItem.EnableIf.Contains("RS232") || menuItem.EnableIf.Contains("Fieldbus") || menuItem.EnableIf.Contains("RTSACP"))
                    {
                        if (!menuItem.EnableIf.Contains(protocol))
                        {
                            controlDefinitionData.Enabled = false;
                        }
                        // Setup tag
                        if (_Node is DeviceNode && menuItem.EnableIf.Contains("LiveTag") && !(_Node as DeviceNode).DeviceInfo.ContainsKey("PORT"))
                        {
                            controlDefinitionData.Enabled = false;
                        }
                    }
                }
                else if (menuItem.EnableIf.Equals("NotDataMonitoring"))
                {
                    controlDefinitionData.Enabled = !_IsDataMonitoring;
                }
                else if (menuItem.EnableIf.Contains("Device") && _IsDeviceOpened)
                {
                    string protocol = GetProtocolType(_Node as DeviceNode);
                    if (menuItem.EnableIf.Contains("HART") && menuItem.EnableIf.Contains(protocol))
                    {
                        controlDefinitionData.Enabled = true;
                    }
                    else if (menuItem.EnableIf.Contains("Modbus") && menuItem.EnableIf.Contains(protocol))
                    {
                        controlDefinitionData.Enabled = true;
                    }
                    else if (menuItem.EnableIf.Contains("Fieldbus") && menuItem.EnableIf.Contains(protocol))
                    {
                        controlDefinitionData.Enabled = true;
                    }
                    else if (menuItem.EnableIf.Equals("Device"))
                    {
                        controlDefinitionData.Enabled = true;
                    }
                    else if (!string.IsNullOrEmpty(_Node.Name))
                    {
                        controlDefinitionData.Enabled = menuItem.EnableIf.Contains(_Node.Name) || menuItem.EnableIf.Equals(protocol) || menuItem.Enabled;
                    }
                    else
                    {
                        controlDefinitionData.Enabled = (menuItem.EnableIf.Equals(protocol) || menuItem.Enabled);
                    }
                }
                // Not connected
                // If having RTS child node, then enable the peripheral to allow user to connect
                // If not having RTS child node, then disable the peripheral because user can't connect
                else if (_Node is IOPeriPheralNode && _Node.Childrens.Count > 0 && menuItem.EnableIf.Contains(GetProtocolType(_Node.Childrens[0] as DeviceNode)) && !_IsDeviceOpened)
                {
                    controlDefinitionData.Enabled = true;
                }
                // If device found on multiplexer, and device is HART, user is able to open device
                // It is children node so far
                else if (_Node is IOPeriPheralNode && !_IsDeviceOpened && menuItem.EnableIf.Contains("HART") && menuItem.EnableIf.Contains("Multiplexer") && menuItem.EnableIf.Contains("Comport") && _Node.Mode == (int)PeripheralConstants.HARTCHANNEL_MODE)
                {
                    controlDefinitionData.Enabled = true;
                }
                else if (_Node is IOPeriPheralNode && !_IsDeviceOpened && menuItem.EnableIf.Contains("HART") && menuItem.EnableIf.Contains("Multiplexer") && menuItem.EnableIf.Contains("Comport") && _Node.Mode == (int)PeripheralConstants.MODEM_MODE)
                {
                    controlDefinitionData.Enabled = true;
                }
                else if (_Node is IOPeriPheralNode && !_IsDeviceOpened && !menuItem.EnableIf.Contains("Comport"))
                {
                    if (menuItem.EnableIf.Contains("NotSnapOn") && !CurrentApplicationType.ISSNAPON)
                    {
                        controlDefinitionData.Enabled = menuItem.Enabled;
                    }
                    else
                    {
                        controlDefinitionData.Enabled = false;
                    }
                }
                else if (menuItem.EnableIf.Contains("DatabaseTag"))
                {
                    // Enabled only when the Tag column of the Tag table returns at least one
                    // value. The open-device and monitoring rules below can then only narrow that.
                    controlDefinitionData.Enabled = (Database != null && Database.ReadSingleColumnValues("Tag", "Tag").Count > 0) ? true : false;

                    if (controlDefinitionData.Enabled)
                    {
                        if (menuItem.EnableIf.Contains("Device") && menuItem.EnableIf.Contains("NotDataMonitoring"))
                        {
                            controlDefinitionData.Enabled = _IsDeviceOpened && !_IsDataMonitoring;
                        }
                        else if (menuItem.EnableIf.Contains("DataMonitoring"))
                        {
                            // This parses as (open && monitoring) ? false : true, so the item is
                            // disabled only when a device is open and monitoring at the same time.
                            controlDefinitionData.Enabled = _IsDeviceOpened && _IsDataMonitoring ? false : true;
                        }
                    }
                }
                // For peripheral nodes
                else if (_Node is IOPeriPheralNode && menuItem.EnableIf.Contains("Comport") && !_IsDeviceOpened)
                {
                    controlDefinitionData.Enabled = true;

                    if (menuItem.EnableIf.Contains("RS232"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.RS232COM_MODE || _Node.Mode == (int)PeripheralConstants.RS232DEVICE_MODE);
                    }
                    if (menuItem.EnableIf.Contains("RTSACP"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.RTSMAIN_MODE || _Node.Mode == (int)PeripheralConstants.RTSCONNECTION_MODE);
                    }
                    if (menuItem.EnableIf.Contains("HART"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.MODEM_MODE || _Node.Mode == (int)PeripheralConstants.HARTCHANNEL_MODE);
                    }
                    else if (menuItem.EnableIf.Contains("Modbus"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.MODBUSDEVICE_MODE || _Node.Mode == (int)PeripheralConstants.MODBUS_TCP_MODE || _Node.Mode == (int)PeripheralConstants.MODBUS_ASCII_MODE);
                    }
                    else if (menuItem.EnableIf.Contains("Fieldbus"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.FFPORT_MODE || _Node.Mode == (int)PeripheralConstants.FFRESOURCE_MODE);
                    }
                    else if (menuItem.EnableIf.Contains("Multiplexer"))
                    {
                        controlDefinitionData.Enabled = (_Node.Mode == (int)PeripheralConstants.HARTCHANNEL_MODE);
                    }

                    // "DeviceCount" additionally requires the peripheral to have at least one
                    // child.
                    if (controlDefinitionData.Enabled && menuItem.EnableIf.Contains("DeviceCount"))
                    {
                        if (_Node.Childrens.Count <= 0)
                        {
                            controlDefinitionData.Enabled = false;
                        }
                    }
                }
                else
                {
                    controlDefinitionData.Enabled = menuItem.Enabled;
                }
            }
            else
            {
                controlDefinitionData.Enabled = menuItem.Enabled;
            }
        }

        /// <summary>
        /// Handles the snap on and DTM items.
        /// </summary>
        private void HandleSnapOnAndDtmItems(MenuItemDefinition menuItem, ControlDefinitionData controlDefinitionData)
        {
            if (menuItem.EnableIf.Contains("NotSnapOn") || menuItem.EnableIf.Contains("NotDTM"))
            {
                controlDefinitionData.Enabled = false;
            }
            else if (menuItem.EnableIf.Equals("SnapOn"))
            {
                controlDefinitionData.Enabled = true;
            }
            else
            {
                controlDefinitionData.Enabled = menuItem.Enabled;
            }

            if (_Node is DeviceNode && (_Node as DeviceNode).IsDBDeviceOpened && menuItem.EnableIf.Contains("Device") && menuItem.EnableIf.Contains(GetProtocolType(_Node as DeviceNode)))
            {
                controlDefinitionData.Enabled = false;
            }
        }

        /// <summary>
        /// handles the command event
        /// </summary>
        public void MenuItemMethod(Object parameter)
        {
            try
            {
                if (_UpdateControlEvent != null && parameter != null && parameter is WidgetInfo)
                {
                    WidgetInfo widgetInfo = parameter as WidgetInfo;

                    if (ProcessDocumentAttribute(widgetInfo))
                    {
                        return;
                    }

                    if (widgetInfo != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                    {
                        // The document check above reads ObjectNode as the configuration item, so
                        // it must run before ObjectNode is replaced with the node here.
                        widgetInfo.EventName = "OnWidgetLaunchEvent";
                        widgetInfo.ObjectNode = _Node;
                        if (widgetInfo.PublishOwner == PublishType.Menu && widgetInfo.ObjectInfo != "widget")
                        {
                            UpdateEvent(widgetInfo);
                        }
                        else
                        {
                            _UpdateControlEvent.Publish(widgetInfo);
                        }
                    }
                    else
                    {
                        // Items without a placeholder only show a "not implemented" message.
                        VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Processes the document attribute.
        /// </summary>
        /// <returns>True, if there is a document path. False, if there is no document path.</returns>
        private bool ProcessDocumentAttribute(WidgetInfo widgetInfo)
        {
            bool documentPathAvailable = false;

            try
            {
                if (widgetInfo != null && widgetInfo.ObjectNode != null)
                {
                    MenuItemDefinition navigation = widgetInfo.ObjectNode as MenuItemDefinition;

                    if (navigation != null && !string.IsNullOrEmpty(navigation.DocumentPath))
                    {
                        documentPathAvailable = true;
                        string documentPath = navigation.DocumentPath;

                        if (documentPath.Contains("https"))
                        {
                            System.Diagnostics.Process.Start(documentPath);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(App.GetAbsoultePath(documentPath));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while opening the document.", ex);
            }
            return documentPathAvailable;
        }

        /// <summary>
        /// Sets the enable item property.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        private void SetEnableItemProperty(string itemName, bool isEnabled)
        {
            if (MenuList != null)
            {
                foreach (ControlDefinitionData menu in MenuList)
                {
                    if (menu.Name == itemName)
                    {
                        menu.Enabled = isEnabled;
                    }
                }
            }
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Updates the UI.
        /// </summary>
        /// <param name="widgetInfo">The widget information.</param>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            try
            {
                // Only for monitoring widgets
                if (widgetInfo != null && (widgetInfo.EventName == "OnMonitoringStatusUpdateEvent" || widgetInfo.EventName == "OnWidgetLoadedUpdateEvent"))
                {
                    bool result = false;

                    // Convert.ToString of null gives "", which parses to false. A boxed true
                    // becomes "True", which parses to true.
                    bool.TryParse(Convert.ToString(widgetInfo.ObjectNode), out result);

                    _IsDataMonitoring = result;
                    LoadMenuItems();
                }

                // Widgets whose ObjectInfo is "widget" are not dispatched here, and neither are
                // items with an empty WidgetName.
                if (widgetInfo != null && !string.IsNullOrEmpty(widgetInfo.EventName) && widgetInfo.ObjectInfo != "widget" && !string.IsNullOrEmpty(widgetInfo.WidgetName))
                {
                    if (widgetInfo.PublishOwner == PublishType.Menu || widgetInfo.PublishOwner == PublishType.Multiple)
                    {
                        switch (widgetInfo.WidgetName)
                        {
                            case "OnUpdateUIEvent":
                                {
                                    HandleMenuLoad(widgetInfo);

                                    break;
                                }
                            case "OnNodeDefinitionEvent":
                                {
                                    // Only the node is replaced; the menu is not rebuilt until a
                                    // later load event.
                                    if (widgetInfo.ObjectNode != null)
                                    {
                                        _Node = widgetInfo.ObjectNode;
                                    }

                                    break;
                                }
                            case "NewRTSACPBluetoothTag":
                            case "RestartDCMlinkService":
                            case "NewModbusTag":
                            case "CheckNetwork":
                            case "NewHartTag":
                            case "NewFFTag":
                            case "CloseTag":
                            case "NewXTERS232Tag":
                            case "ModifyTag":
                            case "Rebuild":
                            case "CheckHartNetwork":
                            case "FirmwareDownload":
                            case "CheckModbusNetwork":
                            case "CheckXTERS232Network":
                                {
                                    // The name is forwarded as the EventName of a new WidgetInfo
                                    // that has no WidgetName. If this reaches the instance's own
                                    // subscription, the dispatch above is skipped, and for
                                    // CloseTag the reset below runs.
                                    _UpdateControlEvent.Publish(new WidgetInfo() { EventName = widgetInfo.WidgetName, ObjectNode = _Node });
                                    break;
                                }
                            #region OPEN_DEVICE_VIEWS
                            case "ResetMUX":
                                {
                                    widgetInfo.ObjectNode = _Node;

                                    // The view is created with the current node, and no reference
                                    // to it is kept here.
                                    new ResetMUXView(UnityContainer, EventAggregator, ResourceProvider, widgetInfo);

                                    break;
                                }
                            case "OpenOrModifyTag":
                            case "RestartResource":
                            case "RestartDefaults":
                            case "CompactDatabase":
                            case "RTSActuatorType":
                            case "SetConnectionPassword":
                            case "CustomReport":
                            case "WriteProtect":
                            case "AboutDCMlink":
                            case "DCMlinkOnWeb":
                            case "UpdateOnline":
                            case "PrinterSetup":
                            case "SetUserLevel":
                            case "SetSmartCode":
                            case "FDIControl":
                            case "ResetMCU":
                            case "Timezone":
                            case "CurrentDataSet":
                            case "AuditLogViewer":
                            case "SecurityGroups":
                            case "RepairDatabase":
                            case "BUSInformation":
                            case "DaylightSaving":
                            case "ChangePassword":
                            case "SetDateAndTime":
                            case "LegalInfo":
                            case "Scheduler":
                            case "TeachIn":
                            case "RestartProcessor":
                            case "SwitchtoDatabase":
                            case "CardReportViewer":
                            case "BackupAndRestore":
                            case "ActivateFaultState":
                            case "TagGroupSelections":
                            case "ModifyStrokeLimits":
                            case "EncoderInformation":
                            case "RTSDefaultPassword":
                            case "EventLogViewerWindow":
                            case "Users":
                            case "Preferences":
                            case "BatchRunner":
                            case "QuickReport":
                            case "ReportError":
                            case "HistoryLogs":
                            case "TagGroupNames":
                            case "ImportTagData":
                            case "ExportTagData":
                            case "XTERS232Event":
                            case "UpdateOffline":
                            case "Exit":
                            case "SetpointRevolutionSpeedView":
                            case "SetLocalDisplayPassword":
                            case "CommandsPermissions":
                            case "DetailedHistoryLogs":
                            case "ParametersFunctionPermissions":
                            case "ParameterCategoryPermissions":
                                {
                                    // All these names open a view through the launch-device event,
                                    // which carries only the widget name.
                                    _LaunchDeviceViewEvent.Publish(widgetInfo.WidgetName);
                                    break;
                                }
                            #endregion OPEN_DEVICE_VIEWS
                            default:
                                {
                                    // Unknown names become a popup launch only when ObjectInfo is
                                    // "window"; otherwise they are ignored.
                                    if (widgetInfo.ObjectInfo == "window")
                                    {
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnVAPopupLaunchEvent", ObjectNode = widgetInfo.ObjectNode, WidgetName = widgetInfo.WidgetName });
                                    }
                                    break;
                                }
                        }
                        // Clearing the parameter has no effect outside this method; the return is
                        // what skips the lifecycle checks below.
                        widgetInfo = null;

                        return;
                    }
                }

                // If device closed, then bind all menu data here
                if (widgetInfo.EventName == "CloseTag")
                {
                    // Closing a device clears both flags before the rebuild, so device-dependent
                    // items return to their idle state.
                    _IsDataMonitoring = _IsDeviceOpened = false;
                    LoadMenuItems();
                    RefreshView();
                }
                else if (widgetInfo.EventName == "OnRefreshFeatureEvent")
                {
                    // The feature update works on the current entries in place, without a rebuild.
                    UpdateFeatureBasedMenuItems(_MenuList);
                    RefreshView();
                }
                else if (widgetInfo.EventName == "OnDeviceLoadedUpdateEvent")
                {
                    _IsDeviceOpened = true;

                    // TryParse writes straight into the field, so text that fails to parse resets
                    // monitoring to false.
                    bool.TryParse(Convert.ToString(widgetInfo.ObjectNode), out _IsDataMonitoring);

                    LoadMenuItems();
                    RefreshView();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void RefreshView()
        {
            // Does nothing when no handler is attached.
            Refresh?.Invoke();
        }

        /// <summary>
        /// Handles the menu load.
        /// </summary>
        /// <param name="widgetInfo">The widget information.</param>
        private void HandleMenuLoad(WidgetInfo widgetInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo) && !(_FilePath.ToLower().Equals(widgetInfo.ObjectInfo.ToLower())))
                {
                    _FilePath = widgetInfo.ObjectInfo;
                }

                if (widgetInfo.ObjectNode != null)
                {
                    _Node = widgetInfo.ObjectNode;
                }

                LoadMenuItems();
                RefreshView();
            }
            catch (Exception ex)
            {
                Log.ErrorException("HandleMenuLoad: ", ex);
            }
        }

        /// <summary>
        /// on language change
        /// </summary>
        public override void OnLanguageChanged(string culture)
        {
            if (_InitialMenuItems != null && _MenuList != null)
            {
                LocalizMenuItemLabel(_InitialMenuItems, _MenuList);
            }
        }

        /// <summary>
        /// Pairs configuration items with built entries by name at each level, and descends into
        /// children only where both sides have them. Items filtered out at load have no entry and
        /// are skipped. With duplicate names, only the first entry found is relabelled.
        /// </summary>
        private void LocalizMenuItemLabel(ReadOnlyObservableConfigurationElementCollection initialMenuItems, List<ControlDefinitionData> loadedMenuItems)
        {
            // The caller skips this when no menu has been loaded, since _InitialMenuItems is then
            // null; there is no catch on this path.
            initialMenuItems.ToList().ForEach(MC =>
            {
                ControlDefinitionData MI = loadedMenuItems.Where(loadedItem => loadedItem.Name.Equals(MC.Name)).FirstOrDefault();
                if (MI != null)
                {
                    MI.Label = ResourceProvider.GetString((MC as MenuItemDefinition).Label);

                    if (MI.Children != null && MC.Children != null && MC.Children.Count > 0)
                    {
                        LocalizMenuItemLabel(MC.Children, MI.Children);
                    }
                }
            });
        }

        #endregion EVENT HANDLERS

        /// <summary>
        /// Publishes the text as an information message on the status event; it does nothing while
        /// that event is null.
        /// </summary>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.InfoMessage, Value = tooltip });
            }
        }

        /// <summary>
        /// Unsubscribes UpdateEvent so the aggregator no longer calls into this instance, then
        /// drops the menu, the node, the command and the Refresh handlers. The base dispose runs in
        /// every case.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }

                if (_MenuList != null)
                {
                    _MenuList.Clear();
                    _MenuList = null;
                }

                Refresh = null;
                _Node = null;
                MenuItmCommand = null;
            }
            base.Dispose(isDisposable);
        }
    }
}
