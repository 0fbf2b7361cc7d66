/*
 * Plots live device parameters against time, with one vertical axis per parameter: the first axis
 * sits at the left end of the time axis and each further one is stacked to its right. The
 * constructor filters the chart definition by device features and starts a one-off background read
 * of status values. It then builds the read list, the visibility checkboxes and the chart objects,
 * and prepares a dispatcher timer. Once StartPolling enables the timer, each tick reads every item
 * in one call, and AddNewPoints sends status values to the view model and numeric values to
 * PlotNewDataPoint before UpdateScale redraws. The per-item dictionaries, keyed by chart item
 * name, are the state shared by the checkboxes, the tooltip, the axis dialogs, export and
 * summaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using com.quinncurtis.chart2dwpf;
using DPI;
using PRINENOR.Controls.Views.Diagnostic;

using System.Threading;
using System.Windows.Controls;
using DPI.Common;
using System.Windows;
using System.Windows.Input;
using DPI.Data;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using DPI.Configuration;
using ItemCollection = DPI.Data.ItemCollection;

namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    /// <summary>
    /// Display parameters dynamically along with a vertical axis per parameter
    /// </summary>
    public class TimeMultiAxesChart : IBasicChartOperations
    {
        #region PROPERTIES
        //chart needed objects
        private ChartView _chartVu { set; get; }
        /// <summary>
        /// Holds one checkbox per chart item. Each checkbox's Tag carries the item name, which is
        /// the key into every per-item dictionary.
        /// </summary>
        private WrapPanel _wrapPannel { set; get; }
        private DeviceUI _device { get; set; }
        /// <summary>
        /// Time at which polling last started. PlotNewDataPoint pins each transform's time scale
        /// start to it and uses it as the x value of each item's first sample.
        /// </summary>
        private ChartCalendar _pollingStartDate;
        private com.quinncurtis.chart2dwpf.TimeAxis _xAxis;
        private TimeAxisLabels _xAxisLabel;
        private com.quinncurtis.chart2dwpf.ChartGrid _xGrid;
        private com.quinncurtis.chart2dwpf.ChartGrid _xGrid2;
        private com.quinncurtis.chart2dwpf.ChartGrid _yGrid;
        private com.quinncurtis.chart2dwpf.ChartGrid _yGrid2;
        /// <summary>
        /// One transform per chart item that got an axis, in the order the axes were built, handed
        /// to the zoom handler. It is sized to the child count, so when items are skipped the slots
        /// past the last built axis stay null.
        /// </summary>
        private TimeCoordinates[] _transformArray;
        /// <summary>
        /// These dictionaries are all keyed by chart item name. Axes, labels, titles and transforms
        /// are filled once in InitializeChart. Datasets and line plots are created on an item's
        /// first sample and replaced whenever the item is marked collapsed again.
        /// </summary>
        private Dictionary<string, LinearAxis> _yAxises;
        private Dictionary<string, NumericAxisLabels> _yAxiseLabels;
        private Dictionary<string, TimeCoordinates> _timeCordinateDictionary;
        private Dictionary<string, SimpleLineMarkerPlot> _simpleLineMarkerPlotDictionary;
        private Dictionary<string, TimeSimpleDataset> _timeSimpleDatasetDictionary;
        private Dictionary<string, AxisTitle> _yAxisTitleDictionary;
        /// <summary>
        /// Every chart item name followed by the status, mode and progress parameter names, read
        /// together in a single device call per tick.
        /// </summary>
        private ItemCollection _itemsToRead;
        private ItemValueResultCollection _itemValueResultCollection;
        private DiagnosticInfoCollection _diagnosticInfoCollection;
        private GraphControlDefinition _garphControlDefinition;

        //user customized values for plotting

        private bool _isPlotPointOn;

        /// <summary>
        /// Counter that OnGridClick cycles through 0, 1 and 2 to choose the grid look.
        /// </summary>
        private int _addGridLines;

        private System.Windows.Threading.DispatcherTimer _dispatcherTimer;
        private ChartFont _chartFont;
        /// <summary>
        /// Handshake flag. InvokeSetAxisProperty sets it only when the dialog was accepted with a
        /// valid range, and CustomFindObj reads it right after that call to decide whether to apply
        /// the _yAxis values below.
        /// </summary>
        private bool _setYAxisProperty;
        private double _yAxisMinValue;
        private double _yAxisMaxValue;
        private double _yAxisLineThickness = 1;
        private double _yAxisTickSpace = 2;
        private int _yAxisMinorTickPerMajor = 10;
        private DiagnosticWidgetViewModel _viewModel;
        /// <summary>
        /// Last position percentage seen while polling. AddNewPoints compares it with 100 and 0 to
        /// reset the actuator buttons when opening or closing reaches its end.
        /// </summary>
        private double _positionPercent;
        /// <summary>
        /// Names of the status and mode parameters for this device, chosen by
        /// AddExtraParametersToRead. Read results are matched against them by name, and an empty
        /// name means the parameter is not read.
        /// </summary>
        private string _deviceStatus = string.Empty;
        private string _actuatorMode = string.Empty;
        /// <summary>
        /// Ensures the write-access parameter is requested only on the first background read of
        /// this instance.
        /// </summary>
        private bool _isScreenLoadedForFirstTime = true;
        /// <summary>
        /// Cleared when the device reports that the user level is too low for actuator operation.
        /// While it is false, StartPolling does not enable the open and close buttons, and the
        /// background read completion disables them.
        /// </summary>
        private bool _isActuatorOperationAllowed = true;
        private BackgroundWorker _bgThread;
        /// <summary>
        /// The x range of the time scale, saved after every plotted point. OnZoomBackClick restores
        /// this range.
        /// </summary>
        private double _scaleStartX;
        private double _scaleStopX;
        /// <summary>
        /// Name of the progress status parameter and its last value. The name is set only in the
        /// branch that also loads the enumeration used to turn the number into a label.
        /// </summary>
        private string _pstProgressStatusParameterName = string.Empty;
        private string _pstProgressStatusValue = string.Empty;
        private EnumerationDefinition rts_PVST_ProgressStatusEnumeration;
        #endregion

        #region CONSTRCTOR INITIALIZATION 

        /// <summary>
        /// The call order in the constructor matters. InitializeProperties creates the
        /// dictionaries, read list and font that InitializeChart checks and uses. The checkboxes
        /// must exist before the first sample arrives, because InitializeDatasetAndLineMarker reads
        /// their state.
        /// </summary>
        public TimeMultiAxesChart(ChartView chartvu, WrapPanel wrapPannel, GraphControlDefinition graphControlDefinition, DeviceUI device, DiagnosticWidgetViewModel viewModel)
        {
            // Without a device or at least one chart item nothing is built. Every field stays
            // unset and the timer is never created.
            if (device == null || graphControlDefinition == null || graphControlDefinition.Children == null || graphControlDefinition.Children.Count <= 0)
            {
                return;
            }
            // The loop runs over a copy, so RemoveElement does not invalidate its enumerator; it
            // drops every item whose IncludeIf feature set does not match the device.
            foreach (ChartItemDefinition chartItemDefinition in graphControlDefinition.Children.ToList())
            {
                // An item with no IncludeIf condition is always kept.
                if (!string.IsNullOrWhiteSpace(chartItemDefinition.IncludeIf))
                {
                    if (!device.IsFeatureSetMatch(chartItemDefinition.IncludeIf))
                    {
                        graphControlDefinition.RemoveElement(chartItemDefinition);
                    }
                }
            }

            // The filtered definition is kept and drives every later loop. As a result, removed
            // items get no checkbox, no axis and no read entry.
            _garphControlDefinition = graphControlDefinition;
            _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            _chartVu = chartvu;
            _wrapPannel = wrapPannel;
            _device = device;
            _viewModel = viewModel;

            // The status read is skipped when IsDataBaseNodeSelected is set. In that case the view
            // model keeps whatever status, mode and position it already held.
            if (_device != null && !_device.IsDataBaseNodeSelected)
            {
                // The background read starts before InitializeProperties. Both of them call
                // AddExtraParametersToRead, which sets the status, mode and progress names that
                // each reader matches results against.
                ReadExtaParameterBgThread();
            }
            InitializeProperties();
            AddCheckBoxes();

            InitializeChart();
            // The timer is only configured here. Polling does not begin until StartPolling enables
            // it.
            InitializeTimer();

        }
        /// <summary>
        /// Read Device status parameter only once while loading screen.
        /// </summary>
        private void ReadExtaParameterBgThread()
        {
            // A new worker is created here and released again in
            // OnWorkCompleted_ReadExtraParameters, which detaches both handlers and disposes it.
            _bgThread = new BackgroundWorker();
            //properties for cancellation
            _bgThread.WorkerSupportsCancellation = true; //support the cancel process
                                                         //adding eventhandlers
            _bgThread.DoWork += OnDoWork_ReadExtraParameters;
            _bgThread.RunWorkerCompleted += OnWorkCompleted_ReadExtraParameters;
            _bgThread.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. It makes one device read of the status items plus the position
        /// percentage and writes the decoded values straight to view model properties. If the read
        /// status is not good or no result collection comes back, nothing is updated.
        /// </summary>
        private void OnDoWork_ReadExtraParameters(object sender, DoWorkEventArgs e)
        {
            ItemCollection extraParameters = new ItemCollection();
            //Get Extra parameters
            AddExtraParametersToRead(extraParameters);
            // Position is requested here even when it is not a chart item, so the widget shows a
            // percentage before polling starts.
            extraParameters.Add(new Item("VA_PositionPercentage"));
            //For RTSACP
            if (_device.Identity.DeviceName.Equals("RTS") && _isScreenLoadedForFirstTime)
            {
                // The write-access item is added only for the two serial connection types checked
                // here, and only on the first load. After that the flag is cleared so the item is
                // not requested again.
                if (_device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") || _device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp"))
                {
                    extraParameters.Add(new Item("VA_ActuatorOperationWriteAccess"));
                    _isScreenLoadedForFirstTime = false;
                }
            }

            if (StatusCode.IsGood(_device.Read(new OperationContext(), extraParameters, out ItemValueResultCollection itemValueResultCollection, out DiagnosticInfoCollection diagnosticInfoCollection)))
            {
                if (itemValueResultCollection != null)
                {
                    foreach (var itemValueResult in itemValueResultCollection)
                    {
                        // The branches are tested in order. A result whose name equals the status
                        // name is therefore never handled as mode, position or progress.
                        if (itemValueResult.Name.Equals(_deviceStatus))
                        {
                            // A null status shows as Unknown; any other value is shown in its
                            // string form.
                            _viewModel.DeviceStatus = (itemValueResult.Value == null ? "Unknown" : Convert.ToString(itemValueResult.Value));
                        }
                        else if (itemValueResult.Name.Equals(_actuatorMode))
                        {
                            _viewModel.ActuatorMode = GetActuatorMode(itemValueResult.Value);
                        }
                        else if (itemValueResult.Name.Equals("VA_PositionPercentage") && itemValueResult.Value != null)
                        {
                            // The value goes through its string form, so both numeric and text
                            // results can parse. For example, a reading of 37.456 is shown as
                            // 37.46%.
                            if (Double.TryParse(Convert.ToString(itemValueResult.Value), out double _positionPercent))
                            {
                                _viewModel.PositionPercent = $"{_positionPercent:0.00}%";
                            }
                        }
                        else if (itemValueResult.Name.Equals("VA_ActuatorOperationWriteAccess") && itemValueResult.Value != null)
                        {
                            if (Int32.TryParse(Convert.ToString(itemValueResult.Value), out int _vA_ActuatorOperationWriteAccess))
                            {
                                // Operation is refused when the user level is below the required
                                // level or when the required level is 0. For example, required 3
                                // with user level 2 clears the flag, while required 1 with user
                                // level 2 leaves it set.
                                if (_device.Identity.UserLevel < _vA_ActuatorOperationWriteAccess || _vA_ActuatorOperationWriteAccess == 0)
                                {
                                    _isActuatorOperationAllowed = false;
                                }
                            }
                        }
                        //Read PVST progress status value
                        else if (!string.IsNullOrEmpty(_pstProgressStatusParameterName) && itemValueResult.Name.Equals(_pstProgressStatusParameterName) && Int32.TryParse(Convert.ToString(itemValueResult.Value), out int progressStatusValue))
                        {
                            // When the enumeration is missing or empty, the status shows the
                            // localized Unknown text.
                            if (rts_PVST_ProgressStatusEnumeration == null || rts_PVST_ProgressStatusEnumeration.Children == null || rts_PVST_ProgressStatusEnumeration.Children.Count <= 0)
                            {
                                _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString("res_Unknown");
                            }
                            else
                            {
                                // The parsed number is compared as a string with each enumeration
                                // item's Value, so a reading of 2 matches an item whose Value is
                                // "2". With no match, the displayed progress status stays as it
                                // was.
                                var enumData = rts_PVST_ProgressStatusEnumeration.Children.Where(enumItem => ((EnumItemDefinition)enumItem).Value.Equals(progressStatusValue.ToString())).FirstOrDefault();
                                if (enumData is EnumItemDefinition)
                                {
                                    _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString(((EnumItemDefinition)enumData).Label.ToString());
                                }
                            }
                        }


                    }
                }
            }
        }
        /// <summary>
        /// RunWorkerCompleted is raised after the read finishes, so the write-access result can
        /// only be applied here. When the worker was started from the UI thread, this handler runs
        /// on that thread.
        /// </summary>
        private void OnWorkCompleted_ReadExtraParameters(object sender, RunWorkerCompletedEventArgs e)
        {
            // Buttons are only disabled here. Enabling them is left to StartPolling, which checks
            // the same flag.
            if (!_isActuatorOperationAllowed)
            {
                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
            }
            if (_bgThread != null)
            {
                _bgThread.DoWork -= OnDoWork_ReadExtraParameters;
                _bgThread.RunWorkerCompleted -= OnWorkCompleted_ReadExtraParameters;
                _bgThread.Dispose();
            }
        }

        /// <summary>
        /// Returns the definition after IncludeIf filtering, so callers see only the charted items.
        /// </summary>
        public GraphControlDefinition GetGarphControlDefinition()
        {
            return _garphControlDefinition;
        }

        /// <summary>
        /// Creates the per-item dictionaries used by InitializeChart and the polling code. It also
        /// builds the polling read list, with every chart item name first and the extra status
        /// parameters after them.
        /// </summary>
        private void InitializeProperties()
        {
            _timeCordinateDictionary = new Dictionary<string, TimeCoordinates>();
            _simpleLineMarkerPlotDictionary = new Dictionary<string, SimpleLineMarkerPlot>();
            _timeSimpleDatasetDictionary = new Dictionary<string, TimeSimpleDataset>();
            // Sized to the full child count; InitializeChart fills it in axis order.
            _transformArray = new TimeCoordinates[_garphControlDefinition.Children.Count];
            _itemsToRead = new ItemCollection();
            foreach (ChartItemDefinition data in _garphControlDefinition.Children)
            {
                //initialize items collection to read collectively
                _itemsToRead.Add(new Item(data.Name));
            }
            AddExtraParametersToRead(_itemsToRead);
            _chartFont = new ChartFont("Calibri", 8, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold);
        }
        /// <summary>
        /// Picks the status, mode and progress parameter names from the device model, connection
        /// type, protocol and device name, then appends each non-empty name to the given list. Both
        /// the background read and InitializeProperties call it, and the same device identity leads
        /// to the same names each time.
        /// </summary>
        private void AddExtraParametersToRead(ItemCollection itemToRead)
        {
            // For the listed models the protocol decides the names. The Fieldbus branch sets only
            // a mode name, so no status item is read for it.
            if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000") || _device.Identity.DeviceModel.Equals("ICON2000") || _device.Identity.DeviceModel.Equals("EFS") || _device.Identity.DeviceModel.Equals("F01"))
            {
                if (_device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || _device.Identity.ProtocolType.Equals("RS232"))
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
                // Both connection branches set the same three names. The enumeration that decodes
                // the progress status is loaded after either branch.
                if (_device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp") || _device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth"))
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
                rts_PVST_ProgressStatusEnumeration = _device.FDADeviceConfiguration.GetEnumeration("VA_LastPVSTStatus_Enumeration");

            }

            // Empty names are skipped, so a device that matches neither outer branch reads no
            // extra parameters.
            if (!string.IsNullOrEmpty(_deviceStatus))
            {
                itemToRead.Add((new Item(_deviceStatus)));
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

        public void AddPSTStatusParameter()
        {
        }
        public void RemovePSTStatusParameter()
        {
        }
        /// <summary>
        /// Adds one checked checkbox per chart item, labelled with the item's localized label and
        /// coloured with its line colour. The Tag carries the item name, which the check handlers
        /// and InitializeDatasetAndLineMarker use as the dictionary key.
        /// </summary>
        private void AddCheckBoxes()
        {
            _wrapPannel.Orientation = Orientation.Horizontal;
            int counter = 0;
            foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
            {
                CheckBox paramCheckbox = new CheckBox();
                paramCheckbox.Tag = childItem.Name;

                paramCheckbox.Style = Application.Current.Resources["HeaderCheckBoxStyle"] as Style;
                TextBlock tb = new TextBlock();
                tb.Text = _device.ResourceProvider.GetString(childItem.Label);
                // LineColor must be a string that BrushConverter accepts, such as #RRGGBB. The
                // same string is parsed again later for the axis and line colours.
                tb.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(childItem.LineColor);

                paramCheckbox.Content = tb;
                // All items start visible, matching the enabled state InitializeChart gives to the
                // axis objects.
                paramCheckbox.IsChecked = true;
                // The handlers are attached after IsChecked is set, so that initial assignment
                // does not raise them.
                paramCheckbox.Checked += CheckBox_Checked;
                paramCheckbox.Unchecked += CheckBox_UnChecked;

                ++counter;
                _wrapPannel.Children.Add(paramCheckbox);
            }
        }
        /// <summary>
        /// CheckBox Unchecked event, invoke this event to hide a particular parameter dataset
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            // Hides one parameter's axis, labels, title and line, but never the last visible
            // parameter.
            CheckBox chkBox = sender as CheckBox;

            // The count is taken after this checkbox has already become unchecked, so 0 means it
            // was the last visible one. Checking it again raises CheckBox_Checked, which
            // re-enables objects that were never hidden.
            var _chkCount = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.IsChecked.GetValueOrDefault()).Count();
            if (_chkCount == 0)
            {
                chkBox.IsChecked = true;
                return;
            }
            // An axis, its labels and its title are hidden together. The line plot exists only
            // after the item's first sample, so it is hidden only when present.
            if ((chkBox != null) && (_yAxises != null) && (_simpleLineMarkerPlotDictionary != null))
            {
                string key = Convert.ToString(chkBox.Tag);
                if (_yAxises.ContainsKey(key) && _yAxiseLabels.ContainsKey(key) && _yAxisTitleDictionary.ContainsKey(key))
                {
                    _yAxises[key].SetChartObjEnable(0);
                    _yAxiseLabels[key].SetChartObjEnable(0);
                    _yAxisTitleDictionary[key].SetChartObjEnable(0);
                    if (_simpleLineMarkerPlotDictionary.ContainsKey(key))
                    {
                        _simpleLineMarkerPlotDictionary[key].SetChartObjEnable(0);
                    }
                    _chartVu.Draw();
                }
            }
        }
        /// <summary>
        /// Enables the same objects that CheckBox_UnChecked hides. Items skipped in InitializeChart
        /// have no axis entry, so clicking their checkbox has no effect.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            if ((chkBox != null) && (_yAxises != null) && (_simpleLineMarkerPlotDictionary != null))
            {
                string key = Convert.ToString(chkBox.Tag);
                if (_yAxises.ContainsKey(key) && _yAxiseLabels.ContainsKey(key) && _yAxisTitleDictionary.ContainsKey(key))
                {
                    _yAxises[key].SetChartObjEnable(1);
                    _yAxiseLabels[key].SetChartObjEnable(1);
                    _yAxisTitleDictionary[key].SetChartObjEnable(1);
                    if (_simpleLineMarkerPlotDictionary.ContainsKey(key))
                    {
                        _simpleLineMarkerPlotDictionary[key].SetChartObjEnable(1);
                    }
                    _chartVu.Draw();
                }
            }
        }

        /// <summary>
        /// This method creates a dataset for each parameter's Y axis and initializes a marker plot to attach the dataset to create a line graph
        /// </summary>
        private void InitializeDatasetAndLineMarker(string chartItemName, string backgroundColor, TimeCoordinates pTransform, ChartCalendar xValue, double yValue)
        {
            // The dataset starts with a single point; later samples are appended by
            // PlotNewDataPoint.
            double[] yValueArray = new double[1] { yValue };
            ChartCalendar[] xValueArray = new ChartCalendar[1] { xValue };
            var pDataTime = new com.quinncurtis.chart2dwpf.TimeSimpleDataset(chartItemName, xValueArray, yValueArray);
            // Replacing an existing entry, instead of adding, lets a collapsed item start a fresh
            // series after StartPolling or ClearAllDataPoints.
            if (_timeSimpleDatasetDictionary.ContainsKey(chartItemName))
            {
                _timeSimpleDatasetDictionary[chartItemName] = pDataTime;
            }
            else
            {
                _timeSimpleDatasetDictionary.Add(chartItemName, pDataTime);
            }


            // The line is drawn at width 0.5 in the item's colour, thinner than the axis drawn in
            // the same colour.
            ChartAttribute curveAttributesGray = new ChartAttribute(((System.Windows.Media.Color)ColorConverter.ConvertFromString(backgroundColor)), 0.5, DashStyles.Solid);
            curveAttributesGray.SetSymbolSize(2);

            var linemarkerplot = new SimpleLineMarkerPlot(pTransform, pDataTime, 0, curveAttributesGray, curveAttributesGray, 0, 1);
            linemarkerplot.FastClipMode = 0;

            // The old plot is removed from the chart before its entry is replaced, so an item
            // never has two plots drawn.
            if (_simpleLineMarkerPlotDictionary.ContainsKey(chartItemName))
            {
                _chartVu.DeleteChartObject(_simpleLineMarkerPlotDictionary[chartItemName]);
                _simpleLineMarkerPlotDictionary[chartItemName] = linemarkerplot;
            }
            else
            {
                _simpleLineMarkerPlotDictionary.Add(chartItemName, linemarkerplot);
            }

            //based on checkbox properties plot dataset
            CheckBox CheckBox = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.Tag.Equals(chartItemName)).FirstOrDefault();
            // The new plot takes the visibility of its checkbox, so a parameter the user hid stays
            // hidden when its series is rebuilt.
            if (CheckBox != null && CheckBox.IsChecked == false)
            {
                linemarkerplot.SetChartObjEnable(0);
            }
            else
            {
                linemarkerplot.SetChartObjEnable(1);
            }
            _chartVu.AddChartObject(linemarkerplot);
        }
        /// <summary>
        /// This method inits and basically configures the chart
        /// </summary>
        private void InitializeChart()
        {
            // counter counts only the axes actually built. Value 0 creates the time axis, grids,
            // background and the left y axis; higher values create stacked axes to the right.
            int counter = 0;
            _yAxises = new Dictionary<string, LinearAxis>();
            _yAxiseLabels = new Dictionary<string, NumericAxisLabels>();
            _yAxisTitleDictionary = new Dictionary<string, AxisTitle>();
            // This initial time scale applies before any data arrives. PlotNewDataPoint later
            // resets the start to the polling start, and AutoScale recomputes the range.
            ChartCalendar startDateTime = ChartCalendar.Now;
            ChartCalendar stopDateTime = new ChartCalendar();
            stopDateTime.Add(13, 20);

            foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
            {
                // A null child or a child with no DataItem is skipped and gets no axis.
                if ((childItem == null) || (childItem.DataItem == null))
                {
                    continue;
                }

                // An item whose name already appears in any of the dictionaries is skipped, so a
                // duplicated name gets only one axis.
                if ((!_yAxises.ContainsKey(childItem.Name)) && (!_yAxiseLabels.ContainsKey(childItem.Name)) && (!_timeCordinateDictionary.ContainsKey(childItem.Name)) && (!_simpleLineMarkerPlotDictionary.ContainsKey(childItem.Name)) && (!_yAxisTitleDictionary.ContainsKey(childItem.Name)))
                {
                    // IsCollapsed marks an item whose dataset must be built on its next sample.
                    childItem.IsCollapsed = true;
                    TimeCoordinates pTransform = new TimeCoordinates(); // At this step Assume that we'll consider a Datetime coordinate at the start (time) and Physical Coordinate for the Y axis 
                    // Every item gets its own transform with the same plot area. All axes share
                    // the screen rectangle but keep separate y ranges.
                    pTransform.SetGraphBorderDiagonal(0.05, 0.05, 0.7, 0.8);
                    pTransform.SetTimeScaleStart(startDateTime);
                    pTransform.SetTimeScaleStop(stopDateTime);
                    ChartAttribute curveAttributesGray = new ChartAttribute(((System.Windows.Media.Color)ColorConverter.ConvertFromString(childItem.LineColor)), 1.0, DashStyles.Solid);
                    curveAttributesGray.SetSymbolSize(2);

                    LinearAxis yAxis = null;
                    // A default that does not parse leaves the transform's own y scale unchanged.
                    if (Double.TryParse(childItem.DefaultMinimum, out double min))
                    {
                        pTransform.SetScaleStartY(min);
                    }
                    if (Double.TryParse(childItem.DefaultMaximum, out double max))
                    {
                        pTransform.SetScaleStopY(max);
                    }
                    // The axis type 1 given here is what CustomFindObj checks to recognize a
                    // clicked parameter axis.
                    yAxis = new LinearAxis(pTransform, 1);
                    yAxis.SetChartObjAttributes(curveAttributesGray);
                    yAxis.SetLineWidth(childItem.DefaultLineThickness);
                    yAxis.SetAxisTickSpace(Convert.ToDouble(childItem.DefaultAxisTickSpace));
                    yAxis.SetAxisMinorTicksPerMajor(childItem.DefaultMinorTicksPerMajor);

                    // The first built item supplies the transform for the time axis, both grid
                    // pairs and the background, and its y axis sits at the left end of the time
                    // axis.
                    if (counter == 0) //for the initial chart add axis and axis lables
                    {
                        _xAxis = new com.quinncurtis.chart2dwpf.TimeAxis(pTransform, 0);
                        _xAxis.SetLineWidth(0.5);
                        _chartVu.AddChartObject(_xAxis);
                        _xAxisLabel = new TimeAxisLabels(_xAxis);
                        _xAxisLabel.SetColor(Colors.Black);
                        _xAxisLabel.SetTextFont(_chartFont);
                        _xAxisLabel.SetAxisLabelsFormat(5);
                        _chartVu.AddChartObject(_xAxisLabel);


                        yAxis.SetAxisIntercept(_xAxis.GetAxisMin());
                        yAxis.SetAxisTickDir(0);
                        _chartVu.AddChartObject(yAxis);

                        // Grids come in pairs for each direction. UpdateGridType later draws the
                        // first of each pair solid and the second dotted.
                        _xGrid = new com.quinncurtis.chart2dwpf.ChartGrid(_xAxis, yAxis, 0, 1);
                        _xGrid.SetChartObjAttributes(curveAttributesGray);
                        _xGrid.SetGridType(3);
                        _chartVu.AddChartObject(_xGrid);

                        _xGrid2 = new com.quinncurtis.chart2dwpf.ChartGrid(_xAxis, yAxis, 0, 1);
                        _xGrid2.SetChartObjAttributes(curveAttributesGray);
                        _xGrid2.SetGridType(3);
                        _chartVu.AddChartObject(_xGrid2);

                        _yGrid = new com.quinncurtis.chart2dwpf.ChartGrid(_xAxis, yAxis, 1, 1);
                        _yGrid.SetChartObjAttributes(curveAttributesGray);
                        _yGrid.SetGridType(3);
                        _chartVu.AddChartObject(_yGrid);

                        _yGrid2 = new com.quinncurtis.chart2dwpf.ChartGrid(_xAxis, yAxis, 1, 1);
                        _yGrid2.SetChartObjAttributes(curveAttributesGray);
                        _yGrid2.SetGridType(3);
                        _chartVu.AddChartObject(_yGrid2);

                        // Fully transparent background with no outline.
                        Background background = new Background(pTransform, 0, System.Windows.Media.Color.FromArgb(0x00, 255, 255, 255));
                        background.ChartObjAttributes.LineFlag = false;
                        _chartVu.AddChartObject(background);
                    }
                    else
                    {
                        // Each further axis sits to the right of the time axis end, one plotSpace
                        // apart. For example, a span of 1000 with 4 children gives 1000/(4*1.85) ≈
                        // 135.1, so the axes for counter 1, 2 and 3 sit at max, max+135.1 and
                        // max+270.3. UpdateScale and OnZoomBackClick repeat this placement.
                        double plotSpace = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / ((_garphControlDefinition.Children.Count) * 1.85);
                        yAxis.SetAxisIntercept(_xAxis.GetAxisMax() + (counter - 1) * plotSpace);
                        yAxis.SetAxisTickDir(2);
                        _chartVu.AddChartObject(yAxis);
                    }
                    NumericAxisLabels yAxisLable = new NumericAxisLabels(yAxis);
                    yAxisLable.SetChartObjAttributes(curveAttributesGray);
                    yAxisLable.SetTextFont(_chartFont);
                    yAxisLable.CalcAutoAxisLabels();
                    _chartVu.AddChartObject(yAxisLable);


                    AxisTitle pHyAxisTitle = new AxisTitle(yAxis, _chartFont, _device.ResourceProvider.GetString(childItem.Label));
                    pHyAxisTitle.SetChartObjAttributes(curveAttributesGray);
                    // Only the titles of the stacked axes are nudged sideways.
                    if (counter > 0)
                    {
                        pHyAxisTitle.SetTextNudge(2.8, 00);
                    }
                    pHyAxisTitle.SetTextFont(_chartFont);
                    _chartVu.AddChartObject(pHyAxisTitle);

                    // Storing the transform only after its axis is built keeps the indices of
                    // _transformArray equal to axis order.
                    _transformArray[counter] = pTransform;
                    _yAxises.Add(childItem.Name, yAxis);
                    _yAxiseLabels.Add(childItem.Name, yAxisLable);
                    _yAxisTitleDictionary.Add(childItem.Name, pHyAxisTitle); //need along with the names on checkbox
                    _timeCordinateDictionary.Add(childItem.Name, pTransform);
                    ++counter;
                }
            }
            // This title relies on _xAxis from the first built item, so at least one item with a
            // DataItem must exist.
            AxisTitle _xAxisTitle = new AxisTitle(_xAxis, _chartFont, _device.ResourceProvider.GetString("res_TimestampHHMMSS"));
            _xAxisTitle.SetColor(Colors.Black);
            _xAxisTitle.SetTextFont(new ChartFont("Calibri", 10, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold));
            _chartVu.AddChartObject(_xAxisTitle);

            // Create a Custom Tooltip for Data Point Display in the ChartContainer Component
            CustomToolTip pDataPointToolTip = new CustomToolTip(this);
            // The tooltip, the object finder and the zoom handler are each registered on the chart
            // view as its current mouse listener, in that order.
            pDataPointToolTip.SetDataToolTipFormat(0);
            pDataPointToolTip.SetButtonMask(MouseButton.Left);
            pDataPointToolTip.SetEnable(true);
            _chartVu.SetCurrentMouseListener(pDataPointToolTip);

            //Custom class CustomFindObj 
            CustomFindObj pObjectFind = new CustomFindObj(this);
            pObjectFind.SetEnable(true);
            _chartVu.SetCurrentMouseListener(pObjectFind);
            com.quinncurtis.chart2dwpf.TimeCoordinates[] defaultTransforms = _transformArray;
            // The zoom handler receives every item transform, so all series zoom together.
            ChartZoom pZoom = new ChartZoom(_chartVu, defaultTransforms, true);
            pZoom.ArCorrectionMode = 1;
            pZoom.SetButtonMask(MouseButton.Left);
            pZoom.SetZoomYEnable(true);
            pZoom.SetZoomXEnable(true);
            pZoom.SetZoomXRoundMode(0);
            pZoom.SetZoomYRoundMode(0);
            pZoom.SetEnable(true);
            pZoom.InternalZoomStackProcesssing = true; // Force ChartZoom to perform it's own zoom stack processing
            pZoom.ArCorrectionMode = 0;
            // The ratio of 0.01 in each direction limits how small a zoomed range may be, relative
            // to the full range.
            pZoom.SetZoomRangeLimitsRatio(new Dimension(0.01, 0.01));
            _chartVu.SetCurrentMouseListener(pZoom);
            // Starting zoom-back range, overwritten by each plotted point.
            _scaleStartX = _xAxis.GetAxisMin();
            _scaleStopX = _xAxis.GetAxisMax();
        }

        // This event handlers initializes the dispatcher controler
        private void InitializeTimer()
        {
            // With a 1 ms interval, the dispatcher runs the next tick as soon as it can. Each tick
            // performs a full synchronous device read on the dispatcher thread.
            _dispatcherTimer.IsEnabled = false;
            _dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1);//polling interval
            _dispatcherTimer.Tick += Timer_Elapsed;
        }

        // This event handbler is call after a passed intervalle of time
        private void Timer_Elapsed(object sender, EventArgs e)
        {
            // Each tick reads every item in _itemsToRead at once. A read with a status that is not
            // good, or one that returns no collection, stops polling. Exceptions are logged and
            // the timer keeps running, so the next tick tries again.
            try
            {

                // Cleared first so that a failed read leaves no results from an earlier tick in
                // the fields.
                _itemValueResultCollection = null;
                _diagnosticInfoCollection = null;
                if (StatusCode.IsGood(_device.Read(new OperationContext(), _itemsToRead, out _itemValueResultCollection, out _diagnosticInfoCollection)) && _itemValueResultCollection != null)
                {
                    AddNewPoints(_itemValueResultCollection);
                }
                else
                {
                    StopPolling();
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred polling to read parameters", ex);
            }

        }

        /// <summary>
        /// Calling this while the timer already runs only refreshes the buttons. Otherwise the
        /// start time is reset and every item is marked collapsed, so its next sample builds a new
        /// dataset that replaces the previous run's data.
        /// </summary>
        public void StartPolling()
        {
            // The summary from the previous run is dropped.
            _viewModel.SummaryInfo = new List<InformationData>();
            //x data will start with current date time
            if (_dispatcherTimer != null)
            {
                // Only when the timer is off is the start time reset, each item collapsed and the
                // timer enabled. Point symbols are also recorded as off, so the next
                // OnPlotPointClick turns them on.
                if (_dispatcherTimer.IsEnabled == false)
                {
                    //record the time when polling first started
                    _pollingStartDate = ChartCalendar.Now;
                    foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
                    {
                        //when polling starts set shorty to isCollapsed True
                        ((ChartItemDefinition)childItem).IsCollapsed = true;
                    }
                    //start the polling
                    _dispatcherTimer.IsEnabled = true;
                    //check only once if plot point is on
                    _isPlotPointOn = false;

                }
            }
            // Buttons are enabled only when the background read did not refuse actuator operation.
            if (_isActuatorOperationAllowed)
            {
                _viewModel.IsOpenBtnEnable = true;
                _viewModel.IsCloseBtnEnable = true;
                _viewModel.IsStopBtnEnable = false;
            }
        }

        /// <summary>
        /// Disables the timer and every actuator button, turns off saving when no point was
        /// collected, and rebuilds the summary from the current datasets. Timer_Elapsed also calls
        /// this after a failed read.
        /// </summary>
        public void StopPolling()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.IsEnabled = false;
                _viewModel.IsOpenBtnEnable = false;
                _viewModel.IsCloseBtnEnable = false;
                _viewModel.IsStopBtnEnable = false;
                if (GetDataPointCount() == 0)
                {
                    _viewModel.DisableSaveDatasetButton();
                }
                if (_timeSimpleDatasetDictionary != null)
                {
                    GetSummaryData(_timeSimpleDatasetDictionary);
                }
            }
        }

        /// <summary>
        /// Builds one summary row per dataset, holding the localized label, sample count, minimum,
        /// maximum and an average rounded to two places. Each dataset holds at least the point it
        /// was created with. For example, samples 1, 2 and 4 give min 1, max 4 and average 2.33.
        /// </summary>
        public List<InformationData> GetSummaryData(Dictionary<string, TimeSimpleDataset> valuePairs)
        {
            _viewModel.SummaryInfo = new List<InformationData>();
            foreach (var keyValues in _timeSimpleDatasetDictionary)
            {
                var definition = _garphControlDefinition.Children?.Where(item => item.Name.Equals(keyValues.Key))?.FirstOrDefault() as ChartItemDefinition;
                // Only YData.Length values are copied from the buffer into the array used for the
                // statistics.
                int draggerCounter = keyValues.Value.YData.Length;
                var dataArray = new double[draggerCounter];
                Array.Copy(keyValues.Value.YData.DataBuffer, 0, dataArray, 0, draggerCounter);
                _viewModel.SummaryInfo.Add(new InformationData { ParameterName = _device.ResourceProvider.GetString(definition.Label), SampleCount = draggerCounter, Min = dataArray.Min(), Max = dataArray.Max(), Average = Math.Round(dataArray.Average(), 2) });

            }
            return _viewModel.SummaryInfo;
        }

        /// <summary>
        /// Add multiple new points to chart(grouped items into single read command).
        /// </summary>
        /// <param name="itemValueResultCollection"></param>
        private void AddNewPoints(ItemValueResultCollection itemValueResultCollection)
        {
            //Stop Open/Close operation on the actuator if Max/Min value reaches.
            if ((_viewModel.IsOpenOperation && _positionPercent >= 100 || (_viewModel.IsCloseOperation && _positionPercent <= 0)))
            {
                // The limit check uses the position from the previous tick, because the loop below
                // updates it. For example, while opening, a reading of 100.00 resets the buttons
                // on the following tick.
                _viewModel.IsOpenBtnEnable = true;
                _viewModel.IsCloseBtnEnable = true;
                _viewModel.IsStopBtnEnable = false;
            }

            // Every sample in one tick gets the same timestamp, graphDate. This keeps the series
            // aligned by index, which the tooltip relies on.
            if (itemValueResultCollection != null)
            {
                //x axis start value
                ChartCalendar graphDate = ChartCalendar.Now;
                // Status, mode and progress results update the view model and are not plotted. Any
                // other result whose value parses as a double is plotted, and a value that does
                // not parse is skipped for this tick.
                foreach (var itemValueResult in itemValueResultCollection)
                {
                    //Update the device status on widget
                    if (itemValueResult.Name.Equals(_deviceStatus))
                    {
                        // Convert.ToString turns a null value into an empty string, so here a null
                        // status shows as blank rather than Unknown.
                        _viewModel.DeviceStatus = Convert.ToString(itemValueResult.Value);
                    }
                    else if (itemValueResult.Name.Equals(_actuatorMode))
                    {
                        _viewModel.ActuatorMode = GetActuatorMode(itemValueResult.Value);
                    }
                    else if (!string.IsNullOrEmpty(_pstProgressStatusParameterName) && itemValueResult.Name.Equals(_pstProgressStatusParameterName) && Int32.TryParse(Convert.ToString(itemValueResult.Value), out int progressStatusValue))
                    {
                        if (rts_PVST_ProgressStatusEnumeration == null || rts_PVST_ProgressStatusEnumeration.Children == null || rts_PVST_ProgressStatusEnumeration.Children.Count <= 0)
                        {
                            _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString("res_Unknown");
                        }
                        else
                        {
                            var enumData = rts_PVST_ProgressStatusEnumeration.Children.Where(enumItem => ((EnumItemDefinition)enumItem).Value.Equals(progressStatusValue.ToString())).FirstOrDefault();
                            if (enumData is EnumItemDefinition)
                            {
                                _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString(((EnumItemDefinition)enumData).Label.ToString());
                            }
                        }
                    }
                    else
                    {
                        //try to convert value, in case if readed value is bad, skip that 
                        double val;
                        // Parsing goes through the value's string form, so both numeric and text
                        // results are accepted.
                        if (itemValueResult != null && Double.TryParse(Convert.ToString(itemValueResult.Value), out val))
                        {
                            //Update position percentage on widget.
                            if (itemValueResult.Name.Equals("VA_PositionPercentage"))
                            {
                                // Position is tracked here only when it is one of the chart items,
                                // because only those names and the extra status names are in the
                                // polling read list.
                                _positionPercent = val;
                                _viewModel.PositionPercent = $"{_positionPercent:0.00}%";
                            }
                            // The value is plotted under its own name, so every parsed result must
                            // be a chart item with a transform. The first sample of a collapsed
                            // item starts its series.
                            PlotNewDataPoint(_pollingStartDate, itemValueResult.Name, graphDate, val);
                        }
                    }
                }
                // Scales are recalculated once per tick, after all points have been added.
                UpdateScale();
            }
        }
        /// <summary>
        /// Turns a raw mode value into a text label. HART and Fieldbus map codes to Remote, Local
        /// and Stop, while unknown codes and other protocols return the value's string form. A null
        /// value returns Unknown.
        /// </summary>
        private string GetActuatorMode(object value)
        {
            string returnString = string.Empty;
            if (value == null)
            {
                return "Unknown";
            }
            if (_device.Identity.ProtocolType.Equals("HART"))
            {
                if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                {
                    // For these two models with these two software revisions, the HART codes
                    // differ: 4 means Remote and 2 means Stop. The general HART table below maps 1
                    // to Remote and 4 to Stop, and any other revision falls through to it.
                    if (_device.Identity.SoftwareRevision.Equals(36866) || _device.Identity.SoftwareRevision.Equals(36867))
                    {
                        switch (value.ToString())
                        {
                            case "4":
                                returnString = "Remote";
                                break;
                            case "1":
                                returnString = "Local";
                                break;
                            case "2":
                                returnString = "Stop";
                                break;
                            default:
                                returnString = Convert.ToString(value);
                                break;

                        }
                        return returnString;
                    }
                }
                switch (value.ToString())
                {
                    case "1":
                        returnString = "Remote";
                        break;
                    case "2":
                        returnString = "Local";
                        break;
                    case "4":
                        returnString = "Stop";
                        break;
                    default:
                        returnString = Convert.ToString(value);
                        break;

                }
            }
            else if (_device.Identity.ProtocolType.Equals("Fieldbus"))
            {
                switch (value.ToString())
                {
                    case "0":
                        returnString = "Remote";
                        break;
                    case "1":
                        returnString = "Local";
                        break;
                    case "2":
                        returnString = "Stop";
                        break;
                    default:
                        returnString = Convert.ToString(value);
                        break;

                }
            }
            else
            {
                returnString = Convert.ToString(value);
            }
            return returnString;
        }

        /// <summary>
        /// This method insert a new data point at the end of the doubles collection and plot it
        /// </summary>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        public void PlotNewDataPoint(ChartCalendar startDateTime, string chartItemName, ChartCalendar xValue, double yValue)
        {
            // chartItemName must have a transform from InitializeChart; otherwise the dictionary
            // lookup throws.
            TimeCoordinates transform = _timeCordinateDictionary[chartItemName];
            // The time scale start is pinned to the polling start on every call, so the left edge
            // stays at the moment polling began.
            transform.SetTimeScaleStart(startDateTime);

            //get current chart config definition
            var chartItemDefinition = _garphControlDefinition.Children?.Where(item => item.Name.Equals(chartItemName))?.FirstOrDefault() as ChartItemDefinition;

            // For a collapsed item the series is rebuilt, with its first point at the polling
            // start time rather than at xValue. The item is then marked as having data.
            if (chartItemDefinition != null && chartItemDefinition.IsCollapsed)
            {
                InitializeDatasetAndLineMarker(chartItemDefinition.Name, chartItemDefinition.LineColor, transform, startDateTime, yValue);
                ((ChartItemDefinition)chartItemDefinition).IsCollapsed = false;
            }
            else
            {
                // Otherwise the point is appended, and the item's transform is rescaled to fit its
                // data.
                var dataset = _timeSimpleDatasetDictionary[chartItemName];
                dataset.AddTimeDataPoint(xValue, yValue);
                transform.AutoScale(dataset, 1, 2);
            }
            //Store X min & X max value, which will be used while zooming out
            _scaleStartX = transform.ScaleStartX;
            _scaleStopX = transform.ScaleStopX;
        }
        /// <summary>
        /// Refreshes every axis after new data or a grid change. CalcAutoAxis recomputes tick
        /// spacing, so the current tick space and minor tick count are saved first and set back
        /// afterwards.
        /// </summary>
        public void UpdateScale()
        {
            //Y scale will  be update seprately for each series
            int counter = 0;
            foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
            {
                if (_yAxises != null && _yAxises.ContainsKey(childItem.Name))
                {
                    if (_yAxiseLabels != null && _yAxiseLabels.ContainsKey(childItem.Name))
                    {
                        LinearAxis axis = _yAxises[childItem.Name];
                        double tickSpace = axis.AxisTickSpace;
                        int minorPerMajor = axis.AxisMinorTicksPerMajor;
                        // The axis's own range is written back to its scale before recalculation.
                        axis.ChartObjScale.SetScaleY(axis.AxisMin, axis.AxisMax);
                        axis.CalcAutoAxis();
                        axis.SetAxisTickSpace(tickSpace);
                        axis.SetAxisMinorTicksPerMajor(minorPerMajor);
                        //For multiple axis update x axis start & end points for each Axis object
                        if (counter > 0)
                        {
                            // Stacked axes are placed again at their offsets, because the time
                            // range may have grown since the last tick.
                            double plotSpace = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / ((_garphControlDefinition.Children.Count) * 1.85);
                            axis.SetAxisIntercept(_xAxis.GetAxisMax() + (counter - 1) * plotSpace);
                            axis.SetAxisTickDir(2);
                        }
                        else
                        {
                            // The pass for the first child also recalculates the time axis and its
                            // labels.
                            _xAxis.CalcAutoAxis();
                            _xAxisLabel.SetAxisLabelsFormat(5);
                            _xAxisLabel.CalcAutoAxisLabels();
                        }
                    }
                }
                // counter advances for every child, including ones with no axis, so each axis's
                // offset follows the child's position in the definition.
                ++counter;
            }
            _chartVu.UpdateDraw();
        }
        /// <summary>
        /// Opens the axis dialog for a clicked axis and stores its values for CustomFindObj. The
        /// chart item is found by colour: an axis colour string such as #FF1E90FF becomes #1E90FF
        /// and must equal the item's LineColor exactly. When several items share that colour, the
        /// first one is used.
        /// </summary>
        public void InvokeSetAxisProperty(LinearAxis YAxis)
        {
            // The flag is reset first, so a cancelled dialog or an invalid range leaves nothing to
            // apply.
            _setYAxisProperty = false;
            string colorCode = Convert.ToString(YAxis.LineColor).Replace("#FF", "#");
            var chartItemDefinition = _garphControlDefinition.Children?.Where(item => ((ElementDefinition)item as ChartItemDefinition).LineColor.Equals(colorCode)).FirstOrDefault() as ChartItemDefinition;
            var setAxisProperty = new SetAxisProperties(_device, chartItemDefinition, YAxis);
            if (setAxisProperty.ShowDialog().Value)
            {
                YaxisPropertiesModel yAxisProperties = setAxisProperty.GetYAxisProperty();
                if (yAxisProperties.MinimumValue < yAxisProperties.MaximumValue)
                {
                    _yAxisMinValue = yAxisProperties.MinimumValue;
                    _yAxisMaxValue = yAxisProperties.MaximumValue;
                    _yAxisLineThickness = yAxisProperties.LineThicknessValue;
                    _yAxisTickSpace = yAxisProperties.AxisTickSpaceValue;
                    _yAxisMinorTickPerMajor = yAxisProperties.MinorTicksPerMajorValue;
                    _setYAxisProperty = true;
                }
            }
        }
        /// <summary>
        /// Returns the dictionary itself, not a copy, so changes made by callers affect the chart.
        /// </summary>
        public Dictionary<string, TimeSimpleDataset> GetDataset()
        {
            return _timeSimpleDatasetDictionary;
        }
        /// <summary>
        /// Clear all data points (Dont just delete the array items, empty/Null array could become a problem on the paint/redraw loop)
        /// </summary>
        public void ClearAllDataPoints()
        {
            // Points are deleted from the front, one at a time, until each dataset is empty. The
            // line plots on the chart keep referring to these datasets until
            // InitializeDatasetAndLineMarker replaces them on the next sample.
            foreach (KeyValuePair<string, TimeSimpleDataset> item in _timeSimpleDatasetDictionary)
            {
                string key = item.Key;
                TimeSimpleDataset dataSet = item.Value;

                if (dataSet != null && dataSet.NumberDatapoints > 0)
                {
                    while (dataSet.NumberDatapoints > 0)
                    {
                        dataSet.DeleteTimeDataPoint(0);
                    }
                }
            }
            if (_timeSimpleDatasetDictionary != null)
            {
                // After clearing, every item is marked collapsed so the next PlotNewDataPoint
                // rebuilds its dataset.
                _timeSimpleDatasetDictionary.Clear();
                foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
                {
                    childItem.IsCollapsed = true;
                }
            }
            // The redraw shows the emptied series straight away.
            _chartVu.UpdateDraw();
        }
        /// <summary>
        /// Toggles point symbols on every line plot. It does nothing when the definition has no
        /// items.
        /// </summary>
        public void OnPlotPointClick()
        {
            if (_garphControlDefinition != null && _garphControlDefinition.Children.Count > 0)
            {
                if (_isPlotPointOn)
                {
                    //setting the symbol value to 0 will hide the plot points
                    SetLineMarkerSymbol(0);
                    _isPlotPointOn = false;
                }
                else
                {
                    //setting the symbol value to 11 will show the plot points
                    SetLineMarkerSymbol(11);
                    _isPlotPointOn = true;
                }
            }
        }
        /// <summary>
        /// Restores the time range saved by the last PlotNewDataPoint and each item's default y
        /// range, resets tick settings to their defaults and restacks the axes. When a default does
        /// not parse, TryParse leaves min or max at 0. That 0 goes into the axis scale, while the
        /// transform keeps its previous value.
        /// </summary>
        public void OnZoomBackClick()
        {
            int counter = 0;
            foreach (ChartItemDefinition childItem in _garphControlDefinition.Children)
            {
                TimeCoordinates transform = _timeCordinateDictionary[childItem.Name];
                LinearAxis axis = _yAxises[childItem.Name];
                transform.SetScaleStartX(_scaleStartX);
                if (Double.TryParse(childItem.DefaultMinimum, out double min))
                {
                    transform.SetScaleStartY(min);
                }
                transform.SetScaleStopX(_scaleStopX);
                if (Double.TryParse(childItem.DefaultMaximum, out double max))
                {
                    transform.SetScaleStopY(max);
                }

                axis.ChartObjScale.SetScaleY(min, max);
                axis.CalcAutoAxis();
                axis.SetAxisTickSpace(Convert.ToDouble(childItem.DefaultAxisTickSpace));
                axis.SetAxisMinorTicksPerMajor(childItem.DefaultMinorTicksPerMajor);
                //For multiple axis update x axis start & end points for each Axis object
                if (counter > 0)
                {
                    double plotSpace = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / ((_garphControlDefinition.Children.Count) * 1.85);
                    axis.SetAxisIntercept(_xAxis.GetAxisMax() + (counter - 1) * plotSpace);
                    axis.SetAxisTickDir(2);
                }
                else
                {
                    _xAxis.CalcAutoAxis();
                    // Zoom back sets label format 3, where UpdateScale and InitializeChart set 5.
                    _xAxisLabel.SetAxisLabelsFormat(3);
                    _xAxisLabel.CalcAutoAxisLabels();
                }
                ++counter;
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Opens the dialog for all axes at once and applies each entry whose maximum is above its
        /// minimum. Entries whose name has no axis are ignored.
        /// </summary>
        public void OnSetAxisPropertyClick()
        {
            var setAxisProperty = new SetAxisProperties(_device, _garphControlDefinition, _yAxises);
            if (setAxisProperty.ShowDialog().Value)
            {
                foreach (KeyValuePair<string, YaxisPropertiesModel> kvp in setAxisProperty.YaxisPropertyModelDictionary)
                {
                    YaxisPropertiesModel YAxisProperties = kvp.Value;
                    if (YAxisProperties != null && YAxisProperties.MaximumValue > YAxisProperties.MinimumValue)
                    {
                        if (_yAxises != null)
                        {
                            if (_yAxises.ContainsKey(kvp.Key))
                            {
                                LinearAxis axis = _yAxises[kvp.Key];
                                axis.ChartObjScale.SetScaleY(YAxisProperties.MinimumValue, YAxisProperties.MaximumValue);
                                // Intercept and tick direction are saved before CalcAutoAxis and
                                // set back after the new settings, so the axis stays in its
                                // stacked position.
                                var yInt = axis.AxisIntercept;
                                var yDir = axis.AxisTickDir;
                                axis.CalcAutoAxis();
                                axis.SetLineWidth(YAxisProperties.LineThicknessValue);
                                axis.SetAxisTickSpace(YAxisProperties.AxisTickSpaceValue);
                                axis.SetAxisMinorTicksPerMajor(YAxisProperties.MinorTicksPerMajorValue);
                                axis.SetAxisIntercept(yInt);
                                axis.SetAxisTickDir(yDir);
                            }
                        }
                    }
                }
                // The time axis is recalculated once, after all axes have been updated.
                _xAxis.CalcAutoAxis();
                _chartVu.UpdateDraw();
            }
        }
        /// <summary>
        /// Applies the symbol to every existing line plot. An item with no sample yet has no plot
        /// and is not affected.
        /// </summary>
        private void SetLineMarkerSymbol(int symbolValue)
        {
            foreach (SimpleLineMarkerPlot item in _simpleLineMarkerPlotDictionary.Values)
            {
                item.SetLineMarkerSymbol(symbolValue);
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Cycles the grid value through 0, 1 and 2. The first three clicks pass 0, 1 and 2; the
        /// fourth finds 3, resets it to 0 and starts the cycle again.
        /// </summary>
        public void OnGridClick()
        {
            if (_addGridLines > 2)
            {
                _addGridLines = 0;
            }
            UpdateGridType(_addGridLines);
            ++_addGridLines;
        }
        /// <summary>
        /// Value 2 gives all four grids type 3, the type InitializeChart starts with. Values 0 and
        /// 1 set the first grid of each pair to 0 and the second to the given value.
        /// </summary>
        private void UpdateGridType(int gridValue)
        {
            if (gridValue == 2)
            {
                _xGrid.SetGridType(3);
                _xGrid2.SetGridType(3);
                _yGrid.SetGridType(3);
                _yGrid2.SetGridType(3);
            }
            else
            {
                _xGrid.SetGridType(0);
                _xGrid2.SetGridType(gridValue);
                _yGrid.SetGridType(0);
                _yGrid2.SetGridType(gridValue);
            }

            // Colour and dash style are set on every call, so the solid-and-dotted pairing holds
            // for any value.
            _xGrid.LineColor = _xGrid2.LineColor = _yGrid.LineColor = _yGrid2.LineColor = System.Windows.Media.Colors.LightGray;
            _xGrid.LineStyle = _yGrid.LineStyle = DashStyles.Solid;
            _xGrid2.LineStyle = _yGrid2.LineStyle = DashStyles.Dot;
            // UpdateScale also redraws the chart.
            UpdateScale();
        }

        #endregion

        #region overlay Chart functions not used for this component
        /// <summary>
        /// The overlay operations throw NotSupportedException, so callers must not use them with
        /// this chart.
        /// </summary>
        public void ClearAllOverlayDataPoints()
        {
            throw new NotSupportedException();
        }
        public void HighlightOverlayLines(int overlayHighlightCounter, bool IsHighlightOverlay, double overlayLineThickness)
        {
            throw new NotSupportedException();
        }
        public void PlotOverlayData(List<TrendAnalysisData> overlayDataCollection, double overlayLineThickness)
        {
            throw new NotSupportedException();
        }


        #endregion
        /// <summary>
        /// Exports the samples as a table: a timestamp column, then one column per dataset named by
        /// its localized label. Columns have no declared type, so cells hold strings. Returns null
        /// when the definition has no items.
        /// </summary>
        public DataTable GetDataTable()
        {
            if (_garphControlDefinition.Children.Count > 0)
            {
                DataTable dt = new DataTable();
                Dictionary<string, double[]> valueCollection = new Dictionary<string, double[]>();
                // Placeholder array, replaced by the times of the first non-empty dataset. If no
                // dataset has data, chartCount stays 0 and no rows are built.
                ChartCalendar[] xData = new ChartCalendar[10];
                int index = 0;
                int chartCount = 0;
                string timestamp = _device.ResourceProvider.GetString("res_TimestampHHMMSS");
                dt.Columns.Add(timestamp);

                foreach (KeyValuePair<string, TimeSimpleDataset> item in _timeSimpleDatasetDictionary)
                {
                    string parameterName = item.Key;
                    // Datasets with no matching definition are left out of the table.
                    var definition = _garphControlDefinition.Children?.Where(cnfitem => cnfitem.Name.Equals(parameterName))?.FirstOrDefault() as ChartItemDefinition;
                    if (definition != null)
                    {
                        TimeSimpleDataset dataSet = item.Value;
                        string label = _device.ResourceProvider.GetString(definition.Label);
                        valueCollection.Add(label, dataSet.GetYData());
                        dt.Columns.Add(label);
                        // index only records that the source of the time column has been chosen;
                        // it goes from 0 to 1 once.
                        if (index == 0)
                        {
                            if (dataSet.NumberDatapoints > 0)
                            {
                                //one time initialization
                                xData = dataSet.GetTimeXData();
                                chartCount = dataSet.NumberDatapoints;
                                ++index;
                            }
                        }

                    }

                }
                for (int i = 0; i < chartCount; i++)
                {
                    DataRow dr = dt.NewRow();
                    // Rows follow the first series with data; a shorter series leaves its cells
                    // empty past its last sample.
                    dr[timestamp] = xData[i].DateTimeValue;
                    foreach (KeyValuePair<string, double[]> item in valueCollection)
                    {
                        if (i < item.Value.Length)
                        {
                            dr[item.Key] = item.Value[i];
                        }
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            return null;
        }
        /// <summary>
        /// Always returns null; this chart has no overlay tables.
        /// </summary>
        public List<DataTable> GetOverlayDataTableList()
        {
            return null;
        }

        #region INNER CLASS CUSTOM TOOLTIP 
        /// <summary>
        /// A custom Tooltip to display collective values based on the x value
        /// </summary>
        private class CustomToolTip : DataToolTip
        {
            /// <summary>
            /// Owning chart, whose dictionaries supply the values shown in the tooltip.
            /// </summary>
            private readonly TimeMultiAxesChart _currentInstance;
            /// <summary>
            /// Vertical marker drawn at the clicked time; OnMouseUp removes it.
            /// </summary>
            private Marker _marker;
            public CustomToolTip(TimeMultiAxesChart component) : base(component._chartVu)
            {
                _currentInstance = component;
            }

            /// <summary>
            /// Removing the marker on mouse up means the time line shows only while the button is
            /// held.
            /// </summary>
            public override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs mouseevent)
            {
                base.OnMouseUp(mouseevent);
                if (_marker != null)
                {
                    _marker.RemoveFromDrawingSurface();
                }
                GetChartObjComponent().UpdateDraw();
            }
            /// <summary>
            /// Show all values along with he x axis point
            /// </summary>
            /// <param name="mouseBtnEventArgs"></param>
            public override void OnMouseDown(MouseButtonEventArgs mouseBtnEventArgs)
            {
                Point2D point = new Point2D();
                point.SetLocation(mouseBtnEventArgs.GetPosition(_currentInstance._chartVu).X, mouseBtnEventArgs.GetPosition(_currentInstance._chartVu).Y);
                // * Call the OnMouseDown() method of the parent class which calculates
                // * object values for Center, X Value, Y Value, Nearest Point, Point Difference,
                // * etc.
                base.OnMouseDown(mouseBtnEventArgs);
                // Nothing is shown unless the base class found a plot near the click and at least
                // one dataset and transform exist.
                if (GetSelectedPlotObj() != null)
                {
                    if (_currentInstance._timeCordinateDictionary != null && _currentInstance._timeSimpleDatasetDictionary != null)
                    {
                        if (_currentInstance._timeCordinateDictionary.Count > 0 && _currentInstance._timeSimpleDatasetDictionary.Count > 0)
                        {
                            // The nearest index comes from the clicked plot and is applied to
                            // every series, which assumes all datasets share the same sample
                            // timestamps; series shorter than the index are left out.
                            int nearestIndex = GetNearestPoint().GetNearestPointIndex();
                            // Get the Physical Coordinates of the Selected Chart Object.
                            PhysicalCoordinates pcoord = GetSelectedCoordinateSystem();
                            ChartCalendar timeScale = ((TimeSimpleDataset)GetSelectedPlotObj().GetDataset()).GetTimeXDataValue(nearestIndex);
                            // The marker is placed on the first transform in the dictionary, at
                            // the clicked time in milliseconds.
                            _marker = new Marker(_currentInstance._timeCordinateDictionary.FirstOrDefault().Value, 4, timeScale.GetCalendarMsecs(), 0.0, 0.5, 1);
                            TimeLabel tmlabel = new TimeLabel(pcoord, timeScale, 5);
                            int datasetCount = 0;

                            // One slot holds the timestamp line and one holds each dataset. Slots
                            // for hidden series, or for series shorter than the index, stay null
                            // and add no text.
                            string[] strings = new string[_currentInstance._timeSimpleDatasetDictionary.Count + 1];

                            foreach (var item in _currentInstance._timeSimpleDatasetDictionary)
                            {


                                LinearAxis LinearAxis = null;
                                if (_currentInstance._yAxises.TryGetValue(item.Key, out LinearAxis))
                                {
                                    // Only series whose axis is visible and that have a sample at
                                    // this index are listed.
                                    if (LinearAxis.ChartObjEnable == 1 && nearestIndex < item.Value.NumberDatapoints)
                                    {
                                        string dataStr = ChartSupport.NumToString(item.Value[nearestIndex].Y, 1, 1, "");
                                        // The timestamp line is written when the first listed
                                        // series is found.
                                        if (datasetCount == 0)
                                        {
                                            strings[datasetCount] = _currentInstance._device.ResourceProvider.GetString("res_TimestampHHMMSS") + " = " + tmlabel.GetTextString();
                                        }
                                        var definition = _currentInstance._garphControlDefinition.Children?.Where(child => child.Name == item.Key)?.FirstOrDefault() as ChartItemDefinition;
                                        strings[++datasetCount] = _currentInstance._device.ResourceProvider.GetString(definition.Label) + " = " + dataStr;
                                    }
                                }

                            }

                            // Slots are joined with newlines, with none after the last slot. For
                            // example, a timestamp plus two values gives three lines.
                            string newstr = strings[0] + "\n";
                            for (int i = 1; i < strings.Length; i++)
                            {
                                newstr += strings[i];
                                if (i != strings.Length - 1)
                                {
                                    newstr += "\n";
                                }
                            }




                            // Tooltip styling is applied again on every click, before drawing.
                            this.TextTemplate.SetTextBgColor((System.Windows.Media.Color)ColorConverter.ConvertFromString("#F6F6F6"));
                            this.TextTemplate.TextFont = new ChartFont("Calibri", 10, System.Windows.FontStyles.Italic, System.Windows.FontWeights.Normal);
                            this.TextTemplate.SetTextNudge(50, -5);
                            this.LineStyle = DashStyles.Dot;
                            this.CustomToolTipString = newstr;
                            this.TooltipMaxWidth = 200;

                            Draw();

                            // The marker is bound to the chart view before it is drawn.
                            this._marker.ChartObjComponent = _currentInstance._chartVu;
                            _marker.Draw();

                        }
                    }
                }

            }

        }

        #endregion
        #region INNER CLASS CUSTOM FIND OBJ 
        /// <summary>
        /// A custom class to display a customized UI on selecting the Y axis, where a used can set/reset the scale of the particular axis
        /// </summary>
        private class CustomFindObj : FindObj
        {
            /// <summary>
            /// Owning chart, used to open the axis dialog and to read the values it stored.
            /// </summary>
            private readonly TimeMultiAxesChart currentObj;
            public CustomFindObj(TimeMultiAxesChart component) : base(component._chartVu)
            {
                currentObj = component;
            }

            /// <summary>
            /// Clicking a parameter axis opens its dialog. When the dialog is accepted, the new
            /// range, line width and tick settings are applied while the intercept and tick
            /// direction are kept, and the chart is redrawn. Clicking any other object only
            /// redraws.
            /// </summary>
            public override void OnClick(System.Windows.Input.MouseButtonEventArgs mouseEvent)
            {
                base.OnClick(mouseEvent);
                GraphObj foundGraph = GetSelectedObject();
                if (foundGraph != null)
                {
                    LinearAxis yAxis = foundGraph as LinearAxis;
                    if (yAxis != null && yAxis.AxisType == 1)
                    {
                        //native .NET UI class to change scale
                        currentObj.InvokeSetAxisProperty(yAxis);
                        if (currentObj._setYAxisProperty)
                        {
                            yAxis.ChartObjScale.SetScaleY(currentObj._yAxisMinValue, currentObj._yAxisMaxValue);
                            var yInt = yAxis.AxisIntercept;
                            var yDir = yAxis.AxisTickDir;
                            yAxis.CalcAutoAxis();
                            yAxis.SetLineWidth(currentObj._yAxisLineThickness);
                            yAxis.SetAxisTickSpace(currentObj._yAxisTickSpace);
                            yAxis.SetAxisMinorTicksPerMajor(currentObj._yAxisMinorTickPerMajor);
                            yAxis.SetAxisIntercept(yInt);
                            yAxis.SetAxisTickDir(yDir);
                            currentObj._xAxis.CalcAutoAxis();
                            currentObj._chartVu.UpdateDraw();
                        }
                    }
                    GetChartObjComponent().UpdateDraw();
                }
            }
        }

        #endregion
        /// <summary>
        /// Returns the point count of the first non-empty dataset, not a total. It returns 0 when
        /// there are no datasets or all are empty, and StopPolling uses that 0 to disable saving.
        /// </summary>
        public int GetDataPointCount()
        {
            int count = 0;
            if (_timeSimpleDatasetDictionary != null && _timeSimpleDatasetDictionary.Count > 0)
            {
                foreach (KeyValuePair<string, TimeSimpleDataset> item in _timeSimpleDatasetDictionary)
                {
                    string key = item.Key;
                    TimeSimpleDataset dataSet = item.Value;
                    if (dataSet.NumberDatapoints > 0)
                    {
                        count = dataSet.NumberDatapoints;
                        break;
                    }
                }
            }
            else
            {
                count = 0;
            }
            return count;
        }
    }
}
