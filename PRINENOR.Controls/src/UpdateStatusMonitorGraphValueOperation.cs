/*
 * Refills the status monitor trend graph from stored trend rows for the device's tag and the
 * currently selected data set. Execute resolves services from the device's Unity container,
 * collects the controllers and builds a name-deduplicated collection of their bindable items; only
 * when that collection is non-empty does it call UpdateStatusMonitorGraphValues and then Dispose.
 * The graph update reads one TagSMTrendParams row per graph series, parses its packed value string
 * into points whose timestamps step forward from the row's start time, and plots them on the
 * VAGraphControl named GraphLayout. When no series has a stored row, the chart is redrawn through
 * a separate sequence of UpdateChartItem calls.
 */
using DPI.Configuration;
using DPI.DeviceUI;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Collections.Generic;
using System.Data;
using VA.Database;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
    public class UpdateStatusMonitorGraphValueOperation : OperationBase
    {
        private SQLDatabase _Database;
        private List<IWidgetController> _Controllers;
        private DPI.Data.DataItemCollection _BindableCollection;
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;
        /// <summary>
        /// Actual value of the selected data set, used as DatasetID in the trend query; Execute
        /// sets it before the graph update runs.
        /// </summary>
        private string _SelectedDataSetID = string.Empty;
        public UpdateStatusMonitorGraphValueOperation(IWidgetController deviceDataConfiguration)
            : base(deviceDataConfiguration)
        {

        }

        public bool Execute()
        {
            // Device must already be a non-null DeviceUI here, since its container is read before
            // the null checks below.
            if ((this.Device as DeviceUI).UnityContainer != null)
            {
                _EventAggregator = (this.Device as DeviceUI).UnityContainer.Resolve<IEventAggregator>();
            }
            if (_EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
            // Execute returns false when there are no widgets or controllers, true when the
            // bindable collection is empty, and false after the graph has been updated.
            if (this.Device == null || this.Device.WidgetCollection == null || this.Device.WidgetCollection.Count <= 0)
                return false;
            _SelectedDataSetID = (this.Device as DeviceUI).GetSelectedDataSet().ActualValue;
            _Controllers = (this.Device as DeviceUI).GetControllers(string.Empty, false);

            if (_Controllers == null || _Controllers.Count <= 0)
                return false;

            _Database = (this.Device as DeviceUI).UnityContainer.Resolve<SQLDatabase>();

            UpdateBindableCollection();
            if (_BindableCollection == null || _BindableCollection.Count <= 0)
            {
                // On this path the graph is left untouched and Dispose is not called.
                return true;
            }
            UpdateStatusMonitorGraphValues();
            this.Dispose(true);
            return false;
        }

        private void UpdateStatusMonitorGraphValues()
        {

            var control = (this.Device as DeviceUI).Controller.GetControl("GraphLayout");
            if (control == null)
                return;
            VAGraphControl vAGraphControl = control as VAGraphControl;
            if (vAGraphControl == null || vAGraphControl.Definition == null)
                return;
            // The device tag is looked up in the Tag table to get the TagKey that links the device
            // to its trend rows.
            DataRow TagDataRow = _Database.GetRow("Tag", "Tag", this.Device.Identity.DeviceTag, "");
            if (TagDataRow == null)
            {
                return;
            }
            int sum = 0;
            // Existing points are cleared and every series is passed to UpdateChartItem with true
            // before any new points are added.
            vAGraphControl.ClearAllDataPoints();
            foreach (var item in vAGraphControl.Definition.Children)
            {
                var variableDefinition = item as ConfigurationElement;
                vAGraphControl.UpdateChartItem(variableDefinition.Name, true);
            }
            string tagKey = TagDataRow["TagKey"].ToString();
            DataRow tagDataRow = null;
            foreach (var item in vAGraphControl.Definition.Children)
            {
                var variableDefinition = item as ConfigurationElement;
                // Series names map to the stored ParameterType: position 0, set point 1, hydraulic
                // pressure and torque both 2; any other name queries with -1.
                int parameterType = -1;
                if (variableDefinition.Name == "VA_PositionPercentage")
                {
                    parameterType = 0;

                }
                else if (variableDefinition.Name == "VA_SetPointPercentage")
                {
                    parameterType = 1;

                }
                else if (variableDefinition.Name == "VA_HydraulicPressureValue")
                {
                    parameterType = 2;
                }
                else if (variableDefinition.Name == "VA_TorquePercentage")
                {
                    parameterType = 2;
                }
                // One row per series, matched on tag key, selected data set and parameter type.
                tagDataRow = _Database.GetRowWithMultipleConditions("TagSMTrendParams", "TagKey", tagKey, "DatasetID", _SelectedDataSetID, "ParameterType", parameterType);

                if (tagDataRow == null)
                {
                    // sum counts the series with no stored row; after the loop it is compared with
                    // the number of series.
                    sum = sum + 1;

                    continue;
                }

                (this.Device as DeviceUI).UpdateControlEvent.Publish(new WidgetInfo() { EventName = "OnAutoStopAfterOneCompleteReadEvent", ObjectNode = true });

                // ParameterValues is parsed as dash-separated entries of the form
                // value,millisecondsFromPrevious; for example "10,0-20,500-30,500" gives three
                // entries.
                var paramValues = tagDataRow["ParameterValues"].ToString().Split('-');

                object[] yValues = new object[paramValues.Length];

                for (int i = 0; i < paramValues.Length; i++)
                {
                    // The Y value is the text before the first comma and is kept as a string.
                    yValues[i] = paramValues[i].Split(',')[0];
                }

                //for reverting time to same time in which the value was updated to DB

                System.DateTime startTime = (this.Device as DeviceUI).GetDateTime(System.Convert.ToDateTime(tagDataRow["StartTimeStamp"]));
                System.DateTime endTime = (this.Device as DeviceUI).GetDateTime(System.Convert.ToDateTime(tagDataRow["EndTimeStamp"]));

                com.quinncurtis.chart2dwpf.ChartCalendar tickValueStart = new com.quinncurtis.chart2dwpf.ChartCalendar();
                com.quinncurtis.chart2dwpf.ChartCalendar tickValueEnd = new com.quinncurtis.chart2dwpf.ChartCalendar();
                com.quinncurtis.chart2dwpf.ChartCalendar[] tickValues = new com.quinncurtis.chart2dwpf.ChartCalendar[paramValues.Length];

                tickValueStart.DateTimeValue = startTime;
                tickValueEnd.DateTimeValue = endTime;

                // The first point always sits at the start time, so the first entry's millisecond
                // part is never read.
                tickValues[0] = tickValueStart;

                // Each later timestamp is the previous one plus that entry's milliseconds. Tracing
                // "10,0-20,500-30,500" with start 12:00:00 and end 12:00:02: slot 1 becomes
                // 12:00:00.5, slot 2 would be 12:00:01 but is then overwritten by the end time.
                for (int i = 1; i < paramValues.Length; i++)
                {
                    com.quinncurtis.chart2dwpf.ChartCalendar tickStep = new com.quinncurtis.chart2dwpf.ChartCalendar();

                    var paramValue = paramValues[i];

                    // An entry with no comma stops the stepping and leaves every later slot null
                    // except the last one.
                    if (!paramValue.Contains(","))
                    {
                        DPI.Log.Info(string.Format("Datetime is not available for index {0} of {1} data point in Status Monitor",i,variableDefinition.Name));
                        break;
                    }

                    var diff = paramValue.Split(',')[1];

                    tickStep.DateTimeValue = tickValues[i - 1].DateTimeValue.AddMilliseconds(System.Convert.ToDouble(diff));

                    // The comparison is strict, so a step that lands exactly on the end time also
                    // stops the stepping.
                    if (tickStep.DateTimeValue < tickValueEnd.DateTimeValue)
                    {
                        tickValues[i] = tickStep;
                    }
                    else
                    {
                        break;
                    }

                }

                // The last slot is always the end time, even after an early break; with a single
                // entry the start time in slot 0 is replaced by the end time.
                tickValues[paramValues.Length - 1] = tickValueEnd;

                for (int i = 0; i < paramValues.Length; i++)
                {
                    // Slots left null by an early break are skipped.
                    if (tickValues[i] == null)
                        continue;
                    vAGraphControl.AddNewDataPoint(variableDefinition.Name, yValues[i], tickValues[i], true);
                }
            }

            // Every series lacked a stored row, so nothing was plotted; each series is passed to
            // UpdateChartItem with false, the chart view is redrawn, then each is passed with true
            // again.
            if (sum == vAGraphControl.Definition.Children.Count)
            {
                foreach (var item in vAGraphControl.Definition.Children)
                {
                    var variableDefinition = item as ConfigurationElement;
                    vAGraphControl.UpdateChartItem(variableDefinition.Name, false);
                }
                vAGraphControl.chartView.UpdateDraw();

                foreach (var item in vAGraphControl.Definition.Children)
                {
                    var variableDefinition = item as ConfigurationElement;
                    vAGraphControl.UpdateChartItem(variableDefinition.Name, true);
                }
            }
            else
            {
                // At least one series had a row; the chart is drawn once and
                // _FirstTimeScreenLoaded is cleared.
                vAGraphControl.ChartViewUpdateDraw();
                vAGraphControl._FirstTimeScreenLoaded = false;
            }

        }
        /// <summary>
        /// Merges the bindable items of all non-null controllers, keeping the first item seen for
        /// each name and skipping later items whose name is already present.
        /// </summary>
        private void UpdateBindableCollection()
        {
            _BindableCollection = new DPI.Data.DataItemCollection();

            _Controllers.ForEach(
                                    delegate (IWidgetController C)
                                    {
                                        if (C != null)
                                        {
                                            foreach (var item in C.BindableItemCollection)
                                            {
                                                if (!_BindableCollection.Contains(item.Name))
                                                {
                                                    _BindableCollection.Add(item);
                                                }
                                            }
                                        }
                                    });

        }
        /// <summary>
        /// Drops the controller list, bindable collection, database reference, control definition
        /// and data set ID; Execute calls it only after the graph has been updated.
        /// </summary>
        protected override void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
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
                this.ControlDefinition = null;
                _SelectedDataSetID = null;
            }
        }
    }
}
