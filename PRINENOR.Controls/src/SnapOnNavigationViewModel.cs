/*
 * Runs a navigation tree whose single computer root gains three branches once an AMS network
 * topology arrives: live HART devices, live fieldbus devices, and offline tags read from the
 * database's Tag table. The live branches are built on a BackgroundWorker behind a progress
 * window. For each device, an identity is derived from its AMS id and device type through a data
 * source and channel master that the devices share. The offline branch is built last, so each
 * stored tag can borrow mode, plant server and identity from a live node. UpdateEvent and
 * LaunchEvent apply widget, tag and menu commands to this tree.
 */
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.Hart;
using DPI.Localization;
using DPI.Modbus;
using DPI.Network;
using DPI.SnapOn;
using DPI.UI;
using DPI.Windows;
using Ionic.Zlib;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Views;
using PRINENOR.Hart;

using Microsoft.Practices.Composite.Presentation.Events;

using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Threading;
using DPI;
using PRINENOR.Database;
using PRINENOR.FF;


namespace PRINENOR.Controls
{
    /// <summary>
    /// Tree shape built here: the computer node holds a HART group node, a fieldbus group node and
    /// an offline DataBaseNode. Each group holds one node per physical network, and fieldbus
    /// networks add one more network node before the devices. The search helpers below walk exactly
    /// these depths, treating every child at device depth as a DeviceNode.
    /// </summary>
    public class SnapOnNavigationViewModel : NavigationViewModel
    {
        #region Variables

            /// <summary>
            /// A new worker is created for each topology build. It is unhooked and released in
            /// OnBuildNavigationCompleted, or in Dispose if the view model goes away first.
            /// </summary>
            private BackgroundWorker _WorkerThread;
            /// <summary>
            /// Attached to _WorkerThread before RunWorkerAsync and shown right after it; the
            /// completed handler closes it.
            /// </summary>
            private VAProgressWindow _ProgressWindow;
            /// <summary>
            /// One channel master is shared by the devices read during a build. AddDeviceNodes may
            /// replace it according to the protocol, and InitializeDataSource hands it to each new
            /// data source.
            /// </summary>
            private IAMSChannel _AMSChannelMaster;
            /// <summary>
            /// Holds the topology from the last AMSUpdateNodeUpdate command. The worker reads it,
            /// and UpdateUserName only acts while it is set.
            /// </summary>
            private AMSNetworkTopology _AMSNetworkTopology;
            /// <summary>
            /// Current AMS data source; each newly created one is also registered in the container.
            /// </summary>
            private IDataSource _Datasource;
            /// <summary>
            /// Checked by CreateDeviceNode: while false, no device node is made even when an
            /// identity was read. ReadSoftwareVersionID sets it to true for each device it handles.
            /// </summary>
            private bool _IsReadDeviceInfo = true;
            /// <summary>
            /// Both license flags start true. After the build the worker shows one message: the
            /// combined one when both are false, otherwise the message for whichever flag is false.
            /// </summary>
            private bool isHARTModemLicensed = true;
            private bool isHARTMUXLicensed = true;

            /// <summary>
            /// Manufacturer ids accepted from AMS device types, compared as exact strings against
            /// MfrId, so the same number written with leading zeros or in hex does not match.
            /// </summary>
            List<string> SupportedManufactureID = new List<string>() { "24672", "183", "160" };
            /// <summary>
            /// Device type codes accepted by the last support check in BuildHartNodes, compared as
            /// exact strings against DevTypeCode.
            /// </summary>
            List<string> SupportedDeviceTypeCode = new List<string>() { "57995", "57996", "46974", "46975", "114" };
            /// <summary>
            /// Manufacturer names used by the HART modem and mux filters; BuildFieldbusNodes
            /// compares against the first two of these names directly instead of using the list.
            /// </summary>
            List<string> SupportedManufacturer = new List<string>() { "Valve Automation", "Biffi", "Fieldbus International AS" };

        #endregion Variables


       
        /// <summary>
        /// Subscribes to client notifications, builds the lone computer root, caches the status
        /// event and finally marks the view model active. LaunchEvent ignores every command while
        /// IsActive is false, so menu commands work only after construction completes.
        /// </summary>
        public SnapOnNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {

            // Removed again in Dispose; the handler only reports whether a notification text is
            // empty.
            NetworkService.OnClientActiveNotification += OnClientActiveNotification;

            // Only the computer node exists until an AMS topology arrives through UpdateEvent.
            BuildNavigationTree(null);
            
            SetExpandProperty();

            // Cached so PublishInfoMessageEvent can publish without fetching the event each time.
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();

            IsActive = true;
        }

        /// <summary>
        /// Ignores the preference and replaces Root with a list holding one selected computer node.
        /// The HART, fieldbus and offline branches are attached under that node later by
        /// OnBuildNavigation, so anything previously in Root is dropped here.
        /// </summary>
        protected override void BuildNavigationTree(Preference preference)
        {
            Root = new List<INode>();
            var computerNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ComputerNode), "1", "Computer", "res_DCMlinkSnapOnVersion", "ComputerIcon") as ComputerNode;
            computerNode.IsSelected = true;
            Root.Add(computerNode);
        }

        /// <summary>
        /// Dispatches widget commands by EventName, and any name not listed here goes to the base
        /// class. Most cases read ObjectNode or ObjectInfo from widgetInfo, edit the tree in place
        /// and refresh the view.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            var sender = widgetInfo.EventName;
            switch (sender)
            {
                case AppCommands.WidgetLaunch:
                    // ObjectInfo must equal widget, ignoring case. When the current device has its
                    // save-dataset button enabled, the whole widgetInfo goes to LoadWidget;
                    // otherwise only the widget name is loaded and its events published.
                    if (SelectedNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.ToLower() == "widget")
                    {
                        if (_Device != null && _Device.IsSaveDatasetButtonEnabled)
                        {
                            LoadWidget(widgetInfo);
                        }
                        else
                        {
                            LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                        }
                    }
                    break;

                case AppCommands.SelectedNodeIconUpdate:
                    UpdateSelectedNodeIcon(widgetInfo);
                    break;

                // A node announced by the builders, added to the offline branch unless an offline
                // node with the same Guid is already there.
                case "OnDeviceNodeUpdateEvent":
                    if (widgetInfo.ObjectNode != null)
                    {
                        UpdateNavigationTree(widgetInfo.ObjectNode);
                    }
                    break;
                case AppCommands.CreateDeviceInstance:
                    // The cast gives null when the selected node is not a DeviceNode, and
                    // LaunchDevice receives that null as is.
                    LaunchDevice(SelectedNode as DeviceNode);
                    break;

                case AppCommands.SelectedNodeUpdate:
                    UpdateSelectedNode(widgetInfo.ObjectNode as INode);
                    break;

                case "OnWidgetLoadedUpdateEvent":
                    // Remembers the node the loaded widget belongs to; DeleteTag uses its Name in
                    // the confirmation text.
                    SelectedDeviceNode = widgetInfo.ObjectNode;
                    break;

                case AppCommands.VAPopupLaunch:
                    if (widgetInfo.WidgetName != null)
                    {
                        DialogLaunch(widgetInfo.WidgetName);
                    }
                    break;

                case AppCommands.AMSUpdateNodeUpdate:
                    // The ObjectNode carries the AMS topology; BuildSnapOnNavigationTree ignores
                    // anything that is not a topology with networks, device types and devices.
                    BuildSnapOnNavigationTree(widgetInfo.ObjectNode);
                    break;
                case AppCommands.AddNewTag:
                    if (widgetInfo.ObjectNode != null)
                    {
                        // ObjectInfo equal to Tag marks a copied tag, which UpdateNavigationTree
                        // adds without merging identity from the live node.
                        UpdateNavigationTree(widgetInfo.ObjectNode, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                        RefreshView();
                    }
                    break;

                case AppCommands.TagUpdate:
                    UpdatedActuatorTag(widgetInfo);
                    break;

                case AppCommands.UpdateTag:
                    if (widgetInfo.ObjectNode != null)
                    {
                        // If a stored node exists for this Guid, its live twin (found by UID)
                        // takes the new display string. The stored node is then removed and the
                        // incoming node added in its place. Without a stored node, ObjectInfo
                        // becomes the isModified flag of UpdateDBNode; Convert.ToBoolean accepts
                        // only true or false there and throws on other text.
                        var deviceNode = GetDBNode(widgetInfo.ObjectNode.Guid) as DeviceNode;
                        if (deviceNode != null && deviceNode.DeviceInfo != null && deviceNode.DeviceInfo.ContainsKey(AppConstants.UID))
                        {
                            var liveDevice = GetLiveNode(deviceNode.DeviceInfo.UID);
                            // The live node must also carry a UID entry before its display string
                            // is overwritten.
                            if (liveDevice != null && (liveDevice as DeviceNode).DeviceInfo!= null && (liveDevice as DeviceNode).DeviceInfo.ContainsKey(AppConstants.UID))
                            {
                                liveDevice.DisplayString = (widgetInfo.ObjectNode as DeviceNode).DisplayString;
                            }
                        }

                        if (deviceNode != null)
                        {
                            // Removing first matters: UpdateNavigationTree skips the add when an
                            // offline node with the same Guid is still present.
                            RemoveDBNode(widgetInfo.ObjectNode.Guid);
                            UpdateNavigationTree(widgetInfo.ObjectNode);
                        }
                        else if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                        {
                            UpdateDBNode(widgetInfo.ObjectNode, Convert.ToBoolean(widgetInfo.ObjectInfo));
                        }
                    }
                    break;

                case AppCommands.DeleteTag:
                    // ObjectInfo names the tag to delete, either as a Guid string or as a tag
                    // name. WidgetName equal to false asks the user to confirm before deleting.
                    if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                    {
                        if (!string.IsNullOrEmpty(widgetInfo.WidgetName) && widgetInfo.WidgetName.Equals("false"))
                        {
                            // Confirmation Flow introduced while deleting selected tag.
                            string message = string.Format(ResourceProvider.GetString("res_DeleteTagConfirmation"), SelectedDeviceNode.Name);
                            MessageBoxResult result = VAMessageBox.Show_YesNo(ResourceProvider, message, "res_ApplicationTitle", MessageIcon.WarningIcon);
                            if (result != MessageBoxResult.Yes)
                            {
                                // If the user wants to cancel the current transaction clear the ObjectInfo which holds the ActuatorTag Name
                                widgetInfo.ObjectInfo = string.Empty;  
                                break;
                            }
                        }
                        INode node = null;
                        Guid tagGuid;
                        // The Guid form is tried first, so a tag name that happens to parse as a
                        // Guid is looked up by Guid.
                        if (Guid.TryParse(widgetInfo.ObjectInfo, out tagGuid))
                        {
                            node = GetDBNode(tagGuid);
                        }
                        else
                        {
                            node = GetDBNode(widgetInfo.ObjectInfo);
                        }
                        // The tree node is removed only after DeleteNode reports success, so a
                        // failed delete leaves it in the tree.
                        if(node != null && DeleteNode(node))
                        {
                            RemoveDBNode(node.Guid);
                            RefreshView();
                        }
                    }
                    break;

                case "OnDBWidgetLaunchEvent":
                    // OpenTag launches StatusMonitorWidget on the live counterpart, but only when
                    // the found node's display string equals the ObjectNode passed in. ModifyTag
                    // is sent on to the base class as an EventCommands.ModifyTag event that
                    // carries the stored node.
                    INode dbNode = GetDBNode(widgetInfo.ObjectNode);
                    if (dbNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("OpenTag"))
                    {
                        if (dbNode.DisplayString.Equals(widgetInfo.ObjectNode))
                        {
                            LoadWidgetAndPublishEvents("StatusMonitorWidget", true, GetLiveNodeTag(dbNode as DeviceNode), true);
                        }
                    }
                    else if (dbNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("ModifyTag"))
                    {
                        var tagInfo = new WidgetInfo() { EventName = EventCommands.ModifyTag, PublishOwner = PublishType.None, ObjectNode = dbNode };
                        base.UpdateEvent(tagInfo);
                    }
                    break;

                case AppCommands.BuildDBTree:
                    // ObjectNode may carry a ready DataTable; otherwise RebuildDataBaseTree reads
                    // the Tag table itself.
                    RebuildDataBaseTree(widgetInfo.ObjectNode as DataTable);
                    break;

                case AppCommands.TaskStatusRefresh:
                    if (widgetInfo.ObjectNode != null)
                    {
                        var taskData = widgetInfo.ObjectNode as SchedulerTask;
                        // The live node is found by tag alone through a probe node built from the
                        // task's tag. Scheduling is marked active when the task's status text
                        // equals the text for status id 2 or 10, and any other status clears the
                        // flag.
                        var node = GetLiveNode(new DeviceNode() { DisplayString = taskData.Tag }, true);
                        if (node != null)
                        {
                            node.IsSchedulerEnabled = (taskData.Status == GetStatusTextbyStatusID(2, "") || taskData.Status == GetStatusTextbyStatusID(10, ""));
                        }
                    }
                    break;
                case AppCommands.NavigationActivate:
                    // Focus goes to this view only when the activated widget is the protocol view.
                    SetViewFocus(widgetInfo.WidgetName == Constants.ProtocolView ? true : false);
                    break;
                default:
                    base.UpdateEvent(widgetInfo);
                    break;
            }
        }

        /// <summary>
        /// Renames every node whose DeviceInfo UID equals the UID held in the NamedProperties
        /// passed as ObjectNode, setting both DeviceTag and DisplayString to ObjectInfo. It walks
        /// computer, group and network levels. At the third level it checks the device itself
        /// (offline branch), or the devices under each network node, going one level deeper for
        /// fieldbus network nodes.
        /// </summary>
        private void UpdatedActuatorTag(WidgetInfo widgetInfo)
        {
            if (widgetInfo == null || widgetInfo.ObjectNode== null)
            {
                return;
            }
            NamedProperties nameProperties = widgetInfo.ObjectNode as NamedProperties;
            if (nameProperties == null)
            {
                return;
            }

            // Nothing stops after a hit: all matching nodes in the live and offline branches are
            // renamed, which keeps both views of the same device in step.
            Root.ForEach(C =>
            {    
                C.Childrens.ForEach(P =>
                {
                    P.Childrens.ForEach(D =>
                    {
                        if (D is DeviceNode)
                        {
                            var uidProperty = (D as DeviceNode).DeviceInfo;
                            if (uidProperty != null && uidProperty[AppConstants.UID] == nameProperties[AppConstants.UID])
                            {
                                (D as DeviceNode).DeviceInfo.DeviceTag = D.DisplayString = widgetInfo.ObjectInfo;
                                // Leaves only this lambda call; ForEach goes on with the next
                                // sibling.
                                return;
                            }
                        }
                        else
                        {
                            foreach (INode deviceNode in D.Childrens)
                            {
                                if (deviceNode is IOPeriPheralNode)
                                {
                                    var ffDeviceNode = deviceNode as IOPeriPheralNode;
                                    if (ffDeviceNode != null)
                                    {
                                        foreach (DeviceNode node in ffDeviceNode.Childrens)
                                        {
                                            var uidProperty = node.DeviceInfo;
                                            if (uidProperty != null && uidProperty[AppConstants.UID] == nameProperties[AppConstants.UID])
                                            {
                                                node.DeviceInfo.DeviceTag = node.DisplayString = widgetInfo.ObjectInfo;
                                            }
                                        }
                                    }
                                }
                                else if (deviceNode is DeviceNode)
                                {
                                    var node = deviceNode as DeviceNode;
                                    var uidProperty = node.DeviceInfo;
                                    if (uidProperty != null && uidProperty[AppConstants.UID] == nameProperties[AppConstants.UID])
                                    {
                                        node.DeviceInfo.DeviceTag = node.DisplayString = widgetInfo.ObjectInfo;
                                    }
                                }
                                else
                                {
                                    foreach (DeviceNode node in deviceNode.Childrens)
                                    {
                                        var uidProperty = node.DeviceInfo;
                                        if (uidProperty != null && uidProperty[AppConstants.UID] == nameProperties[AppConstants.UID])
                                        {
                                            node.DeviceInfo.DeviceTag = node.DisplayString = widgetInfo.ObjectInfo;
                                        }
                                    }
                                }
                            }
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Empties and refills the offline branch under each root that has children. Unlike
        /// BuildAMSDatabaseNavigation, every row with a non-null ProtocolType is taken, not just
        /// types 1 and 2. No computer node is passed either, so each node's Mode comes from
        /// GetProtocolMode rather than from a live twin.
        /// </summary>
        private void RebuildDataBaseTree(DataTable dataTable = null)
        {
            foreach (INode parentNode in Root)
            {
                if (parentNode.Childrens != null && parentNode.Childrens.Count > 0)
                {
                    var database = parentNode.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    // Listeners are told to drop their device node tree before the children are
                    // cleared, so no view keeps pointing at removed nodes.
                    _UpdateControlEvent.Publish(new WidgetInfo(){ EventName = AppCommands.RemoveDeviceNodeTree});
                    database.Childrens.Clear();
                    if (dataTable == null)
                    {
                        // Loaded once, then reused for any further roots in this loop.
                        dataTable = Database.GetDataTable("Tag");    
                    }
                    foreach (DataRow row in dataTable.Rows)
                    {
                        if (row[DatabaseColumn.ProtocolType] != DBNull.Value)
                        {
                            var deviceNode = CreateDataBaseNode(row);
                            database.AddChild(deviceNode);
                        }
                    }
                }
            }
            RefreshView();
        }
            
        /// <summary>
        /// Adds a device node under parentNode after matching it with its counterpart. A live node
        /// copies its identity into the stored offline node, keeping the stored tag, and takes the
        /// stored display string. An offline node that is not a copied tag takes the live identity,
        /// keeping its own tag, and passes its display string to the live node.
        /// </summary>
        private void AddChildNode(INode parentNode, DeviceNode deviceNode, bool isUpdateIcon = true, bool isCopyTag = false)
        {
            if (CheckForSameDeviceNode(deviceNode) && SelectedDeviceNode != null && isUpdateIcon) // To check and assign the copied tag icon
            {
                deviceNode.Icon = SelectedDeviceNode.Icon;
            }

            // An offline node already present with the same Guid, or an unsupported device in
            // PRINENOR-only mode, is not added.
            if (CheckNodeExist(deviceNode, parentNode.Childrens)  || (SupportOnlyVADevices && !deviceNode.IsSupported))
            {
                return;
            }

            //#AMS_DB_NODES_STARTS
            if (deviceNode.DeviceTag == DeviceTag.SNAPONLIVE)
            {
                INode dbNode = GetDBNode(deviceNode);
                if (dbNode != null && dbNode is DeviceNode)
                {
                    string existingTagName = (dbNode as DeviceNode).DeviceInfo.DeviceTag;
                    (dbNode as DeviceNode).DeviceInfo = deviceNode.DeviceInfo;
                    (dbNode as DeviceNode).DeviceInfo.DeviceTag = existingTagName;
                    // The stored node now shows the device tag icon of a live device.
                    dbNode.Icon = GetIcon(Constants.DeviceTagIcon);
                    deviceNode.DisplayString = dbNode.DisplayString;
                }
            }
            else if(!isCopyTag)
            {
                var liveNode = GetLiveNode(deviceNode);
                if (liveNode != null && liveNode is DeviceNode)
                {
                    string tag = deviceNode.DeviceInfo.DeviceTag;
                    deviceNode.DeviceInfo = (liveNode as DeviceNode).DeviceInfo;
                    deviceNode.DeviceInfo.DeviceTag = tag;
                    liveNode.DisplayString = deviceNode.DisplayString;
                }
            }            
            //#AMS_DB_NODES_END
            
            parentNode.AddChild(deviceNode);
            // Copied tags are added without an event; other additions are announced with
            // OnDeviceNodeUpdateEvent.
            if (!isCopyTag)
            {
                _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
            }
        }
       
        /// <summary>
        /// Stores the topology and starts the background build only when physical networks, device
        /// types and devices are all present; otherwise the call does nothing and the current tree
        /// stays. The worker and its handlers are wired before RunWorkerAsync, so completion always
        /// reaches OnBuildNavigationCompleted.
        /// </summary>
        private void BuildSnapOnNavigationTree(object value)
        {
            _AMSNetworkTopology = value as AMSNetworkTopology;

            if (_AMSNetworkTopology == null || _AMSNetworkTopology.PhysicalNetworks == null || _AMSNetworkTopology.PhysicalNetworks.PhysicalNetwork == null || _AMSNetworkTopology.DeviceTypes == null ||  _AMSNetworkTopology.Devices == null)
            {
                return;
            }

            // A new worker for each build, with cancellation allowed so Dispose can request it.
            _WorkerThread = new BackgroundWorker();
            _WorkerThread.WorkerSupportsCancellation = true;
            _WorkerThread.DoWork += OnBuildNavigation;
            _WorkerThread.RunWorkerCompleted += OnBuildNavigationCompleted;


            _ProgressWindow = new VAProgressWindow(UnityContainer);            
            _ProgressWindow.Information = ResourceProvider.GetString("res_PleaseWaitBuildNavigation");
            _ProgressWindow.AttachWorker(_WorkerThread);

            _WorkerThread.RunWorkerAsync();
            _ProgressWindow.ShowProgress(ProgressType.Large);
        }

        /// <summary>
        /// Runs on the worker thread. Each HART-kind physical network adds a network node under one
        /// shared HART group, and each fieldbus-capable kind adds one under one shared fieldbus
        /// group; two kinds appear in both lists, so such a network feeds both groups. Afterwards
        /// it reports license gaps, registers the collected identities and appends the offline tag
        /// branch.
        /// </summary>
        void OnBuildNavigation(object sender, DoWorkEventArgs e)
        {
            ComputerNode computerNode = Root.FirstOrDefault() as ComputerNode;
            INode hartNode = null;
            INode fieldbusNode = null;

            //#AMS_DB_NODES_STARTS
            foreach (AMSPhysicalNetwork physicalNetwork in _AMSNetworkTopology.PhysicalNetworks.PhysicalNetwork)
            {
                if (physicalNetwork == null) continue;
                DPI.Log.Info("Physical Network Kind : "+physicalNetwork.Kind);
                if (physicalNetwork.Kind == "HART Modem" || physicalNetwork.Kind == "Mux Network" || physicalNetwork.Kind == "Wireless Network" || physicalNetwork.Kind == "HART-IP Network" || physicalNetwork.Kind == "Ovation Network" || physicalNetwork.Kind == "DeltaV Network")
                {
                    // The group node is created on the first HART-kind network and reused for the
                    // rest; its text combines the plant server resource and the topology's plant
                    // server.
                    if (hartNode == null)
                    {
                        var treeNodeText = string.Format("{0}: {1}", ResourceProvider.GetString("res_AMSPlantServer"), _AMSNetworkTopology.PlantServer);
                        hartNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ProtocolNode), "2", "AMSHartPlantServer", treeNodeText, Constants.AMSIcon) as INode;
                        (hartNode as ProtocolNode).Label2 = ResourceProvider.GetString("res_AMSHART");
                        hartNode.IsSupported = true;
                    }

                    var node = BuildHartNodes(physicalNetwork);
                    // A network node without devices is not attached, but the group itself is
                    // still added to the computer below.
                    if (node != null && node.Childrens != null && node.Childrens.Count > 0)
                    {
                        hartNode.AddChild(node);
                    }
                    //Adding the node in the chassis
                    if (computerNode.Childrens == null || !computerNode.Childrens.Contains(hartNode))
                    {
                        computerNode.AddChild(hartNode);
                    }
                }
                else
                {
                    DPI.Log.Error("Matching Physical HART Network Kind : "+physicalNetwork.Kind+", is not found. Thus not able to build the tree view on navigation.");
                }

                if (physicalNetwork.Kind == "FF HSE Network" || physicalNetwork.Kind == "Ovation Network" || physicalNetwork.Kind == "DeltaV Network")
                {
                    // The fieldbus group is created lazily in the same way, labelled with the
                    // fieldbus resource.
                    if (fieldbusNode == null)
                    {
                        var treeNodeText = string.Format("{0}: {1}", ResourceProvider.GetString("res_AMSPlantServer"), _AMSNetworkTopology.PlantServer);
                        fieldbusNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", "AMSFFPlantServer", ResourceProvider.GetString("res_AMSFieldbus"), Constants.AMSFieldBusIcon) as INode;
                        (fieldbusNode as IOPeriPheralNode).Label2 = ResourceProvider.GetString("res_AMSFF");
                        fieldbusNode.IsSupported = true;
                    }

                    var node = BuildFieldbusNodes(physicalNetwork);
                    // BuildFieldbusNodes always places an inner network node in what it returns,
                    // so this count is never zero for a returned node.
                    if (node != null && node.Childrens != null && node.Childrens.Count > 0)
                    {
                        fieldbusNode.AddChild(node);
                    }
                    //Adding the node in the chassis
                    if (computerNode.Childrens == null || !computerNode.Childrens.Contains(fieldbusNode))
                    {
                        computerNode.AddChild(fieldbusNode);
                    }
                }
                else
                {
                    DPI.Log.Error("Matching Physical FF Network Kind : " + physicalNetwork.Kind + ", is not found. Thus not able to build the tree view on navigation.");
                }

            }

            // Checked once after all networks, so at most one license message appears per build.
            if (!isHARTModemLicensed && !isHARTMUXLicensed)
            {
                VAMessageBox.Show(ResourceProvider, "res_HARTModemMUXLicenseNotAvailable", "res_ApplicationTitle", MessageIcon.InformationIcon);                
            }
            else if (!isHARTModemLicensed)
            {
                VAMessageBox.Show(ResourceProvider, "res_HARTModemLicenseNotAvailable", "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
            else if (!isHARTMUXLicensed)
            {
                VAMessageBox.Show(ResourceProvider, "res_HARTMUXLicenseNotAvailable", "res_ApplicationTitle", MessageIcon.InformationIcon);
            }
            //#AMS_DB_NODES_END
            UnityContainer.RegisterInstance<DeviceIdentifierList>(_DeviceIdentifierList);
            // Built last so each stored tag can be matched against the live nodes just added.
            BuildAMSDatabaseNavigation(computerNode);
        }

        /// <summary>
        /// Builds one network node for a HART-kind physical network and adds a device node for each
        /// connected device of an accepted type whose AMS id is not yet present. Modem and mux
        /// networks filter device types by manufacturer name and id first. Modem networks also
        /// require the AMSPath to contain HART Modem. Wireless and other kinds rely only on the
        /// later id and type-code check. The node may come back empty.
        /// </summary>
        private INode BuildHartNodes(AMSPhysicalNetwork physicalNetwork)
        {
            INode node = null;
            List<AMSDevice> amsDevices;

            if (physicalNetwork.Kind == "HART Modem")
            {
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, physicalNetwork.Name, Constants.HartModemComportIcon) as INode;
                foreach (AMSDeviceType amsDeviceType in _AMSNetworkTopology.DeviceTypes.DeviceType)
                {
                    // The device type must be HART and come from a listed manufacturer name and a
                    // listed manufacturer id.
                    if (amsDeviceType.Protocol.Equals(Constants.HART) && amsDeviceType != null && SupportedManufacturer.Contains(amsDeviceType.Manufacturer) && SupportedManufactureID.Contains(amsDeviceType.MfrId))
                    {
                        {
                            // For modem networks, only devices whose AMSPath mentions HART Modem
                            // are taken.
                            amsDevices = _AMSNetworkTopology.Devices.Device.Where(D => D.TypeKEYREF == amsDeviceType.KEY && D.AMSPath.Contains("HART Modem")).ToList();
                            foreach (AMSDevice device in amsDevices)
                            {
                                if (device != null)
                                {
                                    // Skips devices without a network key, devices not Connected,
                                    // and (in the next check) devices on another physical network.
                                    if (device.NetworkKEYREF == null || device.ConnectionState != "Connected")
                                    {
                                        continue;
                                    }

                                    if (device.NetworkKEYREF != physicalNetwork.KEY)
                                    {
                                        continue;
                                    }

                                    // Duplicate guard: a device whose AMS id is already stored as
                                    // HARTUNIQUEID under this network node is skipped.
                                    if (node != null && node.Childrens.Where(c => (c as DeviceNode).DeviceInfo != null && (c as DeviceNode).DeviceInfo.HARTUNIQUEID.Equals(device.AMSId)).FirstOrDefault() == null)
                                    {
                                        // The type code must also be listed before the device is
                                        // read through the data source.
                                        if (SupportedManufactureID.Contains(amsDeviceType.MfrId) && SupportedDeviceTypeCode.Contains(amsDeviceType.DevTypeCode))
                                        {
                                            node.IsSupported = true;
                                            var deviceNode = AddDeviceNodes(node, device, amsDeviceType, physicalNetwork);
                                            if (deviceNode != null)
                                            {
                                                if (deviceNode.IsSupported)
                                                {
                                                    node.AddChild(deviceNode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (physicalNetwork.Kind == "Mux Network")
            {
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, physicalNetwork.Name, Constants.HartMuxComportIcon) as INode;
                foreach (AMSDeviceType amsDeviceType in _AMSNetworkTopology.DeviceTypes.DeviceType)
                {
                    if (amsDeviceType.Protocol.Equals(Constants.HART) && amsDeviceType != null && SupportedManufacturer.Contains(amsDeviceType.Manufacturer) && SupportedManufactureID.Contains(amsDeviceType.MfrId))
                    {
                        {
                            // For mux networks, device types are filtered as for modems, but no
                            // AMSPath condition is applied.
                            amsDevices = _AMSNetworkTopology.Devices.Device.Where(D => D.TypeKEYREF == amsDeviceType.KEY).ToList();
                            foreach (AMSDevice device in amsDevices)
                            {
                                if (device != null)
                                {
                                    if (device.NetworkKEYREF == null || device.ConnectionState != "Connected")
                                    {
                                        continue;
                                    }

                                    if (device.NetworkKEYREF != physicalNetwork.KEY)
                                    {
                                        continue;
                                    }
                                    
                                    if (node != null && node.Childrens.Where(c => (c as DeviceNode).DeviceInfo != null && (c as DeviceNode).DeviceInfo.HARTUNIQUEID.Equals(device.AMSId)).FirstOrDefault() == null)
                                    {
                                        if (SupportedManufactureID.Contains(amsDeviceType.MfrId) && SupportedDeviceTypeCode.Contains(amsDeviceType.DevTypeCode))
                                        {
                                            node.IsSupported = true;
                                            var deviceNode = AddDeviceNodes(node, device, amsDeviceType, physicalNetwork);
                                            if (deviceNode != null)
                                            {
                                                if (deviceNode.IsSupported)
                                                {
                                                    node.AddChild(deviceNode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            else if (physicalNetwork.Kind == "Wireless Network")
            {
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, physicalNetwork.Name, Constants.WirelessGatewayIcon) as INode;
                foreach (AMSDeviceType amsDeviceType in _AMSNetworkTopology.DeviceTypes.DeviceType)
                {
                    // Wireless networks take every HART device type here; the manufacturer id and
                    // type-code check below decides which devices are read.
                    if (amsDeviceType.Protocol.Equals(Constants.HART) && amsDeviceType != null)
                    {
                        amsDevices = _AMSNetworkTopology.Devices.Device.Where(D => D.TypeKEYREF == amsDeviceType.KEY).ToList();
                        foreach (AMSDevice device in amsDevices)
                        {
                            if (device != null)
                            {
                                if (device.NetworkKEYREF == null || device.ConnectionState != "Connected")
                                {
                                    continue;
                                }

                                if (device.NetworkKEYREF != physicalNetwork.KEY)
                                {
                                    continue;
                                }
                                
                                if (node != null && node.Childrens.Where(c => (c as DeviceNode).DeviceInfo != null && (c as DeviceNode).DeviceInfo.HARTUNIQUEID.Equals(device.AMSId)).FirstOrDefault() == null)
                                {
                                    if (SupportedManufactureID.Contains(amsDeviceType.MfrId) && SupportedDeviceTypeCode.Contains(amsDeviceType.DevTypeCode))
                                    {
                                        node.IsSupported = true;
                                        var deviceNode = AddDeviceNodes(node, device, amsDeviceType, physicalNetwork);
                                        if (deviceNode != null)
                                        {
                                            if (deviceNode.IsSupported)
                                            {
                                                node.AddChild(deviceNode);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Covers the remaining HART kinds. Unlike the branches above, devices are not tied
                // to this network's KEY, so every connected device of an accepted type in the
                // topology can land here. IsSupported on the network node is set before the
                // manufacturer and type-code check.
                node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, physicalNetwork.Name, Constants.DeltaVNetworkIcon) as IOPeriPheralNode;
                foreach (AMSDeviceType amsDeviceType in _AMSNetworkTopology.DeviceTypes.DeviceType)
                {
                    if (amsDeviceType.Protocol.Equals(Constants.HART) && amsDeviceType != null)
                    {
                        amsDevices = _AMSNetworkTopology.Devices.Device.Where(D => D.TypeKEYREF == amsDeviceType.KEY).ToList();
                        foreach (AMSDevice device in amsDevices)
                        {
                            // Logs each candidate type's manufacturer, key and protocol, once per
                            // device of that type.
                            DPI.Log.Info("Manufacturer : "+ amsDeviceType.Manufacturer + " , Key : "+amsDeviceType.KEY + " , Protocol : "+amsDeviceType.Protocol);
                            if (device != null)
                            {
                                if (device.NetworkKEYREF == null || device.ConnectionState != "Connected")
                                {
                                    continue;
                                }
                                
                                if (node != null && node.Childrens.Where(c => (c as DeviceNode).DeviceInfo != null && (c as DeviceNode).DeviceInfo.HARTUNIQUEID.Equals(device.AMSId)).FirstOrDefault() == null)
                                {
                                    node.IsSupported = true;
                                    if (SupportedManufactureID.Contains(amsDeviceType.MfrId) && SupportedDeviceTypeCode.Contains(amsDeviceType.DevTypeCode))
                                    {
                                        var deviceNode = AddDeviceNodes(node, device, amsDeviceType, physicalNetwork);
                                        if (deviceNode != null)
                                        {
                                            if (deviceNode.IsSupported)
                                            {
                                                node.AddChild(deviceNode);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Prepares the channel master, then builds the device node. A new master is created and
        /// connected when none exists or the current one passes the AMSChannelMaster type test:
        /// AMSChannelMaster for HART types and AMSFFChannelMaster for FF types, compared without
        /// regard to case. The node is announced with OnDeviceNodeUpdateEvent before the caller
        /// decides whether to attach it.
        /// </summary>
        private DeviceNode AddDeviceNodes(INode parentNode, AMSDevice device, AMSDeviceType deviceType, AMSPhysicalNetwork physicalNetwork)
        {
            if(_AMSChannelMaster == null || (_AMSChannelMaster != null && _AMSChannelMaster is AMSChannelMaster))
            {
                if(deviceType.Protocol.ToLower()==Constants.HART.ToLower())
                {
                    _AMSChannelMaster = new AMSChannelMaster();
                    (_AMSChannelMaster as AMSChannelMaster).Connect(string.Empty);
                }
                else if(deviceType.Protocol.ToLower()==Constants.FF.ToLower())
                {
                    _AMSChannelMaster = new AMSFFChannelMaster();
                    (_AMSChannelMaster as AMSFFChannelMaster).Connect(string.Empty);
                }
            }

            // Stays null when the device is missing, has no network key or is not Connected, or
            // when CreateDeviceNode returns null.
            DeviceNode deviceNode = null;

            if (device != null)
            {
                if (device.NetworkKEYREF != null)
                {
                    if (device.ConnectionState == "Connected")
                    {
                        deviceNode = CreateDeviceNode(device, deviceType, physicalNetwork, parentNode);
                        _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
                    }
                }
            }
            return deviceNode;
        }

        /// <summary>
        /// Reads the identity through InitializeDataSource and copies its fields into a fresh
        /// DeviceIdentity on a new node. Returns null when no identity came back or
        /// _IsReadDeviceInfo is false. HARTUNIQUEID receives the AMS id, which the duplicate guards
        /// in the builders compare against.
        /// </summary>
        private DeviceNode CreateDeviceNode(AMSDevice device, AMSDeviceType deviceType, AMSPhysicalNetwork physicalNetwork, INode parentNode)
        {
            DeviceNode deviceNode = null;
            DeviceIdentity deviceIdentity = InitializeDataSource(device, deviceType, physicalNetwork);
            if(deviceIdentity == null || !_IsReadDeviceInfo)
            {
                return deviceNode;
            }

            deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "4", device.AMSTag, deviceIdentity.DeviceTag, Constants.DeviceTagIcon) as DeviceNode;

            deviceNode.ProtocolTag = deviceNode.DisplayString = deviceIdentity.DeviceTag;
            deviceNode.DeviceInfo = new DeviceIdentity();
            deviceNode.DeviceInfo.DeviceCode = deviceIdentity.DeviceCode;
            deviceNode.DeviceInfo.ManufacturerID = deviceIdentity.ManufacturerID;             
            deviceNode.DeviceInfo.SoftwareRevision = deviceIdentity.SoftwareRevision;
            deviceNode.DeviceInfo.HartDeviceID = deviceIdentity.HartDeviceID;
            // FF types are stored as Constants.Fieldbus; any other protocol string is kept as
            // given.
            deviceNode.DeviceInfo.ProtocolType = deviceType.Protocol.ToLower()==Constants.FF.ToLower() ? Constants.Fieldbus : deviceType.Protocol;
            deviceNode.DeviceInfo.DeviceModel = deviceIdentity.DeviceModel;            
            deviceNode.DeviceInfo.ParameterSetVersion = deviceIdentity.ParameterSetVersion;
            deviceNode.DeviceInfo.DeviceTag = deviceIdentity.DeviceTag;
            deviceNode.DeviceInfo.Address = deviceIdentity.Address;
            // Mode is 8 only when the protocol string equals Constants.HART exactly. Every other
            // type gets 9, including HART spelled in a different case, even though the earlier
            // checks ignore case.
            deviceNode.Mode = deviceType.Protocol == Constants.HART ? 8 : 9;
            deviceNode.DeviceInfo.ConnectionType = deviceIdentity.ConnectionType;
            deviceNode.DeviceInfo.HARTUNIQUEID = device.AMSId;
            // Convert.ToInt32 throws if DevTypeCode is not a decimal integer string.
            deviceNode.DeviceInfo.DeviceTypeCode = Convert.ToInt32(deviceType.DevTypeCode);
            deviceNode.DeviceInfo.ModbusSlaveAddress = "254";
            deviceNode.DeviceInfo.PlantServer = _AMSNetworkTopology.PlantServer;
            // Port and ComPort both take the parent network node's Label.
            deviceNode.ComPort = deviceNode.DeviceInfo.Port = parentNode.Label;
            deviceNode.IsSupported = true;

            // The device whose AMS tag equals the topology's selected tag comes up selected in the
            // tree.
            if (device.AMSTag == _AMSNetworkTopology.SelectedTag)
            {
                deviceNode.IsSelected = true;
            }

            // Collected for the container registration at the end of OnBuildNavigation.
            _DeviceIdentifierList.Add(deviceNode.DeviceInfo);
            return deviceNode;
        }

        /// <summary>
        /// Builds a two-level fieldbus subtree: an outer node for the physical network and an inner
        /// network node named after the plant server, which receives the devices. Only FF device
        /// types from the first two manufacturer names are read, and each connected device is added
        /// once per AMS id. No manufacturer id list, type-code list or network KEY match is
        /// applied. The outer node always holds the inner one, even with no devices.
        /// </summary>
        private INode BuildFieldbusNodes(AMSPhysicalNetwork physicalNetwork)
        {
            List<AMSDevice> amsDevices;
            var node = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, physicalNetwork.Name, Constants.FFHSEIcon) as IOPeriPheralNode;

            // The name is the plant server followed by a fixed parenthesised number. The outer and
            // inner nodes share the physical network's NetworkId.
            var networkNodeName = $"{_AMSNetworkTopology.PlantServer}{" (4097)"}";
            var networkNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", physicalNetwork.NetworkId, networkNodeName, Constants.FFNIFIcon) as IOPeriPheralNode;
            (node as IOPeriPheralNode).Label2 = (networkNode as IOPeriPheralNode).Label2 = ResourceProvider.GetString("res_AMSNetwork");
            networkNode.ComPort = networkNode.Label;            
            // Same Mode value that CreateDeviceNode gives non-HART devices.
            networkNode.Mode = 9;
            SetConnectionProperties(networkNode);
            node.AddChild(networkNode);

            foreach (AMSDeviceType amsDeviceType in _AMSNetworkTopology.DeviceTypes.DeviceType)
            {
                if (amsDeviceType.Protocol.Equals(Constants.FF) && amsDeviceType != null)
                {
                    if (amsDeviceType.Manufacturer == "Valve Automation" || amsDeviceType.Manufacturer == "Biffi")
                    {
                        amsDevices = _AMSNetworkTopology.Devices.Device.Where(D => D.TypeKEYREF == amsDeviceType.KEY).ToList();

                        foreach (AMSDevice device in amsDevices)
                        {
                            if (device != null)
                            {
                                if (device.NetworkKEYREF == null || device.ConnectionState != "Connected")
                                {
                                    continue;
                                }
                                DPI.Log.Info("Manufacturer : "+ amsDeviceType.Manufacturer + " , Protocol : "+amsDeviceType.Protocol);
                                if (networkNode != null)
                                {
                                    // Duplicate guard by AMS id, as in BuildHartNodes, applied to
                                    // the inner network node.
                                    var vaNetworkDevices = networkNode.Childrens.Where(c => (c as DeviceNode).DeviceInfo != null && (c as DeviceNode).DeviceInfo.HARTUNIQUEID.Equals(device.AMSId)).FirstOrDefault();
                                    if (vaNetworkDevices == null)
                                    {
                                        networkNode.IsSupported = true;
                                        var deviceNode = AddDeviceNodes(networkNode, device, amsDeviceType, physicalNetwork);
                                        if (deviceNode != null)
                                        {
                                            if (deviceNode.IsSupported)
                                            {
                                                networkNode.AddChild(deviceNode);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Builds the offline tag branch from the Tag table. Rows with ProtocolType 1 or 2 become
        /// nodes through CreateDataBaseNode with the computer node, so mode and plant server come
        /// from a live node with the same display string when one exists. Each stored node then
        /// takes a matching live node's identity, keeps its own tag and is announced. The branch is
        /// attached to the computer node last.
        /// </summary>
        private void BuildAMSDatabaseNavigation(ComputerNode computerNode)
        {
            DataBaseNode databaseNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DataBaseNode), "2", "AMSOfflineTags", ResourceProvider.GetString("res_AMSOfflineTags"), Constants.DatabaseIcon) as DataBaseNode;
            if (databaseNode != null)
            {
                foreach (DataRow row in Database.GetDataTable("Tag").Rows)
                {
                    if (row[DatabaseColumn.ProtocolType] != DBNull.Value)
                    {
                        // Rows of other protocol types are left out of this branch, though
                        // RebuildDataBaseTree takes them later.
                        if (row[DatabaseColumn.ProtocolType].ToString() == "1" || row[DatabaseColumn.ProtocolType].ToString() == "2")     //#AMS_DB_NODES
                        {
                            var deviceNode = CreateDataBaseNode(row, computerNode);
                            if (deviceNode != null)
                            {
                                databaseNode.AddChild(deviceNode);
                            }

                            DeviceNode liveNode = GetLiveNode(deviceNode) as DeviceNode;
                            if (liveNode != null)
                            {
                                string tag = deviceNode.DeviceInfo.DeviceTag;
                                deviceNode.DeviceInfo = liveNode.DeviceInfo;
                                deviceNode.DeviceInfo.DeviceTag = tag;                                
                            }

                            _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
                        }
                    }
                }
                computerNode.AddChild(databaseNode);
            }
        }

        /// <summary>
        /// Runs after the worker finishes, on the synchronization context of the thread that
        /// started it, as BackgroundWorker provides. Closes the progress window, unhooks both
        /// handlers so the worker can be dropped, and refreshes the view so the new branches show.
        /// </summary>
        void OnBuildNavigationCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_ProgressWindow != null)
            {
                _ProgressWindow.CloseWindow();
                _ProgressWindow.Dispose();
                _ProgressWindow = null;
            }

            if (_WorkerThread != null)
            {
                _WorkerThread.DoWork -= OnBuildNavigation;
                _WorkerThread.RunWorkerCompleted -= OnBuildNavigationCompleted;
                _WorkerThread.Dispose();
                _WorkerThread = null;
            }

            RefreshView();
        }

        /// <summary>
        /// Stamps the current user on the selected node, only once an AMS topology has arrived.
        /// </summary>
        public override void UpdateUserName()
        {
            if (_AMSNetworkTopology != null)
            {
                SelectedNode.UserName = UserGroupModel.UserInfo.UserName;
            }
        }

        /// <summary>
        /// Publishes the text as both Value and ObjectValue of an info message, if the status event
        /// was obtained in the constructor.
        /// </summary>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo { Type = EventType.InfoMessage, Value = tooltip, ObjectValue = tooltip });
            }
        }
                
        /// <summary>
        /// Removes one child and redraws right away; for removing offline tags, RemoveDBNode leaves
        /// the redraw to its callers instead.
        /// </summary>
        private void RemoveDeviceNode(INode parentNode, DeviceNode removeNode)
        {
            parentNode.RemoveChild(removeNode);
            RefreshView();
        }

        /// <summary>
        /// Context menus open only for device, peripheral and database nodes. The path argument is
        /// ignored and GetConfigurationPath(node) is passed instead.
        /// </summary>
        public override void OnMouseRightButtonDown(INode node, string path)
        {
            if (node is DeviceNode || node is IOPeriPheralNode || node is DataBaseNode)
            {
                base.OnMouseRightButtonDown(node, GetConfigurationPath(node));
            }
        }

        /// <summary>
        /// Builds connection properties and a DeviceIdentity for one AMS device, then connects
        /// through a data source to fill in revision, address and tag. The HART and FF paths differ
        /// in connection type, unique id suffix and data source type. Any exception is logged and
        /// the identity built so far is returned: null if the failure came before
        /// CreateDeviceIdentity finished, partly filled otherwise.
        /// </summary>
        private DeviceIdentity InitializeDataSource(AMSDevice device, AMSDeviceType deviceType, AMSPhysicalNetwork physicalNetwork)
        {
            DeviceIdentity deviceIdentity=null;
            try
            {
                var connectionProperties = new NamedProperties();



                if (deviceType.Protocol.ToLower()==Constants.HART.ToLower())
                {
                    // HART devices use connection type dpi.SnapOn.Hart and a unique id path
                    // /DeviceID/ + AMS id + /Param/.
                    connectionProperties[DeviceConstants.CONNECTIONTYPE] = "dpi.SnapOn.Hart";
                    string hartUniqueID = string.Format("{0}{1}{2}", "/DeviceID/", device.AMSId, "/Param/");
                    deviceIdentity=CreateDeviceIdentity(device, deviceType, physicalNetwork, deviceIdentity, connectionProperties, hartUniqueID);
                    if (_Datasource == null || (_Datasource != null))
                    {
                        // The condition holds whether or not a data source exists, so each HART
                        // device gets a new VAAMSHartDataSource, configured from its channel
                        // definition, initialized with the shared channel master and registered.
                        _Datasource = new VAAMSHartDataSource(connectionProperties);
                        ChannelDefinition channelDefinition = DeviceRegistry.Configuration.GetChannelDefinition(connectionProperties[DeviceConstants.CONNECTIONTYPE]);
                        if (channelDefinition == null)
                        {
                            DPI.Log.Debug(string.Format("Failed to Initialize the ChannelDefinition for the type {0}", connectionProperties[DeviceConstants.CONNECTIONTYPE]));
                        }
                        _Datasource.ConfigurationPath = channelDefinition.DeviceFinderDataSourceConfigurationPath;
                        (_Datasource as IAMSDataSource).Initialize(_AMSChannelMaster);
                        UnityContainer.RegisterInstance(_Datasource);
                    }
                    _Datasource.ConnectionProperties = connectionProperties;

                    // Without a channel or server, the identity is returned holding only what
                    // CreateDeviceIdentity filled in, and the reads below are skipped.
                    if (_Datasource.Channel == null || (_Datasource.Channel as IAMSChannel).Server == null)
                    {
                        DPI.Log.Error("Channel is null, Exit DCMlinkApplication.InitializeDataSource");
                        return deviceIdentity;
                    }

                    (_Datasource.Channel as IAMSChannel).Server.ConnectionProperties = connectionProperties;
                    (_Datasource.Channel as IAMSChannel).Server.Connect(connectionProperties[DeviceConstants.PLANTSERVER]);
                    if (deviceType.Protocol.ToLower() == Constants.HART.ToLower())
                    {
                        (_Datasource as VAAMSHartDataSource).AddRawHartCommand();
                    }
                    // Software version, polling address and tag are filled in between Connect and
                    // Disconnect on the plant server named in the connection properties.
                    ReadSoftwareVersionID(_Datasource, deviceIdentity, device);
                    ReadPollingAddress(_Datasource, deviceIdentity);
                    ReadDeviceTag(_Datasource, deviceIdentity, device);
                    (_Datasource.Channel as IAMSChannel).Server.Disconnect();
                }
                else if (deviceType.Protocol.ToLower() == Constants.FF.ToLower())
                {
                    // FF devices use connection type dpi.SnapOn.Fieldbus and a unique id path
                    // ending in /BLOCK/ instead of /Param/.
                    connectionProperties[DeviceConstants.CONNECTIONTYPE] = "dpi.SnapOn.Fieldbus";
                    string ffUniqueID = string.Format("{0}{1}{2}", "/DeviceID/", device.AMSId, "/BLOCK/");
                    deviceIdentity = CreateDeviceIdentity(device, deviceType, physicalNetwork, deviceIdentity, connectionProperties, ffUniqueID);
                    // FF devices reuse the current data source unless none exists or it is a
                    // VAAMSHartDataSource; in those cases a VAAMSFFDataSource is created,
                    // configured and registered.
                    if (_Datasource == null || (_Datasource != null && _Datasource is VAAMSHartDataSource))
                    {
                        _Datasource = new VAAMSFFDataSource(connectionProperties);
                        if (_Datasource == null)
                        {
                            DPI.Log.Debug("DataSource is null, Exit DCMlinkApplication.InitializeDataSource");
                        }
                        ChannelDefinition channelDefinition = DeviceRegistry.Configuration.GetChannelDefinition(connectionProperties[DeviceConstants.CONNECTIONTYPE]);
                        if (channelDefinition == null)
                        {
                            DPI.Log.Debug(string.Format("Failed to Initialize the ChannelDefinition for the type {0}", connectionProperties[DeviceConstants.CONNECTIONTYPE]));
                        }
                        _Datasource.ConfigurationPath = channelDefinition.DeviceFinderDataSourceConfigurationPath;
                        (_Datasource as IAMSDataSource).Initialize(_AMSChannelMaster);
                        UnityContainer.RegisterInstance(_Datasource);
                    }

                    _Datasource.ConnectionProperties = connectionProperties;

                    if (_Datasource.Channel == null || (_Datasource.Channel as IAMSChannel).Server == null)
                    {
                        DPI.Log.Error("Channel is null, Exit DCMlinkApplication.InitializeDataSource");
                        return deviceIdentity;
                    }

                    (_Datasource.Channel as IAMSChannel).Server.ConnectionProperties = connectionProperties;
                    (_Datasource.Channel as IAMSChannel).Server.Connect(connectionProperties[DeviceConstants.PLANTSERVER]);

        
                    ReadSoftwareVersionID(_Datasource, deviceIdentity, device);

                    // FF devices get no polling read; their address is fixed at 0.
                    deviceIdentity.Address = 0;
                    ReadDeviceTag(_Datasource, deviceIdentity, device);
                    (_Datasource.Channel as IAMSChannel).Server.Disconnect();

                }
            }
            catch (Exception ex)
            {
                // Catches failures from CreateDeviceIdentity too, such as a short or non-hex AMS
                // id, so one bad device does not end the whole build.
                DPI.Log.ErrorException("Exception captured in DCMlinkApplication.InitializeDataSource ", ex);
            }
            return deviceIdentity;
        }

        /// <summary>
        /// Fills connectionProperties from the AMS id and builds the identity from them. The
        /// deviceTag argument is the unique id path and is stored under HART_UNIQUE_ID. The
        /// passed-in deviceIdentity is replaced, not read. Substring and hex parsing in the three
        /// helpers throw for ids that are too short or not hex.
        /// </summary>
        private DeviceIdentity CreateDeviceIdentity(AMSDevice device, AMSDeviceType deviceType, AMSPhysicalNetwork physicalNetwork, DeviceIdentity deviceIdentity, NamedProperties connectionProperties, string deviceTag)
        {
            connectionProperties[DeviceConstants.HART_UNIQUE_ID] = deviceTag;
            connectionProperties[DeviceConstants.PLANTSERVER] = physicalNetwork.AMSServer;
            connectionProperties[DeviceConstants.HARTDEVICEID] = GetDeviceID(device.AMSId, deviceType.Protocol);
            connectionProperties[DeviceConstants.MANUFACTUREID] = GetManufactureCode(device.AMSId, deviceType.Protocol);
            connectionProperties[DeviceConstants.DEVICETYPECODE] = GetDeviceTypeCode(device.AMSId, deviceType.Protocol);
            deviceIdentity = new DeviceIdentity(connectionProperties);
            return deviceIdentity;
        }

        /// <summary>
        /// Sets DeviceCode and SoftwareRevision from the type code and manufacturer; the data
        /// source passed in is not read. Type 46974, or manufacturer 4344134 with type 1, gives
        /// 0x9000 = 36864. Type 46975 gives 0x9002 = 36866, and 114 gives 0x800A = 32778. Type
        /// 60868 with manufacturer 5652804 gives 0x8003 = 32771. Anything else gives 0x2710 =
        /// 10000.
        /// </summary>
        private void ReadSoftwareVersionID(IDataSource datasource, DeviceIdentity deviceIdentity, AMSDevice device)
        {
            _IsReadDeviceInfo = true;
            int value;

            if (deviceIdentity.DeviceTypeCode.Equals(int.Parse("46974")) || (deviceIdentity.ManufacturerID == 4344134 && deviceIdentity.DeviceTypeCode == 1))
            {
                deviceIdentity.SoftwareRevision = deviceIdentity.DeviceCode = value = 0x9000;
            }
            else if (deviceIdentity.DeviceTypeCode.Equals(int.Parse("46975")))
            {
                deviceIdentity.SoftwareRevision = deviceIdentity.DeviceCode = value = 0x9002;
            }
            else if (deviceIdentity.DeviceTypeCode.Equals(int.Parse("114")))
            {
                deviceIdentity.SoftwareRevision = deviceIdentity.DeviceCode = value = 0x800A;
            }
            else if (deviceIdentity.DeviceTypeCode.Equals(int.Parse("60868")) && deviceIdentity.ManufacturerID == Convert.ToInt32("5652804"))
            {
                deviceIdentity.SoftwareRevision = deviceIdentity.DeviceCode = value = 0x8003;
            }
            else
            {
                deviceIdentity.SoftwareRevision = deviceIdentity.DeviceCode = value = 0x2710;
            }


            // A registry hit supplies the model name and marks the identity supported. A miss uses
            // the AMS tag as the model and marks it unsupported, and AddDeviceNodes' callers still
            // attach the node because CreateDeviceNode sets IsSupported itself.
            DeviceInformationDefinition deviceDefinition = GetDeviceInformation(deviceIdentity);
            if (deviceDefinition != null)
            {
                deviceIdentity.DeviceModel = deviceDefinition.Name;
                deviceIdentity.IsSupported = true;
            }
            else
            {
                deviceIdentity.DeviceModel = device.AMSTag;
                deviceIdentity.IsSupported = false;
            }
        }

        private void ReadDeviceTag(IDataSource datasource, DeviceIdentity deviceIdentity, AMSDevice device)
        {
            // The tag comes straight from the AMS tag; the data source is not queried.
            deviceIdentity.DeviceTag = device.AMSTag;
        }

        private void ReadPollingAddress(IDataSource datasource, DeviceIdentity deviceIdentity)
        {
            // Address and polling address are both fixed at 0 without querying the data source.
            deviceIdentity.Address = deviceIdentity.PollingAddress = 0;
        }

        /// <summary>
        /// Looks the device code up in the registry as a decimal string. On a miss, codes 200–299
        /// fall back to 200, 400–499 to 400, 500–599 to 500 and 600–699 to 600, and DeviceCode is
        /// rewritten even if that lookup also misses. For example, 250 (0xFA) becomes 200. 0x9002
        /// looks up 36864 but keeps its code. 0x9001 and 0x9003 look up 36865. Codes in no range,
        /// such as 0x800A, return null.
        /// </summary>
        private DeviceInformationDefinition GetDeviceInformation(DeviceIdentity deviceIdentity)
        {            
            DeviceInformationDefinition deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format(deviceIdentity.DeviceCode.ToString()));
            if (deviceinformationdefinition == null)
            {
                if (deviceIdentity.DeviceCode >= 0xC8 && deviceIdentity.DeviceCode <= 0x12B)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("200"));
                    deviceIdentity.DeviceCode = 200;
                }
                else if (deviceIdentity.DeviceCode >= 0x12C && deviceIdentity.DeviceCode <= 0x18F)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("300"));
                    // Within 300–399, codes of 361 and above become 361, while 354 and 352 keep
                    // their values. The rest collapse to 300: 370 gives 361 and 355 gives 300.
                    if (deviceIdentity.DeviceCode >= 0x169)
                        deviceIdentity.DeviceCode = 361;
                    else if (deviceIdentity.DeviceCode == 0x162)
                        deviceIdentity.DeviceCode = 354;
                    else if (deviceIdentity.DeviceCode == 0x160)
                        deviceIdentity.DeviceCode = 352;
                    else
                        deviceIdentity.DeviceCode = 300;
                }
                else if (deviceIdentity.DeviceCode >= 0x190 && deviceIdentity.DeviceCode <= 0x1F3)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("400"));
                    deviceIdentity.DeviceCode = 400;
                }

                else if (deviceIdentity.DeviceCode >= 0x1F4 && deviceIdentity.DeviceCode <= 0x257)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("500"));
                    deviceIdentity.DeviceCode = 500;
                }
                else if (deviceIdentity.DeviceCode >= 0x258 && deviceIdentity.DeviceCode <= 0x2BB)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("600"));
                    deviceIdentity.DeviceCode = 600;
                }
                else if (deviceIdentity.DeviceCode == 0x2710)
                {
                    // The default code 10000 is looked up once more under the same text and keeps
                    // its value.
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("10000"));
                    deviceIdentity.DeviceCode = 10000;
                }
                else if (deviceIdentity.DeviceCode == 0x9000 || deviceIdentity.DeviceCode == 0x9002)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("36864"));
                }
                else if (deviceIdentity.DeviceCode == 0x9001 || deviceIdentity.DeviceCode == 0x9003)
                {
                    deviceinformationdefinition = DeviceRegistry.Configuration.GetDeviceInformation(string.Format("36865"));
                }
            }
            return deviceinformationdefinition;
        }

        /// <summary>
        /// Joins model and address with an underscore: model M and address 3 give M_3.
        /// </summary>
        private string GetDeviceTag(DeviceIdentity deviceIdentity)
        {
            return string.Format("{0}{1}{2}", deviceIdentity.DeviceModel, "_", deviceIdentity.Address);
        }

        /// <summary>
        /// HART ids yield four hex characters at index 8 and FF ids four at index 6; characters
        /// 001F, for example, give 31. Any other protocol gives -1. A short id throws
        /// ArgumentOutOfRangeException, and non-hex text throws FormatException.
        /// </summary>
        private string GetDeviceTypeCode(string amsId, string protocol)
        {
            int code = -1;
            string subString = string.Empty;
            if (protocol.ToLower()==Constants.HART.ToLower())
            {
                subString = amsId.Substring(8, 4);
            }
            if (protocol.ToLower()==Constants.FF.ToLower())
            {
                subString = amsId.Substring(6, 4);
            }
            
            if (!string.IsNullOrEmpty(subString))
            {
                code = Convert.ToInt32(subString, 16);
            }

            return code.ToString();
        }

        /// <summary>
        /// HART ids yield four hex characters at index 4, and FF ids six at index 0; for example,
        /// 00012C gives 300. Other protocols return -1.
        /// </summary>
        private string GetManufactureCode(string amsId, string protocol)
        {
            int code = -1;
            string subString = string.Empty;
            if (protocol.ToLower()==Constants.HART.ToLower())
            {
                subString = amsId.Substring(4, 4);
            }
            if (protocol.ToLower()==Constants.FF.ToLower())
            {
                subString = amsId.Substring(0, 6);
            }
            
            if (!string.IsNullOrEmpty(subString))
            {
                code = Convert.ToInt32(subString, 16);
            }

            return code.ToString();
        }

        /// <summary>
        /// HART ids yield eight hex characters at index 16, parsed as Int64 so FFFFFFFF
        /// (4294967295) fits. FF ids use their last two characters, so 1A gives 26. The result is a
        /// decimal string, or -1 for other protocols.
        /// </summary>
        private string GetDeviceID(string amsId, string protocol)
        {
            long deviceId = -1;

            string subString = string.Empty;
            if (protocol.ToLower()==Constants.HART.ToLower())
            {
                subString = amsId.Substring(16, 8);
            }
            if (protocol.ToLower()==Constants.FF.ToLower())
            {
                subString = amsId.Substring(amsId.Length - 2);
            }
            
            if (!string.IsNullOrEmpty(subString))
            {
                deviceId = Convert.ToInt64(subString, 16);
            }

            return deviceId.ToString();
       }

        /// <summary>
        /// Adds deviceNode to the offline branch of every root that has one, unless an offline node
        /// with the same Guid is already there. An offline node that is not a copied tag first
        /// takes its live twin's identity while keeping its own tag. The view is refreshed even
        /// when nothing was added.
        /// </summary>
        private void UpdateNavigationTree(DeviceNode deviceNode, bool isCopyTag = false)
        {
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    var database = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    if (database != null && !CheckNodeExist(deviceNode, database.Childrens))
                    {
                        if (deviceNode.DeviceTag == DeviceTag.SNAPONOFFLINE && !isCopyTag)
                        {
                            var liveNode = GetLiveNode(deviceNode);
                            if (liveNode != null)
                            {
                                string tag = deviceNode.DeviceInfo.DeviceTag;
                                deviceNode.DeviceInfo = (liveNode as DeviceNode).DeviceInfo;
                                deviceNode.DeviceInfo.DeviceTag = tag;
                            }
                        }
                        database.AddChild(deviceNode);
                    }
                }
            });
            RefreshView();
        }

        /// <summary>
        /// True only when a node with the same Guid is also SNAPONOFFLINE. A live node sharing the
        /// Guid, an empty list or a null list all give false. The scan continues after a hit but
        /// never sets the result back to false.
        /// </summary>
        private bool CheckNodeExist(DeviceNode deviceNode, List<INode> nodeList)
        {
            bool isExist = false;

            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (INode node in nodeList)
                {
                    if (node.Guid == deviceNode.Guid)
                    { 
                        if (node.DeviceTag == DeviceTag.SNAPONOFFLINE)
                        {
                            isExist = true;
                        }
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// Copies model, revision, code, display string and parameter set version from the matching
        /// stored node onto the live node. The stored node then takes the live identity and a
        /// protocol icon, so both nodes end up describing the device the same way.
        /// </summary>
        protected override void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            foreach (INode node in Root)
            {
                var databaseNode = node.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                if (databaseNode != null)
                {
                    foreach (DeviceNode dbNode in databaseNode.Childrens)
                    {
                        // A match needs a HART_UNIQUE_ID entry on the stored node, plus the same
                        // display string and HARTUNIQUEID as the live node.
                        if(dbNode.DeviceInfo.ContainsKey(AppConstants.HART_UNIQUE_ID) && dbNode.DisplayString== deviceNode.DisplayString && (dbNode.DeviceInfo as DeviceIdentity).HARTUNIQUEID == (deviceNode.DeviceInfo as DeviceIdentity).HARTUNIQUEID)
                        {
                            deviceNode.DeviceInfo.DeviceModel = dbNode.DeviceInfo.DeviceModel.ToString();
                            deviceNode.DeviceInfo.SoftwareRevision = dbNode.DeviceInfo.SoftwareRevision;
                            deviceNode.DeviceInfo.DeviceCode = dbNode.DeviceInfo.DeviceCode;
                            deviceNode.DisplayString = dbNode.DisplayString;
                            deviceNode.DeviceInfo.ParameterSetVersion = dbNode.DeviceInfo.ParameterSetVersion;

                            dbNode.DeviceInfo = (deviceNode.DeviceInfo as DeviceIdentity);
                            // The icon follows the protocol implied by the live connection type.
                            string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));
                            dbNode.Icon2 = GetIcon(iconName);
                            // Stops scanning this database branch only; other roots are still
                            // searched.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the live branches for a device with the same ProtocolTag, address, model and
        /// ActuatorType. It descends group, network, then devices, with one more network level for
        /// fieldbus. Returns null when Root is null or nothing matches. Database branches are
        /// skipped, so a stored node never matches itself.
        /// </summary>
        private DeviceNode GetLiveDeviceNode(DeviceNode deviceNode)
        {
            DeviceNode node = null;

            if (Root == null)
            {
                return node;
            }

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (INode P in C.Childrens)
                    {
                        if (!(P is DataBaseNode))
                        {

                            foreach (INode D in P.Childrens)
                            {
                                if (D is IOPeriPheralNode)
                                {
                                    IOPeriPheralNode ffNode =D as IOPeriPheralNode;
                                    if (ffNode != null)
                                    {
                                        foreach (INode peripheralNode in ffNode.Childrens)
                                        {
                                            if (peripheralNode is IOPeriPheralNode)
                                            {
                                                IOPeriPheralNode ffPeriPheralNode = peripheralNode as IOPeriPheralNode;
                                                if (ffPeriPheralNode != null)
                                                {
                                                    foreach (DeviceNode innerDeviceNode in ffPeriPheralNode.Childrens)
                                                    {
                                                        // ProtocolTag must be non-empty and equal before the
                                                        // identity fields are compared.
                                                        if (!string.IsNullOrEmpty(innerDeviceNode.ProtocolTag) && innerDeviceNode.ProtocolTag.Equals(deviceNode.ProtocolTag))
                                                        {
                                                            if (innerDeviceNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) && innerDeviceNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && innerDeviceNode.DeviceInfo.ActuatorType.Equals(deviceNode.DeviceInfo.ActuatorType))
                                                            {
                                                                node = innerDeviceNode;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                foreach (DeviceNode innerDeviceNode in ffNode.Childrens)
                                                {
                                                    if (!string.IsNullOrEmpty(innerDeviceNode.ProtocolTag) && innerDeviceNode.ProtocolTag.Equals(deviceNode.ProtocolTag))
                                                    {
                                                        if (innerDeviceNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) && innerDeviceNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && innerDeviceNode.DeviceInfo.ActuatorType.Equals(deviceNode.DeviceInfo.ActuatorType))
                                                        {
                                                            node = innerDeviceNode;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        foreach (DeviceNode innerDeviceNode in D.Childrens)
                                        {
                                            if (!string.IsNullOrEmpty(innerDeviceNode.ProtocolTag) && innerDeviceNode.ProtocolTag.Equals(deviceNode.ProtocolTag))
                                            {
                                                if (innerDeviceNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address) && innerDeviceNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && innerDeviceNode.DeviceInfo.ActuatorType.Equals(deviceNode.DeviceInfo.ActuatorType))
                                                {
                                                    node = innerDeviceNode;
                                                    break;
                                                }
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
                    }
                }
            });
            return node;
        }
        
               
        /// <summary>
        /// Handles menu commands by view name, only when the name is non-empty and the view model
        /// is active. If a device is open, it is told which view was launched, then told its own
        /// WidgetSetName again once the command finishes. Most cases construct a view and dispose
        /// of it at once, with nothing else called on it between.
        /// </summary>
        public override void LaunchEvent(string viewName)
        {           
            if (!string.IsNullOrEmpty(viewName) && IsActive)
            {
                DPI.Log.Info(string.Format("{0} is launched.", viewName));
                if (_Device != null)
                {
                    _Device.UpdateWidgetInfo(viewName);
                }
                switch (viewName)
                {
                    case "Preferences":
                        var preferenceView = new PreferenceView(UnityContainer, EventAggregator, ResourceProvider);
                        preferenceView.Dispose();
                        break;
                    case "EventLogViewerWindow":
                        var eventLogView = new EventLogView(UnityContainer, EventAggregator, _Device, viewName);
                        eventLogView.Dispose();
                        break;

                    case Constants.WriteProtect:
                        
                        var writeProtectView = new WriteProtectView(UnityContainer, EventAggregator, _Device);
                        writeProtectView.Dispose();
                        break;
                    case Constants.ProtocolMode:
                        var protocolModeView = new ProtocolModeView(UnityContainer, EventAggregator, _Device, null);
                        protocolModeView.Dispose();
                        break;
                    case Constants.OpenOrModifyTag:
                        var tagMgmtView = new TagManagementView(UnityContainer, EventAggregator, ResourceProvider);
                        tagMgmtView.Dispose();
                        break;
                    case Constants.ImportTagData:
                        // The import flags start true and are set by ImportTagData. A non-database
                        // file shows no message and a corrupt file shows a warning. Otherwise the
                        // message reports success or failure by whether anything was imported.
                        bool isSomethingImported = true;
                        bool isDBFile = true;
                        bool isNonCorrupt = true;
                        var importTagData = new ImportTagDataViewModel(UnityContainer, EventAggregator, ResourceProvider);
                        isSomethingImported = importTagData.ImportTagData(ref isDBFile, ref isNonCorrupt);
                        if (isDBFile)
                        {
                            if (isNonCorrupt)
                            {
                                if (isSomethingImported)
                                {
                                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_SelectedTagDataImportedSuccessfully", "res_ApplicationTitle", MessageIcon.InformationIcon);
                                }
                                else
                                {
                                    VAMessageBox.Show_OkHelp(AppLocalizationConverter.AppResourceProvider, "res_SelectedTagDataImportUnsuccessful", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                }
                            }
                            else
                            {
                                VAMessageBox.Show_OkHelp(AppLocalizationConverter.AppResourceProvider, "res_SelectedValidTagDataFile", "res_ApplicationTitle", MessageIcon.WarningIcon);
                            }
                        }
                      importTagData.Dispose();
                        break;

                    case Constants.ExportTagData:
                        var exportTagData = new ExportTagDataView(UnityContainer, EventAggregator, ResourceProvider);
                        exportTagData.Dispose();
                        break;

                    case Constants.Scheduler:
                        var taskScheduler = new TaskSchedulerView(UnityContainer, EventAggregator, ResourceProvider);
                        taskScheduler.Dispose();
                        break;

                    case Constants.BatchRunner:
                        var batchRunner = new BatchRunnerView(UnityContainer, EventAggregator, ResourceProvider, _Device, false);
                        batchRunner.Dispose();
                        break;

                    case Constants.Exit:                        
                        // The application shuts down only when the user answers Yes.
                        if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_CloseTheApplication", "res_ApplicationTitle", MessageIcon.QuestionIcon) == MessageBoxResult.Yes)
                        {
                            System.Windows.Application.Current.Shutdown();
                        }                        
                        break;
                    case Constants.ReportError:
                        var errorReporting = new ErrorReporting(ResourceProvider, "", "");
                        errorReporting.ShowDialog();
                        errorReporting.Dispose();
                        break;
                    case Constants.AboutDCMlink:
                        var aboutDCMlink = new AboutWindow(ResourceProvider);
                        aboutDCMlink.ShowDialog();
                        aboutDCMlink.Dispose();
                        break;
                    case Constants.LegalInfo:
                        {
                            // Logs the thread id and the class and method name around the modal
                            // LegalInfo dialog.
                            DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "LegalInfo window is launched.");
                            LegalInfo legalInfo = new LegalInfo(ResourceProvider);
                            legalInfo.ShowDialog();
                            DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "LegalInfo window is closed.");
                        }
                        break;
                    case Constants.CompactDatabase:
                        // Compacting runs on its own thread and writes the audit result there,
                        // including failure when no database is set. The progress window is
                        // created on the calling thread.
                        Thread CompactThread = new Thread(() =>
                        {
                            if (Database != null && Database.Compact())
                            {
                                DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Compact is successful", EventCategories.System);
                            }
                            else
                            {
                                DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Compact is not successful", EventCategories.System);
                            }

                        });

                        CompactThread.Start();                        
                        VAProgressBarWindow window = new VAProgressBarWindow(UnityContainer, ResourceProvider.GetString("res_CompactDatabase"));
                        break;
                    case Constants.RepairDatabase:
                        // Same pattern as compacting: the repair and its audit entry run on a
                        // separate thread while a progress window is created here.
                        Thread RepairThread = new Thread(() =>
                        {
                            if (Database != null && Database.Repair())
                            {
                                DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Repair is successful", EventCategories.System);
                            }
                            else
                            {
                                DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Repair is not successful", EventCategories.System);
                            }

                        });

                        RepairThread.Start();
                        VAProgressBarWindow repairDB = new VAProgressBarWindow(UnityContainer, ResourceProvider.GetString("res_RepairDatabase"));
                        break;

                    case Constants.SwitchtoDatabase:
                        // Offers the switch in the other direction: server connections get the SQL
                        // CE switch, anything else the SQL Server switch.
                        if (Database.DatabaseConnectionType.Equals(PRINENOR.Database.DatabaseConnectionType.Server))
                        {
                            var switchToSQLCE = new SwitchToSQLCE(UnityContainer, EventAggregator, ResourceProvider);
                            switchToSQLCE.Dispose();
                        }
                        else
                        {
                            var switchToSQLServer = new SwitchToSQLServer(UnityContainer, EventAggregator, ResourceProvider);
                            switchToSQLServer.Dispose();
                        }
                        break;
                    case Constants.DCMlinkOnWeb:                        
                        // Opens a fixed web address with the system's default handler.
                        System.Diagnostics.Process.Start("https://www.vendor.example/catalog/software");
                        break;
                    case Constants.UpdateOnline:
                        // The update check runs under the selected node's user name.
                        CheckDCMlinkUpdate checkDCMlinkUpdate = new CheckDCMlinkUpdate(UnityContainer, true, SelectedNode.UserName, false, false, "");
                        checkDCMlinkUpdate.CheckForUpdate();
                        break;
                    case Constants.UpdateOffline:
                        UpdaterView updater = new UpdaterView(UnityContainer);
                        updater.PerformOfflineDownload();
                        break;
                    // Three restart commands share one view, which receives the command name to
                    // tell them apart.
                    case Constants.RestartDefaults:
                    case Constants.RestartResource:
                    case Constants.RestartProcessor:
                        var restartOperationView = new RestartOperationsView(UnityContainer, EventAggregator, _Device, viewName);
                        restartOperationView.Dispose();
                        break;
                    case Constants.ActivateFaultState:
                        var faultStateView = new FaultStateView(UnityContainer, EventAggregator, _Device);
                        faultStateView.Dispose();
                        break;
                    case Constants.CustomReport:
                        var customReportView = new PRINENOR.Controls.Reports.CustomReportView(UnityContainer, EventAggregator, ResourceProvider);
                        customReportView.Dispose();
                        break;
                    // Needs an open device with a selected dataset, and stops quietly when no
                    // print configuration is returned. A single entry for the current dataset is
                    // printed under the device tag.
                    case Constants.CurrentDataSet:
                        {
                            if (_Device == null || string.IsNullOrEmpty(_Device.GetSelectedDataSetId()))
                            {
                                VAMessageBox.Show(ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                break;
                            }
                            var printConfigData = GetPrintConfigData(_Device.Identity.DeviceTag);
                            if (printConfigData == null)
                            {
                                break;
                            }

                            // The title resource is chosen from the widget set name:
                            // TorqueCurveWidget, for example, selects res_TorqueCurve, and any
                            // unlisted name gives an empty key.
                            var widgetTitle = "StatusMonitorWidget" == _Device.WidgetSetName ? "res_StatusMonitor" : "DetailedSetUpWidget" == _Device.WidgetSetName ? "res_DetailedSetup" : "TorqueProfileWidget" == _Device.WidgetSetName ? "res_TorqueProfile" : "MaxTorqueProfileWidget" == _Device.WidgetSetName ? "res_MaxTorqueProfile" : "PSTFSTTorqueProfileWidget" == _Device.WidgetSetName ? "res_PSTFSTTorqueProfile" : "TorqueCurveWidget" == _Device.WidgetSetName ? "res_TorqueCurve" : "PSTCurveWidget" == _Device.WidgetSetName ? "res_PSTCurve" : "EFSCurveWidget" == _Device.WidgetSetName ? "res_EFSCurve" : "PressureProfileWidget" == _Device.WidgetSetName ? "res_PressureProfile" : "SelfCalibrationPressureProfileWidget" == _Device.WidgetSetName ? "res_SelfCalibration" : "FactorySettingWidget" == _Device.WidgetSetName ? "res_FactorySettings" : string.Empty;
                            

                            printConfigData.IsTagHeaderRequired = true;
                            printConfigData.TagViewCollection.Add(_Device.Identity.DeviceTag, new List<ReportData>() {new ReportData(){ WidgetName= _Device.WidgetSetName, DatasetID = _Device.GetSelectedDataSetId(), Label = _Device.ResourceProvider.GetString(widgetTitle)}});
                            GenerateReport(printConfigData, ReportGenerationType.Current);
                            break;
                        }

                    case Constants.QuickReport:
                        {
                            // The quick report covers this fixed widget list and runs only when at
                            // least one collected entry has a dataset id; with none, a stop
                            // message is shown instead.
                            List<string> widgetList = new List<string>() { "StatusMonitorWidget", "DetailedSetUpWidget", "TorqueProfileWidget", "MaxTorqueProfileWidget", "PSTFSTTorqueProfileWidget", "TorqueCurveWidget", "XTERS232TorqueCurveWidget", "PSTCurveWidget", "EFSCurveWidget", "PressureProfileWidget", "SelfCalibrationPressureProfileWidget", "FactorySettingWidget" };
                            if (_Device == null)
                            {
                                VAMessageBox.Show(ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                break;
                            }
                            var reportDataCollection = GetReportDataCollection(_Device.Identity.DeviceTag, widgetList, _Device.Identity.DeviceModel);
                            if (reportDataCollection != null && reportDataCollection.Count(reportDataItem => !string.IsNullOrEmpty(reportDataItem.DatasetID)) > 0)
                            {
                                var printConfigData = GetPrintConfigData(_Device.Identity.DeviceTag);
                                if (printConfigData == null)
                                {
                                    break;
                                }

                                printConfigData.TagViewCollection.Add(_Device.Identity.DeviceTag, reportDataCollection);
                                printConfigData.IsTagHeaderRequired = true;
                                printConfigData.IsQuickReport = true;
                                GenerateReport(printConfigData, ReportGenerationType.Quick);
                            }
                            else
                            {
                                VAMessageBox.Show(_Device.ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpenTag", "res_ApplicationTitle", MessageIcon.StopIcon);
                            }
                            break;
                        }

                    case Constants.CardReportViewer:
                        var partSerialNumberConfig = new CardReportViewer(UnityContainer, EventAggregator, _Device);
                        partSerialNumberConfig.Dispose();
                        break;

                    case Constants.SetUserLevel:
                        var setUserLevel = new SetUserLevel(UnityContainer, EventAggregator, _Device);
                        setUserLevel.Dispose();
                        break;
                }
                
                if (_Device != null)
                {
                    // Restores the device's own widget set after the menu command, reversing the
                    // update made before the switch.
                    _Device.UpdateWidgetInfo(_Device.WidgetSetName);
                }
                DPI.Log.Info(string.Format("{0} is Closed.", viewName));               
            }
        }

        /// <summary>
        /// Removes the first offline node with this Guid straight from the child list, then
        /// returns. No refresh happens here; callers refresh after their own follow-up steps.
        /// </summary>
        private void RemoveDBNode(Guid nodeID)
        {
            foreach (INode root in Root)
            {
                var node = root.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                if (node != null)
                {
                    var deviceNode = node.Childrens.Where(D => D.Guid.Equals(nodeID)).FirstOrDefault();
                    if (deviceNode != null)
                    {
                        node.Childrens.Remove(deviceNode);
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Finds nodes with the given node's Guid at every depth and passes each one to
        /// UpdateDeviceNode with isModified. Matches below a network node are also announced with
        /// UpdateTagInfo, while matches that are direct children of a group (the offline branch)
        /// are not.
        /// </summary>
        private void UpdateDBNode(DeviceNode deviceNode, bool isModified)
        {
            Root.ForEach(C =>
            {
                C.Childrens.ForEach(P =>
                {
                    P.Childrens.ForEach(D =>
                    {
                        if (D is DeviceNode)
                        {
                            if (D.Guid.Equals(deviceNode.Guid))
                            {
                                UpdateDeviceNode(D as DeviceNode, deviceNode, isModified);
                            }
                        }
                        else
                        {
                            foreach (INode node in D.Childrens)
                            {
                                if (node is IOPeriPheralNode)
                                {
                                    IOPeriPheralNode ioPeripheralNode = node as IOPeriPheralNode;
                                    if (ioPeripheralNode != null)
                                    {
                                        foreach (DeviceNode innerDeviceNode in ioPeripheralNode.Childrens)
                                        {
                                            if (innerDeviceNode.Guid.Equals(deviceNode.Guid))
                                            {
                                                UpdateDeviceNode(innerDeviceNode, deviceNode, isModified);
                                                _UpdateControlEvent.Publish(new WidgetInfo() { EventName = AppCommands.UpdateTagInfo, ObjectNode = innerDeviceNode });
                                            }
                                        }
                                    }
                                }
                                else if (node is DeviceNode)
                                {
                                    if (node.Guid.Equals(deviceNode.Guid))
                                    {
                                        UpdateDeviceNode(node as DeviceNode, deviceNode, isModified);
                                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = AppCommands.UpdateTagInfo, ObjectNode = node as DeviceNode });
                                    }
                                }
                                else
                                {
                                    foreach (DeviceNode innerDeviceNode in node.Childrens)
                                    {
                                        if (innerDeviceNode.Guid.Equals(deviceNode.Guid))
                                        {
                                            UpdateDeviceNode(innerDeviceNode, deviceNode, isModified);
                                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = AppCommands.UpdateTagInfo, ObjectNode = innerDeviceNode });
                                        }
                                    }
                                }
                            }
                        }
                    });
                });
            });
            RefreshView();
        }

        /// <summary>
        /// Returns the first offline node whose display string equals tagName ignoring case, so
        /// pump1 matches PUMP1. Returns null when Root is null or nothing matches.
        /// </summary>
        public override INode GetDBNode(string tagName)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }

            foreach (INode root in Root)
            {
                if (root.Childrens != null && root.Childrens.Count > 0)
                {
                    var dbNode = root.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    if (dbNode != null)
                    {
                        var deviceNode = dbNode.Childrens.Where(DN => DN.DisplayString.Equals(tagName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if (deviceNode != null)
                        {
                            node = deviceNode;
                            break;
                        }
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Matches by node Guid, or by DeviceInfo.UID when isUid is true; non-device children never
        /// match. Unlike the name overload, this one expects Root and each root's Childrens to be
        /// non-null.
        /// </summary>
        public override INode GetDBNode(Guid guid, bool isUid = false)
        {
            foreach (INode root in Root)
            {
                var dbNode = root.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                if (dbNode != null)
                {
                    var deviceNode = dbNode.Childrens.Where(D => D is DeviceNode ? (!isUid ? D.Guid.Equals(guid) : (D as DeviceNode).DeviceInfo.UID.Equals(guid)) : false).FirstOrDefault();
                    if (deviceNode != null)
                    {
                        return deviceNode;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Only offline nodes qualify, and address, model and display string must all equal those
        /// of the given node. The first such node is returned.
        /// </summary>
        public override INode GetDBNode(DeviceNode deviceNode)
        {
            INode node = null;

            if (Root == null)
            {
                return node;
            }

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {                    
                    var dbNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    if (dbNode != null)
                    {
                        foreach (DeviceNode dbDeviceNode in dbNode.Childrens)
                        {
                            if (dbDeviceNode.DeviceTag == DeviceTag.SNAPONOFFLINE)
                            {
                                if (dbDeviceNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address)
                                    && dbDeviceNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel)
                                    && dbDeviceNode.DisplayString.Equals(deviceNode.DisplayString)
                                   )
                                {
                                    node = dbDeviceNode;
                                    break;
                                }
                            }

                            if (node != null)
                            {
                                break;
                            }
                        }
                    }
                }
            });
            return node;
        }

        /// <summary>
        /// Searches live devices at the same depths as GetLiveDeviceNode. A candidate is compared
        /// only when its display string equals the stored node's exactly; CompareNodes then
        /// decides, with isCompareOnlyTag passed on. node is reassigned on every candidate, so a
        /// non-null result means the last compared candidate matched.
        /// </summary>
        public override INode GetLiveNode(DeviceNode dbDeviceNode, bool isCompareOnlyTag = false)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (INode P in C.Childrens)
                    {
                        if (!(P is DataBaseNode))
                        {
                            
                            foreach (INode D in P.Childrens)
                            {
                                if (D is IOPeriPheralNode)
                                {
                                    IOPeriPheralNode ioPeripheralNode = D as IOPeriPheralNode;
                                    if (ioPeripheralNode != null)
                                    {
                                        foreach (INode peripheralNode in ioPeripheralNode.Childrens)
                                        {
                                            if (peripheralNode is IOPeriPheralNode)
                                            {
                                                IOPeriPheralNode ffPeripheralNode = peripheralNode as IOPeriPheralNode;
                                                if (ffPeripheralNode != null)
                                                {
                                                    foreach (DeviceNode childNode in ffPeripheralNode.Childrens)
                                                    {
                                                        node = dbDeviceNode.DisplayString != childNode.DisplayString ? null : CompareNodes(childNode, dbDeviceNode, isCompareOnlyTag );                                                       
                                                        if (node != null)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                foreach (DeviceNode childNode in ioPeripheralNode.Childrens)
                                                {
                                                    node = dbDeviceNode.DisplayString != childNode.DisplayString ? null : CompareNodes(childNode, dbDeviceNode, isCompareOnlyTag );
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
                                    }
                                    else
                                    {
                                        foreach (DeviceNode childNode in D.Childrens)
                                        {
                                            node = dbDeviceNode.DisplayString != childNode.DisplayString ? null : CompareNodes(childNode, dbDeviceNode, isCompareOnlyTag);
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
                            if (node != null)
                            {
                                break;
                            }
                        }
                    }
                }
            });
            return node;
        }

        /// <summary>
        /// Builds an offline SNAPONOFFLINE device node from one Tag table row, keyed and labelled
        /// by the Tag column. Identity fields come from the row's columns. Mode, plant server and
        /// HART unique id come from a live node when a computer node is given and one matches.
        /// </summary>
        public override DeviceNode CreateDataBaseNode(DataRow dataRow, ComputerNode computerNode = null)
        {
            DeviceNode deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "3", dataRow[DatabaseColumn.Tag].ToString(), dataRow[DatabaseColumn.Tag].ToString(), Constants.DeviceTagIcon, DeviceTag.SNAPONOFFLINE) as DeviceNode;
            deviceNode.DeviceInfo = new DeviceIdentity();
            deviceNode.DeviceInfo.ProtocolType = GetProtocolType(Convert.ToByte(dataRow[DatabaseColumn.ProtocolType].ToString()));
            deviceNode.DeviceInfo.UserName = dataRow[DatabaseColumn.Creator].ToString();
            deviceNode.DeviceInfo.SerialNumber = dataRow[DatabaseColumn.ActuatorSerialNumber].ToString().Trim();
            deviceNode.DeviceInfo.ActuatorType = GetActuatorType(dataRow);
            deviceNode.DeviceInfo.DeviceModel = GetActuatorModel(dataRow[DatabaseColumn.ActuatorModel].ToString());
            // Missing polling address, mux address or revision become -1, and a missing parameter
            // set version becomes an empty string.
            deviceNode.DeviceInfo.Address = dataRow[DatabaseColumn.ActuatorPollingAddress] != DBNull.Value ? Convert.ToInt32(dataRow[DatabaseColumn.ActuatorPollingAddress]) : -1;
            deviceNode.DeviceInfo.MuxAddress = dataRow[DatabaseColumn.MuxAddress] != DBNull.Value ? Convert.ToInt32(dataRow[DatabaseColumn.MuxAddress]) : -1;
            deviceNode.DeviceInfo.DeviceTag = dataRow[DatabaseColumn.Tag].ToString();
            deviceNode.DeviceInfo.ParameterSetVersion = dataRow[DatabaseColumn.ParameterSetVersion]!= DBNull.Value ? Convert.ToString(dataRow[DatabaseColumn.ParameterSetVersion]) : string.Empty;
            deviceNode.DeviceInfo.SoftwareRevision = dataRow[DatabaseColumn.DeviceRevision] != DBNull.Value ? Convert.ToInt32(dataRow[DatabaseColumn.DeviceRevision]) : -1;

            string iconKey = GetProtocolIcon(Convert.ToByte(dataRow[DatabaseColumn.ProtocolType].ToString()));
            // The secondary icon is looked up in application resources by the protocol's icon key.
            deviceNode.Icon2 = Application.Current.FindResource(iconKey) as ImageSource;
            deviceNode.DisplayString = dataRow[DatabaseColumn.Tag].ToString();
            deviceNode.PrimaryKey = Convert.ToInt32(dataRow["TagKey"]);
            deviceNode.DeviceTag = DeviceTag.SNAPONOFFLINE;
            // Taken from the row, but replaced below by the live node's value when one matches.
            deviceNode.DeviceInfo.HARTUNIQUEID = dataRow["HARTUniqueID"].ToString();

            // When the UseDefaultActuatorIcon column holds true, a custom icon is built from the
            // CustomIconNumber column.
            if (dataRow[DatabaseColumn.UseDefaultActuatorIcon] != DBNull.Value && (bool)dataRow[DatabaseColumn.UseDefaultActuatorIcon])
            {
                deviceNode.CustomIcon = GetIconFromByteArray(dataRow[DatabaseColumn.CustomIconNumber]);
            }

            deviceNode.DeviceInfo.DeviceCode = GetDeviceCode(deviceNode.DeviceInfo.DeviceModel);
            
            // With a computer node, mode, HART unique id and plant server come from the live node
            // whose display string equals this tag. Without a match, or without a computer node,
            // mode follows the stored protocol type.
            if (computerNode != null)
            {
                //#AMS_DB_NODES_STARTS
                var snapOnNode = GetSnapOnNode(computerNode, deviceNode.DisplayString);
                //To Get Mode and Plant Server
                if (snapOnNode != null)
                {
                    deviceNode.Mode = snapOnNode.Mode;
                    deviceNode.DeviceInfo.HARTUNIQUEID = snapOnNode.DeviceInfo.HARTUNIQUEID;
                    deviceNode.DeviceInfo.PlantServer = snapOnNode.DeviceInfo.PlantServer;
                }
                //#AMS_DB_NODES_END
                else
                {
                    deviceNode.Mode = GetProtocolMode(deviceNode.DeviceInfo.ProtocolType);
                }
            }
            else
            {
                deviceNode.Mode = GetProtocolMode(deviceNode.DeviceInfo.ProtocolType);
            }

            // The connection type follows the mode. ProtocolTag is read from the HARTTag column
            // for HART modes and the FFTag column for fieldbus modes; other modes leave it unset.
            deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);
            if (GetProtocolType(deviceNode.Mode) == Constants.HART)
            {
                deviceNode.ProtocolTag = dataRow[DatabaseColumn.HARTTag].ToString();
            }
            else if (GetProtocolType(deviceNode.Mode) == Constants.Fieldbus)
            {
                deviceNode.ProtocolTag = dataRow[DatabaseColumn.FFTag].ToString();                
            }            

            deviceNode.IsSupported = true;
            deviceNode.SubGroupName = GetSubGroup(dataRow);
            return deviceNode;
        }
        
        //#AMS_DB_NODES_STARTS
        private DeviceNode GetSnapOnNode(ComputerNode computerNode, string deviceTag)
        {
            // Searches the live branches under computerNode for a device whose display string
            // equals deviceTag exactly. It covers network nodes, their devices and nested network
            // nodes, and also two levels deeper under children that are not peripheral nodes. Each
            // break leaves only its own loop, so a later match in the walk replaces an earlier
            // one.
            DeviceNode deviceNode = null;
            

            if (computerNode.Childrens != null && computerNode.Childrens.Count > 0)
            {
                foreach (INode node in computerNode.Childrens)
                {
                    if (!(node is DataBaseNode))
                    {
                        foreach (INode D in node.Childrens)
                        {
                            if (D is IOPeriPheralNode)
                            {
                                IOPeriPheralNode ioPeripheralNode = D as IOPeriPheralNode;
                                if (ioPeripheralNode != null)
                                {
                                    foreach (INode peripheralNode in ioPeripheralNode.Childrens)
                                    {
                                        if (peripheralNode is IOPeriPheralNode)
                                        {
                                            IOPeriPheralNode ffPeripheralNode = peripheralNode as IOPeriPheralNode;
                                            if (ffPeripheralNode != null)
                                            {
                                                foreach (DeviceNode innerDeviceNode in ffPeripheralNode.Childrens)
                                                {
                                                    if (!string.IsNullOrEmpty(innerDeviceNode.DisplayString) && innerDeviceNode.DisplayString.Equals(deviceTag))
                                                    {
                                                        deviceNode = innerDeviceNode;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (DeviceNode innerDeviceNode in ioPeripheralNode.Childrens)
                                            {
                                                if (!string.IsNullOrEmpty(innerDeviceNode.DisplayString) && innerDeviceNode.DisplayString.Equals(deviceTag))
                                                {
                                                    deviceNode = innerDeviceNode;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (INode innerNode in D.Childrens)
                                {
                                    if (innerNode is IOPeriPheralNode)
                                    {
                                        IOPeriPheralNode ffNode = innerNode as IOPeriPheralNode;
                                        if (ffNode != null)
                                        {
                                            foreach (INode innerDeviceNode in ffNode.Childrens)
                                            {
                                                if (innerDeviceNode is IOPeriPheralNode)
                                                {
                                                    IOPeriPheralNode ioPeripheralNode = innerDeviceNode as IOPeriPheralNode;
                                                    if (ioPeripheralNode != null)
                                                    {
                                                        foreach (DeviceNode childDeviceNode in ioPeripheralNode.Childrens)
                                                        {
                                                            if (!string.IsNullOrEmpty(childDeviceNode.DisplayString) && childDeviceNode.DisplayString.Equals(deviceTag))
                                                            {
                                                                deviceNode = childDeviceNode;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DeviceNode childNode = innerDeviceNode as DeviceNode;
                                                    if (childNode != null && !string.IsNullOrEmpty(childNode.DisplayString) && childNode.DisplayString.Equals(deviceTag))
                                                    {
                                                        deviceNode = childNode;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DeviceNode childNode = innerNode as DeviceNode;
                                        if (childNode != null && !string.IsNullOrEmpty(childNode.DisplayString) && childNode.DisplayString.Equals(deviceTag))
                                        {
                                            deviceNode = childNode;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return deviceNode;
        }
        //#AMS_DB_NODES_END

        private bool OnClientActiveNotification(string notifyEvent)
        {
            // Answers true only for a null or empty notification; any text gives false.
            if (string.IsNullOrEmpty(notifyEvent))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same walk as the other GetLiveNode, but a device matches when its DeviceInfo.UID equals
        /// uid. Every child at device depth is cast to DeviceNode and DeviceIdentity for the test.
        /// </summary>
        public override INode GetLiveNode(Guid uid)
        {
            INode node = null;
            if (Root == null)
            {
                return node;
            }
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (INode P in C.Childrens)
                    {
                        if (!(P is DataBaseNode))
                        {
                            foreach (INode D in P.Childrens)
                            {
                                if (D is IOPeriPheralNode)
                                {
                                    IOPeriPheralNode ffDeviceNode = D as IOPeriPheralNode;
                                    if (ffDeviceNode != null)
                                    {
                                        foreach (INode deviceNode in ffDeviceNode.Childrens)
                                        {
                                            if (deviceNode is IOPeriPheralNode)
                                            {
                                                IOPeriPheralNode ioPeripheralDevice = deviceNode as IOPeriPheralNode;
                                                if (ioPeripheralDevice == null)
                                                {
                                                    continue;
                                                }
                                                node = ioPeripheralDevice.Childrens.Where(innerDeviceNode => ((innerDeviceNode as DeviceNode).DeviceInfo as DeviceIdentity).UID.Equals(uid)).FirstOrDefault();

                                                if (node != null)
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                node = ffDeviceNode.Childrens.Where(innerDeviceNode => ((innerDeviceNode as DeviceNode).DeviceInfo as DeviceIdentity).UID.Equals(uid)).FirstOrDefault();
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
                                    else
                                    {
                                        node = D.Childrens.Where(innerDeviceNode => ((innerDeviceNode as DeviceNode).DeviceInfo as DeviceIdentity).UID.Equals(uid)).FirstOrDefault();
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
                                break;
                            }
                        }
                    }
                }
            });
            return node;
        }

        /// <summary>
        /// On explicit disposal, releases in order: notification handler, topology, data source
        /// (disconnected first), channel master (its server reference cleared after disposal),
        /// current device, any worker, and the progress window. Base cleanup runs in both cases.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                //network event unregister
                if (NetworkService != null)
                {
                    NetworkService.OnClientActiveNotification -= OnClientActiveNotification;
                }

                _AMSNetworkTopology = null;

                if (_Datasource != null)
                {
                    _Datasource.Disconnect();
                    _Datasource.Dispose();
                    _Datasource = null;
                }

                if (_AMSChannelMaster != null)
                {
                    _AMSChannelMaster.Dispose();
                    _AMSChannelMaster.Server = null;
                    _AMSChannelMaster = null;
                }

                if (_Device != null)
                {
                    _Device.Dispose();
                    _Device = null;
                }
                
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        // A worker still running is asked to cancel. Unhooking right after means
                        // OnBuildNavigationCompleted will not run for it, so the progress window
                        // is closed just below.
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= OnBuildNavigation;
                    _WorkerThread.RunWorkerCompleted -= OnBuildNavigationCompleted;
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }

                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }
            }
            base.Dispose(isDisposable);
        }
    }
}
