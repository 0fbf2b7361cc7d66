/*
 * Builds the device navigation tree behind a navigation view and fills its channel nodes with the
 * devices the network service is polling. A computer node is the single root. Below it sits one
 * node per protocol, taken from the communication settings in the stored preference, then one node
 * per configured channel or COM port. For the database protocol there is one directory per tag
 * subgroup, holding device nodes made from rows of the Tag table. The constructor must build the
 * tree before refreshing it, because the refresh walks Root, and it registers the finished root
 * node in the container. StopRDMSlave connects to every device polled on one channel and stops,
 * pauses and disconnects its data source.
 */
using DPI;
using DPI.Common;
using DPI.Core;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using DPI.Util;
using DPI.Windows;
using InTheHand.Net.Bluetooth;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls.ViewModels
{
    public partial class ProtocolNavigationViewModel : NavigationViewModel
    {
        #region Constructor

        /// <summary>
        /// The client notification handler is attached before the preference check, so it stays
        /// subscribed even when no preference exists and the rest of the setup is skipped.
        /// </summary>
        public ProtocolNavigationViewModel(IDPIContainer unityContainer, IEventAggregator eventAggregator, IResourceProvider resourceProvider)
            : base(unityContainer, eventAggregator, resourceProvider)
        {
            UnityContainer = unityContainer;

            // Network Property Changed event handler
            NetworkService.OnClientActiveNotification += OnClientActiveNotification;

            // The "as" cast yields null both when nothing is stored under this key and when the
            // stored object is not a Preference. Either case ends construction here, leaving the
            // tree unbuilt, _StatusUpdateEvent unassigned and no INode registered.
            Preference preference = GlobalSetting.GetSetting("PreferenceSetting") as Preference;
            if (preference == null)
                return;

            // BuildNavigationTree replaces Root with a new list and UpdateNavigationTree iterates
            // Root, so swapping these two calls would make the refresh walk a missing or stale
            // tree.
            BuildNavigationTree(preference);
            UpdateNavigationTree();

            // Expand the computer node
            SetExpandProperty();


            // Assigned here only after the tree has been built and expanded, on the path where a
            // preference exists.
            _StatusUpdateEvent = EventAggregator.GetEvent<StatusUpdateEvent>();

            // Root[0] is the computer node added by BuildNavigationTree, also when that method
            // logged an exception after creating it.
            UnityContainer.RegisterInstance<INode>(Root[0]);
        }

        /// <summary>
        /// Stop the rdm slave
        /// </summary>
        /// <param name="peripheralNode"></param>
        /// <returns></returns>
        protected bool StopRDMSlave(IOPeriPheralNode peripheralNode)
        {
            // Returns false only when the channel, its connection properties or the network
            // service is missing, when no polled device list comes back, or when an identity is
            // null. Otherwise it returns true, also after an exception was caught and logged, so
            // true does not prove that every device was stopped. Both locals are declared outside
            // the try and reset for each device; ConnectDevice fills deviceModel through its ref
            // argument.
            NamedProperties polledDeviceProperties = null;
            IDataSourceConnector deviceModel = null;
            try
            {
                if (peripheralNode == null || peripheralNode.ConnectionProperties == null || NetworkService == null)
                    return false;

                // Trying to connect all the devices in this IO channel
                List<string> polledDevices = NetworkService.GetPolledDeviceList(peripheralNode.ConnectionProperties.ToString());
                if (polledDevices == null)
                    return false;

                // Each polled entry is a string that DeviceIdentity.Split turns into an identity.
                // All entries are parsed before any connection is attempted, so a parse failure
                // reaches the catch before any device is touched.
                DeviceIdentifierList deviceIdentifierList = new DeviceIdentifierList();
                foreach (string polledDevice in polledDevices)
                    deviceIdentifierList.Add(DeviceIdentity.Split(polledDevice));


                // Each identity is used as a NamedProperties bag. A UserName entry with the
                // current Windows user name is added only when absent, and then the bag's string
                // form is handed to ConnectDevice.
                foreach (DeviceIdentity polledDeviceProperty in deviceIdentifierList)
                {
                    polledDeviceProperties = null;
                    deviceModel = null;

                    // Connect to the device
                    polledDeviceProperties = polledDeviceProperty;
                    // A null identity ends the whole method with false, so devices later in the
                    // list stay running while earlier ones have already been stopped.
                    if (polledDeviceProperties == null)
                        return false;

                    // Add the userName 
                    if (!polledDeviceProperties.Keys.Contains("UserName"))
                        polledDeviceProperties.Add("UserName", Environment.UserName);

                    // Connect device
                    OperationStatus ConnectionStatus = NetworkService.ConnectDevice(polledDeviceProperties.ToString(), ref deviceModel);
                    // A status that is not good skips this device without logging, and the loop
                    // continues with the next one.
                    if (StatusCode.IsGood(ConnectionStatus.StatusCode))
                    {
                        if (deviceModel != null && deviceModel.DataSource != null)
                        {
                            // Stop It First
                            deviceModel.DataSource.Stop();
                            // The order is stop, then pause polling, then disconnect, so the data
                            // source is halted before its connection is dropped.
                            deviceModel.DataSource.PausePolling();
                            deviceModel.DataSource.Disconnect();
                            // _DeviceUnityContainer and _Device are fields of this view model, not
                            // of the device in hand. The first device that is stopped disposes and
                            // clears them, and later devices find them already null.
                            if (_DeviceUnityContainer != null)
                            {
                                _DeviceUnityContainer.Dispose();
                                _DeviceUnityContainer = null;
                            }
                            _Device = null;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // The log source is built as assembly name, declaring type and method name joined
                // by dots; the method still returns true afterwards.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Error while stopping RDM slave mode", ex);

            }
            return true;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Build the navigation device tree structure from configured preference
        /// </summary>
        /// <param name="preference"></param>
        protected override void BuildNavigationTree(Preference preference)
        {
            // Declared outside the try so the catch can still attach a root node that was created
            // before the failure.
            ComputerNode rootNode = null;

            try
            {
                // Append computer node 
                Root = new List<INode>();
                
                // The root label's resource key defaults to the solo variant. ISSNAPON is tested
                // first, so when both application flags are set its key wins over the DTM one.
                string DCLlinkType = "res_DCMlinkSoloVersion";
                
                if(CurrentApplicationType.ISSNAPON)
                {
                    DCLlinkType = "res_DCMlinkDortaTroVersion";
                }
                else if(CurrentApplicationType.ISDTM)
                {
                    DCLlinkType = "res_DCMlinkDTMVersion";
                }
                
                // The string "1" is passed for the computer node and "2" for every protocol and
                // directory node. The cast gives null if CreateNode returns another type.
                rootNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ComputerNode), "1", "Computer",DCLlinkType, "ComputerIcon") as ComputerNode;


                // Selection points at the root before any protocol node exists.
                SelectedNode = rootNode;

                // Get Protoccols and bind it to the tree node
                GetProtocols(preference).ToList().ForEach(host =>
                                                          {
                                                              // Each host from GetProtocols becomes one child of
                                                              // the root, in the order GetProtocols lists them.
                                                              INode hostNode = null;

                                                              // Every host other than Database gets a
                                                              // ProtocolNode, with its label looked up from the
                                                              // host's resource key. The name checks below decide
                                                              // which channels hang under it; a host that matches
                                                              // none of them, such as LantavoAssistant, stays
                                                              // without children.
                                                              if (host.Name != "Database")
                                                              {
                                                                  hostNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(ProtocolNode), "2", host.Name, ResourceProvider.GetString(host.Label), host.IconName) as INode;

                                                                  if (hostNode != null && host.Name == "Modbus")
                                                                  {


                                                                      // Get modbus channels
                                                                      GetModbusComPorts(host, preference).ToList().ForEach(MP =>
                                                                              {
                                                                                  // CreateNode may return null for a setting, and that
                                                                                  // setting is then dropped. SetConnectionProperties
                                                                                  // runs before AddChild, so the node is complete when
                                                                                  // it enters the tree.
                                                                                  IOPeriPheralNode node = CreateNode(MP, "ModbusComPortIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });
                                                                  }
                                                                  if (hostNode != null && host.Name == "RS232")
                                                                  {


                                                                      // Get XTERS232 channels
                                                                      GetXTERS232ComPorts(host, preference).ToList().ForEach(S232P =>
                                                                              {
                                                                                  // RS232 channels reuse the Modbus COM port icon.
                                                                                  IOPeriPheralNode node = CreateNode(S232P, "ModbusComPortIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });
                                                                  }
                                                                  if (hostNode != null && host.Name == "RTSACP")
                                                                  {


                                                                      // Get RTSACP channels
                                                                      GetRTSACPComPorts(host, preference).ToList().ForEach(irP =>
                                                                              {
                                                                                  // RTSACP channels also reuse the Modbus COM port
                                                                                  // icon.
                                                                                  IOPeriPheralNode node = CreateNode(irP, "ModbusComPortIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });
                                                                  }

                                                                  // HART channels come from two lists under one HART
                                                                  // node, modems first and then multiplexers, each
                                                                  // with its own icon. GetProtocols adds this host
                                                                  // when either list exists.
                                                                  if (hostNode != null && host.Name == "HART")
                                                                  {

                                                                      // Get HartModem channels
                                                                      GetHartModemComPorts(host, preference).ToList().ForEach(HartPort =>
                                                                              {
                                                                                  IOPeriPheralNode node = CreateNode(HartPort, "HartModemComportIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });

                                                                      // Get HartMux channels
                                                                      GetHartMuxComPorts(host, preference).ToList().ForEach(HartPort =>
                                                                              {
                                                                                  IOPeriPheralNode node = CreateNode(HartPort, "HartMuxComportIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });
                                                                  }
                                                                  // Matched with Contains rather than equality, so any
                                                                  // host whose name includes Fieldbus takes this
                                                                  // branch.
                                                                  if (hostNode != null && host.Name.Contains("Fieldbus"))
                                                                  {
                                                                      // Get VelledexFieldbusInterface channels
                                                                      ObservableCollectionEx<VelledexFieldbusInterfaceSetting> velledexPorts = GetVelledexFieldbusPorts();
                                                                      ObservableCollectionEx<FieldBusNICardSetting> niCardPorts = GetNICardPorts();
                                                                      
                                                                      // With neither Velledex nor NI card settings
                                                                      // present, no Fieldbus channels are added at all.
                                                                      if (velledexPorts.Count > 0 || niCardPorts.Count > 0)
                                                                      {
                                                                          List<COMPortInfo> lstcomportinfo = COMPortInfo.GetCOMPortsInfo().ToList();
                                                                          // Nodes are made per system COM port. With Velledex
                                                                          // settings present, each port is paired with each
                                                                          // setting, so 3 COM ports and 2 settings give up to
                                                                          // 6 nodes, each carrying that setting's
                                                                          // AllowPoweredMode. Otherwise there is one node per
                                                                          // port with powered mode off. Both setting counts
                                                                          // are passed on, and CreateFieldbusNode may return
                                                                          // null to skip a pairing.
                                                                          lstcomportinfo.ForEach(portInfo => 
                                                                          { 
                                                                              if(velledexPorts !=null && velledexPorts.Count>0)
                                                                              {
                                                                                  velledexPorts.ToList().ForEach(velledexPortInfo =>
                                                                                  {
                                                                                      IOPortNode ioPortNode = CreateFieldbusNode(portInfo, velledexPortInfo.AllowPoweredMode, velledexPorts.Count, niCardPorts.Count);
                                                                                      if (ioPortNode != null)
                                                                                          hostNode.AddChild(ioPortNode);
                                                                                  });
                                                                              }
                                                                              else
                                                                              {
                                                                                  IOPortNode ioPortNode = CreateFieldbusNode(portInfo, false, velledexPorts.Count, niCardPorts.Count);
                                                                                  if (ioPortNode != null)
                                                                                      hostNode.AddChild(ioPortNode); 
                                                                              }
                                                                          });
                                                                      }
                                                                  }
                                                                  if (hostNode != null && host.Name == "Bluetooth")
                                                                  {
                                                                      // Get BluenetPort channels
                                                                      GetBluetoothPorts(host, preference).ToList().ForEach(BluetoothPort =>
                                                                              {
                                                                                  IOPeriPheralNode node = CreateNode(BluetoothPort, "BluetoothIcon");

                                                                                  if (node != null)
                                                                                  {
                                                                                      SetConnectionProperties(node);
                                                                                      hostNode.AddChild(node);
                                                                                  }
                                                                              });
                                                                  }
                                                              }
                                                              else if (Database != null)
                                                              {
                                                                  // The Tag table is read once, and every directory
                                                                  // then scans all of its rows, so the work grows with
                                                                  // rows times subgroups.
                                                                  DataTable dt = Database.GetDataTable("Tag");
                                                                  hostNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DataBaseNode), "2", host.Name, ResourceProvider.GetString(host.Label), host.IconName) as INode;

                                                                  // The directories come from the host's children as
                                                                  // GetProtocols built them: Unassigned first, then
                                                                  // the default group's subgroups.
                                                                  host.Childrens.ToList().ForEach(HC =>
                                                                  {

                                                                      DatabaseDirectoryNode hN = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(DatabaseDirectoryNode), "2", HC.Name, ResourceProvider.GetString(HC.Label), HC.IconName, DeviceTag.Tag) as DatabaseDirectoryNode;
                                                                      if (hN != null)
                                                                      {
                                                                          foreach (DataRow dataRow in dt.Rows)
                                                                          {

                                                                              // A row goes into a directory only when
                                                                              // GetSubGroupName returns exactly that directory's
                                                                              // Label. For Unassigned that label is the key
                                                                              // res_Unassigned; for other subgroups it is the
                                                                              // subgroup name itself. A row that matches no
                                                                              // directory appears nowhere.
                                                                              if (GetSubGroupName(dataRow).Equals(HC.Label))
                                                                              {
                                                                                  DeviceNode deviceNode = CreateDataBaseNode(dataRow, null);
                                                                                  if (deviceNode != null)
                                                                                      AddChildNode(hN, deviceNode, true, false);
                                                                              }
                                                                          }

                                                                          // The directory is attached even when no row
                                                                          // matched, so empty subgroups still appear.
                                                                          hostNode.AddChild(hN);
                                                                      }
                                                                  });
                                                              }
                                                              // Each host node is attached to the root in
                                                              // GetProtocols order.
                                                              rootNode.AddChild(hostNode);
                                                          });

                // The root joins Root only after all hosts are attached. If an exception occurs,
                // the catch adds it instead, so Root[0] can be a computer node carrying only the
                // hosts attached before the failure.
                Root.Add(rootNode);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
                // The Contains check keeps the root from being added twice when the exception came
                // after the Add above.
                if (Root != null && rootNode != null && !Root.Contains(rootNode))
                    Root.Add(rootNode);
            }

            
        }

        /// <summary>
        /// The logic to get the proper name for the database
        /// </summary>
        /// <param name="dataRow">tag detail</param>
        /// <returns></returns>
        private string GetGroupName(DataRow dataRow)
        {
            // Takes the first non-empty value of SubgroupLabel1 through SubgroupLabel4, in that
            // order, and falls back to res_Unassigned, the Unassigned directory's label. Example:
            // SubgroupLabel1 empty and SubgroupLabel2 "Pumps" give "Pumps", even if labels 3 or 4
            // are also set. A DBNull cell turns into an empty string through ToString, so it
            // counts as empty; a missing column makes the indexer throw.
            string groupName = "res_Unassigned";
            if (!string.IsNullOrEmpty(dataRow["SubgroupLabel1"].ToString()))
            {
                groupName = dataRow["SubgroupLabel1"].ToString();
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel2"].ToString()))
            {
                groupName = dataRow["SubgroupLabel2"].ToString();
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel3"].ToString()))
            {
                groupName = dataRow["SubgroupLabel3"].ToString();
            }
            else if (!string.IsNullOrEmpty(dataRow["SubgroupLabel4"].ToString()))
            {
                groupName = dataRow["SubgroupLabel4"].ToString();
            }
            
            return groupName;
        }

        private void AddDataBaseNode(DataRow dataRow, DatabaseDirectoryNode directoryNode)
        {
            // Does nothing when either argument is null. The new node is attached first and only
            // then published as OnDeviceNodeUpdateEvent, so listeners receive a node that is
            // already in the tree.
            if (dataRow != null && directoryNode != null)
            {
                DeviceNode deviceNode = CreateDataBaseNode(dataRow, null);
                directoryNode.AddChild(deviceNode);
                _UpdateControlEvent.Publish(new WidgetInfo { ObjectNode = deviceNode, EventName = "OnDeviceNodeUpdateEvent" });
            }
        }
        /// <summary>
        /// Update the navigation tree with connection/device properties
        /// </summary>
        private void UpdateNavigationTree()
        {
            // Walks exactly two levels below each root: root, then each host, then each host's
            // children, which are passed to RefreshNavigationTree. Nodes deeper down are not
            // visited.
            Root.ForEach(C =>
                         {
                             if (C.Childrens != null && C.Childrens.Count > 0)
                             {
                                 foreach (INode n in C.Childrens)
                                 {
                                     foreach (INode p in n.Childrens)
                                     {
                                         RefreshNavigationTree(p);
                                     }
                                 }
                             }
                         });
            // RefreshView runs once, after every channel has been refreshed, rather than once per
            // node.
            RefreshView();
        }

        private void RefreshNavigationTree(INode node)
        {
            // Nodes that are not an IOPeriPheralNode return here, so only channel nodes receive
            // device children.
            IOPeriPheralNode peripheralNode = node as IOPeriPheralNode;
            if (peripheralNode == null)
                return;

            DeviceIdentifierList polledDeviceList = GetPolledDeviceList(peripheralNode);
            if (polledDeviceList != null && polledDeviceList.Count > 0)
            {
                // One DeviceNode is made per polled identity. In RDM mode the node takes the
                // channel's Label and the identity's IPADDRESS entry; in any other mode it takes
                // the channel's ComPort and an empty IP address.
                polledDeviceList.ForEach(PD =>
                                         {
                                             // Create device node
                                             string label = node.Mode == InterfaceMode.RDM ? node.Label : node.ComPort;

                                             // If the TCP Ip address is not assigned yet then the device is not connected
                                             string ipAddress = node.Mode == InterfaceMode.RDM ? PD["IPADDRESS"] : string.Empty;
                                             // DisplayString and ProtocolTag both come from
                                             // DeviceTag, and the icon is chosen from IsSupported.
                                             DeviceNode dn = new DeviceNode(PD)
                                                             {
                                                                 DisplayString = PD.DeviceTag,
                                                                 Name = PD.DeviceModel,
                                                                 IsSupported = PD.IsSupported,
                                                                 Icon = GetDeviceNodeIcon(PD.IsSupported),
                                                                 ComPort = PD.Port,
                                                                 Address = PD.Address,
                                                                 IPAddress = ipAddress,
                                                                 Label = label,
                                                                 Mode = node.Mode,
                                                                 ProtocolTag = PD.DeviceTag
                                                             };


                                             // Add device node
                                             AddChildNode(peripheralNode, dn, true, false);
                                         });
            }
        }

        /// <summary>
        /// Get the host protocol settings from user preference
        /// </summary>
        /// <param name="preference">The user preference containing hosts/channels</param>
        /// <returns></returns>
        private ObservableCollectionEx<HostNode> GetProtocols(Preference preference)
        {
            // The order of additions here is the order of protocol nodes in the tree: Modbus,
            // Bluetooth, LantavoAssistant, RS232, RTSACP, HART, Fieldbus, and Database last. A
            // protocol is listed whenever its settings object is non-null, even if that object is
            // empty.
            var protocols = new ObservableCollectionEx<HostNode>();

            try
            {
                // With no communication settings the list comes back empty, so the tree gets no
                // Database node either.
                if (preference.CommunicationSetting == null)
                    return protocols;

                // Add modbus tag
                if (preference.CommunicationSetting.ModbusSettings != null)
                    protocols.Add(new HostNode { Name = "Modbus", Label = "res_Modbus", IconName = "ModbusIcon" });

                // Add bluetooth protocol
                if (preference.CommunicationSetting.BluetoothSettings != null)
                    protocols.Add(new HostNode { Name = "Bluetooth", Label = "res_Bluetooth", IconName = "BluetoothIcon" });

                // Add LantavoAssintant protocol
                if (preference.CommunicationSetting.LantavoAssistantSettings != null)
                    protocols.Add(new HostNode { Name = "LantavoAssistant", Label = "res_LantavoAssistant", IconName = "LantavoAssistantIcon" });
                // This host is named RS232 while its setting and resource key use XTERS232;
                // BuildNavigationTree matches on the name.
                if (preference.CommunicationSetting.XTERS232Settings != null)
                    protocols.Add(new HostNode { Name = "RS232", Label = "res_XTERS232", IconName = "XTERS232ProtcolIcon" });

                //Add Infrared protocol
                if (preference.CommunicationSetting.RTSACPSettings != null)
                    protocols.Add(new HostNode { Name = "RTSACP", Label = "res_RTSACP", IconName = "IrdaProtcolIcon" });

                // Add Hart protocol
                if (preference.CommunicationSetting.HartModemSettings != null || preference.CommunicationSetting.HartMuxSettings != null)
                    protocols.Add(new HostNode { Name = "HART", Label = "res_HART", IconName = "HartIcon" });

                // Add Fieldbus protocol
                if (preference.CommunicationSetting.VelledexFieldbusInterfacesettings != null || preference.CommunicationSetting.FieldBusNIcardSettings != null)
                    protocols.Add(new HostNode { Name = "Fieldbus", Label = "res_Fieldbus", IconName = "FieldBusIcon" });

                // Add database tag
                var db = new HostNode { Name = "Database", Label = "res_Database", IconName = "DatabaseIcon" };

                // Always add this Unassigned subgroup
                db.Childrens.Add(new HostNode { Name = "Unassigned", Label = "res_Unassigned", IconName = "DirectoryIcon" });

                // Add all the database group names
                if (BaseViewModel.UserData != null && BaseViewModel.UserData.DefaultGroup != null)
                {
                    // Subgroups are added only when user data and its default group exist;
                    // otherwise the Database host has only the Unassigned directory.
                    foreach (string subgroup in Database.GetSubGroups(BaseViewModel.UserData.DefaultGroup))
                    {

                        db.Childrens.Add(new HostNode { Name = subgroup, Label = subgroup, IconName = "DirectoryIcon" });
                    }

                }

                // Add database tags to the host protocol
                protocols.Add(db);
            }
            catch (Exception ex)
            {
                // After an exception, the hosts added so far are returned. A failure while reading
                // subgroups therefore drops the Database host while the earlier protocols remain.
                Log.ErrorException("Exception Occured while getting protocols from Preferences.xml", ex);
            }

            return protocols;
        }

        /// <summary>
        /// Follow the same pattern to get other protocol host settings
        /// </summary>
        /// <returns></returns>
        private ObservableCollectionEx<ModbusSetting> GetModbusComPorts(HostNode host, Preference preference)
        {
            // Copies the configured Modbus entries into a new collection, or returns an empty one
            // when the communication or Modbus settings are null. The RS232, RTSACP, HART modem
            // and HART mux getters below follow the same pattern for their own lists.
            var ports = new ObservableCollectionEx<ModbusSetting>();
            if (preference.CommunicationSetting == null || preference.CommunicationSetting.ModbusSettings == null)
                return ports;


            preference.CommunicationSetting.ModbusSettings.ToList().ForEach(M => ports.Add(M));

            return ports;
        }

        private ObservableCollectionEx<XTERS232Setting> GetXTERS232ComPorts(HostNode host, Preference preference)
        {
            var ports = new ObservableCollectionEx<XTERS232Setting>();
            if (preference.CommunicationSetting == null || preference.CommunicationSetting.XTERS232Settings == null)
                return ports;


            preference.CommunicationSetting.XTERS232Settings.ToList().ForEach(M => ports.Add(M));

            return ports;
        }
        private ObservableCollectionEx<RTSACPSetting> GetRTSACPComPorts(HostNode host, Preference preference)
        {
            var ports = new ObservableCollectionEx<RTSACPSetting>();
            if (preference.CommunicationSetting == null || preference.CommunicationSetting.RTSACPSettings == null)
                return ports;


            preference.CommunicationSetting.RTSACPSettings.ToList().ForEach(M => ports.Add(M));

            return ports;
        }
        private ObservableCollectionEx<HartModemSetting> GetHartModemComPorts(HostNode host, Preference preference)
        {
            var ports = new ObservableCollectionEx<HartModemSetting>();
            if (preference.CommunicationSetting == null || preference.CommunicationSetting.HartModemSettings == null)
                return ports;


            preference.CommunicationSetting.HartModemSettings.ToList().ForEach(M => ports.Add(M));

            return ports;
        }

        private ObservableCollectionEx<HartMuxSetting> GetHartMuxComPorts(HostNode host, Preference preference)
        {
            var ports = new ObservableCollectionEx<HartMuxSetting>();
            if (preference.CommunicationSetting == null || preference.CommunicationSetting.HartMuxSettings == null)
                return ports;


            preference.CommunicationSetting.HartMuxSettings.ToList().ForEach(M => ports.Add(M));

            return ports;
        }


        /// <summary>
        /// Returns an empty collection when no primary Bluetooth radio is available.
        /// BluetoothSettings is read without a null check; for calls from BuildNavigationTree it is
        /// non-null, because GetProtocols adds the Bluetooth host only in that case.
        /// </summary>
        private ObservableCollectionEx<BluetoothSetting> GetBluetoothPorts(HostNode host, Preference preference)
        {
            var ports = new ObservableCollectionEx<BluetoothSetting>();
            BluetoothRadio bluetoothRadio = BluetoothRadio.PrimaryRadio;
            if (bluetoothRadio == null)
                return ports;

            RadioMode radioMode = bluetoothRadio.Mode;
            // An empty configured list is replaced by one default entry built from the local
            // radio. Its name also serves as ComPort, and its address as ID.
            if (preference.CommunicationSetting.BluetoothSettings.Count != 0)
            {
                preference.CommunicationSetting.BluetoothSettings.ToList().ForEach(M => ports.Add(M));
                
            }
            else
            {
                //Adding Default Bluetooth settings 

                ports.Add(new BluetoothSetting()
                {
                    BT_Name = bluetoothRadio.Name,
                    BT_DeviceAddress = bluetoothRadio.LocalAddress.ToString(),
                    ComPort = bluetoothRadio.Name,
                    ID = bluetoothRadio.LocalAddress.ToString(),
                    Parity = "0",
                    StopBit = "1",
                    DataBit = "8",
                    Delay = "8000",
                    BaudRate = "8",
                    Mode = 10,
                    IsEnable = true
                });

            }
            

            return ports;
        }

        #endregion Private Methods
    }
}
