/*
 * Keeps a navigation tree of device tags whose root nodes hold device children, each marked either
 * Database (a stored tag) or Live (a connected device), and keeps the two kinds in step.
 * UpdateEvent is the entry point: it switches on the event name and sends each event to a handler
 * that adds, removes, relabels or reconciles child nodes. Events it does not name go to the base
 * class, but only while the view is active. Handlers that change the tree then call RefreshView,
 * which raises Refresh so the bound view can redraw. The GetDBNode and GetLiveNode overloads scan
 * Root's children and are used both by the handlers and by callers outside this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public class TagNavigationViewModel : NavigationViewModel
    {
        /// <summary>
        /// Builds the tree and sets its expand state before the status event is cached. Until
        /// _StatusUpdateEvent is assigned, PublishInfoMessageEvent publishes nothing because of its
        /// null check.
        /// </summary>
        public TagNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            BuildNavigationTree(null);
            SetExpandProperty();
            _StatusUpdateEvent = this.EventAggregator.GetEvent<StatusUpdateEvent>();
        }

        #region Event Handlers              
        /// <summary>
        /// Dispatches one widget event by its EventName. Every handler runs inside one try block,
        /// so an exception from any case is logged with its assembly, type and method name and is
        /// not passed to the publisher.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            try
            {
                switch (widgetInfo.EventName)
                {
                    case "OnWidgetLaunchEvent":
                        {
                            // A launch is accepted only when the view is active, a node is
                            // selected, and ObjectInfo equals "widget" in any letter case (ToLower
                            // makes "Widget" match).
                            if (IsActive && SelectedNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.ToLower() == "widget")
                            {
                                // When the device has its save-dataset button enabled, only the
                                // widget is loaded. Otherwise it is loaded by name and the
                                // matching events are published as well.
                                if (_Device != null && _Device.IsSaveDatasetButtonEnabled)
                                    LoadWidget(widgetInfo);
                                else
                                    LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                            }
                            break;
                        }
                    case "OnSelectedNodeIconUpdateEvent":
                        {
                            UpdateSelectedNodeIcon(widgetInfo);
                            break;
                        }
                    case "OnDeviceNodeUpdateEvent":
                        {
                            if (widgetInfo.ObjectNode != null)
                            {
                                // The second argument is true only when ObjectInfo is exactly
                                // "Tag". AddChildNode then skips linking a Database node to its
                                // live counterpart.
                                UpdateNavigationTree(widgetInfo.ObjectNode as DeviceNode, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                            }
                            break;
                        }
                    case "OnRemoveDeviceNodeTreeEvent":
                        {
                            // With a COM port in ObjectInfo, only nodes on that port are removed,
                            // and only from roots that do not start with a database directory.
                            // With an empty port, every Database-tagged child is removed from
                            // every root.
                            if (!String.IsNullOrEmpty(widgetInfo.ObjectInfo))
                                ClearNodesInNavigationTree(widgetInfo.ObjectInfo);
                            else
                                ClearNodesInNavigationTree();
                            break;
                        }
                    case "OnRefreshTreeEvent":
                        {
                            if (widgetInfo != null && widgetInfo.ObjectNode != null)
                            {
                                // WidgetName selects the action: "Edit" updates the nodes in
                                // place, and "Delete" removes the nodes on the setting's COM port.
                                UpdateNodeSettingNavigationTree(widgetInfo);
                                RefreshView();
                            }
                            break;
                        }
                    case "OnNavigationActivateEvent":
                        {
                            // Focus is set only when the activating widget is "TagView". Any other
                            // name clears it.
                            SetViewFocus(widgetInfo.WidgetName == "TagView" ? true : false);
                            break;
                        }
                    case "OnCreateDeviceInstanceEvent":
                        {
                            if (!IsActive) break;
                            LaunchDevice(SelectedNode as DeviceNode);
                            break;
                        }
                    case "OnSelectedNodeUpdateEvent":
                        {
                            if (!IsActive) break;
                            // This case applies only while the view is active.
                            // "OnUpdateSelectedNode" below does the same without that check.
                            UpdateSelectedNode(widgetInfo.ObjectNode as INode);
                            break;
                        }
                    case "OnUpdateSelectedNode":
                        {
                            UpdateSelectedNode(widgetInfo.ObjectNode as INode);
                            break;
                        }
                    case "OnWidgetLoadedUpdateEvent":
                        {
                            // The remembered node supplies the icon that AddChildNode copies onto
                            // matching new nodes.
                            SelectedDeviceNode = widgetInfo.ObjectNode as DeviceNode;
                            break;
                        }
                    case "OnVAPopupLaunchEvent":
                        {
                            if (IsActive && widgetInfo.ObjectNode != null)
                                DialogLaunch(widgetInfo.WidgetName);
                            break;
                        }
                    case "OnAddNewTagEvent":
                        {
                            if (widgetInfo.ObjectNode != null)
                            {
                                UpdateNavigationTree(widgetInfo.ObjectNode as DeviceNode, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                                RefreshView();
                            }
                            break;
                        }
                    case "OnUpdateTagInfoEvent":
                        {
                            RefreshView();
                            break;
                        }
                    case "OnDeleteTagEvent":
                        {
                            // ObjectInfo must hold a Guid string. A malformed value makes
                            // Guid.Parse throw, and the outer catch logs it.
                            if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectNode == true)
                                RemoveDBNode(Guid.Parse(widgetInfo.ObjectInfo));
                            break;
                        }
                    case "OnDBWidgetLaunchEvent":
                        {
                            if (IsActive)
                            {
                                // ObjectNode is dynamic, so which GetDBNode overload runs depends
                                // on its runtime type. "OpenTag" also needs the found node's
                                // display string to equal ObjectNode, and it then opens
                                // StatusMonitorWidget on that tag's live node. "ModifyTag" is
                                // passed to the base as a new event that publishes nothing.
                                INode node = GetDBNode(widgetInfo.ObjectNode);
                                if (node != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("OpenTag") && node.DisplayString.Equals(widgetInfo.ObjectNode))
                                    LoadWidgetAndPublishEvents("StatusMonitorWidget", true, GetLiveNodeTag(node as DeviceNode), true);
                                else if (node != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("ModifyTag"))
                                    base.UpdateEvent(new PRINENOR.Controls.Events.WidgetInfo() { EventName = "ModifyTag", PublishOwner = PublishType.None, ObjectNode = node });
                            }
                            break;
                        }
                    case "OnSelectedDBNodeIconUpdateEvent":
                        {
                            UpdateSelectedNodeIcon(widgetInfo);
                            break;
                        }
                    case "OnTaskStatusRefreshEvent":
                        {
                            if (widgetInfo.ObjectNode != null)
                            {
                                var scheduler = widgetInfo.ObjectNode as SchedulerTask;
                                // Builds a probe node that carries only the scheduler's tag, and
                                // matches it against live nodes by tag alone.
                                INode node = GetLiveNode(new DeviceNode() { DisplayString = scheduler.Tag }, true);
                                if (node != null && widgetInfo.ObjectNode != null)
                                    node.IsSchedulerEnabled = scheduler.Status == GetStatusTextbyStatusID(2) || scheduler.Status == GetStatusTextbyStatusID(10);
                            }
                            break;
                        }
                    default:
                        {
                            // Unhandled event names reach the base handler only while this view is
                            // active.
                            if (IsActive)
                                base.UpdateEvent(widgetInfo);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// In each root, finds the first Database child with the given Guid and removes it. The
        /// view is refreshed once for each removal.
        /// </summary>
        private void RemoveDBNode(Guid nodeID)
        {
            Root.ForEach(C =>
            {
                INode dbNode = null;
                if (C.Childrens != null && C.Childrens.Count > 0)
                    dbNode = C.Childrens.Where(D => D.DeviceTag == DeviceTag.Database && D.Guid.Equals(nodeID)).FirstOrDefault();
                if (dbNode != null && C.Childrens.Contains(dbNode))
                {
                    C.Childrens.Remove(dbNode);
                    RefreshView();
                }
            });
        }

        /// <summary>
        /// Ignores the supplied path and passes the base a path built from the node's configuration
        /// instead.
        /// </summary>
        public override void OnMouseRightButtonDown(INode node, String path)
        {
            base.OnMouseRightButtonDown(node, GetConfigurationPath(node));
        }

        /// <summary>
        /// Existence is checked once, before the loop. AddChildNode checks it again, so once the
        /// node is in a root that CheckNodeExist scans, the remaining roots skip it.
        /// </summary>
        private void UpdateNavigationTree(DeviceNode deviceNode, bool isCopyTag = false)
        {
            bool isExist = CheckNodeExist(deviceNode);
            Root.ForEach(C =>
            {
                if (!isExist)
                    AddChildNode(C, deviceNode, true, isCopyTag);
            });
            RefreshView();
        }

        /// <summary>
        /// Adds a device node under parentNode after pairing it with its counterpart. A Live node
        /// refreshes its matching Database node. A Database node that is not a copy takes its
        /// connection data from its matching Live node.
        /// </summary>
        private void AddChildNode(INode parentNode, DeviceNode deviceNode, bool isUpdateIcon = true, bool isCopyTag = false)
        {
            // A new node that CheckForSameDeviceNode matches takes the icon of the last loaded
            // device node, so the same device shows the same icon.
            if (CheckForSameDeviceNode(deviceNode) && SelectedDeviceNode != null)
            {
                if (isUpdateIcon)
                    deviceNode.Icon = SelectedDeviceNode.Icon;
            }

            // Duplicates by Guid are dropped. When only VA devices are supported, nodes not marked
            // supported are dropped as well.
            if (CheckNodeExist(deviceNode) || (SupportOnlyVADevices && !deviceNode.IsSupported))
                return;

            if (deviceNode.DeviceTag == DeviceTag.Live)
            {
                // The Database node must match on address, model, protocol type and display string
                // (see GetDBNode(DeviceNode)).
                INode dbNode = GetDBNode(deviceNode);
                if (dbNode != null && dbNode is DeviceNode)
                {
                    // The live DeviceInfo replaces the stored one, but the stored tag name is
                    // saved first and written back. The tag shown in the tree therefore stays the
                    // stored name.
                    string dbTagName = (dbNode as DeviceNode).DeviceInfo.DeviceTag;
                    (dbNode as DeviceNode).DeviceInfo = deviceNode.DeviceInfo;
                    (dbNode as DeviceNode).DeviceInfo.DeviceTag = dbTagName;
                    dbNode.Icon = GetIcon("DeviceTagIcon");
                    deviceNode.DisplayString = dbNode.DisplayString;
                }
            }
            else if (!isCopyTag)
            {
                // The live node must have the same display string and pass CompareNodes (see
                // GetLiveNode(DeviceNode, bool)).
                INode liveNode = GetLiveNode(deviceNode);
                if (liveNode != null && liveNode is DeviceNode)
                {
                    // The Database node takes the live connection data but keeps its own tag name.
                    // The live node is then given the Database node's display string, so both show
                    // the same label.
                    string dbTagName = deviceNode.DeviceInfo.DeviceTag;
                    deviceNode.DeviceInfo = (liveNode as DeviceNode).DeviceInfo;
                    deviceNode.DeviceInfo.DeviceTag = dbTagName;
                    liveNode.DisplayString = deviceNode.DisplayString;
                }
            }
            // This is reached on every path that does not return early, paired or not.
            parentNode.AddChild(deviceNode);
        }

        /// <summary>
        /// Looks for a child with the same Guid, but only in roots whose first child is a
        /// DeviceNode. Each child is cast to DeviceNode. If a cast or another step throws, the
        /// exception is logged and the value found so far is returned.
        /// </summary>
        private bool CheckNodeExist(DeviceNode deviceNode)
        {
            bool isExist = false;
            try
            {
                Root.ForEach(D =>
                {
                    if (D.Childrens != null && D.Childrens.Count > 0 && D.Childrens[0] is DeviceNode)
                    {
                        foreach (INode devNode in D.Childrens)
                        {
                            if (((DeviceNode)devNode).Guid.Equals((deviceNode).Guid))
                            {
                                isExist = true;
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return isExist;
        }

        /// <summary>
        /// Any WidgetName other than "Edit" or "Delete" leaves the tree unchanged.
        /// </summary>
        private void UpdateNodeSettingNavigationTree(WidgetInfo widgetInfo)
        {
            switch (widgetInfo.WidgetName)
            {
                case "Edit":
                    {
                        UpdateNodeInNavigationTree(widgetInfo.ObjectNode);
                        break;
                    }
                case "Delete":
                    {
                        ClearNodesInNavigationTree(widgetInfo.ObjectNode.ComPort);
                        break;
                    }
                default:
                    { break; }
            }
        }

        /// <summary>
        /// For every child on the setting's COM port, builds a peripheral node from the dynamic
        /// setting and copies its properties onto the existing node. The connection properties are
        /// then reapplied. Any exception, for example from a root without children, is logged and
        /// stops the update.
        /// </summary>
        private void UpdateNodeInNavigationTree(dynamic setting)
        {
            try
            {
                Root.ForEach(P =>
                {
                    P.Childrens.ForEach(D =>
                    {
                        if (D.ComPort == setting.ComPort)
                        {
                            IOPeriPheralNode node = CreateNode(setting, null);
                            SetNodeProperties(D, node);
                            SetConnectionProperties(D as DeviceNode);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void ClearNodesInNavigationTree(string comPort)
        {
            Root.ForEach(R =>
            {
                // Roots that start with a database directory are skipped. ToList materialises the
                // matches first, so removing children does not change the list while it is being
                // enumerated.
                if (R.Childrens != null && R.Childrens.Count > 0 && !(R.Childrens[0] is DatabaseDirectoryNode))
                    RemoveDeviceNode(R, R.Childrens.Where(P => P.ComPort == comPort).ToList());
            });
        }

        /// <summary>
        /// Returns at once for a null or empty list. Each removal refreshes the view on its own.
        /// </summary>
        private void RemoveDeviceNode(INode parentNode, List<INode> list)
        {
            if (list == null || list.Count <= 0) return;
            list.ForEach(D =>
            {
                RemoveDeviceNode(parentNode, D as DeviceNode);
            });
        }

        private void RemoveDeviceNode(INode parentNode, DeviceNode removeNode)
        {
            parentNode.RemoveChild(removeNode);
            RefreshView();
        }

        /// <summary>
        /// Does nothing when no view has subscribed to Refresh.
        /// </summary>
        public override void RefreshView()
        {
            if (Refresh == null) return;
            Refresh();
        }

        /// <summary>
        /// Finds children whose DeviceInfo "UID" entry equals the one in ObjectNode. Each match is
        /// renamed to the new tag in ObjectInfo: its device tag, display string and protocol tag
        /// are all set, and the current device's identity tag is set too. The database is then
        /// updated from the old "DEVICETAG" value to the new one under the node's "PROTOCOLTYPE".
        /// </summary>
        private void UpdatedActuatorTag(WidgetInfo widgetInfo)
        {
            if (widgetInfo == null || widgetInfo.ObjectNode == null)
                return;

            if (widgetInfo.ObjectNode is NamedProperties deviceInfo)
            {
                Root.ForEach(P =>
                {
                    P.Childrens.ForEach(D =>
                    {
                        NamedProperties device = (D as DeviceNode).DeviceInfo;
                        if (device != null && device["UID"] == (deviceInfo)["UID"])
                        {
                            DeviceIdentity identity = ((Device)_Device).Identity;
                            string tag = (D as DeviceNode).DeviceInfo.DeviceTag = D.DisplayString = widgetInfo.ObjectInfo;
                            string protocolTag = (D as DeviceNode).ProtocolTag = tag;
                            identity.DeviceTag = protocolTag;

                            //Update Tag name in the database
                            UpdateActuatorTagInDatabase((deviceInfo)["DEVICETAG"].ToString(), (D as DeviceNode).DeviceInfo.DeviceTag, (deviceInfo)["PROTOCOLTYPE"].ToString());
                        }
                    });
                });
            }
        }

        /* Multi language support / cultural support */
        public override void OnLanguageChanged(string culture)
        {
            // Only the root nodes are relabelled: each non-empty Label is used as a resource key.
            // Roots without a Label keep their current text, and child nodes are not touched.
            Root.ForEach(CN =>
            {
                if (!string.IsNullOrEmpty(CN.Label))
                    CN.DisplayString = ResourceProvider.GetString(CN.Label);
            });
        }

        /// <summary>
        /// If the same device is connected, then assigned the connected device properties to the database, such as ComPort, Device Model etc.
        /// </summary>
        protected override void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            // Each child of each root is compared with the connected deviceNode according to a
            // pair of protocol types. Once the protocols pair up, the child is either updated, and
            // the scan moves to the next root through break, or skipped through continue. So each
            // root has at most one Database node updated. On a match the child takes the live
            // DeviceInfo, and its second icon shows the live connection type.
            try
            {
                foreach (INode node in Root)
                {
                    foreach (DeviceNode cNode in node.Childrens)
                    {
                        #region Modbus, RS232 and General Modbus
                        //MODBUS
                        if (deviceNode.DeviceInfo.ProtocolType == "Modbus" && cNode.DeviceInfo.ProtocolType == "Modbus")
                        {
                            // Serial protocols match on display string, Database tag and device
                            // model.
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }

                        //XTERS232
                        if (deviceNode.DeviceInfo.ProtocolType == "RS232" && cNode.DeviceInfo.ProtocolType == "RS232")
                        {
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }

                        //Modbus over Bluetooth
                        if (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && cNode.DeviceInfo.ProtocolType == "ModbusOverBluetooth")
                        {
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }

                        //XTERS232 over Bluetooth
                        if (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && cNode.DeviceInfo.ProtocolType == "XTERS232OverBluetooth")
                        {
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }

                        //RTS ACP over Bluetooth
                        if (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && cNode.DeviceInfo.ProtocolType == "RTSACPOverBluetooth")
                        {
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }

                        //RTS ACP
                        if (deviceNode.DeviceInfo.ProtocolType == "RTSACP" && cNode.DeviceInfo.ProtocolType == "RTSACP")
                        {
                            if (cNode.DisplayString == deviceNode.DisplayString && cNode.DeviceTag == DeviceTag.Database && cNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }
                        #endregion Modbus, RS232 and General Modbus

                        #region HART
                        // The HART block applies only to children that carry a "HART_UNIQUE_ID"
                        // key. Such children match on that unique ID instead of the model. They
                        // never reach the Fieldbus test, whether or not they match.
                        if (cNode.DeviceInfo.ContainsKey("HART_UNIQUE_ID"))
                        {
                            if (deviceNode.DeviceInfo.ProtocolType == "HART" && cNode.DeviceInfo.ProtocolType == "HART")
                            {
                                if (cNode.DeviceInfo.HARTUNIQUEID == deviceNode.DeviceInfo.HARTUNIQUEID && cNode.DeviceTag == DeviceTag.Database && cNode.DisplayString == deviceNode.DisplayString)
                                {
                                    cNode.DeviceInfo = deviceNode.DeviceInfo;
                                    string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                    cNode.Icon2 = GetIcon(protocolIcon);
                                    break;
                                }
                            }
                            continue;
                        }
                        #endregion HART

                        #region Field bus
                        //Field bus
                        if (deviceNode.DeviceInfo.ProtocolType == "Fieldbus" && cNode.DeviceInfo.ProtocolType == "Fieldbus")
                        {
                            // Fieldbus children match on Database tag and display string alone.
                            // The device model is not compared.
                            if (cNode.DeviceTag == DeviceTag.Database && cNode.DisplayString == deviceNode.DisplayString)
                            {
                                cNode.DeviceInfo = deviceNode.DeviceInfo;
                                string protocolIcon = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                cNode.Icon2 = GetIcon(protocolIcon);
                                break;
                            }
                            continue;
                        }
                        #endregion Field bus
                    }
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "UpdateDeviceTagInfo() :: Exception raised", ex);
            }
        }

        /// <summary>
        /// Publishes the same text as both the value and the object value of an info message, and
        /// does nothing when the status event is not yet set.
        /// </summary>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            if (_StatusUpdateEvent != null)
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.InfoMessage, Value = tooltip, ObjectValue = tooltip });
        }
        #endregion Event Handlers

        #region Public Members

        /// <summary>
        /// Raised by RefreshView after the tree changes, so the bound view can redraw.
        /// </summary>
        public event OnRefreshDelegate Refresh;

        /// <summary>
        /// Matches a Database child by display string in any letter case, and only in roots whose
        /// first child is a DeviceNode. The return leaves the lambda for the current root only, so
        /// a match in a later root replaces an earlier one. Returns null when Root is null or
        /// nothing matches.
        /// </summary>
        public override INode GetDBNode(string tagName)
        {
            INode dataSetNode = null;

            if (Root == null)
                return dataSetNode;

            Root.ForEach(D =>
            {
                if (D.Childrens != null && D.Childrens.Count > 0 && D.Childrens[0] is DeviceNode)
                {
                    foreach (DeviceNode childNode in D.Childrens)
                    {
                        if (childNode.DeviceTag == DeviceTag.Database && childNode.DisplayString.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                        {
                            dataSetNode = childNode;
                            return;
                        }
                    }
                }
            });
            return dataSetNode;
        }

        /// <summary>
        /// With isUid set, compares the Guid with DeviceInfo.UID; otherwise it compares with the
        /// node's own Guid. As with the tag lookup, a match in a later root replaces one from an
        /// earlier root.
        /// </summary>
        public override INode GetDBNode(Guid guid, bool isUid = false)
        {
            INode dataSetNode = null;

            if (Root == null)
                return dataSetNode;

            Root.ForEach(D =>
            {
                if (D.Childrens != null && D.Childrens.Count > 0 && D.Childrens[0] is DeviceNode)
                {
                    foreach (DeviceNode childNode in D.Childrens)
                    {
                        if (childNode.DeviceTag == DeviceTag.Database)
                        {
                            if ((isUid) ? childNode.DeviceInfo.UID.Equals(guid) : childNode.Guid.Equals(guid))
                            {
                                dataSetNode = childNode;
                                return;
                            }
                        }
                    }
                }
            });
            return dataSetNode;
        }

        /// <summary>
        /// Matches a Database child on address, model, protocol type and display string together.
        /// Once a match is held, each later root has only its first child examined before the
        /// lambda returns, and that child can replace the match.
        /// </summary>
        public override INode GetDBNode(DeviceNode deviceNode)
        {
            INode dbNode = null;
            if (Root == null)
                return dbNode;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (DeviceNode node in C.Childrens)
                    {
                        if (node.DeviceTag == DeviceTag.Database)
                        {
                            if (node.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) && node.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && node.DeviceInfo.ProtocolType.Equals(deviceNode.DeviceInfo.ProtocolType) && node.DeviceTag == DeviceTag.Database && node.DisplayString.Equals(deviceNode.DisplayString))
                            {
                                dbNode = node;
                                return;
                            }
                        }
                        if (dbNode != null)
                            return;
                    }
                }
            });
            return dbNode;
        }

        /// <summary>
        /// Considers only children that have a COM port and are currently connected. A child with a
        /// different display string yields null, while an equal one is passed to CompareNodes.
        /// Within a root, the scan stops at the first non-null result.
        /// </summary>
        public override INode GetLiveNode(DeviceNode dbDeviceNode, bool isCompareOnlyTag = false)
        {
            INode liveNode = null;

            if (Root == null)
                return null;

            Root.ForEach(D =>
            {
                if (D.Childrens != null && D.Childrens.Count > 0 && D.Childrens[0] is DeviceNode)
                {
                    foreach (DeviceNode node in D.Childrens)
                    {
                        if (node.ComPort != null && IsDeviceConnected(node))
                        {
                            liveNode = dbDeviceNode.DisplayString != node.DisplayString ? null : CompareNodes(node, dbDeviceNode, isCompareOnlyTag);
                            if (liveNode != null)
                                return;
                        }
                    }
                }
            });
            return liveNode;
        }

        /// <summary>
        /// Removes every Database child from every root and leaves Live nodes in place. Callers
        /// refresh the view themselves.
        /// </summary>
        private void ClearNodesInNavigationTree()
        {
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                    C.Childrens.RemoveAll(D => D.DeviceTag == DeviceTag.Database);
            });
        }

        /// <summary>
        /// Matches a Live child by DeviceInfo.UID, only in roots whose first child is a DeviceNode.
        /// A match in a later root replaces an earlier one.
        /// </summary>
        public override INode GetLiveNode(Guid uid)
        {
            INode liveNode = null;

            if (Root == null)
                return null;

            Root.ForEach(D =>
            {
                if (D.Childrens != null && D.Childrens.Count > 0 && D.Childrens[0] is DeviceNode)
                {
                    foreach (DeviceNode childNode in D.Childrens)
                    {
                        if (childNode.DeviceTag == DeviceTag.Live)
                        {
                            if (childNode.DeviceInfo.UID.Equals(uid))
                            {
                                liveNode = childNode;
                                return;
                            }
                        }
                    }
                }
            });
            return liveNode;
        }
        #endregion Public Members

        #region Dispose components
        /// <summary>
        /// Adds nothing of its own; all disposal is left to the base class.
        /// </summary>
        protected override void Dispose(Boolean isDisposable)
        {
            base.Dispose(isDisposable);
        }
        #endregion
    }
}
