/*
 * Builds and maintains a navigation tree with one computer root that holds a HART DTM protocol
 * node, a Fieldbus DTM protocol node and a database node, and links device entries under COM ports
 * to the matching entries under database subgroups. Widget events enter through UpdateEvent, which
 * dispatches by event name to tree builds, tag edits, deletions and launches. The first DTM build
 * runs on a BackgroundWorker behind a progress window, and a network notification triggers an
 * in-place rebuild from deserialized DTM data. Lookups walk Root directly, so BuildNavigationTree
 * must have filled it before any other method runs, and _DeviceIdentifierList collects the
 * identities of added devices that carry a communication reference.
 */
using DPI;
using DPI.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DPI.DTM;
using DPI.DTM.UI;
using System.Windows;
using DPI.Windows.ViewModels;
using PRINENOR.Controls.ViewModels;
using DPI.Util;
using DPI.Hart;
using PRINENOR.Controls.Events;
using Microsoft.Practices.Composite.Events;
using DPI.Localization;
using DPI.UI;
using System.Windows.Controls;
using System.Windows.Threading;
using DPI.Windows;
using System.Data;
using System.Windows.Media;
using DPI.Network;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Navigation view model for DTM networks. It relies on base members such as Root,
    /// SelectedNode, _UpdateControlEvent, _DeviceIdentifierList, CompareNodes and DeleteNode, and
    /// it overrides the base lookup methods with versions that follow the node layout built here.
    /// </summary>
    public class DTMNavigationViewModel : NavigationViewModel
    {
        /// <summary>
        /// Mode value stamped on COM port and device nodes built from HART DTM entries.
        /// CreateDeviceNode compares against it to take the polling address instead of the bus
        /// address, and it is passed to GetComportIcon, GetProtocolType and GetConnectionType.
        /// </summary>
        private const int DTMHartMode = 15;
        /// <summary>
        /// Mode value stamped on nodes built from Fieldbus DTM entries. Any mode other than
        /// DTMHartMode makes CreateDeviceNode take the bus address.
        /// </summary>
        private const int DTMFieldbusMode = 16;

        /// <summary>
        /// Worker that runs OnBuildNavigation. OnBuildNavigationTree creates a new one for each
        /// build, and OnBuildNavigationCompleted or Dispose releases it, so a non-null value means
        /// a build was started and has not yet finished or been torn down.
        /// </summary>
        private BackgroundWorker _WorkerThread;
        /// <summary>
        /// Holds the data for the background build, because the DoWork handler takes no argument.
        /// UpdateUserName also treats a non-null value as the sign that a DTM build was requested.
        /// </summary>
        private NavigationData _NavigationData;
        /// <summary>
        /// Progress window bound to the current worker. It is closed and disposed when the build
        /// completes or when the model is disposed.
        /// </summary>
        private VAProgressWindow _ProgressWindow;

        public DTMNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            // Subscribed before the tree exists. A RefreshDTMNavigation notification rebuilds the
            // tree from deserialized data, and Dispose detaches this handler.
            NetworkService.OnClientActiveNotification += OnClientActiveNotification;

            // Creates the computer root with its two empty protocol nodes. DTM COM ports and the
            // database node are added only later, by OnBuildNavigation.
            BuildNavigationTree(null);

            SetExpandProperty();

            // Cached for PublishInfoMessageEvent, which skips publishing while this is null.
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();
        }

        #region Build Navigation

        /// <summary>
        /// Replaces Root with a new list, which discards any previous tree. The preference argument
        /// is not read in this body.
        /// </summary>
        protected override void BuildNavigationTree(Preference preference)
        {
            this.Root = new List<INode>();

            INode computerNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ComputerNode), "1",
                                                                    "Computer", "res_DCMlinkDTMVersion",
                                                                    "ComputerIcon", string.Empty) as ComputerNode;

            // Each node records the user name at build time. Nodes already in the tree are not
            // retagged later, except for the selected node in UpdateUserName.
            computerNode.UserName = UserGroupModel.UserInfo.UserName;

            // The name DTMHart is the key that OnBuildNavigation and RebuildNavigationTree use to
            // place HART COM ports, so it must match their lookups exactly.
            INode hartNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ProtocolNode), "2", "DTMHart", ResourceProvider.GetString("res_DTMHARTNetwork"), "HartIcon");

            hartNode.UserName = UserGroupModel.UserInfo.UserName;

            computerNode.AddChild(hartNode);

            // The name DTMFF is the key used to place Fieldbus COM ports, so it must match the
            // lookups in OnBuildNavigation and RebuildNavigationTree.
            INode fieldbusNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ProtocolNode), "2", "DTMFF",
                                                    ResourceProvider.GetString("res_DTMFieldbusNetwork"), "FieldBusIcon");

            fieldbusNode.UserName = UserGroupModel.UserInfo.UserName;

            computerNode.AddChild(fieldbusNode);

            ((ComputerNode)computerNode).IsSelected = true;

            // Root holds a single computer node. Methods that read Root.FirstOrDefault() as the
            // computer node depend on it coming first.
            this.Root.Add(computerNode);
        }

        /// <summary>
        /// Dispatches widget events by EventName. Launch, dialog, device-creation, selection and
        /// database-launch branches act only while IsActive, but tree changes such as device
        /// updates, tag renames, deletions and rebuilds are applied whether or not the view is
        /// active. Unrecognized events go to the base handler only when the view is active.
        /// </summary>
        public override void UpdateEvent(WidgetInfo widgetInfo)
        {
            switch (widgetInfo.EventName)
            {
                case "OnWidgetLaunchEvent":
                    // ObjectInfo is compared in lower case, so Widget or WIDGET also match. An
                    // empty ObjectInfo, or no selected node, ignores the launch.
                    if (IsActive && SelectedNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.ToLower() == "widget")
                    {
                        LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                    }

                    break;

                case "OnSelectedNodeIconUpdateEvent":
                    UpdateSelectedNodeIcon(widgetInfo);
                    break;

                case "OnDeviceNodeUpdateEvent":
                    if (widgetInfo.ObjectNode != null)
                    {
                        UpdateNavigationTree(widgetInfo.ObjectNode);
                    }

                    break;

                case "OnCreateDeviceInstanceEvent":
                    if (IsActive)
                    {
                        // SelectedNode passes through an as cast, so a selection that is not a
                        // device reaches LaunchDevice as null.
                        LaunchDevice(SelectedNode as DeviceNode);
                    }

                    break;

                case "OnSelectedNodeUpdateEvent":
                    if (IsActive)
                    {
                        UpdateSelectedNode(widgetInfo.ObjectNode as INode);
                    }

                    break;

                case "OnWidgetLoadedUpdateEvent":

                    // Stores the loaded widget's node. The delete confirmation prompt and the icon
                    // copy in AddChildNode read SelectedDeviceNode later.
                    SelectedDeviceNode = widgetInfo.ObjectNode;

                    break;

                case "OnVAPopupLaunchEvent":
                    if (IsActive && widgetInfo.WidgetName != null)
                    {
                        DialogLaunch(widgetInfo.WidgetName);
                    }

                    break;
                case "OnDTMUpdateNodeUpdateEvent":

                    // Starts the background DTM build. ObjectNode must be NavigationData with a
                    // COM DTM collection, or nothing happens.
                    OnBuildNavigationTree(widgetInfo.ObjectNode);

                    break;
                case "OnAddNewTagEvent":
                    if (widgetInfo.ObjectNode != null)
                    {
                        // An ObjectInfo of exactly Tag marks the node as a copied tag. That flag
                        // skips taking live device info and suppresses the OnDeviceNodeUpdateEvent
                        // that AddChildNode would otherwise publish.
                        UpdateNavigationTree(widgetInfo.ObjectNode, widgetInfo.ObjectInfo != null && widgetInfo.ObjectInfo == "Tag");
                        RefreshView();
                    }

                    break;

                case "OnTagUpdateEvent":
                    UpdatedActuatorTag(widgetInfo);
                    break;

                case "OnNavigationActivateEvent":
                    // Passes true only when the activating widget is ProtocolView, and false for
                    // every other name.
                    SetViewFocus(widgetInfo.WidgetName == "ProtocolView" ? true : false);
                    break;

                case "OnUpdateTagEvent":
                    if (widgetInfo.ObjectNode != null)
                    {
                        // Finds the stored database copy by Guid, so that its subgroup can be
                        // compared with the edited node's subgroup.
                        DeviceNode dbDeviceNode = GetDBNode(widgetInfo.ObjectNode.Guid) as DeviceNode;

                        // A changed subgroup is not applied in place. The old node is removed and
                        // the edited node is inserted again, which puts it under the directory
                        // named by its new SubGroupName.
                        if (dbDeviceNode != null && !dbDeviceNode.SubGroupName.Equals((widgetInfo.ObjectNode as DeviceNode).SubGroupName))
                        {
                            RemoveDBNode(dbDeviceNode.Guid);
                            UpdateNavigationTree(widgetInfo.ObjectNode);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                            {
                                // ObjectInfo carries the modified flag as text, and an empty value
                                // skips the update. Convert.ToBoolean accepts only True or False
                                // (any case, trimmed) and throws FormatException for other text.
                                UpdateDBNode(widgetInfo.ObjectNode as DeviceNode, Convert.ToBoolean(widgetInfo.ObjectInfo));
                            }
                        }
                    }

                    break;

                case "OnDeleteTagEvent":
                    if (!string.IsNullOrEmpty(widgetInfo.ObjectInfo))
                    {
                        // A WidgetName of false means the delete has not been confirmed yet, so
                        // the user is asked first. Declining leaves ObjectInfo empty for the
                        // caller to see and returns without deleting anything.
                        if (!string.IsNullOrEmpty(widgetInfo.WidgetName) && widgetInfo.WidgetName.Equals("false"))
                        {
                            // The name in the prompt comes from SelectedDeviceNode, which
                            // OnWidgetLoadedUpdateEvent sets, not from the tag named in
                            // ObjectInfo.
                            var confirmMessage = string.Format(ResourceProvider.GetString("res_DeleteTagConfirmation"), ((Node)SelectedDeviceNode).Name);

                            if (VAMessageBox.Show_YesNo(ResourceProvider, confirmMessage, "res_ApplicationTitle", MessageIcon.WarningIcon, true) != MessageBoxResult.Yes)
                            {
                                widgetInfo.ObjectInfo = string.Empty;
                                return;
                            }
                        }

                        // An ObjectNode of true marks a delete that has already been carried out,
                        // so only the tree entry is removed. ObjectInfo must then be a Guid
                        // string, because Guid.Parse throws FormatException for anything else.
                        if (widgetInfo.ObjectNode != null && (bool)widgetInfo.ObjectNode == true)
                        {
                            RemoveDBNode(Guid.Parse(widgetInfo.ObjectInfo));
                            RefreshView();
                        }
                        else
                        {
                            Guid uid = Guid.Empty;

                            // ObjectInfo may hold either the node's Guid or its tag text. A string
                            // that does not parse as a Guid is looked up by display string
                            // instead.
                            if (Guid.TryParse(widgetInfo.ObjectInfo, out uid))
                            {
                                INode dbNode = GetDBNode(uid);

                                if (dbNode != null && DeleteNode(dbNode))
                                {
                                    // The republished event carries the deleted node's Guid with
                                    // ObjectNode set to true. That is the form the branch above
                                    // handles by removing the tree entry only.
                                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeleteTagEvent", ObjectInfo = dbNode.Guid.ToString(), ObjectNode = true });
                                }
                            }
                            else
                            {
                                INode dbNode = GetDBNode(widgetInfo.ObjectInfo);

                                if (dbNode != null && DeleteNode(dbNode))
                                {
                                    _UpdateControlEvent.Publish(new WidgetInfo { EventName = "OnDeleteTagEvent", ObjectInfo = dbNode.Guid.ToString(), ObjectNode = true });
                                }
                            }
                        }
                    }

                    break;

                case "OnDBWidgetLaunchEvent":
                    if (IsActive)
                    {
                        INode dbNode = GetDBNode(widgetInfo.ObjectNode) as INode;

                        // OpenTag also requires the found node's display string to equal the
                        // ObjectNode value, so that value must be the tag text. The status monitor
                        // then opens on the live node returned by GetLiveNodeTag.
                        if (dbNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("OpenTag"))
                        {
                            if (dbNode.DisplayString.Equals(widgetInfo.ObjectNode))
                            {
                                LoadWidgetAndPublishEvents("StatusMonitorWidget", true, GetLiveNodeTag(dbNode as DeviceNode), true);
                            }
                        }
                        else if (dbNode != null && !string.IsNullOrEmpty(widgetInfo.ObjectInfo) && widgetInfo.ObjectInfo.Equals("ModifyTag"))
                        {
                            // ModifyTag is forwarded to the base handler as a new event that
                            // carries the database node, with PublishOwner set to None.
                            base.UpdateEvent(new WidgetInfo { EventName = "ModifyTag", PublishOwner = PublishType.None, ObjectNode = dbNode });
                        }
                    }
                    break;

                case "OnBuildDBTreeEvent":
                    // ObjectNode may be a DataTable to rebuild from. Any other value arrives as
                    // null, and RebuildDataBaseTree then reads the Tag table itself.
                    RebuildDataBaseTree(widgetInfo.ObjectNode as DataTable);
                    break;

                case "OnTaskStatusRefreshEvent":

                    if (widgetInfo.ObjectNode != null)
                    {
                        // The task's Tag is wrapped in a temporary DeviceNode so that GetLiveNode
                        // can match it by display string, with isCompareOnlyTag set to true.
                        var schedulerTask = widgetInfo.ObjectNode as SchedulerTask;
                        var newNode = GetLiveNode(new DeviceNode() { DisplayString = schedulerTask.Tag }, true);
                        if (newNode != null && widgetInfo.ObjectNode != null)
                            newNode.IsSchedulerEnabled = (schedulerTask.Status == GetStatusTextbyStatusID(2) || schedulerTask.Status == GetStatusTextbyStatusID(10)) ? true : false;
                    }
                    break;
                default:

                    if (IsActive)
                    {
                        base.UpdateEvent(widgetInfo);
                    }

                    break;
            }
        }

        /// <summary>
        /// Copies the build data into _NavigationData, wires a new worker to OnBuildNavigation and
        /// OnBuildNavigationCompleted, and attaches the worker to a progress window. The worker
        /// starts before ShowProgress, so the build is already running when the window appears. An
        /// exception while showing the window is logged and does not stop the build.
        /// </summary>
        private void OnBuildNavigationTree(object value)
        {
            _NavigationData = value as NavigationData;

            if (_NavigationData != null && _NavigationData.ComDTMCollection != null)
            {
                _WorkerThread = new BackgroundWorker();
                _WorkerThread.WorkerSupportsCancellation = true;

                _WorkerThread.DoWork += OnBuildNavigation;
                _WorkerThread.RunWorkerCompleted += OnBuildNavigationCompleted;

                _ProgressWindow = new VAProgressWindow(UnityContainer);
                _ProgressWindow.Information = ResourceProvider.GetString("res_PleaseWaitBuildNavigation");
                _ProgressWindow.AttachWorker(_WorkerThread);

                _WorkerThread.RunWorkerAsync();

                try
                {
                    _ProgressWindow.ShowProgress(ProgressType.Large);
                }
                catch (Exception ex)
                {
                    DPI.DTM.Log.ErrorException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each COM DTM owned by the current user, it picks the
        /// protocol node whose name matches the DTM's protocol and builds the COM port subtree
        /// under it; afterwards it adds the database subtree. COM DTMs whose ProtocolID matches
        /// neither HART nor Fieldbus are skipped, and the tree is redrawn only later, in
        /// OnBuildNavigationCompleted.
        /// </summary>
        private void OnBuildNavigation(object sender, DoWorkEventArgs e)
        {
            ComputerNode computerNode = Root.FirstOrDefault() as ComputerNode;

            foreach (var comDTM in _NavigationData.ComDTMCollection)
            {
                if (comDTM.UserName == UserGroupModel.UserInfo.UserName)
                {
                    // ProtocolID is compared with the enum's description text, not with the enum
                    // value, so the stored string must equal that description exactly.
                    if (comDTM.ProtocolID == EnumUtility.GetEnumDescription(Protocols.HART))
                    {
                        var parentNode = computerNode.Childrens.Where(c => c.Name == "DTMHart").FirstOrDefault();

                        BuildComportNode(parentNode, comDTM, DTMHartMode);

                    }
                    else if (comDTM.ProtocolID == EnumUtility.GetEnumDescription(Protocols.Fieldbus))
                    {
                        var parentNode = computerNode.Childrens.Where(c => c.Name == "DTMFF").FirstOrDefault();

                        BuildComportNode(parentNode, comDTM, DTMFieldbusMode);

                    }
                }
            }

            BuildDatabaseNavigation(computerNode);

            // Registers the identity list that AddChildNode filled during this build, so the
            // container can resolve it. RebuildNavigationTree repeats the same registration.
            UnityContainer.RegisterInstance(_DeviceIdentifierList);
        }

        /// <summary>
        /// Creates one COM port node named by the DTM's UniqueID, which RebuildNavigationTree and
        /// RemoveComAndDeviceDTM use as its key. It fills the node with one device node per device
        /// DTM and attaches it to the protocol node last. The parent must be non-null, so the
        /// protocol names must match those created in BuildNavigationTree.
        /// </summary>
        private void BuildComportNode(INode parentNode, ComDTM comDTM, int mode)
        {
            // The label joins tag and channel. For example, ParentTag COM3 with ParentChannel 1
            // gives COM3:1.
            var displayName = string.Format("{0}:{1}", comDTM.ParentTag, comDTM.ParentChannel);

            INode comportNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(IOPeriPheralNode), "2", comDTM.UniqueID,
                                                                                displayName, GetComportIcon(mode));

            comportNode.IsDTM = true;
            comportNode.Mode = mode;
            comportNode.ComPort = comDTM.ParentTag;
            // Marks ownership: RemoveComAndDeviceDTM leaves alone any COM port whose UserName
            // differs from the current user.
            comportNode.UserName = UserGroupModel.UserInfo.UserName;

            foreach (var deviceDTM in comDTM.DeviceDTMCollection)
            {
                AddChildNode(comportNode, CreateDeviceNode(deviceDTM, mode, comDTM.ParentTag, comDTM.UserLevel));
            }

            // Connection settings are applied after the devices are added, using the
            // IOPeriPheralNode that CreateNode returned above.
            SetConnectionProperties(comportNode as IOPeriPheralNode);

            parentNode.AddChild(comportNode);
        }

        /// <summary>
        /// Maps one device DTM onto a device node. The node's Name is the CommunicationReference,
        /// which RebuildNavigationTree and RemoveComAndDeviceDTM match against. DisplayString and
        /// ProtocolTag both start as the device tag, and AddChildNode may later replace
        /// DisplayString with the tag of the linked database node.
        /// </summary>
        private DeviceNode CreateDeviceNode(DeviceDTM deviceDTM, int mode, string port, int comDTMUserLevel)
        {
            DeviceNode deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "4",
                                                                    deviceDTM.CommunicationReference, deviceDTM.DeviceModel, "DeviceTagIcon") as DeviceNode;

            deviceNode.ProtocolTag = deviceNode.DisplayString = deviceDTM.DeviceTag;
            deviceNode.Mode = mode;
            deviceNode.DeviceInfo = new DeviceIdentity();
            deviceNode.DeviceInfo.DeviceCode = deviceDTM.DeviceCode;
            deviceNode.UserName = deviceNode.DeviceInfo.UserName = UserGroupModel.UserInfo.UserName;
            deviceNode.DeviceInfo.SoftwareRevision = deviceDTM.SoftwareVersionId;
            deviceNode.DeviceInfo.ManufacturerID = deviceDTM.ManufactureId;
            deviceNode.DeviceInfo.HartDeviceID = deviceDTM.DeviceId;
            deviceNode.DeviceInfo.DeviceTypeCode = deviceDTM.DeviceTypeCode;
            deviceNode.DeviceInfo.ProtocolType = GetProtocolType(deviceNode.Mode);
            deviceNode.DeviceInfo.DeviceModel = deviceDTM.DeviceModel;
            deviceNode.DeviceInfo.DeviceTag = deviceDTM.DeviceTag;
            // HART nodes take the polling address, and every other mode takes the bus address.
            // GetDBNode(DeviceNode) and UpdateDeviceTagInfo compare this Address when they link
            // live devices to database tags.
            deviceNode.DeviceInfo.Address = mode == DTMHartMode ? deviceDTM.PollingAddress : deviceDTM.BusAddress;
            deviceNode.DeviceInfo.CommunicationReference = deviceDTM.CommunicationReference;
            deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);
            deviceNode.DeviceInfo.ModbusSlaveAddress = "254";
            deviceNode.DeviceInfo.COMDTMUserLevel = comDTMUserLevel;
            deviceNode.ComPort = deviceNode.DeviceInfo.Port = port;
            deviceNode.IsSupported = true;
            deviceNode.IsSelected = deviceDTM.IsSelected;

            // Optional values are copied only when they are present; otherwise the DeviceIdentity
            // keeps its own defaults.
            if (!string.IsNullOrEmpty(deviceDTM.ParameterSetVersion))
            {
                deviceNode.DeviceInfo.ParameterSetVersion = deviceDTM.ParameterSetVersion;
            }

            if (!string.IsNullOrEmpty(deviceDTM.HARTUniqueID))
            {
                deviceNode.DeviceInfo.HARTUNIQUEID = deviceDTM.HARTUniqueID;
            }

            return deviceNode;
        }

        /// <summary>
        /// Builds the database subtree. A template list of HostNode entries (Unassigned first, then
        /// each subgroup of the user's default group) is turned into directory nodes, and each
        /// directory is filled with the tag rows whose subgroup name equals the template's Label.
        /// Without user data or a default group, only the Unassigned directory is created.
        /// </summary>
        private void BuildDatabaseNavigation(ComputerNode computerNode)
        {
            var dataBaseNode = new HostNode() { Name = "Database", Label = "res_Database", IconName = "DatabaseIcon" };
            dataBaseNode.Childrens.Add(new HostNode() { Name = "Unassigned", Label = "res_Unassigned", IconName = "DirectoryIcon" });

            if (UserData != null && UserData.DefaultGroup != null)
            {
                foreach (var subGroup in Database.GetSubGroups(UserData.DefaultGroup))
                {
                    dataBaseNode.Childrens.Add(new HostNode() { Name = subGroup, Label = subGroup, IconName = "DirectoryIcon" });
                }
            }

            var databaseNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DataBaseNode), "2", dataBaseNode.Name,
                                                                                                ResourceProvider.GetString(dataBaseNode.Label), dataBaseNode.IconName) as DataBaseNode;

            computerNode.AddChild(databaseNode);

            dataBaseNode.Childrens.ToList().ForEach(HC =>
            {
                DatabaseDirectoryNode subGroupNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode), "2", HC.Name,
                                                                                                ResourceProvider.GetString(HC.Label), HC.IconName,
                                                                                                DeviceTag.Dataable) as DatabaseDirectoryNode;
                if (subGroupNode != null)
                {
                    // The Tag table is fetched again for each directory. A row is kept only when
                    // ProtocolType is the text 1 or 2 and the row's subgroup name equals this
                    // directory's Label.
                    foreach (DataRow row in Database.GetDataTable("Tag").Rows)
                    {
                        if (row["ProtocolType"] != DBNull.Value)
                        {
                            if (row["ProtocolType"].ToString().Equals("1")
                                    || row["ProtocolType"].ToString().Equals("2"))
                            {
                                if (GetSubGroupName(row).Equals(HC.Label))
                                {
                                    DeviceNode deviceNode = CreateDataBaseNode(row);

                                    if (deviceNode != null)
                                        AddChildNode(subGroupNode, deviceNode, true);
                                }
                            }
                        }
                    }

                    // A directory becomes reachable through the database node only after all its
                    // rows are added, so lookups made while it is being filled do not see its own
                    // entries.
                    databaseNode.AddChild(subGroupNode);
                }
            });
        }

        /// <summary>
        /// Adds a device node under a parent unless the same database entry is already there, and
        /// links live and database copies of a device. A live device pushes its identity onto the
        /// matching database node, and a database node pulls its identity from the matching live
        /// device. In both directions the database tag text is kept and shown on both nodes.
        /// isCopyTag suppresses the follow-up OnDeviceNodeUpdateEvent.
        /// </summary>
        private void AddChildNode(INode parentNode, DeviceNode deviceNode, bool isUpdateIcon = true, bool isCopyTag = false)
        {
            // When CheckForSameDeviceNode matches and a widget node is loaded, the new node takes
            // SelectedDeviceNode's icon, but only if isUpdateIcon is set.
            if (CheckForSameDeviceNode(deviceNode) && SelectedDeviceNode != null)
            {
                if (isUpdateIcon)
                {
                    deviceNode.Icon = SelectedDeviceNode.Icon;
                }
            }

            // CheckNodeExist only counts Dataable children with the same Guid. Live devices are
            // therefore never deduplicated here; RebuildNavigationTree skips devices already under
            // their COM node.
            if (!CheckNodeExist(deviceNode, parentNode.Childrens))
            {
                // The identity is recorded once per CommunicationReference. A node whose reference
                // is empty is never recorded.
                if (_DeviceIdentifierList.Where(D => D.CommunicationReference == deviceNode.DeviceInfo.CommunicationReference).FirstOrDefault() == null
                    && !string.IsNullOrEmpty(deviceNode.DeviceInfo.CommunicationReference))
                {
                    _DeviceIdentifierList.Add(deviceNode.DeviceInfo);
                }

                if (deviceNode.DeviceTag == DeviceTag.Device)
                {
                    INode dbNode = GetDBNode(deviceNode);

                    if (dbNode != null && dbNode is DeviceNode)
                    {
                        // For example, a live device linked to a database tag named Boiler-PT
                        // leaves Boiler-PT in the database node's DeviceTag, and the live node
                        // then shows Boiler-PT as its DisplayString.
                        string currentTag = (dbNode as DeviceNode).DeviceInfo.DeviceTag;
                        (dbNode as DeviceNode).DeviceInfo = deviceNode.DeviceInfo;
                        (dbNode as DeviceNode).DeviceInfo.DeviceTag = currentTag;
                        // Once a live device is linked, the database node's icon is reset to the
                        // plain tag icon.
                        dbNode.Icon = GetIcon("DeviceTagIcon");

                        deviceNode.DisplayString = dbNode.DisplayString;
                    }
                }
                else
                {
                    // GetLiveNode first filters by display string and then lets CompareNodes make
                    // the final decision. With a match, this database node takes the live identity
                    // but keeps its own tag.
                    INode hardwareNode = GetLiveNode(deviceNode);

                    if (hardwareNode != null && hardwareNode is DeviceNode)
                    {
                        string currentTag = deviceNode.DeviceInfo.DeviceTag;
                        deviceNode.DeviceInfo = (hardwareNode as DeviceNode).DeviceInfo;
                        deviceNode.DeviceInfo.DeviceTag = currentTag;

                        hardwareNode.DisplayString = deviceNode.DisplayString;
                    }
                }

                parentNode.AddChild(deviceNode);

                if (!isCopyTag)
                {
                    // Other listeners are told about the new node; copied tags are added without
                    // this notification.
                    _UpdateControlEvent.Publish(new WidgetInfo() { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
                }
            }
        }

        /// <summary>
        /// Runs when the worker finishes. BackgroundWorker raises this on the synchronization
        /// context captured at RunWorkerAsync, so in a UI context the window and tree refresh run
        /// on the UI thread. The handlers are unhooked before disposal so the worker keeps no
        /// reference back to this model.
        /// </summary>
        private void OnBuildNavigationCompleted(object sender, RunWorkerCompletedEventArgs e)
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
        /// The selected node takes the current user name only after a DTM build was requested.
        /// SelectedNode must be non-null at that point.
        /// </summary>
        public override void UpdateUserName()
        {
            if (_NavigationData != null)
            {
                SelectedNode.UserName = UserGroupModel.UserInfo.UserName;
            }
        }

        #endregion

        #region DataBaseNode

        /// <summary>
        /// Builds a database device node from one Tag table row. Address and SoftwareRevision fall
        /// back to -1 when their columns are NULL. Mode comes from a live DTM node with the same
        /// tag when a computer node is given, and otherwise from the row's protocol type. That Mode
        /// then chooses the connection type, and whether HARTTag or FFTag supplies ProtocolTag.
        /// </summary>
        public override DeviceNode CreateDataBaseNode(DataRow dataRow, ComputerNode computerNode = null)
        {
            var deviceNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DeviceNode), "3", dataRow["Tag"].ToString(),
                                                            dataRow["Tag"].ToString(), "DeviceTagIcon", DeviceTag.Dataable) as DeviceNode;

            deviceNode.DeviceInfo = new DeviceIdentity();
            // ProtocolType is read as text and converted with Convert.ToByte, so a NULL column
            // becomes an empty string and throws FormatException. The callers in this class skip
            // NULL protocol types before calling.
            deviceNode.DeviceInfo.ProtocolType = GetProtocolType(Convert.ToByte(dataRow["ProtocolType"].ToString()));
            deviceNode.DeviceInfo.UserName = dataRow["Creator"].ToString();
            deviceNode.DeviceInfo.SerialNumber = dataRow["ActuatorSN"].ToString().Trim();
            deviceNode.DeviceInfo.ActuatorType = GetActuatorType(dataRow);
            deviceNode.DeviceInfo.DeviceModel = GetActuatorModel(dataRow["ActuatorModel"].ToString());
            deviceNode.DeviceInfo.Address = dataRow["ActuatorPollingAddress"] != DBNull.Value ? Convert.ToInt32(dataRow["ActuatorPollingAddress"]) : -1;
            deviceNode.DeviceInfo.DeviceTag = dataRow["Tag"].ToString();
            deviceNode.DeviceInfo.SoftwareRevision = dataRow["DeviceRevision"] != DBNull.Value ? Convert.ToInt32(dataRow["DeviceRevision"]) : -1;

            var resourceKey = GetProtocolIcon(Convert.ToByte(dataRow["ProtocolType"].ToString()));

            // FindResource throws ResourceReferenceKeyNotFoundException when the key from
            // GetProtocolIcon is not defined, so every protocol type stored in the table needs an
            // icon resource.
            deviceNode.Icon2 = Application.Current.FindResource(resourceKey) as ImageSource;
            deviceNode.DisplayString = dataRow["Tag"].ToString();
            // Convert.ToInt16 throws OverflowException for any TagKey outside -32768 to 32767.
            deviceNode.PrimaryKey = Convert.ToInt16(dataRow["TagKey"]);
            deviceNode.DeviceTag = DeviceTag.Dataable;

            if (dataRow["ParameterSetVersion"] != DBNull.Value && !string.IsNullOrEmpty(Convert.ToString(dataRow["ParameterSetVersion"])))
            {
                deviceNode.DeviceInfo.ParameterSetVersion = Convert.ToString(dataRow["ParameterSetVersion"]);
            }

            // When UseDefaultActuatorIcon is true, a custom icon is loaded from CustomIconNumber;
            // otherwise the node keeps the icon that CreateNode assigned.
            if (dataRow["UseDefaultActuatorIcon"] != DBNull.Value && (bool)dataRow["UseDefaultActuatorIcon"])
            {
                deviceNode.CustomIcon = GetIconFromByteArray(dataRow["CustomIconNumber"]);
            }

            // DeviceCode is derived from the model text set above, so it depends on the mapping in
            // GetActuatorModel.
            deviceNode.DeviceInfo.DeviceCode = GetDeviceCode(deviceNode.DeviceInfo.DeviceModel);

            // For example, a tag row for Boiler-PT that has a matching live HART device takes that
            // device's Mode. A tag with no live counterpart uses the mode derived from its stored
            // protocol type.
            if (computerNode != null)
            {
                DeviceNode dtmNode = GetDTMNode(computerNode, deviceNode.DisplayString);

                if (dtmNode != null)
                {
                    deviceNode.Mode = dtmNode.Mode;
                }
                else
                {
                    deviceNode.Mode = GetProtocolMode(deviceNode.DeviceInfo.ProtocolType);
                }
            }
            else
            {
                deviceNode.Mode = GetProtocolMode(deviceNode.DeviceInfo.ProtocolType);
            }

            deviceNode.DeviceInfo.ConnectionType = GetConnectionType(deviceNode.Mode);

            // A Mode whose protocol name is neither HART nor Fieldbus leaves ProtocolTag as
            // CreateNode set it.
            if (GetProtocolType(deviceNode.Mode) == "HART")
            {
                deviceNode.ProtocolTag = dataRow["HARTTag"].ToString();
            }
            else if (GetProtocolType(deviceNode.Mode) == "Fieldbus")
            {
                deviceNode.ProtocolTag = dataRow["FFTag"].ToString();
            }

            deviceNode.IsSupported = true;
            // SubGroupName decides which directory UpdateNavigationTree places this node under.
            deviceNode.SubGroupName = GetSubGroup(dataRow);

            return deviceNode;
        }

        // Get the device node below the network nodes whose tag matches deviceTag
        private DeviceNode GetDTMNode(ComputerNode computerNode, string deviceTag)
        {
            DeviceNode dtmNode = null;

            // Walks every protocol node except the database node, down through COM port nodes and
            // one nested level of COM port nodes, and tests each device's display string with
            // IsSameTag. Null is returned when nothing matches.
            if (computerNode.Childrens != null && computerNode.Childrens.Count > 0)
            {
                foreach (INode protocolNode in computerNode.Childrens)
                {
                    if (protocolNode is DataBaseNode) continue;

                    foreach (INode childNode in protocolNode.Childrens)
                    {
                        if (childNode is IOPeriPheralNode)
                        {
                            IOPeriPheralNode comportNode = childNode as IOPeriPheralNode;

                            if (comportNode != null)
                            {
                                foreach (INode innerNode in comportNode.Childrens)
                                {
                                    if (innerNode is IOPeriPheralNode)
                                    {
                                        IOPeriPheralNode innerComport = innerNode as IOPeriPheralNode;

                                        if (innerComport != null)
                                        {
                                            // The break leaves only this innermost loop. The outer
                                            // loops keep scanning, so a later device with the same
                                            // tag replaces an earlier match.
                                            foreach (DeviceNode deviceNode in innerComport.Childrens)
                                            {
                                                if (IsSameTag(deviceNode, deviceTag))
                                                {
                                                    dtmNode = deviceNode;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        foreach (DeviceNode deviceNode in childNode.Childrens)
                                        {
                                            if (IsSameTag(deviceNode, deviceTag))
                                            {
                                                dtmNode = deviceNode;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (INode subNode in childNode.Childrens)
                            {
                                if (subNode is IOPeriPheralNode)
                                {
                                    IOPeriPheralNode subComport = subNode as IOPeriPheralNode;

                                    if (subComport != null)
                                    {
                                        foreach (INode innerNode in subComport.Childrens)
                                        {
                                            if (innerNode is IOPeriPheralNode)
                                            {
                                                IOPeriPheralNode innerComport = innerNode as IOPeriPheralNode;

                                                if (innerComport != null)
                                                {
                                                    foreach (DeviceNode deviceNode in innerComport.Childrens)
                                                    {
                                                        if (IsSameTag(deviceNode, deviceTag))
                                                        {
                                                            dtmNode = deviceNode;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                DeviceNode deviceNode = innerNode as DeviceNode;

                                                if (deviceNode != null && IsSameTag(deviceNode, deviceTag))
                                                {
                                                    dtmNode = deviceNode;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    DeviceNode deviceNode = subNode as DeviceNode;

                                    if (deviceNode != null && IsSameTag(deviceNode, deviceTag))
                                    {
                                        dtmNode = deviceNode;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return dtmNode;
        }

        /// <summary>
        /// Uses a case-sensitive ordinal comparison. A node with a null or empty display string
        /// never matches. For example, PT-101 matches PT-101 but not pt-101.
        /// </summary>
        private static bool IsSameTag(DeviceNode deviceNode, string deviceTag)
        {
            return !string.IsNullOrEmpty(deviceNode.DisplayString) && deviceNode.DisplayString.Equals(deviceTag);
        }

        #endregion

        #region Navigation Tree Methods

        /// <summary>
        /// Sends the tooltip text as both Value and ObjectValue of an info message.
        /// </summary>
        internal void PublishInfoMessageEvent(string tooltip)
        {
            if (_StatusUpdateEvent != null)
            {
                _StatusUpdateEvent.Publish(new StatusInfo { Type = EventType.InfoMessage, Value = tooltip, ObjectValue = tooltip });
            }
        }

        /// <summary>
        /// Removes the node through the parent's RemoveChild and redraws the tree at once.
        /// </summary>
        private void RemoveDeviceNode(INode parentNode, DeviceNode removeNode)
        {
            parentNode.RemoveChild(removeNode);
            RefreshView();
        }

        /// <summary>
        /// The incoming path is ignored and replaced by the configuration path computed from the
        /// node.
        /// </summary>
        public override void OnMouseRightButtonDown(INode node, string path)
        {
            base.OnMouseRightButtonDown(node, GetConfigurationPath(node));
        }

        /// <summary>
        /// Looks up device information by exact device code. If that fails, codes from 200 to 699
        /// fall back to the base code of their hundred range. The fallback also rewrites
        /// deviceIdentity.DeviceCode, even when the base code has no entry either. For example,
        /// code 245 with no entry of its own is looked up as 200 and the identity's code becomes
        /// 200. Code 150 or 720 with no entry returns null and stays unchanged.
        /// </summary>
        private DeviceInformationDefinition GetDeviceInformation(DeviceIdentity deviceIdentity)
        {
            DeviceInformationDefinition deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation(deviceIdentity.DeviceCode.ToString());

            if (deviceInformation == null)
            {
                if (deviceIdentity.DeviceCode >= 200 && deviceIdentity.DeviceCode <= 299)
                {
                    deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation("200");
                    deviceIdentity.DeviceCode = 200;
                }
                else if (deviceIdentity.DeviceCode >= 300 && deviceIdentity.DeviceCode <= 399)
                {
                    deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation("300");
                    deviceIdentity.DeviceCode = 300;
                }
                else if (deviceIdentity.DeviceCode >= 400 && deviceIdentity.DeviceCode <= 499)
                {
                    deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation("400");
                    deviceIdentity.DeviceCode = 400;
                }
                else if (deviceIdentity.DeviceCode >= 500 && deviceIdentity.DeviceCode <= 599)
                {
                    deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation("500");
                    deviceIdentity.DeviceCode = 500;
                }
                else if (deviceIdentity.DeviceCode >= 600 && deviceIdentity.DeviceCode <= 699)
                {
                    deviceInformation = DeviceRegistry.Configuration.GetDeviceInformation("600");
                    deviceIdentity.DeviceCode = 600;
                }
            }

            return deviceInformation;
        }

        /// <summary>
        /// Inserts a device node into the database subtree, under the directory whose Name equals
        /// its SubGroupName. A database node that is not a copy first takes the identity of its
        /// live device while keeping its own tag. A node whose SubGroupName names no directory is
        /// not added, and the tree is refreshed either way.
        /// </summary>
        private void UpdateNavigationTree(DeviceNode deviceNode, bool isCopyTag = false)
        {
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    INode dbNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                    if (dbNode != null)
                    {
                        // This check runs against the database node's direct children, which are
                        // the directories. AddChildNode repeats the check against the chosen
                        // directory itself.
                        if (!CheckNodeExist(deviceNode, dbNode.Childrens))
                        {
                            if (deviceNode.DeviceTag == DeviceTag.Dataable && !isCopyTag)
                            {
                                INode hardwareNode = GetLiveNode(deviceNode);

                                if (hardwareNode != null)
                                {
                                    string currentTag = deviceNode.DeviceInfo.DeviceTag;
                                    deviceNode.DeviceInfo = (hardwareNode as DeviceNode).DeviceInfo;
                                    deviceNode.DeviceInfo.DeviceTag = currentTag;
                                }
                            }

                            foreach (var subGroupNode in dbNode.Childrens)
                            {
                                // SubGroupName must be non-null here. The Unassigned directory is
                                // matched by its Name, Unassigned.
                                if (deviceNode.SubGroupName.Equals(subGroupNode.Name))
                                {
                                    AddChildNode(subGroupNode, deviceNode, true, isCopyTag);
                                    break;
                                }
                            }
                        }
                    }
                }
            });

            RefreshView();
        }

        /// <summary>
        /// Returns true only when the list holds a database-tag node with the same Guid. Live
        /// device nodes with that Guid do not count, and a null or empty list gives false.
        /// </summary>
        bool CheckNodeExist(DeviceNode deviceNode, List<INode> nodeList)
        {
            bool isExist = false;

            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (var node in nodeList)
                {

                    if (node.Guid == deviceNode.Guid && node.DeviceTag == DeviceTag.Dataable)
                    {
                        isExist = true;
                    }
                }
            }

            return isExist;
        }

        // Update Comport DeviceNode With Database Devicenode, if ProtocolTag and Address matches then update the
        // Tag name in both comport and database device node
        protected override void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            foreach (var dtmNode in Root)
            {
                // Each root must contain a database node, because the result is used without a
                // null check.
                var dataBaseNode = dtmNode.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                foreach (var subGroupNode in dataBaseNode.Childrens)
                {
                    foreach (var currentNode in subGroupNode.Childrens)
                    {
                        var dataBaseDeviceNode = (DeviceNode)currentNode;

                        // A database node matches on protocol tag, model and address. Its actuator
                        // type must also match, unless the live node's actuator type is blank. For
                        // example, live ProtocolTag PT-1, model M and address 3 link to a database
                        // node with the same three values.
                        if (dataBaseDeviceNode.ProtocolTag == deviceNode.ProtocolTag
                            && dataBaseDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel
                            && dataBaseDeviceNode.DeviceInfo.Address == deviceNode.DeviceInfo.Address)
                        {
                            if (string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.ActuatorType) || dataBaseDeviceNode.DeviceInfo.ActuatorType == deviceNode.DeviceInfo.ActuatorType)
                            {
                                // The database node takes the live identity, and the live node
                                // takes the database display string. The protocol icon is worked
                                // out again from the connection type.
                                dataBaseDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = dataBaseDeviceNode.DisplayString;

                                var resourceKey = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType));

                                dataBaseDeviceNode.Icon2 = GetIcon(resourceKey);

                                // The break stops only the scan of this directory. Other
                                // directories are still searched and can match too.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renames every device node, live or database, whose identity UID equals the UID in the
        /// supplied properties, setting both DeviceTag and DisplayString to ObjectInfo. It walks
        /// from the root to each protocol or database node, then to each COM port or directory,
        /// then to devices directly beneath it or one nested level further down. An ObjectNode that
        /// is not NamedProperties is ignored.
        /// </summary>
        private void UpdatedActuatorTag(WidgetInfo widgetInfo)
        {
            if (widgetInfo == null || widgetInfo.ObjectNode == null || !(widgetInfo.ObjectNode is NamedProperties)) return;

            NamedProperties namedProperties = widgetInfo.ObjectNode as NamedProperties;

            Root.ForEach(C =>
            {
                C.Childrens.ForEach(P =>
                {
                    P.Childrens.ForEach(D =>
                    {
                        if (D is DeviceNode)
                        {
                            NamedProperties deviceProp = (D as DeviceNode).DeviceInfo as NamedProperties;

                            if (deviceProp != null && deviceProp["UID"] == namedProperties["UID"])
                            {
                                (D as DeviceNode).DeviceInfo.DeviceTag = D.DisplayString = widgetInfo.ObjectInfo;
                            }
                        }
                        else
                        {
                            foreach (var childNode in D.Childrens)
                            {
                                foreach (var innerChildNode in childNode is DeviceNode ? new List<INode> { childNode } : childNode.Childrens)
                                {
                                    DeviceNode deviceNode = innerChildNode as DeviceNode;

                                    if (deviceNode == null) continue;

                                    NamedProperties deviceProp = deviceNode.DeviceInfo;

                                    if (deviceProp != null && deviceProp["UID"] == namedProperties["UID"])
                                    {
                                        deviceNode.DeviceInfo.DeviceTag = deviceNode.DisplayString = widgetInfo.ObjectInfo;
                                    }
                                }
                            }
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Removes the first database node with this Guid and returns at once. It edits the
        /// Childrens list directly and does not refresh, so callers refresh or rebuild afterwards.
        /// Each root must hold a database node.
        /// </summary>
        private void RemoveDBNode(Guid nodeID)
        {
            foreach (var rootNode in Root)
            {
                if (rootNode.Childrens != null && rootNode.Childrens.Count > 0)
                {
                    var dbNode = rootNode.Childrens.Where(Nd => Nd is DataBaseNode).FirstOrDefault();

                    foreach (var subGroup in dbNode.Childrens)
                    {
                        var deviceNode = subGroup.Childrens.Where(D => D.Guid.Equals(nodeID)).FirstOrDefault();

                        if (deviceNode != null)
                        {
                            subGroup.Childrens.Remove(deviceNode);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates every database node with this Guid through UpdateDeviceNode and publishes
        /// OnUpdateTagInfoEvent for each match. The view is refreshed once at the end. Each root
        /// must hold a database node.
        /// </summary>
        private void UpdateDBNode(DeviceNode deviceNode, bool isModified)
        {
            foreach (var dtmNode in Root)
            {
                var dbNode = dtmNode.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                foreach (var subGroup in dbNode.Childrens)
                {
                    foreach (DeviceNode dbDeviceNode in subGroup.Childrens)
                    {
                        if (dbDeviceNode.Guid.Equals(deviceNode.Guid))
                        {
                            UpdateDeviceNode(dbDeviceNode, deviceNode, isModified);
                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnUpdateTagInfoEvent", ObjectNode = dbDeviceNode });
                        }
                    }
                }
            }

            RefreshView();
        }

        /// <summary>
        /// Rebuilds the database subtree from scratch. It clears the directories, creates
        /// Unassigned again plus one directory per subgroup of the default group, announces
        /// OnRemoveDeviceNodeTreeEvent, and then fills each directory from the table. Rows whose
        /// protocol type is NULL or the text 0 are skipped, and each kept row goes under the
        /// directory whose Label equals its subgroup name.
        /// </summary>
        private void RebuildDataBaseTree(DataTable dataTable = null)
        {
            foreach (var node in Root)
            {
                if (node.Childrens != null && node.Childrens.Count > 0)
                {
                    var dataBaseNode = node.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    dataBaseNode.Childrens.Clear();

                    var noSubGroup = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode), "2",
                                                        "Unassigned", "res_Unassigned", "DirectoryIcon", DeviceTag.Dataable) as DatabaseDirectoryNode;

                    dataBaseNode.AddChild(noSubGroup);

                    if (UserData != null && UserData.DefaultGroup != null)
                    {
                        foreach (var subGroup in Database.GetSubGroups(UserData.DefaultGroup))
                        {
                            DatabaseDirectoryNode subGroupNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode), "2",
                                                                subGroup, subGroup, "DirectoryIcon", DeviceTag.Dataable) as DatabaseDirectoryNode;

                            dataBaseNode.AddChild(subGroupNode);
                        }
                    }

                    _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnRemoveDeviceNodeTreeEvent" });

                    dataBaseNode.Childrens.ToList().ForEach(HC =>
                    {
                        // When no table was supplied, it is read from the database at most once,
                        // on the first directory, and later directories reuse it.
                        if (dataTable == null)
                            dataTable = Database.GetDataTable("Tag");

                        foreach (DataRow row in dataTable.Rows)
                        {
                            if (row["ProtocolType"] != DBNull.Value && row["ProtocolType"].ToString() != "0")
                            {
                                if (GetSubGroupName(row).Equals(HC.Label))
                                {
                                    DeviceNode deviceNode = CreateDataBaseNode(row);

                                    if (deviceNode != null)
                                        AddChildNode(HC, deviceNode, true);
                                }
                            }
                        }
                    });
                }
            }

            RefreshView();
        }

        /// <summary>
        /// Returns true when the notification is empty or is handled here, and false for any other
        /// event name.
        /// </summary>
        private bool OnClientActiveNotification(string notifyEvent)
        {
            if (string.IsNullOrEmpty(notifyEvent)) return true;

            if (notifyEvent == "RefreshDTMNavigation")
            {
                RebuildBuildNavigationTree();
                return true;
            }

            return false;
        }

        //Get DataBaseNode with TagName
        public override INode GetDBNode(string tagName)
        {
            INode node = null;

            if (Root == null)
                return node;

            // Matching is by case-sensitive DisplayString equality, and a null Root gives null.
            // The break leaves only the directory loop of the current root.
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    INode dbNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                    if (dbNode != null)
                    {
                        foreach (INode subGroup in dbNode.Childrens)
                        {
                            INode dbDeviceNode = subGroup.Childrens.Where(DN => DN.DisplayString.Equals(tagName)).FirstOrDefault();

                            if (dbDeviceNode != null)
                            {
                                node = dbDeviceNode;
                                break;
                            }
                        }
                    }
                }
            });

            return node;
        }

        //Get DataBaseNode with Guid
        public override INode GetDBNode(Guid guid, bool isUid = false)
        {
            INode node = null;

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    INode dbNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                    if (dbNode != null)
                    {
                        foreach (INode subGroup in dbNode.Childrens)
                        {
                            INode dbDeviceNode = subGroup.Childrens.Where(DN =>
                            {
                                if (DN is DeviceNode)
                                {
                                    if (!isUid)
                                    {
                                        return DN.Guid.Equals(guid);
                                    }
                                    else
                                    {
                                        return (DN as DeviceNode).DeviceInfo.UID.Equals(guid);
                                    }
                                }

                                return false;
                            }).FirstOrDefault();

                            if (dbDeviceNode != null)
                            {
                                node = dbDeviceNode;
                                break;
                            }
                        }
                    }
                }
            });

            return node;
        }

        // Get DatabaseNode with DeviceNode
        public override INode GetDBNode(DeviceNode deviceNode)
        {
            INode node = null;

            if (Root == null)
                return node;

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    INode dbNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();

                    if (dbNode != null)
                    {
                        foreach (var subGroup in dbNode.Childrens)
                        {
                            foreach (DeviceNode deviceDBNode in subGroup.Childrens)
                            {
                                if (deviceDBNode.DeviceTag == DeviceTag.Dataable)
                                {
                                    if (deviceDBNode.DeviceInfo.Address.Equals(deviceNode.DeviceInfo.Address)
                                        && deviceDBNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel)
                                        && deviceDBNode.DeviceInfo.ProtocolType.Equals(deviceNode.DeviceInfo.ProtocolType)
                                        && deviceDBNode.DisplayString.Equals(deviceNode.DisplayString))
                                    {
                                        node = deviceDBNode;
                                        break;
                                    }
                                }
                            }

                            if (node != null) break;
                        }
                    }
                }
            });

            return node;
        }

        //Get HardwareNode with DatabaseNode(Compare DisplayString or Tag)
        public override INode GetLiveNode(DeviceNode dbDeviceNode, bool isCompareOnlyTag = false)
        {
            INode node = null;

            if (Root == null)
                return node;

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (INode D in C.Childrens)
                    {
                        if (D is DataBaseNode) continue;

                        foreach (INode D1 in D.Childrens)
                        {
                            if (D1 is IOPeriPheralNode)
                            {
                                IOPeriPheralNode comportNode = D1 as IOPeriPheralNode;

                                if (comportNode != null)
                                {
                                    foreach (INode innernode1 in comportNode.Childrens)
                                    {
                                        if (innernode1 is IOPeriPheralNode)
                                        {
                                            IOPeriPheralNode innercomport = innernode1 as IOPeriPheralNode;

                                            if (innercomport != null)
                                            {
                                                foreach (DeviceNode deviceNode in innercomport.Childrens)
                                                {
                                                    if (dbDeviceNode.DisplayString != deviceNode.DisplayString) continue;

                                                    node = CompareNodes(deviceNode, dbDeviceNode, isCompareOnlyTag);

                                                    if (node != null) break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            foreach (DeviceNode deviceNode in D1.Childrens)
                                            {
                                                if (dbDeviceNode.DisplayString != deviceNode.DisplayString) continue;

                                                node = CompareNodes(deviceNode, dbDeviceNode, isCompareOnlyTag);

                                                if (node != null) break;
                                            }
                                        }

                                        if (node != null) break;
                                    }
                                }
                                else
                                {
                                    foreach (DeviceNode deviceNode in D1.Childrens)
                                    {
                                        if (dbDeviceNode.DisplayString != deviceNode.DisplayString) continue;

                                        node = CompareNodes(deviceNode, dbDeviceNode, isCompareOnlyTag);

                                        if (node != null) break;
                                    }
                                }
                            }

                            if (node != null) break;
                        }

                        if (node != null) break;
                    }
                }
            });

            return node;
        }

        /// <summary>
        /// Handles the refresh notification. It loads network data into
        /// GenericDeviceDTM.NavigationData and rebuilds the COM port subtrees only when at least
        /// one COM DTM was read; an empty or missing collection leaves the tree unchanged. It then
        /// brings the named application window forward.
        /// </summary>
        private void RebuildBuildNavigationTree()
        {
            //Deserialization
            GenericDeviceDTM.DeserializeNetworkData();

            if (GenericDeviceDTM.NavigationData != null &&
                    GenericDeviceDTM.NavigationData.ComDTMCollection != null
                    && GenericDeviceDTM.NavigationData.ComDTMCollection.Count > 0)
            {
                RebuildNavigationTree();
            }

            // Queued on the application dispatcher, so the window work runs on the UI thread no
            // matter which thread raised the notification.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (var objWindow in Application.Current.Windows)
                {
                    // For the window with this Name, turning Topmost on and then off raises it
                    // above other windows without leaving it always on top. A minimized window is
                    // restored maximized before it is activated.
                    if (((Window)objWindow).Name == "DCMlink")
                    {
                        ((Window)objWindow).Topmost = true;
                        ((Window)objWindow).Topmost = false;

                        if (((Window)objWindow).WindowState == WindowState.Minimized)
                        {
                            ((Window)objWindow).WindowState = WindowState.Maximized;
                        }

                        ((Window)objWindow).Activate();
                    }
                }
            }));
        }

        /// <summary>
        /// Synchronizes COM port subtrees with GenericDeviceDTM.NavigationData rather than
        /// _NavigationData. For each COM DTM of the current user, an unknown COM port is built
        /// whole. A known COM port gains only the devices whose CommunicationReference is not yet a
        /// child Name. Protocols other than HART and Fieldbus keep mode -1 and are skipped.
        /// </summary>
        private void RebuildNavigationTree()
        {
            ComputerNode computerNode = Root.FirstOrDefault() as ComputerNode;

            // Stale COM and device nodes are pruned before new ones are added. Devices that still
            // exist under a COM node are skipped by Name, and new COM nodes are built whole.
            RemoveComAndDeviceDTM(computerNode);

            foreach (var comDTM in GenericDeviceDTM.NavigationData.ComDTMCollection)
            {
                if (comDTM != null && comDTM.UserName == UserGroupModel.UserInfo.UserName)
                {
                    int mode = -1;
                    string protocolType = string.Empty;
                    if (comDTM.ProtocolID == EnumUtility.GetEnumDescription(Protocols.HART))
                    {
                        mode = DTMHartMode;
                        protocolType = "DTMHart";
                    }
                    else if (comDTM.ProtocolID == EnumUtility.GetEnumDescription(Protocols.Fieldbus))
                    {
                        mode = DTMFieldbusMode;
                        protocolType = "DTMFF";
                    }

                    if (mode != -1 && protocolType != string.Empty)
                    {
                        // The protocol node named DTMHart or DTMFF must exist, as
                        // BuildNavigationTree creates it. The COM port is then found by its
                        // UniqueID Name.
                        INode hostNode = computerNode.Childrens.Where(c => c.Name == protocolType).FirstOrDefault();

                        INode comportNode = hostNode.Childrens.Where(cp => cp.Name.Equals(comDTM.UniqueID)).FirstOrDefault();

                        if (comportNode == null)
                        {
                            BuildComportNode(hostNode, comDTM, mode);
                        }
                        else
                        {
                            foreach (var deviceDTM in comDTM.DeviceDTMCollection)
                            {
                                if (comportNode.Childrens.Any(dn => string.Equals(dn.Name, deviceDTM.CommunicationReference))) continue;

                                AddChildNode(comportNode, CreateDeviceNode(deviceDTM, mode, comDTM.ParentTag, comDTM.UserLevel));
                            }
                        }
                    }
                }
            }

            // Registers the identity list again after devices were added or pruned, then redraws
            // the tree.
            UnityContainer.RegisterInstance(_DeviceIdentifierList);

            RefreshView();
        }

        /// <summary>
        /// Prunes the current user's COM ports and devices that no longer appear in
        /// GenericDeviceDTM.NavigationData. COM ports are matched by UniqueID and devices by
        /// CommunicationReference, both against node Names. Removed devices also leave
        /// _DeviceIdentifierList. The database node and other users' COM ports are left alone.
        /// </summary>
        private void RemoveComAndDeviceDTM(ComputerNode computerNode)
        {
            // Removals are collected and applied after each loop, because removing from a List
            // while enumerating it throws InvalidOperationException. This list is shared across
            // protocol nodes; List.Remove of a node held by another protocol node just returns
            // false.
            List<INode> comRemovableList = new List<INode>();

            foreach (var protocolNode in computerNode.Childrens)
            {
                if (protocolNode.Childrens != null && protocolNode.Childrens.Count > 0 && !(protocolNode is DataBaseNode))
                {
                    foreach (var comportNode in protocolNode.Childrens)
                    {
                        if (comportNode.UserName != UserGroupModel.UserInfo.UserName)
                        {
                            continue;
                        }

                        ComDTM comDTM = GenericDeviceDTM.NavigationData.ComDTMCollection.Where(cdc => cdc.UniqueID.Equals(comportNode.Name)).FirstOrDefault();

                        if (comDTM == null)
                        {
                            comRemovableList.Add(comportNode);
                        }
                        else
                        {
                            List<INode> deviceRemovableList = new List<INode>();

                            foreach (var deviceNode in comportNode.Childrens)
                            {
                                DeviceDTM deviceDTM = comDTM.DeviceDTMCollection.Where(cdc => cdc.CommunicationReference.Equals(deviceNode.Name)).FirstOrDefault();

                                if (deviceDTM == null)
                                {
                                    deviceRemovableList.Add(deviceNode);
                                    _DeviceIdentifierList.Remove((deviceNode as DeviceNode).DeviceInfo);
                                }
                            }

                            deviceRemovableList.ForEach(cn =>
                            {
                                if (comportNode.Childrens != null && comportNode.Childrens.Count > 0)
                                {
                                    comportNode.Childrens.Remove(cn);
                                }
                            });
                        }
                    }

                    comRemovableList.ForEach(cn =>
                    {
                        if (protocolNode.Childrens != null && protocolNode.Childrens.Count > 0)
                        {
                            protocolNode.Childrens.Remove(cn);
                        }
                    });
                }
            }
        }

        #endregion

        #region Get Livenode With UID

        /// <summary>
        /// Finds a live device by DeviceInfo.UID, walking COM port nodes and one nested COM port
        /// level under each protocol node except the database node. The first match ends the
        /// search, and null means no device was found.
        /// </summary>
        public override INode GetLiveNode(Guid uid)
        {
            INode node = null;

            if (Root == null)
                return node;

            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    foreach (INode D in C.Childrens)
                    {
                        if (D is DataBaseNode) continue;

                        foreach (INode D1 in D.Childrens)
                        {
                            if (D1 is IOPeriPheralNode)
                            {
                                IOPeriPheralNode comportNode = D1 as IOPeriPheralNode;

                                if (comportNode != null)
                                {
                                    foreach (INode innernode1 in comportNode.Childrens)
                                    {
                                        if (innernode1 is IOPeriPheralNode)
                                        {
                                            IOPeriPheralNode innercomport = innernode1 as IOPeriPheralNode;

                                            if (innercomport != null)
                                            {
                                                node = innercomport.Childrens.Where(deviceNode => ((DeviceNode)deviceNode).DeviceInfo.UID.Equals(uid)).FirstOrDefault();

                                                if (node != null) break;
                                            }
                                        }
                                        else
                                        {
                                            node = D1.Childrens.Where(deviceNode => ((DeviceNode)deviceNode).DeviceInfo.UID.Equals(uid)).FirstOrDefault();

                                            if (node != null) break;
                                        }
                                    }
                                }
                                else
                                {
                                    node = D1.Childrens.Where(deviceNode => ((DeviceNode)deviceNode).DeviceInfo.UID.Equals(uid)).FirstOrDefault();
                                }
                            }

                            if (node != null) break;
                        }

                        if (node != null) break;
                    }
                }
            });

            return node;
        }

        #endregion

        /// <summary>
        /// Detaches the network notification, drops the build data and tears down any running
        /// build. CancelAsync only sets CancellationPending, which stops the worker only where its
        /// DoWork code checks that flag. The completion handler is unhooked so it no longer reaches
        /// this model. The progress window is closed last, before the base class disposes.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                if (NetworkService != null)
                {
                    NetworkService.OnClientActiveNotification -= OnClientActiveNotification;
                }

                _NavigationData = null;

                // _Device belongs to the base class and is disposed here together with this model.
                if (_Device != null)
                {
                    _Device.Dispose();
                    _Device = null;
                }

                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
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
