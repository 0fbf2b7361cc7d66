/*
 * Turns the data items bound to a set of widget controllers into name/value entries for a
 * current-dataset report, and applies header values either to a StringTemplate or to a
 * CustomReportData object. UpdateDatasetDictionary walks every controller and every DataItem,
 * fetches the database row for the given dataset (or the device-tag row when the item's table is
 * "Tag"), and then chooses a formatting route from the widget name, the control's ParentName and
 * its ReportKey. Each route ends either in the two-argument UpdateDatasetDictionary overload,
 * keyed by ParentName or by ReportKey, or in one of the Load… helpers, so the method returns
 * nothing and its output is whatever those calls record. Between controllers and between items the
 * loops poll the _IsCancelClicked and _IsCancelled flags, and progress is reported once per
 * non-empty controller. Firmware values are loaded last, and only for the status monitor and
 * factory setting widgets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;

using Antlr.StringTemplate;

using DPI.Configuration;
using DPI.Data;
using DPI.Network;
using DPI.UI;

namespace PRINENOR.Controls.Reports
{
    /// <summary>
    /// Generate current widget data report.
    /// </summary>
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Convert Data Item Collection ( DataItems ) To Dictionary<CurrentDatasetGenerationData> For StringTemplate Generation

        /// <summary>
        /// Generating the StringTemplate for current widget report.
        /// </summary>
        /// <param name="headerItemCollection">Header Item collection</param>
        /// <param name="stringTemplate">String for Report Data </param>
        /// <param name="customReportData">Custom Report Data</param>
        private void SetStringTemplateAttribute( Dictionary< string, string> headerItemCollection, StringTemplate stringTemplate, CustomReportData customReportData)
        {
            // Each header pair is applied in dictionary order, so keys are unique. For a custom
            // report the key names the target that PropertySet writes on customReportData;
            // otherwise the key becomes the template attribute name.
            foreach (KeyValuePair<string, string> headerItemData in headerItemCollection)
            {
                // _IsCustomReport picks the destination for every pair. Custom report values are
                // passed on unchanged, while template values go through SecurityElement.Escape,
                // which replaces <, >, &, double quotes and apostrophes with XML entities, so a
                // header value "A & B" reaches the template as "A &amp; B".
                if(_IsCustomReport)
                    PropertySet( customReportData, headerItemData.Key, headerItemData.Value);
                else
                    stringTemplate.SetAttribute(headerItemData.Key, SecurityElement.Escape(headerItemData.Value));
            }
        }

        /// <summary>
        /// This method used to update the dataset dictionary, this dictionary used by the string template to generate the
        /// report.
        /// </summary>
        /// <param name="tagName">The string value of tag name</param>
        /// <param name="widgetName">The string value of Widget name</param>
        /// <param name="datasetID">The datasetID of the selected report widget</param>
        /// <param name="progressValue">The progress value</param>
        private void UpdateDatasetDictionary(string tagName, string widgetName, string datasetID, int progressValue, CustomReportData customReportData)
        {
            // With no controller list or no dataset ID the method returns at once, and because
            // this return comes before the final firmware step, no firmware values are loaded
            // either.
            if (_Controllers == null || string.IsNullOrEmpty(datasetID)) return;

            // Each non-empty controller adds this share of progressValue. Integer division drops
            // the remainder: a budget of 10 over 3 controllers adds 3 per controller, 9 in total,
            // and controllers with no items add nothing, so the full budget is not always reached.
            int tempProgress = (int)(progressValue / _Controllers.Count);

            // Controllers are visited in list order and their items in collection order, so
            // entries are handed to the grouping calls in that order.
            foreach (WidgetController controller in _Controllers)
            {
                #region Cancel the report
                // Blocks this worker thread in 20 ms steps for as long as _IsCancelClicked is
                // true. The loop never changes the flag itself, so only another thread clearing it
                // can let processing go on.
                while (_IsCancelClicked)
                {
                    Thread.Sleep(20);
                }
                // After the pause, a set _IsCancelled abandons the whole build at once. Entries
                // recorded so far stay as they are, and the firmware step at the end of the method
                // is skipped.
                if (_IsCancelled)
                    return;
                #endregion

                // A controller with a null or empty BindableItemCollection is skipped entirely and
                // reports no progress.
                if (controller.BindableItemCollection != null && controller.BindableItemCollection.Count > 0)
                {
                    // ToList takes a snapshot, so changes to the controller's collection during
                    // the loop do not affect which items are visited.
                    List<DataItem> BindableItemCollection = new List<DataItem>();
                    // The `as` cast yields null for any element that is not a DataItem instead of
                    // throwing; those nulls stay in the list and are filtered by the null check
                    // further down.
                    controller.BindableItemCollection.ToList().ForEach(bi => BindableItemCollection.Add(bi as DataItem));
                    // Progress is raised before this controller's items are processed, so the
                    // report shows the step as begun rather than finished.
                    UpdateProgressValue(tempProgress);

                    // Items are taken from the snapshot by position, one at a time, with a cancel
                    // check before each.
                    for (int index = 0; index < BindableItemCollection.Count; index++)
                    {
                        DataItem dataItem = BindableItemCollection[index];

                        #region Cancel the report
                        // The same pause-and-abort check runs before every item, so a cancel takes
                        // effect within one item rather than after the whole controller.
                        while (_IsCancelClicked)
                        {
                            Thread.Sleep(20);
                        }
                        if (_IsCancelled)
                            return;
                        #endregion

                        // An item is considered only when it and its definition exist and the
                        // definition names both a table and a column, since both names are needed
                        // for the row lookup and the cell read below.
                        if (dataItem != null && dataItem.Definition != null &&
                            !string.IsNullOrWhiteSpace(dataItem.Definition.TableName) &&
                            !string.IsNullOrWhiteSpace(dataItem.Definition.TableColumnName))
                        {
                            //Continue process, IF the dataitem's table is "Tag" or has a "DatasetID" column
                            if (dataItem.Definition.TableName == "Tag" || Database.GetColumn(dataItem.Definition.TableName, "DatasetID"))
                            {
                                // The control is first found by the item's name. The two fallbacks
                                // below are tried only when this returns null, and each only for
                                // its own widget names; the PST/EFS fallback also receives the
                                // widget name.
                                IControl parameter = GetControl(dataItem.Name);
                                if (parameter == null && widgetName=="XTERS232TorqueCurveWidget" ) parameter = GetXTERS232TorqueCurveControl(dataItem.Name); //XTERS232 Torque Curve Data
                                if (parameter == null &&( widgetName == "PSTCurveWidget" || widgetName == "EFSCurveWidget")) parameter = GetXTERS232PSTCurveControl(widgetName,dataItem.Name); //XTERS232 PST / FST Curve Data

                                //Continue process, IF parameter and Definition not null 
                                if (parameter != null && parameter.Definition != null && !string.IsNullOrWhiteSpace(parameter.Definition.ParentName) &&
                                    !CheckDatasetItemExist(parameter.Definition.ParentName, dataItem.Name))
                                {
                                    // The preceding check drops the item when the control has no
                                    // definition or ParentName, or when CheckDatasetItemExist
                                    // returns true for that ParentName and item name. The row
                                    // starts as null so that a failed lookup leads to the item
                                    // being skipped by the null check below.
                                    DataRow databaseRow = null;
                                    // Rows of the "Tag" table are found by the device's tag; every
                                    // other table is searched on its DatasetID column for
                                    // datasetID, which the GetColumn check above allowed. The item
                                    // is then dropped when no row comes back or when its column
                                    // holds DBNull.
                                    if (dataItem.Definition.TableName != "Tag")
                                        databaseRow = Database.GetRow(dataItem.Definition.TableName, "DatasetID", datasetID);
                                    else databaseRow = Database.GetRow(dataItem.Definition.TableName, "Tag", _Device.Identity.DeviceTag);

                                    //Continue process, IF dataRow not null 
                                    if (databaseRow != null && !DBNull.Value.Equals(databaseRow[dataItem.Definition.TableColumnName]))
                                    {
                                        #region String template arguments generation
                                        // itemUnit is used only by the generic entry at the end of
                                        // the loop body, where the unit stays in a separate Unit
                                        // field. The widget routes below resolve the unit again
                                        // and append it to the value text instead.
                                        string itemUnit = string.Empty;
                                        if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                        {
                                            // The definition's Unit is passed to GetDataItem as
                                            // another item's name; that item's Text is translated
                                            // through the resource provider, and an unknown unit
                                            // item gives an empty unit rather than an error.
                                            DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                            itemUnit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                        }

                                        //if DataItem is VA_FirmwareDate display the result as text.
                                        if (dataItem.Name.Equals("VA_FirmwareDate"))
                                        {
                                            // For the firmware date inside the three firmware
                                            // groups the item's displayed Text becomes the value
                                            // instead of the database cell, and the item is
                                            // finished here. In any other group the firmware date
                                            // falls through to the routes below.
                                            if (parameter.Definition.ParentName == "FirmwareTable" || parameter.Definition.ParentName == "FactoryFirmwareTable" || parameter.Definition.ParentName == "FirmwareDetails")
                                            {
                                                // The entry name is the translated Label of the
                                                // control; no unit is set for this entry.
                                                CurrentDatasetData currentDatasetFirmwareDate = new CurrentDatasetData()
                                                {
                                                    Name = _Device.ResourceProvider.GetString(parameter.Definition.Label),
                                                    Value = dataItem.Text
                                                };
                                                // Filed under the control's ParentName, the same
                                                // grouping the generic entry uses.
                                                UpdateDatasetDictionary(parameter.Definition.ParentName, currentDatasetFirmwareDate);
                                                continue;
                                            }
                                        }

                                        // FirmwareTable and FirmwareDetails items go to
                                        // GetRevisionParameterValues with the fetched row. This
                                        // branch has no continue, so these items then also reach
                                        // the generic entry at the end. FactoryFirmwareTable is
                                        // not listed here, so its non-date items take the widget
                                        // routes instead.
                                        if (parameter.Definition.ParentName == "FirmwareTable" || parameter.Definition.ParentName == "FirmwareDetails")
                                        {
                                            GetRevisionParameterValues(dataItem, dataItem.Definition, databaseRow);//Firmware
                                        }
                                        else
                                        {
                                            //if Widget Name is DetailedSetUpWidget display the DataItem's values as text
                                            if (widgetName == "DetailedSetUpWidget")
                                            {
                                                // In the detailed set-up widget these seven groups
                                                // are filled by LoadControlsTabDataItemValues from
                                                // the whole control and the dataset ID rather than
                                                // from this row. Groups of that widget that are not
                                                // listed here continue to the generic entry.
                                                if (parameter.Definition.ParentName == "LimitSwitchA" ||
                                                    parameter.Definition.ParentName == "LimitSwitchB" ||
                                                    parameter.Definition.ParentName == "Modulation" ||
                                                    parameter.Definition.ParentName == "Bluetooth" ||
                                                    parameter.Definition.ParentName == "PSTParameterDS" ||
                                                    parameter.Definition.ParentName == "FSTParameterDS" ||
                                                    parameter.Definition.ParentName == "FFPSTParameter")
                                                {
                                                    // The item is handed over whole, and continue keeps
                                                    // it out of the generic entry so it is not listed
                                                    // twice.
                                                    LoadControlsTabDataItemValues(parameter, datasetID);
                                                    continue;
                                                }
                                                else if (parameter.Definition.ParentName == "DiscreteInput")
                                                {
                                                    // Discrete input items use their own loader and
                                                    // likewise skip the generic entry.
                                                    LoadDIDataItemValues(parameter, datasetID);
                                                    continue;
                                                }
                                                else if (parameter.Definition.ParentName == "Relays")
                                                {
                                                    // Relay items use their own loader and also skip the
                                                    // generic entry.
                                                    LoadRelaysDataItemValues(parameter, datasetID);
                                                    continue;
                                                }
                                            }
                                            else if (widgetName == "StatusMonitorWidget")
                                            {
                                                // StatusMonitorDataItems reports whether it handled
                                                // the item: true skips the rest of the body, false
                                                // lets the item reach the generic entry at the end.
                                                if (StatusMonitorDataItems(parameter, datasetID, databaseRow)) continue;
                                            }
                                            else if (widgetName == "TorqueProfileWidget")
                                            {
                                                // Torque profile items need a ReportLabel, one of
                                                // the six accepted ReportKeys and non-empty Text.
                                                // Every item of this widget ends with a continue, so
                                                // none reaches the generic entry.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey) ||
                                                    (!reportKey.Equals("TorqueLogs") && !reportKey.Equals("ArchivedTorqueLogs") && !reportKey.Equals("OpenTorqueProfileTableLayout") && !reportKey.Equals("CloseTorqueProfileTableLayout") && !reportKey.Equals("ReferenceOpenTorqueProfileTableLayout") && !reportKey.Equals("ReferenceCloseTorqueProfileTableLayout"))
                                                    || string.IsNullOrEmpty(dataItem.Text))
                                                    continue;

                                                //Get Unit String
                                                string unitValue = string.Empty;
                                                // The unit is resolved again here, the same way as
                                                // itemUnit, so it can be joined to the value text.
                                                if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                {
                                                    DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                    unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                }

                                                // The value is the item's display text, a space and
                                                // the unit: Text "40" with unit text "U" becomes "40
                                                // U", and with no unit it becomes "40 " with a
                                                // trailing space. The name comes from ReportLabel,
                                                // not Label.
                                                CurrentDatasetData currentDatasetTorqueProfile = new CurrentDatasetData()
                                                {
                                                    Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                    Value = dataItem.Text + " " + unitValue
                                                };
                                                // Entries are grouped under the ReportKey, so each
                                                // accepted layout key forms its own group whatever
                                                // the control's ParentName is.
                                                UpdateDatasetDictionary(reportKey, currentDatasetTorqueProfile);
                                                continue;
                                            }
                                            else if (widgetName == "MaxTorqueProfileWidget")
                                            {
                                                // Maximum torque profile items follow the same rules
                                                // as the torque profile route but accept only the
                                                // two max open and close data-point layout keys.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey) ||
                                                    (!reportKey.Equals("MaxOpenTorqueProfileDataPointsTableLayout") && !reportKey.Equals("MaxCloseTorqueProfileDataPointsTableLayout"))
                                                    || string.IsNullOrEmpty(dataItem.Text))
                                                    continue;

                                                //Get Unit String
                                                string unitValue = string.Empty;
                                                if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                {
                                                    DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                    unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                }

                                                // The value is built the same way as in the torque
                                                // profile route: text, a space, then the unit.
                                                CurrentDatasetData currentDatasetTorqueProfile = new CurrentDatasetData()
                                                {
                                                    Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                    Value = dataItem.Text + " " + unitValue
                                                };
                                                // Grouped under the ReportKey, one group per max
                                                // data-point layout.
                                                UpdateDatasetDictionary(reportKey, currentDatasetTorqueProfile);
                                                continue;
                                            }
                                            else if (widgetName == "PSTFSTTorqueProfileWidget")
                                            {
                                                // PST/FST torque profile items must carry a
                                                // ReportLabel and a ReportKey, and are then split
                                                // into data-point layouts and parameter groups; any
                                                // other key ends at the final continue.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                // The eight data-point keys cover open and close,
                                                // current and archived, for both PST and FST; their
                                                // entries are built as "text unit" and grouped under
                                                // the ReportKey.
                                                if ((reportKey.Equals("PSTOpenTorqueProfileDataPointsTableLayout") || reportKey.Equals("PSTCloseTorqueProfileDataPointsTableLayout") ||
                                                    reportKey.Equals("PSTOpenArchivedTorqueProfileDataPointsTableLayout") || reportKey.Equals("PSTCloseArchivedTorqueProfileDataPointsTableLayout") ||
                                                    reportKey.Equals("FSTOpenTorqueProfileDataPointsTableLayout") || reportKey.Equals("FSTCloseTorqueProfileDataPointsTableLayout") ||
                                                    reportKey.Equals("FSTOpenArchivedTorqueProfileDataPointsTableLayout") || reportKey.Equals("FSTCloseArchivedTorqueProfileDataPointsTableLayout")))
                                                {
                                                    // A data point with empty text is dropped before its
                                                    // unit is looked up.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    CurrentDatasetData currentDatasetTorqueProfile = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };
                                                    UpdateDatasetDictionary(reportKey, currentDatasetTorqueProfile);
                                                    continue;
                                                }
                                                else if (reportKey.Equals("ProfileConfigPSTParameter") || reportKey.Equals("FSTParameter"))
                                                {
                                                    // A parameter item is dropped only when it has
                                                    // neither a device value nor text; either one is
                                                    // enough to keep it.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // The value is read again through
                                                    // GetDataItemRowValue for this dataset rather than
                                                    // taken from the item's Text. A null result gives an
                                                    // empty value, so with unit text "U" the entry reads
                                                    // " U".
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        // The unit is appended only when the definition
                                                        // names one, so unlike the data-point entries there
                                                        // is no trailing space when there is no unit.
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // Parameter entries are grouped under ParentName,
                                                    // not under the ReportKey.
                                                    UpdateDatasetDictionary(parameter.Definition.ParentName, currentDataset);
                                                    continue;
                                                }
                                                // Keys in neither list end here, so no item of this
                                                // widget reaches the generic entry.
                                                continue;
                                            }
                                            else if (widgetName == "TorqueCurveWidget")
                                            {
                                                // Torque curve items need a ReportLabel and a
                                                // ReportKey, and then split into four data-point
                                                // layouts (open and close, current and reference)
                                                // and four information layouts.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                if (reportKey.Equals("OpenTorqueCurveDataPointsLayout") || reportKey.Equals("CloseTorqueCurveDataPointsLayout")
                                                    || reportKey.Equals("ReferenceOpenTorqueCurveDataPointsLayout") || reportKey.Equals("ReferenceCloseTorqueCurveDataPointsLayout"))
                                                {
                                                    // Data points with empty text are dropped.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    // Built as "text unit" with the name from
                                                    // ReportLabel, like the other data-point routes.
                                                    CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };
                                                    // Data points are grouped under their layout key.
                                                    UpdateDatasetDictionary(reportKey, currentDatasetCurveData);
                                                    continue;
                                                }
                                                else if (reportKey.Equals("TorqueOpenCurveInformationTableLayout") || reportKey.Equals("TorqueCloseCurveInformationTableLayout") ||
                                                    reportKey.Equals("TorqueOpenCurveReferenceInformationTableLayout") || reportKey.Equals("TorqueCloseCurveReferenceInformationTableLayout"))
                                                {
                                                    // Information items are dropped only when both
                                                    // device value and text are missing.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // Information values come from the dataset row
                                                    // through GetDataItemRowValue; a null result becomes
                                                    // an empty string before the unit is appended.
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // Torque curve information entries are grouped under
                                                    // ParentName, not under the ReportKey.
                                                    UpdateDatasetDictionary(parameter.Definition.ParentName, currentDataset);
                                                    continue;
                                                }
                                                // Any other key is dropped, so this widget never
                                                // reaches the generic entry.
                                                continue;
                                            }
                                            else if (widgetName == "XTERS232TorqueCurveWidget")
                                            {
                                                // The XTERS232 torque curve route has the same shape
                                                // as the torque curve route, with four data-point
                                                // keys and six information or preset-limit keys.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                if (reportKey.Equals("XTERS232TorqueCurveOpenDataPointsTableLayout") || reportKey.Equals("XTERS232TorqueCurveCloseDataPointsTableLayout")
                                                    || reportKey.Equals("XTERS232ReferenceTorqueCurveOpenDataPointsTableLayout") || reportKey.Equals("XTERS232ReferenceTorqueCurveCloseDataPointsTableLayout"))
                                                {
                                                    // Data points with empty text are dropped.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };
                                                    // Data points are grouped under their layout key.
                                                    UpdateDatasetDictionary(reportKey, currentDatasetCurveData);
                                                    continue;
                                                }
                                                else if (reportKey.Equals("XTERS232TorqueCurveOpenInformationTableLayout") || reportKey.Equals("XTERS232TorqueCurveCloseInformationTableLayout") ||
                                                    reportKey.Equals("XTERS232ReferenceTorqueCurveOpenInformationTableLayout") || reportKey.Equals("XTERS232ReferenceTorqueCurveCloseInformationTableLayout") || reportKey.Equals("XTERS232TorqueCurvePresetLimitLayout") || reportKey.Equals("ReferenceXTERS232TorqueCurvePresetLimitLayout"))
                                                {
                                                    // Information items need a device value or text to
                                                    // go on.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // As in the other information routes, the value is
                                                    // taken from the dataset row, not from Text.
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // These information entries are grouped under the
                                                    // ReportKey, whereas the torque curve route groups
                                                    // its information entries under ParentName.
                                                    UpdateDatasetDictionary(reportKey, currentDataset);
                                                    continue;
                                                }
                                                // Any other key is dropped; no item of this widget
                                                // reaches the generic entry.
                                                continue;
                                            }
                                            else if (widgetName == "PSTCurveWidget") //XTERS232
                                            {
                                                // ProfilePSTParameter items are handed whole to
                                                // LoadConfigTabDataItemValues together with the row,
                                                // customReportData and dataset ID; this is the only
                                                // place in the method where customReportData is
                                                // passed on.
                                                if (parameter.Definition.ParentName == "ProfilePSTParameter")
                                                {
                                                    LoadConfigTabDataItemValues(parameter, databaseRow, customReportData, datasetID);
                                                    continue;
                                                }
                                                else
                                                {
                                                    // Other PST curve items need a ReportLabel and a
                                                    // ReportKey before being sorted into data-point or
                                                    // information layouts.
                                                    string reportKey = parameter.Definition.ReportKey;
                                                    if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                        continue;

                                                    // Part 1 and both reference parts are matched on the
                                                    // ReportKey, while part 2 is matched on the
                                                    // control's ParentName.
                                                    if (reportKey.Equals("PSTCurvePart1DataPointsTableLayout") || parameter.Definition.ParentName== "PSTCurvePart2DataPointsTableLayout" || reportKey.Equals("PSTCurveRefPart1DataPointsTableLayout") || reportKey.Equals("PSTCurveRefPart2DataPointsTableLayout"))
                                                    {
                                                        // The actuator counts as closed only when the row's
                                                        // PSTTorqueCurveActuatorClosed column converts to
                                                        // the string "1"; a DBNull cell converts to an empty
                                                        // string and counts as not closed. The column is
                                                        // read before the text check, so the row must
                                                        // contain it even for items dropped next.
                                                        bool isActuatorClosed = Convert.ToString(databaseRow["PSTTorqueCurveActuatorClosed"]).Equals("1") ? true : false;

                                                        // Data points with empty text are dropped after the
                                                        // actuator state is read.
                                                        if (string.IsNullOrEmpty(dataItem.Text))
                                                            continue;

                                                        //Get Unit String
                                                        string unitValue = string.Empty;
                                                        if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                        {
                                                            DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                            unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        }

                                                        // By default the translated name is the control's
                                                        // ReportLabel.
                                                        string displayKey = parameter.Definition.ReportLabel;
                                                        int value; string valAppendwithPST;
                                                        // When the actuator is not closed and the label
                                                        // reduces to a number, the percentage is mirrored:
                                                        // "res_PSTCurveAt25Percent" strips to "25", 100 − 25
                                                        // = 75, and the key becomes
                                                        // "res_PSTCurveAt75Percent". A label that does not
                                                        // parse, or a closed actuator, keeps the original
                                                        // key.
                                                        if (!isActuatorClosed && Int32.TryParse(parameter.Definition.ReportLabel.Replace("res_PSTCurveAt", "").Replace("Percent", "").Trim(), out value))
                                                        {
                                                            string firstpartKey = "res_PSTCurveAt";
                                                            valAppendwithPST = firstpartKey + (100 - value) + "Percent";
                                                            displayKey = valAppendwithPST;
                                                        }

                                                            // The value is still the item's own text and unit;
                                                            // only the name key is mirrored.
                                                            CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                        {
                                                            Name = _Device.ResourceProvider.GetString(displayKey),
                                                            Value = dataItem.Text + " " + unitValue
                                                        };

                                                        // Data points are grouped under the ReportKey.
                                                        UpdateDatasetDictionary(reportKey, currentDatasetCurveData);
                                                        continue;
                                                    }
                                                    else if (reportKey.Equals("PSTCurveInformationTableLayout") || reportKey.Equals("PSTCurveReferenceInformationTableLayout"))
                                                    {
                                                        // Information items need a device value or text to
                                                        // go on.
                                                        if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                        // The information value is read from the dataset
                                                        // row, with an empty string for a null result.
                                                        var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                        string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                        //Get Unit String
                                                        if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                        {
                                                            DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                            string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                            value += " " + unit;
                                                        }

                                                        CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                        {
                                                            Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                            Value = value
                                                        };
                                                        // PST curve information entries are grouped under
                                                        // the ReportKey.
                                                        UpdateDatasetDictionary(reportKey, currentDataset);
                                                        continue;
                                                    }
                                                    // Any other key is dropped, so no PST curve item
                                                    // reaches the generic entry.
                                                    continue;
                                                }
                                            }
                                            else if (widgetName == "EFSCurveWidget")
                                            {
                                                // The EFS curve route handles data points and
                                                // information like the PST curve route, without the
                                                // ProfilePSTParameter hand-off, and uses the
                                                // "res_EFSCurveAt" label prefix.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                // As in the PST curve route, part 2 is matched on
                                                // ParentName and the other three parts on the
                                                // ReportKey.
                                                if (reportKey.Equals("EFSCurvePart1DataPointsTableLayout") || parameter.Definition.ParentName == "EFSCurvePart2DataPointsTableLayout" || reportKey.Equals("EFSCurveRefPart1DataPointsTableLayout") || reportKey.Equals("EFSCurveRefPart2DataPointsTableLayout"))
                                                {
                                                    // The actuator state is read from the same
                                                    // PSTTorqueCurveActuatorClosed column, with "1"
                                                    // meaning closed and DBNull meaning not closed.
                                                    bool isActuatorClosed = Convert.ToString(databaseRow["PSTTorqueCurveActuatorClosed"]).Equals("1") ? true : false;

                                                    // Data points with empty text are dropped.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    string displayKey = parameter.Definition.ReportLabel;
                                                    if (!isActuatorClosed)
                                                    {
                                                        int value;
                                                        // With the actuator not closed,
                                                        // "res_EFSCurveAt10Percent" strips to "10" and
                                                        // becomes "res_EFSCurveAt90Percent"; the mirrored
                                                        // key is 100 minus the value for both current and
                                                        // reference layouts. A label that does not parse
                                                        // keeps its original key.
                                                        if (Int32.TryParse(parameter.Definition.ReportLabel.Replace("res_EFSCurveAt", "").Replace("Percent", "").Trim(), out value))
                                                        {
                                                            string firstpartKey = "res_EFSCurveAt";
                                                            string valAppendwithPST;
                                                            if (reportKey.Equals("EFSCurveRefPart1DataPointsTableLayout") || reportKey.Equals("EFSCurveRefPart2DataPointsTableLayout"))
                                                                valAppendwithPST = firstpartKey + (100 - value) + "Percent"; 
                                                            else
                                                                valAppendwithPST = firstpartKey + (100 - value) + "Percent";

                                                            displayKey = valAppendwithPST;
                                                        }
                                                    }

                                                    // The name uses the possibly mirrored key, and the
                                                    // value is "text unit".
                                                    CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(displayKey),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };

                                                    // Data points are grouped under the ReportKey.
                                                    UpdateDatasetDictionary(reportKey, currentDatasetCurveData);

                                                    continue;
                                                }
                                                else if (reportKey.Equals("EFSCurveInformationTableLayout") || reportKey.Equals("EFSCurveReferenceInformationTableLayout"))
                                                {
                                                    // Information items need a device value or text to
                                                    // go on.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // The information value is read from the dataset
                                                    // row, with an empty string for a null result.
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // EFS information entries are grouped under the
                                                    // ReportKey.
                                                    UpdateDatasetDictionary(reportKey, currentDataset);
                                                    continue;
                                                }
                                                // Any other key is dropped; no EFS curve item
                                                // reaches the generic entry.
                                                continue;
                                            }
                                            else if (widgetName == "PressureProfileWidget")
                                            {
                                                // Pressure profile items need a ReportLabel and a
                                                // ReportKey, then split into the two PST open and
                                                // close pressure data-point keys and the information
                                                // or ConfigPSTParameter keys.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                if (reportKey.Equals("PSTOpenPressureProfileDataPointsTableLayout") || reportKey.Equals("PSTClosePressureProfileDataPointsTableLayout"))
                                                {
                                                    // Data points with empty text are dropped.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };
                                                    // Pressure data points are grouped under the
                                                    // ReportKey.
                                                    UpdateDatasetDictionary(reportKey, currentDatasetCurveData);
                                                    continue;
                                                }
                                                else if (reportKey.Equals("PSTPressureProfileInformationTableLayout") || reportKey.Equals("PSTPressureProfileInformationTableLayout") || reportKey.Equals("ConfigPSTParameter"))
                                                {
                                                    // Information items need a device value or text to
                                                    // go on.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // The value is read from the dataset row, with an
                                                    // empty string for a null result, and the unit is
                                                    // appended only when one is defined.
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // Pressure profile information entries are grouped
                                                    // under ParentName.
                                                    UpdateDatasetDictionary(parameter.Definition.ParentName, currentDataset);
                                                    continue;
                                                }
                                                // Any other key is dropped; this widget never
                                                // reaches the generic entry.
                                                continue;
                                            }
                                            else if (widgetName == "SelfCalibrationPressureProfileWidget")
                                            {
                                                // Self-calibration items need a ReportLabel and a
                                                // ReportKey, then split into the two open and close
                                                // pressure data-point keys and the
                                                // SelfCalibrationParameter key.
                                                string reportKey = parameter.Definition.ReportKey;
                                                if (string.IsNullOrEmpty(parameter.Definition.ReportLabel) || string.IsNullOrEmpty(reportKey))
                                                    continue;

                                                if (reportKey.Equals("SelfCalibrationOpenPressureProfileDataPointsTableLayout") || reportKey.Equals("SelfCalibrationClosePressureProfileDataPointsTableLayout"))
                                                {
                                                    // Data points with empty text are dropped.
                                                    if (string.IsNullOrEmpty(dataItem.Text))
                                                        continue;

                                                    //Get Unit String
                                                    string unitValue = string.Empty;
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        unitValue = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                    }

                                                    CurrentDatasetData currentDatasetCurveData = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = dataItem.Text + " " + unitValue
                                                    };
                                                    // Self-calibration data points are grouped under the
                                                    // ReportKey.
                                                    UpdateDatasetDictionary(reportKey, currentDatasetCurveData);
                                                    continue;
                                                }
                                                else if (reportKey.Equals("SelfCalibrationParameter"))
                                                {
                                                    // Parameter items need a device value or text to go
                                                    // on.
                                                    if (dataItem.DeviceValue == null && string.IsNullOrEmpty(dataItem.Text)) continue;

                                                    // The value comes from the dataset row, with an
                                                    // empty string for a null result.
                                                    var rowValue = GetDataItemRowValue(dataItem, datasetID);
                                                    string value = rowValue != null ? rowValue.ToString() : string.Empty;

                                                    //Get Unit String
                                                    if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                                    {
                                                        DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                                        string unit = unitDataItem != null ? ResourceProvider.GetString(unitDataItem.Text) : string.Empty;
                                                        value += " " + unit;
                                                    }

                                                    CurrentDatasetData currentDataset = new CurrentDatasetData()
                                                    {
                                                        Name = _Device.ResourceProvider.GetString(parameter.Definition.ReportLabel),
                                                        Value = value
                                                    };
                                                    // Self-calibration parameters are grouped under
                                                    // ParentName.
                                                    UpdateDatasetDictionary(parameter.Definition.ParentName, currentDataset);
                                                    continue;
                                                }
                                                // Any other key is dropped; no self-calibration item
                                                // reaches the generic entry.
                                                continue;
                                            }

                                        
                                        #endregion

                                        // The generic entry is reached by items of widgets without
                                        // a route above, by detailed set-up and status monitor
                                        // items that were not handled there, and by FirmwareTable
                                        // and FirmwareDetails items after the revision call. An
                                        // item whose row value is null adds nothing.
                                        var itemRowValue = GetDataItemRowValue(dataItem, datasetID);
                                        if (itemRowValue != null)
                                        {

                                            #region Create CurrentDatasetData For Dictionary<CurrentDatasetData> Generation
                                            // Unlike the widget routes, the name comes from Label
                                            // rather than ReportLabel, the unit stays in its own
                                            // Unit field, and the value goes through
                                            // GetFormattedValue only when both Formatter and
                                            // FormatString are set; otherwise the raw row value's
                                            // ToString is used.
                                            CurrentDatasetData currentDataset = new CurrentDatasetData()
                                            {
                                                Name = _Device.ResourceProvider.GetString(parameter.Definition.Label),
                                                Value = !string.IsNullOrEmpty(dataItem.Definition.Formatter) && !string.IsNullOrEmpty(dataItem.Definition.FormatString) ? GetFormattedValue(dataItem, itemRowValue) : itemRowValue.ToString(),
                                                Unit = itemUnit
                                            };
                                            #endregion

                                           // Generic entries are grouped under the control's
                                           // ParentName.
                                           UpdateDatasetDictionary(parameter.Definition.ParentName, currentDataset);
                                        }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs once, after all controllers, and only when the loops finished without a cancel
            // return and the early return at the top did not fire.
            if (widgetName == "StatusMonitorWidget" || widgetName == "FactorySettingWidget")
            {
                // Only the widget name is passed, so firmware values are loaded independently of
                // the items processed above.
                LoadFirmwareDataItemValues(widgetName);
            }
        }
        #endregion

    }
}
