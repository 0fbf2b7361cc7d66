/*
 * Collects label and value pairs from the widget controllers' layout definitions into
 * _DatasetValueDictionary, keyed by parent control name, and then renders the bound ReportViewer
 * to a printer or to a Word or PDF file. Values come either from the dataset's DataRow, where each
 * profile column is a '-' separated list, or from rows stored per dataset through
 * GetDataItemRowValue and Database.GetRow. GetControl and GetDataItem scan _Controllers in order
 * and return the first match, so every loader depends on the controllers already holding their
 * definitions and data items. GenerateReportForDataset only prints or saves when data sources have
 * already been attached to the local report.
 */
using DPI;
using DPI.Application;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.CustomExceptions;
using DPI.Data;
using DPI.FFTorqueTool;
using DPI.FileDialog;
using DPI.Localization;
using DPI.Network;
using DPI.Network.P2P;
using DPI.Report;
using DPI.Security;
using DPI.Services;
using DPI.UI;
using DPI.XTERS232.Commands;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Reporting.WinForms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using PRINENOR.FF;
using PRINENOR.FF.Commands;
using PRINENOR.HART.Commands;
using PRINENOR.HART.Engineering;
using PRINENOR.HART.Measurement;
using PRINENOR.HART.Universal;
using PRINENOR.HART.WirelessCommands;
using PRINENOR.RTSACP.Commands;
using PRINENOR.RTSACP.Engineering;
using PRINENOR.RTSACP.Probes;
using PRINENOR.TemperaturePressure;
using PRINENOR.VAMI.Commands;
using PRINENOR.XTERS232.Commands;

namespace PRINENOR.Controls.Reports
{
    public partial class CurrentDataSetViewModel : BaseViewModel
    {
        #region Private Methods
        /// <summary>
        /// This function loads the dataitem values for a profiletype to the report
        /// based on the predefined order
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataRow"></param>
        /// <param name="customReportData"></param>
        private void LoadProfileDataItemValues(IControl control, DataRow dataRow, CustomReportData customReportData)
        {
            // The parent control is looked up by name across all controllers, and its second child
            // (Children[1]) is read as the table whose children are the rows.
            IControl parentControl = GetControl(control.Definition.ParentName);
            if (parentControl == null || parentControl.Definition == null || parentControl.Definition.Children.Count < 0)
            {
                return;
            }
            // valueIndex is declared outside the row loop, so it keeps counting across rows: each
            // accepted data item takes the next position in the profile value arrays. For example,
            // the first value in the table reads index 0 and the second, even on a later row,
            // reads index 1.
            int valueIndex = 0;
            foreach (TableRowDefinition tableRowDefinition in parentControl.Definition.Children[1].Children)
            {
                string label = string.Empty;
                string value = string.Empty;
                int itemCount = 0;

                // A row is read only when it has no IncludeIf condition or the device's feature
                // set matches that condition; skipped rows do not advance valueIndex.
                if (string.IsNullOrWhiteSpace(tableRowDefinition.IncludeIf) || _Device.IsFeatureSetMatch(tableRowDefinition.IncludeIf))
                {
                    foreach (TableColumnDefinition tableColumnDefinition in tableRowDefinition.Children)
                    {
                        foreach (ControlDefinition controlDefinition in tableColumnDefinition.Children)
                        {
                            StaticTextBlockDefinition staticTextBlockDefinition = controlDefinition as StaticTextBlockDefinition;
                            // Static text blocks supply the row label while fewer than two items
                            // have been counted; a second static text overwrites the first label,
                            // and the continue keeps the block from also being treated as a data
                            // item.
                            if (staticTextBlockDefinition != null && itemCount < 2)
                            {
                                label = _Device.ResourceProvider.GetString(staticTextBlockDefinition.Label);
                                itemCount++;
                                continue;
                            }
                            DataItem dataItem = GetDataItem(controlDefinition.Name);
                            // A data item counts only when it maps to a table column and the
                            // device yields a variable for its name; otherwise it neither reads a
                            // value nor advances valueIndex.
                            if (dataItem != null && !string.IsNullOrEmpty(dataItem.Definition.TableColumnName) && _Device.GetOrCreateVariable(dataItem.Name) != null)
                            {
                                // Every counted data item reads from GetDataItemValue with the
                                // current index and moves the index on, so a row's last value wins
                                // if it has several.
                                if (itemCount < 4)
                                {
                                    value = GetDataItemValue(dataItem.Definition, dataRow, valueIndex, customReportData);
                                    valueIndex += 1;
                                    itemCount++;
                                }
                            }
                        }
                    }
                }
                // A pair is added only when the row counted exactly two items, normally one label
                // and one value. A label plus two values counts 3 and is dropped, although
                // valueIndex has still moved forward by two.
                if (itemCount == 2 && !string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(value))
                {
                    CurrentDatasetData currentDatasetData = new CurrentDatasetData() { Name = label, Value = value };
                    UpdateDatasetDictionary(control.Definition.ParentName, currentDatasetData);
                    itemCount = 0;
                }
            }
        }

        /// <summary>
        /// This function is to show the all the dataitem values which are getting from the
        /// device
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataRow"></param>
        /// <param name="customReportData"></param>
        /// <param name="datasetID"></param>
        private void LoadConfigTabDataItemValues(IControl control, DataRow dataRow, CustomReportData customReportData, string datasetID = "")
        {
            // Uses the same parent lookup as the profile loader, but this loader walks every child
            // of the parent rather than a single table.
            IControl parentControl = GetControl(control.Definition.ParentName);
            if (parentControl == null || parentControl.Definition == null || parentControl.Definition.Children.Count < 0)
            {
                return;
            }
            // Each child of the parent is taken as a stack layout whose own children are the
            // controls to report.
            foreach (StackLayoutDefinition stackLayoutDefinition in parentControl.Definition.Children)
            {
                if (stackLayoutDefinition != null)
                {
                    if (stackLayoutDefinition.Children != null)
                    {
                        foreach (ControlDefinition controlDefinition in stackLayoutDefinition.Children)
                        {
                            string value = string.Empty;
                            string unit = string.Empty;
                            DataItem dataItem = GetDataItem(controlDefinition.Name);
                            if (dataItem != null)
                            {
                                // The value is the data item's current Text, and not a column of
                                // the DataRow.
                                value = dataItem.Text;
                                if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                {
                                    // A data item's Unit definition names another data item, and
                                    // that item's value becomes the unit text.
                                    DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                    if (unitDataItem != null)
                                    {
                                        // Without a dataset ID, or when the unit item is not
                                        // backed by a table, the unit item's live Text is used;
                                        // otherwise the unit stored for that dataset is read.
                                        if (string.IsNullOrEmpty(datasetID) || string.IsNullOrEmpty(unitDataItem.Definition.TableName))
                                        {
                                            unit = Convert.ToString(unitDataItem.Text);
                                        }
                                        else
                                        {
                                            unit = Convert.ToString(GetDataItemRowValue(unitDataItem, datasetID));
                                        }
                                    }
                                    else
                                    {
                                        // When no unit data item is found under that name, the
                                        // unit stays empty.
                                        unit = unitDataItem == null ? string.Empty : _Device.ResourceProvider.GetString(unitDataItem.Definition.Label);
                                    }
                                }
                                // Without both a formatter and a format string the value is text,
                                // a space and the unit, for example "12" and "mA" giving "12 mA",
                                // or "12 " with no unit; with both, only the formatter's output is
                                // used and the unit is not appended.
                                CurrentDatasetData currentDatasetData = new CurrentDatasetData()
                                {
                                    Name = _Device.ResourceProvider.GetString(controlDefinition.Label),
                                    Value = string.IsNullOrEmpty(dataItem.Definition.Formatter) || string.IsNullOrEmpty(dataItem.Definition.FormatString) ? value.ToString() + " " + unit : GetFormattedValue(dataItem, value)
                                };
                                // The entry is keyed by the control's own parent (its stack
                                // layout) rather than the outer control's parent, and is added
                                // only when the control has a label and a non-empty value.
                                if (!string.IsNullOrEmpty(controlDefinition.Label) && !string.IsNullOrEmpty(value))
                                {
                                    UpdateDatasetDictionary(controlDefinition.ParentName, currentDatasetData);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function is to show all the dataitem values of the archive profiles
        /// </summary>
        /// <param name="control"></param>
        /// <param name="dataRow"></param>
        /// <param name="datasetID"></param>
        /// <param name="customReportData"></param>
        private void LoadInfoTabDataItemValues(IControl control, DataRow dataRow, string datasetID, CustomReportData customReportData)
        {
            // Same lookup as the profile loader; the info tab is also read as a table in the
            // parent's second child.
            IControl parentControl = GetControl(control.Definition.ParentName);
            if (parentControl == null || parentControl.Definition == null || parentControl.Definition.Children.Count < 0)
            {
                return;
            }
            foreach (TableRowDefinition tableRowDefinition in parentControl.Definition.Children[1].Children)
            {
                string label = string.Empty;
                string value = string.Empty;
                int itemCount = 0;
                // Rows are filtered by IncludeIf exactly as in the profile loader.
                if (string.IsNullOrWhiteSpace(tableRowDefinition.IncludeIf) || _Device.IsFeatureSetMatch(tableRowDefinition.IncludeIf))
                {
                    foreach (TableColumnDefinition tableColumnDefinition in tableRowDefinition.Children)
                    {
                        foreach (ControlDefinition controlDefinition in tableColumnDefinition.Children)
                        {
                            StaticTextBlockDefinition staticTextBlockDefinition = controlDefinition as StaticTextBlockDefinition;
                            // Only static text increments itemCount here; data items do not, so
                            // the count tracks labels seen in the row.
                            if (staticTextBlockDefinition != null && itemCount < 2)
                            {
                                label = _Device.ResourceProvider.GetString(staticTextBlockDefinition.Label);
                                itemCount++;
                                continue;
                            }
                            DataItem dataItem = GetDataItem(controlDefinition.Name);
                            // The value is read from the row stored for datasetID and not from the
                            // passed DataRow; a null stored value gives an empty string.
                            if (dataItem != null && itemCount < 2 && !string.IsNullOrEmpty(dataItem.Definition.TableColumnName))
                            {
                                object variableValue = GetDataItemRowValue(dataItem, datasetID);
                                value = variableValue != null ? variableValue.ToString() : string.Empty;
                                if (!string.IsNullOrEmpty(dataItem.Definition.Unit))
                                {
                                    DataItem unitDataItem = GetDataItem(dataItem.Definition.Unit);
                                    // The unit item's Text is looked up as a resource key and
                                    // appended after a space; if the unit item is missing, a value
                                    // such as "5" becomes "5 ".
                                    string resUnit = unitDataItem == null ? string.Empty : ResourceProvider.GetString(unitDataItem.Text);
                                    value = value + " " + resUnit;
                                }
                            }
                        }
                        // Checked after each column, so a pair is emitted once one label and a
                        // value have both been seen, for example a label column followed by a
                        // value column. Resetting itemCount lets a later label in the same row be
                        // counted; repeated names are ignored by UpdateDatasetDictionary.
                        if (itemCount == 1 && !string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(value))
                        {
                            CurrentDatasetData currentDatasetData = new CurrentDatasetData() { Name = label, Value = value };
                            UpdateDatasetDictionary(control.Definition.ParentName, currentDatasetData);
                            itemCount = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This function gets the value for a selected dataitem based on the device type
        /// </summary>
        /// <param name="dataItemDefinition"></param>
        /// <param name="dataRow"></param>
        /// <param name="indexNo"></param>
        /// <param name="customReportData"></param>
        /// <returns></returns>
        private string GetDataItemValue(VariableDefinition dataItemDefinition, DataRow dataRow, int indexNo, CustomReportData customReportData)
        {
            // The row's ProfileType decides which data items receive values, by being matched
            // against each definition's TorqueType below.
            int profileType = Convert.ToInt16(dataRow["ProfileType"]);
            // Each profile column holds a '-' separated list, so "1-2-3" splits into "1", "2" and
            // "3"; an empty column splits into one empty element.
            string[] openProfileValues = dataRow["OpenProfile"].ToString().Split('-');
            string[] closeProfileValues = dataRow["CloseProfile"].ToString().Split('-');
            string[] pstCurvePart1Values = dataRow["PSTCurvePart1"].ToString().Split('-');
            string[] pstCurvePart2Values = dataRow["PSTCurvePart2"].ToString().Split('-');
            // Open and close values are joined only when CloseProfile has more than one element.
            // For example, open "1-2" with close "3-4" gives [1,2,3,4], while open "1-2" with an
            // empty close gives [1,2].
            string[] openProfileValuesArray = closeProfileValues.Count() == 1 ? openProfileValues.ToArray() : (openProfileValues.Concat(closeProfileValues)).ToArray();
            // PST curve parts are combined the same way: part 2 is appended only when it has more
            // than one element.
            string[] pstCurveArray = pstCurvePart2Values.Count() == 1 ? pstCurvePart1Values.ToArray() : (pstCurvePart1Values.Concat(pstCurvePart2Values)).ToArray();

            // Values are returned only when the definition's TorqueType equals the row's profile
            // type for one of the listed codes, plus profile type 11 paired with torque type 12.
            if (((profileType == 0) && (dataItemDefinition.TorqueType == 0))
                || ((profileType == 10) && (dataItemDefinition.TorqueType == 10))
                || ((profileType == 4) && (dataItemDefinition.TorqueType == 4))
                || ((profileType == 5) && (dataItemDefinition.TorqueType == 5))
                || ((profileType == 11) && (dataItemDefinition.TorqueType == 11))
                || ((profileType == 12) && (dataItemDefinition.TorqueType == 12))
                || ((profileType == 2) && (dataItemDefinition.TorqueType == 2))
                || ((profileType == 3) && (dataItemDefinition.TorqueType == 3))
                || ((profileType == 8) && (dataItemDefinition.TorqueType == 8))
                || ((profileType == 13) && (dataItemDefinition.TorqueType == 13))
                || ((profileType == 15) && (dataItemDefinition.TorqueType == 15))
                || ((profileType == 11) && (dataItemDefinition.TorqueType == 12)))
            {
                // Reading an OpenProfile value also switches on the archived torque items, through
                // customReportData for custom reports or through a report parameter otherwise.
                if (dataItemDefinition.TableColumnName == "OpenProfile")
                {
                    if (_IsCustomReport)
                    {
                        customReportData.TEC2000ArchivedTorqueDataItemsVisibility = bool.TrueString;
                    }
                    else
                    {
                        _ReportViewer.LocalReport.SetParameters(new ReportParameter("TEC2000ArchivedTorqueDataItemsVisibility", bool.TrueString));
                    }
                    // An index past the end returns the last element instead of failing; with
                    // [1,2,3,4], index 6 returns "4".
                    return openProfileValuesArray.Count() > indexNo ? openProfileValuesArray[indexNo].ToString() : openProfileValuesArray[openProfileValuesArray.Count() - 1].ToString();
                }
                else if (dataItemDefinition.TableColumnName == "CloseProfile")
                {
                    // CloseProfile is indexed on its own, but its fallback is the last element of
                    // the combined open-and-close array.
                    return closeProfileValues.Count() > indexNo ? closeProfileValues[indexNo].ToString() : openProfileValuesArray[openProfileValuesArray.Count() - 1].ToString();
                }
                else if (dataItemDefinition.TableColumnName == "PSTCurvePart1")
                {
                    // Only the custom report path sets the visibility flag for PST curve part 1;
                    // no report parameter is set here.
                    if (_IsCustomReport)
                    {
                        customReportData.TEC2000ArchivedTorqueDataItemsVisibility = bool.TrueString;
                    }
                    string result = string.Empty;
                    if (pstCurvePart1Values.Count() > indexNo)
                    {
                        result = pstCurvePart1Values[indexNo].ToString();
                    }
                    else
                    {
                        result = pstCurveArray[pstCurveArray.Count() - 1].ToString();
                    }

                    // Curve entries can be "x,y" pairs, and only the text after the first comma is
                    // returned: "10,25.5" gives "25.5" and "10,2,3" gives "2,3".
                    if (!string.IsNullOrEmpty(result) && result.Contains(","))
                    {
                        return result.Split(new char[] { ',' }, 2)[1];
                    }
                    return result;
                }
                else if (dataItemDefinition.TableColumnName == "PSTCurvePart2")
                {
                    // Part 2 follows the same indexing, fallback and comma rule as part 1, with no
                    // visibility flag set.
                    string result = string.Empty;
                    if (pstCurvePart2Values.Count() > indexNo)
                    {
                        result = pstCurvePart2Values[indexNo].ToString();
                    }
                    else
                    {
                        result = pstCurveArray[pstCurveArray.Count() - 1].ToString();
                    }

                    if (!string.IsNullOrEmpty(result) && result.Contains(","))
                    {
                        return result.Split(new char[] { ',' }, 2)[1];
                    }
                    return result;
                }
            }
            else if ((profileType != 0) && (dataItemDefinition.TorqueType == 1))
            {
                if (dataItemDefinition.TableColumnName == "OpenProfile")
                {
                    if (_IsCustomReport)
                    {
                        customReportData.TEC2000TorqueDataItemsVisibility = bool.TrueString;
                    }
                    else
                    {
                        // For standard reports this visibility is passed as a report parameter, so
                        // _ReportViewer must already have a local report loaded.
                        _ReportViewer.LocalReport.SetParameters(new ReportParameter("TEC2000TorqueDataItemsVisibility", bool.TrueString));
                    }
                    return openProfileValuesArray.Count() > indexNo ? openProfileValuesArray[indexNo].ToString() : openProfileValuesArray[openProfileValuesArray.Count() - 1].ToString();
                }
                else if (dataItemDefinition.TableColumnName == "CloseProfile")
                {
                    return openProfileValuesArray.Count() > indexNo ? openProfileValuesArray[indexNo].ToString() : openProfileValuesArray[openProfileValuesArray.Count() - 1].ToString();
                }
            }
            // Returns an empty string when no type pair matches or the column name is none of the
            // four handled ones.
            return string.Empty;
        }

        /// <summary>
        /// it find the controls based on the name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private IControl GetControl(string name)
        {
            // Controllers are searched in order, and the first one that knows the name wins.
            foreach (WidgetController controller in _Controllers)
            {
                IControl control = controller.GetControl(name);
                if (control != null)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// For XTE and ICON device it find the torque curve control based on the point number
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private IControl GetXTERS232TorqueCurveControl(string name)
        {
            // Rebuilds the name with the curve number replaced by 1, so point controls are always
            // taken from curve 1. For example, "VA_TorqueCurve3At50" keeps "VA_TorqueCurve" and
            // "At50" and becomes "VA_TorqueCurve1At50". The name must contain both "Curve" and
            // "At" for the Substring calls to succeed.
            int atIndex = name.IndexOf("At");
            int numberStart = name.IndexOf("Curve") + 5;
            string curvePrefix = name.Substring(0, numberStart);
            string pointSuffix = name.Substring(atIndex);
            string curveName = curvePrefix + 1.ToString() + pointSuffix;
            foreach (WidgetController controller in _Controllers)
            {
                {
                    IControl control = controller.GetControl(curveName);
                    if (control != null)
                    {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For XTE and ICON device it find the PSTTorque curve control based on the point number
        /// </summary>
        /// <param name="widgetName"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private IControl GetXTERS232PSTCurveControl(string widgetName, string name)
        {
            // The widget name selects the prefix: EFSCurveWidget uses the EFS curve names, and any
            // other widget uses the PST curve names.
            string textStr = "VA_PSTCurve";
            if (widgetName.Equals("EFSCurveWidget"))
            {
                textStr = "VA_EFSCurve";
            }
            // The digits before "Percent" give the point. For example,
            // "VA_PSTCurve4Part2_30Percent" yields 30 and maps to "VA_PSTCurve1Part2_30Percent";
            // any name without "Part1_" is treated as part 2.
            Match match = Regex.Match(name, @"(\d+)Percent");
            if (match.Success && int.TryParse(match.Groups[1].Value, out int val))
            {
                string numberStr = string.Empty;
                if (name.Contains("Part1_"))
                {
                    numberStr = textStr + 1.ToString() + "Part1_" + val.ToString() + "Percent";
                }
                else
                {
                    numberStr = textStr + 1.ToString() + "Part2_" + val.ToString() + "Percent";
                }
                if (!string.IsNullOrEmpty(numberStr))
                {
                    foreach (WidgetController controller in _Controllers)
                    {
                        {
                            // As in GetControl, the first controller holding the rebuilt name
                            // supplies the control; null is returned when none does or the name
                            // has no percent number.
                            IControl control = controller.GetControl(numberStr);
                            if (control != null)
                            {
                                return control;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// It finds the dataItem by name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private DataItem GetDataItem(string name)
        {
            // Returns the first data item whose name equals the argument exactly, using
            // case-sensitive comparison; null controllers and controllers without an item
            // collection are skipped.
            foreach (WidgetController controller in _Controllers)
            {
                if (controller != null && controller.BindableItemCollection != null)
                {
                    foreach (DataItem dataItem in controller.BindableItemCollection)
                    {
                        if (dataItem != null && dataItem.Name.Equals(name))
                        {
                            return dataItem;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// It get the notes by dataSetID
        /// </summary>
        /// <param name="datasetID"></param>
        /// <returns></returns>
        private string GetNotes(string datasetID)
        {
            // Reads the Notes table row whose DatasetID matches; a missing row or a database null
            // gives an empty string.
            DataRow row = Database.GetRow("Notes", "DatasetID",
           datasetID, string.Empty);
            if (row == null || DBNull.Value.Equals(row["Notes"]))
            {
                return string.Empty;
            }
            return row["Notes"].ToString();
        }

        /// <summary>
        /// It get the desription by dataSetID
        /// </summary>
        /// <param name="datasetID"></param>
        /// <returns></returns>
        private string GetDescription(string datasetID)
        {
            // Same lookup as GetNotes, against the Description table and column.
            DataRow row = Database.GetRow("Description", "DatasetID",
           datasetID, string.Empty);
            if (row == null || DBNull.Value.Equals(row["Description"]))
            {
                return string.Empty;
            }
            return row["Description"].ToString();
        }

        /// <summary>
        /// It returns the profile type of a dataset
        /// </summary>
        /// <param name="datasetID"></param>
        /// <returns></returns>
        private string GetProfileType(string datasetID)
        {
            // Maps the ProfileType stored in the TagProfile row to a localized display name; a
            // missing row or column, a non-integer value or an unmatched type gives an empty
            // string.
            string value = string.Empty;
            DataRow row = Database.GetRow("TagProfile", "DatasetID",
                datasetID, string.Empty);
            if (row != null && row.Table.Columns.Contains("ProfileType")
                    && int.TryParse(Convert.ToString(row["ProfileType"]), out int profileType))
            {
                if (profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType))
                {
                    // For a PST torque profile shown in PSTCurveWidget, the curve ID is appended
                    // when the row has that column, for example the resource text followed by "
                    // 2".
                    if (_Device != null && _Device.WidgetSetName.Equals("PSTCurveWidget"))
                    {
                        if (row.Table.Columns.Contains("CurveID"))
                        {
                            value = _Device.ResourceProvider.GetString("res_PSTCurve") +
                            " " + Convert.ToString(row["CurveID"]);
                        }
                        else
                        {
                            value = _Device.ResourceProvider.GetString("res_PSTCurve");
                        }
                    }
                    else
                    {
                        value = _Device.ResourceProvider.GetString("res_PSTTorque");
                    }
                }
                else if (profileType == Convert.ToInt16(ProfileType.FSTTorqueProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_FSTTorque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_PSTArchiveTorque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.FSTArchiveTorqueProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_FSTArchiveTorque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType) && !_Device.Identity.DeviceModel.Equals("XTE3000")
                    && !_Device.Identity.DeviceModel.Equals("ICON3000") && !_Device.Identity.DeviceModel.Equals("ICON2000")
                    && !_Device.Identity.DeviceModel.Equals("EFS") && !_Device.Identity.DeviceModel.Equals("F01"))
                {
                    value = _Device.ResourceProvider.GetString("res_Torque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.ArchiveTorqueProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_ArchiveTorque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_PSTPressure");
                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_PSTArchivedPressure");
                }
                else if (profileType == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_MaxTorque");
                }
                else if (profileType == Convert.ToInt16(ProfileType.TorqueCurveType))
                {
                    // The curve ID is appended to the torque curve name only for RS232 connections
                    // to the listed models; other devices get the bare name.
                    if ((_Device.Identity.ProtocolType.Equals(ConnectionProtocol.RS232.ToString()))
                        && (_Device.Identity.DeviceModel.Equals("XTE3000") || _Device.Identity.DeviceModel.Equals("ICON3000")
                        || (_Device.Identity.DeviceModel.Equals("EFS") || (_Device.Identity.DeviceModel.Equals("F01")))))
                    {
                        if (row.Table.Columns.Contains("CurveID"))
                        {
                            value = _Device.ResourceProvider.GetString("res_TorqueCurve") + " " + Convert.ToString(row["CurveID"]);
                        }
                        else
                        {
                            value = _Device.ResourceProvider.GetString("res_TorqueCurve");
                        }
                    }
                    else
                    {
                        value = _Device.ResourceProvider.GetString("res_TorqueCurve");
                    }
                }
                else if (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType))
                {
                    value = _Device.ResourceProvider.GetString("res_ReferenceTorqueCurve");
                }
                // Torque profile
                else if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType) && ((_Device.Identity.DeviceModel.Equals("XTE3000"))
                    || (_Device.Identity.DeviceModel.Equals("ICON3000")) || (_Device.Identity.DeviceModel.Equals("ICON2000"))
                    || (_Device.Identity.DeviceModel.Equals("EFS")) || (_Device.Identity.DeviceModel.Equals("F01"))))
                {
                    value = _Device.ResourceProvider.GetString("res_TorqueProfile");
                }
                else if (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType))
                {
                    value = _Device.ResourceProvider.GetString("res_PSTReferenceCurve");
                }
                else if (profileType == Convert.ToInt16(ProfileType.SelfCalibrationPressureProfileType))
                {
                    value = _Device.ResourceProvider.GetString("res_SelfCalibrationPressure");
                }
            }
            return value;
        }

        /// <summary>
        /// Appends a name and value pair to the list for its key; a blank name or a null dictionary
        /// is a no-op, and within one key the first entry with a given name is kept while later
        /// duplicates are ignored.
        /// </summary>
        private void UpdateDatasetDictionary(string key, CurrentDatasetData currentDatasetData)
        {
            if (string.IsNullOrWhiteSpace(currentDatasetData.Name) || _DatasetValueDictionary == null)
            {
                return;
            }

            if (_DatasetValueDictionary.ContainsKey(key))
            {
                if (_DatasetValueDictionary[key].Where(ds => ds.Name.Equals(currentDatasetData.Name)).FirstOrDefault() == null)
                {
                    _DatasetValueDictionary[key].Add(currentDatasetData);
                }
            }
            else
            {
                _DatasetValueDictionary.Add(key, new List<CurrentDatasetData> { currentDatasetData });
            }
        }

        /// <summary>
        /// Returns true only when the key exists and its list holds an entry with exactly that
        /// name.
        /// </summary>
        private bool CheckDatasetItemExist(string key, string name)
        {
            if (_DatasetValueDictionary != null && _DatasetValueDictionary.ContainsKey(key))
            {
                List<CurrentDatasetData> currentDatasetDatas = _DatasetValueDictionary[key];
                if (currentDatasetDatas != null && currentDatasetDatas.Where(ds => ds.Name.Equals(name)).FirstOrDefault() != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This function prints or saves the report
        /// </summary>
        /// <param name="printConfigData"></param>
        /// <param name="rdlcFileTemplate"></param>
        /// <returns></returns>
        private bool GenerateReportForDataset(PrintConfigData printConfigData, string rdlcFileTemplate)
        {
            // Loads the report definition from the application path, sets local processing mode
            // and refreshes before any printing or saving; the result stays false unless printing
            // or saving ran.
            bool showSaveConfirmation = false;
            if (_ReportViewer != null)
            {
                _ReportViewer.LocalReport.ReportEmbeddedResource = App.Path + rdlcFileTemplate;
                _ReportViewer.LocalReport.ReportPath = App.Path + rdlcFileTemplate;
                _ReportViewer.ProcessingMode = ProcessingMode.Local;
                if (_IsCustomReport)
                {
                    // for dynamic load the subreport
                    _ReportViewer.LocalReport.LoadSubreportDefinition("SubReport", new StreamReader(App.Path + _subreportFilePath));
                }
                // LocalReportSubreportProcessing supplies the subreport data while the report is
                // processed.
                _ReportViewer.LocalReport.SubreportProcessing += LocalReportSubreportProcessing;
                _ReportViewer.LocalReport.Refresh();
                // Printing and saving run only when data sources are already attached; otherwise
                // nothing is output and false is returned.
                if (_ReportViewer.LocalReport.DataSources.Count > 0)
                {
                    if (_ProgressView == null)
                    {
                        showSaveConfirmation = PrintAndSaveReport(printConfigData);
                    }
                    else
                    {
                        // PrintAndSaveReport runs on the progress view's dispatcher thread. Invoke
                        // is synchronous, so showSaveConfirmation is set before the method
                        // returns.
                        if (_ProgressView.Dispatcher.CheckAccess())
                        {
                            showSaveConfirmation = PrintAndSaveReport(printConfigData);
                        }
                        else
                        {
                            _ProgressView.Dispatcher.Invoke(() =>
                            {
                                showSaveConfirmation = PrintAndSaveReport(printConfigData);
                            });
                        }
                    }
                }
            }
            return showSaveConfirmation;
        }

        private bool PrintAndSaveReport(PrintConfigData printConfigData)
        {
            // Both print and save can be requested in one call, and the save result then replaces
            // the print result; for example, print true and save false returns false.
            bool showSaveConfirmation = false;
            if (printConfigData.IsPrintTo)
            {
                // The report is rendered before PrintReportDocument prints it.
                ReportRender(_ReportViewer.LocalReport);
                showSaveConfirmation = PrintReportDocument(printConfigData);
            }

            if (printConfigData.IsSaveAs)
            {
                showSaveConfirmation = SaveReportForDataset(printConfigData);
            }

            return showSaveConfirmation;
        }


        /// <summary>
        /// This function saves the reports
        /// </summary>
        /// <param name="printConfigData"></param>
        /// <returns></returns>
        private bool SaveReportForDataset(PrintConfigData printConfigData)
        {
            try
            {
                // Invalid file name characters are removed one by one, so "Valve:1/A" becomes
                // "Valve1A".
                string validatedFileName = Path.GetInvalidFileNameChars().Aggregate(printConfigData.FileName, (current, c) => current.Replace(c.ToString(), ""));
                // The name is joined to FilePath with a backslash; the Word file type gives ".doc"
                // and any other type gives ".pdf".
                string fileName = printConfigData.FilePath + "\\" + validatedFileName + (printConfigData.FileType.Equals("Word Document (*.doc;*.docx)") ? ".doc" : ".pdf");
                return GenerateReportViewer(_ReportViewer, (printConfigData.FileType.Equals("Word Document (*.doc;*.docx)") ? "WORD" : "PDF"), fileName);
            }
            catch (Exception exception)
            {
                // Any exception while building the name or rendering is logged, and the method
                // returns false.
                Log.Error("CurrentDataSetViewModel:SaveReportForDataset()- Error occurred while saving report " + exception.Message);
            }
            return false;
        }

        /// <summary>
        /// This function returns the formatter value
        /// </summary>
        /// <param name="dataItem"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetFormattedValue(DataItem dataItem, object value)
        {
            // The formatter is looked up by the name in the definition; when none is found, an
            // empty string is returned rather than the raw value.
            IValueFormatter formatter = _Device.GetFormatter(dataItem.Definition.Formatter);
            if (formatter != null)
            {
                return formatter.Format(value, dataItem.Definition.FormatString);
            }
            return string.Empty;
        }

        /// <summary>
        /// This function is to get the formatted datitem value
        /// </summary>
        /// <param name="controlDefinition"></param>
        /// <param name="dataSetID"></param>
        /// <returns></returns>
        private string GetFormattedDataItemValuss(ControlDefinition controlDefinition, string dataSetID)
        {
            // Joins the stored values of a stack layout's child data items with ':', so values 12,
            // 30 and 5 give "12:30:5"; null values are skipped, and a control that is not a stack
            // layout gives an empty string.
            StackLayoutDefinition stackLayoutDefinition = controlDefinition as StackLayoutDefinition;
            if (stackLayoutDefinition == null)
            {
                return string.Empty;
            }
            string formattedString = string.Empty;
            foreach (ControlDefinition childControlDefinition in stackLayoutDefinition.Children)
            {
                DataItem dataItem = GetDataItem(childControlDefinition.Name);
                if (dataItem != null)
                {
                    object dataItemValue = GetDataItemRowValue(dataItem, dataSetID);
                    formattedString = formattedString + (dataItemValue != null ? dataItemValue.ToString() + ":" : string.Empty);
                }
            }
            return formattedString.TrimEnd(':');
        }

        /// <summary>
        /// This function is to get the status for task
        /// </summary>
        /// <param name="result">string result to parse</param>
        /// <returns></returns>
        private string ReturnResult(string result)
        {
            // With commas, any non-blank piece lacking "Successful" makes the result Failed, so
            // "Successful, Failed" gives Failed and "Successful," gives Successful.
            if (result.Contains(","))
            {
                string[] multipleTaskResult = result.Split(',');
                foreach (string item in multipleTaskResult)
                {
                    if (!string.IsNullOrWhiteSpace(item) && !item.Trim().Contains("Successful"))
                    {
                        return TaskStatus.Failed.ToString();
                    }
                }
                return TaskStatus.Successful.ToString();
            }
            else if (!string.IsNullOrWhiteSpace(result) && !result.Trim().Contains("Successful"))
            {
                return TaskStatus.Failed.ToString();
            }
            return result.Trim();
        }

        /// <summary>
        /// This method adds a dot format for a string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetDotFormattedValue(object value)
        {
            // Adds a dot after every character when the string has no dot yet, so "123" becomes
            // "1.2.3"; "1.2" is left as it is, apart from trailing dots and spaces being trimmed.
            string stringValue = Convert.ToString(value);
            if (!string.IsNullOrEmpty(stringValue) && !stringValue.Contains("."))
            {
                char[] charValue = stringValue.ToCharArray();
                stringValue = string.Empty;
                for (int i = 0; i < charValue.Length; i++)
                {
                    stringValue = stringValue + charValue[i].ToString() + ".";
                }
            }
            return stringValue.TrimEnd(new char[] { '.', ' ' });
        }

        /// <summary>
        /// This function works for SPC graph
        /// </summary>
        /// <param name="dateTimeValue"></param>
        /// <returns></returns>
        private string GetGraph(object dateTimeValue)
        {
            // Report image file names hold a time with ':' written as '_'. The name is turned back
            // into that text and compared with dateTimeValue.ToString(), so "12_05_30.Png" matches
            // "12:05:30"; the first match is returned as a file path, or an empty string when none
            // matches.
            string[] imageFiles = Directory.GetFiles(App.Path + "\\Report Images\\", "*.Png");
            foreach (string file in imageFiles)
            {
                string imageTimeText = file.Replace(App.Path + "\\Report Images\\", "").Replace('_', ':').Replace(".Png", "");
                if (dateTimeValue.ToString() == imageTimeText)
                {
                    return "file:\\" + file;
                }
            }
            return string.Empty;
        }


        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // _IsCancelClicked stays true while the confirmation dialog is open and is cleared
            // afterwards, whatever the answer; only Yes stops the work through KillThreadAndClose.
            _IsCancelClicked = true;
            if (VAMessageBox.Show_YesNo(_Device.ResourceProvider, _Device.ResourceProvider.GetString(LanguageVariables.res_CancelReportConfirmationMessage), "res_ApplicationTitle",
                MessageIcon.QuestionIcon, true) == MessageBoxResult.Yes)
            {
                KillThreadAndClose();
            }
            _IsCancelClicked = false;
        }
        #endregion
    }
}
