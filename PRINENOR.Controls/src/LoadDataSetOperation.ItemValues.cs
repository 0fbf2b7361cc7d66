/*
 * Copies the values of a stored dataset from database rows into UI controls and converts stored
 * numeric codes into display text. UpdateConfigurationValues drives the load. It groups the
 * bindable data items by table and fetches one row per table, keyed by the selected dataset ID or,
 * for the Tag table, by the device tag. It then pushes each column value to the control that has
 * the item's name, and runs widget-specific steps for firmware revisions, port flags and bus
 * expanders. Several columns hold '-' separated lists that are handed out by the cursor fields
 * _CustomCharindex, _AlarmLogsCount and _IOCount, so the order in which items are visited decides
 * which entry each control gets. These methods never reset those cursors. Revision strings are
 * split either at dots or by character position, and Dispose releases the worker, the progress
 * window and the collections.
 */
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using PRINENOR.Database;

namespace PRINENOR.Controls
{
    /// <summary>
    /// The purpose of this is to take a dataset and load it in the UI, make changed and store it in database. 
    /// </summary>
    public partial class LoadDataSetOperation : OperationBase
    {
        /// <summary>
        /// Update Dial status in main screen for dial controls
        /// </summary>
        /// <param name="dataItem"></param>
        /// <param name="dataRow"></param>
        private void UpdateDialStatus(DataItem dataItem, DataRow dataRow)
        {
            // Picks the row column from the item name, then turns the stored code into one of the
            // labels "Good", "Degraded" or "Bad" before pushing it to the control with the same
            // name. An item name outside the four listed cases leaves dialStatus empty, so no
            // control is updated.
            if (dataItem != null)
            {
                string dialStatus = string.Empty;

                switch (dataItem.Name)
                {
                    case "VA_SetpointStatus":
                        dialStatus = dataRow["SetPointStatus"].ToString();
                        break;
                    case "VA_PositionStatus":
                        dialStatus = dataRow["PositionStatus"].ToString();
                        break;
                    case "VA_TorqueStatus":
                        dialStatus = dataRow["TorqueStatus"].ToString();
                        break;
                    case "VA_HydraulicPressureStatus":
                        dialStatus = dataRow["PressureStatus"].ToString();
                        break;
                }

                // HART XTE3000 and ICON3000 devices use their own code set: 0 is Bad, 1 is
                // Degraded and 3 is Good. Any other code, such as 2, passes through unchanged as
                // the raw digit and is still written to the control.
                if (Device != null && Device.Identity != null && Device.Identity.ProtocolType.Equals("HART") &&
                    (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000")))
                {
                    // For DialStatus, only possible values are BAD, DEGRADED and GOOD
                    switch (dialStatus)
                    {
                        case "0":
                            dialStatus = "Bad";
                            break;
                        case "1":
                            dialStatus = "Degraded";
                            break;
                        case "3":
                            dialStatus = "Good";
                            break;
                    }
                }
                else
                {
                    // For every other device the scale runs the other way: 1 gives Good and 3
                    // gives Bad, so the same stored "3" reads Good on the HART models above and
                    // Bad here. Unlisted codes pass through as the raw value.
                    switch (dialStatus)
                    {
                        // In database, 1,2,3 values are stored for Active, Inactive and Disable alarm state
                        case "1":	// Active
                            dialStatus = "Good";
                            break;
                        case "2":	// Inactive*
                            dialStatus = "Degraded";
                            break;
                        case "3":	// Disable
                            dialStatus = "Bad";
                            break;
                    }
                }
                IControl control = GetControl(dataItem.Name);

                // Skipping an empty status keeps a control from being blanked when the column held
                // an empty string or the name matched no case.
                if (control != null && !string.IsNullOrEmpty(dialStatus))
                {
                    control.UpdateDataSetValue(dialStatus);
                }
            }
        }

        /// <summary>
        /// Method to show Configured revision parameter values
        /// </summary>
        /// <param name="tableRow"></param>
        private void GetRevisionParameterValues(DataRow tableRow)
        {
            // Which revision columns are shown depends on DeviceModel. TEC2000 fills CCM, APD, LDM
            // and ACM; TEC2 and Model500 fill CCM and LDM; EHO fills only LDM. The RDM1 and RDM2
            // columns below are filled for every model, including ones not named here, and each
            // column feeds three controls numbered 1 to 3.
            if (Device.Identity.DeviceModel == "TEC2000")
            {
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision1", 0);
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision2", 1);
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision3", 2);
                WriteRevisionParameter("APDRevision", tableRow, "VA_APDRevision1", 0);
                WriteRevisionParameter("APDRevision", tableRow, "VA_APDRevision2", 1);
                WriteRevisionParameter("APDRevision", tableRow, "VA_APDRevision3", 2);
                // A revision containing a dot, such as "2.10.5", goes to the three-argument
                // overload, which picks dot-separated parts by the control's trailing digit.
                // Otherwise each control takes one character by position, so "215" gives "2", "1"
                // and "5".
                string ldmrevision = Convert.ToString(tableRow["LDMRevision"]);
                if (!string.IsNullOrEmpty(ldmrevision) && ldmrevision.Contains(".")) 
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3");
                }
                else
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1", 0);
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2", 1);
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3", 2);
                }
                WriteRevisionParameter("ACMRevision", tableRow, "VA_ACMRevision1", 0);
                WriteRevisionParameter("ACMRevision", tableRow, "VA_ACMRevision2", 1);
                WriteRevisionParameter("ACMRevision", tableRow, "VA_ACMRevision3", 2);
            }

            if (Device.Identity.DeviceModel == "TEC2" || Device.Identity.DeviceModel == "Model500")
            {
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision1", 0);
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision2", 1);
                WriteRevisionParameter("CCMRevision", tableRow, "VA_CCMRevision3", 2);
                string ldmrevision = Convert.ToString(tableRow["LDMRevision"]);
                if (!string.IsNullOrEmpty(ldmrevision) && ldmrevision.Contains("."))
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3");
                }
                else
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1", 0);
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2", 1);
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3", 2);
                }
            }

            if (Device.Identity.DeviceModel == "EHO")
            {
                string ldmrevision = Convert.ToString(tableRow["LDMRevision"]);
                if (!string.IsNullOrEmpty(ldmrevision) && ldmrevision.Contains("."))
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2");
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3");
                }
                else
                {
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision1", 0);
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision2", 1);
                    // For EHO the third LDM control uses the length overload, which copies from
                    // index 2 through index 4 inclusive. A dotless "12345" therefore shows "345"
                    // instead of a single "3".
                    WriteRevisionParameter("LDMRevision", tableRow, "VA_LDMRevision3", 2, 2);
                }
            }

            // The RDM columns are read from the row for every model, so the DataRow indexer
            // requires both RDM1Revision and RDM2Revision to exist in the row's table.
            string rdm1Revision = Convert.ToString(tableRow["RDM1Revision"]);
            if (!string.IsNullOrEmpty(rdm1Revision) && rdm1Revision.Contains("."))
            {
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision1");
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision2");
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision3");
            }
            else
            {
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision1", 0);
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision2", 1);
                WriteRevisionParameter("RDM1Revision", tableRow, "VA_RDM1Revision3", 2);
            }

            string rdm2Revision = Convert.ToString(tableRow["RDM2Revision"]);
            if (!string.IsNullOrEmpty(rdm2Revision) && rdm2Revision.Contains("."))
            {
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision1");
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision2");
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision3");
            }
            else
            {
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision1", 0);
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision2", 1);
                WriteRevisionParameter("RDM2Revision", tableRow, "VA_RDM2Revision3", 2);
            }
        }

        /// <summary>
        /// Method to split revision values based on '.' and update on the devicemanager 
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="tableRow"></param>
        /// <param name="controlName"></param>
        private void WriteRevisionParameter(string columnName, DataRow tableRow, string controlName)
        {
            // When the column exists and holds DBNull, nothing is written and the control keeps
            // whatever it already showed.
            if (tableRow.Table.Columns.Contains(columnName))
            {
                if (DBNull.Value.Equals(tableRow[columnName]))
                {
                    return;
                }
            }
            string tableData = Convert.ToString(tableRow[columnName]);
            if (!string.IsNullOrEmpty(tableData) && tableData.Contains("."))
            {
                string[] revisions = tableData.Split('.');
                int number;
                // The last character of the control name selects the part. For "2.10.5" and
                // "VA_LDMRevision2" the number is 2, so the control receives revisions[1], which
                // is "10". A name that does not end in a digit, or one asking for more parts than
                // the value has, updates nothing.
                if (int.TryParse(controlName.Substring(controlName.Length - 1), out number) && number >= 1 && revisions.Length >= number)
                {
                    IControl control = GetControl(controlName);
                    if (control != null)
                    {
                        control.UpdateDataSetValue(revisions[number-1]);
                    }
                }
            }
        }

        /// <summary>
        /// Method to update custom length revison values based on starting index and length
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="tableRow"></param>
        /// <param name="controlName"></param>
        /// <param name="indexValue"></param>
        /// <param name="length"></param>
        private void WriteRevisionParameter(string columnName, DataRow tableRow, string controlName, int indexValue, int length)
        {
            // Copies characters from indexValue through indexValue + length inclusive, so one more
            // character is taken than length says. For "12345" with index 2 and length 2 the loop
            // reads indexes 2, 3 and 4 and writes "345". The loop also stops at the end of the
            // string, so "1234" gives "34".
            if (DBNull.Value.Equals(tableRow[columnName]))
            {
                return;
            }
            char[] revParameter = tableRow[columnName].ToString().ToCharArray();
            // A start index at or past the end of the text writes nothing, leaving the control
            // unchanged.
            if (indexValue < revParameter.Count())
            {
                IControl revisionControl = GetControl(controlName);
                if (revisionControl != null)
                {
                    string revisionParameter = string.Empty;
                    for (int index = indexValue; index <=indexValue+length && index < revParameter.Length; index++)
                    {
                        revisionParameter += revParameter[index].ToString();
                    }
                    revisionControl.UpdateDataSetValue(revisionParameter);
                }
            }
        }

        /// <summary>
        /// Method to update default length revision values based on starting index value
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="tableRow"></param>
        /// <param name="controlName"></param>
        /// <param name="indexValue"></param>
        private void WriteRevisionParameter(string columnName, DataRow tableRow, string controlName, int indexValue)
        {
            // Writes the single character at indexValue, passed as a char rather than a string;
            // for "215" and index 1 the control receives '1'. An index at or past the end of the
            // text writes nothing.
            if (DBNull.Value.Equals(tableRow[columnName]))
            {
                return;
            }
            char[] revParameter = tableRow[columnName].ToString().ToCharArray();
            if (indexValue < revParameter.Count())
            {
                IControl revisionControl = GetControl(controlName);
                if (revisionControl != null)
                {
                    revisionControl.UpdateDataSetValue(revParameter[indexValue]);
                }
            }
        }

        /// <summary>
        /// Method to read Alarm logs data seperately and update to control
        /// </summary>
        /// <param name="tableRow"></param>
        /// <param name="alarmCount"></param>
        /// <returns></returns>
        private string GetAlarmLogValues(DataRow tableRow, int alarmCount)
        {
            // Returns the next entry of the '-' separated AlarmLogs column, chosen by the
            // _AlarmLogsCount field. Each successful call advances the field, so repeated calls
            // walk the list: for "A-B-C" they return "A", "B", "C" and then empty strings. The
            // field is not reset here, so a fresh pass over a row needs it set back to zero first.
            if (DBNull.Value.Equals(tableRow["AlarmLogs"]))
            {
                return string.Empty;
            }
            string alarmValue = string.Empty;
            string[] logs = tableRow["AlarmLogs"].ToString().Split('-');
            if (_AlarmLogsCount < logs.Count())
            {
                alarmValue = logs[_AlarmLogsCount];
                _AlarmLogsCount = _AlarmLogsCount + 1;
            }
            return alarmValue;
        }

        /// <summary>
        /// Method to read IO values seperately and update to control
        /// </summary>
        /// <param name="tableRow"></param>
        /// <param name="IOCount"></param>
        /// <returns></returns>
        private string GetIOValues(DataRow tableRow, int IOCount)
        {
            // Uses the same cursor pattern as GetAlarmLogValues, over the '-' separated IOStatus
            // column with the _IOCount field. Each call returns the next entry and advances the
            // field, and once the list is used up the calls return an empty string. A DBNull
            // column returns an empty string without moving the cursor.
            if (DBNull.Value.Equals(tableRow["IOStatus"]))
            {
                return string.Empty;
            }
            string IOValues = string.Empty;
            string[] IOs = tableRow["IOStatus"].ToString().Split('-');
            if (_IOCount < IOs.Count())
            {
                IOValues = IOs[_IOCount];
                _IOCount = _IOCount + 1;
            }
            return IOValues;
        }

        /// <summary>
        /// Returns Alaram status for database value
        /// </summary>
        /// <param name="dataSetValue"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        private object GetAlarmStatusValue(object dataSetValue, DataItem dataItem)
        {
            // Convert.ToInt16 reads the stored status, so "1" or 1 both work but a non-numeric
            // value throws. A status of 1 means active and any other number means inactive.
            object alarmValue = null;
            int alarmstatus = Convert.ToInt16(dataSetValue);

            // A DependentAlarmItem of "Yes" reports the status directly, and "No" gives null so
            // there is no alarm text. Any other value is taken as the name of another data item
            // that enables or disables this alarm.
            if (dataItem.Definition.DependentAlarmItem.Equals("Yes"))
            {
                alarmValue = alarmstatus == 1 ? "Active" : "Inactive";
            }
            else if (dataItem.Definition.DependentAlarmItem.Equals("No"))
            {
                alarmValue = null;
                return null;
            }
            else
            {
                // The named item's column is read from its own table for the selected dataset. If
                // that column holds 1, the alarm shows Active or Inactive from its own status; any
                // other number gives "Disable". A missing item, table name or column name is
                // logged and null is returned, and a missing row or a DBNull value also yields
                // null.
                DataItem dependantDataItem = GetDataItem(dataItem.Definition.DependentAlarmItem);
                if (dependantDataItem == null || dependantDataItem.Definition.TableColumnName == null || dependantDataItem.Definition.TableName == null)
                {
                    DPI.Log.Error(string.Format("LoadDataSetOperation::GetAlarmStatusValue(): Table is null for {0}", dataItem.Definition.DependentAlarmItem));
                    return alarmValue;
                }
                DataRow row = _Database.GetRowbyDataSetID(dependantDataItem.Definition.TableName, "DatasetID", _SelectedDataSetID);
                if (row != null && !DBNull.Value.Equals(row[dependantDataItem.Definition.TableColumnName]))
                {
                    if (Convert.ToInt16(row[dependantDataItem.Definition.TableColumnName]) == 1)
                    {
                        alarmValue = alarmstatus == 1 ? "Active" : "Inactive";
                    }
                    else
                    {
                        alarmValue = "Disable";
                    }
                }
            }
            return alarmValue;
        }

        /// <summary>
        /// Returns XTE actuator Operating mode for database value
        /// </summary>
        /// <param name="dataSetValue"></param>
        /// <returns></returns>
        private object GetXTEActuatorModeValue(object dataSetValue)
        {
            // Maps XTE mode codes 1, 2 and 4 to Stop, Local and Remote. Any other code returns the
            // original object unchanged, not the converted number.
            int mode = Convert.ToInt16(dataSetValue);
            switch (mode)
            {
                case 1:
                    dataSetValue = "Stop";
                    break;
                case 2:
                    dataSetValue = "Local";
                    break;
                case 4:
                    dataSetValue = "Remote";
                    break;
            }
            return dataSetValue;
        }

        /// <summary>
        /// The Modbus code set swaps 1 and 2 compared with XTE: 1 is Local, 2 is Stop, 4 is Remote
        /// and 8 is Setup. Code 3 and every unlisted code return the original value unchanged.
        /// </summary>
        private object GetModbusActuatorModeValue(object dataSetValue)
        {
            int mode = Convert.ToInt16(dataSetValue);
            switch (mode)
            {
                case 1:
                    dataSetValue = "Local";
                    break;
                case 2:
                    dataSetValue = "Stop";
                    break;
                case 4:
                    dataSetValue = "Remote";
                    break;
                case 8:
                    dataSetValue = "Setup";
                    break;
                case 3:
                    break;
            }
            return dataSetValue;
        }

        /// <summary>
        /// Returns RTS actuator Operating mode for database value
        /// </summary>
        /// <param name="dataSetValue"></param>
        /// <returns></returns>
        private object GetRTSActuatorModeValue(object dataSetValue)
        {
            // RTS codes start at 0: 0 is Stop, 1 is Local, 2 is Remote and 7 is Error. Unlisted
            // codes come back as the original object.
            int mode = Convert.ToInt16(dataSetValue);
            switch (mode)
            {
                case 1:
                    dataSetValue = "Local";
                    break;
                case 0:
                    dataSetValue = "Stop";
                    break;
                case 2:
                    dataSetValue = "Remote";
                    break;
                case 7:
                    dataSetValue = "Error";
                    break;
            }
            return dataSetValue;
        }

        /// <summary>
        /// Returns Actuator Operating mode for database value
        /// </summary>
        /// <param name="dataSetValue"></param>
        /// <returns></returns>
        private object GetActuatorModeValue(object dataSetValue)
        {
            // The general code set maps 1 to Local, 2 to Stop, 4 to Remote, 7 to Error and 8 to
            // Setup, and returns other codes unchanged. In each of these mappers Convert.ToInt16
            // throws on a value that is not numeric or lies outside the Int16 range.
            int mode = Convert.ToInt16(dataSetValue);
            switch (mode)
            {
                case 1: // Local
                    dataSetValue = "Local";
                    break;
                case 2: // Stop
                    dataSetValue = "Stop";
                    break;
                case 4: // Remote
                    dataSetValue = "Remote";
                    break;
                case 7:
                    dataSetValue = "Error";
                    break;
                case 8: //Setup
                    dataSetValue = "Setup";
                    break;
            }
            return dataSetValue;
        }


        /// <summary>
        /// Updates User Values for ELeMatic Controller
        /// </summary>
        private void UpdateConfigurationValues()
        {
            try
            {
                // Groups the bindable items by database table so that each table's row is fetched
                // once rather than once per item. Items without a table name are left out of the
                // grouping.
                var groupedCollection = (from dataItem in _BindableCollection
                                         where !string.IsNullOrEmpty((dataItem as DataItem).Definition.TableName)
                                         group dataItem by (dataItem as DataItem).Definition.TableName into DataRowGrp
                                         select new
                                         {
                                             TableName = DataRowGrp.Key,
                                             DataItemColection = DataRowGrp.ToList()
                                         }).ToList();

                foreach (var dataset in groupedCollection)
                {
                    DataRow tableRow = null;
                    // The Tag table is keyed by the device's tag name; every other table is keyed
                    // by DatasetID using _SelectedDataSetID.
                    if(dataset.TableName.Equals("Tag"))
                    {
                        tableRow = _Database.GetRow(dataset.TableName, "Tag", Device.Identity.DeviceTag,"");
                    }
                    else
                    {
                        tableRow = _Database.GetRowbyDataSetID(dataset.TableName, "DatasetID", _SelectedDataSetID);
                    }
                    
                    // A table with no row for this dataset is skipped, so its controls keep the
                    // values they already show.
                    if (tableRow == null)
                    {
                        continue;
                    }

                    foreach (DataItem dataItem in dataset.DataItemColection)
                    {
                        // Revision variables are filled by the revision methods, and DisablePorts
                        // is handled by UpdatePortDataSetValues, which splits that column across
                        // several controls. Both are skipped here.
                        if (dataItem == null || dataItem.Definition == null ||
                            dataItem.Definition.IsRevisionVariable || dataItem.Definition.TableColumnName == "DisablePorts")
                        {
                            continue;
                        }

                        // If the variable is related to Dataset Screen in fass.xml, then only set value.
                        if (!dataItem.Definition.IsDataSetAvailable)
                        {
                            continue;
                        }

                        // VA_Relay5FunctionWrite is loaded only when the StatusMonitorWidget set
                        // is active.
                        if (dataItem.Definition.Name.Equals("VA_Relay5FunctionWrite") && (Device as PRINENOR.Controls.DeviceUI).WidgetSetName != "StatusMonitorWidget")
                        {
                            continue;
                        }

                        // Both TableName and TableColumnName must be set. An item missing the
                        // column mapping is logged at debug level and left alone.
                        if (!(string.IsNullOrWhiteSpace(dataItem.Definition.TableName)) && !(string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName)))
                        {
                            UpdateUserValueInDataItem(dataItem, tableRow);
                        }
                        else
                        {
                            DPI.Log.Debug(string.Format("LoadDataSetOperation::UpdateDataSet(): Database item not mapped for {0}", dataItem.Name));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the loop over the remaining tables. It is only logged, so the
                // widget-specific steps below still run.
                DPI.Log.ErrorException(e.Message, e);
            }

            // The widget-specific steps run after the per-item pass. The factory setting widget
            // set gets firmware revisions, and the detailed setup set gets port flags and the bus
            // expander.
            if ((Device as DeviceUI).WidgetSetName == "FactorySettingWidget")
            {
                UpdateFirmwareRevisionValues();
            }

            if ((Device as DeviceUI).WidgetSetName == "DetailedSetUpWidget")
            {
                UpdatePortDataSetValues();
                if (Device != null && Device is DeviceUI)
                {
                    // The bus expander is narrowed only for an RTS device with a database node
                    // selected.
                    if (((DeviceUI)Device).IsDataBaseNodeSelected && Device.Identity.DeviceName == "RTS" && ((DeviceUI)Device).WidgetSetName.Equals("DetailedSetUpWidget"))
                    {
                        ShowSpecificBusExpander();
                    }
                }
            }
        }

        /// <summary>
        /// In Bus Expander, copy RTS dataset does not copy completely in Monitored Installation, this method helps to display proper expander associated with Bus
        /// </summary>
        private void ShowSpecificBusExpander()
        {
            // Reads BusType from the TagStatusConfigParams row, finds the VA_Bus_Enumeration item
            // whose Value string equals it, and translates that item's label through the resource
            // provider.
            DataRow tableRow = _Database.GetRowbyDataSetID("TagStatusConfigParams", "DatasetID", _SelectedDataSetID);
            if (tableRow != null && !(DBNull.Value.Equals(tableRow["BusType"])))
            {
                string busValue = string.Empty;
                string datasetValue = tableRow["BusType"].ToString();
                List<IConfigurationElement> busEnumItems = Device.FDADeviceConfiguration.GetEnumeration("VA_Bus_Enumeration").Children.ToList();
                foreach (IConfigurationElement ele in busEnumItems)
                {
                    EnumItemDefinition enumItem = (EnumItemDefinition)ele;
                    if (enumItem.Value.Equals(datasetValue))
                    {
                        busValue = Device.ResourceProvider.GetString(enumItem.Label);
                        break;
                    }
                }

                // Among the siblings of the VA_Bus control in its parent panel, shows the expander
                // whose Header equals the translated label and hides every other expander. Other
                // sibling controls are untouched. If no enum value matched, busValue stays empty
                // and no visibility changes.
                if (!string.IsNullOrEmpty(busValue))
                {
                    foreach (IControl uiControl in ((System.Windows.Controls.Panel)(GetControl("VA_Bus") as VAEnumTextBox).Parent).Children)
                    {
                        if (uiControl is ExpanderLayout)
                        {
                            if ((uiControl as ExpanderLayout).Header.Equals(busValue))
                            {
                                uiControl.Visible = true;
                            }
                            else
                            {
                                uiControl.Visible = false;
                            }
                        }
                    }
                }
            }
        }

        

        /// <summary>
        /// Updates the user value for a given item.
        /// </summary>
        private void UpdateUserValueInDataItem(DataItem dataItem, DataRow tableRow)
        {
            // The caller has already fetched the row. A DBNull in this item's own column stops the
            // update with a debug log.
            if (tableRow == null || DBNull.Value.Equals(tableRow[dataItem.Definition.TableColumnName]))
            {
                DPI.Log.Debug(string.Format("LoadDataSetOperation::UpdateDataSetValues() : Value is not available in database for {0}", dataItem.Name));
                return;
            }

            // VA_FirmwareDate is handed to UpdateFirmwareDate instead of being written directly.
            if(dataItem.Name == "VA_FirmwareDate")
            {
                UpdateFirmwareDate(dataItem, tableRow);
                return;
            }

            // Every item whose name contains VA_CustomCharPoint takes the next '-' separated entry
            // of CustomCharacterizationPoints, chosen by the _CustomCharindex field. For
            // "10-20-30" the first such item receives "10" and the second "20".
            if(dataItem.Name.Contains("VA_CustomCharPoint"))
            {
                string[] CustCharpoinsts = tableRow["CustomCharacterizationPoints"].ToString().Split('-');
                IControl customCharControl = GetControl(dataItem.Name);
                if (customCharControl != null)
                {
                    customCharControl.UpdateDataSetValue(CustCharpoinsts[_CustomCharindex]);                    
                }
                // The cursor advances even when no control is found, so later points still line up
                // with their items.
                _CustomCharindex = _CustomCharindex + 1;
                return;
            }

            var control = GetControl(dataItem.Name);
            if (control != null)
            {
                control.UpdateDataSetValue(tableRow[dataItem.Definition.TableColumnName]);     
            }
        }

        /// <summary>
        /// Updates the user value for a given item
        /// </summary>
        /// <param name="dataItem"></param>
        private void UpdateUserValueInDataItem(DataItem dataItem)
        {
            DataRow tableRow = null;
            // Unlike the overload above, this one fetches its own row. For the Tag table the key
            // is the device tag, or ControlDefinition.Description when the device is copying from
            // a tag.
            if (dataItem.Definition.TableName == "Tag")
            {
                string TagName = Device.Identity.DeviceTag;
                if ((Device as DeviceUI).IsCopyFromTag)
                {
                    TagName = ControlDefinition.Description;
                }
                tableRow = _Database.GetRow(dataItem.Definition.TableName, "Tag", TagName, "");
            }
            else
            {
                // A table without a DatasetID column cannot be matched to a dataset, so the item
                // is left unchanged.
                if (!(_Database.GetColumn(dataItem.Definition.TableName, "DatasetID")))
                {
                    return ;
                }
                tableRow = _Database.GetRowbyDataSetID(dataItem.Definition.TableName, "DatasetID", _SelectedDataSetID);
            }

            if (tableRow == null || DBNull.Value.Equals(tableRow[dataItem.Definition.TableColumnName]))
            {
                DPI.Log.Debug(string.Format("LoadDataSetOperation::UpdateDataSetValues() : Value is not available in database for {0}", dataItem.Name));
                return;
            }

            // From here the handling matches the two-argument overload. Both overloads share the
            // _CustomCharindex cursor, so calls to either one advance the same position.
            if (dataItem.Name == "VA_FirmwareDate")
            {
                UpdateFirmwareDate(dataItem, tableRow);
                return;
            }

            if (dataItem.Name.Contains("VA_CustomCharPoint"))
            {
                string[] CustCharpoinsts = tableRow["CustomCharacterizationPoints"].ToString().Split('-');
                IControl customCharControl = GetControl(dataItem.Name);
                if(customCharControl != null )
                {
                    customCharControl.UpdateDataSetValue(CustCharpoinsts[_CustomCharindex]);
                }
                
                    _CustomCharindex = _CustomCharindex + 1;
                    return;
                }

                var control = GetControl(dataItem.Name);
                if (control != null)
                {
                    control.UpdateDataSetValue(tableRow[dataItem.Definition.TableColumnName]);
                }
        }

        /// <summary>
        /// Update port values in Detailed Setup widget for Control Object Data
        /// </summary>
        private void UpdatePortDataSetValues()
        {
            // Port flags come from the DisablePorts column of TagConfigurationParams for the
            // selected dataset.
            DataRow tableRow = _Database.GetRowbyDataSetID("TagConfigurationParams", "DatasetID", _SelectedDataSetID);
            if (tableRow == null)
            {
                return;
            }
            int dataSetIndex = 0;
            // The '-' separated entries are handed out in the order the port items appear in
            // _BindableCollection. For "0-1-0" the first port item gets false, the second true and
            // the third false, and any entry other than "0" counts as true.
            string[] disablePorts = tableRow["DisablePorts"].ToString().Split('-');

            foreach (DataItem dataItem in _BindableCollection)
            {
                if (dataItem == null || dataItem.Definition == null || string.IsNullOrWhiteSpace(dataItem.Definition.TableName) || string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                {
                    continue;
                }

                if (dataItem.Definition.TableColumnName == "DisablePorts")
                {
                    var control = GetControl(dataItem.Name);
                    // The index moves only when a control is found, so an item without a control
                    // does not use up an entry. Items beyond the number of entries are skipped.
                    if (control != null && dataSetIndex < disablePorts.Length)
                    {
                        control.UpdateDataSetValue(disablePorts[dataSetIndex] == "0" ? false : true);
                        dataSetIndex = dataSetIndex + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a control for a given name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private IControl GetControl(string name)
        {
            // Searches the controllers in list order and returns the first control with the name,
            // so when two controllers hold the same name the earlier one wins. Null entries are
            // skipped, and null is returned when no controller has the name.
            foreach (WidgetController controlObject in _Controllers)
            {
                if (controlObject != null)
                {
                    IControl control = controlObject.GetControl(name);
                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns Data item for a given name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private DataItem GetDataItem(string name)
        {
            // Runs a linear search by exact, case-sensitive name and returns the first match or
            // null.
            foreach (DataItem dataItem in _BindableCollection)
            {
                if (dataItem.Name.Equals(name))
                {
                    return dataItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the note and description boxes of the NotesView on the first widget. If that
        /// control is absent or of another type, the method does nothing. The widget collection
        /// must hold at least one widget.
        /// </summary>
        private void ResetNotesAndDescription()
        {
            IControl NotesView = Device.WidgetCollection[0].GetControl("NotesView");
            if (NotesView == null)
            {
                return;
            }
            PRINENOR.Controls.UserControls.NotesView Notes = NotesView as PRINENOR.Controls.UserControls.NotesView;
            if (Notes == null)
            {
                return;
            }

            Notes.txtNote.Text = Notes.txtDatasetDescription.Text = string.Empty;
        }

        /// <summary>
        /// Load Notes & Description
        /// </summary>
        private void LoadNotesAndDescription()
        {
            IControl NotesView = Device.WidgetCollection[0].GetControl("NotesView");
            if (NotesView == null)
            {
                return;
            }
            PRINENOR.Controls.UserControls.NotesView Notes = NotesView as PRINENOR.Controls.UserControls.NotesView;
            if (Notes == null)
            {
                return;
            }

            // Description and note text are looked up by dataset ID in their own tables. A missing
            // row or a DBNull value leaves the box as it was, so clearing it first keeps a
            // previous dataset's text from staying on screen.
            DataRow descRow = _Database.GetRowbyDataSetID("Description", "DatasetID", _SelectedDataSetID);
            if (descRow !=null && descRow["Description"] != DBNull.Value)
                Notes.txtDatasetDescription.Text = descRow["Description"].ToString();

            DataRow noteRow = _Database.GetRowbyDataSetID("Notes", "DatasetID", _SelectedDataSetID);
            if (noteRow != null && noteRow["Notes"] != DBNull.Value)
                Notes.txtNote.Text = noteRow["Notes"].ToString();

            // Save is disabled because the boxes now match what is stored.
            Notes.btnSaveChanges.IsEnabled = false;
        }

        /// <summary>
        /// Update parent item if the child item is available
        /// </summary>
        private void UpdateParentAlarm()
        {
            // Only items whose ChildAlarms text contains a comma are treated as parents, so a
            // single child name with no comma is never evaluated here.
            var parentCollection = (from bi in _BindableCollection where (bi as DataItem).Definition.ChildAlarms != null && (bi as DataItem).Definition.ChildAlarms.Contains(',') select bi).ToList();

            foreach (DataItem item in parentCollection)
            {
                // Each parent starts false and becomes true as soon as one listed child's
                // UserValue parses as a true boolean. For "VA_A,VA_B" with VA_B holding "True",
                // the parent ends true. Names are compared exactly, so a space after a comma stops
                // that child from matching.
                item.SetUserValue(false);
                string[] childAlamrs = item.Definition.ChildAlarms.Split(',');
                for (int i = 0; i < childAlamrs.Length; i++)
                {
                    string itemName = childAlamrs[i];
                    bool alarmValue = false;

                    Object childItemAlarm = (from bi in _BindableCollection where bi is DataItem && (bi as DataItem).Definition != null && (bi as DataItem).Definition.Name.Equals(itemName) select bi).FirstOrDefault();
                    if (childItemAlarm != null && childItemAlarm is DataItem && (childItemAlarm as DataItem).UserValue != null && bool.TryParse((childItemAlarm as DataItem).UserValue.ToString(), out alarmValue))
                    {
                        if (alarmValue)
                        {
                            item.SetUserValue(true);
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Dispose variables
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            // Cleanup runs only when isDisposable is true. The worker is cancelled only if it is
            // busy, and its DoWork and RunWorkerCompleted handlers are unhooked before it is
            // disposed.
            if (isDisposable)
            {
                if (_WorkerThread != null)
                {
                    if (_WorkerThread.IsBusy)
                    {
                        _WorkerThread.CancelAsync();
                    }
                    _WorkerThread.DoWork -= new DoWorkEventHandler(OnLoadDataset);
                    _WorkerThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnLoadDatasetCompleted);
                    _WorkerThread.Dispose();
                    _WorkerThread = null;
                }
                if (_ProgressWindow != null)
                {
                    _ProgressWindow.CloseWindow();
                    _ProgressWindow.Dispose();
                    _ProgressWindow = null;
                }

                // The collections are cleared and their references dropped, so any method above
                // that runs after this point finds _Controllers or _BindableCollection null.
                if (_Controllers != null)
                {
                    _Controllers.Clear();
                    _Controllers = null;
                }

                if (_BindableCollection != null)
                {
                    _BindableCollection.Clear();
                    _BindableCollection = null;
                }

                _Database = null;
                ControlDefinition = null;
                _SelectedDataSetID = null;
            }
        }
    }
}
