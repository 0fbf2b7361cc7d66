/*
 * Builds the toolbar's item list from the "navigationSection" of an XML configuration file and
 * keeps each item's visibility and enabled state in step with the current node, device and
 * monitoring state. LoadToolBarItems picks a group by device model, AddSubElements filters its
 * children by their VisibleIf tokens, and GetMenuDefinitionData turns each survivor into a
 * ControlDefinitionData whose Enabled flag comes from PrivilegeIf, UpdateToolBarItems and the
 * SnapOn/DTM rules, in that order. Events arriving through _UpdateControlEvent at UpdateEvent
 * change _Node, _FilePath and the two state flags, rebuild the list and raise Refresh. Button
 * clicks run the shared ToolBarCommand into ToolBarMethod, which either publishes the item's
 * WidgetInfo or routes it back through UpdateEvent.
 */
namespace PRINENOR.Controls.ViewModels
{
    using DPI.Application;
    using DPI.Common;
    using DPI.Configuration;
    using DPI.UI;
    using DPI.FrameworkEntity.DataModel.PQM;
  
    using DPI.Messaging;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DPI.Localization;
    using DPI.Windows;
    using DPI.Controls;
    using PRINENOR.Controls.Events;
    using System.Runtime.CompilerServices;
    using Microsoft.CSharp.RuntimeBinder;

    /// <summary>
    /// The ToolBarViewModel
    /// </summary>
    public class ToolBarViewModel : BaseViewModel
    {
        /// <summary>
        /// The _node
        /// </summary>
        private INode _Node;
        /// <summary>
        /// The _is device opened
        /// </summary>
        private bool _IsDeviceOpened;
        /// <summary>
        /// The _is data monitoring
        /// </summary>
        private bool _IsDataMonitoring;
        /// <summary>
        /// The _initial tool bar items
        /// </summary>
        private ReadOnlyObservableConfigurationElementCollection _InitialToolBarItems;
        /// <summary>
        /// The _tool bar list
        /// </summary>
        private List<ControlDefinitionData> _ToolBarList;
        /// <summary>
        /// The _file path
        /// </summary>
        private string _FilePath = string.Empty;

        /// <summary>
        /// Gets or sets the tool bar command.
        /// </summary>
        /// <value>The tool bar command.</value>
        public DelegateCommand<object> ToolBarCommand { get; set; }

        /// <summary>
        /// Occurs when [refresh].
        /// </summary>
        public event OnRefreshDelegate Refresh;

        /// <summary>
        /// Gets or sets the tool bar list.
        /// </summary>
        /// <value>The tool bar list.</value>
        public List<ControlDefinitionData> ToolBarList
        {
            // Returns the list built by the latest load. Rebuilds write the backing field
            // directly, so they raise no PropertyChanged; the Refresh event is what tells the view
            // about them.
            get { return _ToolBarList; }
            set
            {
                // Only an outside assignment goes through here and raises the "ToolBarList"
                // notification.
                _ToolBarList = value;
                OnPropertyChanged("ToolBarList");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBarViewModel" /> class.
        /// </summary>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="resourceProvider">The resource provider.</param>
        public ToolBarViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Relative path to the configuration file. An OnUpdateUIEvent message can replace it
            // before the next reload.
            _FilePath = @"Repositories\FrameworkConfiguration.xml";
          
            // The command must exist before LoadToolBarItems runs, because GetMenuDefinitionData
            // assigns it to every item it builds; in the reverse order every button would get a
            // null command.
            ToolBarCommand = new DelegateCommand<object>(ToolBarMethod);
            // The base-provided event may be missing. Subscribing lets UpdateEvent receive node,
            // device, monitoring and feature messages from other parts of the application.
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
            _StatusUpdateEvent = EventAggregator.GetEvent<PRINENOR.Controls.Events.StatusUpdateEvent>();
            // No node has been received yet at this point, so the default "ToolBarGroup" is chosen
            // and AddSubElements lets no item through. The usable list appears only after a
            // message supplies a node.
            LoadToolBarItems();
        }

        /// <summary>
        /// Loads the tool bar items.
        /// </summary>
        private void LoadToolBarItems()
        {
            // The configuration file is read again on every load, so a changed _FilePath takes
            // effect on the next rebuild.
            Section section = GetMenuSection();
            if (section == null)
            {
                // With no section, or no matching group, the method returns early and the previous
                // _ToolBarList and _InitialToolBarItems stay as they were.
                return;
            }
            MenuGroupDefinition toolBarGroup = null;
            DeviceNode deviceNode = _Node as DeviceNode;
            // Stays the default when _Node is not a DeviceNode, has no DeviceInfo, or its model
            // matches none of the substrings below.
            string groupName = "ToolBarGroup";
            // The tests use substring matching and the first hit wins, so their order matters. A
            // model such as "TEC2000" also contains "TEC2", and "TEC2Legacy" does too, so both
            // must be tested before the plain "TEC2" test. Otherwise they would fall into
            // "TEC2ToolBarGroup".
            if ( deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2000"))
            {
                groupName = "TEC2000ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2Legacy"))
            {
                groupName = "Model500ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("TEC2"))
            {
                groupName = "TEC2ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("EHO"))
            {
                groupName = "EHOToolBarGroup";
            }
           else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("MPA"))
            {
                groupName = "MPAToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("M2CP"))
            {
                groupName = "M2CPToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("RTS"))
            {
                groupName = "RTSToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("HQDCM33"))
            {
                groupName = "HQDCM33ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("HQDCM32"))
            {
                groupName = "HQDCM32ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("AMSUNKNOWN"))
            {
                groupName = "AMSUNKNOWNToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("XTE3000"))
            {
                groupName = "XTE3000ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("ICON3000"))
            {
                groupName = "ICON3000ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("ICON2000"))
            {
                groupName = "ICON2000ToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("EFS"))
            {
                groupName = "EFSToolBarGroup";
            }
            else if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.DeviceModel.Contains("F01"))
            {
                groupName = "F01ToolBarGroup";
            }

            // The group name must match an element in the section. The cast yields null when the
            // element is missing or is not a MenuGroupDefinition.
            toolBarGroup = section.GetElement(groupName) as MenuGroupDefinition;

            if (toolBarGroup == null)
            {
                return;
            }
            // Kept so that OnLanguageChanged can look up the configured labels again without
            // reloading the file.
            _InitialToolBarItems = toolBarGroup.Children;
            _ToolBarList = new List<ControlDefinitionData>();
            // The ToolBarList getter returns the list just created, so items are appended into the
            // fresh list rather than into the old one.
            AddSubElements(ToolBarList, _InitialToolBarItems);
        }

        /// <summary>
        /// Gets the menu section.
        /// </summary>
        /// <returns>DPI.Configuration.Section.</returns>
        private Section GetMenuSection()
        {
            Configuration config = new Configuration();
            config.Load(App.GetAbsoultePath(_FilePath));
            return config.GetSection("navigationSection");
        }

        /// <summary>
        /// Adds the sub.
        /// </summary>
        /// <param name="menuList">The menu list.</param>
        /// <param name="collection">The collection.</param>
        /// <returns>List&lt;ControlDefinitionData&gt;.</returns>
        private List<ControlDefinitionData> AddSubElements(List<ControlDefinitionData> menuList, ReadOnlyObservableConfigurationElementCollection collection)
        {
            // Decides per item whether it is shown. An item is included only when _Node is set:
            // either its VisibleIf is empty, or one of its tokens matches the application type or
            // the node's protocol mode. With a null _Node nothing is added.
            bool isMatchFound = false;
            List<string> includeItems = new List<string>();
            foreach (MenuItemDefinition toolBarItem in collection)
            {
                // Each item starts unmatched. Every check below can only set the flag to true, so
                // the tokens act as alternatives: any single hit includes the item.
                isMatchFound = false;
                if (!string.IsNullOrEmpty(toolBarItem.VisibleIf) && _Node != null)
                {
                    // Tokens are separated by "OR" and trimmed. For example, "RS232 OR HART"
                    // becomes ["RS232", "HART"], and the item shows on a Serial, USB or HART-mode
                    // node.
                    includeItems = toolBarItem.VisibleIf.Split(new string[] { "OR" }, StringSplitOptions.None).Select(item => item.Trim()).ToList();
                    if (!DPI.Common.CurrentApplicationType.ISSNAPON && includeItems.Contains("NotSnapOn"))
                    {
                        isMatchFound = true;
                    }
                    else if (DPI.Common.CurrentApplicationType.ISSNAPON && includeItems.Contains("SnapOn"))
                    {
                        isMatchFound = true;
                    }
                    else if (!DPI.Common.CurrentApplicationType.ISDTM && includeItems.Contains("NotDtm"))
                    {
                        isMatchFound = true;
                    }
                    // Mode checks run independently of the application-type checks above, so an
                    // item may match by either route.
                    if ((_Node.Mode == (int)ProtocolMode.Serial || _Node.Mode == (int)ProtocolMode.USB))
                    {
                        if (includeItems.Contains("RS232"))
                        {
                            isMatchFound = true;
                        }
                    }
                    if (_Node.Mode == (int)ProtocolMode.TCPSnapOn && includeItems.Contains("FFSNAPON"))
                    {
                        isMatchFound = true;
                    }
                    else if ((_Node.Mode == (int)ProtocolMode.Ethernet || _Node.Mode == (int)ProtocolMode.FFUSB || _Node.Mode == (int)ProtocolMode.TCPSOLO))
                    {
                        if (includeItems.Contains("FFSOLO"))
                        {
                            isMatchFound = true;
                        }
                    }
                    if ((_Node.Mode == (int)ProtocolMode.HARTFILEOLO || _Node.Mode == (int)ProtocolMode.HARTUSB || _Node.Mode == (int)ProtocolMode.USE_SNAPONADD_SOFTWARE || _Node.Mode == (int)ProtocolMode.HARTTCPSOLO))
                    {
                        if (includeItems.Contains("HART"))
                        {
                            isMatchFound = true;
                        }
                    }
                    // The Modbus tokens form a first-match chain. On a MODBUSSerial node, "Modbus"
                    // is tested before "ModbusRTU". On a MODBUSTCP node, only "ModbusTCP" or,
                    // failing that, the RTSACP test can match.
                    if (_Node.Mode == (int)ProtocolMode.MODBUSSerial && includeItems.Contains("Modbus"))
                    {
                        isMatchFound = true;
                    }
                    else if (_Node.Mode == (int)ProtocolMode.MODBUSSerial && _Node.Mode != (int)ProtocolMode.MODBUSTCP && includeItems.Contains("ModbusRTU"))
                    {
                        isMatchFound = true;
                    }
                    else if (_Node.Mode == (int)ProtocolMode.MODBUSTCP && includeItems.Contains("ModbusTCP"))
                    {
                        isMatchFound = true;
                    }
                    else if ((_Node.Mode == (int)ProtocolMode.RTSACPSerial || _Node.Mode == (int)ProtocolMode.TCPRTSACPSOLO) && includeItems.Contains("RTSACP"))
                    {
                        isMatchFound = true;
                    }
                   
                }
                else if (_Node != null)
                {
                    isMatchFound = true;
                }
                if (isMatchFound)
                {
                    menuList.Add(GetMenuDefinitionData(toolBarItem));
                }
            }
            return menuList;
        }

        /// <summary>
        /// Gets the menu definition data.
        /// </summary>
        /// <param name="toolBarItem">The tool bar item.</param>
        /// <returns>ControlDefinitionData.</returns>
        private ControlDefinitionData GetMenuDefinitionData(MenuItemDefinition toolBarItem)
        {
            // Copies the configured attributes onto a new display object. Only the label is
            // localized here; the other fields are passed through unchanged.
            ControlDefinitionData controlDefinitionData = new ControlDefinitionData();
            controlDefinitionData.Name = toolBarItem.Name;
            controlDefinitionData.CommandName = toolBarItem.CommandName;
            controlDefinitionData.CanPrint = toolBarItem.CanPrint;
            controlDefinitionData.IncludeIf = toolBarItem.IncludeIf;
            controlDefinitionData.EnableIf = toolBarItem.EnableIf;
            controlDefinitionData.Source = toolBarItem.Source;
            controlDefinitionData.LaunchModeIf = toolBarItem.LaunchModeIf;
            controlDefinitionData.LicensedIf = toolBarItem.LicensedIf;
            controlDefinitionData.PrivilegeIf = toolBarItem.PrivilegeIf;
            controlDefinitionData.ShortCutKey = toolBarItem.ShortCutKey;
            controlDefinitionData.SmallIconPath = toolBarItem.SmallIconPath;
            controlDefinitionData.DisabledIconPath = toolBarItem.DisabledIconPath;
            controlDefinitionData.MouseoverIconPath = toolBarItem.MouseoverIconPath;
            controlDefinitionData.Label = ResourceProvider.GetString(toolBarItem.Label);
            // Every item built here carries PublishOwner Tool with its PlaceHolder as ObjectInfo.
            // ToolBarMethod and UpdateEvent use this pair to decide whether a click is published
            // or handled locally.
            controlDefinitionData.ObjectInfo = new WidgetInfo()
            {
                WidgetName = toolBarItem.Name,
                ObjectInfo = toolBarItem.PlaceHolder,
                PublishOwner = PublishType.Tool
            };
            controlDefinitionData.Command = ToolBarCommand;
            // When a privilege expression is present, its feature match sets the first value of
            // Enabled. A failed match leaves the item disabled, because UpdateToolBarItems is then
            // skipped.
            if (!string.IsNullOrEmpty(toolBarItem.PrivilegeIf))
            {
                controlDefinitionData.Enabled = FeatureManager.IsFeatureSetMatch(toolBarItem.PrivilegeIf);
            }
            if (string.IsNullOrEmpty(toolBarItem.PrivilegeIf) || controlDefinitionData.Enabled)
            {
                UpdateToolBarItems(toolBarItem, controlDefinitionData);
            }
            // Runs last, so its result replaces whatever the privilege and EnableIf steps
            // produced. "NotSnapOn" also contains "SnapOn", so in a SnapOn application both
            // "SnapOn" and "NotSnapOn" items reach the handler.
            if (!string.IsNullOrEmpty(toolBarItem.EnableIf))
            {
                if ((toolBarItem.EnableIf.Contains("SnapOn") && CurrentApplicationType.ISSNAPON) ||
                    (toolBarItem.EnableIf.Contains("NotDTM") && CurrentApplicationType.ISDTM))
                {
                    HandleSnapOnAndDtmItems(toolBarItem, controlDefinitionData);
                }
            }
            return controlDefinitionData;
        }

        /// <summary>
        /// Updates the tool bar items.
        /// </summary>
        /// <param name="toolBarItem">The tool bar item.</param>
        /// <param name="controlDefinitionData">The control definition data.</param>
        private void UpdateToolBarItems(MenuItemDefinition toolBarItem, ControlDefinitionData controlDefinitionData)
        {
            // A first-match chain over EnableIf: each branch that decides sets Enabled and
            // returns. A few inner paths set nothing, and then the item keeps the value it already
            // had, from PrivilegeIf or from the type's default.
            if (_Node != null && !string.IsNullOrEmpty(toolBarItem.EnableIf))
            {
                // "NotDevice" must be tested before the later "Device" substring test, because it
                // contains "Device". With no device open, a "NotDevice" item falls through to the
                // later branches and usually ends at the item's configured Enabled.
                if ((toolBarItem.EnableIf.Contains("NotDevice") && _IsDeviceOpened))
                {
                    controlDefinitionData.Enabled = false;
                    return;
                }
                else if (_Node is DeviceNode && (_Node as DeviceNode).IsDBDeviceOpened && toolBarItem.EnableIf.Equals("Device"))
                {
                    controlDefinitionData.Enabled = false;
                    return;
                }
                else if (toolBarItem.EnableIf.Equals("NotDataMonitoring"))
                {
                    controlDefinitionData.Enabled = !_IsDataMonitoring;
                    return;
                }
                else if (toolBarItem.EnableIf.Contains("Device") && _IsDeviceOpened)
                {
                    string deviceType = GetProtocolType(_Node as DeviceNode);
                    if (toolBarItem.EnableIf.Contains("HART") && _IsDeviceOpened && toolBarItem.EnableIf.Contains(deviceType))
                    {
                        controlDefinitionData.Enabled = true;
                        return;
                    }
                    else if (toolBarItem.EnableIf.Contains("Modbus") && _IsDeviceOpened && toolBarItem.EnableIf.Contains(deviceType))
                    {
                        controlDefinitionData.Enabled = true;
                        return;
                    }
                    else if (toolBarItem.EnableIf.Contains("Fieldbus") && _IsDeviceOpened && toolBarItem.EnableIf.Contains(deviceType))
                    {
                        controlDefinitionData.Enabled = true;
                        return;
                    }
                    else if (toolBarItem.EnableIf.Equals("Device") && _IsDeviceOpened)
                    {
                        controlDefinitionData.Enabled = true;
                        return;
                    }
                    else if (toolBarItem.EnableIf.Contains("NotDataMonitoring"))
                    {
                        if (!(_Node as DeviceNode).IsDBDeviceOpened)
                        {
                            controlDefinitionData.Enabled = !_IsDataMonitoring;
                            return;
                        }
                    }
                    else
                    {
                        // Fallback for an open device: the item is enabled if its rule names this
                        // node, equals the protocol string exactly, or is enabled in
                        // configuration.
                        controlDefinitionData.Enabled = toolBarItem.EnableIf.Contains(_Node.Name) || toolBarItem.EnableIf.Equals(deviceType) || toolBarItem.Enabled;
                        return;
                    }
                }
                else if (_Node is DeviceNode && toolBarItem.EnableIf.Equals("Device"))
                {
                    DeviceNode deviceNode = _Node as DeviceNode;
                    if (deviceNode != null && deviceNode.DeviceInfo != null && toolBarItem.Name.Contains("TorqueProfileWidget"))
                    {
                        // The torque profile is offered only for the listed model substrings, and
                        // never while data monitoring is running.
                        controlDefinitionData.Enabled = (deviceNode.DeviceInfo.DeviceModel.Contains("TEC2000") || deviceNode.DeviceInfo.DeviceModel.Contains("TEC2") || deviceNode.DeviceInfo.DeviceModel.Contains("Model500") || deviceNode.DeviceInfo.DeviceModel.Contains("EHO") || deviceNode.DeviceInfo.DeviceModel.Contains("M2CP")) && !_IsDataMonitoring;
                        return;
                    }
                    else if (toolBarItem.Name.Contains("DetailedSetUpWidget"))
                    {
                        controlDefinitionData.Enabled = !_IsDataMonitoring;
                        return;
                    }
                    else if (toolBarItem.Name.Contains("StatusMonitorWidget"))
                    {
                        controlDefinitionData.Enabled = !_IsDataMonitoring;
                        return;
                    }

                }
                else if (_Node is IOPeriPheralNode && _Node.Childrens.Count > 0 && toolBarItem.EnableIf.Contains("Comport"))
                {
                    controlDefinitionData.Enabled = !_IsDeviceOpened;
                    return;
                }
                else if (toolBarItem.EnableIf.Contains("DatabaseTag"))
                {
                    // "DatabaseTag" items need at least one value in the "Tag" column of the "Tag"
                    // table. With no database, or no tags, the item is disabled and the checks
                    // below are skipped.
                    controlDefinitionData.Enabled = Database != null && Database.ReadSingleColumnValues("Tag", "Tag").Count > 0 ? true : false;
                    if (controlDefinitionData.Enabled)
                    {
                        // "NotDataMonitoring" contains "DataMonitoring", so it must be tested
                        // first. With no device open, a "NotDataMonitoring" rule gives false and a
                        // "DataMonitoring" rule gives true.
                        if (toolBarItem.EnableIf.Contains("NotDataMonitoring"))
                        {
                            controlDefinitionData.Enabled = _IsDeviceOpened && !_IsDataMonitoring;
                            return;
                        }
                        else if (toolBarItem.EnableIf.Contains("DataMonitoring"))
                        {
                            controlDefinitionData.Enabled = _IsDeviceOpened && _IsDataMonitoring ? false : true;
                            return;
                        }
                    }
                }
                else
                {
                    controlDefinitionData.Enabled = toolBarItem.Enabled;
                    return;
                }
            }
            else
            {
                // With no node, or no EnableIf rule, the configured Enabled value is used as is.
                controlDefinitionData.Enabled = toolBarItem.Enabled;
            }
        }

        /// <summary>
        /// Handles the snap on and DTM items.
        /// </summary>
        /// <param name="toolBarItem">The tool bar item.</param>
        /// <param name="controlDefinitionData">The control definition data.</param>
        private void HandleSnapOnAndDtmItems(MenuItemDefinition toolBarItem, ControlDefinitionData controlDefinitionData)
        {
            // The negated tokens are tested first. "NotSnapOn" and "NotDTM" disable the item, and
            // an exact "SnapOn" rule is disabled as well. Any other rule that reached this method
            // falls back to the configured Enabled value.
            if (toolBarItem.EnableIf.Contains("NotSnapOn") || toolBarItem.EnableIf.Contains("NotDTM"))
            {
                controlDefinitionData.Enabled = false;
                return;
            }
            else if (toolBarItem.EnableIf.Equals("SnapOn"))
            {
                controlDefinitionData.Enabled = false;
                return;
            }
            controlDefinitionData.Enabled = toolBarItem.Enabled;
        }


        /// <summary>
        /// Refreshes the view.
        /// </summary>
        private void RefreshView()
        {
            // Listeners reload the view from ToolBarList. Nothing happens when none are attached.
            if (Refresh != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Handles the tool bar command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void ToolBarMethod(object parameter)
        {
            // A click is acted on only when the update event exists and the parameter is a
            // WidgetInfo. Every other case shows the not-implemented message.
            if (_UpdateControlEvent != null && parameter != null && parameter is WidgetInfo)
            {

                WidgetInfo widgetInfo = parameter as WidgetInfo;
                if (widgetInfo != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                {
                    // The WidgetInfo passed in is updated in place with the launch event name and
                    // the current node before it is sent on.
                    widgetInfo.EventName = "OnWidgetLaunchEvent";
                    widgetInfo.ObjectNode = _Node;
                    // Toolbar-built items carry PublishOwner Tool, so for them only a "widget"
                    // placeholder is published to other listeners. Any other placeholder is routed
                    // straight into UpdateEvent's WidgetName switch.
                    if (widgetInfo.PublishOwner != PublishType.Tool || widgetInfo.ObjectInfo == "widget")
                    {
                        _UpdateControlEvent.Publish(widgetInfo);
                    }
                    else
                    {
                        UpdateEvent(widgetInfo);
                    }
                }
                else
                {
                    VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
            }
            else
            {

                VAMessageBox.Show(ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
            }
        }

        /// <summary>
        /// Called when [event].
        /// </summary>
        /// <param name="widgetInfo">The widget info.</param>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {

            // One entry point for published messages and local clicks. The first branch dispatches
            // on WidgetName for Tool or Multiple messages whose ObjectInfo is not "widget". All
            // other branches dispatch on EventName and run only when that first branch did not.
            if (widgetInfo != null && !string.IsNullOrEmpty(widgetInfo.EventName))
            {
                if (widgetInfo.ObjectInfo != "widget" && !string.IsNullOrEmpty(widgetInfo.WidgetName)
                    && (widgetInfo.PublishOwner == PublishType.Tool || widgetInfo.PublishOwner == PublishType.Multiple))
                {
                    switch (widgetInfo.WidgetName)
                    {
                        case "OnUpdateUIEvent":
                            // Also switches the configuration file and the node when the message
                            // carries them, then rebuilds the list.
                            HandleMenuLoad(widgetInfo);
                            break;
                        case "OnNodeDefinitionEvent":
                            if (widgetInfo.ObjectNode != null)
                            {
                                _Node = widgetInfo.ObjectNode;
                            }
                            break;
                        // The republished message has no WidgetName and an EventName matching none
                        // of the branches here, so this instance ignores it when it receives it
                        // back.
                        case "CheckNetwork":
                            _UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = widgetInfo.WidgetName,
                                ObjectNode = _Node
                            });
                            break;
                        case "OpenOrModifyTag":
                        case "PrinterSetup":
                        case "Scheduler":
                        case "BatchRunner":
                        case "CurrentDataSet":
                        case "ActuatorDisplayScreenshotWindow":
                            // These names are forwarded as plain strings to the device-view launch
                            // event, not as WidgetInfo.
                            _LaunchDeviceViewEvent.Publish(widgetInfo.WidgetName);
                            break;
                        default:
                            // Other names open a popup only when the placeholder is "window"; any
                            // other placeholder is ignored.
                            if (widgetInfo.ObjectInfo == "window")
                            {
                                _UpdateControlEvent.Publish(new WidgetInfo()
                                {
                                    EventName = "OnVAPopupLaunchEvent",
                                    ObjectNode = widgetInfo.ObjectNode, WidgetName = widgetInfo.WidgetName
                                });
                            }
                            break;
                    }
                    widgetInfo = null;
                }
                else if (widgetInfo.EventName == "CloseTag")
                {
                    // Closing the tag clears both state flags before the rebuild, so the
                    // device-dependent rules see a closed, idle device.
                    _IsDataMonitoring = _IsDeviceOpened = false;
                    LoadToolBarItems();
                    RefreshView();
                }
                else if (widgetInfo.EventName == "OnRefreshFeatureEvent")
                {
                    // Re-evaluates the existing items in place without rereading the
                    // configuration, then tells the view.
                    UpdateFeatureBasedMenuItems(_ToolBarList);
                    RefreshView();
                }
                else if (widgetInfo.EventName == "OnDeviceLoadedUpdateEvent")
                {
                    _IsDeviceOpened = true;
                    // The monitoring flag comes from the text form of ObjectNode. bool.TryParse
                    // writes false when the text is not "true" or "false", and a null ObjectNode
                    // converts to an empty string, which also gives false.
                    bool.TryParse(Convert.ToString(widgetInfo.ObjectNode), out _IsDataMonitoring);
                    LoadToolBarItems();
                    RefreshView();
                }
                else if (widgetInfo.EventName == "OnMonitoringStatusUpdateEvent")
                {
                    // The node payload supplies the new monitoring state, and the whole list is
                    // rebuilt so every monitoring-dependent rule is applied again.
                    _IsDataMonitoring = widgetInfo.ObjectNode;
                    LoadToolBarItems();
                    RefreshView();
                }
            }
        }

        /// <summary>
        /// Handles the menu load.
        /// </summary>
        /// <param name="widgetInfo">The widget info.</param>
        private void HandleMenuLoad(WidgetInfo widgetInfo)
        {
            // The comparison ignores letter case, so a path differing only in case keeps the
            // current value. An empty ObjectInfo also keeps the current path.
            if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo) && !_FilePath.ToLower().Equals(widgetInfo.ObjectInfo.ToLower()))
            {
                _FilePath = widgetInfo.ObjectInfo;
            }
            if(widgetInfo.ObjectNode != null)
            {
                // A null node in the message leaves the current node in place.
                _Node = widgetInfo.ObjectNode;
            }
            LoadToolBarItems();
            RefreshView();
        }

        /// <summary>
        /// Called when [language changed].
        /// </summary>
        /// <param name="culture">The culture.</param>
        public override void OnLanguageChanged(string culture)
        {
            // Relabels the existing display items by name, taking the first match. Configured
            // items that were filtered out have no display item and are skipped.
            _InitialToolBarItems.ToList().ForEach((MC) =>
            {
                ControlDefinitionData controlDefinitionData = _ToolBarList.Where(MI => MI.Name.Equals(MC.Name)).FirstOrDefault();
                if (controlDefinitionData != null)
                {
                    controlDefinitionData.Label = ResourceProvider.GetString((MC as MenuItemDefinition).Label);
                }
            });
        }

        /// <summary>
        /// Publishes the info message event.
        /// </summary>
        /// <param name="tooltip">The tooltip.</param>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            // Sends the given text as an info message on the status update event.
            _StatusUpdateEvent.Publish(new StatusInfo()
            {
                Type = EventType.InfoMessage,
                Value = tooltip
            });
        }

        /// <summary>
        /// Dispose Control.
        /// </summary>
        /// <param name="isDisposable">Is dispose.</param>
        protected override void Dispose(bool isDisposable)
        {
            // Unsubscribing stops the aggregator from calling UpdateEvent on this instance. After
            // that, ToolBarMethod sees a null event and takes its message-box path.
            if (isDisposable)
            {
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(UpdateEvent);
                    _UpdateControlEvent = null;
                }
                if (_ToolBarList != null)
                {
                    _ToolBarList.Clear();
                    _ToolBarList = null;
                }
                Refresh = null;
                _Node = null;
                ToolBarCommand = null;

            }
            // The base class is disposed in both the managed and the unmanaged case.
            base.Dispose(isDisposable);
        }
    }
}
