/*
 * Dispatches UI and navigation-tree events that arrive as WidgetInfo messages, routing each by its
 * EventName string to the view model's tree, widget-launch, tag-database and focus methods. Many
 * cases act only while the view model is active, and several need a non-null ObjectNode or a
 * non-empty ObjectInfo first. Tag deletion takes two passes: a request whose ObjectNode is not
 * true deletes the node and republishes OnDeleteTagEvent with ObjectNode true, and that second
 * message removes the database entry and refreshes the view. Unmatched names go to the base class
 * when active, and any exception is logged, not propagated.
 */
using System;
using System.Windows.Threading;
using DPI;
using DPI.Common;
using DPI.Devices;
using DPI.FF;
using DPI.FF.Utilities;
using DPI.FF.WirelessHART;
using DPI.Hart;
using DPI.Modbus;
using DPI.Windows;
using DPI.XTERS232;
using VA.Common;
using VA.Common.DeviceEnums;
using VA.Common.Fieldbus;
using VA.Common.HART;
using VA.Common.Plantmation;
using VA.Common.Prism.Region;
using VA.Common.Properties;
using VA.Common.UserDefined;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        #region EventHandlers
        /// <summary>
        /// WidgetInfo carries an event name plus loosely typed payloads (ObjectNode, ObjectInfo,
        /// WidgetName) whose meaning changes from case to case.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            // One try wraps the whole switch, so a failure in any handler is logged and swallowed
            // and callers never see it.
            try
            {
                switch (widgetInfo.EventName)
                {
                    case "OnWidgetLaunchEvent":
                        // Launches only when this view is active, a node is selected and
                        // ObjectInfo is "widget" in any letter case; ToLower lets "Widget" or
                        // "WIDGET" match too.
                        if (IsActive && SelectedNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.ToLower() == "widget")
                        {
                            // With a device whose save-dataset button is enabled, LoadWidget gets
                            // the whole message; otherwise only the widget name goes to
                            // LoadWidgetAndPublishEvents.
                            if (_Device != null && _Device.IsSaveDatasetButtonEnabled)
                                LoadWidget(widgetInfo);
                            else
                                LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                        }
                        break;
                    case "OnSelectedNodeIconUpdateEvent":
                        UpdateSelectedNodeIcon(widgetInfo);
                        break;
                    case "OnDeviceNodeUpdateEvent":
                        if (widgetInfo.ObjectNode != null)
                            UpdateNavigationTree(widgetInfo.ObjectNode);
                        break;
                    case "OnNavigationTreeRefreshEvent":
                        // The is check and the later as casts both target IOPeriPheralNode, so
                        // those casts cannot yield null inside this block.
                        if (NetworkService != null && widgetInfo.ObjectNode != null && widgetInfo.ObjectNode is IOPeriPheralNode)
                        {
                            // The node's connection properties, turned into a string, name the
                            // port checked; the result carries a status code and message text.
                            var _DiagnosticInfo = NetworkService.IsComPortFree((widgetInfo.ObjectNode as IOPeriPheralNode).ConnectionProperties.ToString());
                            if (StatusCode.IsGood(_DiagnosticInfo.StatusCode))
                            {
                                // Only a good status lets the polled device list for that port
                                // rebuild the tree, with ObjectInfo passed along.
                                RebuildNavigationTree(GetPolledDeviceList(widgetInfo.ObjectNode as IOPeriPheralNode), widgetInfo.ObjectInfo);
                            }
                            else
                            {
                                // A bad status shows its AdditionalInfo text in an error box and
                                // leaves the tree unchanged.
                                VAMessageBox.Show(ResourceProvider, _DiagnosticInfo.AdditionalInfo, "res_ApplicationTitle", MessageIcon.ErrorIcon);
                            }
                        }
                        break;
                    case "OnNavigationTreeStopRDMSlaveEvent":
                        if (NetworkService != null && widgetInfo.ObjectNode != null && widgetInfo.ObjectNode is IOPeriPheralNode)
                        {
                            StopRDMSlave(widgetInfo.ObjectNode as IOPeriPheralNode);
                        }
                        break;
                    case "OnNavigationTreeRebuildEvent":
                        if (widgetInfo.ObjectNode != null)
                            RebuildNavigationTree(widgetInfo.ObjectNode as DeviceIdentifierList, widgetInfo.ObjectInfo);
                        break;
                    case "OnRefreshTreeEvent":
                        if(!string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectNode != null)
                        {
                            // The tree is updated before RefreshView so the redraw shows the new
                            // nodes.
                            UpdateProtocolNavigationTree(widgetInfo);
                            RefreshView();
                        }
                        break;
                    case "OnNavigationActivateEvent":
                        // Focus is set only when the sender is named "ProtocolView"; any other
                        // name passes false.
                        SetViewFocus(widgetInfo.WidgetName == "ProtocolView" ? true : false);
                        break;
                    case "OnCreateDeviceInstanceEvent":
                        if (!IsActive)
                            break;
                        // Launches the current selection; a selection that is not a DeviceNode is
                        // passed as null.
                        LaunchDevice(SelectedNode as DeviceNode);
                        break;
                    case "OnSelectedNodeUpdateEvent":
                        if (!IsActive)
                            break;
                        UpdateSelectedNode(widgetInfo.ObjectNode as INode);
                        break;
                    case "OnWidgetLoadedUpdateEvent":
                        // Stored whether or not the view is active, unlike most cases.
                        SelectedDeviceNode = widgetInfo.ObjectNode;
                        break;
                    case "OnVAPopupLaunchEvent":
                        if (!IsActive || widgetInfo.WidgetName == null)
                            break;
                        DialogLaunch(widgetInfo.WidgetName);
                        break;
                    case "OnTagUpdateEvent":
                        UpdatedActuatorTag(widgetInfo);
                        break;
                    case "OnAddNewTagEvent":
                        if (widgetInfo.ObjectNode != null)
                        {
                            // The flag is true only when ObjectInfo is exactly "Tag", compared
                            // case-sensitively.
                            UpdateNavigationTree(widgetInfo.ObjectNode, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                            RefreshView();
                        }
                        break;
                    case "OnUpdateTagEvent":
                        if (widgetInfo.ObjectNode != null)
                        {
                            // Fetches the stored database node for the edited node's Guid so old
                            // and new values can be compared.
                            var deviceNode = GetDBNode(widgetInfo.ObjectNode.Guid) as DeviceNode;
                            if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.ContainsKey("UID"))
                            {
                                // When the stored node has a UID, the live node with that UID
                                // takes the edited display string, keeping both trees' labels in
                                // step.
                                var sameNode = GetLiveNode(deviceNode.DeviceInfo.UID);
                                if(sameNode != null && (sameNode as DeviceNode).DeviceInfo != null && (sameNode as DeviceNode).DeviceInfo.ContainsKey("UID"))
                                {
                                    sameNode.DisplayString = (widgetInfo.ObjectNode as DeviceNode).DisplayString;
                                }
                            }
                            // A changed SubGroupName means the tag moved group, so its database
                            // node is removed and re-added through UpdateNavigationTree; otherwise
                            // ObjectInfo is read as "true" or "false" for UpdateDBNode, and other
                            // text makes Convert.ToBoolean throw into the catch below.
                            if (deviceNode != null && !deviceNode.SubGroupName.Equals((widgetInfo.ObjectNode as DeviceNode).SubGroupName))
                            {
                                RemoveDBNode(widgetInfo.ObjectNode.Guid);
                                UpdateNavigationTree(widgetInfo.ObjectNode);
                            }
                            else if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                            {
                                UpdateDBNode(widgetInfo.ObjectNode, Convert.ToBoolean(widgetInfo.ObjectInfo));
                            }
                        }
                        break;
                    case "OnDeleteTagEvent":
                        if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                        {
                            Guid tagGuid = Guid.Empty;
                            // WidgetName "false" asks for user confirmation, which appears only
                            // when ObjectInfo parses as a Guid and a matching database node
                            // exists.
                            if (!string.IsNullOrEmpty(widgetInfo.WidgetName) && widgetInfo.WidgetName.Equals("false"))
                            {
                                tagGuid = Guid.Empty;
                                if (Guid.TryParse(widgetInfo.ObjectInfo, out tagGuid))
                                {
                                    INode tagNode = GetDBNode(tagGuid, false);
                                    if (tagNode != null)
                                    {
                                        string confirmationMsg = string.Format(ResourceProvider.GetString("res_DeleteTagConfirmation"), tagNode.Name);
                                        if (VAMessageBox.Show_YesNo(ResourceProvider, confirmationMsg, "res_ApplicationTitle", MessageIcon.WarningIcon) != System.Windows.MessageBoxResult.Yes)
                                        {
                                            // Any answer but Yes clears ObjectInfo on the shared
                                            // WidgetInfo and returns before anything is deleted.
                                            widgetInfo.ObjectInfo = string.Empty;
                                            return;
                                        }
                                    }
                                }
                            }
                            // ObjectNode true marks the message republished by the delete below,
                            // so only the database-tree entry is removed; Guid.Parse throws on
                            // non-Guid text, caught below.
                            if (widgetInfo.ObjectNode == true)
                            {
                                RemoveDBNode(Guid.Parse(widgetInfo.ObjectInfo));
                                RefreshView();
                            }
                            else
                            {
                                tagGuid = Guid.Empty;
                                // ObjectInfo is used as a Guid when it parses as one, otherwise as
                                // a key for the string overload of GetDBNode.
                                if (Guid.TryParse(widgetInfo.ObjectInfo, out tagGuid))
                                {
                                    INode tagNode = GetDBNode(tagGuid, false);
                                    if (tagNode != null && DeleteNode(tagNode))
                                    {
                                        // After a successful delete the event is republished with
                                        // the node's Guid and ObjectNode true, which drives the
                                        // removal pass above.
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = tagNode.Guid.ToString(), ObjectNode = true});
                                    }
                                }
                                else
                                {
                                    INode tagNode = GetDBNode(widgetInfo.ObjectInfo);
                                    if (tagNode != null && DeleteNode(tagNode))
                                    {
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = tagNode.Guid.ToString(), ObjectNode = true });
                                    }
                                }
                            }
                        }
                        break;
                    case "OnDBWidgetLaunchEvent":
                        if (IsActive)
                        {
                            // ObjectNode itself is the lookup key handed to GetDBNode.
                            INode deviceNode = GetDBNode(widgetInfo.ObjectNode);

                            if (deviceNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("OpenTag"))
                            {
                                // OpenTag opens the status monitor only when the found node's
                                // display string equals ObjectNode.
                                if (deviceNode.DisplayString.Equals(widgetInfo.ObjectNode))
                                {
                                    LoadWidgetAndPublishEvents("StatusMonitorWidget", true, GetLiveNodeTag(deviceNode as DeviceNode), true);
                                }
                            }
                            else if (deviceNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("ModifyTag"))
                            {
                                // ModifyTag is forwarded to the base handler as a fresh ModifyTag
                                // event carrying the found node, with PublishOwner set to None.
                                base.UpdateEvent(new WidgetInfo()
                                {
                                    EventName = "ModifyTag",
                                    PublishOwner = PublishType.None,
                                    ObjectNode = deviceNode
                                });
                            }

                        }
                        break;
                    case "OnBuildDBTreeEvent":
                    // Both events rebuild the database tree from a DataTable payload; any other
                    // payload type arrives as null through the as cast.
                    case "OnTagGroupChangedEvent":
                        RebuildDataBaseTree(widgetInfo.ObjectNode as System.Data.DataTable);
                        break;
                    case "OnSelectedDBNodeIconUpdateEvent":
                        UpdateSelectedNodeIcon(widgetInfo);
                        break;
                    case "OnTaskStatusRefreshEvent":
                        if (widgetInfo.ObjectNode != null)
                        {
                            SchedulerTask schedulerTask = widgetInfo.ObjectNode as SchedulerTask;
                            // The live node is looked up through a temporary DeviceNode that holds
                            // only the task's tag as its display string.
                            var liveNode = GetLiveNode(new DeviceNode { DisplayString = schedulerTask.Tag }, true);
                            if (liveNode != null)
                                liveNode.IsSchedulerEnabled = schedulerTask.Status == GetStatusTextbyStatusID(TaskStatus.IDLE) || schedulerTask.Status == GetStatusTextbyStatusID(TaskStatus.COMPLETED);
                        }
                        break;
                    // Listed as a no-op so it never falls to the default case and the base
                    // handler.
                    case "ResetMUXEvent": break;
                    default:
                        // Unknown event names reach the base handler only while this view is
                        // active; an inactive view ignores them.
                        if (IsActive)
                            base.UpdateEvent(widgetInfo);
                        break;
                }
            }
            catch(Exception ex)
            {
                // Logged with the class and method name, then dropped without rethrowing.
                Log.ErrorException("Exception raised while Navigating. :: ProtocolNavigationViewModel:: UpdateEvent()", ex);
            }
        }

        #endregion EventHandlers
    }
}
