/*
 * Loads a stored dataset from the database into a device operation's status monitor and diagnostic
 * views. UpdateStatusMonitorValues groups the bound data items by table and reads one row per
 * table. It pushes column values into the matching controls and tallies active alarm, ESD/inhibit,
 * discrete-input and relay counts, which UpdateStatusMonitorInputOutputTabColors then reads. The
 * graph methods find the device's TagKey and read trend rows for the selected dataset. They split
 * each row's ParameterValues text on dashes and commas into points and plot them, either on the
 * status-monitor graph or on one of three multi-axis diagnostic charts chosen by the widget set
 * name. The count fields are only incremented here and never reset, so whatever runs before this
 * code decides their starting values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.UI;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Properties;
using PRINENOR.Controls.ViewModels.Diagnostic;
using PRINENOR.Controls.Views;
using VA.Database;

namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : DPI.DeviceUI.OperationBase
    {
        /// <summary>
        /// Any exception thrown anywhere in the loop is caught and logged at the end, which
        /// abandons the remaining items and also skips the parent-alarm and tab-colour refresh
        /// after the loop.
        /// </summary>
        private void UpdateStatusMonitorValues()
        {
            try
            {
                // Every element of _BindableCollection must be a DataItem with a Definition, or
                // this filter throws. Items with an empty TableName are dropped, and grouping by
                // table means each table is queried once, however many items map to it.
                foreach (var dataItemGroup in _BindableCollection.Where(dataItem => !string.IsNullOrEmpty(((dataItem as DataItem).Definition.TableName)))
                                                                 .GroupBy(dataItem => (dataItem as DataItem).Definition.TableName,
                                                                          dataItem => dataItem,
                                                                          (key, value) => new { TableName = key, DataItemColection = value.ToList() }).ToList())
                {
                    DataRow groupRow = null;
                    // The Tag table is keyed by the device's tag, so it gives one row per device;
                    // every other table is read at the row of the currently selected dataset.
                    if (dataItemGroup.TableName.Equals("Tag"))
                    {
                        groupRow = _Database.GetRow(dataItemGroup.TableName, "Tag", Device.Identity.DeviceTag, "");
                    }
                    else
                    {
                        groupRow = _Database.GetRowbyDataSetID(dataItemGroup.TableName, "DatasetID", _SelectedDataSetID);
                    }
                    // If a table has no row for this device or dataset, its whole group of items
                    // is skipped without any log entry.
                    if (groupRow != null)
                    {
                        foreach (DataItem item in dataItemGroup.DataItemColection)
                        {
                            if (item != null && item.Definition != null)
                            {
                                // A ChildAlarms value with exactly one entry, that is, no comma,
                                // marks an alert-group item, which UpdateAlertGroupItem handles on
                                // its own. Empty or comma-separated lists take the general path
                                // below.
                                if (!string.IsNullOrEmpty(item.Definition.ChildAlarms) && !item.Definition.ChildAlarms.Contains(","))
                                    //Update AlertGroup Items here
                                    UpdateAlertGroupItem(item);
                                else
                                {
                                    // An item missing its table or column mapping is logged and
                                    // skipped. Device status is the exception, because
                                    // UpdateDeviceStatus reads the whole row rather than one
                                    // column.
                                    if ((string.IsNullOrWhiteSpace(item.Definition.TableName) || string.IsNullOrWhiteSpace(item.Definition.TableColumnName)) &&
                                        item.Name != Constants.Controls.VA_DeviceStatus)
                                    {
                                        Log.Debug(string.Format("LoadDataSetOperation::UpdateStatusMonitorValues(): Database item not mapped for {0}", item.Name));
                                        continue;
                                    }

                                    // Device status is handled before the DBNull and control
                                    // lookups, so it is refreshed even though it may have no
                                    // column of its own.
                                    if (item.Name == Constants.Controls.VA_DeviceStatus)
                                    {
                                        UpdateDeviceStatus(groupRow);
                                        continue;
                                    }

                                    // The four dial statuses are passed the whole row and bypass
                                    // the DBNull and control checks below, as well as the alarm
                                    // and relay counting.
                                    if (item.Name.Equals(Constants.Controls.VA_PositionStatus) || item.Name.Equals(Constants.Controls.VA_SetpointStatus)
                                        || item.Name.Equals(Constants.Controls.VA_TorqueStatus) || item.Name.Equals(Constants.Controls.VA_HydraulicPressureStatus))
                                    {
                                        UpdateDialStatus(item, groupRow);
                                        continue;
                                    }

                                    // A DBNull column leaves the control showing whatever it
                                    // showed before. A column name that is absent from the table
                                    // throws, and the catch below ends the whole update.
                                    if (DBNull.Value.Equals(groupRow[item.Definition.TableColumnName]))
                                        continue;

                                    // Because these skips happen before the counting below, an
                                    // item with no control never adds to any active count.
                                    var configControl = GetControl(item.Name);
                                    if (configControl == null)
                                    {
                                        continue;
                                    }
                                    //Update version data here
                                    if (item.Name == Constants.Controls.VA_FirmwareDate)
                                    {
                                        // Firmware date is formatted by its own helper and never
                                        // reaches the counting or UpdateDataSetValue steps below.
                                        UpdateFirmwareDate(item, groupRow);
                                        continue;
                                    }

                                    var colVal = groupRow[item.Definition.TableColumnName];

                                    // The first matching condition in the chain picks the decoder:
                                    // Modbus on a non-RTS model, a ModbusOverBluetooth connection,
                                    // the RS232 protocol, the XTE RS232 Bluetooth connection, then
                                    // an RTS model with one of four protocols or connections, and
                                    // otherwise the default. For example, an RTS model on protocol
                                    // "Modbus" fails the first test and, unless the connection is
                                    // ModbusOverBluetooth, reaches the RTS decoder.
                                    if (item.Name == Constants.Controls.VA_ActuatorModeState || item.Name == Constants.Controls.VA_XTERS232ActuatorModeState)
                                    {
                                        colVal = Device.Identity.ProtocolType == "Modbus" && Device.Identity.DeviceModel != "RTS" ? GetModbusActuatorModeValue(colVal) :
                                                   Device.Identity.ConnectionType == "ModbusOverBluetooth" ? GetModbusActuatorModeValue(colVal) :
                                                   Device.Identity.ProtocolType == Constants.CommProtocols.RS232 ? GetXTEActuatorModeValue(colVal) :
                                                   Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth" ? GetXTEActuatorModeValue(colVal) :
                                                   Device.Identity.DeviceModel == "RTS" && (Device.Identity.ProtocolType == "RTSACP" || Device.Identity.ConnectionType == "dpi.rtsacp.serial.bluetooth"
                                                   || Device.Identity.ProtocolType == "Modbus" || Device.Identity.ProtocolType == "RTSTCP") ? GetRTSActuatorModeValue(colVal) :
                                                   GetActuatorModeValue(colVal);
                                    }

                                    // Items tied to a dependent alarm have their raw value
                                    // replaced by an alarm status text. When that text equals the
                                    // active label, a name containing "Alarm" adds to
                                    // ActiveAlarmsCount and a name containing ESD or the inhibit
                                    // header adds to the ESD/inhibit count; a name containing both
                                    // adds to both.
                                    if (!string.IsNullOrEmpty(item.Definition.DependentAlarmItem))
                                    {
                                        colVal = GetAlarmStatusValue(colVal, item);
                                        if (colVal != null && colVal.Equals(VATextResources.Label_Active))
                                        {
                                            if (item.Definition.Name.Contains("Alarm"))
                                                ActiveAlarmsCount++;
                                            if (item.Definition.Name.Contains("ESD") || item.Definition.Name.Contains(Constants.MonitorTabItemHeaders.Inhibit))
                                                ActiveESDInhibitStatusCount++;
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(item.Definition.Status))
                                    {
                                        // The branches are tried in order and only the first match
                                        // counts. The raw value is compared to enum codes through
                                        // Convert.ToInt16, so a non-numeric or out-of-range value
                                        // throws and ends the update through the catch.
                                        if (item.Definition.Name.Contains(Constants.Controls.VA_DiscreteInput))
                                        {
                                            if (Convert.ToInt16(colVal) == Convert.ToInt16(ActiveDI.ActiveOpenState) || Convert.ToInt16(colVal) == Convert.ToInt16(ActiveDI.ActiveCloseState))
                                                ActiveDIstatusCount++;
                                        }
                                        else if (item.Definition.Name.Contains(Constants.Controls.VA_Relay))
                                        {
                                            // Only the two flashing-or-continuous active states
                                            // count; any other relay code leaves the count
                                            // unchanged.
                                            if (Convert.ToInt16(colVal) == Convert.ToInt16(ActiveRelay.ActiveOpenStateFlashingOrContinuous) ||
                                                Convert.ToInt16(colVal) == Convert.ToInt16(ActiveRelay.ActiveCloseStateFlashingOrContinuous))
                                                ActiveRelayStatusCount++;
                                        }
                                        else if ((Device.Identity.ProtocolType.Equals(Constants.CommProtocols.RS232) || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth") &&
                                            item.Definition.Name.Contains("Relay"))
                                        {
                                            // For XTE relays, the make state counts only when the
                                            // item is not a monitor relay, while the break state
                                            // counts for every relay name that reaches this
                                            // branch.
                                            if ((Convert.ToInt16(colVal) == Convert.ToInt16(ActiveXTERelay.ActiveMakeState)
                                                    && !item.Definition.Name.Contains(Constants.Controls.VA_MonitorRelay))
                                                || Convert.ToInt16(colVal) == Convert.ToInt16(ActiveXTERelay.ActiveBreakState)
                                                )
                                            {
                                                ActiveRelayStatusCount++;
                                            }
                                        }
                                        else if (Device.Identity.DeviceName.Equals("RTS"))
                                        {
                                            // For RTS channels, a binary input counts only when it
                                            // is active-high, while a binary output counts when it
                                            // is either active-high or active-low. Both add to the
                                            // relay count, which feeds the input/output tab
                                            // colour.
                                            if (item.Definition.Name.Contains(Constants.Controls.BinInput))
                                            {
                                                if (Convert.ToInt16(colVal) == Convert.ToInt16(ActiveRTSChannel.ActiveHigh))
                                                {
                                                    ActiveRelayStatusCount++;
                                                }
                                            }
                                            else if (item.Definition.Name.Contains(Constants.Controls.BinOutput))
                                            {
                                                if (Convert.ToInt16(colVal) == Convert.ToInt16(ActiveRTSChannel.ActiveHigh)
                                                    || Convert.ToInt16(colVal) == Convert.ToInt16(ActiveRTSChannel.ActiveLow))
                                                {
                                                    ActiveRelayStatusCount++;
                                                }
                                            }
                                        }
                                    }

                                    // The AlarmLogs column is swapped for a summary built from the
                                    // row and _AlarmLogsCount. This happens after the status
                                    // counting, so the counting above saw the raw column value.
                                    if (item.Definition.TableColumnName == "AlarmLogs")
                                        colVal = GetAlarmLogValues(groupRow, _AlarmLogsCount);
                                    configControl.UpdateDataSetValue(colVal);
                                }
                            }
                        }
                    }
                }
                // Both refreshes read the counts tallied in the loop, so they must run after it.
                UpdateParentAlarm();
                UpdateStatusMonitorInputOutputTabColors();
            }
            catch (Exception ex)
            {
                Log.ErrorException(ex.Message, ex);
            }
        }

        /// <summary>
        /// A child is any item whose ParentAlarm contains the header's name as a substring. The
        /// header control is set to true when any child's Text equals the active label and to false
        /// otherwise. The input/output tab is excluded because
        /// UpdateStatusMonitorInputOutputTabColors sets it from the counts instead.
        /// </summary>
        private void UpdateTabHeaderBrushes()
        {
            foreach (var item in _BindableCollection.Where(bi => (bi as DataItem).Definition.IsTabHeader).ToList())
            {
                var tabHeaderItem = (DataItem)item;
                var childItems = _BindableCollection.Where(bi => (bi is DataItem) && (bi as DataItem).Definition != null &&
                                                                (bi as DataItem).Definition.ParentAlarm.Contains(tabHeaderItem.Name)).ToList();
                // A header with no children is left unchanged rather than set to false.
                if (childItems != null && childItems.Count > 0)
                {
                    var configControl = GetControl(tabHeaderItem.Name);
                    if (configControl != null && !tabHeaderItem.Name.Equals(Constants.Controls.VA_InputOutputTabStatus))
                    {
                        configControl.UpdateDataSetValue(
                            childItems.Where(di => di.Text != null && di.Text.Equals(VATextResources.Label_Active)).FirstOrDefault() != null);
                    }
                }
            }
        }

        private void UpdateStatusMonitorInputOutputTabColors()
        {
            var configControl = GetControl(Constants.Controls.VA_InputOutputTabStatus);
            if (configControl != null)
            {
                // The tab shows active when at least one discrete input or relay was counted.
                // Because the counts only grow here, the result depends on their values before
                // UpdateStatusMonitorValues ran.
                if (ActiveDIstatusCount > 0 || ActiveRelayStatusCount > 0)
                    configControl.UpdateDataSetValue(VATextResources.Label_Active);
                else
                    configControl.UpdateDataSetValue(VATextResources.Label_Inactive);
            }
        }


        /// <summary>
        /// Fills the status-monitor graph from TagSMTrendParams. It returns silently, leaving the
        /// graph as it was, if there is no GraphLayout control, the control is not a VAGraphControl
        /// or has no definition, or the device has no Tag row.
        /// </summary>
        private void UpdateStatusMonitorGraphValues()
        {
            var configControl = GetControl("GraphLayout");
            if (configControl == null)
            {
                return;
            }

            var graphCtrl = configControl as VAGraphControl;
            if (graphCtrl == null || graphCtrl.Definition == null)
            {
                return;
            }

            DataRow tagRow = _Database.GetRow("Tag", "Tag", Device.Identity.DeviceTag, "");
            if (tagRow == null)
            {
                return;
            }
            else
            {
                // Counts the chart items that have no trend row; if every item lacks one, the
                // special redraw at the end is used instead of the normal draw.
                int dataEmptyCounter = 0;

                //Remove all datapoints from each graph control
                graphCtrl.ClearAllDataPoints();

                //Update graph for each parameter
                foreach (var childGraphctrlDef in graphCtrl.Definition.Children)
                {
                    var childGraphDef = (ConfigurationElement)childGraphctrlDef;
                    //Reset chart items
                    graphCtrl.UpdateChartItem(childGraphDef.Name, true);
                }

                var tagKey = tagRow["TagKey"].ToString();
                DataRow paramDataset = null;
                foreach (var item in graphCtrl.Definition.Children)
                {
                    var itemDef = (ConfigurationElement)item;
                    int param = -1;
                    // Names not listed here keep -1 and are still queried with ParameterType -1.
                    // Hydraulic pressure and torque share code 2, the same codes GetParameterType
                    // gives these four names.
                    switch (itemDef.Name)
                    {
                        case Constants.Controls.VA_SetPointPercentage: param = 1; break;
                        case Constants.Controls.VA_PositionPercentage: param = 0; break;
                        case Constants.Controls.VA_HydraulicPressureValue:
                        case Constants.Controls.VA_TorquePercentage: param = 2; break;
                    }

                    // Each trend row is identified by three conditions: the tag's key, the
                    // selected dataset and the parameter code.
                    paramDataset = _Database.GetRowWithMultipleConditions("TagSMTrendParams", "TagKey", tagKey, "DatasetID", _SelectedDataSetID, "ParameterType", param);
                    if (paramDataset == null)
                    {
                        dataEmptyCounter = dataEmptyCounter + 1;
                        continue;
                    }

                    else
                    {
                        ((DeviceUI)Device).UpdateControlEvent.Publish(new WidgetInfo() { EventName = Constants.Events.OnAutoStopAfterOneCompleteReadEvent, ObjectNode = true });
                        //Update graph point from the database.
                        string[] rawPoints = paramDataset["ParameterValues"].ToString().Split('-');
                        // ParameterValues holds dash-separated entries of the form value,deltaMs.
                        // Only the value part is kept, and it stays a string. For example,
                        // "10-12,500-15,500" gives the points 10, 12 and 15.
                        object[] points = new object[rawPoints.Length];
                        for (int index = 0; index < rawPoints.Length; index++)
                        {
                            points[index] = rawPoints[index].Split(',')[0];
                        }
                        var stimeStamp = ((DeviceUI)Device).GetDateTime(Convert.ToDateTime(paramDataset["StartTimeStamp"]));
                        var etimeStamp = ((DeviceUI)Device).GetDateTime(Convert.ToDateTime(paramDataset["EndTimeStamp"]));

                        var starttime = new com.quinncurtis.chart2dwpf.ChartCalendar();
                        var endtime = new com.quinncurtis.chart2dwpf.ChartCalendar();
                        com.quinncurtis.chart2dwpf.ChartCalendar[] cTime = new com.quinncurtis.chart2dwpf.ChartCalendar[rawPoints.Length];
                        starttime.DateTimeValue = stimeStamp;
                        endtime.DateTimeValue = etimeStamp;
                        cTime[0] = starttime;
                        // Each later time is the previous time plus the entry's millisecond delta.
                        // The loop stops at the first entry with no comma or at the first time
                        // that is not before the end time, and any slots left after that stay
                        // null. Example: with start 08:00:00.000, "12,500" gives 08:00:00.500 and
                        // the next "15,500" gives 08:00:01.000.
                        for (int index = 1; index < rawPoints.Length; index++)
                        {
                            var generatedTime = new com.quinncurtis.chart2dwpf.ChartCalendar();
                            var currentTimeStamp = rawPoints[index];
                            if (!currentTimeStamp.Contains(","))
                            {
                                Log.Info(String.Format("Datetime is not available for index {0} of {1} data point in Status Monitor", index, itemDef.Name));
                                break;
                            }
                            var latestFeedbackTimeOfDay = currentTimeStamp.Split(',')[1];
                            generatedTime.DateTimeValue = cTime[index - 1].DateTimeValue.AddMilliseconds(Convert.ToDouble(latestFeedbackTimeOfDay));
                            if (generatedTime.DateTimeValue < endtime.DateTimeValue)
                                cTime[index] = generatedTime;
                            else
                                break;
                        }
                        // The last point is set to the actual end time
                        cTime[rawPoints.Length - 1] = endtime;

                        // Null slots from an early break are skipped, but the last point is always
                        // plotted at the end time. With four entries and a break at index 2,
                        // indexes 0, 1 and 3 are drawn. With a single entry, its one slot is
                        // overwritten by the end time, so the point is drawn there.
                        for (int index = 0; index < rawPoints.Length; index++)
                        {
                            if (cTime[index] == null)
                                continue;
                            graphCtrl.AddNewDataPoint(itemDef.Name, points[index], cTime[index], isDataset: true);
                        }
                    }
                }

                // When no item has data, every chart item is toggled to false, the view is drawn,
                // and the items are toggled back to true. The method then returns without the
                // normal draw and without clearing _FirstTimeScreenLoaded.
                if (dataEmptyCounter == graphCtrl.Definition.Children.Count)
                {
                    foreach (var item in graphCtrl.Definition.Children)
                    {
                        var itemDef = (ConfigurationElement)item;
                        graphCtrl.UpdateChartItem(itemDef.Name, false);
                    }
                    graphCtrl.chartView.UpdateDraw();
                    foreach (var item in graphCtrl.Definition.Children)
                    {
                        var itemDef = (ConfigurationElement)item;
                        graphCtrl.UpdateChartItem(itemDef.Name, true);
                    }
                    return;
                }
                graphCtrl.ChartViewUpdateDraw();
                // _FirstTimeScreenLoaded is cleared only after a draw in which at least one item
                // had a trend row.
                graphCtrl._FirstTimeScreenLoaded = false;
            }
        }

        /// <summary>
        /// Needs the device's Tag row and a live widget, and returns quietly without either. The
        /// widget is cast to AdvancedDiagnosticsWidget without a check, and there is no catch here,
        /// so any other widget type throws. The first tab is selected before the chart chosen by
        /// WidgetSetName is filled.
        /// </summary>
        private void UpdateGraphValues()
        {
            var tagRow = _Database.GetRow("Tag", "Tag", Device.Identity.DeviceTag, "");
            if (tagRow == null)
            {
                return;
            }
            if (_WidgetController.Widget == null)
            {
                return;
            }
            var tagKey = tagRow["TagKey"].ToString();
            (_WidgetController.Widget as AdvancedDiagnosticsWidget).TbControl_Main.SelectedIndex = 0;
            var objBasicChart = (_WidgetController.Widget as AdvancedDiagnosticsWidget).ObjDiagnosticWidgetViewModel.BasicChartOperations;
            // The three widget-set comparisons are independent ifs; only the elapsed-time branch
            // returns, and it is the last one, so the return changes nothing.
            if (((DeviceUI)Device).WidgetSetName == Constants.ControlName.TimestampAdvancedDiagnosticsWidget)
            {
                var objTimeMultiAxesChart = objBasicChart as TimeMultiAxesChart;
                TimeMultiAxesGraphUpdateValue(objTimeMultiAxesChart, tagKey);
            }
            if (((DeviceUI)Device).WidgetSetName == Constants.ControlName.PositionAdvancedDiagnosticsWidget)
            {
                var objPositionMultiAxesChart = objBasicChart as PositionMultiAxesChart;
                PositionMultiAxesGraphUpdateValue(objPositionMultiAxesChart, tagKey);
            }
            if (((DeviceUI)Device).WidgetSetName == Constants.ControlName.ElapsedTimeAdvancedDiagnosticsWidget)
            {
                var objElapsedTimeMultiAxesChart = objBasicChart as ElapsedMultiAxesChart;
                ElapsedMultiAxesGraphUpdateValue(objElapsedTimeMultiAxesChart, tagKey);
                return;
            }
        }

        /// <summary>
        /// Every child item is collapsed, including items that are later skipped for an unknown
        /// parameter type or that have no trend row.
        /// </summary>
        private void TimeMultiAxesGraphUpdateValue(TimeMultiAxesChart objTimeMultiAxesChart, string tagKey)
        {
            DataRow paramDataset = null;
            objTimeMultiAxesChart.ClearAllDataPoints();
            foreach (ChartItemDefinition item in objTimeMultiAxesChart.GetGarphControlDefinition().Children)
            {
                item.IsCollapsed = true;
                int param = GetParameterType(item.Name);
                if (param == -1)
                {
                    Log.Info(String.Format("Parameter Type not found for Chart Name: {0}", item.Name));
                    continue;
                }

                // The filter text is built as literals, so single quotes in the dataset ID are
                // doubled; for example, an ID of a'b becomes 'a''b'. A null dataset ID becomes an
                // empty literal. This chart asks only for TimeStampTrend rows.
                string conditions = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
                    Constants.StandardDataSetColumns.DatasetID, (_SelectedDataSetID ?? string.Empty).Replace("'", "''"),
                    Constants.StandardDataSetColumns.DatasetType, (int)DataSetType.TimeStampTrend,
                    Constants.StandardDataSetColumns.ParameterType, param);
                paramDataset = _Database.GetRow("TagDiagnosticsTrendParams", "TagKey", tagKey, conditions);

                if (paramDataset != null)
                {
                    ((DeviceUI)Device).UpdateControlEvent.Publish(new WidgetInfo() { EventName = Constants.Events.OnAutoStopAfterOneCompleteReadEvent, ObjectNode = true });

                    string[] rawPoints = paramDataset[Constants.StandardDataSetColumns.ParameterValues].ToString().Split(Constants.SymbolCharacters.dash);
                    // A value part that is not a number throws FormatException. Nothing in this
                    // method catches it, so the exception reaches the caller.
                    double[] points = new double[rawPoints.Length];

                    for (int index = 0; index < rawPoints.Length; index++)
                    {
                        // Values are parsed with the invariant culture, as the position and
                        // elapsed-time charts do for the same column format.
                        points[index] = Convert.ToDouble(rawPoints[index].Split(',')[0], CultureInfo.InvariantCulture);
                    }

                    // Prepare Data Points
                    var startTimeStamp = ((DeviceUI)Device).GetDateTime(Convert.ToDateTime(paramDataset["StartTimeStamp"]));
                    var endTimeStamp = ((DeviceUI)Device).GetDateTime(Convert.ToDateTime(paramDataset["EndTimeStamp"]));

                    var cYear1 = new com.quinncurtis.chart2dwpf.ChartCalendar();
                    var cYear2 = new com.quinncurtis.chart2dwpf.ChartCalendar();
                    com.quinncurtis.chart2dwpf.ChartCalendar[] cTime = new com.quinncurtis.chart2dwpf.ChartCalendar[rawPoints.Length];
                    cYear1.DateTimeValue = startTimeStamp;
                    cYear2.DateTimeValue = endTimeStamp;

                    cTime[0] = cYear1;

                    // Uses the same time rebuild as the status-monitor graph: cumulative
                    // millisecond deltas from the start, stopping at a missing comma or at the end
                    // time.
                    for (int index = 1; index < rawPoints.Length; index++)
                    {
                        var generatedTime = new com.quinncurtis.chart2dwpf.ChartCalendar();
                        var currentTimeStamp = rawPoints[index];
                        if (!currentTimeStamp.Contains(Constants.SymbolCharacters.comma))
                        {
                            Log.Info(String.Format("Datetime is not available for index {0} of {1} data point in Trend Analysis", index, item.Name));
                            break;
                        }
                        var latestFeedbackTimeOfDay = currentTimeStamp.Split(Constants.SymbolCharacters.comma)[1];
                        generatedTime.DateTimeValue = cTime[index - 1].DateTimeValue.AddMilliseconds(Convert.ToDouble(latestFeedbackTimeOfDay));
                        if (generatedTime.DateTimeValue < cYear2.DateTimeValue)
                            cTime[index] = generatedTime;
                        else
                            break;
                    }
                    // The last point is set to the actual end time
                    cTime[rawPoints.Length - 1] = cYear2;

                    // Add Data Points
                    for (int index = 0; index < rawPoints.Length; index++)
                    {
                        if (cTime[index] == null)
                            continue;
                        // Passes slot 0 as well as each point's own time. With a single entry,
                        // slot 0 already holds the end time.
                        objTimeMultiAxesChart.PlotNewDataPoint(cTime[0], item.Name, cTime[index], points[index]);
                    }
                }
            }
            // The summary and scale are refreshed even when no item found a row, so they then
            // reflect the cleared chart.
            Dictionary<string, com.quinncurtis.chart2dwpf.TimeSimpleDataset> dsets = objTimeMultiAxesChart.GetDataset();
            objTimeMultiAxesChart.GetSummaryData(dsets);
            // Update Graph
            objTimeMultiAxesChart.UpdateScale();
        }

        /// <summary>
        /// Position curves store each entry as position,value with no time part. The item that
        /// supplies the X axis is neither collapsed nor queried.
        /// </summary>
        private void PositionMultiAxesGraphUpdateValue(PositionMultiAxesChart objPositionMultiAxesChart, string tagKey)
        {
            DataRow paramDataset = null;
            objPositionMultiAxesChart.ClearAllDataPoints();
            foreach (ChartItemDefinition item in objPositionMultiAxesChart.GetGarphControlDefinition().Children)
            {
                if (!item.Name.Equals(objPositionMultiAxesChart.GetXAxisChartItemDefinition().Name))
                {
                    item.IsCollapsed = true;
                    int param = GetParameterType(item.Name);

                    if (param == -1)
                    {
                        Log.Info(String.Format("Parameter Type not found for Chart Name: {0}", item.Name));
                        continue;
                    }

                    string conditions = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
                    Constants.StandardDataSetColumns.DatasetID, (_SelectedDataSetID ?? string.Empty).Replace("'", "''"),
                    Constants.StandardDataSetColumns.DatasetType, (int)DataSetType.PositionCurve,
                    Constants.StandardDataSetColumns.ParameterType, param);
                    paramDataset = _Database.GetRow("TagDiagnosticsTrendParams", "TagKey", tagKey, conditions);

                    if (paramDataset != null)
                    {
                        ((DeviceUI)Device).UpdateControlEvent.Publish(new WidgetInfo() { EventName = Constants.Events.OnAutoStopAfterOneCompleteReadEvent, ObjectNode = true });
                        string[] rawPoints = paramDataset[Constants.StandardDataSetColumns.ParameterValues].ToString().Split(Constants.SymbolCharacters.dash);

                        foreach (var rawPoint in rawPoints)
                        {
                            // Both fields are required. An entry without a comma throws an index
                            // exception, and non-numeric text throws a format exception; neither
                            // is caught in this method.
                            var point = rawPoint.Split(Constants.SymbolCharacters.comma);
                            var position = Convert.ToDouble(point[0], CultureInfo.InvariantCulture);
                            var parameterValue = Convert.ToDouble(point[1], CultureInfo.InvariantCulture);
                            objPositionMultiAxesChart.PlotNewDataPoint(-5, item.Name, position, parameterValue);
                        }
                    }
                }
            }
            var dsets = objPositionMultiAxesChart.GetDataset();
            objPositionMultiAxesChart.GetSummaryData(dsets);
            // Update Max Min
            objPositionMultiAxesChart.UpdateScale();
        }

        /// <summary>
        /// Works like the position chart but asks for ElapsedTime rows and plots elapsed time on
        /// the x axis. Here no item is skipped as the X axis, so every child is collapsed and
        /// queried.
        /// </summary>
        private void ElapsedMultiAxesGraphUpdateValue(ElapsedMultiAxesChart objElapsedTimeMultiAxesChart, string tagKey)
        {
            DataRow paramDataset = null;
            objElapsedTimeMultiAxesChart.ClearAllDataPoints();
            foreach (ChartItemDefinition item in objElapsedTimeMultiAxesChart.GetGarphControlDefinition().Children)
            {

                item.IsCollapsed = true;
                int param = GetParameterType(item.Name);

                if (param == -1)
                {
                    Log.Info(String.Format("Parameter Type not found for Chart Name: {0}", item.Name));
                    continue;
                }

                string conditions = string.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
                    Constants.StandardDataSetColumns.DatasetID, (_SelectedDataSetID ?? string.Empty).Replace("'", "''"),
                    Constants.StandardDataSetColumns.DatasetType, (int)DataSetType.ElapsedTime,
                    Constants.StandardDataSetColumns.ParameterType, param);
                paramDataset = _Database.GetRow("TagDiagnosticsTrendParams", "TagKey", tagKey, conditions);

                if (paramDataset != null)
                {
                    ((DeviceUI)Device).UpdateControlEvent.Publish(new WidgetInfo() { EventName = Constants.Events.OnAutoStopAfterOneCompleteReadEvent, ObjectNode = true });

                    string[] rawPoints = paramDataset[Constants.StandardDataSetColumns.ParameterValues].ToString().Split(Constants.SymbolCharacters.dash);


                    foreach (var rawPoint in rawPoints)
                    {
                        var point = rawPoint.Split(Constants.SymbolCharacters.comma);
                        // An entry without a comma, or with non-numeric text, throws from this
                        // loop and ends the whole chart refresh.
                        var elapsedtime = Convert.ToDouble(point[0], CultureInfo.InvariantCulture);
                        var parameterValue = Convert.ToDouble(point[1], CultureInfo.InvariantCulture);
                        objElapsedTimeMultiAxesChart.PlotNewDataPoint(0, item.Name, elapsedtime, parameterValue);
                    }

                }
            }
            var dsets = objElapsedTimeMultiAxesChart.GetDataset();
            objElapsedTimeMultiAxesChart.GetSummaryData(dsets);
            // Update Max Min
            objElapsedTimeMultiAxesChart.UpdateScale();
        }

        /// <summary>
        /// Maps a chart item name to the ParameterType code stored in the trend tables. Variant
        /// names for the same measurement share one code; for example, the current and XTE HART
        /// current names both give 3. Unknown names return -1, which every caller here skips after
        /// logging.
        /// </summary>
        private int GetParameterType(string parameterName)
        {
            int ParameterType = 0;
            switch (parameterName)
            {
                case Constants.Controls.VA_PositionPercentage: ParameterType = 0; break;
                case Constants.Controls.VA_SetPointPercentage: ParameterType = 1; break;
                case Constants.Controls.VA_HydraulicPressureValue:
                case Constants.Controls.VA_TorquePercentage: ParameterType = 2; break;
                case Constants.Controls.VA_Current:
                case Constants.Controls.VA_XTEHARTCurrent: ParameterType = 3; break;
                case Constants.Controls.VA_PowerSupplyVoltage: ParameterType = 4; break;
                case Constants.Controls.VA_XTEHARTMainVoltage:
                case Constants.Controls.VA_MainVoltage: ParameterType = 5; break;
                case Constants.Controls.VA_MotorSpeed:
                case Constants.Controls.VA_XTEHARTMotorSpeed: ParameterType = 6; break;
                case Constants.Controls.VA_MotorTemperature:
                case Constants.Controls.VA_XTEHARTMotorTemperature: ParameterType = 7; break;
                case Constants.Controls.VA_TerminalBoardTemperature:
                case Constants.Controls.VA_XTEHARTTerminalBoardTemperature: ParameterType = 8; break;
                case Constants.Controls.VA_XTEHartTemperature:
                case Constants.Controls.VA_Temperature: ParameterType = 9; break;
                default: ParameterType = -1; break;
            }

            return ParameterType;
        }

        /// <summary>
        /// Only the first item flagged as the revision variable is used. After the mapping, column
        /// and row checks, the whole dataset row is handed to GetRevisionParameterValues, but only
        /// for the four listed device models; other models end here with nothing updated.
        /// </summary>
        private void UpdateFirmwareRevisionValues()
        {
            // The cast assumes every bound element is a DataItem with a Definition; if nothing is
            // flagged, the result is null and the check below logs and returns.
            var item = _BindableCollection.ToList().Where(B => (B as DataItem).Definition.IsRevisionVariable).FirstOrDefault() as DataItem;
            if (item == null || item.Definition == null || string.IsNullOrWhiteSpace(item.Definition.TableName)
                                    || string.IsNullOrWhiteSpace(item.Definition.TableColumnName))
            {
                // Falls back to a generic label for the log when no revision item exists.
                Log.Debug(string.Format("LoadDataSetOperation::UpdateFirmwareRevisionValues(): Database item not mapped for {0}", item != null ? item.Name : "Firmware items"));
                return;
            }
            // Tables without a DatasetID column are rejected before the row lookup by dataset ID
            // is attempted.
            if (!_Database.GetColumn(item.Definition.TableName, Constants.StandardDataSetColumns.DatasetID))
            {
                Log.Debug(string.Format("LoadDataSetOperation::UpdateFirmwareRevisionValues() : Value is not available in database for {0}", item.Name));
                return;
            }
            var datasetRow = _Database.GetRowbyDataSetID(item.Definition.TableName, Constants.StandardDataSetColumns.DatasetID, _SelectedDataSetID);
            // A missing row or a DBNull in the mapped column is logged and stops the update, so a
            // partly empty revision never reaches the model-specific parser.
            if (datasetRow == null || DBNull.Value.Equals(datasetRow[item.Definition.TableColumnName]))
            {
                Log.Debug(string.Format("LoadDataSetOperation::UpdateFirmwareRevisionValues() : Value is not available in database for {0}", item.Name));
                return;
            }
            if (Device.Identity.DeviceModel == Constants.DeviceNames.TEC2000 || Device.Identity.DeviceModel == Constants.DeviceNames.TEC2 ||
                Device.Identity.DeviceModel == Constants.DeviceNames.EHO || Device.Identity.DeviceModel == Constants.DeviceNames.Model500)
            {
                GetRevisionParameterValues(datasetRow);
            }
        }
    }
}
