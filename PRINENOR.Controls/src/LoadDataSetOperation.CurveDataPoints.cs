/*
 * Prepares a loaded PST or EFS curve dataset for display. Part 2 table rows and graph data points
 * are renamed for the chosen curve id, relabelled, given X positions, and dropped when their
 * percent position is not among the supplied position keys. PST curves that are not close-to-open
 * use mirrored positions (100 minus the stored percent). A graph tab can be rebuilt from widget
 * configuration with a fresh graph control. A "position,time" string can be parsed into a
 * position-keyed dictionary, and the shared _BindableCollection can be pruned of basic items and
 * of PST items with no matching graph data point.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.DeviceUI;
using DPI.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace PRINENOR.Controls
{
    public partial class LoadDataSetOperation : OperationBase, DPI.Common.IOperation, IDisposable
    {
        /// <summary>
        /// Rebuilds the part 2 data point table from its current rows. A row is kept when the
        /// percent position in its data item name is a key of Part2DataPointDictionary; kept rows
        /// are renamed for CurveIdToLoad, unless this is a reference PST profile, are registered
        /// for device value changes, and get a localized label. Errors inside the try block are
        /// logged, not rethrown.
        /// </summary>
        private void ManageDataPointTablePart2(string widgetName, TableLayoutControl DataPointTable, bool IsReferencePSTProfile, Dictionary<int, double> Part2DataPointDictionary, int CurveIdToLoad, bool IsCloseToOpen)
        {
            string columnHeaderResource = string.Empty;
            // Only the exact name "EFSCurveWidget" selects the EFS names; any other widget name is
            // treated as a PST curve.
            string curveName = widgetName.Equals("EFSCurveWidget") ? "VA_EFSCurve" : "VA_PSTCurve";
            string curveTextResource = widgetName.Equals("EFSCurveWidget") ? "res_EFSCurveAt" : "res_PSTCurveAt";
            // These three calls run before the try block, so an exception from them reaches the
            // caller instead of being logged.
            DataPointTable.Columns.Clear();
            DataPointTable.TableRows.Clear();
            DataPointTable.Initialize();
            List<ObservableCollection<UIElement>> ToDelete = new List<ObservableCollection<UIElement>>();
            try
            {
                if (!IsReferencePSTProfile && null != DataPointTable && DataPointTable.ControlList.Count > 0)
                {
                    // Reference PST profiles keep their existing column header; otherwise the
                    // header text is formatted with the curve id and written to the label, its
                    // text block and the column header.
                    columnHeaderResource = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart2"), CurveIdToLoad);
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).LabelText = columnHeaderResource;
                    (DataPointTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = columnHeaderResource;
                    (DataPointTable.Columns[0].Header as VAStaticTextBlock).txtLabel.Text = columnHeaderResource;
                }
                // The rows are copied, so TableRows itself is never filtered or reordered; the
                // copy becomes the new ItemsSource.
                List<ObservableCollection<UIElement>> DataPoints = new List<ObservableCollection<UIElement>>(DataPointTable.TableRows);
                foreach (ObservableCollection<UIElement> tableElements in DataPoints)
                {
                    if (tableElements[1] is VAValueTextControl && tableElements[1] is VAValueTextControl && (tableElements[1] as VAValueTextControl).DataItem != null && (tableElements[1] as VAValueTextControl).DataItem.Definition != null)
                    {
                        // For a name such as "VA_PSTCurve3Part2_25Percent", the leftmost digits
                        // directly followed by "Percent" are "25", so position is 25.
                        Match match = Regex.Match((tableElements[1] as VAValueTextControl).DataItem.Definition.Name, @"(\d+)Percent");

                        // Rows whose name has no "<digits>Percent" part are kept as they are, with
                        // no rename, registration or relabelling.
                        if (match.Success && int.TryParse(match.Groups[1].Value, out int position))
                        {
                            if (Part2DataPointDictionary.ContainsKey(position))
                            {
                                // The rename uses the unmirrored position, e.g. CurveIdToLoad 2
                                // and position 25 give "VA_PSTCurve2Part2_25Percent", even when
                                // the label below shows 75.
                                if (!IsReferencePSTProfile)
                                {
                                    (tableElements[1] as VAValueTextControl).DataItem.Definition.Name = curveName + CurveIdToLoad.ToString() + "Part2_" + position.ToString() + "Percent";
                                }
                                (_WidgetController as WidgetController).RegisterDeviceValueChangedEvent((tableElements[1] as VAValueTextControl).DataItem);
                                if (tableElements[0] is VAStaticTextBlock && tableElements[0] is VAStaticTextBlock)
                                {
                                    if (!IsCloseToOpen && !widgetName.Equals("EFSCurveWidget"))
                                    {
                                        // Only the label is mirrored, e.g. position 25 on a PST
                                        // curve that is not close-to-open looks up the resource
                                        // "res_PSTCurveAt75Percent".
                                        position = 100 - position;
                                    }
                                    string Label = Device.ResourceProvider.GetString(curveTextResource + position.ToString() + "Percent");
                                    (tableElements[0] as VAStaticTextBlock).txtLabel.Text = Label;
                                    (tableElements[0] as VAStaticTextBlock).LabelText = Label;
                                }
                            }
                            else
                            {
                                // Removal is deferred because DataPoints is being enumerated.
                                ToDelete.Add(tableElements);
                            }
                        }
                    }
                }
                foreach (ObservableCollection<UIElement> tableElements in ToDelete)
                {
                    DataPoints.Remove(tableElements);
                }

                // The kept rows are shown in reverse of their original table order.
                DataPoints.Reverse();
                // Setting ItemsSource to null before assigning the list makes the table drop its
                // old binding and bind again to the new list.
                DataPointTable.ItemsSource = null;
                DataPointTable.ItemsSource = DataPoints;

                DataPointTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(
                        Thread.CurrentThread.ManagedThreadId,
                        string.Format("{0}.{1}.{2}", Assembly.GetExecutingAssembly().GetName().Name, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name),
                        "ManageBindableCollection() :: Exception raised while loading PST Profile",
                        ex);
            }
        }

        /// <summary>
        /// Filters and repositions the data points of every chart in the graph. A point named
        /// "Part1" or "Part2" stays only if its percent position is a key of the matching
        /// dictionary. It is then renamed for CurveIdToLoad, unless this is a reference PST
        /// profile, given an X axis value and registered for data changes. Points whose names carry
        /// no "&lt;digits&gt;Percent" are left untouched.
        /// </summary>
        private void ManageGraphDataPoints(string widgetName, VAStaticGraphControl GraphControl, bool IsReferencePSTProfile, bool IsCloseToOpen, int CurveIdToLoad, Dictionary<int, double> Part1DataPointDictionary, Dictionary<int, double> Part2DataPointDictionary)
        {
            string curveName = widgetName.Equals("EFSCurveWidget") ? "VA_EFSCurve" : "VA_PSTCurve";
            // Created once outside the chart loop, so it collects points from every chart; the
            // removal below matches by reference, so earlier charts' points do not affect later
            // charts.
            List<DataPoint> DataPointsToRemove = new List<DataPoint>();

            foreach (VAStaticChartItemControl chart in GraphControl.ChartItems)
            {
                foreach (DataPoint dp in chart.DataPoints)
                {
                    bool IsToRemove = false;
                    Match match = Regex.Match(dp.Name, @"(\d+)Percent");

                    if (match.Success && int.TryParse(match.Groups[1].Value, out int position))
                    {
                        // A point named "Part1" whose position is missing from
                        // Part1DataPointDictionary falls through to the Part2 test and, failing
                        // that, is removed.
                        if (dp.Name.Contains("Part1") && Part1DataPointDictionary.ContainsKey(position))
                        {
                            if (!IsReferencePSTProfile)
                            {
                                dp.Name = curveName + CurveIdToLoad.ToString() + "Part1_" + position.ToString() + "Percent";
                            }
                        }
                        else if (dp.Name.Contains("Part2") && Part2DataPointDictionary.ContainsKey(position))
                        {
                            if (!IsReferencePSTProfile)
                            {
                                dp.Name = curveName + CurveIdToLoad.ToString() + "Part2_" + position.ToString() + "Percent";
                            }

                        }
                        else
                        {
                            IsToRemove = true;
                        }
                        if (IsToRemove)
                        {
                            DataPointsToRemove.Add(dp);
                        }
                        else
                        {
                            // X runs in mirrored percent for PST curves that are not
                            // close-to-open, e.g. a stored 30 is plotted at 70; EFS curves always
                            // use the stored position.
                            if (!IsCloseToOpen && !widgetName.Equals("EFSCurveWidget"))
                            {
                                position = 100 - position;
                            }
                            dp.XAxisValue = position;
                            chart.RegisterDataChangedEvent(dp);
                        }
                    }
                }

                if (DataPointsToRemove.Count > 0)
                {
                    // remove data points which are resided in db but not required
                    chart.DataPoints.RemoveAll(x => DataPointsToRemove.Exists(w => w == x));
                }

                // IDs are renumbered after removal so each chart's points have contiguous IDs 0,
                // 1, 2 in list order.
                int Index = 0;
                foreach (DataPoint item in chart.DataPoints)
                {
                    item.ID = Index;
                    Index++;
                }
            }
        }

        /// <summary>
        /// Replaces the graph in the tab named GraphTabItemName with a new control built from the
        /// tab body definition. The new control is returned even when no matching tab definition or
        /// tab item exists, or when building it throws; in those cases it is never placed in a tab.
        /// </summary>
        public VAStaticGraphControl ReInitializeGraphControl(string GraphTabItemName)
        {
            VAStaticGraphControl Graph = new VAStaticGraphControl();
            ConfigurationElement Definition;
            // Any widget set other than "PSTCurveWidget" uses the EFS widget definition.
            if ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget"))
            {
                Definition = Device.DeviceConfiguration.GetWidgetDefinition("PSTCurveWidget");
            }
            else
            {
                Definition = Device.DeviceConfiguration.GetWidgetDefinition("EFSCurveWidget");
            }
            // The tab definition is looked up by name two levels down, under the first child of
            // the widget definition's first child.
            TabItemDefinition tabItem = (((((Definition.Children[0] as ConfigurationElement).Children[0] as ConfigurationElement).GetElement(GraphTabItemName))) as TabItemDefinition);
            if (null != tabItem)
            {
                // Only the first TabControlLayout of the first widget in the collection is
                // searched.
                TabControlLayout tabControl = (Device.WidgetCollection[0].Widget as DPI.Controls.WidgetControl).ControlList.Where(T => T is DPI.Controls.TabControlLayout).FirstOrDefault() as TabControlLayout;
                foreach (VATabItemControl TabItem in tabControl.ControlList)
                {
                    if (TabItem.Name.Equals(GraphTabItemName))
                    {
                        try
                        {
                            VAStaticGraphControl graphControl = TabItem.Content as VAStaticGraphControl;
                            if (null != graphControl)
                            {
                                // The old graph is disposed and detached before the new one is
                                // assigned to the tab.
                                graphControl.Dispose();
                            }
                            TabItem.Content = null;
                            TabBodyDefinition bodyDef = (tabItem.GetElement("Body") as TabBodyDefinition);
                            Graph.Definition = (bodyDef.Children[0] as ControlDefinition);
                            Graph.Device = Device;
                            Graph.Controller = _WidgetController;
                            Graph.Container = TabItem.Container;
                            Graph.Initialize();
                            TabItem.Content = Graph;
                            // Stops at the first tab item with a matching name.
                            break;
                        }
                        catch (Exception ex)
                        {
                            DPI.Log.ErrorException(
                                    Thread.CurrentThread.ManagedThreadId,
                                    string.Format("{0}.{1}.{2}", Assembly.GetExecutingAssembly().GetName().Name, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name),
                                    "ManageBindableCollection() :: Exception raised while Reinitailising graph",
                                    ex);
                        }
                    }
                }
            }
            return Graph;
        }

        /// <summary>
        /// Parses text of the form "position,time-position,time" into a position-to-time
        /// dictionary. For "10,1.5-20,0-10,3.2" the result is {10: 1.5}: 20 is dropped because its
        /// time is zero, and the second 10 is dropped because the first entry for a position wins.
        /// </summary>
        private Dictionary<int, double> GetPositionWiseTimeElapsedValue(string TimeElapsedValue)
        {
            Dictionary<int, double> OpenPositionWiseTimeElapsed = new Dictionary<int, double>();
            // Because '-' separates pairs, a negative number splits into extra segments, and
            // segments without exactly two comma-separated parts, including an empty input, are
            // skipped.
            foreach (string positionWiseTime in TimeElapsedValue.Split(new char[] { '-' }))
            {
                string[] PositionWiseTime = positionWiseTime.Split(new char[] { ',' });
                if (PositionWiseTime.Count() == 2)
                {
                    int position = Convert.ToInt32(PositionWiseTime[0]);
                    // Time is parsed with the invariant culture, so the decimal separator must be
                    // '.'.
                    double time = Convert.ToDouble(PositionWiseTime[1], System.Globalization.CultureInfo.InvariantCulture);
                    if (!OpenPositionWiseTimeElapsed.ContainsKey(position) && (time != 0d))
                    {
                        OpenPositionWiseTimeElapsed.Add(position, time);
                    }
                }
            }
            return OpenPositionWiseTimeElapsed;
        }

        /// <summary>
        /// Prunes _BindableCollection in two steps. It first drops the leading basic items, then
        /// drops PST open, close and archived items whose names match no data point in the graph's
        /// first two charts. Any exception, including too few items for the fixed leading count, is
        /// logged and ends the pruning.
        /// </summary>
        private void ManageBindableCollection(VAStaticGraphControl graphControl)
        {

            try
            {
                DataItemCollection dataItemsToRemove = new DataItemCollection();
                int Count = 0;
                // Remove the basic data items at the start of the collection
                if (Device.Identity.DeviceModel.Equals("EHO"))
                {
                    Count = 7;
                }
                else
                {
                    Count = 10;
                }
                // The bound is inclusive, so 8 items (indices 0 to 7) are removed for model "EHO"
                // and 11 (indices 0 to 10) for other models.
                for (int itmIndex = 0; itmIndex <= Count; itmIndex++)
                {
                    // All items are collected by index before any removal, so the indices refer to
                    // the collection's original order.
                    dataItemsToRemove.Add(_BindableCollection[itmIndex]);
                }

                if (null != dataItemsToRemove && dataItemsToRemove.Count > 0)
                {
                    dataItemsToRemove.ToList().ForEach(bindableItem => { _BindableCollection.Remove(bindableItem); });
                }

                List<IDataItem> PSTBindableCollection = new List<IDataItem>();
                PSTBindableCollection = _BindableCollection.ToList().Where(r =>
                    r.Name.StartsWith("VA_PSTOpen") || r.Name.StartsWith("VA_PSTClose") ||
                    r.Name.StartsWith("VA_PSTArchivedOpen") || r.Name.StartsWith("VA_PSTArchivedClose")).ToList();

                if (null != PSTBindableCollection && PSTBindableCollection.Count > 0)
                {
                    if (null != PSTBindableCollection && PSTBindableCollection.Count > 0)
                    {
                        List<DataPoint> LoadedDataPoints = new List<DataPoint>();
                        if (null != graphControl && graphControl.ChartItems.Count > 0)
                        {
                            // Loaded points are the union of the data points of the first two
                            // chart items only.
                            LoadedDataPoints = graphControl.ChartItems[0].DataPoints.Union(graphControl.ChartItems[1].DataPoints).ToList();
                        }
                        // Equal counts are taken to mean the PST items already match the graph, so
                        // nothing more is removed.
                        if (PSTBindableCollection.Count == LoadedDataPoints.Count)
                        {
                            return;
                        }
                        else if (null != LoadedDataPoints && LoadedDataPoints.Count > 0)
                        {
                            // When no points are loaded (null graph or no chart items), no PST
                            // item is removed; otherwise each PST item whose name equals no loaded
                            // point's name exactly is removed.
                            for (int ItemIndex = 0; ItemIndex < PSTBindableCollection.Count; ItemIndex++)
                            {
                                if (null == LoadedDataPoints.Where(x => x.Name.Equals(PSTBindableCollection[ItemIndex].Name)).FirstOrDefault())
                                {
                                    _BindableCollection.Remove(PSTBindableCollection[ItemIndex]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(
                    Thread.CurrentThread.ManagedThreadId,
                    string.Format("{0}.{1}.{2}", Assembly.GetExecutingAssembly().GetName().Name, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name),
                    "ManageBindableCollection() :: Exception raised while loading PST Profile",
                    ex);
            }
        }
    }
}
