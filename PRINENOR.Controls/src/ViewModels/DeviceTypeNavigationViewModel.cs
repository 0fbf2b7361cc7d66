/*
 * Keeps a three-level navigation tree in step with widget events: root nodes, then peripheral
 * nodes usually named after a device model, then device nodes tagged either DeviceTag.Device
 * (live) or DeviceTag.Database (stored tag). UpdateEvent dispatches on the event name to private
 * helpers that add, merge, update or remove device nodes. The lookups GetDBNode, GetLiveNode and
 * CompareNodes walk the same three levels. Adding a node merges device info between a live node
 * and its matching database node, so that later lookups can pair the two by display string. Many
 * mutations finish with RefreshView so the view shows the changed tree, and events not handled
 * here go to the base class only while this view is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Localization;
using DPI.UI;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Core;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// Device nodes appear at the third level, under a peripheral node inside a root node, and
    /// almost every search here walks exactly those three levels.
    /// </summary>
    public class DeviceTypeNavigationViewModel : NavigationViewModel
    {
        #region Constructors
        /// <summary>
        /// Initializes all static & other needed members of this class.
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="resourceProvider"></param>
        /// <param name="unityContainer"></param>
        public DeviceTypeNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider) :
            base(unityContainer, eventAggregator, resourceProvider)
        {
            /* Build a navigation tree of pre-defined nodes */
            BuildNavigationTree(null);

            /* Set the IsExpanded property of nodes. */
            SetExpandProperty();
            // The status event is fetched once, after the tree is built and expanded, and cached
            // for PublishInfoMessageEvent, which checks it for null before publishing.
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();
        }
        #endregion Constructors

        /// <summary>
        /// Dispatch is a case-sensitive match on EventName, so an event name that differs only in
        /// case falls through to the default branch. Several branches run only while IsActive is
        /// true, so that only the active navigation view reacts.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            switch (widgetInfo.EventName)
            {
                case "OnWidgetLaunchEvent":
                    {
                        // A launch needs this view to be active, a selected node, and ObjectInfo
                        // equal to "widget" ignoring case, because of the ToLower comparison.
                        if (IsActive && SelectedNode != null &&
                            !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.ToLower() == "widget")
                        {
                            // _Device is a static member of the base type, shared by all
                            // navigation view models. When it exists and its save-dataset button
                            // is enabled, the whole WidgetInfo goes to LoadWidget; otherwise only
                            // the widget name is passed on.
                            if (NavigationViewModel._Device != null && NavigationViewModel._Device.IsSaveDatasetButtonEnabled)
                            {
                                LoadWidget(widgetInfo);
                            }
                            else
                            {
                                LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                            }
                        }
                    }
                    break;

                case "OnSelectedNodeIconUpdateEvent":
                    {
                        UpdateSelectedNodeIcon(widgetInfo);
                    }
                    break;

                case "OnDeviceNodeUpdateEvent":
                    {
                        // A null ObjectNode is ignored, so the tree is left unchanged.
                        if (widgetInfo.ObjectNode != null)
                        {
                            /* Update the navigation tree with the new used device config settings. Passing an empty
                             * guid because we do not want to search for the guid of the node to avoid the addition of
                             * possible duplicate device node. */
                            UpdateNavigationTree(widgetInfo.ObjectNode, Guid.Empty);
                        }
                    }
                    break;

                case "OnRemoveDeviceNodeTreeEvent":
                    {
                        // ObjectInfo carries a COM port name. A non-empty value removes the nodes
                        // on that port. A null or empty value instead strips every Database-tagged
                        // node from the tree.
                        if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                        {
                            RemoveDeviceNodeFromNavigationTree(widgetInfo.ObjectInfo);
                        }
                        else
                        {
                            ClearNodesInNavigationTree();
                        }
                    }
                    break;

                case "OnRefreshTreeEvent":
                    {
                        // The tree is changed only for a WidgetName of "Edit" or "Delete".
                        // RefreshView still runs for any other name whenever ObjectNode is
                        // present.
                        if (widgetInfo != null && widgetInfo.ObjectNode != null)
                        {
                            UpdateProtocolSettingNavigationTree(widgetInfo);
                            RefreshView();
                        }
                    }
                    break;

                case "OnNavigationActivateEvent":
                    {
                        // Focus is given only when the activating widget is named
                        // "DeviceTypeView". Any other name passes false and takes focus away from
                        // this view.
                        SetViewFocus(widgetInfo.WidgetName == "DeviceTypeView" ? true : false);
                    }
                    break;

                case "OnCreateDeviceInstanceEvent":
                    {
                        if (IsActive == true)
                        {
                            // If the selected node is not a DeviceNode, the as-cast yields null
                            // and that null is what LaunchDevice receives.
                            LaunchDevice(SelectedNode as DeviceNode);
                        }
                    }
                    break;

                case "OnSelectedNodeUpdateEvent":
                    {
                        // This branch and "OnUpdateSelectedNode" below do the same update, but
                        // only this one requires the view to be active.
                        if (IsActive == true)
                        {
                            UpdateSelectedNode(widgetInfo.ObjectNode as DPI.Windows.INode);
                        }
                    }
                    break;

                case "OnUpdateSelectedNode":
                    {
                        UpdateSelectedNode(widgetInfo.ObjectNode as DPI.Windows.INode);
                    }
                    break;

                case "OnWidgetLoadedUpdateEvent":
                    {
                        // Remembers the node of the widget just loaded. AddChildNode later copies
                        // this node's Icon onto a matching device node when it adds that node.
                        SelectedDeviceNode = widgetInfo.ObjectNode;
                    }
                    break;

                case "OnVAPopupLaunchEvent":
                    {
                        if (IsActive == true && widgetInfo.ObjectNode != null)
                        {
                            DialogLaunch(widgetInfo.WidgetName);
                        }
                    }
                    break;

                case "OnAddNewTagEvent":
                    {
                        if (widgetInfo.ObjectNode != null)
                        {
                            // isCopyTag is true only when ObjectInfo is exactly "Tag". In
                            // AddChildNode this skips merging live device info into a non-Device
                            // node.
                            UpdateNavigationTree(widgetInfo.ObjectNode, Guid.Empty, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                            RefreshView();
                        }
                    }
                    break;

                case "OnUpdateTagInfoEvent":
                    {
                        // The node is passed as a DeviceNode. UpdateDBNode replaces the database
                        // node with the same Guid by removing it and adding the new one.
                        UpdateDBNode(widgetInfo.ObjectNode as DPI.Windows.DeviceNode, true);
                        RefreshView();
                    }
                    break;

                case "OnDeleteTagEvent":
                    {
                        // ObjectInfo must hold a GUID string, because Guid.Parse throws
                        // FormatException on anything else. The removal also requires ObjectNode
                        // to compare equal to true.
                        if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectNode == true)
                        {
                            RemoveDBNode(Guid.Parse(widgetInfo.ObjectInfo));
                        }
                    }
                    break;

                case "OnDBWidgetLaunchEvent":
                    {
                        if (IsActive)
                        {
                            // ObjectNode serves both as the lookup key here and as the value
                            // compared with the found node's display string below.
                            INode deviceNode = GetDBNode(widgetInfo.ObjectNode);
                            if (deviceNode != null && widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo.Equals("OpenTag"))
                            {
                                // String.Equals here is ordinal and case-sensitive, so the found
                                // node's display string must match ObjectNode exactly before the
                                // status monitor opens.
                                if (deviceNode.DisplayString.Equals(widgetInfo.ObjectNode))
                                {
                                    // Opens the status monitor for the live node that
                                    // GetLiveNodeTag derives from the database node.
                                    LoadWidgetAndPublishEvents("StatusMonitorWidget", true, GetLiveNodeTag(deviceNode as DPI.Windows.DeviceNode), true);
                                }
                            }
                            else if (deviceNode != null && widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo.Equals("ModifyTag"))
                            {
                                // A fresh WidgetInfo is built so that base.UpdateEvent handles
                                // "ModifyTag" with no publish owner for the found database node,
                                // leaving the incoming event untouched.
                                WidgetInfo wInfo = new WidgetInfo();
                                wInfo.EventName = "ModifyTag";
                                wInfo.PublishOwner = PublishType.None;
                                wInfo.ObjectNode = deviceNode;
                                base.UpdateEvent(wInfo);
                            }
                        }
                    }
                    break;
                
                case "OnSelectedDBNodeIconUpdateEvent":
                    {
                        UpdateSelectedNodeIcon(widgetInfo);
                    }
                    break;
                case "OnTaskStatusRefreshEvent":
                    {
                        if (widgetInfo.ObjectNode != null)
                        {
                            // A temporary DeviceNode carries only the task's Tag as its
                            // DisplayString. With isCompareOnlyTag set, GetLiveNode and
                            // CompareNodes match on the display string alone, without checking
                            // address or model.
                            SchedulerTask node = widgetInfo.ObjectNode as SchedulerTask;
                            INode datasetNode = GetLiveNode(new DPI.Windows.DeviceNode { DisplayString = node.Tag },
                                isCompareOnlyTag: true);
                            if (datasetNode != null)
                            {
                                // Scheduling counts as enabled only when the task's status text
                                // equals the text for READY or for SCHEDULED. Any other status
                                // sets IsSchedulerEnabled to false.
                                datasetNode.IsSchedulerEnabled =
                                    (node.Status == GetStatusTextbyStatusID(JobStatus.READY) ||
                                     node.Status == GetStatusTextbyStatusID(JobStatus.SCHEDULED))
                                        ? true
                                        : false;
                            }
                        }
                    }
                    break;

                default:
                    {
                        if (IsActive == true)
                        {
                            // Every unhandled event name reaches the base class, but only while
                            // this view is active.
                            base.UpdateEvent(widgetInfo);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds the Database node whose Guid matches the given node, removes it, and adds the
        /// given node in its place. The method returns right after the removal. That matters
        /// because the enclosing foreach loops enumerate lists that RemoveDBNode has just changed,
        /// and advancing them would throw.
        /// </summary>
        private void UpdateDBNode(DeviceNode deviceNode, bool isModified)
        {
            /* Get the List of Root Nodes */
            foreach (var rootNode in Root)
            {
                if (rootNode.Childrens != null && rootNode.Childrens.Count > 0)
                {
                    /* Get the List of Computer Nodes */
                    foreach (var computerNode in rootNode.Childrens)
                    {
                        /* Get the List of PeriPheral Nodes */
                        foreach (var periPheralNode in computerNode.Childrens)
                        {
                            /* Update the device information in the database navigation node */
                            if (periPheralNode.DeviceTag == DeviceTag.Database)
                            {
                                if (periPheralNode.Guid.Equals(deviceNode.Guid))
                                {
                                    // RemoveDBNode returns the removed node, or null when nothing
                                    // was removed, so this test passes only when an actual removal
                                    // took place.
                                    if (RemoveDBNode(periPheralNode.Guid) is INode)
                                    {
                                        UpdateNavigationTree(deviceNode, deviceNode.Guid);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This line is reached only when no matching node was found. The matched path relies
            // on the refresh done inside RemoveDBNode and UpdateNavigationTree.
            RefreshView();
        }

        /// <summary>
        /// Removes the first Database-tagged node with the given Guid from any peripheral. If that
        /// leaves the peripheral empty, the peripheral is removed from its root too. The method
        /// returns the removed node, or null when there is no match.
        /// </summary>
        private INode RemoveDBNode(Guid nodeID)
        {
            INode removeNode = null;
            bool isRemoved = false;
            /* Get the List of Root Nodes */
            foreach (var rootNode in Root)
            {
                if (rootNode.Childrens != null && rootNode.Childrens.Count > 0)
                {
                    /* Get the List of Computer Nodes */
                    foreach (var computerNode in rootNode.Childrens)
                    {
                        // Each peripheral's Childrens list is assumed to be non-null here. Only
                        // its first matching Database node is taken.
                        removeNode =
                            computerNode.Childrens.Where(D => D.DeviceTag == DeviceTag.Database &&
                                                              D.Guid.Equals(nodeID)).FirstOrDefault();
                        if (removeNode != null)
                        {
                            computerNode.Childrens.Remove(removeNode);
                            isRemoved = true;
                        }
                        // An empty peripheral is pruned only when this call just removed a node
                        // from it. Peripherals that were already empty stay in place.
                        if (isRemoved && computerNode.Childrens.Count == 0)
                        {
                            rootNode.Childrens.Remove(computerNode);
                        }
                        if (isRemoved)
                        {
                            // The method returns straight after modifying rootNode.Childrens, so
                            // the foreach over that list is never advanced again after the change.
                            RefreshView();
                            return removeNode;
                        }
                    }
                }
            }
            return removeNode;
        }

        public override void OnMouseRightButtonDown(DPI.Windows.INode node, string path)
        {
            // The path passed in is ignored. The base handler always receives the configuration
            // path computed for the node.
            base.OnMouseRightButtonDown(node, GetConfigurationPath(node));
        }

        /// <summary>
        /// Updates the Device node in the navigation tree for any device that is connected via HART modem, Comm-port.
        /// </summary>
        /// <param name="deviceNode"></param>
        private void UpdateNavigationTree(DeviceNode deviceNode, Guid guid, bool isCopyTag = false)
        {
            // The return statements inside this lambda only end the work for the current root.
            // ForEach still moves on to the next root, so the device can be added under more than
            // one root, and RefreshView always runs at the end.
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (var childNode in C.Childrens)
                    {
                        // There are three cases. The first is a peripheral with the device's own
                        // Name on a different port. The second is the peripheral named after the
                        // device model. The third is any other peripheral, where the device is
                        // placed under the model-named peripheral instead.
                        if (childNode.ComPort != deviceNode.ComPort && childNode.Name == deviceNode.Name && childNode.Childrens != null && childNode.Childrens.Count > 0)
                        {
                            // UpdateParentNode can create the model-named peripheral as a side
                            // effect. For example, with model "ABC" missing, it adds an "ABC"
                            // peripheral and returns true, so the lookup below then finds that
                            // peripheral.
                            if (UpdateParentNode(deviceNode) && !CheckNodeExist(deviceNode, childNode.Childrens))
                            {
                                if (C.Childrens.FirstOrDefault(P => P.Name == deviceNode.DeviceInfo.DeviceModel) != null)
                                {
                                    // isUpdateIcon is false here, so the icon of
                                    // SelectedDeviceNode is not copied onto the device node.
                                    AddChildNode(childNode, deviceNode, isUpdateIcon: false, isCopyTag: isCopyTag);
                                    return;
                                }
                            }
                        }
                        else if (childNode.Name == deviceNode.DeviceInfo.DeviceModel && childNode.Childrens != null && childNode.Childrens.Count > 0)
                        {
                            if (UpdateParentNode(deviceNode) && !CheckNodeExist(deviceNode, childNode.Childrens))
                            {
                                if (C.Childrens.FirstOrDefault(P => P.Name == deviceNode.DeviceInfo.DeviceModel) != null)
                                {
                                    AddChildNode(childNode, deviceNode, isUpdateIcon: false, isCopyTag: isCopyTag);
                                    return;
                                }
                            }
                        }
                        else if (UpdateParentNode(deviceNode) && !CheckNodeExist(deviceNode, childNode.Childrens))
                        {
                            var parentNode = C.Childrens.FirstOrDefault(P => P.Name == deviceNode.DeviceInfo.DeviceModel);
                            if (parentNode != null)
                            {
                                AddChildNode(parentNode, deviceNode, isUpdateIcon: false, isCopyTag: isCopyTag);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // A root with no children gets a new peripheral whose name and display text
                    // are both the device model, with an icon name of the model plus "Icon". For
                    // example, model "ABC" gives the icon name "ABCIcon".
                    var periPheralNode = (NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode),
                        "2", deviceNode.DeviceInfo.DeviceModel, deviceNode.DeviceInfo.DeviceModel,
                        deviceNode.DeviceInfo.DeviceModel + "Icon", deviceNode.DeviceTag)) as IOPeriPheralNode;
                    if (periPheralNode != null)
                    {
                        periPheralNode.IsSupported = deviceNode.IsSupported;
                        // The device is attached to the new peripheral before that peripheral is
                        // attached to the root. Duplicate and support checks therefore run against
                        // the new, empty peripheral.
                        AddChildNode(periPheralNode, deviceNode, isCopyTag: isCopyTag);
                        AddChildNode(C, periPheralNode);
                        return;
                    }
                }
            });
            RefreshView();
        }

        /// <summary>
        /// Updates the parent node in the navigation tree for a device that is connected via HART modem.
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <returns></returns>
        private bool UpdateParentNode(DeviceNode deviceNode)
        {
            bool isFound = false;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (var childNode in C.Childrens)
                    {
                        // Both alternatives come down to the same test: the child's name equals
                        // the model and the device's own Name also equals the model. For example,
                        // Name "ABC" with model "ABC" is found. Name "Tag1" with model "ABC" is
                        // not found, so a new "ABC" peripheral is created.
                        if ((childNode.Name == deviceNode.Name && childNode.Name == deviceNode.DeviceInfo.DeviceModel) ||
                            deviceNode.DeviceInfo.DeviceModel == deviceNode.Name &&
                            childNode.Name == deviceNode.DeviceInfo.DeviceModel)
                        {
                            isFound = true;
                            break;
                        }
                    }

                    if (isFound == false)
                    {
                        var periPheralNode = (NetworkTopologyModel.CreateNode(ResourceProvider,
                            typeof(IOPeriPheralNode),
                            "2", deviceNode.DeviceInfo.DeviceModel, deviceNode.DeviceInfo.DeviceModel,
                            deviceNode.DeviceInfo.DeviceModel + "Icon", deviceNode.ComPort)) as IOPeriPheralNode;
                        if (periPheralNode != null)
                        {
                            periPheralNode.IsSupported = deviceNode.IsSupported;
                            C.AddChild(periPheralNode);
                            isFound = true;
                        }
                    }
                }
            });

            return isFound;
        }

        /// <summary>
        /// Adds a child node to the parent node.
        /// </summary>
        /// <param name="computerNode"></param>
        /// <param name="periPheralNode"></param>
        private void AddChildNode(INode computerNode, IOPeriPheralNode periPheralNode)
        {
            computerNode.AddChild(periPheralNode);
        }

        /// <summary>
        /// Add a child node to the navigation tree.
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="deviceNode"></param>
        private void AddChildNode(INode parentNode, DeviceNode deviceNode, bool isUpdateIcon = true, bool isCopyTag = false)
        {
            // The remembered widget node's icon is carried over only for the same device, only
            // when a widget node is set, and only when the caller allows icon updates.
            if (CheckForSameDeviceNode(deviceNode) && SelectedDeviceNode != null && isUpdateIcon)
            {
                deviceNode.Icon = SelectedDeviceNode.Icon;
            }
            if (CheckNodeExist(deviceNode, parentNode.Childrens)||(SupportOnlyVADevices && !deviceNode.IsSupported))
            {
                return;
            }
            else
            {
                if (deviceNode.DeviceTag == DeviceTag.Device)
                {
                    var dbNode = GetDBNode(deviceNode);
                    if (dbNode != null && dbNode is DPI.Windows.DeviceNode)
                    {
                        // Replacing DeviceInfo also replaces its DeviceTag text. The database
                        // node's tag text is therefore saved first and written back afterwards, so
                        // the stored tag keeps its own name.
                        string DeviceTag = (dbNode as DPI.Windows.DeviceNode).DeviceInfo.DeviceTag;
                        (dbNode as DPI.Windows.DeviceNode).DeviceInfo = deviceNode.DeviceInfo;
                        (dbNode as DPI.Windows.DeviceNode).DeviceInfo.DeviceTag = DeviceTag;
                        dbNode.Icon = GetIcon("DeviceTagIcon");
                        // The live node takes the database node's display string. GetLiveNode and
                        // CompareNodes pair a live node with a database node by equal display
                        // strings.
                        deviceNode.DisplayString = dbNode.DisplayString;
                    }
                }
                else if (isCopyTag == false)
                {
                    // This is the mirror case for a non-Device node: it takes the connected live
                    // node's info but keeps its own tag text, and it pushes its display string
                    // onto the live node.
                    var liveNode = GetLiveNode(deviceNode);
                    if (liveNode != null && liveNode is DPI.Windows.DeviceNode)
                    {
                        string DeviceTag = deviceNode.DeviceInfo.DeviceTag;
                        deviceNode.DeviceInfo = (liveNode as DPI.Windows.DeviceNode).DeviceInfo;
                        deviceNode.DeviceInfo.DeviceTag = DeviceTag;
                        liveNode.DisplayString = deviceNode.DisplayString;
                    }
                }
                // The node is attached only after the merge, so the tree never shows it with
                // unmerged info.
                parentNode.AddChild(deviceNode);
            }
        }

        /// <summary>
        /// Checks whether a device node exists in the navigation tree.
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <param name="nodeList"></param>
        /// <returns></returns>
        private bool CheckNodeExist(DeviceNode deviceNode, List<INode> nodeList)
        {
            bool isExist = false;
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (var node in nodeList)
                {
                    if (node.Guid == deviceNode.Guid)
                    {
                        isExist = true;
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// Removes the device node from the navigation tree.
        /// </summary>
        /// <param name="comPort"></param>
        private void RemoveDeviceNodeFromNavigationTree(string comPort)
        {
            /* Update navigation tree */
            Root.ForEach(C =>
            {
                // A root named "Database" is skipped entirely, so stored tags under it survive the
                // removal of a port.
                if (C.Childrens != null && C.Childrens.Count > 0 && C.Name != "Database")
                {
                    /* Remove the device node from the Navigation tree */
                    new List<INode>(C.Childrens).ForEach(P =>
                    {
                        bool isRemoved = false;
                        // A peripheral on the removed port that has children is emptied and
                        // dropped as a whole, including any Database nodes beneath it. A
                        // peripheral on that port with no children goes to the else branch
                        // instead.
                        if (P.ComPort == comPort)
                        {
                            if (P.Childrens != null && P.Childrens.Count > 0)
                            {
                                P.Childrens.Clear();
                                isRemoved = true;
                            }
                        }

                        if (isRemoved)
                        {
                            C.RemoveChild(P);
                        }
                        else
                        {
                            /* Remove the last connected device node */
                            if (P.Childrens.Count > 0)
                            {
                                // A copy is enumerated because RemoveChild changes P.Childrens
                                // during the loop.
                                var removeNodeList = new List<INode>(P.Childrens);
                                removeNodeList.ForEach(D =>
                                {
                                    if (D.ComPort == comPort || D.Label == comPort)
                                    {
                                        // Only live Device nodes are removed here. A Database node
                                        // on the same port stays, so the stored tag remains
                                        // visible.
                                        if (D.DeviceTag == DeviceTag.Device)
                                        {
                                            P.RemoveChild(D);
                                        }
                                    }
                                });
                                // The peripheral is dropped once it is empty. A copy of
                                // C.Childrens is walked, so removing it from C.Childrens here
                                // does not disturb the loop.
                                if (P.Childrens == null || P.Childrens.Count <= 0)
                                {
                                    C.RemoveChild(P);
                                }
                            }
                        }
                    });
                }
            });
            RefreshView();
        }

        /// <summary>
        /// Only "Edit" and "Delete" change the tree. Any other WidgetName leaves it untouched.
        /// </summary>
        private void UpdateProtocolSettingNavigationTree(WidgetInfo widgetInfo)
        {
            switch (widgetInfo.WidgetName)
            {
                case "Edit":
                    {
                        UpdateNodeInNavigationTree(widgetInfo.ObjectNode);
                    }
                    break;

                case "Delete":
                    {
                        RemoveNodeFromNavigationTree(widgetInfo.ObjectNode);
                    }
                    break;
            }
        }

        /// <summary>
        /// protocolSetting is dynamic, so ComPort is bound at runtime and a setting without that
        /// member throws a RuntimeBinderException. Each device node on the matching port takes the
        /// properties of a node built from the setting, then has its connection properties
        /// reapplied.
        /// </summary>
        private void UpdateNodeInNavigationTree(dynamic protocolSetting)
        {
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    C.Childrens.ForEach(P =>
                    {
                        if (P.Childrens != null && P.Childrens.Count > 0)
                        {
                            P.Childrens.ForEach(D =>
                            {
                                if (D.ComPort == protocolSetting.ComPort)
                                {
                                    IOPeriPheralNode node = CreateNode(protocolSetting, null);

                                    SetNodeProperties(D, node);
                                    SetConnectionProperties(D as DeviceNode);
                                }
                            });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Removes every device node on the setting's port from every peripheral and drops
        /// peripherals left empty. Both levels are copied before enumeration because removals
        /// change the underlying lists.
        /// </summary>
        private void RemoveNodeFromNavigationTree(dynamic Setting)
        {
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    new List<INode>(C.Childrens).ForEach(P =>
                    {
                        new List<INode>(P.Childrens).ForEach(D =>
                        {
                            if (D.ComPort == Setting.ComPort)
                            {
                                P.RemoveChild(D);
                            }
                        });
                        if (P.Childrens != null && P.Childrens.Count == 0)
                        {
                            C.RemoveChild(P);
                        }
                    });
                }
            });
        }
        /// <summary>
        /// Finds device nodes whose DeviceInfo "UID" equals the UID in the given properties. It
        /// sets the new tag, taken from ObjectInfo, on each match and then writes the old-to-new
        /// tag change to the database.
        /// </summary>
        private void UpdatedActuatorTag(WidgetInfo widgetInfo)
        {
            if (widgetInfo == null || widgetInfo.ObjectNode == null)
            {
                return;
            }

            var deviceInfo = widgetInfo.ObjectNode as NamedProperties;

            if (deviceInfo == null)
            {
                return;
            }

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    C.Childrens.ForEach(M =>
                    {
                        M.Childrens.ForEach(D =>
                        {
                            var nodeUID = (D as DeviceNode).DeviceInfo;
                            if (nodeUID != null && nodeUID["UID"] == deviceInfo["UID"])
                            {
                                // The chained assignment runs right to left. ObjectInfo goes into
                                // ProtocolTag, then DisplayString, then DeviceInfo.DeviceTag, and
                                // finally into the shared static _Device identity, which is
                                // overwritten for every match.
                                NavigationViewModel._Device.Identity.DeviceTag = (D as DeviceNode).DeviceInfo.DeviceTag = D.DisplayString = 
                                    (D as DeviceNode).ProtocolTag = 
                                    widgetInfo.ObjectInfo;

                                // The old tag and protocol type come from the passed properties.
                                // The new tag is read back from the node that was just updated.
                                UpdateActuatorTagInDatabase(deviceInfo["DEVICETAG"].ToString(), (D as DeviceNode).DeviceInfo.DeviceTag, deviceInfo["PROTOCOLTYPE"].ToString());
                            }
                        });
                    });
                }
            });
        }

        /// <summary>
        /// Updates this View according to the Languge selected from the preferences.
        /// </summary>
        /// <param name="culture"></param>
        public override void OnLanguageChanged(string culture)
        {
            Root.ForEach(CN =>
            {
                if (!string.IsNullOrEmpty(CN.Label))
                {
                    CN.DisplayString = ResourceProvider.GetString(CN.Label);
                }
            });
        }

        /// <summary>
        /// Updates the device tag related info. i.e. Device tag and device info.
        /// </summary>
        protected override void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            try
            {
                /* Update the device information in the device tag navigation node */
                foreach (var rootNode in Root)
                {
                    foreach (var computerNode in rootNode.Childrens)
                    {
                        #region HARDWARE TAGS
                        // The typed foreach casts every child to DeviceNode, and the as-cast to
                        // IOPeriPheralNode may yield null. Either failure throws and is caught by
                        // the handler below.
                        foreach (DeviceNode periPheralNode in (computerNode as IOPeriPheralNode).Childrens)
                        {
                            // && binds tighter than ||, so each line pair forms one allowed
                            // combination. Modbus, RS232 and RTSACP must match exactly, while a
                            // live "Bluetooth" node matches a stored ModbusOverBluetooth,
                            // XTERS232OverBluetooth or RTSACPOverBluetooth node.
                            if (deviceNode.DeviceInfo.ProtocolType == "Modbus" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "Modbus" ||
                                deviceNode.DeviceInfo.ProtocolType == "RS232" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "RS232" ||
                                deviceNode.DeviceInfo.ProtocolType == "Bluetooth" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "ModbusOverBluetooth" ||
                                deviceNode.DeviceInfo.ProtocolType == "Bluetooth" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "XTERS232OverBluetooth" ||
                                deviceNode.DeviceInfo.ProtocolType == "Bluetooth" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "RTSACPOverBluetooth" ||
                                deviceNode.DeviceInfo.ProtocolType == "RTSACP" &&
                                    periPheralNode.DeviceInfo.ProtocolType == "RTSACP")
                            {
                                if (periPheralNode.DisplayString == deviceNode.DisplayString &&
                                    periPheralNode.DeviceTag == DeviceTag.Database &&
                                    periPheralNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                                {
                                    periPheralNode.DeviceInfo = deviceNode.DeviceInfo;
                                    // The secondary icon is chosen from the live node's connection
                                    // type, which is first mapped to a protocol ID and then to an
                                    // icon name.
                                    var protocolIconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                    periPheralNode.Icon2 = GetIcon(protocolIconName);
                                    break;
                                }
                            }

                            // HART nodes are paired by unique id and display string instead of by
                            // model. The stored node must contain the HART_UNIQUE_ID key before
                            // its id is compared.
                            if (periPheralNode.DeviceInfo.ContainsKey("HART_UNIQUE_ID") &&
                                deviceNode.DeviceInfo.ProtocolType == "HART" &&
                                periPheralNode.DeviceInfo.ProtocolType == "HART" &&
                                periPheralNode.DeviceInfo.HARTUNIQUEID == deviceNode.DeviceInfo.HARTUNIQUEID &&
                                periPheralNode.DeviceTag == DeviceTag.Database &&
                                periPheralNode.DisplayString == deviceNode.DisplayString)
                            {
                                periPheralNode.DeviceInfo = deviceNode.DeviceInfo;
                                var protocolIconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                periPheralNode.Icon2 = GetIcon(protocolIconName);
                                break;
                            }
                        }
                        #endregion HARDWARE TAGS
                    }
                }
            }
            catch (System.Exception err)
            {
                // Any exception is logged with the assembly, type and method names and then
                // swallowed. Database nodes already updated in earlier iterations keep their new
                // info.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + 
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    System.Reflection.MethodBase.GetCurrentMethod().Name, "UpdateDeviceTagInfo() :: Exception raised", err);
            }
        }

        /// <summary>
        /// The tooltip text is sent as both Value and ObjectValue. Nothing is published while the
        /// cached event is null.
        /// </summary>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.InfoMessage, Value = tooltip, ObjectValue = tooltip });
            }
        }

        /// <summary>
        /// Gets the Node corresponding to the Guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override INode GetDBNode(Guid guid, bool isUid=false)
        {
            INode dbNode = null;
            if (Root == null)
                return dbNode;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    C.Childrens.ForEach(M =>
                    {
                        foreach (var deviceNode in M.Childrens)
                        {
                            if (deviceNode.DeviceTag == DeviceTag.Database)
                            {
                                if (isUid == true ? (deviceNode as DeviceNode).DeviceInfo.UID.Equals(guid) : deviceNode.Guid.Equals(guid))
                                {
                                    dbNode = deviceNode;
                                    break;
                                }
                            }
                        }
                    });
                }
            });
            return dbNode;
        }

        /// <summary>
        /// Despite its name, this overload matches live Device-tagged nodes by Guid. A call on this
        /// class with a single Guid argument binds here, because overload resolution prefers a
        /// method with no omitted optional parameters over the isUid override.
        /// </summary>
        public INode GetDBNode(Guid guid)
        {
            INode dbNode = null;
            if (Root == null)
                return dbNode;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (var childNode in C.Childrens)
                    {
                        foreach (DeviceNode deviceNode in childNode.Childrens)
                        {
                            // Within one root the search stops at the first match. Roots are still
                            // all visited, so a match in a later root replaces an earlier one.
                            if (deviceNode.DeviceTag == DeviceTag.Device)
                            {
                                if (deviceNode.Guid.Equals(guid))
                                {
                                    dbNode = deviceNode;
                                    break;
                                }
                            }
                        }
                        if (dbNode != null)
                        {
                            break;
                        }
                    }
                }
            });
            return dbNode;
        }

        /// <summary>
        /// Gets the Database node corresponding to the Nodeto be compared.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override INode GetDBNode(DPI.Windows.DeviceNode deviceNode)
        {
            INode dbNode = null;
            if (Root == null)
                return dbNode;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    // The typed foreach casts each child to IOPeriPheralNode and each grandchild
                    // to DeviceNode, and it throws InvalidCastException for any other node type.
                    foreach (IOPeriPheralNode childNode in C.Childrens)
                    {
                        foreach (DeviceNode dbDeviceNode in childNode.Childrens)
                        {
                            if (dbDeviceNode.DeviceTag == DeviceTag.Database)
                            {
                                if (dbDeviceNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) &&
                                    dbDeviceNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) &&
                                    dbDeviceNode.DeviceInfo.ProtocolType.Equals(deviceNode.DeviceInfo.ProtocolType) &&
                                    dbDeviceNode.DeviceTag == DeviceTag.Database &&
                                    dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString))
                                {
                                    dbNode = dbDeviceNode;
                                    break;
                                }
                            }
                        }
                        if (dbNode != null)
                        {
                            break;
                        }
                    }
                }
            });
            return dbNode;
        }

        /// <summary>
        /// Gets the Database node corresponding to tag name.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override INode GetDBNode(string tagName)
        {
            INode dbNode = null;
            if (Root == null)
                return dbNode;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (IOPeriPheralNode childNode in C.Childrens)
                    {
                        foreach (DeviceNode dbDeviceNode in childNode.Childrens)
                        {
                            if (dbDeviceNode.DeviceTag == DeviceTag.Database &&
                                dbDeviceNode.DisplayString.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                            {
                                dbNode = dbDeviceNode;
                                break;
                            }
                        }
                        if (dbNode != null)
                        {
                            break;
                        }
                    }
                }
            });
            return dbNode;
        }

        /// <summary>
        /// Gets the connected live node corresponding to the Database node to be compared.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override INode GetLiveNode(DPI.Windows.DeviceNode dbDeviceNode, bool isCompareOnlyTag = false)
        {
            INode deviceNode = null;
            if (Root == null)
                return null;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (var childNode in C.Childrens)
                    {
                        foreach (DeviceNode liveNode in childNode.Childrens)
                        {
                            if (liveNode.ComPort != null && IsDeviceConnected(liveNode))
                            {
                                deviceNode = dbDeviceNode.DisplayString != liveNode.DisplayString
                                    ? null
                                    : CompareNodes(liveNode, dbDeviceNode, isCompareOnlyTag);
                                if (deviceNode != null)
                                    break;
                            }
                        }
                        if (deviceNode != null)
                        {
                            break;
                        }
                    }
                }
            });
            return deviceNode;
        }

        /// <summary>
        /// Gets the Device node corresponding to the Guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override INode GetLiveNode(Guid uid)
        {
            INode deviceNode = null;
            if (Root == null)
                return null;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (var childNode in C.Childrens)
                    {
                        foreach (DeviceNode dbNode in childNode.Childrens)
                        {
                            if (dbNode.DeviceTag == DeviceTag.Device)
                            {
                                if (dbNode.DeviceInfo.UID.Equals(uid))
                                {
                                    deviceNode = dbNode;
                                    break;
                                }
                            }
                        }
                        if (deviceNode != null)
                        {
                            break;
                        }
                    }
                }
            });
            return deviceNode;
        }

        /// <summary>
        /// Clears the incoming nodes in the navigation tree.
        /// </summary>
        private void ClearNodesInNavigationTree()
        {
            foreach (var rootNode in Root)
            {
                if (rootNode.Childrens != null && rootNode.Childrens.Count > 0)
                {
                    foreach (var computerNode in rootNode.Childrens)
                    {
                        computerNode.Childrens.RemoveAll(D => D.DeviceTag == DeviceTag.Database);
                    }
                }
            }
        }

        /// <summary>
        /// Compare the nodes.
        /// 
        /// NOTE :: Comparing nodes is a critical thing and we need to be extra careful, because the live device that is connected is in the format of DISPLAYSTRING.PROTOCOLTAG and DB Node
        /// is in the format of DeviceInfo[TagName]PROTOCOLTAG, hence check the TYPE and then perform the comparison.
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <param name="dbDeviceNode"></param>
        /// <returns></returns>
        public DeviceNode CompareNodes(DeviceNode deviceNode, DeviceNode dbDeviceNode, bool isCompareOnlyTag)
        {
            if (deviceNode.DeviceTag == DeviceTag.Device)
            {
                // A blank ActuatorType on the live node matches any stored actuator type. If the
                // live node has one, it must equal the stored one.
                if (isCompareOnlyTag == true || (deviceNode.DeviceInfo.Address.Equals(dbDeviceNode.DeviceInfo.Address) &&
                    deviceNode.DeviceInfo.DeviceModel.Equals(dbDeviceNode.DeviceInfo.DeviceModel) &&
                    (string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.ActuatorType) || deviceNode.DeviceInfo.ActuatorType.Equals(dbDeviceNode.DeviceInfo.ActuatorType))))
                {
                    if (isCompareOnlyTag && dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString))
                    {
                        return deviceNode;
                    }

                    // Listed protocols pair by display string. For example, a Modbus node "PT-1"
                    // with the same address and model as stored "PT-1" is returned. Any other
                    // protocol pairs only by a non-empty, equal ProtocolTag, even when tag-only
                    // comparison failed on display string.
                    if (deviceNode.DeviceInfo.ProtocolType == "Modbus" || deviceNode.DeviceInfo.ProtocolType == "HART" || deviceNode.DeviceInfo.ProtocolType == "RS232"
                        || deviceNode.DeviceInfo.ProtocolType == "RTSACP" || deviceNode.DeviceInfo.ProtocolType == "Bluetooth")
                    {
                        if (dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString))
                        {
                            return deviceNode;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dbDeviceNode.ProtocolTag) && dbDeviceNode.ProtocolTag.Equals(deviceNode.ProtocolTag))
                        {
                            return deviceNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Used to control whether the method can be called multiple times or not.
        /// </summary>
        /// <param name="isDisposable"></param>
        protected override void Dispose(bool isDisposable)
        {
            base.Dispose(isDisposable);
        }
    }
}
