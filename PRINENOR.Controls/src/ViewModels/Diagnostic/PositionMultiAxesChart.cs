/*
 * Builds and drives a live diagnostic chart in which the first configured parameter (position)
 * supplies the shared X value and every other parameter is drawn on its own Y axis, with a panel
 * of check boxes kept in step with those series. The constructor filters the definitions by device
 * features, starts a background read of status values, then builds fields, check boxes and chart
 * objects, and prepares a dispatcher timer that stays off until StartPolling. Each tick reads
 * every item from the device on the dispatcher thread, updates status text on the view model and
 * appends points; StopPolling ends the run, refreshes status in the background and computes
 * per-series summaries. Overlay runs are plotted on the same coordinate systems and kept in two
 * parallel lists that highlighting and export walk in groups of one entry per Y parameter. Two
 * nested mouse listeners show a tooltip for a clicked point and open a settings dialog for a
 * clicked Y axis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using PRINENOR.Controls.Views.Diagnostic;
using com.quinncurtis.chart2dwpf;
using VA.Common;
using ItemCollection = DPI.Data.ItemCollection;

namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    /// <summary>
    /// Position / Multi Axes chart related properties, handlers and methods
    /// </summary>
    public class PositionMultiAxesChart : IBasicChartOperations
    {
        #region Fields
        private ChartView _chartVu;
        private WrapPanel _wrapPannel;
        /// <summary>
        /// Default Y axis settings for the axis dialog path; InvokeSetAxisProperty overwrites these
        /// three together with the min and max fields, and CustomFindObj reads them back only while
        /// _setYAxisProperty is true.
        /// </summary>
        private double _yAxisTickSpace = 2;
        private int _yAxisMinorTickPerMajor = 10;
        private double _yAxisLineThickness = 1;

        private DeviceUI _device;
        private LinearAxis _xAxis;
        private NumericAxisLabels _xAxisLabel;
        private ChartGrid _xGrid;
        private ChartGrid _xGrid2;
        private ChartGrid _yGrid;
        private ChartGrid _yGrid2;
        /// <summary>
        /// One coordinate system per Y series, stored at the index InitializeChart's counter had
        /// when that series was built, and handed to ChartZoom so all series zoom together. It
        /// holds one slot fewer than there are definitions because the first definition is the X
        /// parameter.
        /// </summary>
        private CartesianCoordinates[] _transformArray;
        /// <summary>
        /// The Y axes, their labels and their titles are all keyed by chart item name, so the check
        /// box handlers and UpdateScale can find the three parts of one series with a single name.
        /// </summary>
        private Dictionary<string, LinearAxis> _yAxises;
        private Dictionary<string, NumericAxisLabels> _yAxiseLabels;
        private Dictionary<string, CartesianCoordinates> _cartesianCordinateDictionary;
        /// <summary>
        /// Live plots keyed by chart item name, one per Y series; a new run replaces each entry and
        /// removes the old plot from the chart.
        /// </summary>
        private Dictionary<string, SimpleLineMarkerPlot> _simpleLineMarkerPlotDictionary;
        private Dictionary<string, SimpleDataset> _simpleDatasetDictionary;
        /// <summary>
        /// Overlay datasets and overlay plots are appended in pairs, so index i in both lists
        /// refers to the same overlay series. Names repeat once per overlay run, which is why lists
        /// of pairs are used instead of dictionaries.
        /// </summary>
        private List<KeyValuePair<string, SimpleDataset>> _overlaySimpleDatasetList;
        private List<KeyValuePair<string, SimpleLineMarkerPlot>> _overlaySimpleLineMarkerPlotList;
        
        private Dictionary<string, AxisTitle> _yAxisTitleDictionary;
        private ItemCollection _itemsToRead;
        private ItemValueResultCollection _itemValueResultCollection;
        private DiagnosticInfoCollection _diagnosticInfoCollection;
        private GraphControlDefinition _garphControlDefinition;
        private ChartItemDefinition _xAxisChartItemDefinition;
        /// <summary>
        /// True while OnPlotPointClick has switched point markers on; StartPolling resets it to
        /// false.
        /// </summary>
        private bool _isPlotPointOn;
        /// <summary>
        /// Next grid mode passed to UpdateGridType by OnGridClick; it cycles through 0, 1 and 2.
        /// </summary>
        private int _addGridLines;
        private readonly DispatcherTimer _dispatcherTimer;
        private ChartFont _chartFont;
        /// <summary>
        /// Set only when the single-axis dialog is accepted with minimum below maximum;
        /// CustomFindObj applies the stored values only while it is true.
        /// </summary>
        private bool _setYAxisProperty;
        private double _yAxisMinValue;
        private double _yAxisMaxValue;
        private readonly DiagnosticWidgetViewModel _viewModel;
        /// <summary>
        /// Names of the device items that hold device status, actuator mode and last PST progress.
        /// AddExtraParametersToRead fills them per device; a name left empty is never added to a
        /// read list.
        /// </summary>
        private string _deviceStatus = string.Empty;
        /// <summary>
        /// Latest position as a percentage from GetPositionPercent. It is the X value of every
        /// point plotted for the other series and the value tested by the open and close end
        /// conditions.
        /// </summary>
        private double _positionPercent;
        private string _actuatorMode = string.Empty;
        private BackgroundWorker _bgThread;
        /// <summary>
        /// Counts ticks on which the end condition of the current operation held since StartPolling
        /// set it to 1; it is not reset when the condition stops holding.
        /// </summary>
        private int _conditionCounter = 1;
        private string _pstStatusParameterName = string.Empty;
        /// <summary>
        /// -1 until the PST status item has been read in a run, then 1 while it reads true and 0
        /// otherwise; 0 ends a PST run in AddNewPoints.
        /// </summary>
        private int _pstStatusParameterValue = -1;
        private string _pstProgressStatusParameterName = string.Empty;
        private string _pstProgressStatusValue = string.Empty;
        /// <summary>
        /// Enumeration used to turn a numeric PST progress code into a label resource key; loaded
        /// only for RTS devices.
        /// </summary>
        private EnumerationDefinition rts_PVST_ProgressStatusEnumeration;
        /// <summary>
        /// X range captured after building the chart and after each plotted point; OnZoomBackClick
        /// restores it.
        /// </summary>
        private double _scaleStartX;
        private double _scaleStopX;
        /// <summary>
        /// Lets the background read request the two write-access items only on its first successful
        /// pass for RTS serial or Bluetooth connections.
        /// </summary>
        private bool _isScreenLoadedForFirstTime = true;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionMultiAxesChart" /> class
        /// </summary>
        /// <param name="chartvu">Instance of chart view object</param>
        /// <param name="wrapPannel">Instance of wrap panel object</param>
        /// <param name="graphControlDefinition">Instance of garph control definition object</param>
        /// <param name="device">A device on which diagnostic is being performed</param>
        /// <param name="viewModel">Instance of diagnostic widget view model object</param>
        public PositionMultiAxesChart(ChartView chartvu, WrapPanel wrapPannel, GraphControlDefinition graphControlDefinition, DeviceUI device, DiagnosticWidgetViewModel viewModel)
        {
            // When this guard returns, every field stays at its default, the readonly timer
            // included; StartPolling and StopPolling test the timer for null before using it.
            if (device == null ||
            graphControlDefinition == null ||
            graphControlDefinition.Children == null ||
            graphControlDefinition.Children.Count <= 0)
                return;

            // ToList takes a snapshot because RemoveElement changes Children while the loop runs.
            // Definitions with an empty IncludeIf are always kept; others stay only when the
            // device matches that feature set.
            foreach (ChartItemDefinition chartDefinition in graphControlDefinition.Children.ToList())
            {
                if (!string.IsNullOrWhiteSpace(chartDefinition.IncludeIf) && !device.IsFeatureSetMatch(chartDefinition.IncludeIf))
                {
                    graphControlDefinition.RemoveElement(chartDefinition);
                }
            }
            // After filtering, the first remaining definition is treated as the X (position)
            // parameter, so at least one definition must remain.
            _xAxisChartItemDefinition = graphControlDefinition.Children[0] as ChartItemDefinition;
            _garphControlDefinition = graphControlDefinition;
            _dispatcherTimer = new DispatcherTimer();
            _chartVu = chartvu;
            _wrapPannel = wrapPannel;
            _viewModel = viewModel;
            _device = device;

            // With a database node selected no live status read is started; StopPolling uses the
            // same test before its own read.
            if (_device != null && !_device.IsDataBaseNodeSelected)
            {
                ReadExtaParameterBgThread();
            }
            // InitializeProperties must run first because it creates the dictionaries and read
            // list that the check boxes and chart code use; the timer is wired last and left
            // disabled.
            InitializeProperties();
            AddCheckBoxes();
            InitializeChart();
            InitializeTimer();
        }

        /// <summary>
        /// Method that invokes the background thread functionality to read extra parameter 
        /// </summary>
        private void ReadExtaParameterBgThread()
        {
            // A new worker is created on every call; its completion handler unhooks it and
            // disposes it.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += new DoWorkEventHandler(OnDoWork_ReadExtraParameters);
            _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadExtraParameters);
            _bgThread.RunWorkerAsync();
        }

        /// <summary>
        /// On Do Background work event handler
        /// </summary>
        /// <param name="sender">Sender that has raised event</param>
        /// <param name="e">The instance of DoWorkEventArgs containing the event data</param>
        private void OnDoWork_ReadExtraParameters(object sender, DoWorkEventArgs e)
        {
            // A local collection keeps this background read apart from _itemsToRead, which the
            // timer uses.
            ItemCollection itemsToRead = new ItemCollection();
            AddExtraParametersToRead(itemsToRead);
            // Position is always requested so the position text is filled before any polling
            // starts.
            itemsToRead.Add(new Item("VA_PositionPercentage"));
            if (_device.Identity.DeviceName.Equals("RTS"))
            {
                // The write-access items are requested only for RTS devices on the two serial
                // connection types, and the flag is cleared only on that path, so they are read at
                // most once per instance.
                if (_isScreenLoadedForFirstTime)
                {
                    if (_device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") ||
                        _device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp"))
                    {
                        itemsToRead.Add(new Item("VA_ActuatorOperationWriteAccess"));
                        itemsToRead.Add(new Item("VA_PVSTStartWriteAccess"));
                        _isScreenLoadedForFirstTime = false;
                    }
                }
            }

            ItemValueResultCollection itemValueResultCollection;
            DiagnosticInfoCollection diagnosticInfoCollection;

            // When the read status is bad or no results come back, nothing on the view model
            // changes.
            if (StatusCode.IsGood(
                        _device.Read(
                                new OperationContext(),
                                itemsToRead,
                                out itemValueResultCollection,
                                out diagnosticInfoCollection)) &&
                        (itemValueResultCollection != null))
            {
                foreach (ItemValueResult result in itemValueResultCollection)
                {
                    if (result.Name.Equals(_deviceStatus))
                    {
                        // A null status shows as Unknown here, while the polling path shows a null
                        // status as an empty string.
                        _viewModel.DeviceStatus = result.Value == null ? "Unknown" : System.Convert.ToString(result.Value);
                    }
                    else if (result.Name.Equals(_actuatorMode))
                    {
                        _viewModel.ActuatorMode = GetActuatorMode(result.Value);
                    }
                    else if (result.Name.Equals("VA_PositionPercentage"))
                    {
                        double position;
                        // The raw value is shown here, without the scaling that GetPositionPercent
                        // applies during polling; for example 42.5 becomes "42.50%".
                        if (result.Value != null && double.TryParse(System.Convert.ToString(result.Value), out position))
                        {
                            _viewModel.PositionPercent = string.Format("{0:0.00}%", position);
                        }
                    }
                    else if (result.Name.Equals("VA_ActuatorOperationWriteAccess"))
                    {
                        int value;
                        if (result.Value != null && int.TryParse(System.Convert.ToString(result.Value), out value))
                        {
                            // A required level of 0, or one above the user's level, disables the
                            // buttons; for example a required level 3 with user level 2 disables
                            // them. Nothing here enables them again.
                            if (_device.Identity.UserLevel < value || value == 0)
                            {
                                _viewModel.IsOpenBtnEnable = false;
                                _viewModel.IsCloseBtnEnable = false;
                                _viewModel.IsStopBtnEnable = false;
                            }
                            continue;
                        }
                    }
                    else if (result.Name.Equals("VA_PVSTStartWriteAccess"))
                    {
                        int value;
                        if (result.Value != null && int.TryParse(System.Convert.ToString(result.Value), out value))
                        {
                            // Same rule as the operation buttons above, applied to the PST button
                            // alone.
                            if (_device.Identity.UserLevel < value || value == 0)
                            {
                                _viewModel.IsPSTBtnEnable = false;
                            }
                            continue;
                        }
                    }
                    else if (!string.IsNullOrEmpty(_pstProgressStatusParameterName) && result.Name.Equals(_pstProgressStatusParameterName))
                    {
                        int progressStatusValue;
                        // The progress code is parsed as an integer and compared as text with each
                        // enumeration item's Value; when no item matches, the progress text keeps
                        // its previous value.
                        if (int.TryParse(System.Convert.ToString(result.Value), out progressStatusValue))
                        {
                            if (rts_PVST_ProgressStatusEnumeration == null ||
                                    rts_PVST_ProgressStatusEnumeration.Children == null ||
                                    rts_PVST_ProgressStatusEnumeration.Children.Count <= 0)
                            {
                                // A missing or empty enumeration makes the progress text the
                                // localized unknown string.
                                _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString("res_Unknown");
                            }
                            else
                            {
                                IConfigurationElement configurationElement =
                                    rts_PVST_ProgressStatusEnumeration.Children.Where((enumItem) => (enumItem as EnumItemDefinition).Value.Equals(progressStatusValue.ToString()))
                                    .FirstOrDefault();
                                if (configurationElement is EnumItemDefinition)
                                {
                                    _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString((configurationElement as EnumItemDefinition).Label.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On Work completed for reading extra parmeters event handler
        /// </summary>
        /// <param name="sender">Sender that has raised event</param>
        /// <param name="e">A RunWorkerCompletedEventArgs that contains the event data</param>
        private void OnWorkCompleted_ReadExtraParameters(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unhooking both handlers before disposing lets the worker be released; the next read
            // creates a fresh worker.
            if (_bgThread != null)
            {
                _bgThread.DoWork -= new DoWorkEventHandler(OnDoWork_ReadExtraParameters);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadExtraParameters);
                _bgThread.Dispose();
            }     
        }

        /// <summary>
        /// Returns current instnace of graph control definition object
        /// </summary>
        /// <returns>An instance of graph control definition object</returns>
        public GraphControlDefinition GetGarphControlDefinition()
        {
            return _garphControlDefinition;
        }

        /// <summary>
        /// Returns current instance of chart item definition object
        /// </summary>
        /// <returns>An instance of chart item definition object</returns>
        public ChartItemDefinition GetXAxisChartItemDefinition()
        {
            return _xAxisChartItemDefinition;
        }

        #region Private Methods
        /// <summary>
        /// Method that Initializes class properties
        /// </summary>
        private void InitializeProperties()
        {
            _cartesianCordinateDictionary = new Dictionary<string, CartesianCoordinates>();
            _simpleLineMarkerPlotDictionary = new Dictionary<string, SimpleLineMarkerPlot>();
            _simpleDatasetDictionary = new Dictionary<string, SimpleDataset>();
            // Sized to one slot per Y series, since the first definition is the X parameter.
            _transformArray = new CartesianCoordinates[_garphControlDefinition.Children.Count - 1];
            _overlaySimpleDatasetList = new List<KeyValuePair<string, SimpleDataset>>();
            _overlaySimpleLineMarkerPlotList = new List<KeyValuePair<string, SimpleLineMarkerPlot>>();
            _itemsToRead = new ItemCollection();
            // Every definition, the X parameter included, is read each tick; the X result is what
            // sets _positionPercent in AddNewPoints.
            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                Item item = new Item(((ChartItemDefinition)chartDefinition).Name);
                _itemsToRead.Add(item);
            }
            // Status items are appended after the chart items; the PST status item is added later
            // by AddPSTStatusParameter.
            AddExtraParametersToRead(_itemsToRead);
            // One font shared by the X labels, the Y labels and the Y axis titles.
            _chartFont = new ChartFont("Calibri", 8, FontStyles.Normal, FontWeights.Bold);

        }

        /// <summary>
        /// Method that Adds more parameters to read if required
        /// </summary>
        /// <param name="itemToRead">The instance of ItemCollection object</param>
        private void AddExtraParametersToRead(ItemCollection itemToRead)
        {
            // Devices in this model group choose item names by protocol: RS232 or the Bluetooth
            // RS232 connection, HART, Fieldbus, or any other protocol.
            if (_device.Identity.DeviceModel.Equals("XTE3000") ||
            _device.Identity.DeviceModel.Equals("ICON3000") ||
            _device.Identity.DeviceModel.Equals("ICON2000") ||
            _device.Identity.DeviceModel.Equals("EFS") ||
            _device.Identity.DeviceModel.Equals("F01"))
            {
                if (_device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                    _device.Identity.ProtocolType.Equals("RS232"))
                {
                    _deviceStatus = "VA_DeviceStatus";
                    _actuatorMode = "VA_XTERS232ActuatorModeState";
                }
                else if (_device.Identity.ProtocolType.Equals("HART"))
                {
                    _actuatorMode = "VA_XTEHartActuatorModeState";
                    _deviceStatus = "VA_Alarms";
                }
                else if (_device.Identity.ProtocolType.Equals("Fieldbus"))
                {
                    // Fieldbus sets only the actuator mode name, so device status keeps whatever
                    // name it already had, which is empty on the first call.
                    _actuatorMode = "VA_FFActuatorModeState";
                }
                else
                {
                    _actuatorMode = "VA_ActuatorModeState";
                    _deviceStatus = "VA_DeviceStatus";
                }

            }
            else if (_device.Identity.DeviceName.Equals("RTS"))
            {

                // Both RTS connection cases assign the same three names.
                if (_device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") ||
                    _device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
                {
                    _deviceStatus = "VA_DeviceStatus";
                    _actuatorMode = "VA_ActuatorModeState";
                    _pstProgressStatusParameterName = "VA_LastPVSTStatus"; 
                }
                else
                {
                    _deviceStatus = "VA_DeviceStatus";
                    _actuatorMode = "VA_ActuatorModeState";
                    _pstProgressStatusParameterName = "VA_LastPVSTStatus"; 
                }

                // The enumeration is loaded on every call for RTS devices and replaces any earlier
                // one.
                rts_PVST_ProgressStatusEnumeration = (EnumerationDefinition)_device.FDADeviceConfiguration.GetEnumeration("VA_LastPVSTStatus_Enumeration");
            }

            // Each name that is set is added to the collection passed in; this method is called
            // with the background worker's collection and with _itemsToRead.
            if (!string.IsNullOrEmpty(_deviceStatus))
            {
                itemToRead.Add(new Item(_deviceStatus));
            }
            if (!string.IsNullOrEmpty(_actuatorMode))
            {
                itemToRead.Add(new Item(_actuatorMode));
            }
            if (!string.IsNullOrEmpty(_pstProgressStatusParameterName))
            {
                itemToRead.Add(new Item(_pstProgressStatusParameterName));
            }
        }

        /// <summary>
        /// Method that Adds PSt Status paramter to read if required
        /// </summary>
        public void AddPSTStatusParameter()
        {
            if (_itemsToRead != null)
            {
                // The PST status item name depends on the device model and, for the XTE3000 and
                // ICON3000 group, on the protocol. Devices matching neither case keep the previous
                // name, which is empty at first, so nothing is added.
                if (_device.Identity.DeviceModel.Equals("RTS"))
                {
                    _pstStatusParameterName = "VA_PVSTStatus";
                }
                else if (_device.Identity.DeviceModel.Equals("XTE3000") ||
                            _device.Identity.DeviceModel.Equals("ICON3000"))
                {

                    if (_device.Identity.ProtocolType.Equals("HART") ||
                        _device.Identity.ProtocolType.Equals("Modbus"))
                    {
                        _pstStatusParameterName = "VA_PSTInProgress";
                    }
                    else
                    {
                        _pstStatusParameterName = "VA_PSTCommandStatus";
                    }
                }

                // The Contains check stops repeated calls from adding the item twice.
                if (!string.IsNullOrEmpty(_pstStatusParameterName) && !_itemsToRead.Contains(_pstStatusParameterName))
                {
                    _itemsToRead.Add(new Item(_pstStatusParameterName));
                }
            }

        }

        /// <summary>
        /// Method that Removes PSt Status paramter to read
        /// </summary>
        public void RemovePSTStatusParameter()
        {
            // Only the read item is removed; _pstStatusParameterName keeps its value, so a later
            // AddPSTStatusParameter adds the same name again.
            if (_itemsToRead != null && !string.IsNullOrEmpty(_pstStatusParameterName) && _itemsToRead.Contains(_pstStatusParameterName))
            {
                _itemsToRead.Remove(_pstStatusParameterName);
            }
        }

        /// <summary>
        /// Method that Adds the check boxes to the wrap panel object
        /// </summary>
        private void AddCheckBoxes()
        {
            _wrapPannel.Orientation = Orientation.Horizontal;

            int counter = 0;

            // One check box per Y series; the Tag holds the chart item name so handlers and plot
            // code can find the matching axis and plots.
            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                if (!((ChartItemDefinition)chartDefinition).Name.Equals(_xAxisChartItemDefinition.Name))
                {
                    CheckBox cb = new CheckBox();
                    cb.Tag = ((ChartItemDefinition)chartDefinition).Name;
                    cb.Style = Application.Current.Resources["HeaderCheckBoxStyle"] as Style;

                    TextBlock tb = new TextBlock();
                    tb.Text = _device.ResourceProvider.GetString(((ChartItemDefinition)chartDefinition).Label);
                    // The label colour comes from the same LineColor string as the axis, so text
                    // and series match; BrushConverter throws on a colour string it cannot parse.
                    tb.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(((ElementDefinition)chartDefinition).LineColor);
                    cb.Content = tb;
                    // Boxes start checked because every series starts visible.
                    cb.IsChecked = true;
                    cb.Checked += CheckBox_Checked;
                    cb.Unchecked += CheckBox_UnChecked;
                    counter++;
                    _wrapPannel.Children.Add(cb);
                }
            }
        }

        /// <summary>
        /// Method that handles check box un-checked event
        /// </summary>
        /// <param name="sender">Sennder that has raised the event</param>
        /// <param name="e">A RoutedEventArgs that contains the event data</param>
        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // The box is already unchecked when this event fires, so a count of 0 means it was the
            // last checked box. Setting it back to checked raises CheckBox_Checked, which
            // re-enables its series, so at least one series always stays visible.
            if (_wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.IsChecked.GetValueOrDefault()).Count() == 0)
            {
                cb.IsChecked = true;
            }
            else
            {
                if (cb != null && _yAxises != null && _simpleLineMarkerPlotDictionary != null)
                {
                    string chartName = System.Convert.ToString(cb.Tag);
                    // A name with no axis, label or title entry is ignored. Otherwise the axis,
                    // labels, title, live plot and every overlay plot with the same name are
                    // hidden, then the chart is redrawn.
                    if (_yAxises.ContainsKey(chartName) && _yAxiseLabels.ContainsKey(chartName) && _yAxisTitleDictionary.ContainsKey(chartName))
                    {
                        _yAxises[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);
                        _yAxiseLabels[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);
                        _yAxisTitleDictionary[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);

                        if (_simpleLineMarkerPlotDictionary.ContainsKey(chartName))
                            _simpleLineMarkerPlotDictionary[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);

                        if (_overlaySimpleLineMarkerPlotList != null && _overlaySimpleLineMarkerPlotList.Count > 0)
                        {
                            foreach (KeyValuePair<string, SimpleLineMarkerPlot> overlayKeyValuePair in _overlaySimpleLineMarkerPlotList.Where(keyvaluepair => keyvaluepair.Key.Equals(chartName)))
                            {
                                overlayKeyValuePair.Value.SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);
                            }
                        }

                        _chartVu.Draw();
                    }
                }
            }
        }

        /// <summary>
        /// Method that handles check box checked event
        /// </summary>
        /// <param name="sender">Sennder that has raised the event</param>
        /// <param name="e">A RoutedEventArgs that contains the event data</param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // Mirror of CheckBox_UnChecked: shows the axis, labels, title, live plot and all
            // overlay plots with this name, then redraws.
            if (cb != null && _yAxises != null && _simpleLineMarkerPlotDictionary != null)
            {
                string chartName = System.Convert.ToString(cb.Tag);
                if (_yAxises.ContainsKey(chartName) && _yAxiseLabels.ContainsKey(chartName) && _yAxisTitleDictionary.ContainsKey(chartName))
                {
                    _yAxises[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);
                    _yAxiseLabels[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);
                    _yAxisTitleDictionary[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);


                    if (_simpleLineMarkerPlotDictionary.ContainsKey(chartName))
                        _simpleLineMarkerPlotDictionary[chartName].SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);

                    if (_overlaySimpleLineMarkerPlotList != null && _overlaySimpleLineMarkerPlotList.Count > 0)
                    {
                        foreach (KeyValuePair<string, SimpleLineMarkerPlot> overlayKeyValuePair in _overlaySimpleLineMarkerPlotList.Where(keyvaluepair => keyvaluepair.Key.Equals(chartName)))
                        {
                            overlayKeyValuePair.Value.SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);
                        }
                    }

                    _chartVu.Draw();
                }
            }
        }

        /// <summary>
        /// Method that initializes Dataset and line marker
        /// </summary>
        /// <param name="chartItemName">Chart item name</param>
        /// <param name="backgroundColor">Color to set for background</param>
        /// <param name="pTransform">A CartesianCoordinates object</param>
        /// <param name="yValue">Y value to plot</param>
        /// <param name="xValue">X value to plot</param>
        private void InitializeDatasetAndLineMarker(string chartItemName, string backgroundColor, CartesianCoordinates pTransform, double yValue, double xValue)
        {
            // A dataset always starts with one point, so every dataset in _simpleDatasetDictionary
            // has at least one value until ClearAllDataPoints removes them.
            double[] yData = { yValue };
            double[] xData = { xValue };

            SimpleDataset sDataset = new SimpleDataset(chartItemName, xData, yData);
            // On a new run the old plot for this name is removed from the chart and its dataset
            // replaced, so only one live plot per name is drawn.
            if (_simpleDatasetDictionary.ContainsKey(chartItemName))
            {
                _chartVu.DeleteChartObject(_simpleLineMarkerPlotDictionary[chartItemName]);
                _simpleDatasetDictionary[chartItemName] = sDataset;
            }
            else
            {
                _simpleDatasetDictionary.Add(chartItemName, sDataset);
            }

            // The same attribute serves as both line and marker style, so points take the series
            // colour.
            ChartAttribute plotattributes = new ChartAttribute((Color)ColorConverter.ConvertFromString(backgroundColor), 1, System.Windows.Media.DashStyles.Solid);
            plotattributes.SetSymbolSize(2);

            SimpleLineMarkerPlot slmp = new SimpleLineMarkerPlot(pTransform, sDataset, 0, plotattributes, plotattributes, 0, SimpleLineMarkerPlot.LINE_MARKER);
            // Deep clipping keeps points outside the current scale from being drawn beyond the
            // plot area, for example when zoomed in.
            slmp.FastClipMode = GraphObj.CLIPMODE_DEEP_CLIP;

            if (_simpleLineMarkerPlotDictionary.ContainsKey(chartItemName))
            {
                _chartVu.DeleteChartObject(_simpleLineMarkerPlotDictionary[chartItemName]);
                _simpleLineMarkerPlotDictionary[chartItemName] = slmp;
            }
            else
            {
                _simpleLineMarkerPlotDictionary.Add(chartItemName, slmp);
            }

            // The recreated plot copies the visibility of its check box, so a series hidden before
            // a new run stays hidden.
            CheckBox cb = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.Tag.Equals(chartItemName)).FirstOrDefault();
            if (cb != null && cb.IsChecked == false)
            {
                slmp.SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);
            }
            else
            {
                slmp.SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);
            }

            _chartVu.AddChartObject(slmp);
        }

        /// <summary>
        /// Method that returns parameter name of correcponding parameter type
        /// </summary>
        /// <param name="parameterType">Numeric parameter type</param>
        /// <returns>Name of the parameter</returns>
        private string GetParameterName(string parameterType)
        {
            // Maps the overlay parameter type code to a device item name; some codes depend on
            // device name, model, protocol or revision. For example "3" gives VA_XTEHARTCurrent
            // for the XTE3000 or ICON3000 on either listed revision, and VA_Current otherwise. A
            // null or unlisted code gives an empty string, which PlotOverlayData skips when no
            // transform has that name.
            if (parameterType != null)
            {
                switch (parameterType)
                {
                    case "0":
                        return "VA_PositionPercentage";
                    case "1":
                        return "VA_SetPointPercentage";
                    case "2":
                        if (_device.Identity.DeviceName.Equals("EHO"))
                        {
                            return "VA_HydraulicPressureValue";
                        }
                        else
                        {
                            return "VA_TorquePercentage";
                        }
                    case "3":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.SoftwareRevision.Equals(36866) ||
                                _device.Identity.SoftwareRevision.Equals(36867))
                            {
                                return "VA_XTEHARTCurrent";
                            }
                        }

                        return "VA_Current";
                    case "4":
                        return "VA_PowerSupplyVoltage";
                    case "5":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.SoftwareRevision.Equals(36866)
                                || _device.Identity.SoftwareRevision.Equals(36867))
                            {
                                return "VA_XTEHARTMainVoltage";
                            }
                        }

                        //Else return default
                        return "VA_MainVoltage";
                    case "6":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.SoftwareRevision.Equals(36866) ||
                                _device.Identity.SoftwareRevision.Equals(36867))
                            {
                                return "VA_XTEHARTMotorSpeed";
                            }
                        }

                        //Else return default
                        return "VA_MotorSpeed";
                    case "7":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.SoftwareRevision.Equals(36866) ||
                                _device.Identity.SoftwareRevision.Equals(36867))
                            {
                                return "VA_XTEHARTMotorTemperature";
                            }
                        }

                        //Else return default
                        return "VA_MotorTemperature";
                    case "8":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.SoftwareRevision.Equals(36866)
                                || _device.Identity.SoftwareRevision.Equals(36867))
                            {
                                return "VA_XTEHARTTerminalBoardTemperature";
                            }
                        }

                        //Else return default
                        return "VA_TerminalBoardTemperature";
                    case "9":
                        if (_device.Identity.DeviceModel.Equals("XTE3000") ||
                            _device.Identity.DeviceModel.Equals("ICON3000"))
                        {
                            if (_device.Identity.ProtocolType.Equals("HART") ||
                                _device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                return "VA_XTEHartTemperature";
                            }
                        }

                        //Else return default
                        return "VA_Temperature";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Method that initializes the chart
        /// </summary>
        private void InitializeChart()
        {
            // Counts the Y series built so far; the series built while it is 0 is the primary one
            // that owns the X axis and grids.
            int counter = 0;
            _yAxises = new Dictionary<string, LinearAxis>();
            _yAxiseLabels = new Dictionary<string, NumericAxisLabels>();
            _yAxisTitleDictionary = new Dictionary<string, AxisTitle>();

            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                // Building stops at the first null definition or one without a DataItem; the X
                // axis title, mouse listeners, zoom and saved X range below are then left unset.
                if (chartDefinition == null || ((ChartItemDefinition)chartDefinition).DataItem == null)
                    return;
                if (!((ChartItemDefinition)chartDefinition).Name.Equals(_xAxisChartItemDefinition.Name))
                {
                    // A name that already has an axis, label, transform, plot or title is skipped,
                    // so only the first definition with a given name gets a series.
                    if (!_yAxises.ContainsKey(((ChartItemDefinition)chartDefinition).Name) &&
                    !_yAxiseLabels.ContainsKey(((ChartItemDefinition)chartDefinition).Name) &&
                    !_cartesianCordinateDictionary.ContainsKey(((ChartItemDefinition)chartDefinition).Name) &&
                    !_simpleLineMarkerPlotDictionary.ContainsKey(((ChartItemDefinition)chartDefinition).Name) &&
                    !_yAxisTitleDictionary.ContainsKey(((ChartItemDefinition)chartDefinition).Name))
                    {
                        ((ControlDefinition)chartDefinition).IsCollapsed = true;
                        // Each Y series gets its own transform over the same graph area, so all
                        // share the X range while each keeps its own Y scale.
                        CartesianCoordinates currentTransform = new CartesianCoordinates(0, 0);
                        currentTransform.SetGraphBorderDiagonal(0.05, 0.05, 0.7, 0.8);
                        currentTransform.SetScaleStartX(-5.0); //Displayed incorrectly, but need to ensure clipping of the part that is placed outside canvas
                        currentTransform.SetScaleStopX(105.0);

                        ChartAttribute axisAttribute = new ChartAttribute((Color)ColorConverter.ConvertFromString(((ElementDefinition)chartDefinition).LineColor), 1, System.Windows.Media.DashStyles.Solid);
                        axisAttribute.SetSymbolSize(2);

                        LinearAxis currentLinearAxis = null;

                        double minimum = 0;
                        double maximum = 0;

                        // A default minimum or maximum that does not parse leaves the transform's
                        // own Y bound unchanged.
                        if (double.TryParse(((ElementDefinition)chartDefinition).DefaultMinimum, out minimum))
                        {
                            currentTransform.SetScaleStartY(minimum);
                        }

                        if (double.TryParse(((ElementDefinition)chartDefinition).DefaultMaximum, out maximum))
                        {
                            currentTransform.SetScaleStopY(maximum);
                        }

                        currentLinearAxis = new LinearAxis(currentTransform, LinearAxis.AXIS_Y);

                        currentLinearAxis.SetChartObjAttributes(axisAttribute);
                        currentLinearAxis.SetLineWidth(((ElementDefinition)chartDefinition).DefaultLineThickness);
                        currentLinearAxis.SetAxisTickSpace(((ElementDefinition)chartDefinition).DefaultAxisTickSpace);
                        currentLinearAxis.SetAxisMinorTicksPerMajor(((ElementDefinition)chartDefinition).DefaultMinorTicksPerMajor);

                        // The primary series creates the X axis, its labels, the four grids and
                        // the background, and puts its Y axis at the X minimum with ticks pointing
                        // outwards.
                        if (counter == 0)
                        {
                            _xAxis = new LinearAxis(currentTransform, LinearAxis.AXIS_X);
                            _xAxis.SetLineWidth(0.5);
                            _chartVu.AddChartObject(_xAxis);

                            _xAxisLabel = new NumericAxisLabels(_xAxis);
                            _xAxisLabel.SetColor(Colors.Black);
                            _xAxisLabel.SetTextFont(_chartFont);
                            _xAxisLabel.SetAxisLabelsFormat(NumericAxisLabels.WITHLABELS);
                            _chartVu.AddChartObject(_xAxisLabel);

                            currentLinearAxis.SetAxisIntercept(_xAxis.GetAxisMin());
                            currentLinearAxis.SetAxisTickDir(LinearAxis.TICK_OUTWARDS);
                            _chartVu.AddChartObject(currentLinearAxis);

                            // Two horizontal and two vertical grids are built so UpdateGridType
                            // can combine a solid primary grid with a dotted secondary one.
                            _xGrid = new ChartGrid(_xAxis, currentLinearAxis, ChartGrid.HORIZONTALGRID, ChartGrid.MAJOR_GRID);
                            _xGrid.SetChartObjAttributes(axisAttribute);
                            _xGrid.SetGridType(ChartGrid.SOLID);
                            _chartVu.AddChartObject(_xGrid);

                            _xGrid2 = new ChartGrid(_xAxis, currentLinearAxis, ChartGrid.HORIZONTALGRID, ChartGrid.MAJOR_GRID);
                            _xGrid2.SetChartObjAttributes(axisAttribute);
                            _xGrid2.SetGridType(ChartGrid.SOLID);
                            _chartVu.AddChartObject(_xGrid2);

                            _yGrid = new ChartGrid(_xAxis, currentLinearAxis, ChartGrid.VERTICALGRID, ChartGrid.MAJOR_GRID);
                            _yGrid.SetChartObjAttributes(axisAttribute);
                            _yGrid.SetGridType(ChartGrid.SOLID);
                            _chartVu.AddChartObject(_yGrid);

                            _yGrid2 = new ChartGrid(_xAxis, currentLinearAxis, ChartGrid.VERTICALGRID, ChartGrid.MAJOR_GRID);
                            _yGrid2.SetChartObjAttributes(axisAttribute);
                            _yGrid2.SetGridType(ChartGrid.SOLID);
                            _chartVu.AddChartObject(_yGrid2);

                            Background backgroundGrid = new Background(currentTransform, Background.COORDINATESYSTEM, Colors.Transparent);
                            backgroundGrid.ChartObjAttributes.LineFlag = false;
                            _chartVu.AddChartObject(backgroundGrid);
                        }
                        else
                        {
                            // Extra Y axes are stacked to the right of the plot area. With an X
                            // axis from -5 to 105 and four definitions, the spacing is 110 / 6.4 =
                            // 17.1875, so the second Y series sits at 105, the third at 122.1875
                            // and the fourth at 139.375.
                            double space = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / (_garphControlDefinition.Children.Count * 1.6);
                            currentLinearAxis.SetAxisIntercept(_xAxis.GetAxisMax() + ((counter - 1) * space));
                            currentLinearAxis.SetAxisTickDir(LinearAxis.TICK_INWARDS);
                            _chartVu.AddChartObject(currentLinearAxis);
                        }
                        NumericAxisLabels nal = new NumericAxisLabels(currentLinearAxis);
                        nal.SetChartObjAttributes(axisAttribute);
                        nal.SetTextFont(_chartFont);
                        nal.CalcAutoAxisLabels();
                        _chartVu.AddChartObject(nal);

                        AxisTitle yAxisTitle = new AxisTitle(currentLinearAxis, _chartFont, _device.ResourceProvider.GetString(((ChartItemDefinition)chartDefinition).Label));
                        yAxisTitle.SetChartObjAttributes(axisAttribute);
                        if (counter > 0)
                        {
                            // Titles of the stacked axes are nudged sideways so they do not
                            // overlap their own axis.
                            yAxisTitle.SetTextNudge(4.0, 0);
                        }
                        yAxisTitle.SetTextFont(_chartFont);
                        _chartVu.AddChartObject(yAxisTitle);

                        // The slot index equals counter, which keeps _transformArray in the same
                        // order as the series were built.
                        _transformArray[counter] = currentTransform;

                        _yAxises.Add(((ChartItemDefinition)chartDefinition).Name, currentLinearAxis);
                        _yAxiseLabels.Add(((ChartItemDefinition)chartDefinition).Name, nal);
                        _cartesianCordinateDictionary.Add(((ChartItemDefinition)chartDefinition).Name, currentTransform);
                        _yAxisTitleDictionary.Add(((ChartItemDefinition)chartDefinition).Name, yAxisTitle);

                        counter++;
                    }
                }
            }

            // The X axis title is black and uses a larger font than the per-series titles.
            AxisTitle xAxisTitle = new AxisTitle(_xAxis, _chartFont, _device.ResourceProvider.GetString(_xAxisChartItemDefinition.Label));
            xAxisTitle.SetColor(Colors.Black);
            xAxisTitle.SetTextFont(new ChartFont("Calibri", 10, FontStyles.Normal, FontWeights.Bold));
            _chartVu.AddChartObject(xAxisTitle);

            //Added for Tooltip
            CustomToolTip ctct = new CustomToolTip(this);
            // The tooltip listener shows values for a clicked point; its format argument is passed
            // as 0.
            ctct.SetDataToolTipFormat(0);
            ctct.SetEnable(true);
            _chartVu.SetCurrentMouseListener(ctct);

            //Chnging object poperty on right mouse button + Double left mouse button click
            CustomFindObj axisMouseListener = new CustomFindObj(this);
            // Lets a click on a Y axis open the axis settings dialog through CustomFindObj.
            axisMouseListener.SetEnable(true);
            _chartVu.SetCurrentMouseListener(axisMouseListener);

            //Added for Zoom
            ChartZoom zoom = new ChartZoom(_chartVu, _transformArray, true);
            zoom.ArCorrectionMode = ChartZoom.ARCORRECTION_ADJUST_YAXIS_TOMATCH_XAXIS;
            zoom.SetButtonMask(MouseButton.Left);
            zoom.SetZoomYEnable(true);
            zoom.SetZoomXEnable(true);
            zoom.SetZoomXRoundMode(ChartZoom.ZOOM_ROUND_MODE_ENABLE);
            zoom.SetZoomYRoundMode(ChartZoom.ZOOM_ROUND_MODE_ENABLE);
            zoom.SetEnable(true);
            zoom.InternalZoomStackProcesssing = true;
            zoom.ArCorrectionMode = ChartZoom.ARCORRECTION_NONE;
            zoom.SetZoomRangeLimitsRatio(new Dimension(0.01, 0.01));
            _chartVu.SetCurrentMouseListener(zoom);

            // The initial X range is saved so OnZoomBackClick can return to it.
            _scaleStartX = this._xAxis.GetAxisMin();
            _scaleStopX = this._xAxis.GetAxisMax();
        }

        /// <summary>
        /// Method that intializes dispatcher timer
        /// </summary>
        private void InitializeTimer()
        {
            // The timer stays off until StartPolling. Ticks run on the dispatcher thread, so each
            // blocking device read holds that thread and the real sampling rate is set by the read
            // time rather than the 1 ms interval.
            _dispatcherTimer.IsEnabled = false;
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1);
            _dispatcherTimer.Tick += Timer_Elapsed;
        }

        /// <summary>
        /// Method triggers when timer elapses
        /// </summary>
        /// <param name="sender">Sender that has raised the event</param>
        /// <param name="e">A EventArgs that contains the event data</param>
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                // Results are cleared first so a failed read cannot leave the previous tick's
                // values behind.
                _itemValueResultCollection = null;
                _diagnosticInfoCollection = null;
                if (StatusCode.IsGood(
                    _device.Read(
                    new OperationContext(),
                    _itemsToRead,
                    out _itemValueResultCollection,
                    out _diagnosticInfoCollection)) &&
                    (_itemValueResultCollection != null))
                {
                    AddNewPoints(_itemValueResultCollection);
                }
                else
                {
                    // A bad read status or a null result ends the run through the same path as a
                    // normal stop.
                    StopPolling();
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the timer keeps running, so the next tick tries
                // again.
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                                    Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                                    "Exception occurred polling to read parameters",
                                    ex);
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Method that starts the polling operation
        /// </summary>
        public void StartPolling()
        {
            // Marking each Y item as collapsed makes the first point of the new run recreate that
            // series' dataset and plot in PlotNewDataPoint, so each run starts with fresh data.
            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                if (!((ChartItemDefinition)chartDefinition).Name.Equals(_xAxisChartItemDefinition.Name))
                {
                    ((ControlDefinition)chartDefinition).IsCollapsed = true;
                }
            }

            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.IsEnabled = true;
                // Resetting the counter restarts the end-condition count used by AddNewPoints.
                _conditionCounter = 1;
                _isPlotPointOn = false;
            }
        }

        /// <summary>
        /// Method that Stops the polling operation
        /// </summary>
        public void StopPolling()
        {
            if (_dispatcherTimer != null)
            {
                // Disabling the timer first stops further ticks before the status refresh and
                // summary run.
                _dispatcherTimer.IsEnabled = false;

                if (_device != null && !_device.IsDataBaseNodeSelected)
                {
                    ReadExtaParameterBgThread();
                }

                _viewModel.EnableControlsAfterStopPolling();

                // With no plotted points there is nothing to save, so the save button is disabled.
                if (GetDataPointCount() == 0)
                {
                    _viewModel.DisableSaveDatasetButton();
                }

                // The PST state goes back to "not read yet" and its item leaves the read list
                // until AddPSTStatusParameter adds it again.
                _pstStatusParameterValue = -1;
                RemovePSTStatusParameter();

                if (_simpleDatasetDictionary != null)
                {
                    // The summary is recomputed from the live datasets every time polling stops.
                    GetSummaryData(_simpleDatasetDictionary);
                }
            }
        }

        #region Summary
        /// <summary>
        /// Method that gets the summary data
        /// </summary>
        /// <param name="valuePairs">Dictionary instance</param>
        /// <returns>A list of information data</returns>
        public List<InformationData> GetSummaryData(Dictionary<string, SimpleDataset> valuePairs)
        {
            // The view model's summary list is replaced on each call, one entry per live dataset.
            _viewModel.SummaryInfo = new List<InformationData>();
            foreach (KeyValuePair<string, SimpleDataset> keyValues in _simpleDatasetDictionary)
            {
                ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where((item) => item.Name.Equals(keyValues.Key)).FirstOrDefault() as ChartItemDefinition;

                int dataLength = keyValues.Value.YData.Length;

                double[] yValues = new double[dataLength];
                // Only the first Length values are copied from the data buffer, so the statistics
                // cover exactly the dataset's points. The mean is rounded to two decimals; min and
                // max are not rounded.
                Array.Copy(keyValues.Value.YData.DataBuffer, 0, yValues, 0, dataLength);
                _viewModel.SummaryInfo.Add(new InformationData()
                {
                    ParameterName = _device.ResourceProvider.GetString(chartItemDefinition.Label),
                    SampleCount = dataLength,
                    Min = yValues.Min(),
                    Max = yValues.Max(),
                    Average = Math.Round(yValues.Average(), 2)
                });
            }
            return _viewModel.SummaryInfo;
        }
        #endregion

        /// <summary>
        /// Method that Adds new points to the chart 
        /// </summary>
        /// <param name="itemValueResultCollection">Instance of item value result collection object</param>
        private void AddNewPoints(ItemValueResultCollection itemValueResultCollection)
        {
            if (itemValueResultCollection != null)
            {
                // The test uses _positionPercent and the PST value from the previous tick, because
                // both are updated in the loop below. Starting from 1, the count goes 1 to 2, 2 to
                // 3 and 3 to 4 on the first three ticks that meet the condition, and the fourth
                // such tick stops polling without plotting.
                if ((_viewModel.IsOpenOperation && _positionPercent >= 100) ||
                    (_viewModel.IsCloseOperation && _positionPercent <= 0) ||
                    (_viewModel.IsPSTOperation && _pstStatusParameterValue == 0))
                {
                    if (_conditionCounter > 3)
                    {
                        StopPolling();
                        return;
                    }
                    else
                    {
                        _conditionCounter++;
                    }
                }
                // Each result is routed by name: status and mode update text, the PST items update
                // state or progress text, and any other numeric value is either the position or a
                // plotted point.
                foreach (ItemValueResult result in itemValueResultCollection)
                {
                    if (result.Name.Equals(_deviceStatus))
                    {
                        _viewModel.DeviceStatus = System.Convert.ToString(result.Value);
                    }
                    else if (result.Name.Equals(_actuatorMode))
                    {
                        _viewModel.ActuatorMode = GetActuatorMode(result.Value);
                    }
                    else if (!string.IsNullOrEmpty(_pstStatusParameterName) && result.Name.Equals(_pstStatusParameterName))
                    {
                        // A non-null value that converts to true marks the PST as running (1);
                        // false or null marks it finished (0).
                        if (result.Value != null && System.Convert.ToBoolean(result.Value))
                        {
                            _pstStatusParameterValue = 1;
                        }
                        else
                        {
                            _pstStatusParameterValue = 0;
                        }
                    }
                    else
                    {
                        int progressStatusValue;
                        if (!string.IsNullOrEmpty(_pstProgressStatusParameterName) && result.Name.Equals(_pstProgressStatusParameterName) &&
                            int.TryParse(System.Convert.ToString(result.Value), out progressStatusValue))
                        {
                            // Same enumeration lookup as the background read: a missing
                            // enumeration gives the unknown text, and an unmatched code leaves the
                            // text unchanged.
                            if (rts_PVST_ProgressStatusEnumeration == null ||
                                rts_PVST_ProgressStatusEnumeration.Children == null ||
                                rts_PVST_ProgressStatusEnumeration.Children.Count <= 0)
                            {
                                _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString("res_Unknown");
                            }
                            else
                            {
                                IConfigurationElement configurationElement =
                                    rts_PVST_ProgressStatusEnumeration.Children.Where((enumItem) => (enumItem as EnumItemDefinition).Value.Equals(progressStatusValue.ToString())).FirstOrDefault();
                                if (configurationElement is EnumItemDefinition)
                                {
                                    _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString(
                                        (configurationElement as EnumItemDefinition).Label.ToString());
                                }
                            }
                        }
                        else
                        {
                            double yValue;
                            // Values that are null or do not parse as double are skipped and
                            // neither move the X value nor add a point.
                            if (result.Value != null && double.TryParse(System.Convert.ToString(result.Value), out yValue))
                            {
                                // The X parameter's result only updates the position; results
                                // placed before it in the collection are plotted against the
                                // previous tick's position.
                                if (result.Name.Equals(_xAxisChartItemDefinition.Name))
                                {
                                    _positionPercent = GetPositionPercent(yValue);
                                    _viewModel.PositionPercent = string.Format("{0:0.00}%", _positionPercent);
                                }
                                else
                                {
                                    //Keep the left boundary fixed if need to scroll
                                    PlotNewDataPoint(-5.0, result.Name, _positionPercent, yValue);
                                }
                            }
                        }
                    }
                }
                //Update scale
                UpdateScale();
            }
        }

        /// <summary>
        /// Method that returns Actuator mode text by checking device protocol type and device software revision
        /// </summary>
        /// <param name="value">Node Value</param>
        /// <returns>Actuator mode</returns>
        private string GetActuatorMode(object value)
        {
            // Null gives Unknown. Only HART devices translate codes; every other protocol shows
            // the raw value as text.
            if (value == null)
            {
                return "Unknown";
            }

            string hartActuatorMode = string.Empty;

            if (_device.Identity.ProtocolType.Equals("HART"))
            {
                if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                {
                    // On the XTE3000 and ICON3000 with either listed revision, 4 means Remote and
                    // 1 means Local; on other revisions and other HART devices, 1 means Remote and
                    // 4 means Stop. Any unlisted code is shown as is.
                    if (_device.Identity.SoftwareRevision.Equals(36866) ||
                    _device.Identity.SoftwareRevision.Equals(36867))
                    {
                        switch (value.ToString())
                        {
                            case "4":
                                hartActuatorMode = "Remote";
                                break;

                            case "1":
                                hartActuatorMode = "Local";
                                break;

                            case "2":
                                hartActuatorMode = "Stop";
                                break;

                            default:
                                hartActuatorMode = System.Convert.ToString(value);
                                break;
                        }
                    }
                    else
                    {
                        switch (value.ToString())
                        {
                            case "1":
                                hartActuatorMode = "Remote";
                                break;

                            case "2":
                                hartActuatorMode = "Local";
                                break;

                            case "4":
                                hartActuatorMode = "Stop";
                                break;

                            default:
                                hartActuatorMode = System.Convert.ToString(value);
                                break;
                        }
                    }
                }
                else
                {
                    switch (value.ToString())
                    {
                        case "1":
                            hartActuatorMode = "Remote";
                            break;

                        case "2":
                            hartActuatorMode = "Local";
                            break;

                        case "4":
                            hartActuatorMode = "Stop";
                            break;

                        default:
                            hartActuatorMode = System.Convert.ToString(value);
                            break;
                    }
                }
            }
            else
            {
                hartActuatorMode = System.Convert.ToString(value);
            }

            return hartActuatorMode;
        }

        /// <summary>
        /// Method that returns the position percent
        /// </summary>
        /// <param name="positionValue">Value of the position</param>
        /// <returns>Position percent</returns>
        private double GetPositionPercent(double positionValue)
        {
            // The raw value is divided by the span between the X parameter's default maximum and
            // minimum, scaled to percent and rounded to two places. For example, with defaults 0
            // and 1000, a value of 250 gives 25.00. Both defaults go through Convert.ToInt32,
            // which throws on strings that are not integers.
            return Math.Round(((positionValue / (System.Convert.ToInt32(_xAxisChartItemDefinition.DefaultMaximum) -
                   System.Convert.ToInt32(_xAxisChartItemDefinition.DefaultMinimum))) * 100), 2);
        }

        /// <summary>
        /// Method that plot new data points to the chart
        /// </summary>
        /// <param name="startScalePosition">Start range position</param>
        /// <param name="chartItemName">Name of the chart item definition</param>
        /// <param name="xValue">X value</param>
        /// <param name="yValue">Y axis value</param>
        public void PlotNewDataPoint(double startScalePosition, string chartItemName, double xValue, double yValue)
        {
            // chartItemName must be a Y series built by InitializeChart; the indexer throws
            // KeyNotFoundException for any other name.
            CartesianCoordinates pTransform = _cartesianCordinateDictionary[chartItemName];
            // Pinning the left X bound to the given start keeps the left edge fixed while points
            // are added.
            pTransform.SetScaleStartX(startScalePosition);

            ChartItemDefinition currentItem = (ChartItemDefinition)_garphControlDefinition.Children.Where((item) => item.Name.Equals(chartItemName)).FirstOrDefault();
            // IsCollapsed marks a series that has no dataset in the current run: the first point
            // creates the dataset and plot and clears the flag, and later points are appended.
            if (currentItem != null && currentItem.IsCollapsed)
            {
                InitializeDatasetAndLineMarker(currentItem.Name, currentItem.LineColor, pTransform, yValue, xValue);
                currentItem.IsCollapsed = false;
            }
            else
            {
                _simpleDatasetDictionary[chartItemName].AddDataPoint(xValue, yValue);
            }

            // The range read back here is what OnZoomBackClick restores.
            this._scaleStartX = pTransform.ScaleStartX;
            this._scaleStopX = pTransform.ScaleStopX;

        }

        /// <summary>
        /// Method that updates the scale
        /// </summary>
        public void UpdateScale()
        {
            // Counts every Y definition, in the same order InitializeChart used, so each axis gets
            // back its stacked position.
            int counter = 0;
            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                if (!((ChartItemDefinition)chartDefinition).Name.Equals(_xAxisChartItemDefinition.Name))
                {
                    if (_yAxises != null && _yAxises.ContainsKey(((ChartItemDefinition)chartDefinition).Name) &&
                        _yAxiseLabels != null && _yAxiseLabels.ContainsKey(((ChartItemDefinition)chartDefinition).Name))
                    {
                        LinearAxis axis = _yAxises[((ChartItemDefinition)chartDefinition).Name];
                        // Tick spacing and minor ticks are saved before CalcAutoAxis and restored
                        // after it, so the auto calculation keeps the user's tick settings.
                        double axisTickSpace = axis.AxisTickSpace;
                        int axisMinorTicksPerMajor = axis.AxisMinorTicksPerMajor;

                        axis.ChartObjScale.SetScaleY(axis.AxisMin, axis.AxisMax);
                        axis.CalcAutoAxis();

                        axis.SetAxisTickSpace(axisTickSpace);
                        axis.SetAxisMinorTicksPerMajor(axisMinorTicksPerMajor);

                        // Only stacked axes are moved back to the right of the plot area; the
                        // primary axis keeps the intercept CalcAutoAxis gives it.
                        if (counter > 0)
                        {
                            double space = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / (_garphControlDefinition.Children.Count * 1.6);
                            axis.SetAxisIntercept(_xAxis.GetAxisMax() + ((counter - 1) * space));
                            axis.SetAxisTickDir(LinearAxis.TICK_INWARDS);
                        }
                    }
                    // The counter advances for every Y definition, even one without an axis entry,
                    // so later axes keep their slots.
                    counter++;


                }
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Method that returns the dataset with key and pair values
        /// </summary>
        /// <returns>DataSet instance</returns>
        public Dictionary<string, SimpleDataset> GetDataset()
        {
            return _simpleDatasetDictionary;
        }

        /// <summary>
        /// Method that Clears all Data points
        /// </summary>
        public void ClearAllDataPoints()
        {
            foreach (KeyValuePair<string, SimpleDataset> keyValuePair in _simpleDatasetDictionary)
            {
                SimpleDataset simpleDataset = (SimpleDataset)keyValuePair.Value;
                if (simpleDataset != null)
                {
                    if (simpleDataset.NumberDatapoints > 0)
                    {
                        // Points are deleted from the front until none remain.
                        while (simpleDataset.NumberDatapoints > 0)
                        {
                            simpleDataset.DeleteDataPoint(0);
                        }
                    }
                }
            }

            if (_simpleDatasetDictionary != null)
            {
                // Emptying the dictionary makes summaries, exports and GetDataPointCount see no
                // data; the live plots stay in _simpleLineMarkerPlotDictionary with empty datasets
                // until a new run replaces them.
                _simpleDatasetDictionary.Clear();
            }

            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Method that handles set axix property click event
        /// </summary>
        public void OnSetAxisPropertyClick()
        {
            // The dialog gets every Y axis; the loop below applies only the entries it returns.
            SetAxisProperties setAxisProperties = new SetAxisProperties(_device, _garphControlDefinition, _yAxises);
            if ((bool)setAxisProperties.ShowDialog())
            {
                foreach (KeyValuePair<string, YaxisPropertiesModel> valuePair in setAxisProperties.YaxisPropertyModelDictionary)
                {
                    YaxisPropertiesModel model = valuePair.Value;
                    //For Y- Axis
                    if (model != null && model.MaximumValue > model.MinimumValue && _yAxises != null && _yAxises.ContainsKey(valuePair.Key))
                    {
                        LinearAxis yaxis = _yAxises[valuePair.Key];
                        yaxis.ChartObjScale.SetScaleY(model.MinimumValue, model.MaximumValue);
                        // The intercept and tick direction are saved before CalcAutoAxis and
                        // restored after it, so a stacked axis stays where UpdateScale put it.
                        double axisIntercept = yaxis.AxisIntercept;
                        int axisTickDir = yaxis.AxisTickDir;
                        yaxis.CalcAutoAxis();

                        yaxis.SetLineWidth(model.LineThicknessValue);
                        yaxis.SetAxisTickSpace(model.AxisTickSpaceValue);
                        yaxis.SetAxisMinorTicksPerMajor(model.MinorTicksPerMajorValue);

                        yaxis.SetAxisIntercept(axisIntercept);
                        yaxis.SetAxisTickDir(axisTickDir);
                    }
                }
                //For X- Axis
                _xAxis.CalcAutoAxis();

                _chartVu.UpdateDraw();
            }
        }

        /// <summary>
        /// Method that handles plot point click event
        /// </summary>
        public void OnPlotPointClick()
        {
            // Toggles live plots between the two marker symbols; overlay plots are not changed.
            if (_garphControlDefinition != null && _garphControlDefinition.Children.Count > 0)
            {
                if (_isPlotPointOn)
                {
                    SetLineMarkerSymbol(0);
                    _isPlotPointOn = false;
                }
                else
                {
                    SetLineMarkerSymbol(11);
                    _isPlotPointOn = true;
                }
            }
        }

        /// <summary>
        /// Method that Sets the line marker symbol
        /// </summary>
        /// <param name="symbolValue">Symbol value specified while changing</param>
        private void SetLineMarkerSymbol(int symbolValue)
        {
            // Only live plots are changed; overlays keep their own symbols.
            foreach (SimpleLineMarkerPlot p in _simpleLineMarkerPlotDictionary.Values)
            {
                p.SetLineMarkerSymbol(symbolValue);
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Method that handles zoom back click event
        /// </summary>
        public void OnZoomBackClick()
        {
            // Restores the saved X range on every Y transform, resets each Y axis from its default
            // bounds and tick settings, and restacks the extra axes the way UpdateScale does.
            int counter = 0;

            foreach (var chartDefinition in _garphControlDefinition.Children)
            {
                if (!((ChartItemDefinition)chartDefinition).Name.Equals(_xAxisChartItemDefinition.Name))
                {
                    CartesianCoordinates pTransform = _cartesianCordinateDictionary[((ChartItemDefinition)chartDefinition).Name];
                    LinearAxis yAxis = _yAxises[((ChartItemDefinition)chartDefinition).Name];

                    pTransform.SetScaleStartX(this._scaleStartX);

                    double minimum = 0;
                    if (double.TryParse(((ElementDefinition)chartDefinition).DefaultMinimum, out minimum))
                    {
                        pTransform.SetScaleStartY(minimum);
                    }

                    pTransform.SetScaleStopX(this._scaleStopX);

                    double maximum = 0;
                    if (double.TryParse(((ElementDefinition)chartDefinition).DefaultMaximum, out maximum))
                    {
                        pTransform.SetScaleStartY(maximum);
                    }

                    // A default that does not parse leaves that bound at 0, because TryParse sets
                    // its out value to 0 on failure.
                    yAxis.ChartObjScale.SetScaleY(minimum, maximum);
                    yAxis.CalcAutoAxis();

                    yAxis.SetAxisTickSpace(((ElementDefinition)chartDefinition).DefaultAxisTickSpace);
                    yAxis.SetAxisMinorTicksPerMajor(((ElementDefinition)chartDefinition).DefaultMinorTicksPerMajor);

                    if (counter > 0)
                    {
                        double space = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / (_garphControlDefinition.Children.Count * 1.6);
                        yAxis.SetAxisIntercept(_xAxis.GetAxisMax() + ((counter - 1) * space));
                        yAxis.SetAxisTickDir(LinearAxis.TICK_INWARDS);
                    }
                    else
                    {
                        // The primary series also recalculates the X axis and rebuilds its labels.
                        _xAxis.CalcAutoAxis();
                        _xAxisLabel.SetAxisLabelsFormat(NumericAxisLabels.WITHLABELS);
                        _xAxisLabel.CalcAutoAxisLabels();
                    }
                    counter++;
                }
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Method that handles grid click event
        /// </summary>
        public void OnGridClick()
        {
            // Modes cycle 0, 1, 2: the count grows after each use and is reset once it passes 2,
            // so the fourth click uses 0 again.
            if (_addGridLines > 2)
            {
                _addGridLines = 0;
            }
            UpdateGridType(_addGridLines);
            _addGridLines++;
        }

        /// <summary>
        /// Method that update the grid type
        /// </summary>
        /// <param name="gridValue">Grid type value</param>
        private void UpdateGridType(int gridValue)
        {
            // Mode 2 makes all four grids solid. Any other mode turns the two primary grids off
            // and passes the mode straight to the two secondary grids as their grid type.
            if (gridValue == 2)
            {
                _xGrid.SetGridType(ChartGrid.SOLID);
                _xGrid2.SetGridType(ChartGrid.SOLID);
                _yGrid.SetGridType(ChartGrid.SOLID);
                _yGrid2.SetGridType(ChartGrid.SOLID);
            }
            else
            {
                _xGrid.SetGridType(ChartGrid.OFF);
                _xGrid2.SetGridType(gridValue);
                _yGrid.SetGridType(ChartGrid.OFF);
                _yGrid2.SetGridType(gridValue);
            }
            // Colours and line styles are set again on every call: primary grids draw solid lines
            // and secondary grids dotted ones, all light gray.
            _xGrid.LineColor = _xGrid2.LineColor = _yGrid.LineColor = _yGrid2.LineColor = Colors.LightGray;
            _xGrid.LineStyle = _yGrid.LineStyle = System.Windows.Media.DashStyles.Solid;
            _xGrid2.LineStyle = _yGrid2.LineStyle = System.Windows.Media.DashStyles.Dot;
            UpdateScale();
        }

        /// <summary>
        /// Method that invokes the settings of axix property
        /// </summary>
        /// <param name="YAxis">Y axis</param>
        public void InvokeSetAxisProperty(LinearAxis YAxis)
        {
            _setYAxisProperty = false;
            // WPF colours print as #AARRGGBB; removing "#FF" strips an opaque alpha so the text
            // matches the definition format. For example, red prints as #FFFF0000 and becomes
            // #FF0000.
            string colorCode = System.Convert.ToString(YAxis.LineColor).Replace("#FF", "#");

            // The series is found by comparing colour text with each Y definition's LineColor, so
            // a definition must use the same text and case; with two series of the same colour the
            // first one wins.
            ChartItemDefinition chartItem = _garphControlDefinition.Children.Where((item) => item != _xAxisChartItemDefinition).ToList().Select((item) => item).Where((item) => (item as ChartItemDefinition).LineColor.Equals(colorCode)).FirstOrDefault() as ChartItemDefinition;

            SetAxisProperties setAxisProperties = new SetAxisProperties(_device, chartItem, YAxis);
            if ((bool)setAxisProperties.ShowDialog())
            {
                YaxisPropertiesModel model = setAxisProperties.GetYAxisProperty();
                // Accepted values are only stored here; CustomFindObj applies them to the clicked
                // axis when _setYAxisProperty is true.
                if (model.MinimumValue < model.MaximumValue)
                {
                    this._yAxisMinValue = model.MinimumValue;
                    this._yAxisMaxValue = model.MaximumValue;
                    this._yAxisLineThickness = model.LineThicknessValue;
                    this._yAxisTickSpace = model.AxisTickSpaceValue;
                    this._yAxisMinorTickPerMajor = model.MinorTicksPerMajorValue;
                    this._setYAxisProperty = true;
                }
            }
        }

        /// <summary>
        /// Method that clears overlay data points
        /// </summary>
        public void ClearAllOverlayDataPoints()
        {
            foreach (KeyValuePair<string, SimpleDataset> templatePair in _overlaySimpleDatasetList)
            {
                SimpleDataset simpleDataset = (SimpleDataset)templatePair.Value;
                if (simpleDataset != null)
                {
                    if (simpleDataset.NumberDatapoints > 0)
                    {
                        for (int counter = 0; counter < simpleDataset.NumberDatapoints; counter++)
                        {
                            simpleDataset.DeleteDataPoint(counter);
                        }
                    }
                }
            }

            // Each overlay plot is removed from the chart before both lists are emptied.
            foreach (KeyValuePair<string, SimpleLineMarkerPlot> valuePair in _overlaySimpleLineMarkerPlotList)
            {
                _chartVu.DeleteChartObject(valuePair.Value);
            }

            if (_overlaySimpleDatasetList != null)
            {
                _overlaySimpleDatasetList.Clear();
            }

            if (_overlaySimpleLineMarkerPlotList != null)
            {
                _overlaySimpleLineMarkerPlotList.Clear();
            }

        }

        /// <summary>
        /// Method that highlight the overlay lines
        /// </summary>
        /// <param name="overlayHighlightCounter">Current highlight coounter</param>
        /// <param name="IsHighlightOverlay">Value that specifies whether highlighting overlay is enabled or not</param>
        /// <param name="overlayLineThickness">Line thickness</param>
        public void HighlightOverlayLines(int overlayHighlightCounter, bool IsHighlightOverlay, double overlayLineThickness)
        {
            // Overlays are grouped in runs of one entry per Y parameter. With four definitions
            // there are three entries per run, so counter 1 highlights entries 3 to 5.
            int CurrentItemCount = _garphControlDefinition.Children.Count() - 1; //Total number of parameters excluding Position

            int startIndex = CurrentItemCount * overlayHighlightCounter;
            int endIndex = startIndex + CurrentItemCount;

            for (int counter = 0; counter < _overlaySimpleLineMarkerPlotList.Count(); counter++)
            {
                KeyValuePair<string, SimpleLineMarkerPlot> keyValue = _overlaySimpleLineMarkerPlotList[counter];
                string parameterName = keyValue.Key;
                SimpleLineMarkerPlot slMP = keyValue.Value;

                ChartAttribute chartAttribute;
                if ((startIndex <= counter && counter < endIndex) && IsHighlightOverlay)
                {
                    // Highlighted entries use their definition's OverlayLineColor at width 1.3;
                    // every other entry is drawn light gray at the given thickness, all dashed.
                    chartAttribute = new ChartAttribute((Color)ColorConverter.ConvertFromString(((ElementDefinition)_garphControlDefinition.Children.Where((item) => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition).OverlayLineColor), 1.3, System.Windows.Media.DashStyles.Dash);
                }
                else
                {
                    chartAttribute = new ChartAttribute(Colors.LightGray, overlayLineThickness, System.Windows.Media.DashStyles.Dash);
                }

                chartAttribute.SetSymbolSize(2);
                slMP.SetLineAttributes(chartAttribute);
            }

            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Method that plot overlay data
        /// </summary>
        /// <param name="overlayDataCollection">Instance of TrendAnalysisData object</param>
        /// <param name="overlayLineThickness">Overlay line thickness</param>
        public void PlotOverlayData(List<TrendAnalysisData> overlayDataCollection, double overlayLineThickness)
        {
            foreach (TrendAnalysisData trendAnalysisData in overlayDataCollection)
            {
                // An overlay whose type code gives no matching transform is skipped below, so it
                // adds no entry to either list.
                string ParameterName = GetParameterName(trendAnalysisData.ParameterType);

                // The overlay is drawn on the live series' transform, so it shares that series' Y
                // scale and visibility rules.
                TimeSimpleDataset timeSimpleDataset = new TimeSimpleDataset(ParameterName, trendAnalysisData.XValues, trendAnalysisData.YValues);

                ChartAttribute pListAttribute = new ChartAttribute(Colors.LightGray, overlayLineThickness, System.Windows.Media.DashStyles.Dash);
                pListAttribute.SetSymbolSize(2);

                // If no transform exists for the name, FirstOrDefault returns a default pair with
                // a null transform. Such data is not plotted.
                KeyValuePair<string, CartesianCoordinates> transformKeyPair = _cartesianCordinateDictionary.Where(keyPair => keyPair.Key.Equals(ParameterName)).FirstOrDefault();
                if (transformKeyPair.Value == null)
                {
                    continue;
                }

                SimpleLineMarkerPlot slmp = new SimpleLineMarkerPlot(transformKeyPair.Value, timeSimpleDataset, 0, pListAttribute, pListAttribute, 0, SimpleLineMarkerPlot.LINE_MARKER);
                slmp.FastClipMode = GraphObj.CLIPMODE_DEEP_CLIP;

                //Add to collection
                KeyValuePair<string, SimpleDataset> templateKeyPairForDataSet = new KeyValuePair<string, SimpleDataset>(ParameterName, timeSimpleDataset);
                _overlaySimpleDatasetList.Add(templateKeyPairForDataSet);

                KeyValuePair<string, SimpleLineMarkerPlot> templateKeyPairForLineMarkerPlot = new KeyValuePair<string, SimpleLineMarkerPlot>(ParameterName, slmp);
                _overlaySimpleLineMarkerPlotList.Add(templateKeyPairForLineMarkerPlot);

                CheckBox cb = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.Tag.Equals(ParameterName)).FirstOrDefault();
                // A new overlay copies the visibility of its series' check box.
                if (cb != null && cb.IsChecked == false)
                {
                    slmp.SetChartObjEnable(GraphObj.CHARTOBJENABLE_NO);
                }
                else
                {
                    slmp.SetChartObjEnable(GraphObj.CHARTOBJENABLE_YES);
                }

                _chartVu.AddChartObject(slmp);
            }
        }

        /// <summary>
        /// Method that returns current data table
        /// </summary>
        /// <returns>A DataTable instance</returns>
        public DataTable GetDataTable()
        {
            if (_garphControlDefinition.Children.Count > 0)
            {
                DataTable dataTable = new DataTable();
                Dictionary<string, double[]> yValuePair = new Dictionary<string, double[]>();
                // The initial array is never read when no dataset has points, because count then
                // stays 0 and no rows are built.
                double[] xAxisPair = new double[10];
                int isFirstTimeCalling = 0;
                int count = 0;
                string xAxisParameterName = _device.ResourceProvider.GetString(GetXAxisChartItemDefinition().Label);
                dataTable.Columns.Add(xAxisParameterName, typeof(System.String));

                foreach (KeyValuePair<string, SimpleDataset> keyValuePair in _simpleDatasetDictionary)
                {
                    string parameterName = keyValuePair.Key;
                    ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where((item) => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition;

                    if (chartItemDefinition != null)
                    {
                        SimpleDataset simpleDataset = (SimpleDataset)keyValuePair.Value;
                        string chartItemParameterName = _device.ResourceProvider.GetString(chartItemDefinition.Label);
                        // Columns are named by localized label, and every value is stored as text.
                        yValuePair.Add(chartItemParameterName, simpleDataset.GetYData());
                        dataTable.Columns.Add(chartItemParameterName, typeof(System.String));

                        // The X column and row count come from the first dataset that has points.
                        // A shorter Y dataset leaves its cells empty past its last point.
                        if(isFirstTimeCalling == 0 && simpleDataset.NumberDatapoints > 0)
                        {
                            xAxisPair = simpleDataset.GetXData();
                            count = simpleDataset.NumberDatapoints;
                            isFirstTimeCalling++;
                        }
                    }
                }

                for (int counter = 0; counter < count; counter++)
                {
                    DataRow dataRow = dataTable.NewRow();
                    dataRow[xAxisParameterName] = xAxisPair[counter];
                    foreach (KeyValuePair<string, double[]> values in yValuePair)
                    {
                        // Rows past a shorter dataset's last point leave that column's cell empty.
                        if (counter < values.Value.Length)
                        {
                            dataRow[values.Key] = values.Value[counter];
                        }
                    }

                    dataTable.Rows.Add(dataRow);
                }

                return dataTable;
            }
            return null;
        }

        /// <summary>
        /// Method to get overlay data table list
        /// </summary>
        /// <returns>List of data tables</returns>
        public List<DataTable> GetOverlayDataTableList()
        {
            if (_overlaySimpleDatasetList != null && _overlaySimpleDatasetList.Count > 0)
            {
                List<DataTable> tableCollection = new List<DataTable>();
                int totalCount = _overlaySimpleDatasetList.Count;
                // One table is built per overlay run. With four definitions and six overlay
                // entries there are two tables, made from entries 0 to 2 and 3 to 5.
                int CurrentItemCount = _garphControlDefinition.Children.Count() - 1; //Total number of parameters excluding Position

                int counter = 0;
                while (counter < totalCount)
                {
                    DataTable dataTable = new DataTable();
                    Dictionary<string, double[]> yValuePair = new Dictionary<string, double[]>();

                    int startIndex = counter;
                    int endIndex = startIndex + CurrentItemCount;

                    string xAxisParameterName = _device.ResourceProvider.GetString(GetXAxisChartItemDefinition().Label);
                    dataTable.Columns.Add(xAxisParameterName, typeof(System.String));

                    // The X values and row count come from the first entry of the run.
                    double[] xAxisPair = _overlaySimpleDatasetList[startIndex].Value.GetXData();
                    int count = _overlaySimpleDatasetList[startIndex].Value.NumberDatapoints;

                    for (int index = startIndex; index < endIndex; index++)
                    {
                        KeyValuePair<string, SimpleDataset> keyValuePair = _overlaySimpleDatasetList[index];
                        string parameterName = keyValuePair.Key;
                        ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where((item) => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition;

                        if (chartItemDefinition != null)
                        {
                            SimpleDataset simpleDataset = (SimpleDataset)keyValuePair.Value;
                            string chartItemParameterName = _device.ResourceProvider.GetString(chartItemDefinition.Label);
                            yValuePair.Add(chartItemParameterName, simpleDataset.GetYData());
                            dataTable.Columns.Add(chartItemParameterName, typeof(System.String));
                        }
                    }

                    for (int innerCounter = 0; innerCounter < count; innerCounter++)
                    {
                        DataRow dataRow = dataTable.NewRow();
                        dataRow[xAxisParameterName] = xAxisPair[innerCounter];
                        foreach (KeyValuePair<string, double[]> values in yValuePair)
                        {
                            // Every Y array in the run is read up to the first entry's count, so
                            // all datasets in a run are expected to have that many points.
                            dataRow[values.Key] = values.Value[innerCounter];
                        }

                        dataTable.Rows.Add(dataRow);
                    }

                    tableCollection.Add(dataTable);

                    counter = counter + CurrentItemCount;
                }

                return tableCollection;
            }
            return null;
        }

        /// <summary>
        /// Method that returns the count of data points
        /// </summary>
        /// <returns>Value indicates data point count</returns>
        public int GetDataPointCount()
        {
            int dataPointCount = 0;
            if (_simpleDatasetDictionary != null && _simpleDatasetDictionary.Count > 0)
            {
                // The count of the first non-empty dataset is returned, not a total; three series
                // of 120 points each give 120.
                foreach (KeyValuePair<string, SimpleDataset> PairValues in _simpleDatasetDictionary)
                {
                    string parameterName = PairValues.Key;
                    SimpleDataset simpleDataset = (SimpleDataset)PairValues.Value;
                    if (simpleDataset.NumberDatapoints > 0)
                    {
                        dataPointCount = simpleDataset.NumberDatapoints;
                        break;
                    }
                }
            }
            else
            {
                dataPointCount = 0;
            }

            return dataPointCount;
        }

        #endregion
        #region IBasicChartOperations Members
        /// <summary>
        /// Custom tool tip class for strip chart
        /// </summary>
        private class CustomToolTip : DataToolTip
        {
            private readonly PositionMultiAxesChart _currentInstance;
            /// <summary>
            /// Tracking marker drawn at the clicked X value; OnMouseUp removes it.
            /// </summary>
            private Marker _marker;

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomToolTip" /> class
            /// </summary>
            /// <param name="component">An instance of strip chart object</param>
            public CustomToolTip(PositionMultiAxesChart component)
                : base(component._chartVu)
            {
                _currentInstance = component;
            }

            /// <summary>
            /// This event will be called when the mouse button is left clicked.
            /// It will delete the Marker object if nesessary.
            /// It will update the drawing surface to remove the Marker.
            /// An inheriting class can implement the appropriate action.
            /// </summary>
            /// <param name="mouseevent">A mouse event that has the location of the mouse button event</param>
            public override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs mouseevent)
            {
                // Releasing the button removes the marker and redraws, so marker and tooltip show
                // only while the button is held.
                base.OnMouseUp(mouseevent);
                if (_marker != null)
                {
                    _marker.RemoveFromDrawingSurface();
                }
                GetChartObjComponent().UpdateDraw();
            }

            /// <summary>
            /// This event will be called when the mouse button is pressed.
            /// It will find the plot that the user clicked and return a selected DataSetPoint.
            /// </summary>
            /// <param name="mouseBtnEventArgs">A mouse event that has location of the mouse button event</param>
            public override void OnMouseDown(MouseButtonEventArgs mouseBtnEventArgs)
            {
                Point2D point2D = new Point2D();
                point2D.SetLocation(mouseBtnEventArgs.GetPosition(_currentInstance._chartVu).X, mouseBtnEventArgs.GetPosition(_currentInstance._chartVu).Y);

                base.OnMouseDown(mouseBtnEventArgs);

                // The tooltip is built only when a plot was hit and both live dictionaries have
                // entries.
                ChartPlot chartPlot = GetSelectedPlotObj();
                //Verification condition to verify whether position parameter name has added to the Graph Control Definition Collection
                if (chartPlot != null &&
                    _currentInstance._cartesianCordinateDictionary != null &&
                        _currentInstance._simpleDatasetDictionary != null
                        && _currentInstance._cartesianCordinateDictionary.Count > 0 &&
                        _currentInstance._simpleDatasetDictionary.Count > 0)
                {
                    int dataPointIndex = GetNearestPoint().GetNearestPointIndex();

                    PhysicalCoordinates selectedPhysicalCoordinateSystem = GetSelectedCoordinateSystem();

                    SimpleDataset simpleDataset = chartPlot.GetDataset() as SimpleDataset;
                    if (simpleDataset == null)
                    {
                        return;
                    }

                    // Clicks on overlay datasets show no tooltip.
                    if (_currentInstance._overlaySimpleDatasetList != null)
                    {
                        if (_currentInstance._overlaySimpleDatasetList.Count() > 0 && _currentInstance._overlaySimpleDatasetList.Where((keyValuePair) => keyValuePair.Value.Equals(simpleDataset)).Count() > 0)
                        {
                            return;
                        }
                    }

                    // The X value shown comes from the clicked dataset at the nearest point
                    // index. Series shorter than that index are left out of the tooltip.
                    double xValue = simpleDataset.GetXDataValue(dataPointIndex);

                    // The marker uses the first transform in the dictionary; all transforms share
                    // the X range, so it lines up with the clicked X value.
                    _marker = new Marker(_currentInstance._cartesianCordinateDictionary.FirstOrDefault().Value, Marker.TRACKING, xValue, 0.0, 0.5, Marker.UP);

                    int index = 0;
                    string[] tooltipStrings = new string[_currentInstance._simpleDatasetDictionary.Count + 1];
                    foreach (KeyValuePair<string, SimpleDataset> keyValuePair in _currentInstance._simpleDatasetDictionary)
                    {
                        LinearAxis axis = null;
                        // A series is listed only when its axis is shown and it has a point at the
                        // clicked index.
                        if (_currentInstance._yAxises.TryGetValue(keyValuePair.Key, out axis) && axis.ChartObjEnable == GraphObj.CHARTOBJENABLE_YES && dataPointIndex < keyValuePair.Value.NumberDatapoints)
                        {
                            string strValue = ChartSupport.NumToString(keyValuePair.Value[dataPointIndex].Y, 1, 1, "");

                            // The X line is written once, before the first listed series.
                            if (index == 0)
                            {
                                tooltipStrings[index] = _currentInstance._device.ResourceProvider.GetString(_currentInstance._xAxisChartItemDefinition.Label) + " = " + xValue;
                            }

                            ChartItemDefinition graph = _currentInstance._garphControlDefinition.Children.Where((child) => child.Name == keyValuePair.Key).FirstOrDefault() as ChartItemDefinition;

                            tooltipStrings[++index] = _currentInstance._device.ResourceProvider.GetString(graph.Label) + " = " + strValue;

                        }
                    }

                    // The lines are joined with newlines, with no newline after the last entry.
                    string finaltooltipStrings = tooltipStrings[0] + "\n";
                    for (int counter = 1; counter < tooltipStrings.Length; counter++)
                    {
                        finaltooltipStrings = finaltooltipStrings + tooltipStrings[counter];
                        if (counter != tooltipStrings.Length - 1)
                        {
                            finaltooltipStrings = finaltooltipStrings + "\n";
                        }
                    }

                    // Background, italic font, offset and left alignment style the tooltip text
                    // before it and the marker are drawn.
                    TextTemplate.SetTextBgColor((Color)ColorConverter.ConvertFromString("#F6F6F6"));
                    TextTemplate.TextFont = new ChartFont("Calibri", 10, FontStyles.Italic, FontWeights.Normal);
                    TextTemplate.SetTextNudge(50, -5);
                    TextTemplate.WpfLabel.TextAlignment = TextAlignment.Left;
                    this.CustomToolTipString = finaltooltipStrings;
                    this.TooltipMaxWidth = 200;
                    Draw();
                    _marker.ChartObjComponent = _currentInstance._chartVu;
                    _marker.Draw();
                }
            }
        }

        /// <summary>
        /// Custom find object class for strip chart
        /// </summary>
        private class CustomFindObj : FindObj
        {
            private readonly PositionMultiAxesChart _currentObj;

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomFindObj" /> class
            /// </summary>
            /// <param name="component">An instance of strip chart object</param>
            public CustomFindObj(PositionMultiAxesChart component)
                : base(component._chartVu)
            {
                _currentObj = component;
            }

            /// <summary>
            /// This event will be called when the mouse button is pressed.
            /// This function finds an Object in the drawing surface based on the location of the mouse.
            /// At this point, an inheriting class can implement the appropriate functionality to perform an action on the Object found, or
            /// the function can be called by another class to find the Graph Object of interest.
            /// </summary>
            /// <param name="mouseEvent">A mouse event that has location of the mouse button event</param>
            public override void OnClick(MouseButtonEventArgs mouseEvent)
            {
                // The base class finds the object under the mouse; only a Y axis gets further
                // handling.
                base.OnClick(mouseEvent);
                GraphObj graphObj = GetSelectedObject();

                if (graphObj != null)
                {
                    LinearAxis yAxis = graphObj as LinearAxis;
                    if (yAxis != null && yAxis.AxisType == LinearAxis.AXIS_Y)
                    {
                        // The dialog runs modally inside this call and leaves its result in the
                        // owner's fields.
                        _currentObj.InvokeSetAxisProperty(yAxis);

                        if (_currentObj._setYAxisProperty)
                        {
                            // As in OnSetAxisPropertyClick, the intercept and tick direction are
                            // saved around CalcAutoAxis so the axis keeps its place.
                            yAxis.ChartObjScale.SetScaleY(_currentObj._yAxisMinValue, _currentObj._yAxisMaxValue);
                            double axisIntercept = yAxis.AxisIntercept;
                            int axisTickDir = yAxis.AxisTickDir;
                            yAxis.CalcAutoAxis();

                            yAxis.SetLineWidth(_currentObj._yAxisLineThickness);
                            yAxis.SetAxisTickSpace(_currentObj._yAxisTickSpace);
                            yAxis.SetAxisMinorTicksPerMajor(_currentObj._yAxisMinorTickPerMajor);

                            yAxis.SetAxisIntercept(axisIntercept);
                            yAxis.SetAxisTickDir(axisTickDir);

                            _currentObj._xAxis.CalcAutoAxis();
                            _currentObj._chartVu.UpdateDraw();
                        }
                    }
                    // The chart is redrawn after any hit, whether or not an axis was changed.
                    GetChartObjComponent().UpdateDraw();
                }
            }
        }
        #endregion
    }
}
