/*
 * Decides how a device node is written to the database "Tag" table, and keeps the database nodes
 * in the navigation tree in step with live devices. HandleDataBaseTag is the entry point: it loads
 * the Tag table and looks for rows whose tag equals the node's display name. If none exist it
 * calls CreateDataBaseTag, which fills a row, makes the name unique with SetNewTagName, stores the
 * row and publishes an add event. Otherwise it passes the node to a handler for its protocol,
 * which reuses a matching database node, asks the user to choose among several, or overwrites or
 * creates. The Root tree and Database are shared by all of these; the virtual lookups and
 * UpdateDeviceTagInfo do nothing here and are left to platform view models.
 */
using DPI;
using DPI.Common;
using DPI.HART;
using DPI.Modbus;
using DPI.Windows;
using DPI.XTERS;
using DPI.RTSACP;
using DPI.DTM.Hart;
using DPI.WMIHelpers;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using PRINENOR.Controls.CommonDataBuilder;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ExcelExports;
using PRINENOR.Controls.Providers;
using PRINENOR.Controls.Views;
using PRINENOR.Controls.Views.TagViews;
using PRINENOR.Database;
using PRINENOR.FF.DataAccess;
using PRINENOR.FF.Interface;
using PRINENOR.HART;
using System.Data;

namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// NavigationViewModel base class is base for WIN8 and WIN7 View Model classes.
    /// So, declare all comman properties and methods to access from WIN7/WIN8 ViewModel class.
    /// </summary>
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Handles a HART node whose display name already exists in the Tag table. It counts rows
        /// that match on name, HART unique ID, actuator model and protocol ID "1". Zero rows goes
        /// to OverwriteOrCreateTag, two or more rows opens a selection, and exactly one row reuses
        /// the node from GetDBNode. It returns false when the selection list is null or an
        /// exception occurs; in every other case it returns the handler's or the selection's
        /// result, or true.
        /// </summary>
        private bool HandleHARTDBTag(DeviceNode deviceNode, DataTable tagTable, string actuatorModel)
        {
            bool isNodeOverwritingOrCreation = true;
            try
            {
                // Only the tag comparison ignores case; the unique ID, model and protocol ID must
                // match exactly. For example, row "fv-101" matches node "FV-101", but unique ID
                // "abc" does not match "ABC". A null ProtocolTag or null HART unique ID makes the
                // count zero, so the node is sent to OverwriteOrCreateTag.
                int count = tagTable.Select().Where(row => deviceNode.ProtocolTag != null &&
                                                            deviceNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() &&
                                                            deviceNode.DeviceInfo.HARTUNIQUEID != null &&
                                                            row["HARTUniqueID"].ToString().Equals(deviceNode.DeviceInfo.HARTUNIQUEID) &&
                                                            row["ActuatorModel"].ToString().Equals(actuatorModel) &&
                                                            row["ProtocolType"].ToString().Equals("1")).Count();
                if (count > 0)
                {
                    // Several rows carry the same identity, so the user picks which database node
                    // to use through DatabaseTagSelection.
                    if (count >= 2)
                    {
                        List<INode> nodes = GetMultipleDBNodes(deviceNode);
                        // With no candidate list, nothing is changed and the caller is told the
                        // tag was not handled.
                        if (nodes == null)
                        {
                            isNodeOverwritingOrCreation = false;
                            return isNodeOverwritingOrCreation;
                        }

                        // The selection's view model supplies the chosen node and whether it was
                        // updated; deviceNode is replaced by that choice before Root is touched.
                        DatabaseTagSelection tagSelection = new DatabaseTagSelection(UnityContainer, EventAggregator,
                                                                                     ResourceProvider, Root, nodes, deviceNode);
                        deviceNode = tagSelection.ViewModel.DeviceNode;
                        isNodeOverwritingOrCreation = tagSelection.ViewModel.IsNodeUpdated;

                        if (isNodeOverwritingOrCreation)
                        {
                            // The tree is updated only when the selection reports a change, which
                            // keeps a cancelled choice from altering Root.
                            UpdateDeviceNodeInRoot(Root, deviceNode.DeviceInfo.ProtocolType, deviceNode);
                        }

                        // The selection is disposed whether or not anything was updated.
                        tagSelection.Dispose();
                        tagSelection = null;
                    }
                    else
                    {
                        // Exactly one match. GetDBNode returns null in this class, so here this
                        // branch ends in OverwriteOrCreateTag unless a derived view model
                        // overrides the lookup.
                        INode overNode = GetDBNode(deviceNode);
                        if (overNode == null)
                        {
                            isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
                        }
                        else if (overNode != null && overNode is DeviceNode)
                        {
                            // The existing database node is refreshed first, then the platform
                            // hook updates the tag display. The method then returns true without
                            // writing a new row. A non-DeviceNode result skips both calls and also
                            // returns true.
                            UpdateDataBaseNode(overNode as DeviceNode);
                            UpdateDeviceTagInfo(deviceNode);
                        }
                    }
                }
                else
                {
                    isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
                }
            }
            catch (Exception exce)
            {
                // The stack trace is added to the message. Returning false tells the caller that
                // no node was overwritten or created.
                Log.ErrorException("HandleHARTDBTag() :: Exception raised." + exce.StackTrace, exce);
                isNodeOverwritingOrCreation = false;
            }
            return isNodeOverwritingOrCreation;
        }

        /// <summary>
        /// Works like HandleHARTDBTag for Fieldbus nodes, with two differences: rows need protocol
        /// ID "2", and the HART unique ID is not compared. The branches for zero, one and several
        /// matches, and the false result on error or on a null candidate list, are the same.
        /// </summary>
        private bool HandleFFDBTag(DeviceNode deviceNode, DataTable tagTable, string actuatorModel)
        {
            bool isNodeOverwritingOrCreation = true;
            try
            {
                // The name is compared without case; the actuator model and protocol ID must match
                // exactly. A null ProtocolTag makes every row fail, so the count is zero.
                int count = tagTable.Select().Where(row => deviceNode.ProtocolTag != null &&
                                                           deviceNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() &&
                                                           row["ActuatorModel"].ToString().Equals(actuatorModel) &&
                                                           row["ProtocolType"].ToString().Equals("2")).Count();
                if (count > 0)
                {
                    if (count >= 2)
                    {
                        List<INode> nodes = GetMultipleDBNodes(deviceNode);
                        if (nodes == null)
                        {
                            isNodeOverwritingOrCreation = false;
                            return isNodeOverwritingOrCreation;
                        }

                        DatabaseTagSelection tagSelection = new DatabaseTagSelection(UnityContainer, EventAggregator,
                                                                                     ResourceProvider, Root, nodes, deviceNode);
                        deviceNode = tagSelection.ViewModel.DeviceNode;
                        isNodeOverwritingOrCreation = tagSelection.ViewModel.IsNodeUpdated;

                        if (isNodeOverwritingOrCreation)
                        {
                            UpdateDeviceNodeInRoot(Root, deviceNode.DeviceInfo.ProtocolType, deviceNode);
                        }

                        tagSelection.Dispose();
                        tagSelection = null;
                    }
                    else
                    {
                        INode overNode = GetDBNode(deviceNode);
                        if (overNode == null)
                        {
                            isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
                        }
                        else if (overNode != null && overNode is DeviceNode)
                        {
                            UpdateDataBaseNode(overNode as DeviceNode);
                            UpdateDeviceTagInfo(deviceNode);
                        }
                    }
                }
                else
                {
                    isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
                }
            }
            catch (Exception exce)
            {
                Log.ErrorException("HandleFFDBTag() :: Exception raised." + exce.StackTrace, exce);
                isNodeOverwritingOrCreation = false;
            }
            return isNodeOverwritingOrCreation;
        }

        /// <summary>
        /// SnapOn HART path for devices whose model is "AMSUNKNOWN". Rows match on name (ignoring
        /// case) and HART unique ID only; model and protocol are not checked. The method has no
        /// try/catch, so exceptions reach the caller of HandleDataBaseTag.
        /// </summary>
        private bool HandleSnapOnDBTag(DeviceNode deviceNode, DataTable tagTable)
        {
            bool isNodeOverwritingOrCreation = true;
            // A null HART unique ID never equals a row value, so it leads to OverwriteOrCreateTag.
            int count = tagTable.Select().Where(row => deviceNode.ProtocolTag != null &&
                                                       deviceNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower() &&
                                                       row["HARTUniqueID"].ToString().Equals(deviceNode.DeviceInfo.HARTUNIQUEID)).Count();
            if (count > 0)
            {
                // GetSnapOnDBBode compares display names with case, while the row match ignores
                // case. If a row matches but no registered node is found, the method returns true
                // and writes nothing.
                INode overNode = GetSnapOnDBBode(deviceNode);
                if (overNode != null && overNode is DeviceNode)
                {
                    UpdateDataBaseNode(overNode as DeviceNode);
                    UpdateDeviceTagInfo(deviceNode);
                }
            }
            else
            {
                isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
            }
            return isNodeOverwritingOrCreation;
        }

        /// <summary>
        /// SnapOn Fieldbus path. Any row whose tag equals the display name, ignoring case, counts
        /// as a match, whatever its model or protocol ID. Unlike the other handlers, there is no
        /// ProtocolTag null check.
        /// </summary>
        private bool HandleSnapOnFFDBTag(DeviceNode deviceNode, DataTable tagTable)
        {
            bool isNodeOverwritingOrCreation = true;
            // The caller only sends Fieldbus nodes here, so in practice only the name test decides
            // between reusing an existing node and OverwriteOrCreateTag.
            if (tagTable.Select().Any(row => row["Tag"].ToString().ToLower() == deviceNode.DisplayString.ToLower()) &&
                deviceNode.DeviceInfo.ProtocolType == "Fieldbus")
            {
                INode overNode = GetSnapOnDBBode(deviceNode);
                if (overNode != null && overNode is DeviceNode)
                {
                    UpdateDataBaseNode(overNode as DeviceNode);
                    UpdateDeviceTagInfo(deviceNode);
                }
            }
            else
            {
                isNodeOverwritingOrCreation = OverwriteOrCreateTag(deviceNode, tagTable);
            }
            return isNodeOverwritingOrCreation;
        }

        /// <summary>
        /// Returns false without touching the database when the node, its info, its model or its
        /// display name is missing. It returns true, without writing, when the Tag table is null.
        /// Otherwise it returns whatever the chosen handler or CreateDataBaseTag returns.
        /// </summary>
        protected bool HandleDataBaseTag(DeviceNode deviceNode)
        {
            bool isNodeOverwritingOrCreation = true;
            // Copied into a local so the row filter below captures a fixed reference.
            DeviceNode CurrentSelectedNode = deviceNode;

            if (deviceNode == null || deviceNode.DeviceInfo == null ||
                string.IsNullOrEmpty(deviceNode.DeviceInfo.DeviceModel) ||
                string.IsNullOrEmpty(deviceNode.DisplayString))
            {
                return false;
            }

            DataTable tagTable = Database.GetDataTable("Tag");
            // Turned into a string here because the protocol handlers compare it with the
            // ActuatorModel column as text.
            string actuatorModel = GetModelFromActuatorModel(deviceNode.DeviceInfo.DeviceModel).ToString();

            if (tagTable != null)
            {
                // The first pass matches on name only, ignoring case. A null ProtocolTag makes the
                // list empty, so such a node is always created as a new tag.
                List<DataRow> dataRow = tagTable.Select().Where(row => CurrentSelectedNode.ProtocolTag != null && 
                                                                                      CurrentSelectedNode.DisplayString.ToLower() == row["Tag"].ToString().ToLower()).ToList();
                if (dataRow.Count > 0)
                {
                    // The protocol checks run in order and the first match returns. A Bluetooth
                    // connection type with the matching connection string is handled like its
                    // wired protocol.
                    if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Modbus.ToString() ||
                        deviceNode.DeviceInfo.ConnectionType == "dpi.modbus.serial.bluetooth")
                    {
                        return HandleModbusDBTag(deviceNode, tagTable, actuatorModel);
                    }

                    if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RS232.ToString() ||
                        deviceNode.DeviceInfo.ConnectionType == "dpi.xters232.serial.bluetooth")
                    {
                        return HandleXTERS232DBTag(deviceNode, tagTable, actuatorModel);
                    }

                    if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RTSACP.ToString() ||
                        deviceNode.DeviceInfo.ConnectionType == "dpi.rtsacp.serial.bluetooth")
                    {
                        return HandleRTSACPDBTag(deviceNode, tagTable, actuatorModel);
                    }

                    // DeviceInfo is read as a string dictionary to check the raw "DeviceModel"
                    // key. Only a SnapOn application with model "AMSUNKNOWN" takes the SnapOn
                    // handler; every other HART node takes HandleHARTDBTag.
                    if (deviceNode.DeviceInfo.ProtocolType == "HART")
                    {
                        if (CurrentApplicationType.ISSNAPON &&
                                                (deviceNode.DeviceInfo as Dictionary<string, string>).ContainsKey("DeviceModel") &&
                                                ((Dictionary<string, string>)deviceNode.DeviceInfo)["DeviceModel"].Equals("AMSUNKNOWN"))
                        {
                            return HandleSnapOnDBTag(deviceNode, tagTable);
                        }
                        else
                        {
                            return HandleHARTDBTag(deviceNode, tagTable, actuatorModel);
                        }
                    }

                    if (deviceNode.DeviceInfo.ProtocolType == "Fieldbus")
                    {
                        if (CurrentApplicationType.ISSNAPON && (deviceNode.DeviceInfo as Dictionary<string, string>).ContainsKey("DeviceModel") &&
                                                ((Dictionary<string, string>)deviceNode.DeviceInfo)["DeviceModel"].Equals("AMSUNKNOWN"))
                        {
                            return HandleSnapOnFFDBTag(deviceNode, tagTable);
                        }
                        else
                        {
                            return HandleFFDBTag(deviceNode, tagTable, actuatorModel);
                        }
                    }
                }
                else
                {
                    // No row has this name, so a new tag row is created directly.
                    isNodeOverwritingOrCreation = CreateDataBaseTag(deviceNode, tagTable);
                }
            }
            return isNodeOverwritingOrCreation;
        }

        /// <summary>
        /// Pushes a live device's info into every matching database DeviceNode in the tree. It also
        /// copies that node's display name back onto the live node and refreshes the node's
        /// protocol icon. Nothing happens when Root is null.
        /// </summary>
        protected void UpdateDeviceDBTag(DeviceNode deviceNode)
        {
            if (Root == null)
            {
                return;
            }

            try
            {
                foreach (var rootNode in this.Root)
                {
                    // Only the first DataBaseNode under each root is searched. A root without one
                    // is skipped.
                    var databaseNode = rootNode.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    if (databaseNode == null)
                    {
                        continue;
                    }
                    // Database nodes sit two levels below the DataBaseNode. Each child there is
                    // cast to DeviceNode by the foreach; a failed cast throws and is caught by the
                    // handler below.
                    foreach (var dbNode in databaseNode.Childrens)
                    {
                        foreach (DeviceNode destinationDeviceNode in dbNode.Childrens)
                        {
                            // Modbus pairs must agree on protocol, device tag, model and UID. Each
                            // branch's break leaves only the innermost loop, so other groups and
                            // roots are still searched and several database nodes can be updated.
                            if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Modbus.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Modbus.ToString() &&
                                destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                // The database node takes the live info, while the live node takes
                                // the stored display name, so the tree keeps the database tag
                                // text.
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                // The icon is chosen from the protocol ID of the live connection
                                // type. A null model is passed because only the connection type
                                // matters for the icon.
                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.HART.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.HART.ToString() &&
                                destinationDeviceNode.DeviceInfo.HARTUNIQUEID == deviceNode.DeviceInfo.HARTUNIQUEID &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RS232.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RS232.ToString() &&
                                destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Bluetooth.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.XTERS232OverBluetooth.ToString() &&
                                destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Bluetooth.ToString() &&
                                 destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.ModbusOverBluetooth.ToString() &&
                                 destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                 destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                 destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.Bluetooth.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RTSACPOverBluetooth.ToString() &&
                                destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (deviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RTSACP.ToString() &&
                                destinationDeviceNode.DeviceInfo.ProtocolType == DeviceConstants.Protocol.RTSACP.ToString() &&
                                destinationDeviceNode.DeviceInfo.DeviceTag == deviceNode.DeviceInfo.DeviceTag &&
                                destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel &&
                                destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID)
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                            else if (destinationDeviceNode.ProtocolTag == deviceNode.ProtocolTag
                                    && destinationDeviceNode.DeviceInfo.DeviceModel == deviceNode.DeviceInfo.DeviceModel
                                    && destinationDeviceNode.DeviceInfo.Address == deviceNode.DeviceInfo.Address
                                    && destinationDeviceNode.DeviceInfo.UID == deviceNode.DeviceInfo.UID
                                    && (string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.ActuatorType) || destinationDeviceNode.DeviceInfo.ActuatorType == deviceNode.DeviceInfo.ActuatorType))
                            {
                                destinationDeviceNode.DeviceInfo = deviceNode.DeviceInfo;
                                deviceNode.DisplayString = destinationDeviceNode.DisplayString;

                                string iconName = GetProtocolIcon(GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, null));
                                destinationDeviceNode.Icon2 = GetIcon(iconName);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions, including a failed DeviceNode cast, are logged with the thread ID
                // and method path and are not rethrown.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                     "UpdateDeviceTagInfo() :: Exception raised", exception);
            }
        }

        /// <summary>
        /// Called by every handler right after UpdateDataBaseNode when an existing database node is
        /// reused.
        /// </summary>
        protected virtual void UpdateDeviceTagInfo(DeviceNode deviceNode)
        {
            //Need to implement as per the viewmodel's platform
        }

        /// <summary>
        /// Builds and stores a new Tag row for the node and publishes OnAddNewTagEvent with a
        /// database node built from it. It returns false only for a null node; in every other case
        /// it returns true.
        /// </summary>
        protected bool CreateDataBaseTag(DeviceNode deviceNode, DataTable tagTable)
        {
            if (deviceNode == null)
            {
                return false;
            }

            // The row starts with only the protocol-specific tag column filled.
            DataRow tagRow = GetProtocolUpdateTag(deviceNode);

            if (tagTable != null)
            {
                // Renaming happens only on an exact match that ignores case. For example, an
                // existing "PV-1" makes a new "pv-1" become "pv-1-001". An existing "PV-10" only
                // contains "pv-1", so "pv-1" is kept. Every branch writes the final display name
                // into the row.
                if (tagTable.Select().Where(row => row["Tag"].ToString().ToLower().Contains(deviceNode.DisplayString.ToLower())).FirstOrDefault() != null)
                {
                    if (tagTable.Select().Any(row => row["Tag"].ToString().Equals(deviceNode.DisplayString, StringComparison.OrdinalIgnoreCase)))
                    {
                        // The display name and the device tag are both renamed, so the node and
                        // its info agree with the stored row.
                        deviceNode.DisplayString = deviceNode.DeviceInfo.DeviceTag = SetNewTagName(tagTable, deviceNode.DisplayString);
                    }
                    tagRow["Tag"] = deviceNode.DisplayString;
                }
                else
                {
                    tagRow["Tag"] = deviceNode.DisplayString;
                }
            }
            else
            {
                tagRow["Tag"] = deviceNode.DisplayString;
            }

            // The owner is filled only when the key is missing or empty. SnapOn and DTM
            // applications use the node's user; other applications use the Windows login.
            if (!(deviceNode.DeviceInfo as Dictionary<string, string>).ContainsKey("UserName") || string.IsNullOrEmpty(((Dictionary<string, string>)deviceNode.DeviceInfo)["UserName"]))
            {
                deviceNode.DeviceInfo.UserName = CurrentApplicationType.ISSNAPON || CurrentApplicationType.ISDTM ? deviceNode.UserName : Environment.UserName;
            }

            // The creator is always the Windows login, even when UserName came from the node.
            tagRow["Creator"] = Environment.UserName;
            tagRow["ActuatorPollingAddress"] = deviceNode.DeviceInfo.Address;
            // This ID is what the HART and Fieldbus handlers later compare as "1" and "2".
            tagRow["ProtocolType"] = GetProtocolIDByConnectionType(deviceNode.DeviceInfo.ConnectionType, deviceNode.DeviceInfo.DeviceModel);
            tagRow["ActuatorModel"] = GetModelFromActuatorModel(deviceNode.DeviceInfo.DeviceModel);
            // Local time, not UTC.
            tagRow["LastUpdated"] = DateTime.Now;
            tagRow["ActuatorSerialNumber"] = deviceNode.DeviceInfo.SerialNumber;
            tagRow["DeviceRevision"] = deviceNode.DeviceInfo.SoftwareRevision;
            tagRow["Mode"] = deviceNode.Mode;

            // The parameter-set version is written only when the key exists and holds a value;
            // otherwise the column keeps the value GetRow gave it.
            if ((deviceNode.DeviceInfo as Dictionary<string, string>).ContainsKey("PARAMETERSETVERSION") && !string.IsNullOrEmpty(deviceNode.DeviceInfo.ParameterSetVersion))
            {
                tagRow["ParameterSetVersion"] = deviceNode.DeviceInfo.ParameterSetVersion;
            }

            // A custom icon sets the flag to 1 and stores the image as JPEG bytes.
            if (deviceNode.CustomIcon != null)
            {
                tagRow["UseDefaultActuatorIcon"] = 1;
                tagRow["CustomIconNumber"] = ImageToByte(deviceNode.CustomIcon as BitmapImage);
            }

            // The HART unique ID is stored only for these four HART-style connection strings,
            // compared exactly with case.
            if (deviceNode.DeviceInfo.ConnectionType.Equals("dpi.SnapOn.Hart") ||
                deviceNode.DeviceInfo.ConnectionType.Equals("dpi.hart.serial.bel202") ||
                deviceNode.DeviceInfo.ConnectionType.Equals("dpi.multiplexer.rs485") ||
                deviceNode.DeviceInfo.ConnectionType.Equals("dpi.dtm.hart"))
            {
                tagRow["HARTUniqueID"] = deviceNode.DeviceInfo.HARTUNIQUEID;
            }

            if (!string.IsNullOrWhiteSpace(deviceNode.DeviceInfo.ActuatorType))
            {
                // 0 means the type equals the localized quarter-turn text; any other non-blank
                // type gives 1.
                tagRow["ActuatorType"] = deviceNode.DeviceInfo.ActuatorType == ResourceProvider.GetString("res_QuarterTurn") ? 0 : 1;
            }

            // The row is added through Database by its item array, and only then is the add event
            // published. Subscribers therefore see a tag that already exists in the table.
            Database.AddRows("Tag", new List<object[]>() { tagRow.ItemArray });
            _UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnAddNewTagEvent", ObjectNode = CreateDataBaseNode(deviceNode) });
            return true;
        }

        /// <summary>
        /// Encodes one frame of the bitmap as JPEG, which is lossy, in a memory stream and returns
        /// the bytes. The stream is disposed after ToArray has copied them out.
        /// </summary>
        public byte[] ImageToByte(BitmapImage imageSource)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageSource));
            using (MemoryStream ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Finds an unused tag name by adding or advancing a three-digit "-NNN" counter, checking
        /// the table ignoring case and recursing until a free name is found.
        /// </summary>
        private string SetNewTagName(DataTable tagTable, string tagName)
        {
            string updatedTagName = tagName;
            // The name is split on every hyphen. Only the last part can be the counter.
            string[] nameParts = tagName.Split(new char[] { '-' });
            if (nameParts.Length > 1)
            {
                string lastPart = nameParts[nameParts.Length - 1];
                long result;
                int tagNumberIndex = 1;
                // A last part counts as a counter only if it has exactly three characters and
                // parses. For example, "Valve-007" becomes "Valve-008". "A-B" and "A-12" get a new
                // counter: "A-B-001" and "A-12-001".
                if (long.TryParse(lastPart, out result) && lastPart.Length == 3)
                {
                    result += 1L;
                    // tagNumberIndex is the number of leading parts kept as the prefix. It
                    // excludes the counter when one is being advanced.
                    tagNumberIndex = nameParts.Length - 1;
                }
                else
                {
                    result = 1L;
                    tagNumberIndex = nameParts.Length;
                }

                string aPreastring = string.Empty;
                for (int i = 0; i < tagNumberIndex; i++)
                {
                    // No hyphen is added while the prefix is still blank, so leading empty parts
                    // vanish. For example, "-abc" becomes "abc-001".
                    if (string.IsNullOrWhiteSpace(aPreastring))
                    {
                        aPreastring += nameParts[i];
                    }
                    else
                    {
                        aPreastring = aPreastring + "-" + nameParts[i];
                    }
                }


                // Past 999 the counter prints with four digits. For example, "T-999" becomes
                // "T-1000". If "T-1000" is taken, the next call does not see a three-digit counter
                // and yields "T-1000-001".
                updatedTagName = aPreastring + "-" + string.Format("{0:000}", result);
                if (tagTable.Select().Any(row => row["Tag"].ToString().ToLower() == updatedTagName.ToLower()))
                {
                    // The name is taken, so it is retried from the new name and the counter moves
                    // up one more, e.g. "Valve-008" to "Valve-009".
                    return SetNewTagName(tagTable, updatedTagName);
                }
                else
                {
                    updatedTagName = aPreastring + "-" + string.Format("{0:000}", result);
                }
            }
            else
            {
                // A name with no hyphen starts at "-001". For example, "Valve" becomes
                // "Valve-001", and "Valve-002" if that is taken.
                updatedTagName = nameParts[0] + "-" + string.Format("{0:000}", Convert.ToInt64(1));
                if (tagTable.Select().Any(row => row["Tag"].ToString().ToLower() == updatedTagName.ToLower()))
                {
                    return SetNewTagName(tagTable, updatedTagName);
                }
                else
                {
                    updatedTagName = nameParts[0] + "-" + string.Format("{0:000}", 1);
                }

            }
            return updatedTagName;
        }

        /// <summary>
        /// Starts from the "Tag" row returned by Database.GetRow and fills exactly one protocol tag
        /// column. The column is chosen in the order Fieldbus, HART, Modbus, RS232, RTSACP.
        /// ProtocolTag is used when it has a value, otherwise DeviceInfo.DeviceTag.
        /// </summary>
        private DataRow GetProtocolUpdateTag(DeviceNode deviceNode)
        {
            DataRow tagRow = Database.GetRow("Tag", "Tag", string.Empty, "");
            // Other protocols leave every protocol tag column as GetRow returned it.
            if (deviceNode.DeviceInfo.ProtocolType.Equals("Fieldbus"))
            {
                tagRow["FFTag"] = string.IsNullOrEmpty(deviceNode.ProtocolTag) ? deviceNode.DeviceInfo.DeviceTag : deviceNode.ProtocolTag;
            }
            else if (deviceNode.DeviceInfo.ProtocolType.Equals("HART"))
            {
                tagRow["HARTTag"] = string.IsNullOrEmpty(deviceNode.ProtocolTag) ? deviceNode.DeviceInfo.DeviceTag : deviceNode.ProtocolTag;
            }
            else if (deviceNode.DeviceInfo.ProtocolType.Equals(DeviceConstants.Protocol.Modbus.ToString()) || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.modbus.serial.bluetooth"))
            {
                tagRow["ModbusTag"] = string.IsNullOrEmpty(deviceNode.ProtocolTag) ? deviceNode.DeviceInfo.DeviceTag : deviceNode.ProtocolTag;
            }
            else if (deviceNode.DeviceInfo.ProtocolType.Equals(DeviceConstants.Protocol.RS232.ToString()) || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
            {
                tagRow["XTERS232Tag"] = string.IsNullOrEmpty(deviceNode.ProtocolTag) ? deviceNode.DeviceInfo.DeviceTag : deviceNode.ProtocolTag;
            }
            else if (deviceNode.DeviceInfo.ProtocolType.Equals(DeviceConstants.Protocol.RTSACP.ToString()) || deviceNode.DeviceInfo.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
            {
                tagRow["RTSACPTag"] = string.IsNullOrEmpty(deviceNode.ProtocolTag) ? deviceNode.DeviceInfo.DeviceTag : deviceNode.ProtocolTag;
            }
            return tagRow;
        }

        /// <summary>
        /// Remove device nodes from navigation tree by COM port Number.
        /// </summary>
        /// <param name="comPort">COM port number.</param>
        public virtual void ClearNodesInNavigationTree(string comPort)
        {
            // Roots are judged by their first child only. A root whose first child is a
            // DatabaseDirectoryNode is skipped, so nodes under database roots are left alone.
            Root.ForEach(R =>
            {
                if (R.Childrens != null && R.Childrens.Count > 0 && !(R.Childrens[0] is DatabaseDirectoryNode))
                {
                    // A child matches when either its COM port or its label equals the given text.
                    // ToList takes a snapshot first, so removing children does not change the
                    // sequence being walked.
                    this.RemoveDeviceNode(R, R.Childrens.Where(P => P.ComPort == comPort || P.Label == comPort).ToList());
                }
            });
        }

        /// <summary>
        /// Remove device nodes from navigation tree.
        /// </summary>
        /// <param name="parentNode">Device node parent node.</param>
        /// <param name="list">List of device nods to remove.</param>
        private void RemoveDeviceNode(INode parentNode, List<INode> list)
        {
            if (list == null || list.Count <= 0)
            {
                return;
            }

            // Each entry is cast to DeviceNode before being passed to the single-node overload.
            list.ForEach(D => this.RemoveDeviceNode(parentNode, D as DeviceNode));
        }

        /// <summary>
        /// Remove device nodes from navigation tree.
        /// </summary>
        /// <param name="parentNode">Device node parent node.</param>
        /// <param name="removeNode">Device node to remove.</param>
        private void RemoveDeviceNode(INode parentNode, DeviceNode removeNode)
        {
            // Only SNAPON nodes are removed; other matched nodes stay in the tree. The view is
            // refreshed after each removal, not once at the end.
            if (removeNode.DeviceTag == DeviceTag.SNAPON)
            {
                parentNode.RemoveChild(removeNode);
                this.RefreshView();
            }
        }

        /// <summary>
        /// Update navigation tree view.
        /// </summary>
        public virtual void RefreshView()
        {
            // Does nothing when no handler is attached to Refresh.
            if (this.Refresh != null)
                this.Refresh();
        }

        /// <summary>
        /// Updates current signed in user to selected device node.
        /// </summary>
        public virtual void UpdateUserName()
        {
            // Copies the signed-in user's name onto the selected node only when both a selection
            // and user data exist.
            if (_SelectedNode != null && UserData != null)
            {
                SelectedNode.UserName = UserData.Name;
            }
        }

        /// <summary>
        /// Gets the registered database node whose tag matches the device node.
        /// </summary>
        /// <param name="deviceNode"></param>
        /// <returns></returns>
        private INode GetSnapOnDBBode(DeviceNode deviceNode)
        {
            // Searches the first DataBaseNode under each root and only its direct children. A
            // child must be tagged REGISTERED and have a display string equal to the node's, with
            // case. Returns null when Root is null or nothing matches.
            INode overWrittenNode = null;
            if (Root == null)
            {
                return overWrittenNode;
            }
            Root.ForEach(C =>
            {
                if (C.Childrens != null && C.Childrens.Count > 0)
                {
                    INode registrationNode = C.Childrens.Where(N => N is DataBaseNode).FirstOrDefault();
                    if (registrationNode != null)
                    {
                        foreach (DeviceNode dbNode in registrationNode.Childrens)
                        {
                            // ForEach does not stop after a match. Later roots stop at their first
                            // non-matching child, so the found node is kept unless a later root's
                            // first child also matches and replaces it.
                            if (dbNode.DeviceTag == DeviceTag.REGISTERED && dbNode.DisplayString.Equals(deviceNode.DisplayString))
                            {
                                overWrittenNode = dbNode;
                                break;
                            }
                            else if (overWrittenNode != null)
                            {
                                break;
                            }
                        }
                    }
                }
            });
            return overWrittenNode;
        }

        /// <summary>
        /// These lookups return null in this class. Callers here treat null as "no existing node",
        /// so derived view models must override them to supply real results.
        /// </summary>
        public virtual INode GetDBNode(string tagName)
        {
            return null;
        }

        /// <summary>
        /// isUid is not used by this base version.
        /// </summary>
        public virtual INode GetDBNode(Guid tagID, bool isUid = false)
        {
            return null;
        }

        public virtual INode GetDBNode(DeviceNode deviceNode)
        {
            return null;
        }

        /// <summary>
        /// isCompareTagOnly is not used by this base version.
        /// </summary>
        public virtual INode GetLiveNode(DeviceNode dbDeviceNode, bool isCompareTagOnly = false)
        {
            return null;
        }

        public virtual INode GetLiveNode(Guid uid)
        {
            return null;
        }
    }
}
