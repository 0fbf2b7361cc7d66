/*
 * Loads a stored dataset's PST or EFS curve profile into the device's widgets. Database rows
 * picked by _SelectedDataSetID drive axis settings kept in Application.Current.Properties, the
 * rebuilding or trimming of graph chart items, and the rows and headers of the data point and
 * information tables. The time-based path reads both curve parts from the TagProfile row, sizes
 * the X axis, then passes both parts to the table and graph builders; kept data items are
 * registered with the widget controller for device value changes. The position-based path trims
 * and reorders existing chart points and table rows from the start position and travel limit.
 * Another pass marks torque curve points above their preset limit in red and flags the tab header.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.ObjectModel;
using PRINENOR.Database;
using DPI.Common.Events;
using PRINENOR.FF;
using DPI.DeviceUI;
using DPI.Data;
using DPI.Controls;
using DPI.UI;
using System.Xml.Linq;

namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : OperationBase
    {
        #region private methods

        /// <summary>
        /// Colours each torque curve "Percent" point red when its value is above the preset opening
        /// or closing limit, and clears the colour on points that are not. It then switches the tab
        /// header between the warning look and the normal look. The same pass works on either the
        /// reference curve or the live curve, chosen by the flag.
        /// </summary>
        private void UpdateBorderColourForTorqueCurve(bool IsReferenceCurve)
        {
            try
            {
                int OpeningCurveTorqueLimt = 0;
                int ClosingCurveTorqueLimt = 0;
                int CurveValue = 0;
                bool IsDataPointColoured = false;

                string _TorqueCurveUiCollectionName = string.Empty;
                string _OpeningTorqueCurveLimitDataPointName = string.Empty;
                string _ClosingTorqueCurveLimitDataPointName = string.Empty;

                // The flag picks both the tab control to restyle and the pair of limit items to
                // compare against, so reference points are only ever checked against reference
                // limits.
                if (IsReferenceCurve)
                {
                    _TorqueCurveUiCollectionName = "TorqueCurveReferenceDataPoints";
                    _OpeningTorqueCurveLimitDataPointName = "VA_ReferencePresetOpeningTorqueLimit";
                    _ClosingTorqueCurveLimitDataPointName = "VA_ReferencePresetClosingTorqueLimit";
                }
                else
                {
                    _TorqueCurveUiCollectionName = "XTERS232TorqueCurveDataPoints";
                    _OpeningTorqueCurveLimitDataPointName = "VA_PresetOpeningTorqueLimit";
                    _ClosingTorqueCurveLimitDataPointName = "VA_PresetClosingTorqueLimit";
                }

                // Both limit items must be present in the collection; otherwise neither the points
                // nor the tab header are touched.
                if (_BindableCollection != null && _BindableCollection.Count > 0 &&
                    _BindableCollection.Contains(_OpeningTorqueCurveLimitDataPointName) &&
                    _BindableCollection.Contains(_ClosingTorqueCurveLimitDataPointName))
                {
                    DataItem nOpeningCurveTorqueLimit = _BindableCollection[_OpeningTorqueCurveLimitDataPointName] as
                        DataItem;
                    DataItem nClosingCurveTorqueLimit = _BindableCollection[_ClosingTorqueCurveLimitDataPointName] as
                        DataItem;

                    if (nOpeningCurveTorqueLimit != null && nOpeningCurveTorqueLimit.DeviceValue != null &&
                        nClosingCurveTorqueLimit != null && nClosingCurveTorqueLimit.DeviceValue != null)
                    {
                        // A limit that does not parse as an int leaves 0, so every point with a
                        // positive value on that side is then counted as above the limit.
                        int.TryParse(Convert.ToString(nOpeningCurveTorqueLimit.DeviceValue), out OpeningCurveTorqueLimt);
                        int.TryParse(Convert.ToString(nClosingCurveTorqueLimit.DeviceValue), out ClosingCurveTorqueLimt);
                    }
                    else
                    {
                        // A missing limit item or an unset limit value stops here, which leaves
                        // the colours from any earlier pass in place.
                        return;
                    }

                    // The two checks below keep only items whose name matches the chosen curve,
                    // using "Reference" in the name as the marker.
                    foreach (DataItem item in _BindableCollection)
                    {
                        if (IsReferenceCurve == false && item.Name.Contains("Reference"))
                        {
                            continue;
                        }
                        else if (IsReferenceCurve == true && !item.Name.Contains("Reference"))
                        {
                            continue;
                        }

                        if (item != null && string.IsNullOrEmpty(item.Name) == false &&
                            item.DeviceValue != null && item.Name.EndsWith("Percent"))
                        {
                            // A value that does not parse leaves CurveValue at 0, so such a point
                            // is never above a non-negative limit.
                            int.TryParse(Convert.ToString(item.DeviceValue), out CurveValue);

                            // The comparison is strict. With an opening limit of 80, an
                            // OpenTorqueCurve point holding 85 turns red and its tooltip shows 80,
                            // while a point holding exactly 80 stays clear.
                            if ((item.Name.Contains("OpenTorqueCurve") && CurveValue > OpeningCurveTorqueLimt) ||
                                (item.Name.Contains("CloseTorqueCurve") && CurveValue > ClosingCurveTorqueLimt))
                            {
                                item.DataItemBorderBrushColor = System.Windows.Media.Colors.Red.ToString();
                                item.DataItemTooltipIsEnable = true;
                                IsDataPointColoured = true;
                                if (item.Name.Contains("OpenTorqueCurve"))
                                {
                                    item.DataItemTooltip = string.Format(Device.ResourceProvider.GetString("res_DataItemTooltipOpeningCurve"), OpeningCurveTorqueLimt);
                                }
                                else
                                {
                                    item.DataItemTooltip = string.Format(Device.ResourceProvider.GetString("res_DataItemTooltipClosingCurve"), ClosingCurveTorqueLimt);
                                }
                            }
                            else
                            {
                                // Resetting here matters when the pass is run again after the
                                // limits change, because points flagged earlier have to lose their
                                // red border. Percent points that belong to neither the open nor
                                // the close curve also fall into this branch.
                                item.DataItemBorderBrushColor = System.Windows.Media.Colors.Transparent.ToString();
                                item.DataItemTooltip = string.Empty;
                                item.DataItemTooltipIsEnable = false;
                            }
                        }
                    }

                    // The tab is looked up by the collection name chosen above. If the control is
                    // missing or Device is null, the point colours still change but the header
                    // does not.
                    TabItemControl TorqueCurvePointsTabControl = _WidgetController.GetControl(_TorqueCurveUiCollectionName) as TabItemControl;
                    if (TorqueCurvePointsTabControl != null)
                    {
                        if (Device != null)
                        {
                            // IsDataPointColoured is set if even one point was flagged during this
                            // pass, so one offending point is enough to switch the whole tab to
                            // the warning header.
                            if (IsDataPointColoured)
                            {
                                TorqueCurvePointsTabControl.Background =
                                    System.Windows.Application.Current.FindResource("TabHeaderBackgroundWithExclamatoryMark") as Brush;
                                TorqueCurvePointsTabControl.Tag =
                                    System.Windows.Application.Current.FindResource("TabHeaderBackgroundWithExclamatoryMark") as Brush;
                                TorqueCurvePointsTabControl.Header =
                                    Device.ResourceProvider.GetString("res_DataPointsWithExclaimatory");
                            }
                            else
                            {
                                TorqueCurvePointsTabControl.Background =
                                     System.Windows.Application.Current.FindResource("ButtonNormalBackground") as Brush;
                                // Tag holds the same warning brush as Background while points are
                                // flagged, and is emptied when none are.
                                TorqueCurvePointsTabControl.Tag = null;
                                TorqueCurvePointsTabControl.Header = Device.ResourceProvider.GetString("res_DataPoints");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed pass can leave some points
                // restyled and others not.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "UpdateBorderColourForTorqueCurve():: Exception raised while updating style of each data point ", ex);
            }
        }

        /// <summary>
        /// Clears the device variables that hold the open and close curves. EHO models use the
        /// pressure variables; other models use the archived or the live torque variables, as
        /// chosen by the flag. When Device is null, nothing is cleared.
        /// </summary>
        private void ClearPSTVariables(bool IsArchivedProfile)
        {
            if (Device != null)
            {
                if (Device.Identity.DeviceModel.Equals("EHO"))
                {
                    Device.ClearSelectiveVariables("VA_PSTOpenPressure");
                    Device.ClearSelectiveVariables("VA_PSTClosePressure");
                }
                else
                {
                    if (IsArchivedProfile)
                    {
                        Device.ClearSelectiveVariables("VA_PSTArchivedOpenTorque");
                        Device.ClearSelectiveVariables("VA_PSTArchivedCloseTorque");
                    }
                    else
                    {
                        Device.ClearSelectiveVariables("VA_PSTOpenTorque");
                        Device.ClearSelectiveVariables("VA_PSTCloseTorque");
                    }
                }
            }
        }

        /// <summary>
        /// Renames curve items loaded under another curve number so their definition names use
        /// curve 1. Items already named for curve 1 parts and reference items are left as they are.
        /// </summary>
        private void UpdateBindableCollectionName(string widgetName)
        {
            int curveId = 0;
            string partSuffix = "VA_PSTCurve1Part";
            string bindableCollectionPrefix = "VA_PSTCurve";
            string bindableCollection = "VA_PSTCurve1";
            // Only the EFS widget switches to the EFS names. Any other widget name keeps the PST
            // defaults.
            if (widgetName.Equals("EFSCurveWidget"))
            {
                partSuffix = "VA_EFSCurve1Part";
                bindableCollectionPrefix = "VA_EFSCurve";
                bindableCollection = "VA_EFSCurve1";
            }
            foreach (DataItem item in _BindableCollection)
            {
                // The partSuffix test excludes names that already read "...Curve1Part". Names such
                // as "VA_PSTCurve12Part" do not contain that text, so they are still handled.
                if (item.Name.Contains(bindableCollectionPrefix) == true &&
                item.Name.Contains(partSuffix) == false && item.Name.Contains("Reference") == false)
                {
                    string[] idLabel= Regex.Split(item.Definition.Name, @"\D+"); // Here we will get curveID if we're reading profile from device.

                    // Example with a name of the form built in ManageDataPointTablePart1:
                    // "VA_PSTCurve3Part1_50Percent" splits into "", "3", "1", "50", "" (5
                    // entries). Index 1 gives curve 3, and the name becomes
                    // "VA_PSTCurve1Part1_50Percent". Names with fewer digit groups are skipped.
                    if (idLabel.Count() > 3)
                    {
                        curveId = Convert.ToInt32(idLabel[1]);
                        // The replacement text is taken from item.Name but written to
                        // Definition.Name, so the result depends on item.Name carrying the same
                        // curve prefix.
                        item.Definition.Name = item.Name.Replace(bindableCollectionPrefix + curveId.ToString(), bindableCollection);
                    }
                }
            }
        }

        /// <summary>
        /// Fits an already built torque or pressure profile graph, and its open and close point
        /// tables, to the configured PST start position and travel limit. It trims points and rows,
        /// reverses them where the stroke direction needs it, then rebinds the tables.
        /// </summary>
        private void SetGraphAsPerPositions(bool IsPSTArchivedProfile)
        {
            VAStaticGraphControl TorqueCurveGraph = null;
            TableLayoutControl OpenTorqueDataPointTableLayout = null;
            TableLayoutControl CloseTorqueDataPointTableLayout = null;

            try
            {
                string UI_GraphControlName = string.Empty;
                string UI_DataPointsTableLayoutControlName = string.Empty;
                string UI_OpenTorqueDataPointsTableLayoutControlName = string.Empty;
                string UI_CloseTorqueDataPointsTableLayoutControlName = string.Empty;
                // The archived flag takes precedence, so an archived profile uses the archived
                // controls even on an EHO model.
                if (IsPSTArchivedProfile)
                {
                    UI_GraphControlName = "ArchivedProfileGraphLayout";
                    UI_OpenTorqueDataPointsTableLayoutControlName = "PSTOpenArchivedTorqueProfileDataPointsTableLayout";
                    UI_CloseTorqueDataPointsTableLayoutControlName = "PSTCloseArchivedTorqueProfileDataPointsTableLayout";
                }
                else if (Device.Identity.DeviceModel == "EHO")
                {
                    UI_GraphControlName = "PressureProfileGraphLayout";
                    UI_OpenTorqueDataPointsTableLayoutControlName = "PSTOpenPressureProfileDataPointsTableLayout";
                    UI_CloseTorqueDataPointsTableLayoutControlName = "PSTClosePressureProfileDataPointsTableLayout";
                }
                else
                {
                    UI_GraphControlName = "PSTTorqueProfileGraphLayout";
                    UI_OpenTorqueDataPointsTableLayoutControlName = "PSTOpenTorqueProfileDataPointsTableLayout";
                    UI_CloseTorqueDataPointsTableLayoutControlName = "PSTCloseTorqueProfileDataPointsTableLayout";
                }

                // Position wise start and finish values
                int Start = 0;
                int TravelLimit = 0;

                StatusCode sc = new StatusCode();
                // If the configuration row is null, indexing it throws and the catch below logs
                // the failure before any control is changed.
                DataRow dr = _Database.GetRowbyDataSetID("TagConfigurationParams", "DatasetID", _SelectedDataSetID);
                Start = Convert.ToInt32(dr["PSTStartPosition"]);
                TravelLimit = Convert.ToInt32(dr["PSTTravelLimit"]);
                // Start and travel limit are published under the same key names as their columns.
                System.Windows.Application.Current.Properties["PSTStartPosition"] = Start;
                System.Windows.Application.Current.Properties["PSTTravelLimit"] = TravelLimit;

                // The partial widget is launched only on the first PST load, and only when a
                // database node is selected and the profile chart has not been set up yet.
                if (this.IsPSTFirstTimeLoaded && (Device as DeviceUI).IsDataBaseNodeSelected && 
                    (Device as DeviceUI).IsProfileChartInitialized == false)
                {
                    (Device as DeviceUI).LaunchPartialWidget(Device.WidgetSetName);
                    IsApplicableToSelectTabIndex = true;
                }

                // Example: Start 100 and TravelLimit 20 give a range of 80 and a mapper of 70, so
                // the difference is 10 and 41 (31 + 10) leading entries are cut. Start 0 and
                // TravelLimit 40 give a range of 40 and a mapper of 30, so the difference is again
                // 10.
                int PSTTravelRange = Math.Abs(Convert.ToInt32(Start) - Convert.ToInt32(TravelLimit));
                int PSTStartMapper = 70;
                if (Convert.ToInt32(Start) == 0)
                {
                    PSTStartMapper = 30;
                }
                int PSTDifferenceOf70AndTravelRange = Math.Abs(PSTTravelRange - PSTStartMapper);

                TorqueCurveGraph = _WidgetController.GetControl(UI_GraphControlName) as VAStaticGraphControl;
                OpenTorqueDataPointTableLayout = _WidgetController.GetControl(UI_OpenTorqueDataPointsTableLayoutControlName) as TableLayoutControl;
                CloseTorqueDataPointTableLayout = _WidgetController.GetControl(UI_CloseTorqueDataPointsTableLayoutControlName) as TableLayoutControl;

                // The rows are trimmed in copies, so TableRows keeps the full set and only
                // ItemsSource shows the trimmed rows.
                List<ObservableCollection<UIElement>> OpenTorqueDataPointsTableLayoutCopy = new List<ObservableCollection<UIElement>>(OpenTorqueDataPointTableLayout.TableRows);
                List<ObservableCollection<UIElement>> CloseTorqueDataPointsTableLayoutCopy = new List<ObservableCollection<UIElement>>(CloseTorqueDataPointTableLayout.TableRows);
                if (TorqueCurveGraph.ChartItems.Count > 0)
                {
                    // A zero start with zero range means there is nothing to plot. The tables get
                    // empty row sets and every chart item loses its points, and because the range
                    // is 0 the rebinding below is skipped.
                    if (Convert.ToInt32(Start) == 0 && PSTTravelRange == 0)
                    {
                        OpenTorqueDataPointTableLayout.TableRows = new ObservableCollection<ObservableCollection<UIElement>>();
                        OpenTorqueDataPointTableLayout.ItemsSource = null;
                        OpenTorqueDataPointTableLayout.ItemsSource = new ObservableCollection<ObservableCollection<UIElement>>();
                        CloseTorqueDataPointTableLayout.TableRows = new ObservableCollection<ObservableCollection<UIElement>>();
                        CloseTorqueDataPointTableLayout.ItemsSource = null;
                        CloseTorqueDataPointTableLayout.ItemsSource = new ObservableCollection<ObservableCollection<UIElement>>();
                        TorqueCurveGraph.ChartItems.ForEach(item =>
                        {
                            item.DataPoints = new List<DataPoint>();
                        });
                    }
                    else
                    {

                        // At a start of 100 the leading entries are cut first and the remainder is
                        // reversed, for both tables and for every chart item.
                        if (Convert.ToInt32(Start) == 100)
                        {
                            OpenTorqueDataPointsTableLayoutCopy.RemoveRange(0, 31 + PSTDifferenceOf70AndTravelRange);

                            OpenTorqueDataPointsTableLayoutCopy.Reverse();

                            CloseTorqueDataPointsTableLayoutCopy.RemoveRange(0, 31 + PSTDifferenceOf70AndTravelRange);

                            CloseTorqueDataPointsTableLayoutCopy.Reverse();
                            foreach (VAStaticChartItemControl item in TorqueCurveGraph.ChartItems)
                            {
                                // An item with no more points than the cut is not trimmed, but it
                                // is still reversed and renumbered below.
                                if (item.DataPoints.Count > 31 + PSTDifferenceOf70AndTravelRange)
                                {
                                    foreach (DataPoint dataPointItem in item.DataPoints)
                                    {
                                        // Every point is registered with its chart item before the
                                        // leading ones are removed, so the registration covers the
                                        // whole list.
                                        item.RegisterDataChangedEvent(dataPointItem);
                                    }
                                    item.DataPoints.RemoveRange(0, 31 + PSTDifferenceOf70AndTravelRange);
                                }
                                item.DataPoints.Reverse();

                                // After the reversal the IDs are reassigned 0, 1, 2 and so on, so
                                // they follow the new order of the points.
                                int idx = 0;
                                item.DataPoints.ForEach(z =>
                                {
                                    z.ID = idx;
                                    idx++;
                                });
                            }
                        }
                        else if (Convert.ToInt32(Start) == 0)
                        {
                            // At a start of 0, each chart item is reversed first and the cut is
                            // then taken from the front of the reversed list. No IDs are
                            // renumbered on this path.
                            foreach (VAStaticChartItemControl item in TorqueCurveGraph.ChartItems)
                            {
                                item.DataPoints.Reverse();
                                if (item.DataPoints.Count > 31 + PSTDifferenceOf70AndTravelRange)
                                {
                                    foreach (DataPoint dataPointItem in item.DataPoints)
                                    {
                                        item.RegisterDataChangedEvent(dataPointItem);
                                    }
                                    item.DataPoints.RemoveRange(0, 31 + PSTDifferenceOf70AndTravelRange);
                                }
                            }
                            // The cut starts just after the travel limit. With TravelLimit 40 and
                            // a difference of 10, rows 41 to 81 are removed. A copy with fewer
                            // than 82 rows makes RemoveRange throw, and the catch logs it.
                            OpenTorqueDataPointsTableLayoutCopy.RemoveRange(Convert.ToInt32(TravelLimit) + 1, 31 + PSTDifferenceOf70AndTravelRange);
                            CloseTorqueDataPointsTableLayoutCopy.RemoveRange(Convert.ToInt32(TravelLimit) + 1, 31 + PSTDifferenceOf70AndTravelRange);

                            // Only the close table copy is reversed on this path; the open copy
                            // keeps its order.
                            CloseTorqueDataPointsTableLayoutCopy.Reverse();
                        }
                    }
                    // This runs for any start value once the graph has items. A start other than 0
                    // or 100 reaches it with the points and rows left untrimmed.
                    ManageBindableCollection(TorqueCurveGraph);
                    // The tables are rebound to the trimmed copies only for a non-zero range. A
                    // zero range keeps the emptied sources set above.
                    if (PSTTravelRange != 0 && OpenTorqueDataPointsTableLayoutCopy != null && CloseTorqueDataPointsTableLayoutCopy != null)
                    {
                        OpenTorqueDataPointTableLayout.ItemsSource = null;
                        OpenTorqueDataPointTableLayout.ItemsSource = null;
                        OpenTorqueDataPointTableLayout.ItemsSource = OpenTorqueDataPointsTableLayoutCopy;
                        CloseTorqueDataPointTableLayout.ItemsSource = null;
                        CloseTorqueDataPointTableLayout.ItemsSource = null;
                        CloseTorqueDataPointTableLayout.ItemsSource = CloseTorqueDataPointsTableLayoutCopy;
                        TorqueCurveGraph.UpdateLayout();
                    }

                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Builds a time-based PST or EFS curve graph, reference or live, from the two curve parts
        /// stored in the dataset's TagProfile row. It sets the X axis range and tick spacing, then
        /// refreshes the information table, both data point tables and the graph points.
        /// </summary>
        private void SetGraphAsPerTime(bool IsReferenceCurve,string widgetName)
        {
            VAStaticGraphControl TorqueCurveGraph = null;
            TableLayoutControl DataPointTableLayout1 = null;
            TableLayoutControl DataPointTableLayout2 = null;
            TableLayoutControl InformationTableLayout = null;
            try
            {
                string UI_GraphControlName = string.Empty;
                string UI_GraphLayoutControlName = string.Empty;
                string UI_DataPointsTableLayoutControlName1 = string.Empty;
                string UI_DataPointsTableLayoutControlName2 = string.Empty;
                string UI_InformationTableLayout = string.Empty;

                string Curve1 = string.Empty;
                string Curve2 = string.Empty;
                int CurveIdToLoad = 0;
                bool IsClosingToOpeningCurve = true;
                // PST graphs show at least 30 units on the X axis; the EFS branch lowers this
                // minimum to 5.
                int MinXLimit = 30;

                if (widgetName.Equals("EFSCurveWidget"))
                {
                    if (IsReferenceCurve)
                    {
                        UI_GraphControlName = "EFSCurveReferenceGraph";
                        UI_GraphLayoutControlName = "EFSCurveReferenceGraphLayout";
                        UI_DataPointsTableLayoutControlName1 = "EFSCurveRefPart1DataPointsTableLayout";
                        UI_DataPointsTableLayoutControlName2 = "EFSCurveRefPart2DataPointsTableLayout";
                        UI_InformationTableLayout = "EFSCurveReferenceInformationTableLayout";
                    }
                    else
                    {
                        UI_GraphControlName = "EFSCurveGraph";
                        UI_GraphLayoutControlName = "EFSCurveGraphLayout";
                        UI_DataPointsTableLayoutControlName1 = "EFSCurvePart1DataPointsTableLayout";
                        UI_DataPointsTableLayoutControlName2 = "EFSCurvePart2DataPointsTableLayout";
                        UI_InformationTableLayout = "EFSCurveInformationTableLayout";
                    }
                    MinXLimit = 5;
                }
                else
                {
                    if (IsReferenceCurve)
                    {
                        UI_GraphControlName = "PSTCurveReferenceGraph";
                        UI_GraphLayoutControlName = "PSTCurveReferenceGraphLayout";
                        UI_DataPointsTableLayoutControlName1 = "PSTCurveRefPart1DataPointsTableLayout";
                        UI_DataPointsTableLayoutControlName2 = "PSTCurveRefPart2DataPointsTableLayout";
                        UI_InformationTableLayout = "PSTCurveReferenceInformationTableLayout";
                    }
                    else
                    {
                        UI_GraphControlName = "PSTCurveGraph";
                        UI_GraphLayoutControlName = "PSTCurveGraphLayout";
                        UI_DataPointsTableLayoutControlName1 = "PSTCurvePart1DataPointsTableLayout";
                        UI_DataPointsTableLayoutControlName2 = "PSTCurvePart2DataPointsTableLayout";
                        UI_InformationTableLayout = "PSTCurveInformationTableLayout";
                    }
                }


                DataRow dr = _Database.GetRowbyDataSetID("TagProfile", "DatasetID", _SelectedDataSetID);
                // When no profile row exists for the dataset, the method changes nothing.
                if (dr != null)
                {
                    Curve1 = Convert.ToString(dr["PSTCurvePart1"]);
                    Curve2 = Convert.ToString(dr["PSTCurvePart2"]);
                    // Only the exact text "1" counts as closed-to-opening; any other stored value
                    // gives false.
                    IsClosingToOpeningCurve = (Convert.ToString(dr["PSTTorqueCurveActuatorClosed"]).Equals("1") ? true : false);
                    if (IsReferenceCurve == false)
                    {
                        // Reference curves leave CurveIdToLoad at 0, so the table steps that
                        // rename items by curve ID are skipped for them.
                        CurveIdToLoad = Convert.ToInt32(dr["CurveID"]);
                    }
                    PositionWiseTimeLapsedPart1 = GetPositionWiseTimeElapsedValue(Curve1);
                    PositionWiseTimeLapsedPart2 = GetPositionWiseTimeElapsedValue(Curve2);

                    // A part with no points contributes 0, so one empty part does not stop the
                    // axis from being sized from the other part.
                    double xPart1 = PositionWiseTimeLapsedPart1.Count > 0 ?
                        PositionWiseTimeLapsedPart1.Values.Max() : 0;
                    double xPart2 = PositionWiseTimeLapsedPart2.Count > 0 ?
                        PositionWiseTimeLapsedPart2.Values.Max() : 0;

                    // The cast truncates toward zero, so a largest time of 43.7 becomes 43 before
                    // rounding.
                    int maxValue = xPart1 > xPart2 ? (int)xPart1 : (int)xPart2;

                    // Values above the minimum are rounded up to a multiple of 10, so 43 becomes
                    // 10 * (52 / 10) = 50, while 60 stays 60.
                    if (maxValue > MinXLimit) // will set min x-axis limit for chart
                    {
                        if (maxValue % 10 != 0)
                        {
                            maxValue = 10 * ((maxValue + 9) / 10);
                        }
                    }
                    else
                    {
                        // Short curves are widened to the minimum, so a PST curve peaking at 12
                        // still gets an axis of 30.
                        maxValue = MinXLimit;
                    }

                    System.Windows.Application.Current.Properties["PSTTotalDataPointCount"] = PositionWiseTimeLapsedPart1.Count() + PositionWiseTimeLapsedPart2.Count();
                    // The division is done in float before the ceiling is taken. A value of 50
                    // gives 0.56, which rounds up to 1; a value of 200 gives 2.22, which rounds up
                    // to 3.
                    System.Windows.Application.Current.Properties["PSTAxisTickSpace"] = Convert.ToInt32(Math.Ceiling((double)(maxValue / 90f)));//intialisation width of TickSpace is 90
                    System.Windows.Application.Current.Properties["PSTAxisMinorTicksPerMajor"] = 10;// supplied setting width of MinorTickPerMajor is 10
                    System.Windows.Application.Current.Properties["PSTXAxisMinValue"] = 0;
                    // The extra 10 leaves space past the last point, so a rounded maximum of 50
                    // gives an axis maximum of 60.
                    System.Windows.Application.Current.Properties["PSTXAxisMaxValue"] = maxValue + 10;

                    TorqueCurveGraph = _WidgetController.GetControl(UI_GraphLayoutControlName) as VAStaticGraphControl;
                    // The graph used from here on is the one returned by ReInitializeGraphControl,
                    // which replaces the control looked up on the line above.
                    TorqueCurveGraph = ReInitializeGraphControl(UI_GraphControlName);
                    InformationTableLayout = _WidgetController.GetControl(UI_InformationTableLayout) as TableLayoutControl;
                    // Only live curves get the curve number in the information header; reference
                    // curves keep the header they already show.
                    if (IsReferenceCurve == false)
                    {
                        ManageInformationTableColumnHeader(InformationTableLayout, CurveIdToLoad);

                    }
                    DataPointTableLayout1 = _WidgetController.GetControl(UI_DataPointsTableLayoutControlName1) as
                        TableLayoutControl;
                    // The widget set name of the device, not the widgetName argument, chooses the
                    // EFS or PST naming inside the table and graph methods.
                    ManageDataPointTablePart1(Device.WidgetSetName,DataPointTableLayout1, IsReferenceCurve, PositionWiseTimeLapsedPart1, CurveIdToLoad, IsClosingToOpeningCurve);

                    DataPointTableLayout2 = _WidgetController.GetControl(UI_DataPointsTableLayoutControlName2) as TableLayoutControl;
                    ManageDataPointTablePart2(Device.WidgetSetName,DataPointTableLayout2, IsReferenceCurve, PositionWiseTimeLapsedPart2, CurveIdToLoad, IsClosingToOpeningCurve);
                    ManageGraphDataPoints(Device.WidgetSetName,TorqueCurveGraph, IsReferenceCurve, IsClosingToOpeningCurve,
                        CurveIdToLoad, PositionWiseTimeLapsedPart1, PositionWiseTimeLapsedPart2);
                    TorqueCurveGraph.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Puts the curve number into the information table's header text, registers the data item
        /// of each row's second cell for device value changes, and rebinds the table.
        /// </summary>
        private void ManageInformationTableColumnHeader(TableLayoutControl InformationTable, int CurveIdToLoad)
        {
            try
            {
                // The header is changed only for a two-column table whose first control is a text
                // block. A null table skips this step but then fails at TableRows, and that
                // failure is logged.
                if (InformationTable != null && InformationTable.Columns != null &&
                    InformationTable.Columns.Count() == 2 && InformationTable.ControlList[0] is VAStaticTextBlock)
                {
                    string informationTableCurveParameterHeader = string.Format(Device.ResourceProvider.GetString("res_InformationTableCurveParameterHeader"), CurveIdToLoad);
                    (InformationTable.ControlList[0] as VAStaticTextBlock).LabelText = informationTableCurveParameterHeader;
                    (InformationTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = informationTableCurveParameterHeader;
                }

                // Every row is expected to hold a DataControl in its second cell; that cell's data
                // item is what gets registered.
                List<ObservableCollection<UIElement>> rowCopy =
                        new List<ObservableCollection<UIElement>>(InformationTable.TableRows);

                foreach (ObservableCollection<UIElement> row in rowCopy)
                {
                    (_WidgetController as WidgetController).RegisterDeviceValueChangedEvent((row[1] as DataControl).DataItem);
                }

                //For refreshing DataGrid, This will raise Item source propety change notification
                InformationTable.ItemsSource = null;
                // The table is rebound to a new list containing the same rows, so the grid
                // receives a new source.
                InformationTable.ItemsSource = rowCopy;
                InformationTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Rebuilds the part 1 data point table for one curve. Only rows whose position appears in
        /// the part 1 dictionary are kept. For live curves, each kept row is renamed to the loaded
        /// curve ID and given a position label, and every kept row is registered for device value
        /// changes.
        /// </summary>
        private void ManageDataPointTablePart1(string widgetName, TableLayoutControl DataPointTable, bool IsReferencePSTProfile, Dictionary<int, double> Part1DataPointDictionary, int CurveIdToLoad, bool IsCloseToOpen)
        {
            string informationTableCurvePart1Header = string.Empty;
            // The EFS widget set uses EFS item names and EFS label resources; every other name
            // uses the PST ones.
            string CurveNameOpen = widgetName.Equals("EFSCurveWidget") ? "VA_EFSCurve" : "VA_PSTCurve" ;
            string DataPointInformationColumn = widgetName.Equals("EFSCurveWidget") ? "res_EFSCurveAt" : "res_PSTCurveAt";
            // The table is cleared and initialised before the try block, so a failure at this
            // point is not caught by the logging below.
            DataPointTable.Columns.Clear();
            DataPointTable.TableRows.Clear();
            DataPointTable.Initialize();
            
            List<ObservableCollection<UIElement>> RowsToRemove = new List<ObservableCollection<UIElement>>();
            try
            {
                // Only live curves get the curve number written into the control text and into the
                // first column header.
                if (IsReferencePSTProfile == false && DataPointTable != null && DataPointTable.ControlList.Count > 0)
                {
                    informationTableCurvePart1Header = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart1"), CurveIdToLoad);
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).LabelText = informationTableCurvePart1Header;
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = informationTableCurvePart1Header;
                    (DataPointTable.Columns[0].Header as VAStaticTextBlock).txtLabel.Text = informationTableCurvePart1Header;
                }
                List<ObservableCollection<UIElement>> rowList = new List<ObservableCollection<UIElement>>(DataPointTable.TableRows);
                foreach (ObservableCollection<UIElement> row in rowList)
                {
                    if (row[1] is VAValueTextControl && row[1] is VAValueTextControl &&
                        (row[1] as VAValueTextControl).DataItem != null &&
                        (row[1] as VAValueTextControl).DataItem.Definition != null)
                    {
                        // The match finds the first run of digits directly followed by "Percent".
                        // For "VA_PSTCurve3Part1_50Percent" that gives 50; the 3 and the 1 are
                        // skipped because "Percent" does not follow them.
                        Match m = Regex.Match((row[1] as VAValueTextControl).DataItem.Definition.Name, @"(\d+)Percent");
                        int PositionOfValveInPercent;
                        if(m.Success && int.TryParse(m.Groups[1].Value, out PositionOfValveInPercent))
                        {
                            // Rows whose position is not in the dictionary are dropped. Rows that
                            // fail the type or name checks above are kept unchanged.
                            if (Part1DataPointDictionary.ContainsKey(PositionOfValveInPercent))
                            {
                                // Live rows are renamed to the form "VA_PSTCurve" + ID + "Part1_"
                                // + position + "Percent", which is the form
                                // UpdateBindableCollectionName parses.
                                if (!IsReferencePSTProfile)
                                {
                                    (row[1] as VAValueTextControl).DataItem.Definition.Name = CurveNameOpen + CurveIdToLoad.ToString() + "Part1_" + PositionOfValveInPercent.ToString() + "Percent";
                                }
                                (_WidgetController as WidgetController).RegisterDeviceValueChangedEvent((row[1] as VAValueTextControl).DataItem);

                                if (row[0] is VAStaticTextBlock && row[0] is VAStaticTextBlock)
                                {
                                    if (!IsCloseToOpen && !widgetName.Equals("EFSCurveWidget"))
                                    {
                                        // For PST curves run open-to-close, the label counts from
                                        // the other end, so position 30 is shown as 70. The
                                        // renamed item above still uses the unmirrored position.
                                        PositionOfValveInPercent =100 - PositionOfValveInPercent;
                                    }
                                    // The resource key is built from the label prefix and the
                                    // position, giving for example "res_PSTCurveAt70Percent".
                                    string HeaderText = Device.ResourceProvider.GetString(DataPointInformationColumn + PositionOfValveInPercent.ToString() + "Percent"); ;
                                    (row[0] as VAStaticTextBlock).txtLabel.Text = HeaderText ;
                                    (row[0] as VAStaticTextBlock).LabelText = HeaderText;
                                }
                            }
                            else
                            {
                                // Rows are collected during the loop and removed afterwards,
                                // because removing from rowList while the foreach is enumerating
                                // it would throw.
                                RowsToRemove.Add(row);
                            }
                        }
                    }
                }
                foreach(ObservableCollection<UIElement> item in RowsToRemove)
                {
                    rowList.Remove(item);
                }
                //For refreshing DataGrid, This will raise Item source propety change notification
                DataPointTable.ItemsSource = null;
                // Only the filtered list is shown. DataPointTable.TableRows still holds every row,
                // including the ones dropped here.
                DataPointTable.ItemsSource = rowList;
                DataPointTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }
        #endregion
    }
}
