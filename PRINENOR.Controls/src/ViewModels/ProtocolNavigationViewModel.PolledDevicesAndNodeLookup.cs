/*
 * Keeps the navigation tree of protocol, peripheral and device nodes in step with polled device
 * lists, and matches live devices under peripherals with saved devices under a DataBaseNode. A
 * polled list goes from RebuildNavigationTree to AddPolledDeviceToNavigationTree, which empties
 * the matching peripheral through RemoveDeviceFromNavigationTree and then adds one DeviceNode per
 * identity through AddChildNode. AddChildNode uses GetDBNode and GetLiveNode to exchange
 * DeviceInfo between the live copy and the saved copy of a device. Tree changes are announced on
 * _UpdateControlEvent under string event names that subscribers must match exactly. The tree walks
 * start at Root and expect root, protocol node, IO node, then device levels, with one extra IO
 * level under Fieldbus protocol nodes; most methods log exceptions instead of throwing them.
 */
using DPI;
using DPI.Common;
using DPI.Common.Extension;
using DPI.Database;
using DPI.DTMCore;
using DPI.Network;
using DPI.Windows;
using DPI.XTERS232;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Database;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        /// <summary>
        /// Added Child as specified in the input
        /// </summary>
        /// <param name="parentNode">Node to be considered as parent</param>
        /// <param name="deviceNode">Node to be added as chile</param>
        private void AddChildNode(INode parentNode, DeviceNode deviceNode, bool isUpdateIcon = true, bool isCopyTag = false)
        {
            // The icon is copied from the current selection only when the caller allows it;
            // AddPolledDeviceToNavigationTree passes false, so freshly polled nodes keep the icon
            // chosen from their support flag.
            if (CheckForSameDeviceNode(deviceNode) && SelectedDeviceNode != null && isUpdateIcon)
            {
                deviceNode.Icon = SelectedDeviceNode.Icon;
            }

            // Duplicates are detected by Guid among the parent's direct children. Unsupported
            // devices are dropped when SupportOnlyVADevices is set. Both cases return before any
            // DeviceInfo exchange and before the update event, so the caller gets no signal that
            // nothing was added.
            if (CheckNodeExist(deviceNode, parentNode.Childrens) || (SupportOnlyVADevices && !deviceNode.IsSupported))
            {
                return;
            }

            // A node with the default DeviceTag is handled as a live device and its saved
            // counterpart is refreshed. Any other tag is handled as a saved device and is
            // refreshed from its live counterpart, unless isCopyTag is set.
            if (deviceNode.DeviceTag == default(DPI.Common.DeviceTag))
            {
                // GetDBNode(DeviceNode) matches on address, model, protocol or connection type,
                // and display string, and it only considers nodes tagged DeviceTag.DBDevice.
                INode dbNode = GetDBNode(deviceNode);
                if (dbNode != null && dbNode is DeviceNode)
                {
                    // The saved node takes the live DeviceInfo, but its own DeviceTag is read
                    // first and written back afterwards, so the assignment does not replace the
                    // saved node's tag.
                    var tagname = (dbNode as DeviceNode).DeviceInfo.DeviceTag;
                    (dbNode as DeviceNode).DeviceInfo = deviceNode.DeviceInfo;
                    (dbNode as DeviceNode).DeviceInfo.DeviceTag = tagname;

                    // The saved node is marked with the tag icon, and the live node takes the
                    // saved display name, so both entries show the same tag in the tree.
                    dbNode.Icon = GetIcon("DeviceTagIcon");
                    deviceNode.DisplayString = dbNode.DisplayString;
                }
            }
            else if(!isCopyTag)
            {
                // This is the reverse direction: a saved node looks for a connected live device
                // with the same display string. GetLiveNode returns null when nothing matches, and
                // the node is then added unchanged.
                INode liveNode = GetLiveNode(deviceNode);
                if (liveNode != null && liveNode is DeviceNode)
                {
                    // The tag is saved and restored around the assignment, so the saved node keeps
                    // its own tag while every other field comes from the live device.
                    var tagName = deviceNode.DeviceInfo.DeviceTag;
                    deviceNode.DeviceInfo = (liveNode as DeviceNode).DeviceInfo;
                    deviceNode.DeviceInfo.DeviceTag = tagName;
                    // The live node takes the saved node's display name so that both entries
                    // match; this is the same name that GetLiveNode already matched on.
                    liveNode.DisplayString = deviceNode.DisplayString;
                }
            }
            // The child is added even when no counterpart was found. Only duplicates and filtered
            // unsupported devices, rejected above, are left out.
            parentNode.AddChild(deviceNode);
            // With isCopyTag set, the DeviceInfo exchange above and this notification are both
            // skipped, and the node is only attached to the parent.
            if (!isCopyTag)
            {
                _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
            }
        }

        public override void OnMouseRightButtonDown(INode node, string path)
        {
            // The path passed in by the caller is ignored; the base handler always receives the
            // configuration path computed from the node itself.
            base.OnMouseRightButtonDown(node, GetConfigurationPath(node));
        }

        /// <summary>
        /// This method rebuilds the Navigation tree.
        /// </summary>
        /// <param name="polledDevices">Polled Devices List</param>
        /// <param name="comPort">Com Port</param>
        /// 
        private void RebuildNavigationTree(DeviceIdentifierList polledDevices, string comPort)
        {
            try
            {
                // Without a port there is no peripheral to match, so the method returns before
                // RefreshView and the tree stays exactly as it was.
                if (string.IsNullOrEmpty(comPort))
                {
                    return;
                }

                // A null or empty list means no device answered on this port. That port's devices
                // are then removed instead of re-added, so a poll with no results clears the
                // port's branch.
                if (polledDevices != null && polledDevices.Count > 0)
                {
                    AddPolledDeviceToNavigationTree(polledDevices, comPort);
                }
                else
                {
                    // This clears every peripheral whose Name or ComPort equals comPort, across
                    // all roots, and publishes one removal event for each peripheral cleared.
                    RemoveDeviceFromNavigationTree(comPort);
                }
                // The view is refreshed once, after the whole add or remove pass has finished,
                // instead of after each node change.
                RefreshView();
            }
            catch (Exception exception)
            {
                Log.ErrorException("ProtocolNavigationViewModel:: RebuildNavigationTree():: Exception raised", exception);
            }
        }

        /// <summary>
        /// Adds Polled Devices From Communication Port
        /// </summary>
        /// <param name="polledDevices">Polled Devices List</param>
        /// <param name="comPort">Com Port</param>
        private void AddPolledDeviceToNavigationTree(DeviceIdentifierList polledDevices, string comPort)
        {
            try
            {
                // Only roots whose first child is a ProtocolNode are searched. Each of their
                // protocol nodes is then asked for a peripheral that matches the port.
                Root.ForEach(
                    delegate (INode C)
                    {
                        if (C.Childrens != null && C.Childrens.Count > 0 && C.Childrens[0] is ProtocolNode)
                        {
                            foreach (INode P in C.Childrens)
                            {
                                // The lookup accepts either the peripheral's Name or its ComPort.
                                // For example, "COM3" finds a peripheral named "COM3" and also one
                                // whose ComPort is "COM3".
                                IOPeriPheralNode peripheralNode = GetIOPeriPheralNode(P, comPort);
                                if (peripheralNode != null)
                                {
                                    // The peripheral's old children are cleared before the new
                                    // list is added, so a device that is missing from this poll
                                    // disappears from the tree.
                                    RemoveDeviceFromNavigationTree(comPort);

                                    polledDevices.ForEach(
                                        delegate (DeviceIdentity PD)
                                        {
                                            // comPort is the method parameter that these delegates
                                            // capture. For a HART-IP peripheral, this assignment
                                            // therefore also changes the value used by
                                            // GetIOPeriPheralNode for later protocol nodes and
                                            // roots, and the value published below.
                                            comPort = peripheralNode.Mode == IOPortConnectionType.HartIP
                                                ? peripheralNode.Label
                                                : peripheralNode.ComPort;

                                            // Each DeviceNode is built from the identity. Its tag
                                            // is used both as the display string and as
                                            // ProtocolTag, its icon reflects the support flag, and
                                            // its Mode comes from the peripheral it is added to.
                                            DeviceNode tNode = new DeviceNode(PD)
                                            {
                                                DisplayString = PD.DeviceTag,
                                                Name = PD.DeviceModel,
                                                IsSupported = PD.IsSupported,
                                                Icon = GetDeviceNodeIcon(PD.IsSupported),
                                                ComPort = PD.Port,
                                                Address = PD.Address,
                                                Label = comPort,
                                                Mode = peripheralNode.Mode,
                                                ProtocolTag = PD.DeviceTag,
                                            };

                                            // Bluetooth HART devices take the user password and
                                            // user level from the peripheral's connection
                                            // properties, because the device identity does not
                                            // carry them.
                                            if (peripheralNode.Mode == IOPortConnectionType.BluetoothHART)
                                            {
                                                tNode.DeviceInfo["USER_PASSWORD"] = peripheralNode.ConnectionProperties["USER_PASSWORD"];
                                                tNode.DeviceInfo["USER_LEVEL"] = peripheralNode.ConnectionProperties["USER_LEVEL"];
                                            }

                                            // isUpdateIcon and isCopyTag are both false. The node
                                            // keeps its support icon, goes through the DB exchange
                                            // or live exchange, and AddChildNode publishes an
                                            // update event without ObjectInfo.
                                            AddChildNode(peripheralNode, tNode, false,false);
                                            if (tNode != null && tNode.DeviceInfo != null)
                                            {
                                                // For six listed device models, an RS232 protocol or
                                                // a Bluetooth serial connection type sets
                                                // LogConnectionDetails. The flag is only ever set to
                                                // true here and never reset.
                                                if (tNode.DeviceInfo.DeviceModel == "XTE3000" || 
                                                    tNode.DeviceInfo.DeviceModel == "ICON3000" ||
                                                    tNode.DeviceInfo.DeviceModel == "ICON2000" ||
                                                    tNode.DeviceInfo.DeviceModel == "EFS" ||
                                                    tNode.DeviceInfo.DeviceModel == "F01" ||
                                                    tNode.DeviceInfo.DeviceModel == "BIFFIEOL")
                                                {
                                                    if (tNode.DeviceInfo.ProtocolType == "RS232" || tNode.DeviceInfo.ConnectionType == "dpi.xters232.serial.bluetooth")
                                                    {
                                                        LogConnectionDetails = true;
                                                    }
                                                }
                                            }

                                            // This second update event carries the port label or
                                            // port in ObjectInfo. A newly added device therefore
                                            // produces two update events, and a device that
                                            // AddChildNode rejected still produces this one.
                                            _UpdateControlEvent.Publish(
                                                new WidgetInfo() { ObjectNode = tNode, EventName = "OnDeviceNodeUpdateEvent", ObjectInfo = comPort });

                                        });
                                }
                            }
                        }
                    });
            }
            catch (Exception exception)
            {
                // A failure anywhere in the loop ends the whole pass. Peripherals that were
                // already cleared stay empty, and RebuildNavigationTree still refreshes the view.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        /// <summary>
        /// Returns IOPeriPheral Node
        /// </summary>
        /// <param name="protocolNode">ProtocolNode</param>
        /// <param name="comPort">Com Port</param>
        /// <returns>IOPeriPheralNode</returns>
        private IOPeriPheralNode GetIOPeriPheralNode(INode protocolNode, string comPort)
        {
            // Fieldbus protocol nodes have an extra IO level, so their grandchildren are searched
            // and the first matching peripheral is returned. Any other protocol node is searched
            // one level down.
            if (protocolNode.Name.Contains("Fieldbus"))
            {
                foreach (INode iONode in protocolNode.Childrens)
                {
                    // FirstOrDefault is applied before the cast. If the first node that matches by
                    // name or port is not an IOPeriPheralNode, the result is null and the search
                    // moves on to the next IO node.
                    IOPeriPheralNode peripheralNode = iONode.Childrens.Where(PN => PN.Name == comPort || PN.ComPort == comPort).FirstOrDefault() as IOPeriPheralNode;
                    if (peripheralNode != null)
                    {
                        return peripheralNode;
                    }
                }
            }
            else
            {
                // On the plain branch the result is returned directly, including null. The final
                // return null is reached only from the Fieldbus branch when no IO node matched.
                return protocolNode.Childrens.Where(PN => PN.Name == comPort || PN.ComPort == comPort).FirstOrDefault() as IOPeriPheralNode;
            }
            return null;
        }

        /// <summary>
        /// This method removes device from the navigation tree
        /// </summary>
        /// <param name="comPort">COM Port</param>
        private void RemoveDeviceFromNavigationTree(string comPort)
        {
            try
            {
                Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    // Every matching peripheral in every protocol node of every root is cleared;
                    // the walk does not stop after the first match.
                    if (C.Childrens != null && C.Childrens.Count > 0 && C.Childrens[0] is ProtocolNode)
                    {
                        foreach (INode P in C.Childrens)
                        {

                            IOPeriPheralNode peripheralNode = null;
                            // The Fieldbus test here requires an exact name, whereas
                            // GetIOPeriPheralNode uses Contains. A protocol node whose name only
                            // contains "Fieldbus" is therefore searched one level down.
                            if (P.Name == "Fieldbus")
                            {
                                foreach (IOPortNode iONode in P.Childrens)
                                {
                                    peripheralNode = iONode.Childrens.Where(PN => PN.Name == comPort || PN.ComPort == comPort).FirstOrDefault() as IOPeriPheralNode;
                                    if (peripheralNode != null)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                peripheralNode = P.Childrens.Where(PN => PN.Name == comPort || PN.ComPort == comPort).FirstOrDefault() as IOPeriPheralNode;
                            }

                            if (peripheralNode != null)
                            {
                                // Clearing the child list drops all device nodes under the
                                // peripheral, while the peripheral node itself stays in the tree.
                                peripheralNode.Childrens.Clear();

                                // The removal event carries only the port string. Subscribers must
                                // identify the affected peripheral from that string, because no
                                // node is sent.
                                _UpdateControlEvent.Publish(
                                    new WidgetInfo()
                                    {
                                        EventName = "OnRemoveDeviceNodeTreeEvent",
                                        ObjectInfo = comPort
                                    });
                            }
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

        /// <summary>
        /// This method checks whether device node is already been added or not
        /// </summary>
        /// <param name="deviceNode">Device Node</param>
        /// <param name="nodeList">Node Collection</param>
        /// <returns>Is Node Exist or Not</returns>
        private bool CheckNodeExist(DeviceNode deviceNode, List<INode> nodeList)
        {
            // Equality is by Guid only, so a node with the same tag but a different Guid counts as
            // new. A null or empty list gives false. The loop does not stop at the first match.
            bool isExist = false;
            try
            {
                if (nodeList != null && nodeList.Count > 0)
                {
                    foreach (INode node in nodeList)
                    {
                        if (node.Guid == deviceNode.Guid)
                        {
                            isExist = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
            return isExist;
        }

        /// <summary>
        /// Updated Actuator tag to navigation tree
        /// </summary>
        /// <param name="widgetInfo">Widget Info</param>
        private void UpdatedActuatorTag(WidgetInfo widgetInfo)
        {
            try
            {
                // If the node is missing, or is not a NamedProperties, the method returns without
                // touching the tree.
                if (widgetInfo == null || widgetInfo?.ObjectNode == null)
                {
                    return;
                }

                // The NamedProperties value is the new tag text, and it is written into every
                // matching device node and channel node found below.
                NamedProperties namedProperties = widgetInfo.ObjectNode as NamedProperties;
                if (namedProperties is null)
                {
                    return;
                }

                // Only three levels are visited: roots, their children, and grandchildren. Nodes
                // deeper than that are never renamed by this walk.
                Root.ForEach(C =>
                {
                    C.Childrens.ForEach(P =>
                    {
                        P.Childrens.ForEach(N =>
                        {
                            switch (N)
                            {
                                case DeviceNode deviceNode:
                                    // Only output nodes and DI schedule nodes whose model equals
                                    // the entry stored under the "HART8202" key qualify for a
                                    // rename.
                                    if ((deviceNode is FieldOutputNode || deviceNode is DIScheduleNode) &&
                                        deviceNode.DeviceInfo != null &&
                                        deviceNode.DeviceInfo.DeviceModel.Equals(ConnectionString.DeviceModel["HART8202"]))
                                    {
                                        // The current Model's Description is compared with model
                                        // plus serial number. For example, a model "M" and serial
                                        // "123" match a Description of "M123".
                                        if (
                                            Model.Description.Equals(
                                                deviceNode.DeviceInfo.DeviceModel +
                                                deviceNode.DeviceInfo.SerialNumber))
                                        {
                                            deviceNode.DisplayString = namedProperties.Value;
                                            deviceNode.DeviceInfo.DeviceTag = namedProperties.Value;
                                        }
                                    }
                                    break;
                                case ChannelNode channelNode:
                                    // A channel is identified by the description of its ModelPort.
                                    // The serial number is taken from the DeviceNode three parents
                                    // up, and a null anywhere in that chain throws, which the
                                    // catch below logs.
                                    if ((channelNode.Value as ModelPort) != null &&
                                        (channelNode.Value as ModelPort).Model.Description.Equals(ConnectionString.DeviceModel["HART8202"] +
                                         (channelNode.Parent.Parent.Parent as DeviceNode).DeviceInfo.SerialNumber))
                                    {
                                        // Both the tree label and the ModelPort name are updated,
                                        // so the channel keeps the new tag when it is shown again
                                        // from the model.
                                        channelNode.DisplayString = namedProperties.Value;
                                        (channelNode.Value as ModelPort).Name = namedProperties.Value;
                                    }
                                    break;
                            }
                        });
                    });
                });
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        /// <summary>
        ///  Method to check whether "ClientActivate" notification raised or not
        /// </summary>
        /// <param name="notifyEvent">Notification Event</param>
        /// <returns>bool</returns>
        private bool OnClientActiveNotification(string notifyEvent)
        {
            // The result is true only for a null or empty notification string. Any non-empty text
            // is reported as false.
            if (string.IsNullOrEmpty(notifyEvent))
            {
                return true;
            }
            return false;
        }

        public override void OnLanguageChanged(string culture)
        {
            // Only roots and their direct children are relabelled. Deeper nodes keep their
            // existing display strings.
            Root.ForEach(
                delegate (INode CN)
                {
                    if (!string.IsNullOrEmpty(CN.Label))
                    {
                        // The Label works as the resource key. Roots without a label keep their
                        // current text, because an empty key is never looked up.
                        CN.DisplayString = ResourceProvider.GetString(CN.Label);
                    }
                    if (CN.Childrens != null && CN.Childrens.Count > 0)
                    {
                        foreach (INode Nodes in CN.Childrens)
                        {
                            // Children are looked up without the empty-label check that roots get,
                            // so each child's Label is passed to ResourceProvider as it is.
                            Nodes.DisplayString = ResourceProvider.GetString(Nodes.Label);
                        }
                    }
                }
             );
        }

        protected override void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            try
            {
                foreach (INode C in Root)
                {
                    // The first DataBaseNode under each root is taken, and its group children are
                    // searched for saved device nodes. Each child is cast to DeviceNode by the
                    // foreach.
                    foreach (INode DN in C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault().Childrens)
                    {
                        foreach (DeviceNode dNode in DN.Childrens)
                        {
                            // Protocols match directly, except that a live "Bluetooth" device may
                            // match saved devices of three over-Bluetooth protocol types. For
                            // example, a live Bluetooth device can refresh a saved device whose
                            // type is "ModbusOverBluetooth".
                            if ((deviceNode.DeviceInfo.ProtocolType == "Modbus" && dNode.DeviceInfo.ProtocolType == "Modbus") ||
                                (deviceNode.DeviceInfo.ProtocolType == "RS232" && dNode.DeviceInfo.ProtocolType == "RS232") ||
                                (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && dNode.DeviceInfo.ProtocolType == "ModbusOverBluetooth") ||
                                (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && dNode.DeviceInfo.ProtocolType == "XTERS232OverBluetooth") ||
                                (deviceNode.DeviceInfo.ProtocolType == "RTSACP" && dNode.DeviceInfo.ProtocolType == "RTSACP") ||
                                (deviceNode.DeviceInfo.ProtocolType == "Bluetooth" && dNode.DeviceInfo.ProtocolType == "RTSACPOverBluetooth"))
                            {
                                // The saved serial number is written into the live DeviceInfo
                                // first, so that it survives when that DeviceInfo replaces the
                                // saved one on the next line.
                                if (dNode.DisplayString == deviceNode.DisplayString && dNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel)
                                {
                                    deviceNode.DeviceInfo.SerialNumber = dNode.DeviceInfo.SerialNumber;
                                    dNode.DeviceInfo = deviceNode.DeviceInfo;
                                    // Icon2 shows the protocol derived from the live connection
                                    // type, so the saved entry reflects how the device is
                                    // currently connected.
                                    string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                    dNode.Icon2 = GetIcon(iconName);
                                    // This break leaves only the current group's device loop.
                                    // Other groups and other roots are still scanned and may
                                    // update more saved nodes.
                                    break;
                                }
                            }

                            // HART devices are matched on their unique ID plus display string
                            // rather than on the model. This check runs only when the protocol
                            // check above did not break.
                            if (dNode.DeviceInfo.ContainsKey("HART_UNIQUE_ID"))
                            {
                                if (deviceNode.DeviceInfo.ProtocolType == "HART" && dNode.DeviceInfo.ProtocolType == "HART")
                                {
                                    if (dNode.DeviceInfo.HARTUNIQUEID == deviceNode.DeviceInfo.HARTUNIQUEID && dNode.DisplayString == deviceNode.DisplayString)
                                    {
                                        dNode.DeviceInfo = deviceNode.DeviceInfo;
                                        string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                                        dNode.Icon2 = GetIcon(iconName);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "UpdateDeviceTagInfo() :: Exception raised", exception);
            }
        }

        internal void PublishInfoMessageEvent(string tooltip)
        {
            // The tooltip text is sent as both Value and ObjectValue. Nothing is published when no
            // status event has been resolved.
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.InfoMessage, Value = tooltip, ObjectValue = tooltip });
            }
        }

        /// <summary>
        /// To get DB Node
        /// </summary>
        /// <param name="tagName">Protocol Tag Name</param>
        /// <returns>DB Node</returns>
        public override INode GetDBNode(string tagName)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            // Every root's DataBaseNode is searched, and within each group the display string is
            // compared with tagName ignoring case, so "pt-101" finds "PT-101".
            Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    if (C.Childrens != null && C.Childrens.Count > 0)
                    {
                        INode DBN = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                        if (DBN != null)
                        {
                            foreach (INode G in DBN.Childrens)
                            {
                                INode DBNode = G.Childrens.Where(DN => DN.DisplayString.Equals(tagName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                                if (DBNode != null)
                                {
                                    node = DBNode;
                                    // The return leaves only this root's delegate. ForEach still
                                    // visits later roots, and a match found there replaces node,
                                    // so the last matching root wins.
                                    return;
                                }
                            }
                        }
                    }
                }
            );
            return node;
        }

        /// <summary>
        /// To get DB Node
        /// </summary>
        /// <param name="guid">Guid</param>
        /// <returns>DB Node</returns>
        public override INode GetDBNode(Guid guid, bool isUid = false)
        {
            INode node = null;
            Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    if (C.Childrens != null && C.Childrens.Count > 0)
                    {
                        INode DBN = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                        if (DBN != null)
                        {
                            foreach (INode G in DBN.Childrens)
                            {
                                INode DBNode = G.Childrens.Where(DN =>
                                    {
                                        if (DN is DeviceNode)
                                        {
                                            // With isUid false the node's own Guid is compared.
                                            // With isUid true the DeviceInfo UID is compared
                                            // instead, and only DeviceNode entries can match
                                            // either way.
                                            return !isUid ? DN.Guid.Equals(guid) : (DN as DeviceNode).DeviceInfo.UID.Equals(guid);
                                        }
                                        return false;
                                    }).FirstOrDefault();

                                if (DBNode != null)
                                {
                                    node = DBNode;
                                    // As with the tag lookup, this return ends only the current
                                    // root. A match under a later root replaces the node found
                                    // earlier.
                                    return;
                                }
                            }
                        }
                    }
                }
            );
            return node;
        }

        /// <summary>
        /// To get DB Node
        /// </summary>
        /// <param name="deviceNode">Device Node</param>
        /// <returns>DB Node</returns>
        public override INode GetDBNode(DeviceNode deviceNode)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    if (C.Childrens != null && C.Childrens.Count > 0)
                    {
                        INode DBN = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                        if (DBN != null)
                        {
                            foreach (INode DN in DBN.Childrens)
                            {
                                foreach (DeviceNode em in DN.Childrens)
                                {
                                    // Only nodes tagged as saved database devices are compared, so
                                    // live nodes that happen to sit under the database branch are
                                    // ignored.
                                    if (em.DeviceTag == DeviceTag.DBDevice)
                                    {
                                        // Address and model must both match. Protocol type or
                                        // connection type must then match, so a device saved over
                                        // one protocol is still found through an equal connection
                                        // type, and the display string must match last.
                                        if (em.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) &&
                                            em.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel))
                                        {
                                            if (em.DeviceInfo.ProtocolType.Equals(deviceNode.DeviceInfo.ProtocolType) ||
                                                em.DeviceInfo.ConnectionType.Equals(deviceNode.DeviceInfo.ConnectionType))
                                            {
                                                if (em.DisplayString.Equals(deviceNode.DisplayString))
                                                {
                                                    node = em;
                                                    // The break leaves the group's device loop, and the
                                                    // node check below then ends the root. Other roots
                                                    // can still overwrite the result.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (node != null)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
            );
            return node;
        }

        public override INode GetLiveNode(DeviceNode dbDeviceNode, bool isCompareOnlyTag = false)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    // The node == null guard stops later roots once a device is found. Without it,
                    // the null assignments in the inner loops would discard an earlier match.
                    if (node == null && C.Childrens != null && C.Childrens.Count > 0)
                    {
                        foreach (INode P in C.Childrens)
                        {
                            // The database branch is skipped, so only live devices under protocol
                            // and IO nodes are compared.
                            if (P is DataBaseNode)
                            {
                               continue;
                            }

                            foreach (INode iONode in P.Childrens)
                            {
                                if (iONode.Name != null && iONode.Name.Contains("Fieldbus"))
                                {
                                    foreach (INode Per in iONode.Childrens)
                                    {
                                        foreach (DeviceNode ioN in Per.Childrens)
                                        {
                                            // The display string is checked before CompareNodes is
                                            // called. The loops assign null on every miss, which
                                            // is why each level breaks as soon as node is set.
                                            node = dbDeviceNode.DisplayString == ioN.DisplayString
                                                ? CompareNodes(ioN, dbDeviceNode, isCompareOnlyTag)
                                                : null;

                                            if (node != null)
                                            {
                                                break;
                                            }
                                        }
                                        if (node != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (INode Per in iONode.Childrens)
                                    {
                                        // Outside Fieldbus a peripheral may itself be a connected
                                        // device and is compared directly. Otherwise its children
                                        // are searched, and in both cases only nodes with a port
                                        // for which IsDeviceConnected holds are compared.
                                        if (Per is DeviceNode && Per.ComPort != null && IsDeviceConnected(Per as DeviceNode))
                                        {
                                            node = dbDeviceNode.DisplayString == Per.DisplayString
                                                ? CompareNodes(Per as DeviceNode, dbDeviceNode, isCompareOnlyTag)
                                                : null;

                                            if (node != null)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            foreach (DeviceNode ioN in Per.Childrens)
                                            {
                                                if (ioN.ComPort != null && IsDeviceConnected(ioN))
                                                {
                                                    // The child device is compared, as the
                                                    // container itself is not a device.
                                                    node = dbDeviceNode.DisplayString == ioN.DisplayString
                                                        ? CompareNodes(ioN, dbDeviceNode, isCompareOnlyTag)
                                                        : null;
                                                    if (node != null)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (node != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                                // This break ends the IO-node loop. The checks below keep later
                                // protocol nodes and roots from resetting node.
                                if (node != null)
                                {
                                    break;
                                }
                            }
                            if (node != null)
                            {
                                return;
                            }
                        }
                    }
                }
            );
            return node;
        }

        public override INode GetLiveNode(Guid uid)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            Root.ForEach(
                delegate (INode C) //Gets all the device node and devices
                {
                    // The same guard as in the DeviceNode overload keeps a found node from being
                    // lost while the remaining roots are visited.
                    if (node == null && C.Childrens != null && C.Childrens.Count > 0)
                    {
                        foreach (INode P in C.Childrens)
                        {
                            if (P is DataBaseNode)
                            {
                               continue;
                            }

                            foreach (INode iONode in P.Childrens)
                            {
                                if (iONode.Name != null && iONode.Name.Contains("Fieldbus"))
                                {
                                    foreach (INode Per in iONode.Childrens)
                                    {
                                        // Under Fieldbus, the peripherals below each IO node are
                                        // searched for a child whose DeviceInfo UID equals uid.
                                        // Each child is cast to DeviceNode before its UID is read.
                                        node = Per.Childrens.Where(deviceNode => (deviceNode as DeviceNode).DeviceInfo.UID.Equals(uid)).FirstOrDefault();

                                        if (node != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (INode Per in iONode.Childrens)
                                    {
                                        // A peripheral that is itself a DeviceNode is compared by
                                        // its own UID. Container peripherals have their children
                                        // searched instead.
                                        if (Per is DeviceNode)
                                        {
                                            node = (Per as DeviceNode).DeviceInfo.UID.Equals(uid) ? Per : null;

                                            if (node != null)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Unlike the Fieldbus branch, the container branch
                                            // reaches the shared check below, which breaks as soon
                                            // as a child matched.
                                            node = Per.Childrens.Where(deviceNode => (deviceNode as DeviceNode).DeviceInfo.UID.Equals(uid)).FirstOrDefault();
                                        }
                                        if (node != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (node != null)
                                {
                                    break;
                                }
                            }
                            if (node != null)
                            {
                                return;
                            }
                        }
                    }
                }
            );
            return node;
        }

        protected override void Dispose(bool isDisposable)
        {
            // The handler is detached only on an explicit dispose, so the network service stops
            // calling into this view model before base cleanup runs.
            if (isDisposable && NetworkService != null)
            {
                NetworkService.OnClientActiveNotification -= OnClientActiveNotification;
            }
            base.Dispose(isDisposable);
        }
    }
}
