/*
 * Opens a device widget chosen in the navigation tree and manages the stored tags behind it.
 * LoadWidgetAndPublishEvents first checks that a live device's serial port or TCP endpoint is
 * still there. It then resolves the node to use through GetLiveNodeTag, reconciles it with stored
 * tags, launches the device and loads the widget. For XTERS232 connections it writes a 64-byte
 * connection-log record to the actuator. The tag helpers count matching rows in a tag DataTable
 * for each protocol family, then let the user pick among duplicates, refresh an existing database
 * node, or overwrite or create a tag. They share _Device, LaunchedDeviceNode, Root, SelectedNode
 * and the LogConnectionDetails flag.
 */
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Core;
using DPI.Data;
using DPI.Network;
using DPI.Util;
using DPI.Windows;
using DPI.XTERS232;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Helpers;
using PRINENOR.Controls.Views.TagViews;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Runs in this order: connection check, node resolution, model filters, tag
        /// reconciliation, factory-password gate, device launch, communication check, optional
        /// connection log, then widget loading. Any failed step returns without raising an error,
        /// usually after showing a message box. A caller-supplied deviceNode skips the lookup from
        /// SelectedNode, but the connection check still reads SelectedNode.
        /// </summary>
        protected void LoadWidgetAndPublishEvents(string widgetName, bool isNodeDefinitionEventRequired = false, DeviceNode deviceNode = null, bool isFromTagManagement = false)
        {
            #region COM port check
            // The connection check applies only when the selected node is a DeviceNode tagged
            // Live, so database-tag nodes go straight on to resolution.
            if (SelectedNode != null && SelectedNode is DeviceNode)
            {
                if (SelectedNode.DeviceTag.Equals(DeviceTag.Live))
                {
                    if (((DeviceNode)SelectedNode).DeviceInfo.ContainsKey("CONNECTIONTYPE"))
                    {
                        // These five serial connection types are all checked against the same port
                        // list from GetModbusPorts. If the node's ComPort is no longer listed, the
                        // user is told which port was removed and nothing is launched.
                        if (((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtu") || ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") || ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.xters232.serial.rs232") || ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.rtsacp.serial.rtsacp") || ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485"))
                        {
                            if (!ComPortHelper.GetModbusPorts().Contains(SelectedNode.ComPort))
                            {
                                VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage"), SelectedNode.ComPort), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                                return;
                            }
                        }
                    }
                    // This is a separate if from the serial block above, so a HART node is checked
                    // against the list from GetHartPorts instead.
                    if (((DeviceNode)SelectedNode).DeviceInfo.ContainsKey("CONNECTIONTYPE") && ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202"))
                    {
                        if (!ComPortHelper.GetHartPorts().Contains(SelectedNode.ComPort))
                        {
                            VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_COMRemovedAndDiviceDisconnectedMessage"), SelectedNode.ComPort), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                            return;
                        }
                    }
                    else if (((DeviceNode)SelectedNode).DeviceInfo.ContainsKey("CONNECTIONTYPE") && ((DeviceNode)SelectedNode).DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.tcp"))
                    {
                        // For Modbus TCP the method aborts only when the ping fails and
                        // CheckAvailableTCPPort also returns false. If the ping succeeds, or
                        // IPADDRESS or TCPPORT is missing, it carries on. A TCPPORT value that is
                        // not numeric makes Convert.ToInt32 throw.
                        if (((DeviceNode)SelectedNode).DeviceInfo.ContainsKey("IPADDRESS"))
                        {
                            if (!ComPortHelper.PingHost((SelectedNode as DeviceNode).DeviceInfo["IPADDRESS"]))
                            {
                                if (((DeviceNode)SelectedNode).DeviceInfo.ContainsKey("TCPPORT"))
                                {
                                    if (!ComPortHelper.CheckAvailableTCPPort(Convert.ToInt32((SelectedNode as DeviceNode).DeviceInfo["TCPPORT"])))
                                    {
                                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_ConnectionRemovedAndDeviceDisconnectedMessage"), SelectedNode.Label), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // Without an explicit node, the live counterpart of SelectedNode is used. A
            // SelectedNode that is not a DeviceNode becomes null through "as", GetLiveNodeTag
            // returns null, and the method quietly stops.
            if (deviceNode == null)
            {
                deviceNode = GetLiveNodeTag((SelectedNode as DeviceNode));
                if (deviceNode == null)
                {
                    return;
                }
            }

            // TEC2Legacy devices are ignored with no message.
            if (deviceNode.DeviceInfo.ContainsKey("DeviceModel") && deviceNode.DeviceInfo["DeviceModel"].Equals("TEC2Legacy"))
            {
                return;
            }

            // IsDBDeviceOpened is set by GetLiveNodeTag when the resolved node is a database tag,
            // so this warning only fires for an unknown model opened from stored data.
            if (deviceNode.DeviceInfo.ContainsKey("DeviceModel") && deviceNode.DeviceInfo["DeviceModel"].Equals("AMSUNKNOWN") && deviceNode.IsDBDeviceOpened)
            {
                VAMessageBox.Show(ResourceProvider, ResourceProvider.GetString("res_TagDetailsIncomplete"), "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                return;
            }
            if (deviceNode.DeviceTag.Equals(DeviceTag.Live))
            {
                // Tag reconciliation is skipped when the node belongs to the device that is
                // already launched, that is, when the UIDs match. A false result from
                // HandleDataBaseTag means the user cancelled or the tag work failed, so nothing is
                // launched.
                if (_Device == null || _Device != null && deviceNode.DeviceInfo.UID != _Device.Identity.UID)
                {
                    if (!HandleDataBaseTag(deviceNode))
                    {
                        return;
                    }
                }
            }

            bool isLaunchWidgetSuccess = true;
            // The factory settings widget needs a password match and then a Yes in a warning
            // dialog. A wrong password clears isLaunchWidgetSuccess, so the method falls through
            // without launching. A No answer returns at once.
            if (widgetName.Equals("FactorySettingWidget"))
            {
                string Password = "FACTORY";

                VAPasswordDialog PasswordPromt = new VAPasswordDialog(AppLocalizationConverter.AppResourceProvider, Password, AppLocalizationConverter.AppResourceProvider.GetString("res_EnterFactoryPassword"));

                if (!PasswordPromt.PwdMatchStatus)
                {
                    isLaunchWidgetSuccess = false;
                }
                else
                {
                    if (VAMessageBox.Show_YesNo(AppLocalizationConverter.AppResourceProvider, "res_WarningFactorySettingsChange", "res_ApplicationTitle", MessageIcon.WarningIcon, true) == System.Windows.MessageBoxResult.No)
                    {
                        return;
                    }
                }

            }

            if (isLaunchWidgetSuccess)
            {
                // The returned flag is only used later to pick a widget-loading branch. Whether a
                // device exists is judged from _Device, which the launch call may set or leave
                // null.
                var isDeviceLaunched = LaunchDevice(deviceNode);
                if (_Device == null)
                {
                    return;
                }
                if (_Device != null)
                {
                    // Any status other than Success tears the session down. The network client for
                    // the current Windows user is disconnected, and _Device and _IsDeviceLaunched
                    // are cleared, so the next call starts with a fresh launch.
                    if (_Device.GetCommunicationStatus() != CommunicationStatus.Success)
                    {
                        VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                        Log.Info(string.Format("Actuator {0} is disconnected", _Device.Identity.DeviceTag));
                        var manager = _Device.UnityContainer.Resolve<INetworkService>();
                        if (manager != null)
                            manager.DisconnectClient(Environment.UserName);

                        _IsDeviceLaunched = false;
                        _Device = null;
                        return;
                    }
                    else
                    {
                        // Devices opened from a database node skip the compatibility check and
                        // connection logging, and _IsDeviceLaunched stays as it was.
                        if (_Device.IsDataBaseNodeSelected == false)
                        {
                            _Device.CompatibilityNumberCheck();
                            if (_Device != null && _Device.Identity != null)
                            {

                                // The type is read once through the identity indexer and once
                                // through the ConnectionType property. Either an RS232 or a
                                // Bluetooth XTERS232 link qualifies.
                                if (_Device.Identity["CONNECTIONTYPE"].Equals("dpi.xters232.serial.rs232") || _Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                                {
                                    // LogConnectionDetails is itself recomputed inside
                                    // MakeConnectionLogEntry after a successful write. Whether a
                                    // later launch logs therefore depends on the software version
                                    // read during the previous log.
                                    if (LogConnectionDetails)
                                    {
                                        MakeConnectionLogEntry(_Device.Identity["XTERS232_USERID"], _Device.Identity["OPERATOR_ID"], _Device.Identity["CONNECTIONTYPE"]);
                                    }
                                }
                            }
                            _IsDeviceLaunched = true;
                        }
                    }
                }
                // Copies the node's display string onto the device identity, so a tag renamed in
                // the tree is used from now on.
                if (_Device.Identity.DeviceTag != deviceNode.DisplayString)
                {
                    _Device.Identity.DeviceTag = deviceNode.DisplayString;
                }
                // The first branch covers normal navigation: same DeviceID, a different widget set
                // than the loaded one, and a call not made from tag management. Calling again with
                // the widget set already loaded matches neither branch, so nothing is reloaded.
                if (isDeviceLaunched && deviceNode.DeviceInfo.DeviceID == _Device.DeviceID && _Device.WidgetSetName != widgetName && !isFromTagManagement)
                {
                    if (isNodeDefinitionEventRequired)
                    {
                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnNodeDefinitionEvent", WidgetName = "OnNodeDefinitionEvent", ObjectNode = (deviceNode), PublishOwner = PublishType.Multiple });
                    }
                    LoadWidget(widgetName, deviceNode);
                }
                else if (((isDeviceLaunched) && (deviceNode.DeviceInfo.UID.Equals(_Device.Identity.UID)) && isFromTagManagement) && string.IsNullOrEmpty(_Device.WidgetSetName))
                {
                    // From tag management the widget loads only while no widget set is loaded yet.
                    // The published event names the icon-update widget instead of the
                    // node-definition one.
                    if (isNodeDefinitionEventRequired)
                    {
                        _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnNodeDefinitionEvent", WidgetName = "OnSelectedDBNodeIconUpdateEvent", ObjectNode = (deviceNode), PublishOwner = PublishType.Multiple });
                    }
                    LoadWidget(widgetName, deviceNode);
                    // isFromTagManagement is always true inside this branch, so this only sets
                    // IsSelected to true when it was not selected yet.
                    if (isFromTagManagement && !deviceNode.IsSelected)
                    {
                        deviceNode.IsSelected = isFromTagManagement;
                    }
                }
            }
        }
        #region Log Connection data
        /// <summary>
        /// Sends the record as one item named VA_AddConnectionLog through _Device.Write. Only the
        /// returned code is compared with StatusCode.Good.Code; results and diagnostics are not
        /// inspected. A failed write is logged and leaves LogConnectionDetails unchanged.
        /// </summary>
        private void MakeConnectionLogEntry(string XTERS232UserName, string OperatorID, string connectionType)
        {
            ItemResultCollection results = null;
            DiagnosticInfoCollection diagnostics = null;
            var valueCollection = new ItemValueCollection();
            valueCollection.Add(new ItemValue()
            {
                Name = "VA_AddConnectionLog",
                Value = ConnectionLogData(XTERS232UserName, OperatorID, connectionType)
            });
            if (_Device.Write(new OperationContext(), valueCollection, out results, out diagnostics) == StatusCode.Good.Code)
            {
                Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, string.Format("{0}.{1}.{2}", MethodBase.GetCurrentMethod().DeclaringType.Assembly.GetName().Name, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name), "Connection Logged to the Actuator successfully. ");

                //Check the actuator software version to decide whether connection details are logged
                if ((_Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36866)) || _Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36867)) || _Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36869)) || _Device.Identity["SOFTWAREVERSIONID"].Equals(Convert.ToString(36871))))
                {
                    // The flag becomes true only when SOFTWAREVERSIONID equals one of the four
                    // listed values compared as decimal strings. Any other version turns logging
                    // off for later launches.
                    LogConnectionDetails = true;
                }
                else
                {
                    LogConnectionDetails = false;

                }
            }
            else
            {
                Log.WriteMessage(Thread.CurrentThread.ManagedThreadId, string.Format("{0}.{1}.{2}", MethodBase.GetCurrentMethod().DeclaringType.Assembly.GetName().Name, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name), "Not able to log connection details to the Actuator.");
            }
        }

        /// <summary>
        /// Builds a fixed 64-byte record. Byte 0 holds the user id, the bytes from index 1 hold
        /// getDeviceID, bytes 25 to 48 hold the operator field, and byte 57 holds the link flag.
        /// Every other byte stays zero.
        /// </summary>
        private byte[] ConnectionLogData(string XTERS232UserName, string OperatorID, string connectionType)
        {
            byte[] myByteMessage = new byte[64];
            byte[] myOperatorMessage = new byte[24]; //Connection Log data Maxsize 24 Bytes

            byte myXTERS232UserName = 0;
            // TryParse leaves 0 when the text is not a number from 0 to 255. For example "7" gives
            // byte 7, while "300" or null gives 0.
            byte.TryParse(XTERS232UserName, out myXTERS232UserName);
            myByteMessage[0] = myXTERS232UserName;

            byte[] _deviceInfo = getDeviceID();
            // The whole device ID array is copied from index 1. The operator block is written
            // afterwards, so bytes 25 to 48 always end up holding the operator field.
            Array.Copy(_deviceInfo, 0, myByteMessage, 1, _deviceInfo.Length);

            if (!string.IsNullOrEmpty(OperatorID))
            {
                byte[] myOperatorMessageConvert = ConvertStringToByteArray(OperatorID);
                // The operator id is cut to 24 bytes, and a shorter id leaves the rest zero. For
                // example "ABC" fills bytes 25 to 27 with 0x41, 0x42 and 0x43, and bytes 28 to 48
                // stay 0.
                Array.Copy(myOperatorMessageConvert, 0, myOperatorMessage, 0, Math.Min(myOperatorMessageConvert.Length, myOperatorMessage.Length));
            }

            Array.Copy(myOperatorMessage, 0, myByteMessage, 25, myOperatorMessage.Length);// index 25 to 48

            // Byte 57 is 0 for a Bluetooth link and 1 for any other XTERS232 connection type.
            if (_Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
            {
                myByteMessage[57] = 0;
            }
            else
            {
                myByteMessage[57] = 1;
            }

            return myByteMessage;
        }
        private byte[] ConvertStringToByteArray(string StringToConvert)
        {
            // Code page 1252 gives exactly one byte per character. Characters outside that code
            // page are replaced by the encoder's default fallback, so the byte count always equals
            // the string length.
            Encoding enc = Encoding.GetEncoding(1252);
            return enc.GetBytes(StringToConvert);
        }
        #endregion
        #region Database Tag Management

        /// <summary>
        /// Returns the already launched node when _Device, LaunchedDeviceNode and the selected node
        /// all share one UID, and returns null for a null selection. Otherwise a Live selection is
        /// used as it is, and a database selection is swapped for its live counterpart when
        /// GetLiveNode finds one.
        /// </summary>
        public DeviceNode GetLiveNodeTag(DeviceNode selectedNode)
        {
            if (_Device != null && selectedNode != null && (LaunchedDeviceNode != null && LaunchedDeviceNode.DeviceInfo.UID.Equals(selectedNode.DeviceInfo.UID) && _Device.Identity.UID.Equals(selectedNode.DeviceInfo.UID)))
                return LaunchedDeviceNode;
            else if (selectedNode == null)
                return null;
            else
            {
                INode _DeviceNode = null; ;
                DeviceNode dNode = null;
                if (selectedNode.DeviceTag.Equals(DeviceTag.Live))
                {
                    dNode = selectedNode;
                }
                else
                {
                    _DeviceNode = GetLiveNode(selectedNode, false);
                    if (_DeviceNode != null && _DeviceNode is DeviceNode)
                    {
                        dNode = _DeviceNode as DeviceNode;
                    }
                }
                // When no live node exists, the selected node itself is used. A second lookup with
                // the flag set to true only decides whether UpdateDataBaseNode runs on that
                // selected node; the node it finds is not returned.
                if (dNode == null)
                {
                    dNode = selectedNode;
                    _DeviceNode = GetLiveNode(selectedNode, true);
                    if (_DeviceNode != null && _DeviceNode is DeviceNode)
                    {
                        UpdateDataBaseNode(dNode);
                    }
                }
                // Marks a node resolved from stored data so callers such as
                // LoadWidgetAndPublishEvents can tell it apart from a live connection.
                if (dNode.DeviceTag == DeviceTag.DataBase)
                    dNode.IsDBDeviceOpened = true;
                dNode.DisplayString = selectedNode.DisplayString;//Keeping just in case if the user has changed tag name, then update with the bew tag - this is for new tag on the fly or for logging in to existing live tag
                return dNode;
            }
        }

        /// <summary>
        /// For TEC2000, TEC2, Model500, RTS and EHO the result is "1" when ActuatorType equals the
        /// localized multi-turn text, "0" for any other non-empty value, and empty when it is
        /// empty. For example, model "RTS" with ActuatorType equal to res_MultiTurn gives "1". The
        /// other four listed models and any unlisted model give an empty string, and only the first
        /// group reads deviceNode.
        /// </summary>
        public string GetActuatorTypeFromModel(string model, DeviceNode deviceNode)
        {
            var ActuatorType = string.Empty;

            switch (model)
            {
                case "TEC2000":
                case "TEC2":
                case "Model500":
                case "RTS":
                case "EHO":
                    ActuatorType = (string.IsNullOrEmpty(deviceNode.DeviceInfo.ActuatorType)) ? string.Empty : (deviceNode.DeviceInfo.ActuatorType == ResourceProvider.GetString("res_MultiTurn")) ? "1" : "0";
                    break;
                case "HQDCM32":
                case "HQDCM33":
                case "M2CP":
                case "MPA":
                    ActuatorType = string.Empty; // Not mandatory property.
                    break;
            }

            return ActuatorType;
        }

        /// <summary>
        /// Yes overwrites the stored tag, No creates a separate new tag, and Cancel or closing the
        /// dialog returns false. The prompt names SelectedDeviceNode, not the deviceNode argument.
        /// Exceptions are logged and become false.
        /// </summary>
        private bool OverwriteOrCreateTag(DeviceNode deviceNode, DataTable tagTable)
        {
            bool result = true;
            try
            {
                string tagMessage = string.Format(ResourceProvider.GetString("res_NewTagConfirmation"), SelectedDeviceNode.Name);
                System.Windows.MessageBoxResult messageResult = VAMessageBox.Show_YesNoCancel(ResourceProvider, tagMessage, "res_ApplicationTitle", MessageIcon.WarningIcon, true);

                if (messageResult == System.Windows.MessageBoxResult.Yes)
                {
                    result = OverWriteDBTagInformation(deviceNode);
                }
                else if (messageResult == System.Windows.MessageBoxResult.No)
                {
                    result = CreateDataBaseTag(deviceNode, tagTable);
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("OverwriteOrCreateTag() :: Exception raised while creating tag or overwriting tag data." + ex.StackTrace, ex);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Looks up the stored node by the device's tag name and returns false if there is none. It
        /// deletes that node, publishes OnDeleteTagEvent so views drop it, and then creates the
        /// replacement from a freshly read "Tag" table. When _UpdateControlEvent is null nothing is
        /// deleted and true is returned.
        /// </summary>
        private bool OverWriteDBTagInformation(DeviceNode deviceNode)
        {
            bool result = true;
            try
            {
                if ((GetDBNode(deviceNode.DeviceInfo.DeviceTag) is INode DeviceNode) == false)
                {
                    return false;
                }
                if (_UpdateControlEvent != null)
                {
                    Guid dbNodeGuid = Guid.Empty;
                    // When the node's Guid text parses as a GUID the old node is looked up by
                    // Guid, otherwise by its string form. Both paths delete and publish in the
                    // same way.
                    if (Guid.TryParse(DeviceNode.Guid.ToString(), out dbNodeGuid))
                    {
                        var oldDeviceNode = GetDBNode(dbNodeGuid, false);
                        // If the old node cannot be found or deleted, false is returned and no new
                        // tag is created.
                        if (oldDeviceNode != null && DeleteNode(oldDeviceNode))
                        {
                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = oldDeviceNode.Guid.ToString(), ObjectNode = true });
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        var oldDeviceNode = GetDBNode(DeviceNode.Guid.ToString());
                        if (oldDeviceNode != null && DeleteNode(oldDeviceNode))
                        {
                            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnDeleteTagEvent", ObjectInfo = oldDeviceNode.Guid.ToString(), ObjectNode = true });
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //Create a new tag with modified name
                    return result = CreateDataBaseTag(deviceNode, Database.GetDataTable("Tag"));
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("OverWriteDBTagInformation() :: Exception raised while updating Tag table." + ex.StackTrace, ex);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Counts tag rows matching this device and branches on the count. Zero rows leads to the
        /// overwrite-or-create prompt. Exactly one row refreshes the stored node found by
        /// GetDBNode, or prompts if none is found. Two or more rows let the user choose in
        /// DatabaseTagSelection. Null arguments or exceptions give false.
        /// </summary>
        private bool HandleModbusDBTag(DeviceNode deviceNode, DataTable tagTable, string actuatorModel)
        {
            bool result = true;
            DeviceNode CurrentSelectedNode = deviceNode;
            try
            {
                if (deviceNode == null || tagTable == null)
                    return false;
                // Tag names match case-insensitively and ActuatorModel must match exactly.
                // ProtocolType must be "0" or "8", or "3" only over a Modbus Bluetooth connection.
                // For example, DisplayString "VALVE-01" matches a row tagged "valve-01". A null
                // ProtocolTag makes every row fail, so the count is 0.
                int ResultCount = tagTable.Select().Where(row => CurrentSelectedNode.ProtocolTag != null && CurrentSelectedNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() && row["ActuatorModel"].ToString() == actuatorModel && (row["ProtocolType"].ToString().Equals("0")
                        || row["ProtocolType"].ToString().Equals("8") || (row["ProtocolType"].ToString().Equals("3") && deviceNode.DeviceInfo.ConnectionType == "dpi.modbus.serial.bluetooth"))).Count();
                if (ResultCount > 0)
                {
                    if (ResultCount >= 2)
                    {
                        List<INode> dbNodeList = GetMultipleDBNodes(deviceNode);
                        if (dbNodeList == null)
                        {
                            result = false;
                            return result;
                        }
                        DatabaseTagSelection databaseTagSelection = new DatabaseTagSelection(UnityContainer, EventAggregator, ResourceProvider, Root, dbNodeList, deviceNode);
                        // Reads the selection view model's DeviceNode and IsNodeUpdated right
                        // after construction. When a node was chosen, it replaces the matching
                        // entry in Root under the protocol folder named by its ProtocolType.
                        deviceNode = databaseTagSelection.ViewModel.DeviceNode;
                        result = databaseTagSelection.ViewModel.IsNodeUpdated;
                        if (result)
                        {
                            UpdateDeviceNodeInRoot(Root, deviceNode.DeviceInfo.ProtocolType, deviceNode);
                        }
                        databaseTagSelection.Dispose();
                        databaseTagSelection = null;
                    }
                    else
                    {
                        INode dbTag = null;
                        dbTag = GetDBNode(deviceNode);
                        if (dbTag == null)
                        {
                            result = OverwriteOrCreateTag(deviceNode, tagTable);
                        }
                        else
                        {
                            // A stored match that is not a DeviceNode updates nothing, and result
                            // stays true.
                            if (dbTag != null && dbTag is DeviceNode)
                            {
                                UpdateDataBaseNode(((dbTag as DeviceNode)));
                                UpdateDeviceTagInfo(deviceNode);
                            }
                        }
                    }
                }
                else
                {
                    result = OverwriteOrCreateTag(deviceNode, tagTable);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("HandleModbusDBTag() :: Exception raised." + ex.StackTrace, ex);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Same flow as HandleModbusDBTag, but only rows with ProtocolType "4", or "5" over an
        /// XTERS232 Bluetooth connection, count as matches.
        /// </summary>
        private bool HandleXTERS232DBTag(DeviceNode deviceNode, DataTable tagTable, string actuatorModel)
        {
            bool result = true;
            DeviceNode CurrentSelectedNode = deviceNode;
            try
            {
                if (deviceNode == null || tagTable == null)
                    return false;
                int ResultCount = tagTable.Select().Where(row => CurrentSelectedNode.ProtocolTag != null && CurrentSelectedNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() && row["ActuatorModel"].ToString() == actuatorModel && (row["ProtocolType"].ToString().Equals("4")
                        || (row["ProtocolType"].ToString().Equals("5") && deviceNode.DeviceInfo.ConnectionType == "dpi.xters232.serial.bluetooth"))).Count();
                if (ResultCount > 0)
                {
                    if (ResultCount >= 2)
                    {
                        List<INode> dbNodeList = GetMultipleDBNodes(deviceNode);
                        if (dbNodeList == null)
                        {
                            result = false;
                            return result;
                        }
                        DatabaseTagSelection databaseTagSelection = new DatabaseTagSelection(UnityContainer, EventAggregator, ResourceProvider, Root, dbNodeList, deviceNode);
                        deviceNode = databaseTagSelection.ViewModel.DeviceNode;
                        result = databaseTagSelection.ViewModel.IsNodeUpdated;
                        if (result)
                        {
                            UpdateDeviceNodeInRoot(Root, deviceNode.DeviceInfo.ProtocolType, deviceNode);
                        }
                        databaseTagSelection.Dispose();
                        databaseTagSelection = null;
                    }
                    else
                    {
                        INode dbTag = null;
                        dbTag = GetDBNode(deviceNode);
                        if (dbTag == null)
                        {
                            result = OverwriteOrCreateTag(deviceNode, tagTable);
                        }
                        else
                        {
                            if (dbTag != null && dbTag is DeviceNode)
                            {
                                UpdateDataBaseNode(((dbTag as DeviceNode)));
                                UpdateDeviceTagInfo(deviceNode);
                            }
                        }
                    }
                }
                else
                {
                    result = OverwriteOrCreateTag(deviceNode, tagTable);
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are logged under the HandleModbusDBTag label, so log searches
                // for XTERS232 failures must use that text.
                Log.ErrorException("HandleModbusDBTag() :: Exception raised." + ex.StackTrace, ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same flow as HandleModbusDBTag. Rows with ProtocolType "6" count only over RTSACP
        /// Bluetooth and "7" only over the RTSACP serial link, so any other connection type finds
        /// no rows and goes to the prompt.
        /// </summary>
        private bool HandleRTSACPDBTag(DeviceNode deviceNode, DataTable tagTable, string actuatorModel)
        {
            bool result = true;
            DeviceNode CurrentSelectedNode = deviceNode;
            try
            {
                if (deviceNode == null || tagTable == null)
                    return false;
                int ResultCount = tagTable.Select().Where(row => CurrentSelectedNode.ProtocolTag != null && CurrentSelectedNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() && row["ActuatorModel"].ToString() == actuatorModel && ((row["ProtocolType"].ToString().Equals("6") && deviceNode.DeviceInfo.ConnectionType == "dpi.rtsacp.serial.bluetooth")
                        || (row["ProtocolType"].ToString().Equals("7") && deviceNode.DeviceInfo.ConnectionType == "dpi.rtsacp.serial.rtsacp"))).Count();
                if (ResultCount > 0)
                {
                    if (ResultCount >= 2)
                    {
                        List<INode> dbNodeList = GetMultipleDBNodes(deviceNode);
                        if (dbNodeList == null)
                        {
                            result = false;
                            return result;
                        }
                        DatabaseTagSelection databaseTagSelection = new DatabaseTagSelection(UnityContainer, EventAggregator, ResourceProvider, Root, dbNodeList, deviceNode);
                        deviceNode = databaseTagSelection.ViewModel.DeviceNode;
                        result = databaseTagSelection.ViewModel.IsNodeUpdated;
                        if (result)
                        {
                            UpdateDeviceNodeInRoot(Root, deviceNode.DeviceInfo.ProtocolType, deviceNode);
                        }
                        databaseTagSelection.Dispose();
                        databaseTagSelection = null;
                    }
                    else
                    {
                        INode dbTag = null;
                        dbTag = GetDBNode(deviceNode);
                        if (dbTag == null)
                        {
                            result = OverwriteOrCreateTag(deviceNode, tagTable);
                        }
                        else
                        {
                            if (dbTag != null && dbTag is DeviceNode)
                            {
                                UpdateDataBaseNode(((dbTag as DeviceNode)));
                                UpdateDeviceTagInfo(deviceNode);
                            }
                        }
                    }
                }
                else
                {
                    result = OverwriteOrCreateTag(deviceNode, tagTable);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("HandleRTSACPDBTag() :: Exception raised." + ex.StackTrace, ex);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Searches each project's first child labelled with ProtocolType for the entry whose UID
        /// equals SelectedDeviceNode's, not _DeviceNode's. A project with no children or no such
        /// protocol folder ends the whole search with break. The result is false only for a null
        /// root and true otherwise, even when nothing was replaced.
        /// </summary>
        private bool UpdateDeviceNodeInRoot(List<INode> _Root, string ProtocolType, DeviceNode _DeviceNode)
        {
            bool result = true;
            if (_Root == null)
                return result = false;
            foreach (INode projectNode in _Root.ToList())
            {
                if (projectNode.Childrens == null || projectNode.Childrens.Count <= 0)
                    break;
                var protocolNode = projectNode.Childrens.Where(N => N.Label.Equals(ProtocolType)).FirstOrDefault();
                if (protocolNode == null)
                    break;
                foreach (INode dbNode in protocolNode.Childrens.ToList())
                {
                    for (int i = 0; i < dbNode.Childrens.Count; i++)
                    {
                        if ((dbNode.Childrens[i] as DeviceNode).DeviceInfo.UID.Equals(SelectedDeviceNode.DeviceInfo.UID))
                        {
                            // Replaces the entry at the same index so tree order is kept, then
                            // marks it Live so it is treated as connected.
                            dbNode.Childrens[i] = _DeviceNode;
                            dbNode.Childrens[i].DeviceTag = DeviceTag.Live;
                            Root = _Root;

                            // Assigns Root and invokes Refresh once after the first replacement,
                            // then returns without looking at the other entries.
                            Refresh.Invoke();
                            return result;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Gathers stored device nodes whose display string (compared case-sensitively) and
        /// DeviceModel equal the given node's. For HART the HARTUNIQUEID must also match. Any
        /// ProtocolType other than Modbus, HART or Fieldbus adds nothing. Returns an empty list,
        /// not null, when Root is null.
        /// </summary>
        private List<INode> GetMultipleDBNodes(DeviceNode deviceNode)
        {
            List<INode> dbNodeList = new List<INode>();
            if (Root == null)
                return dbNodeList;
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    // Only the first DataBaseNode child of each root node is searched. Its
                    // children are protocol groups whose own children hold the devices.
                    var databaseNode = C.Childrens.Where(N =>
                                                N is DataBaseNode).FirstOrDefault();
                    if (databaseNode != null)
                    {
                        foreach (INode pNode in databaseNode.Childrens)
                        {
                            // The typed foreach casts every child to DeviceNode, so a child of any
                            // other type throws InvalidCastException, which the calling handlers
                            // catch and turn into false.
                            foreach (DeviceNode dNode in pNode.Childrens)
                            {
                                if (dNode.DisplayString.Equals(deviceNode.DisplayString) && dNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && deviceNode.DeviceInfo.ProtocolType.Equals("Modbus"))
                                {
                                    dbNodeList.Add(dNode);

                                }
                                else if (dNode.DisplayString.Equals(deviceNode.DisplayString) && dNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && dNode.DeviceInfo.HARTUNIQUEID.Equals(deviceNode.DeviceInfo.HARTUNIQUEID) && deviceNode.DeviceInfo.ProtocolType.Equals("HART"))
                                {
                                    dbNodeList.Add(dNode);
                                }
                                else if (dNode.DisplayString.Equals(deviceNode.DisplayString) && dNode.DeviceInfo.DeviceModel.Equals(deviceNode.DeviceInfo.DeviceModel) && deviceNode.DeviceInfo.ProtocolType.Equals("Fieldbus"))
                                {
                                    dbNodeList.Add(dNode);
                                }

                            }
                        }
                    }
                }
            });
            return dbNodeList;
        }
        #endregion
    }
}
