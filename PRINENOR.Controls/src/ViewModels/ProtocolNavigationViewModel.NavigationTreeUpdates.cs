/*
 * Keeps the navigation tree in step with device and connection changes. Each entry in Root is a
 * card whose children can be protocol nodes or a DataBaseNode; the methods walk card, then
 * protocol or database node, then port or directory node, then device, to add, update, remove or
 * rebuild nodes. Most entry points end with RefreshView so the view shows the new tree. Widget
 * events are routed by WidgetName ("New", "Edit", "Delete") to the add, update and remove helpers,
 * and some paths publish WidgetInfo events through _UpdateControlEvent so other widgets can react.
 */
using DPI;
using DPI.Controls.Events;
using DPI.Data;
using DPI.Windows;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading;
using PRINENOR.Controls.Events;
using DPI.Common;



namespace PRINENOR.Controls.ViewModels
{
  public partial class ProtocolNavigationViewModel : NavigationViewModel
    {

        /// <summary>
        /// Update Node information of UI and on database
        /// </summary>
        /// <param name="deviceNode"></param>
        private void UpdateDBNode(DeviceNode deviceNode, bool isModified)
        {
            // Every card is searched and the loops never stop early, so every device node under
            // any database directory whose Guid equals the given one is updated, not just the
            // first.
            Root.ForEach(Parent =>
            {
                // The result is dereferenced on the next line, so each card in Root is expected to
                // hold a DataBaseNode child.
                DataBaseNode dataBaseNode = Parent.Childrens.Where(N => N is DataBaseNode).FirstOrDefault() as DataBaseNode;
                dataBaseNode.Childrens.ForEach(Node =>
                {
                    Node.Childrens.ForEach(device =>
                    {
                        if (device.Guid.Equals(deviceNode.Guid))
                        {
                            // The tree's own node is updated before the event is published, so
                            // subscribers receive the tree node (device) with the new values
                            // rather than the caller's deviceNode.
                            UpdateDeviceNode((DeviceNode)device, deviceNode, isModified);// update the UI screen also to refresh the device tree
                            _UpdateControlEvent.Publish(new WidgetInfo()
                            {
                                EventName = "OnUpdateTagInfoEvent",
                                ObjectNode = device
                            });
                        }
                    });
                });
            });


            // The view is refreshed once, after all matches have been updated.
            RefreshView();
        }

        /// <summary>
        /// Removing the DataBaseNode from UI
        /// </summary>
        /// <param name="nodeID"></param>
        private void RemoveDBNode(Guid nodeID)
        {
            // Cards with no children are skipped; the search stops at the first device with the
            // given Guid, so at most one node is removed per call.
            foreach (var Parent in Root)
            {
                if (Parent.Childrens != null && Parent.Childrens.Count > 0)
                {
                    DataBaseNode dataBaseNode = Parent.Childrens.Where(N => N is DataBaseNode).FirstOrDefault() as DataBaseNode;
                    foreach (var Node in dataBaseNode.Childrens)
                    {
                        INode device = Node.Childrens.Where(D => D.Guid.Equals(nodeID)).FirstOrDefault();
                        if (device != null)
                        {
                            // Only the device is removed from its directory; the directory node
                            // itself stays in the tree even if it becomes empty.
                            Node.Childrens.Remove(device);
                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilding the tree
        /// </summary>
        private void RebuildDataBaseTree(DataTable dataTable = null)
        {
            // For each card with children, the database node is emptied and refilled: an
            // "Unassigned" directory, one directory per subgroup of the user's default group, then
            // the devices from the Tag table placed under the directory they belong to.
            Root.ForEach(Parent =>
            {
                if (Parent.Childrens != null && Parent.Childrens.Count > 0)
                {
                    var rootNode = Parent.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    // Clearing first means the rebuild replaces all existing directories and
                    // devices instead of adding duplicates beside them.
                    rootNode.Childrens.Clear();

                    // The "Unassigned" directory is added before the customer groups, so it is
                    // always the first child when creation succeeds.
                    var notAssignedNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode),
                        "2", "Unassigned", "res_Unassigned", "DirectoryIcon", DeviceTag.Database) as DatabaseDirectoryNode;

                    if (notAssignedNode != null)
                    {
                        rootNode.AddChild(notAssignedNode);
                    }
                    // Without user data or a default group, only the "Unassigned" directory is
                    // created.
                    if (UserData != null && UserData.DefaultGroup != null)
                    {
                        var CustomerGroupInformation = Database.GetSubGroups(UserData.DefaultGroup).ToList();
                        foreach (var item in CustomerGroupInformation)
                        {
                            var customerNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode),
                            "2", item, item, "DirectoryIcon", DeviceTag.Database) as DatabaseDirectoryNode;

                            rootNode.AddChild(customerNode);

                        }
                    }

                    // Published once per card, after the directories are recreated and before any
                    // devices are added to them.
                    _UpdateControlEvent.Publish(new WidgetInfo()
                    {
                        EventName = "OnRemoveDeviceNodeTreeEvent",
                    });
                    // A snapshot list of the directories is iterated while device nodes are added
                    // beneath them.
                    rootNode.Childrens.ToList().ForEach(HC =>
                    {
                        // The table is read lazily on the first directory and then reused for
                        // every later directory and card, so at most one "Tag" query is made per
                        // call; a caller-supplied table avoids the query entirely.
                        if (dataTable == null)
                        {
                            dataTable = this.Database.GetDataTable("Tag");
                        }
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            // A row is placed under the directory whose Label equals its subgroup
                            // name; a row whose subgroup matches no directory is not added
                            // anywhere.
                            if (GetSubGroupName(dataRow).Equals(HC.Label))
                            {
                                DeviceNode node = CreateDataBaseNode(dataRow);
                                // Rows for which CreateDataBaseNode returns null are skipped.
                                if (node != null)
                                {
                                    AddChildNode(HC, node);
                                }
                            }
                        }
                    });
                }
            });
            RefreshView();
        }

        /// <summary>
        /// Method to update navigation tree on Database
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <param name="isCopyTag"></param>
        private void UpdateNavigationTree(DeviceNode deviceNode, bool isCopyTag = false)
        {
            // Only cards whose first child is a ProtocolNode are searched. Field devices go under
            // the first port node whose ComPort or Label matches; database devices go under
            // directories whose Name matches the device's SubGroupName.
            Root.ForEach(Cards =>
            {
                if(Cards.Childrens != null && Cards.Childrens.Count > 0 && Cards.Childrens[0] is ProtocolNode)
                {
                    foreach (var Parent in Cards.Childrens)
                    {
                        if (Parent is ProtocolNode && deviceNode.DeviceTag == DeviceTag.Field)
                        {

                            // Fieldbus protocol nodes have an extra level, peripheral node then
                            // port node, so they are searched one level deeper than other
                            // protocols.
                            if(Parent.Name != null && Parent.Name.Contains("Fieldbus"))
                            {
                                foreach (var ioperipheralsnode in Parent.Childrens)
                                {

                                    foreach (var node in ioperipheralsnode.Childrens)
                                    {
                                        if (node.ComPort == deviceNode.ComPort || node.Label == deviceNode.Label)
                                        {
                                            // CheckNodeExist keeps the same device from being
                                            // added twice to one port node.
                                            if (!CheckNodeExist(deviceNode, node.Childrens))
                                            {
                                                AddChildNode(node, deviceNode, true, isCopyTag);
                                            }
                                            // This return leaves only the lambda for the current
                                            // card; the remaining cards are still visited and
                                            // RefreshView still runs.
                                            return;
                                        }
                                    }
                                }

                            }
                            else
                            {
                                foreach (var node in Parent.Childrens)
                                {

                                    if (node.ComPort == deviceNode.ComPort || node.Label == deviceNode.Label)
                                    {
                                        if (!CheckNodeExist(deviceNode, node.Childrens))
                                        {
                                            AddChildNode(node, deviceNode, true, isCopyTag);
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                        else if (Parent is DataBaseNode && deviceNode.DeviceTag == DeviceTag.Database)
                        {
                            foreach (var node in Parent.Childrens)
                            {
                                // Here the match is on the directory's Name, while
                                // RebuildDataBaseTree matches on Label. There is no duplicate
                                // check and no early exit, so every directory with that name
                                // receives the device.
                                if (deviceNode.SubGroupName.Equals(node.Name))
                                {
                                    AddChildNode(node, deviceNode, true, isCopyTag);

                                }
                            }
                        }
                    }
                }
            });

            RefreshView();
        }

        /// <summary>
        /// This method will update the navigation tree
        /// on the basis of given Protocol Setting object and Protocol
        /// </summary>
        /// <param name="widgetInfo"></param>
        private void UpdateProtocolNavigationTree(WidgetInfo widgetInfo)
        {
            // A WidgetName other than the three cases changes nothing, but the view is still
            // refreshed.
            switch (widgetInfo.WidgetName)
            {
                case "New":
                    AddComportToNavigationTree(widgetInfo.ObjectNode);
                    break;
                case "Edit":
                     UpdateNodeInNavigationTree(widgetInfo.ObjectNode,widgetInfo.ObjectInfo);
                    break;
                case "Delete":
                    RemoveComportFromNavigationTree(widgetInfo.ObjectNode);
                    break;
            }

            RefreshView();
        }

        /// <summary>
        /// This method will add the devide to navigation view
        /// </summary>
        /// <param name="protocolSetting"></param>
        private void AddComportToNavigationTree(dynamic protocolSetting)
        {
            // The parameter is dynamic, so the calls on it are bound at run time to the overloads
            // matching the actual setting type.
            if (protocolSetting == null) return;
            string icon = "PlaceHolderIcon";
            // GetProtocolAndIcon returns the protocol name and sets icon through the out
            // parameter, replacing the placeholder value.
            string protocol = GetProtocolAndIcon(protocolSetting, out icon);

            Root.ForEach(C =>
            {
                if (C != null && C.Childrens != null && C.Childrens.Count > 0)
                {
                    C.Childrens.ForEach(P =>
                   {
                       // Every protocol node whose Name equals the protocol, across all cards,
                       // gets its own newly created node.
                       if (P.Name == protocol)
                       {
                           IOPeriPheralNode node = CreateNode(protocolSetting, icon);
                           if (node != null)
                           {
                               // Connection properties are set on the new node before it is
                               // attached to the tree.
                               SetConnectionProperties(node);
                               P.AddChild(node);
                           }
                       }
                   });
                }
            });
        }

        /// <summary>
        /// This method will update the navigation tree
        /// on the basis of given Modbus Setting object 
        /// </summary>
        /// <param name="widgetInfo"></param>
        private void UpdateModbusSettingNavigationTree(WidgetInfo widgetInfo)
        {
            // Routes the same way as UpdateProtocolNavigationTree but does not call RefreshView
            // itself.
            switch (widgetInfo.WidgetName)
            {
                case "New":
                    AddComportToNavigationTree(widgetInfo.ObjectNode);
                    break;
                case "Edit":
                    UpdateNodeInNavigationTree(widgetInfo.ObjectNode, widgetInfo.ObjectInfo);
                    break;
                case "Delete":
                    RemoveComportFromNavigationTree(widgetInfo.ObjectNode);
                    break;
            }
        }
        /// <summary>
        /// This method will update the navigation tree
        /// on the basis of given HART Setting object 
        /// </summary>
        /// <param name="widgetInfo"></param>
        private void UpdateHARTSettingNavigationTree(WidgetInfo widgetInfo)
        {
            switch (widgetInfo.WidgetName)
            {
                case "New":
                    break;
                case "Edit":
                    break;
                case "Delete":
                    break;
            }

        }

        /// <summary>
        /// This method will add the Com to navigation view
        /// </summary>
        /// <param name="modbusSetting"></param>
        /// <param name="protocol"></param>
        private void AddComportToNavigationTree(ModbusSetting modbusSetting, string protocol)
        {
            // Unlike the dynamic overload, the protocol name is passed in and the icon is fixed.
            // Any exception is logged and not rethrown, so the tree may be left partly updated.
            try
            {
                if (modbusSetting == null) return;
                Root.ForEach(C =>
                {
                    if (C != null && C.Childrens != null && C.Childrens.Count > 0)
                    {
                        C.Childrens.ForEach(P =>
                        {
                            if (P.Name == protocol)
                            {
                                // Every node created here uses the "ModbusComPortIcon" icon.
                                IOPeriPheralNode node = CreateNode(modbusSetting, "ModbusComPortIcon") as IOPeriPheralNode;
                                if (node != null)
                                {
                                    SetConnectionProperties(node);
                                    P.AddChild(node);
                                }
                            }
                        });
                    }
                });
            }
            catch (Exception exception)
            {
                // The log source is the assembly name, declaring type and method name joined by
                // dots, together with the current managed thread id.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + exception.Message, exception);
            }
        }

    }
}
