using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Xceed.Wpf.Toolkit;
using DataGrid = System.Windows.Controls.DataGrid;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using DPI;
using DPI.Client;
using DPI.Common;
using DPI.Comms;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.Hart;
using DPI.Network;
using DPI.UI;
using DPI.XTERS232;
using VA.Alerts;
using VA.Comms;
using VA.Contracts;
using VA.Core;
using VA.Database;
using VA.FF;
using VA.FileHandling;
using VA.Ini;
using VA.Interfaces;
using VA.Runtime;


namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// This method is responsible for reinitializing the graph control.
        /// </summary>
        /// <param name="PSTWidgetControl">The dpi control definition.</param>
        /// <param name="GraphTabItemName">Name of the graph tab item.</param>
        public void ReInitializeGraphControl(ConfigurationElement PSTWidgetControl, string GraphTabItemName)
        {
            // Walks the first child of the widget definition, then that element's first child, and
            // asks it for the tab named GraphTabItemName; if the result is not a
            // TabItemDefinition, the as-cast gives null and nothing is rebuilt.
            TabItemDefinition PSTGraphTabItem = ((PSTWidgetControl.Children[0] as ConfigurationElement).Children[0] as ConfigurationElement).GetElement(GraphTabItemName) as TabItemDefinition;

            //if the PST graph definition is present then add.
            if (PSTGraphTabItem != null)
            {
                // Takes the first TabControlLayout among the controls of the first widget in
                // Device.WidgetCollection. This lookup and the loop below run outside the try, so
                // an exception here reaches the caller instead of being logged.
                TabControlLayout TabControlsLayout =
                    (((Device.WidgetCollection[0] as IWidgetController).Widget as WidgetControl).ControlList).Where(T => T is TabControlLayout).FirstOrDefault() as TabControlLayout;
                foreach (VATabItemControl Tabitem in TabControlsLayout.ControlList)
                {
                    // Only a tab whose name matches exactly is rebuilt, and the return below stops
                    // at the first success. If a matching tab throws, the exception is logged and
                    // the search goes on to later tabs.
                    if (Tabitem.Name.Equals(GraphTabItemName))
                    {
                        try
                        {
                            //Objects handling is very important here. Must follow the sequence.
                            Tabitem.Content = null;
                            // The tab's content is detached before the old control is disposed,
                            // and the new control is placed in the tab only after Initialize
                            // returns. If any step in between throws, the tab is left empty rather
                            // than showing a disposed or half-built graph.
                            _GraphControl.Dispose();
                            _GraphControl = new VAStaticGraphControl();

                            // Takes the tab's Body element and uses its first child as the graph
                            // definition; a body that is missing or of another type makes the cast
                            // null, and the next line then throws into the catch.
                            TabBodyDefinition PSTTabBody = PSTGraphTabItem.GetElement("Body") as TabBodyDefinition;

                            _GraphControl.Definition = PSTTabBody.Children[0] as ControlDefinition;
                            _GraphControl.Device = Device;
                            _GraphControl.Controller = _WidgetController;
                            _GraphControl.Container = Tabitem.Container;
                            // Definition, Device, Controller and Container are all assigned on the
                            // fresh control before Initialize is called on it.
                            _GraphControl.Initialize();
                            Tabitem.Content = _GraphControl;
                            return;
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while Reinitailising graph", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is responsible for collecting information about the Data points.
        /// </summary>
        /// <param name="xmlDataPoints">The XML data points.</param>
        /// <returns>List of Data Points</returns>
        private List<DataPoint> GetDataPoints(ReadOnlyObservableConfigurationElementCollection xmlDataPoints)
        {
            List<DataPoint> dataPoints = new List<DataPoint>();
            int dataPointId = 0;
            // Builds one DataPoint per configuration element, in collection order, with IDs
            // counting up from 0; three elements get IDs 0, 1 and 2, and an empty collection gives
            // an empty list.
            foreach (ConfigurationElement element in
            xmlDataPoints)
            {
                // The as-cast gives null for an element that is not a DataPointDefinition, and
                // reading its Value then throws; there is no catch in this method, so the
                // exception goes to the caller.
                DataPointDefinition DataPointElement = element as DataPointDefinition;
                dataPoints.Add(new DataPoint()
                {
                    ID = dataPointId,
                    Name = element.Name,
                    XAxisValue = Convert.ToDouble(DataPointElement.Value)
                });
                dataPointId++;
            }
            return dataPoints;
        }

        /// <summary>
        /// Manages the graph data points.
        /// </summary>
        private void ManageGraphDataPoints(string widgetName, VAStaticGraphControl GraphControl, bool IsReferencePSTProfile, bool IsCloseToOpen, int CurveIdToLoad, Dictionary<int, float> Part1DataPointDictionary, Dictionary<int, float> Part2DataPointDictionary)
        {
            // Holds the points to drop. It is declared outside the chart item loop, so it keeps
            // growing from one chart item to the next; removal below matches by reference, so
            // points from an earlier item never match points in a later one.
            List<DataPoint> DataPointsToRemove = new List<DataPoint>();
            // The prefix is used only when points are renamed: VA_EFSCurve for EFSCurveWidget,
            // otherwise VA_PSTCurve.
            string dataPointPrefixName = "VA_PSTCurve";

            if (widgetName.Equals("EFSCurveWidget"))
            {
                dataPointPrefixName = "VA_EFSCurve";
            }
            foreach (VAStaticChartItemControl chartItem in GraphControl.ChartItems)
            {
                foreach (DataPoint dp in chartItem.DataPoints)
                {
                    bool IsDataPointsToRemove = false;
                    // Pulls the digits just before "Percent", e.g. 25 from a name ending in
                    // Part1_25Percent. A point whose name lacks that pattern is left untouched: it
                    // is not renamed, moved or removed.
                    Match match = Regex.Match(dp.Name, "(\\d+)Percent");
                    int value;
                    if (match.Success && int.TryParse(match.Groups[1].Value, out value))
                    {
                        // A point is kept when its name contains a part marker and its percentage
                        // is a key of that part's dictionary. A Part1 point whose value is missing
                        // from Part1DataPointDictionary falls through to the Part2 test, which
                        // fails unless the name also contains Part2, and the point is marked for
                        // removal.
                        if (dp.Name.Contains("Part1") && Part1DataPointDictionary.ContainsKey(value))
                        {
                            if (!IsReferencePSTProfile)
                            {
                                // For a non-reference profile, the point is renamed to the curve
                                // being loaded; CurveIdToLoad 3 and value 25 give
                                // VA_PSTCurve3Part1_25Percent. Reference profiles keep their
                                // names.
                                dp.Name = dataPointPrefixName + CurveIdToLoad.ToString() + "Part1_" + value.ToString() + "Percent";
                            }
                        }
                        else if (dp.Name.Contains("Part2") && Part2DataPointDictionary.ContainsKey(value))
                        {
                            if (!IsReferencePSTProfile)
                            {
                                dp.Name = dataPointPrefixName + CurveIdToLoad.ToString() + "Part2_" + value.ToString() + "Percent";
                            }
                        }
                        else
                        {
                            IsDataPointsToRemove = true;
                        }
                        // Removal is deferred until after the loop because chartItem.DataPoints is
                        // being enumerated here.
                        if (IsDataPointsToRemove)
                        {
                            DataPointsToRemove.Add(dp);
                        }
                        else
                        {

                            // For PST curves not run close to open, the x position is mirrored, so
                            // 25 becomes 75. The rename above already used the unmirrored value.
                            // EFS curves always keep the raw value.
                            if (!IsCloseToOpen && !widgetName.Equals("EFSCurveWidget"))
                            {
                                value = 100 - value;
                            }
                            dp.XAxisValue = value;
                            // Registers the point for data changes under its current name, which
                            // may have just been changed.
                            chartItem.RegisterDataChangedEvent(dp);
                        }
                    }
                }
                if (DataPointsToRemove.Count > 0)
                {
                    // Removes, by reference, every point collected so far that is still in this
                    // chart item's list.
                    chartItem.DataPoints.RemoveAll(x => DataPointsToRemove.Exists(w => w == x));
                }
                // Renumbers the surviving points 0, 1, 2 and so on, so IDs stay contiguous after
                // removals; with points 0 to 4 and point 2 removed, the remaining four become 0 to
                // 3.
                int dpCount = 0;
                foreach (DataPoint dp in chartItem.DataPoints)
                {
                    dp.ID = dpCount;
                    dpCount++;
                }
            }
        }

        /// <summary>
        /// Manages the data point table part1.
        /// </summary>
        private void ManageDataPointTablePart1(TableLayoutControl DataPointTable, bool IsReferencePSTProfile, Dictionary<int, float> Part1DataPointDictionary, int CurveIdToLoad, bool IsCloseToOpen)
        {
            string CurvePart1UpdatedName = string.Empty;
            // Columns and rows are cleared and the table is reinitialized before anything is read,
            // so the loop below works on whatever TableRows holds after Initialize, not on rows
            // left from an earlier load.
            DataPointTable.Columns.Clear();
            DataPointTable.TableRows.Clear();
            DataPointTable.Initialize();
            List<ObservableCollection<UIElement>> removeTableRows = new List<ObservableCollection<UIElement>>();

            try
            {
                // Header text changes only for a non-reference profile. The resource string is
                // formatted with the curve id, and the result is written to the first control and
                // to the first column header.
                if (!IsReferencePSTProfile)
                {
                    if (DataPointTable != null && DataPointTable.ControlList.Count > 0)
                    {
                        CurvePart1UpdatedName = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart1"), CurveIdToLoad);
                        (DataPointTable.ControlList[0] as VAStaticTextBlock).LabelText = CurvePart1UpdatedName;
                        (DataPointTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = CurvePart1UpdatedName;

                        //Updating column header
                        (DataPointTable.Columns[0].Header as VAStaticTextBlock).txtLabel.Text = CurvePart1UpdatedName;
                    }
                }

                // Works on a copy of the rows, so rows can be dropped without touching the table's
                // own TableRows collection.
                List<ObservableCollection<UIElement>> TableRows = new List<ObservableCollection<UIElement>>(DataPointTable.TableRows); ;
                foreach (ObservableCollection<UIElement> TableRow in TableRows)
                {
                    // Column 1 must hold a value control that has a data item and a definition;
                    // any other row is kept as it is.
                    if (TableRow[1] is VAValueTextControl && TableRow[1] is VAValueTextControl
                        && (TableRow[1] as VAValueTextControl).DataItem != null
                        && (TableRow[1] as VAValueTextControl).DataItem.Definition != null)
                    {
                        // The percentage comes from the data item's definition name, matched the
                        // same way as for graph points.
                        Match match = Regex.Match((TableRow[1] as VAValueTextControl).DataItem.Definition.Name, "(\\d+)Percent");
                        int value;
                        if (match.Success && int.TryParse(match.Groups[1].Value, out value))
                        {
                            // Rows whose percentage is not a key of Part1DataPointDictionary are
                            // dropped from the copy.
                            if (Part1DataPointDictionary.ContainsKey(value))
                            {
                                if (!IsReferencePSTProfile)
                                {
                                    (TableRow[1] as VAValueTextControl).DataItem.Definition.Name = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part1_" + value.ToString() + "Percent";
                                }
                                // Registration happens after any rename, and for reference
                                // profiles too, so the data item is registered under the name it
                                // ends up with.
                                _WidgetController.RegisterDeviceValueChangedEvent((TableRow[1] as VAValueTextControl).DataItem);

                                if (TableRow[0] is VAStaticTextBlock && TableRow[0] is VAStaticTextBlock)
                                {
                                    // The row label uses the mirrored percentage when the test is
                                    // not close to open; a stored 25 selects resource
                                    // res_PSTCurveAt75Percent, while the data item name keeps 25.
                                    // Unlike the graph, this table does not check for EFS, and its
                                    // rename always uses VA_PSTCurve.
                                    if (!IsCloseToOpen)
                                    {
                                        value = 100 - value;
                                    }
                                    // Update the UserFriendlyName for this stage control.
                                    string rowName = Device.ResourceProvider.GetString("res_PSTCurveAt" + value.ToString() + "Percent");
                                    (TableRow[0] as VAStaticTextBlock).txtLabel.Text = rowName;
                                    (TableRow[0] as VAStaticTextBlock).LabelText = rowName;
                                }
                            }
                            else
                            {
                                removeTableRows.Add(TableRow);
                            }
                        }
                    }
                }

                // Dropped rows are removed after the loop because TableRows is being enumerated
                // inside it.
                foreach (ObservableCollection<UIElement> tableRows in removeTableRows)
                {
                    TableRows.Remove(tableRows);
                }
                // ItemsSource is cleared and then set to the filtered copy, so the table shows
                // only the surviving rows with their new labels.
                DataPointTable.ItemsSource = null;
                DataPointTable.ItemsSource = TableRows;
                DataPointTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Manages the data point table part2.
        /// </summary>
        private void ManageDataPointTablePart2(TableLayoutControl DataPointTable, bool IsReferencePSTProfile, Dictionary<int, float> Part2DataPointDictionary, int CurveIdToLoad, bool IsCloseToOpen)
        {
            string CurvePart2UpdatedName = string.Empty;
            DataPointTable.Columns.Clear();
            // Same steps as ManageDataPointTablePart1, but with the Part2 header resource and
            // Part2DataPointDictionary; only the final row order differs.
            DataPointTable.TableRows.Clear();
            DataPointTable.Initialize();
            List<ObservableCollection<UIElement>> removeTableRows = new List<ObservableCollection<UIElement>>();

            try
            {
                if (!IsReferencePSTProfile)
                {
                    if (DataPointTable != null && DataPointTable.ControlList.Count > 0)
                    {
                        CurvePart2UpdatedName = string.Format(Device.ResourceProvider.GetString("res_DataPointColumnHeaderPart2"), CurveIdToLoad);
                        (DataPointTable.ControlList[0] as VAStaticTextBlock).LabelText = CurvePart2UpdatedName;
                        (DataPointTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = CurvePart2UpdatedName;

                        //updating column header
                        (DataPointTable.Columns[0].Header as VAStaticTextBlock).txtLabel.Text = CurvePart2UpdatedName;
                    }
                }

                List<ObservableCollection<UIElement>> TableRows = new List<ObservableCollection<UIElement>>(DataPointTable.TableRows);
                foreach (ObservableCollection<UIElement> TableRow in TableRows)
                {
                    if (TableRow[1] is VAValueTextControl && TableRow[1] is VAValueTextControl
                        && (TableRow[1] as VAValueTextControl).DataItem != null
                        && (TableRow[1] as VAValueTextControl).DataItem.Definition != null)
                    {
                        Match match = Regex.Match((TableRow[1] as VAValueTextControl).DataItem.Definition.Name, "(\\d+)Percent");
                        int value;
                        if (match.Success && int.TryParse(match.Groups[1].Value, out value))
                        {
                            // Rows whose percentage is not a key of Part2DataPointDictionary are
                            // dropped from the copy.
                            if (Part2DataPointDictionary.ContainsKey(value))
                            {
                                if (!IsReferencePSTProfile)
                                {
                                    (TableRow[1] as VAValueTextControl).DataItem.Definition.Name = "VA_PSTCurve" + CurveIdToLoad.ToString() + "Part2_" + value.ToString() + "Percent";
                                }
                                _WidgetController.RegisterDeviceValueChangedEvent((TableRow[1] as VAValueTextControl).DataItem);

                                if (TableRow[0] is VAStaticTextBlock && TableRow[0] is VAStaticTextBlock)
                                {
                                    // Labels are mirrored as in part 1; with IsCloseToOpen false,
                                    // a stored 80 selects res_PSTCurveAt20Percent.
                                    if (!IsCloseToOpen)
                                    {
                                        value = 100 - value;
                                    }
                                    // Update the UserFriendlyName for this stage control.
                                    string rowName = Device.ResourceProvider.GetString("res_PSTCurveAt" + value.ToString() + "Percent");
                                    (TableRow[0] as VAStaticTextBlock).txtLabel.Text = rowName;
                                    (TableRow[0] as VAStaticTextBlock).LabelText = rowName;
                                }
                            }
                            else
                            {
                                removeTableRows.Add(TableRow);
                            }
                        }
                    }
                }


                foreach (ObservableCollection<UIElement> tableRows in removeTableRows)
                {
                    TableRows.Remove(tableRows);
                }

                // Reverses the surviving rows in place before binding, so part 2 lists them in the
                // opposite order to part 1; rows for 10, 50 and 90 show as 90, 50 and 10.
                TableRows.Reverse();
                DataPointTable.ItemsSource = null;
                DataPointTable.ItemsSource = TableRows;
                DataPointTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// This method is resoponsible for changing table row control visibility
        /// </summary>
        /// <param name="TableRows">Table rows.</param>
        /// <param name="VisibilityState">Visibility state.</param>
        private void ChangeTableRowControlsVisibiliy(List<ObservableCollection<UIElement>> TableRows, Visibility VisibilityState)
        {
            foreach (ObservableCollection<UIElement> TableRow in TableRows)
            {
                // Only rows with exactly four cells change; rows with any other cell count keep
                // their visibility.
                if (TableRow.Count == 4)
                {
                    TableRow[0].Visibility = VisibilityState;
                    TableRow[1].Visibility = VisibilityState;
                    TableRow[2].Visibility = VisibilityState;
                    TableRow[3].Visibility = VisibilityState;
                }
            }
        }

        /// <summary>
        /// Manages the information tab data.
        /// </summary>
        private void ManageInformationTabData(string widgetName, TableLayoutControl InformationTable, int CurveIdToLoad)
        {
            // Only the prefix used in renames depends on the widget: VA_EFSCurve for
            // EFSCurveWidget, otherwise VA_PSTCurve.
            string dataPointPrefixName = "VA_PSTCurve";

            if (widgetName.Equals("EFSCurveWidget"))
            {
                dataPointPrefixName = "VA_EFSCurve";
            }
            try
            {
                // The header is rewritten only when the table has exactly two columns and its
                // first control is a VAStaticTextBlock; otherwise the header is left alone, but
                // the rows are still renamed.
                if (InformationTable != null && InformationTable.Columns != null && InformationTable.Columns.Count() == 2
                    && InformationTable.ControlList[0] is VAStaticTextBlock)
                {
                    //updating header name
                    string CurveParameterHeader = string.Format(Device.ResourceProvider.GetString("res_InformationTableCurveParameterHeader"), CurveIdToLoad);
                    (InformationTable.ControlList[0] as VAStaticTextBlock).LabelText = CurveParameterHeader;
                    (InformationTable.ControlList[0] as VAStaticTextBlock).txtLabel.Text = CurveParameterHeader;

                }

                List<ObservableCollection<UIElement>> TableRows = new List<ObservableCollection<UIElement>>(InformationTable.TableRows);
                foreach (ObservableCollection<UIElement> TableRow in TableRows)
                {
                    // Every cell of every row is checked; only value text, temperature and enum
                    // label controls are renamed.
                    for (int columnIndex = 0; columnIndex < TableRow.Count; columnIndex++)
                    {
                        //label datacontrol
                        if (TableRow[columnIndex] is VAValueTextControl || TableRow[columnIndex] is VATemperatureControl || TableRow[columnIndex] is VAEnumLable)
                        {
                            // Keeps the name up to two characters before its last underscore,
                            // which cuts off the part digit. In VA_PSTCurve1Part2_X the last
                            // underscore is at index 17, so the first 16 characters,
                            // VA_PSTCurve1Part, are swapped for the new prefix, curve id and Part,
                            // giving e.g. VA_PSTCurve4Part2_X. A name with no underscore, or whose
                            // last underscore is at index 0, gives a negative length; the
                            // exception is caught and logged.
                            string originalDataPointName = (TableRow[columnIndex] as DataControl).Definition.Name.Substring(0, (TableRow[columnIndex] as DataControl).Definition.Name.LastIndexOf("_") - 1);
                            // Replace changes every occurrence of the old leading text within the
                            // name, not only the first.
                            string updatedDataPointName = dataPointPrefixName + CurveIdToLoad.ToString() + "Part";
                            (TableRow[columnIndex] as DataControl).Definition.Name = (TableRow[columnIndex] as DataControl).Definition.Name.Replace(originalDataPointName, updatedDataPointName);
                            // The data item is re-registered after its definition has been
                            // renamed.
                            _WidgetController.RegisterDeviceValueChangedEvent((TableRow[columnIndex] as DataControl).DataItem);
                        }
                    }
                }

                InformationTable.ItemsSource = null;
                InformationTable.ItemsSource = TableRows;
                InformationTable.UpdateLayout();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Manages the bindable collection.
        /// </summary>
        private void ManageBindableCollection(VAStaticGraphControl graphControl, bool IsArchivedProfile)
        {
            List<IDataItem> PSTBindableCollection;

            try
            {

                // Filters a ToList snapshot of the controller's bindable items; this enumeration
                // ends before any item is removed from BindableItemCollection below.
                PSTBindableCollection = new List<IDataItem>();

                if (_WidgetController != null)
                {
                    _WidgetController.BindableItemCollection.ToList().ForEach(Item =>
                    {
                        // An archived profile keeps the archived open and close items plus the
                        // VA_PSTCurve items containing Reference. Any other load keeps every
                        // VA_PSTCurve, VA_PSTOpen and VA_PSTClose item.
                        if (IsArchivedProfile)
                        {
                            // collecting all open and close pressure bindable item
                            // In case of archived profile we should collect reference profile's collection
                            if (Item.Name.StartsWith("VA_PSTArchivedOpen")
                                || Item.Name.StartsWith("VA_PSTArchivedClose")
                                || (Item.Name.StartsWith("VA_PSTCurve") && Item.Name.Contains("Reference")))
                            {
                                PSTBindableCollection.Add(Item);
                            }
                        }
                        else
                        {
                            // collecting pst curve bindable item
                            if (Item.Name.StartsWith("VA_PSTCurve"))
                            {
                                PSTBindableCollection.Add(Item);
                            }
                            else if (Item.Name.StartsWith("VA_PSTOpen")
                                || Item.Name.StartsWith("VA_PSTClose"))
                            {
                                PSTBindableCollection.Add(Item);
                            }
                        }

                    });
                }

                if (PSTBindableCollection != null && PSTBindableCollection.Count > 0)
                {
                    List<DataPoint> Part1Part2DataPoint = new List<DataPoint>();

                    // Only ChartItems.Count > 0 is checked, and the merged branch also reads
                    // ChartItems[1]. A graph with a single chart item on a connection that is
                    // neither HART nor Bluetooth therefore throws, and the catch logs it.
                    if (graphControl != null && graphControl.ChartItems.Count > 0)
                    {
                        if (Device.Identity.ProtocolType.Equals(ProtocolType.Hart.ToString())
                            || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                        {
                            //in case of Hart and Bluetooth -  there is only one Part and its curve is rendered as chart item 1 of XAML, i.e. [0] in graphControl.ChartItems
                            Part1Part2DataPoint = graphControl.ChartItems[0].DataPoints.ToList();
                        }
                        else
                        {
                            //in case of EFS and USB uploaded Profile, we need to collect Both the chart item has to be merged in one single list so we can raise the subscription for those item.
                            Part1Part2DataPoint = graphControl.ChartItems[0].DataPoints.Union(graphControl.ChartItems[1].DataPoints).ToList();
                        }

                    }

                    // If no data points were gathered, nothing is removed, so an empty graph
                    // leaves every bindable item in place.
                    if (Part1Part2DataPoint != null && Part1Part2DataPoint.Count > 0)
                    {
                        // Only items whose names contain Percent are pruned. Such an item is
                        // removed from the controller's collection when no data point has exactly
                        // the same name, while open and close items without Percent always stay.
                        // The loop walks the local list, so removals from BindableItemCollection
                        // do not shift its indices.
                        for (int index = 0; index < PSTBindableCollection.Count; index++)
                        {
                            //checking whether any bindable item doesn't have have matching data point collection.
                            if (PSTBindableCollection[index].Name.Contains("Percent")
                                && Part1Part2DataPoint.ToList().Where(x => x.Name.Equals(PSTBindableCollection[index].Name)).FirstOrDefault() == null)
                            {
                                //if there is no matching data point found then remove it from list.
                                _WidgetController.BindableItemCollection.Remove(PSTBindableCollection[index]);
                            }
                        }
                    }
                    Log.Info("Inside DeviceWorkArea - ManageBindableCollection() - Completed - 1");
                } 
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageBindableCollection() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Manages the profile subscriptions.
        /// </summary>
        private void ManageProfileSubscriptions(VAStaticGraphControl graphControl, bool IsArchivedProfile)
        {
            try
            {
                IDeviceDataSubscription DataSubscription = null;

                if (_WidgetController != null && _WidgetController.WidgetSubscriptions.Count > 0)
                {
                    if (IsArchivedProfile)
                    {
                        // Picks the subscription by using the enum's numeric value as an index
                        // into WidgetSubscriptions; archived and fresh profiles use different
                        // entries.
                        DataSubscription = _WidgetController.WidgetSubscriptions[(int)VADataSubscriptionList.VAPSTARCHIVEDPRESSURES];
                    }
                    else
                    {
                        DataSubscription = _WidgetController.WidgetSubscriptions[(int)VADataSubscriptionList.VAPSTPRESSURES];
                    }
                    // The subscription's string form is split on semicolons into item names.
                    // List.Remove drops only the first empty entry, so "A;B;" gives A and B, while
                    // "A;;B;" still leaves one empty name.
                    List<string> lstSubscriptionItems = DataSubscription.ToString().Split(';').ToList();
                    lstSubscriptionItems.Remove("");

                    if (lstSubscriptionItems != null && lstSubscriptionItems.Count > 0)
                    {
                        List<DataPoint> Part1Part2DataPoint = new List<DataPoint>();
                        if (graphControl != null && graphControl.ChartItems.Count > 0)
                        {
                            // HART and Bluetooth profiles carry a single part, drawn by the first
                            // chart item only; the other connections merge the first two chart items.
                            if (Device.Identity.ProtocolType.Equals(ProtocolType.Hart.ToString())
                                || Device.Identity.ConnectionType == "dpi.xters232.serial.bluetooth")
                            {
                                Part1Part2DataPoint = graphControl.ChartItems[0].DataPoints.ToList();
                            }
                            else
                            {
                                Part1Part2DataPoint = graphControl.ChartItems[0].DataPoints.Union(graphControl.ChartItems[1].DataPoints).ToList();
                            }
                        }
                        if (Part1Part2DataPoint != null && Part1Part2DataPoint.Count > 0)
                        {
                            // Iterates the local name list, so removing items from
                            // DataSubscription does not disturb the loop. Only names containing
                            // Percent that no data point name equals exactly are removed, as in
                            // ManageBindableCollection.
                            for (int subItem = 0; subItem < lstSubscriptionItems.Count; subItem++)
                            {
                                //updating only dpi subscription for Percent values
                                if (lstSubscriptionItems[subItem].Contains("Percent"))
                                {
                                    //checking whether any item has matching data point found against above string.
                                    if (Part1Part2DataPoint.ToList().
                                        Where(r => r.Name.Equals(lstSubscriptionItems[subItem])).
                                        FirstOrDefault() == null)
                                    {
                                        //if there is no matching data point found then remove it from subscription.
                                        DataSubscription.RemoveItem(lstSubscriptionItems[subItem]);
                                    }
                                }
                            }
                        }
                    }
                    Log.Info("Inside DeviceWorkArea - ManageProfileSubscriptions() - Completed - 1");
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "ManageProfileSubscriptions() :: Exception raised while loading PST Profile", ex);
            }
        }

        /// <summary>
        /// Handles the Click event of the LoadPSTMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void LoadPSTMenu_Click(object sender, RoutedEventArgs e)
        {

            Log.Info("Inside DeviceWorkArea - LoadPSTMenu_Click() - start - 1");
            try
            {
                //It is Device Only mode as no regulator is connected.
                Application.Current.Properties[false] = false;

                // When the combo shows <new>, the combo, widgets and previous selection are left
                // as they are. Otherwise the first data set is selected and the partial widget set
                // is relaunched before the upload is set up.
                if (!(SelectedDataSetItem.DisplayValue.Equals("<new>")))
                {
                    //inintializing ActuatorType, ValvePosition, ActuatorSize based on combobox
                    SetFirstItemToDatasetControl();
                    // The first combo entry becomes the selected data set; the as-cast gives null
                    // if that entry is not a DataSetValue.
                    SelectedDataSetItem = cmbDataSets.Items[0] as DataSetValue;

                    //This will setup the widgets on UI likewise
                    Device.LaunchPartialWidget(Device.WidgetSetName);

                    // Records the combo's current selection as the device's previous data set
                    // item.
                    Device.PreviousSelectedDataSetItem = (DataSetValue)cmbDataSets.SelectedItem;
                }

                // The upload is requested only when SetGraphAsPerPositions returns true; this
                // handler passes false, while the archived handler passes true.
                if (SetGraphAsPerPositions(false))
                {
                    Log.Info("Inside DeviceWorkArea - LoadPSTMenu_Click() - 2");
                    //Note and description has to be cleared before triggering PST Upload so 'Note' and 'Description' widget 
                    //will get initialized as their associated BooleanCondition will get reevaluated like '$VA_PSTNumberOfCurvesCapturedInDevice > 1' 
                    //in PST Manualest config xml. Because these conditions are evaluated at initialize, if user retrieve data again for the same device 
                    //then it will drive as a specific capturecount - original knowledge, but we would need to reevaluate these conditions.
                    ClearNotesAndDescription();
                    // The request is a ControlDefinition with Name UploadProfileOperation and
                    // Value LoadPSTProfile; the FST handler sends the same Name with
                    // LoadFSTProfile.
                    _WidgetController.ExecuteOperation(new ControlDefinition() { Name = "UploadProfileOperation", Value = "LoadPSTProfile" });
                    Log.Info("Inside DeviceWorkArea - LoadPSTMenu_Click() - 3");
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while loading PST Profile", ex);
            }

        }

        /// <summary>
        /// Handles the Click event of the LoadFSTMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void LoadFSTMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The FST upload is gated on InitializeFSTParameters(false) instead of
                // SetGraphAsPerPositions. Unlike the PST handler, it resets the data set combo
                // only after the upload request and does not relaunch the widgets.
                if (InitializeFSTParameters(false))
                {
                    //Note and description has to be cleared before triggering PST Upload so 'Note' and 'Description' widget 
                    //will get initialized as their associated BooleanCondition will get reevaluated like '$VA_PSTNumberOfCurvesCapturedInDevice > 1' 
                    //in PST Manualest config xml. Because these conditions are evaluated at initialize, if user retrieve data again for the same device 
                    //then it will drive as a specific capturecount - original knowledge, but we would need to reevaluate these conditions.
                    ClearNotesAndDescription();
                    _WidgetController.ExecuteOperation(new ControlDefinition() { Name = "UploadProfileOperation", Value = "LoadFSTProfile" });
                    SetFirstItemToDatasetControl();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while loading FST Profile", ex);
            }

        }

        /// <summary>
        /// Handles the Click event of the LoadArchievedPSTMenu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void LoadArchievedPSTMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The device must be connected before anything else is checked; if it is not, an
                // error box is shown using the application's resource provider and nothing else
                // changes.
                if (Device.DataSource.GetCommunicationStatus() != CommStatus.Connected)
                {
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                }
                else if (ValidateArchivePSTConfig())
                {
                    //It is Device Only mode as no regulator is connected.
                    Application.Current.Properties[false] = false;

                    //Inorder to distinguish archived and freshly captured profile uploading, adding another variable.
                    Application.Current.Properties["IsPSTUplaodArchiveOperation"] = true;

                    //inintializing ActuatorType, ValvePosition, ActuatorSize based on combobox
                    SetFirstItemToDatasetControl();
                    // Same data set reset and widget relaunch as in LoadPSTMenu_Click, but here it
                    // happens on every archived load, not only when the selection is not <new>.
                    SelectedDataSetItem = cmbDataSets.Items[0] as DataSetValue;

                    //This will setup the widgets on UI likewise
                    Device.LaunchPartialWidget(Device.WidgetSetName);

                    Device.PreviousSelectedDataSetItem = (DataSetValue)cmbDataSets.SelectedItem;

                    // Passing true selects the archived setup. If the call returns false, no
                    // upload is requested, but the archive flag set above is still reset below.
                    if (SetGraphAsPerPositions(true))
                    {
                        //Note and description has to be cleared before triggering PST Upload so 'Note' and 'Description' widget 
                        //will get initialized as their associated BooleanCondition will get reevaluated like '$VA_PSTNumberOfCurvesCapturedInDevice > 1' 
                        //in PST Manualest config xml. Because these conditions are evaluated at initialize, if user retrieve data again for the same device 
                        //then it will drive as a specific capturecount - original knowledge, but we would need to reevaluate these conditions.
                        ClearNotesAndDescription();
                        // The archived upload uses the operation name UploadArchivedOperation
                        // rather than UploadProfileOperation.
                        _WidgetController.ExecuteOperation(new ControlDefinition() { Name = "UploadArchivedOperation", Value = "LoadArchievedPSTProfile" });
                    }

                    // The archive flag is set back to false after the upload request returns, or
                    // right away when no upload was requested, so it is true only while the steps
                    // above run.
                    Application.Current.Properties["IsPSTUplaodArchiveOperation"] = false;
                }
                else
                {
                    // Shown when ValidateArchivePSTConfig returns false; unlike the disconnect
                    // message, it uses the device's resource provider.
                    VAMessageBox.Show(Device.ResourceProvider, "res_NoArchivePSTPresentMessage", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised while loading Archieved PST Profile", ex);
            }

        }
    }
}
