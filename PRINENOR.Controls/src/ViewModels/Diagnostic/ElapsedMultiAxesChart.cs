/*
 * Draws a live elapsed-time chart for a device. Each chart item gets its own vertical axis and
 * coordinate system, and all of them share one horizontal time axis in seconds. The constructor
 * drops items whose feature set does not match, builds the list of parameters to read, adds one
 * check box per item, creates the axes, grids, mouse listeners and zoom, and prepares a disabled
 * timer. After StartPolling, each tick reads the device and AddNewPoints either sends a value to
 * the view model's status text or appends it to the item's dataset, then UpdateScale redraws.
 * Polling ends through StopPolling, which re-reads the status and fills the summary. Every
 * per-item object is kept in dictionaries keyed by the chart item name; overlay reference runs and
 * the table exports use these same keys.
 */
using DPI;
using DPI.Common;
using DPI.Configuration;
using DPI.Data;
using DPI.FF;
using DPI.Network;
using com.quinncurtis.chart2dwpf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PRINENOR.Controls.Views.Diagnostic;

namespace PRINENOR.Controls.ViewModels.Diagnostic
{
    /// <summary>
    /// This class is used to plot the elapsed time multi-axis graph.
    /// </summary>
    internal class ElapsedMultiAxesChart : IBasicChartOperations
    {
        /// <summary>
        /// Used for chart
        /// </summary>
        private ChartView _chartVu;
        /// <summary>
        /// Holds one check box per chart item, with the item name as its Tag; other methods look up
        /// a box by Tag to learn whether that item is shown.
        /// </summary>
        private WrapPanel _wrapPannel;
        /// <summary>
        /// The single horizontal time axis. It is built on the first item's coordinate system, and
        /// the spacing of the other vertical axes is derived from its range.
        /// </summary>
        private com.quinncurtis.chart2dwpf.LinearAxis _xAxis;
        private NumericAxisLabels _xAxisLabel;
        private ChartGrid _xGrid;
        /// <summary>
        /// Each grid direction has two grids. UpdateGridType gives the first of each pair a solid
        /// style and the second a dotted style, and sets their types separately.
        /// </summary>
        private ChartGrid _xGrid2;
        private ChartGrid _yGrid;
        private ChartGrid _yGrid2;

        /// <summary>
        /// Holds one coordinate system per created axis, in creation order, and is handed to
        /// ChartZoom so that one drag rescales every item together.
        /// </summary>
        private CartesianCoordinates[] _transformArray;
        private DeviceUI _device;
        private DiagnosticWidgetViewModel _viewModel;

        /// <summary>
        /// This field and the next two, together with _yAxisMinValue and _yAxisMaxValue, hold the
        /// values confirmed in the single-axis dialog by InvokeSetAxisProperty; CustomFindObj reads
        /// them right after the dialog closes.
        /// </summary>
        private double _yAxisTickSpace = 2.0;
        private int _yAxisMinorTickPerMajor = 10;
        private double _yAxisLineThickness = 1.0;
        /// <summary>
        /// Sets the starting time window of 0 to 20 seconds. When a point's elapsed time goes past
        /// the stop value, PlotNewDataPoint starts autoscaling that item.
        /// </summary>
        private double _xAxisStartValue = 0;
        private double _xAxisStopValue = 20;
        /// <summary>
        /// The name of the chart item ties each item's axis, labels, title, coordinates, live plot
        /// and dataset together across these dictionaries.
        /// </summary>
        private Dictionary<string, com.quinncurtis.chart2dwpf.LinearAxis> _yAxises;
        private Dictionary<string, NumericAxisLabels> _yAxiseLabels;
        private Dictionary<string, CartesianCoordinates> _cartesianCordinateDictionary;
        private Dictionary<string, SimpleLineMarkerPlot> _simpleLineMarkerPlotDictionary;
        private Dictionary<string, SimpleDataset> _simpleDatasetDictionary;
        /// <summary>
        /// These are lists, not dictionaries, because one parameter name appears once for each
        /// overlaid reference run. HighlightOverlayLines and GetOverlayDataTableList treat both
        /// lists as consecutive blocks with one entry per chart item.
        /// </summary>
        private List<KeyValuePair<string, SimpleDataset>> _overlaySimpleDatasetList;
        private List<KeyValuePair<string, SimpleLineMarkerPlot>> _overlaySimpleLineMarkerPlotList;
        private Dictionary<string, AxisTitle> _yAxisTitleDictionary;
        /// <summary>
        /// Polled on every tick: one entry per chart item name, the extra status parameters, and,
        /// while it is added, the partial stroke test status parameter.
        /// </summary>
        private DPI.Data.ItemCollection _itemsToRead;
        private ItemValueResultCollection _itemValueResultCollection;
        private DiagnosticInfoCollection _diagnosticInfoCollection;
        private GraphControlDefinition _garphControlDefinition;
        /// <summary>
        /// Time zero for the elapsed-seconds x values; it is reset by StartPolling.
        /// </summary>
        private DateTime _pollingStartTime;
        private bool _isPlotPointOn;
        /// <summary>
        /// Counts grid button clicks and cycles through 0, 1 and 2 in OnGridClick.
        /// </summary>
        private int _addGridLines;
        /// <summary>
        /// The last polled position percentage; AddNewPoints compares it with 100 and 0 to detect
        /// the end of an open or close operation.
        /// </summary>
        private double _positionPercent;
        private BackgroundWorker _bgThread;
        /// <summary>
        /// Maps progress status numbers to label resource keys. It is loaded only for RTS devices,
        /// so it stays null for every other device.
        /// </summary>
        private EnumerationDefinition rts_PVST_ProgressStatusEnumeration;
        /// <summary>
        /// The x range that OnZoomBackClick restores. PlotNewDataPoint updates it after each point,
        /// so zooming back returns to the latest automatic range and not to the first 20 seconds.
        /// </summary>
        private double _scaleStartX;
        private double _scaleStopX;

        /// <summary>
        /// These parameter names are chosen per device by AddExtraParametersToRead. An empty string
        /// means the value is not read and no result can match it.
        /// </summary>
        private string _deviceStatus = String.Empty;
        private string _actuatorMode = String.Empty;
        /// <summary>
        /// Counts the ticks on which an end-of-operation condition held. It starts at 1 and is
        /// reset only by StartPolling, so the condition does not have to hold on consecutive ticks.
        /// </summary>
        private int _conditionCounter = 1;
        /// <summary>
        /// _pstStatusParameterName is set by AddPSTStatusParameter. _pstStatusParameterValue is -1
        /// before any read, 1 while the device reports the test as running, and 0 otherwise; a 0
        /// during a test operation counts toward stopping.
        /// </summary>
        private string _pstStatusParameterName = String.Empty;
        private int _pstStatusParameterValue = -1;
        private string _pstProgressStatusParameterName = String.Empty;
        /// <summary>
        /// Makes the write-access limits be read only once per instance, on the first background
        /// status read, and not again after each StopPolling.
        /// </summary>
        private bool _isScreenLoadedForFirstTime = true;

        /// <summary>
        /// Used for timer events.
        /// </summary>
        private DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Used for chart
        /// </summary>
        private ChartFont _chartFont;

        /// <summary>
        /// Set to true by InvokeSetAxisProperty only when its dialog is confirmed with a minimum
        /// below the maximum; CustomFindObj applies the stored values only in that case.
        /// </summary>
        private bool _setYAxisProperty;
        private double _yAxisMinValue;
        private double _yAxisMaxValue;

        #region Constructor

        /// <summary>
        /// The order matters. InitializeProperties creates the dictionaries and the read list that
        /// AddCheckBoxes and InitializeChart use, and InitializeTimer only attaches the handler and
        /// leaves the timer disabled until StartPolling.
        /// </summary>
        public ElapsedMultiAxesChart(ChartView chartvu, WrapPanel wrapPannel, GraphControlDefinition graphControlDefinition, DeviceUI device, DiagnosticWidgetViewModel viewModel)
        {
            #region Check whether the property exist or permitted as per the FeatureSet

            // With no device or no chart items, the constructor returns before assigning anything,
            // so the instance has no chart objects, timer or read list.
            if (device == null || graphControlDefinition == null || graphControlDefinition.Children == null || graphControlDefinition.Children.Count <= 0)
            {
                return;
            }

            // The loop runs over a copy made by ToList, so RemoveElement can change Children
            // without disturbing the enumeration.
            foreach (ChartItemDefinition item in graphControlDefinition.Children.ToList())
            {
                // Items without an IncludeIf condition are always kept; the others are kept only
                // when the device's feature set matches the condition.
                if (!string.IsNullOrWhiteSpace(item.IncludeIf))
                {
                    if (!device.IsFeatureSetMatch(item.IncludeIf))
                    {
                        graphControlDefinition.RemoveElement(item);
                    }
                }
            }
            #endregion

            _garphControlDefinition = graphControlDefinition;
            _dispatcherTimer = new DispatcherTimer();
            _chartVu = chartvu;
            _wrapPannel = wrapPannel;
            _device = device;
            _viewModel = viewModel;

            // The status values beside the chart are read only for a live device, not when a
            // database node is selected.
            if (_device != null && !_device.IsDataBaseNodeSelected)
            {
                ReadExtaParameterBgThread();
            }

            InitializeProperties();
            AddCheckBoxes();
            InitializeChart();
            InitializeTimer();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the status parameters shown beside the chart on a background worker.
        /// </summary>
        private void ReadExtaParameterBgThread()
        {
            // A new worker is created on each call. StopPolling calls this again, so the status is
            // refreshed after every run.
            _bgThread = new BackgroundWorker();
            _bgThread.WorkerSupportsCancellation = true;
            _bgThread.DoWork += new DoWorkEventHandler(OnDoWork_ReadExtraParameters);
            _bgThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadExtraParameters);
            _bgThread.RunWorkerAsync();
        }

        private void OnDoWork_ReadExtraParameters(object sender, DoWorkEventArgs e)
        {
            // Builds its own read list instead of using _itemsToRead, so only the status values
            // and the position are read, not the chart items.
            DPI.Data.ItemCollection extraItems = new DPI.Data.ItemCollection();
            // Besides filling extraItems, this call sets the _deviceStatus, _actuatorMode and
            // progress-status name fields that the matching below depends on.
            AddExtraParametersToRead(extraItems);
            extraItems.Add(new Item("VA_PositionPercentage"));

            // On the first load of an RTS device over either serial connection type, the
            // write-access levels for actuator operation and test start are also read.
            if (_device.Identity.DeviceName.Equals("RTS") && _isScreenLoadedForFirstTime)
            {
                if (_device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.bluetooth") || _device.Identity.ConnectionType.Equals("dpi.rtsacp.serial.rtsacp"))
                {
                    extraItems.Add(new Item("VA_ActuatorOperationWriteAccess"));
                    extraItems.Add(new Item("VA_PVSTStartWriteAccess"));
                    _isScreenLoadedForFirstTime = false;
                }
            }

            ItemValueResultCollection results;
            DiagnosticInfoCollection diagnostics;
            // If the read fails or gives no results, the view model keeps its previous values.
            if (!StatusCode.IsGood(_device.Read(new OperationContext(), extraItems, out results, out diagnostics)) || results == null)
            {
                return;
            }

            // Each result is compared with the known names in order, and continue stops at the
            // first match. For example, a result named like _deviceStatus never reaches the
            // position check.
            foreach (ItemValueResult result in results)
            {
                if (result.Name.Equals(_deviceStatus))
                {
                    // A null status is shown as "Unknown" rather than as an empty string.
                    _viewModel.DeviceStatus = result.Value == null ? "Unknown" : Convert.ToString(result.Value);
                    continue;
                }

                if (result.Name.Equals(_actuatorMode))
                {
                    _viewModel.ActuatorMode = GetActuatorMode(result.Value);
                    continue;
                }

                double positionValue;
                if (result.Name.Equals("VA_PositionPercentage") && result.Value != null && Double.TryParse(Convert.ToString(result.Value), out positionValue))
                {
                    _viewModel.PositionPercent = String.Format("{0:0.00}%", positionValue);
                    continue;
                }

                int accessLevel;
                // The open, close and stop buttons are disabled when the user level is below the
                // required level or when the required level is 0. A missing or non-numeric value
                // leaves the buttons as they are.
                if (result.Name.Equals("VA_ActuatorOperationWriteAccess") && result.Value != null && int.TryParse(Convert.ToString(result.Value), out accessLevel)
                    && (_device.Identity.UserLevel < accessLevel || accessLevel == 0))
                {
                    _viewModel.IsOpenBtnEnable = false;
                    _viewModel.IsCloseBtnEnable = false;
                    _viewModel.IsStopBtnEnable = false;
                    continue;
                }

                if (result.Name.Equals("VA_PVSTStartWriteAccess") && result.Value != null && int.TryParse(Convert.ToString(result.Value), out accessLevel)
                    && (_device.Identity.UserLevel < accessLevel || accessLevel == 0))
                {
                    _viewModel.IsPSTBtnEnable = false;
                    continue;
                }

                int progressStatusValue;
                // The progress status is handled only for devices that set a progress parameter
                // name, which AddExtraParametersToRead does only for RTS.
                if (!String.IsNullOrEmpty(_pstProgressStatusParameterName) && result.Name.Equals(_pstProgressStatusParameterName) && int.TryParse(Convert.ToString(result.Value), out progressStatusValue))
                {
                    SetPSTProgressStatus(progressStatusValue);
                }
            }
        }

        /// <summary>
        /// Unhooking the handlers and disposing the worker releases it after the one read; the next
        /// status read creates a fresh worker.
        /// </summary>
        private void OnWorkCompleted_ReadExtraParameters(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_bgThread != null)
            {
                _bgThread.DoWork -= new DoWorkEventHandler(OnDoWork_ReadExtraParameters);
                _bgThread.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(OnWorkCompleted_ReadExtraParameters);
                _bgThread.Dispose();
            }
        }

        /// <summary>
        /// Shows the localized text of the partial stroke test progress status.
        /// </summary>
        private void SetPSTProgressStatus(int progressStatusValue)
        {
            // Shows the localized "Unknown" when no enumeration is loaded. When the enumeration
            // exists but has no entry for the value, the previous text stays.
            if (rts_PVST_ProgressStatusEnumeration == null || rts_PVST_ProgressStatusEnumeration.Children == null || rts_PVST_ProgressStatusEnumeration.Children.Count <= 0)
            {
                _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString("res_Unknown");
            }
            else
            {
                // Enumeration values are stored as strings, so the number is compared as decimal
                // text: for example, 3 matches the entry whose Value is "3".
                EnumItemDefinition enumItem = rts_PVST_ProgressStatusEnumeration.Children.Where(item => (item as EnumItemDefinition).Value.Equals(progressStatusValue.ToString())).FirstOrDefault() as EnumItemDefinition;
                if (enumItem != null)
                {
                    _viewModel.PSTProgressStatusValue = _device.ResourceProvider.GetString(enumItem.Label.ToString());
                }
            }
        }

        /// <summary>
        /// This method is used to get the graph control definition and having its chart item definition children.
        /// </summary>
        /// <returns>Return the Graph Control Definition</returns>
        public GraphControlDefinition GetGarphControlDefinition()
        {
            return _garphControlDefinition;
        }

        /// <summary>
        /// This method is used to initialize the properties.
        /// </summary>
        private void InitializeProperties()
        {
            // Only the coordinate, plot, dataset and overlay collections are created here; the
            // axis, label and title dictionaries are created in InitializeChart.
            _cartesianCordinateDictionary = new Dictionary<string, CartesianCoordinates>();
            _simpleLineMarkerPlotDictionary = new Dictionary<string, SimpleLineMarkerPlot>();
            _simpleDatasetDictionary = new Dictionary<string, SimpleDataset>();
            _overlaySimpleDatasetList = new List<KeyValuePair<string, SimpleDataset>>();
            _overlaySimpleLineMarkerPlotList = new List<KeyValuePair<string, SimpleLineMarkerPlot>>();

            // Creates a separate transformation for each YAxes
            _transformArray = new CartesianCoordinates[_garphControlDefinition.Children.Count];

            _itemsToRead = new DPI.Data.ItemCollection();
            foreach (ChartItemDefinition chartItemDefinition in _garphControlDefinition.Children)
            {
                // Each chart item is read under its own name, and AddNewPoints matches results
                // back to items by that name.
                Item parameter = new Item(chartItemDefinition.Name);
                _itemsToRead.Add(parameter);
            }

            // The status parameters are added after the chart items, and AddNewPoints routes them
            // to the view model instead of plotting them.
            AddExtraParametersToRead(_itemsToRead);

            // One font is shared by the axis labels and the vertical axis titles; the x-axis title
            // uses a larger font of its own.
            _chartFont = new ChartFont("Calibri", 8, System.Windows.FontStyles.Normal,
            System.Windows.FontWeights.Bold);
        }

        /// <summary>
        /// Adds the device status, actuator mode and progress status parameters that match the connected device.
        /// </summary>
        private void AddExtraParametersToRead(DPI.Data.ItemCollection itemToRead)
        {
            // The model check comes first, and RTS is recognised by DeviceName. For example, an
            // XTE3000 over HART reads "VA_Alarms" as its status and "VA_XTEHartActuatorModeState"
            // as its mode. The Fieldbus branch sets no status name, so no status is read for it,
            // and other devices read nothing here.
            string deviceModel = _device.Identity.DeviceModel;
            if (deviceModel.Equals("XTE3000") || deviceModel.Equals("ICON3000") || deviceModel.Equals("ICON2000") || deviceModel.Equals("EFS") || deviceModel.Equals("F01"))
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
                _deviceStatus = "VA_DeviceStatus";
                _actuatorMode = "VA_ActuatorModeState";
                _pstProgressStatusParameterName = "VA_LastPVSTStatus";
                rts_PVST_ProgressStatusEnumeration = _device.FDADeviceConfiguration.GetEnumeration("VA_LastPVSTStatus_Enumeration");
            }

            // Each name is added only when a branch above set it, so unknown devices add nothing
            // to the list.
            if (!String.IsNullOrEmpty(_deviceStatus))
            {
                itemToRead.Add(new Item(_deviceStatus));
            }
            if (!String.IsNullOrEmpty(_actuatorMode))
            {
                itemToRead.Add(new Item(_actuatorMode));
            }
            if (!String.IsNullOrEmpty(_pstProgressStatusParameterName))
            {
                itemToRead.Add(new Item(_pstProgressStatusParameterName));
            }
        }

        /// <summary>
        /// Adds the test status parameter to the polled list. The name depends on model and
        /// protocol, and other models keep whatever name was set before. The Contains check keeps
        /// repeated calls from adding it twice.
        /// </summary>
        public void AddPSTStatusParameter()
        {
            if (_itemsToRead == null)
            {
                return;
            }

            if (_device.Identity.DeviceModel.Equals("RTS"))
            {
                _pstStatusParameterName = "VA_PVSTStatus";
            }
            else if (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
            {
                if (_device.Identity.ProtocolType.Equals("HART") || _device.Identity.ProtocolType.Equals("Modbus"))
                {
                    _pstStatusParameterName = "VA_PSTInProgress";
                }
                else
                {
                    _pstStatusParameterName = "VA_PSTCommandStatus";
                }
            }

            if (!String.IsNullOrEmpty(_pstStatusParameterName) && !_itemsToRead.Contains(_pstStatusParameterName))
            {
                _itemsToRead.Add(new Item(_pstStatusParameterName));
            }
        }

        /// <summary>
        /// StopPolling calls this so that the next run does not read the test status unless
        /// AddPSTStatusParameter is called again.
        /// </summary>
        public void RemovePSTStatusParameter()
        {
            if (_itemsToRead != null && !String.IsNullOrEmpty(_pstStatusParameterName) && _itemsToRead.Contains(_pstStatusParameterName))
            {
                _itemsToRead.Remove(_pstStatusParameterName);
            }
        }

        /// <summary>
        /// Adds a check box for every chart item to show or hide its axis and plots.
        /// </summary>
        private void AddCheckBoxes()
        {
            // Each box is marked checked before its handlers are attached, so that first
            // assignment does not run CheckBox_Checked. The label takes the item's LineColor so
            // that it matches the axis and the line.
            _wrapPannel.Orientation = Orientation.Horizontal;
            foreach (ChartItemDefinition chartItem in _garphControlDefinition.Children)
            {
                CheckBox checkBox = new CheckBox();
                checkBox.Tag = chartItem.Name;
                checkBox.Style = Application.Current.Resources["HeaderCheckBoxStyle"] as Style;

                TextBlock label = new TextBlock();
                label.Text = _device.ResourceProvider.GetString(chartItem.Label);
                // BrushConverter parses the LineColor string, so LineColor must be a color text
                // that WPF can read.
                label.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(chartItem.LineColor);

                checkBox.Content = label;
                checkBox.IsChecked = true;
                checkBox.Checked += new RoutedEventHandler(CheckBox_Checked);
                checkBox.Unchecked += new RoutedEventHandler(CheckBox_UnChecked);
                _wrapPannel.Children.Add(checkBox);
            }
        }

        /// <summary>
        /// At least one item must stay visible. When this uncheck would leave no box checked,
        /// setting IsChecked back to true runs CheckBox_Checked, which enables objects that were
        /// never disabled.
        /// </summary>
        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // At least one chart item must stay visible
            if (_wrapPannel.Children.OfType<CheckBox>().Where(item => item.IsChecked.GetValueOrDefault()).Count() == 0)
            {
                checkBox.IsChecked = true;
                return;
            }

            // 0 disables the item's axis, labels, title and plots; CheckBox_Checked passes 1 to
            // enable them again.
            SetChartObjectsEnable(checkBox, 0);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SetChartObjectsEnable(sender as CheckBox, 1);
        }

        /// <summary>
        /// Does nothing until InitializeChart has built the axis dictionaries. The live plot may
        /// not exist yet before the first polled point, so it is toggled only if present. Overlay
        /// plots with the same key are toggled too, so hidden items also hide their reference
        /// lines.
        /// </summary>
        private void SetChartObjectsEnable(CheckBox checkBox, int enable)
        {
            if (checkBox == null || _yAxises == null || _simpleLineMarkerPlotDictionary == null)
            {
                return;
            }

            string chartName = Convert.ToString(checkBox.Tag);
            if (_yAxises.ContainsKey(chartName) && _yAxiseLabels.ContainsKey(chartName) && _yAxisTitleDictionary.ContainsKey(chartName))
            {
                _yAxises[chartName].SetChartObjEnable(enable);
                _yAxiseLabels[chartName].SetChartObjEnable(enable);
                _yAxisTitleDictionary[chartName].SetChartObjEnable(enable);

                if (_simpleLineMarkerPlotDictionary.ContainsKey(chartName))
                {
                    _simpleLineMarkerPlotDictionary[chartName].SetChartObjEnable(enable);
                }

                if (_overlaySimpleLineMarkerPlotList != null && _overlaySimpleLineMarkerPlotList.Count > 0)
                {
                    foreach (KeyValuePair<string, SimpleLineMarkerPlot> overlayPlot in _overlaySimpleLineMarkerPlotList.Where(keyValuePair => keyValuePair.Key.Equals(chartName)))
                    {
                        overlayPlot.Value.SetChartObjEnable(enable);
                    }
                }

                _chartVu.Draw();
            }
        }

        /// <summary>
        /// Creates a new dataset and line plot for the chart item, starting with the given point.
        /// </summary>
        private void InitializeDatasetAndLineMarker(string chartItemName, string backgroundColor, CartesianCoordinates pTransform, double xValue, double yValue)
        {
            // Always starts a fresh dataset holding just the given point, replacing any dataset
            // stored under the name. This is how each new run begins a new trace.
            TimeSimpleDataset dataset = new TimeSimpleDataset(chartItemName, new double[] { xValue }, new double[] { yValue });
            if (_simpleDatasetDictionary.ContainsKey(chartItemName))
            {
                _simpleDatasetDictionary[chartItemName] = dataset;
            }
            else
            {
                _simpleDatasetDictionary.Add(chartItemName, dataset);
            }

            ChartAttribute lineAttribute = new ChartAttribute((Color)ColorConverter.ConvertFromString(backgroundColor), 1, DashStyles.Solid);
            lineAttribute.SetSymbolSize(2.0);

            SimpleLineMarkerPlot simpleLineMarkerPlot = new SimpleLineMarkerPlot(pTransform, dataset, 0, lineAttribute, lineAttribute, 0, 1);
            simpleLineMarkerPlot.FastClipMode = 0;

            // The old plot is removed from the chart before it is replaced in the dictionary, so
            // an item never has two live plots drawn.
            if (_simpleLineMarkerPlotDictionary.ContainsKey(chartItemName))
            {
                _chartVu.DeleteChartObject(_simpleLineMarkerPlotDictionary[chartItemName]);
                _simpleLineMarkerPlotDictionary[chartItemName] = simpleLineMarkerPlot;
            }
            else
            {
                _simpleLineMarkerPlotDictionary.Add(chartItemName, simpleLineMarkerPlot);
            }

            // Check boxes carry the item name in Tag, so a new plot for an item that the user has
            // hidden starts disabled.
            CheckBox item = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.Tag.Equals(chartItemName)).FirstOrDefault();
            if (item != null && item.IsChecked == false)
            {
                simpleLineMarkerPlot.SetChartObjEnable(0);
            }
            else
            {
                simpleLineMarkerPlot.SetChartObjEnable(1);
            }
            _chartVu.AddChartObject(simpleLineMarkerPlot);
        }

        /// <summary>
        /// True only for the XTE3000 and ICON3000 models at either of the two listed software
        /// revisions. The protocol is not checked here, and GetParameterName and GetActuatorMode
        /// use the result to choose different parameter names and mode codes.
        /// </summary>
        private bool IsXteHartRevision()
        {
            return (_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                && (_device.Identity.SoftwareRevision == 36866 || _device.Identity.SoftwareRevision == 36867);
        }

        /// <summary>
        /// Maps the stored parameter type of reference data to the parameter name of the device.
        /// </summary>
        private string GetParameterName(string parameterType)
        {
            // Turns the stored ParameterType text "0" to "9" into a device parameter name. For
            // example, "3" on an ICON3000 at a listed revision gives "VA_XTEHARTCurrent", and on
            // other devices "VA_Current". Any other text gives an empty string, which
            // PlotOverlayData cannot match to a chart item.
            switch (parameterType)
            {
                case "0":
                    return "VA_PositionPercentage";
                case "1":
                    return "VA_SetPointPercentage";
                case "2":
                    // Type "2" depends on DeviceName: EHO devices use the hydraulic pressure
                    // parameter and all others use torque.
                    return _device.Identity.DeviceName.Equals("EHO") ? "VA_HydraulicPressureValue" : "VA_TorquePercentage";
                case "3":
                    return IsXteHartRevision() ? "VA_XTEHARTCurrent" : "VA_Current";
                case "4":
                    return "VA_PowerSupplyVoltage";
                case "5":
                    return IsXteHartRevision() ? "VA_XTEHARTMainVoltage" : "VA_MainVoltage";
                case "6":
                    return IsXteHartRevision() ? "VA_XTEHARTMotorSpeed" : "VA_MotorSpeed";
                case "7":
                    return IsXteHartRevision() ? "VA_XTEHARTMotorTemperature" : "VA_MotorTemperature";
                case "8":
                    return IsXteHartRevision() ? "VA_XTEHARTTerminalBoardTemperature" : "VA_TerminalBoardTemperature";
                case "9":
                    // Type "9" depends on model and protocol, not on software revision as the
                    // cases above do.
                    if ((_device.Identity.DeviceModel.Equals("XTE3000") || _device.Identity.DeviceModel.Equals("ICON3000"))
                        && (_device.Identity.ProtocolType.Equals("HART") || _device.Identity.ProtocolType.Equals("Modbus")))
                    {
                        return "VA_XTEHartTemperature";
                    }
                    return "VA_Temperature";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// This method is used to initialize the chart by adding objects to the Chart Surface.
        /// </summary>
        private void InitializeChart()
        {
            // totalGraphs counts the axes built so far. It chooses between the first-axis setup
            // and the right-hand placement, and it indexes _transformArray.
            int totalGraphs = 0;
            _yAxises = new Dictionary<string, com.quinncurtis.chart2dwpf.LinearAxis>();
            _yAxiseLabels = new Dictionary<string, NumericAxisLabels>();
            _yAxisTitleDictionary = new Dictionary<string, AxisTitle>();

            foreach (ChartItemDefinition chartItem in _garphControlDefinition.Children)
            {
                // A null item or an item without DataItem leaves the whole method. The remaining
                // items, the x-axis title, the tooltip, the find and zoom listeners and the saved
                // x range are then not set up.
                if (chartItem == null || chartItem.DataItem == null)
                {
                    return;
                }
                // A second item with a name that already has objects is skipped, so it gets no
                // axis, coordinates or title.
                if (!_yAxises.ContainsKey(chartItem.Name)
                    && !_yAxiseLabels.ContainsKey(chartItem.Name)
                    && !_cartesianCordinateDictionary.ContainsKey(chartItem.Name)
                    && !_simpleLineMarkerPlotDictionary.ContainsKey(chartItem.Name)
                    && !_yAxisTitleDictionary.ContainsKey(chartItem.Name))
                {
                    // IsCollapsed marks that the item's next polled value must create a new
                    // dataset and plot instead of appending to an existing one.
                    chartItem.IsCollapsed = true;
                    CartesianCoordinates cartesianCoordinate = new CartesianCoordinates(0, 0);

                    // sets the physical coordinates of graph object
                    cartesianCoordinate.SetGraphBorderDiagonal(0.05, 0.05, 0.70, 0.80);
                    cartesianCoordinate.SetScaleStartX(_xAxisStartValue);
                    cartesianCoordinate.SetScaleStopX(_xAxisStopValue);
                    ChartAttribute yAxisChartAttribute = new ChartAttribute
                    ((Color)ColorConverter.ConvertFromString(chartItem.LineColor), 1, DashStyles.Solid);
                    yAxisChartAttribute.SetSymbolSize(2.0);

                    // creates a new instance of linear axis
                    com.quinncurtis.chart2dwpf.LinearAxis yAxis = null;
                    NumericAxisLabels yAxisLabel;
                    double defaultMinimumValue;
                    // If the default minimum or maximum does not parse as a double, that end of
                    // the y scale keeps its initial value.
                    if (Double.TryParse(chartItem.DefaultMinimum, out defaultMinimumValue))
                    {
                        cartesianCoordinate.SetScaleStartY(defaultMinimumValue);
                    }

                    double defaultMaximumValue;
                    if (Double.TryParse(chartItem.DefaultMaximum, out defaultMaximumValue))
                    {
                        cartesianCoordinate.SetScaleStopY(defaultMaximumValue);
                    }

                    // Type 1 is used for every item's vertical axis, and type 0 for the shared
                    // time axis below; CustomFindObj tells the axes apart by this type.
                    yAxis = new com.quinncurtis.chart2dwpf.LinearAxis(cartesianCoordinate, 1);
                    yAxis.SetChartObjAttributes(yAxisChartAttribute);
                    yAxis.SetLineWidth(chartItem.DefaultLineThickness);
                    yAxis.SetAxisTickSpace(chartItem.DefaultAxisTickSpace);
                    yAxis.SetAxisMinorTicksPerMajor(chartItem.DefaultMinorTicksPerMajor);

                    // adds the horizontal axis and grid lines only once
                    AxisTitle axisTitle;
                    // Only the first item creates the shared time axis, its labels, both grid
                    // pairs and the background, all on its own coordinates. Its vertical axis sits
                    // at the x minimum, and later items are placed to the right.
                    if (totalGraphs == 0)
                    {
                        this._xAxis = new com.quinncurtis.chart2dwpf.LinearAxis(cartesianCoordinate, 0);
                        _xAxis.SetLineWidth(0.5);
                        _chartVu.AddChartObject(this._xAxis);

                        _xAxisLabel = new NumericAxisLabels(_xAxis);
                        _xAxisLabel.SetColor(System.Windows.Media.Colors.Black);
                        _xAxisLabel.SetTextFont(_chartFont);
                        _xAxisLabel.SetAxisLabelsFormat(3);
                        _chartVu.AddChartObject(_xAxisLabel);

                        yAxis.SetAxisIntercept(this._xAxis.GetAxisMin());
                        yAxis.SetAxisTickDir(0);
                        _chartVu.AddChartObject(yAxis);
                        // Both grids of each direction are created the same way; UpdateGridType
                        // later gives each pair its own type and line style.
                        _xGrid = new ChartGrid(this._xAxis, yAxis, 0, 1);
                        _xGrid.SetChartObjAttributes(yAxisChartAttribute);
                        _xGrid.SetGridType(3);
                        _chartVu.AddChartObject(_xGrid);

                        _xGrid2 = new ChartGrid(this._xAxis, yAxis, 0, 1);
                        _xGrid2.SetChartObjAttributes(yAxisChartAttribute);
                        _xGrid2.SetGridType(3);
                        _chartVu.AddChartObject(_xGrid2);

                        _yGrid = new ChartGrid(this._xAxis, yAxis, 1, 1);
                        _yGrid.SetChartObjAttributes(yAxisChartAttribute);
                        _yGrid.SetGridType(3);
                        _chartVu.AddChartObject(_yGrid);

                        _yGrid2 = new ChartGrid(this._xAxis, yAxis, 1, 1);
                        _yGrid2.SetChartObjAttributes(yAxisChartAttribute);
                        _yGrid2.SetGridType(3);
                        _chartVu.AddChartObject(_yGrid2);

                        // Adds background
                        Background chartBackground = new Background(cartesianCoordinate, 0, Colors.Transparent);
                        chartBackground.ChartObjAttributes.LineFlag = false;
                        _chartVu.AddChartObject(chartBackground);
                    }
                    else
                    {
                        // The spacing is one share of the x range, divided by the item count times
                        // 1.85. For example, with an x axis from 0 to 20 and 3 items it is 20 /
                        // 5.55 ≈ 3.60, so the second axis sits at 20 and the third at 23.60.
                        double xLocation = (this._xAxis.GetAxisMax() - this._xAxis.GetAxisMin()) / ((_garphControlDefinition.Children.Count * 1.85));
                        yAxis.SetAxisIntercept(this._xAxis.GetAxisMax() + (totalGraphs - 1) * xLocation);
                        yAxis.SetAxisTickDir(2);
                        _chartVu.AddChartObject(yAxis);
                    }

                    // Labels are computed after the axis scale and tick settings are set, so they
                    // follow this item's own range.
                    yAxisLabel = new NumericAxisLabels(yAxis);
                    yAxisLabel.SetChartObjAttributes(yAxisChartAttribute);
                    yAxisLabel.SetTextFont(_chartFont);
                    yAxisLabel.CalcAutoAxisLabels();
                    _chartVu.AddChartObject(yAxisLabel);

                    // Adds the Title for Vertical Axis
                    axisTitle = new AxisTitle(yAxis, _chartFont, _device.ResourceProvider.GetString(chartItem.Label));
                    axisTitle.SetChartObjAttributes(yAxisChartAttribute);
                    // get more distance between multiple y axes ( except first y axes )
                    if (totalGraphs > 0)
                    {
                        axisTitle.SetTextNudge(2.8, 0);
                    }
                    axisTitle.SetTextFont(_chartFont);
                    _chartVu.AddChartObject(axisTitle);

                    // Stored at the position of its axis so that ChartZoom covers every created
                    // coordinate system.
                    _transformArray[totalGraphs] = cartesianCoordinate;

                    // Add elements to the dictionary
                    _yAxises.Add(chartItem.Name, yAxis);
                    _yAxiseLabels.Add(chartItem.Name, yAxisLabel);
                    _cartesianCordinateDictionary.Add(chartItem.Name, cartesianCoordinate);
                    _yAxisTitleDictionary.Add(chartItem.Name, axisTitle);

                    // To Create different ymin and ymax for the different data set / to create different Y scale - for multiple y axes
                    totalGraphs++;
                }
            }

            // The time axis title is added once, after the loop, for the x axis built from the
            // first item.
            AxisTitle xAxisTitle = new AxisTitle(_xAxis, _chartFont, _device.ResourceProvider.GetString("res_ElapsedTimeInSec"));
            xAxisTitle.SetColor(System.Windows.Media.Colors.Black);
            xAxisTitle.SetTextFont(new ChartFont("Calibri", 10, System.Windows.FontStyles.Normal,
            System.Windows.FontWeights.Bold));
            _chartVu.AddChartObject(xAxisTitle);

            // Adds Tooltips to the Chart
            CustomToolTip toolTip = new CustomToolTip(this);
            toolTip.SetDataToolTipFormat(0);
            toolTip.SetEnable(true);
            _chartVu.SetCurrentMouseListener(toolTip);

            // Find Object Method
            CustomFindObj findObj = new CustomFindObj(this);
            findObj.SetEnable(true);
            _chartVu.SetCurrentMouseListener(findObj);


            // Zoom
            PhysicalCoordinates[] transformArray = _transformArray;

            // Initializes the Zoom property
            ChartZoom chartZoom = new ChartZoom(_chartVu, transformArray, true);
            chartZoom.ArCorrectionMode = 1;
            chartZoom.SetButtonMask(System.Windows.Input.MouseButton.Left);
            chartZoom.SetZoomYEnable(true);
            chartZoom.SetZoomXEnable(true);
            chartZoom.SetZoomXRoundMode(0);
            chartZoom.SetZoomYRoundMode(0);
            chartZoom.SetEnable(true);
            chartZoom.InternalZoomStackProcesssing = true;
            chartZoom.ArCorrectionMode = 0;
            chartZoom.SetZoomRangeLimitsRatio(new Dimension(0.01, 0.01));
            _chartVu.SetCurrentMouseListener(chartZoom);

            // The initial x range is saved so that OnZoomBackClick can return to it before any
            // point is plotted.
            _scaleStartX = _xAxis.GetAxisMin();
            _scaleStopX = _xAxis.GetAxisMax();
        }

        /// <summary>
        /// The handler runs on the dispatcher thread, so the tick can change chart objects
        /// directly. The 1 ms interval makes reads follow one another as soon as the dispatcher
        /// runs the ticks.
        /// </summary>
        private void InitializeTimer()
        {
            _dispatcherTimer.IsEnabled = false;
            _dispatcherTimer.Interval = System.TimeSpan.FromMilliseconds(1);
            _dispatcherTimer.Tick += new EventHandler(Timer_Elapsed);
        }
        /// <summary>
		/// Called when [timer elapsed].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void Timer_Elapsed(object sender, EventArgs e)
        {
            // Each tick reads the whole _itemsToRead synchronously. A failed status or null
            // results stop polling; an exception is only logged, and the timer keeps running.
            try
            {
                // Cleared first so that results from the previous tick are never plotted again if
                // this read gives nothing back.
                _itemValueResultCollection = null;
                _diagnosticInfoCollection = null;
                StatusCode readResult = _device.Read(new OperationContext(), _itemsToRead, out _itemValueResultCollection, out _diagnosticInfoCollection);

                if (StatusCode.IsGood(readResult) && _itemValueResultCollection != null)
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
        /// Marking every item collapsed makes the first value of this run replace each item's
        /// dataset and plot, so the earlier run's trace is not continued. The time origin, the
        /// end-condition counter and the point-marker toggle are reset as well.
        /// </summary>
        public void StartPolling()
        {
            // Every chart item gets a new plot with the first polled value
            foreach (IConfigurationElement itemDef in _garphControlDefinition.Children)
            {
                ((ChartItemDefinition)itemDef).IsCollapsed = true;
            }

            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.IsEnabled = true;
                _pollingStartTime = DateTime.Now;
                _conditionCounter = 1;
                _isPlotPointOn = false;
            }
        }

        /// <summary>
        /// Called by the timer after a failed read, by AddNewPoints when an operation ends, and
        /// from outside. It refreshes the status in the background, re-enables the view's controls,
        /// resets the test status, removes its parameter and recomputes the summary.
        /// </summary>
        public void StopPolling()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.IsEnabled = false;

                if (_device != null && !_device.IsDataBaseNodeSelected)
                {
                    ReadExtaParameterBgThread();
                }

                _viewModel.EnableControlsAfterStopPolling();
                // No points means nothing can be saved; for example, polling stopped before the
                // first good tick.
                if (GetDataPointCount() == 0)
                {
                    _viewModel.DisableSaveDatasetButton();
                }

                _pstStatusParameterValue = -1;
                RemovePSTStatusParameter();
            }

            if(_simpleDatasetDictionary != null)
            {
                GetSummaryData(_simpleDatasetDictionary);
            }
            
        }

        /// <summary>
        /// For each live dataset it copies the first YData.Length values of the buffer and reports
        /// their count, minimum, maximum and average rounded to 2 places. For example, 10, 20 and
        /// 25 give min 10, max 25 and average 18.33. The list is stored on the view model and also
        /// returned.
        /// </summary>
        public List<InformationData> GetSummaryData(Dictionary<string, SimpleDataset> valuePairs)
        {
            _viewModel.SummaryInfo = new List<InformationData>();
            foreach (KeyValuePair<string, SimpleDataset> keyValues in _simpleDatasetDictionary)
            {
                ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where(item => item.Name.Equals(keyValues.Key)).FirstOrDefault() as ChartItemDefinition;

                int datasetCount = keyValues.Value.YData.Length;
                double[] yDataArray = new double[datasetCount];
                
                // Only the first Length entries are copied, so buffer slots beyond the point count
                // do not enter the statistics.
                Array.Copy(keyValues.Value.YData.DataBuffer, 0, yDataArray, 0, datasetCount);
                _viewModel.SummaryInfo.Add(new InformationData()
                {
                    ParameterName = _device.ResourceProvider.GetString(chartItemDefinition.Label),
                    SampleCount = datasetCount,
                    Min = yDataArray.Min(),
                    Max = yDataArray.Max(),
                    Average = Math.Round(yDataArray.Average(),2)
                });
            }
            return _viewModel.SummaryInfo;
        }
        /// <summary>
        /// The end check runs before this tick's values are applied, so it uses the position and
        /// test status from the previous tick. The counter starts at 1 and rises to 2, 3 and 4 on
        /// three ticks that meet a condition, and the fourth such tick stops polling before
        /// plotting anything.
        /// </summary>
        private void AddNewPoints(ItemValueResultCollection itemValueResultCollection)
        {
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
            
            if (itemValueResultCollection != null)
            {
                // Elapsed seconds rounded to 2 places: for example, 1534 ms after StartPolling
                // gives x = 1.53.
                double elapsedTime = Math.Round((DateTime.Now - _pollingStartTime).TotalMilliseconds / 1000.0, 2);

                for (int i = 0; i < itemValueResultCollection.Count; i++)
                {
                    int progressStatusValue;
                    // Results are routed in a fixed order: device status, actuator mode, test
                    // status, progress status, and only then plotting. Values that do not parse as
                    // a double are not plotted.
                    if (itemValueResultCollection[i].Name.Equals(_deviceStatus))
                    {
                        _viewModel.DeviceStatus = Convert.ToString(itemValueResultCollection[i].Value);
                    }
                    else if (itemValueResultCollection[i].Name.Equals(_actuatorMode))
                    {
                        _viewModel.ActuatorMode = GetActuatorMode(itemValueResultCollection[i].Value);
                    }
                    else if (!String.IsNullOrEmpty(_pstStatusParameterName) && itemValueResultCollection[i].Name.Equals(_pstStatusParameterName))
                    {
                        // Any value that converts to true marks the test as running (1); null or
                        // false marks it as not running (0), which ends a test operation.
                        if (itemValueResultCollection[i].Value != null && Convert.ToBoolean(itemValueResultCollection[i].Value) == true)
                        {
                            _pstStatusParameterValue = 1;
                        }
                        else
                        {
                            _pstStatusParameterValue = 0;
                        }
                    }
                    else if (!String.IsNullOrEmpty(_pstProgressStatusParameterName) && itemValueResultCollection[i].Name.Equals(_pstProgressStatusParameterName)
                        && int.TryParse(Convert.ToString(itemValueResultCollection[i].Value), out progressStatusValue))
                    {
                        SetPSTProgressStatus(progressStatusValue);
                    }
                    else
                    {
                        double yValue;
                        if (Double.TryParse(Convert.ToString(itemValueResultCollection[i].Value), out yValue))
                        {
                            // The position is polled only when it is a chart item. It updates both
                            // the end-of-operation check and the text on the view model, and it is
                            // also plotted.
                            if (itemValueResultCollection[i].Name.Equals("VA_PositionPercentage"))
                            {
                                _positionPercent = yValue;
                                _viewModel.PositionPercent = String.Format("{0:0.00}%", _positionPercent);
                            }
                            // Passing 0 keeps each item's x scale starting at zero while its stop
                            // value grows through autoscaling.
                            PlotNewDataPoint(0, itemValueResultCollection[i].Name, elapsedTime, yValue);
                        }
                    }
                }

                // Axes are rescaled once per tick, after all of this tick's points are added.
                UpdateScale();
            }
        }

        /// <summary>
        /// Converts the actuator mode value read from the device into its text.
        /// </summary>
        private string GetActuatorMode(object value)
        {
            if (value == null)
            {
                return "Unknown";
            }

            string actuatorMode = Convert.ToString(value);
            if (_device.Identity.ProtocolType.Equals("HART"))
            {
                if (IsXteHartRevision())
                {
                    switch (value.ToString())
                    {
                        case "4":
                            actuatorMode = "Remote";
                            break;
                        case "1":
                            actuatorMode = "Local";
                            break;
                        case "2":
                            actuatorMode = "Stop";
                            break;
                    }
                }
                else
                {
                    switch (value.ToString())
                    {
                        case "1":
                            actuatorMode = "Remote";
                            break;
                        case "2":
                            actuatorMode = "Local";
                            break;
                        case "4":
                            actuatorMode = "Stop";
                            break;
                    }
                }
            }
            return actuatorMode;
        }

        /// <summary>
        /// The name must be a key of _cartesianCordinateDictionary, or the lookup throws. A
        /// collapsed item gets a new dataset and plot that start at this point. Otherwise the point
        /// is appended, and once x passes the 20-second stop value, for example at 20.5, the item's
        /// scale follows its data. The resulting x range is saved for OnZoomBackClick.
        /// </summary>
        public void PlotNewDataPoint(double startScalePosition, string chartItemName, double xValue, double yValue)
        {
            CartesianCoordinates cartesianCoordinates = _cartesianCordinateDictionary[chartItemName];

            // Used to Adjust the Y axes position in graph(sliding the axis towards Right / Left)  
            cartesianCoordinates.SetScaleStartX(startScalePosition);
            
            // Gets the chartItemDefinition
            ChartItemDefinition chartItemDefinition = (ChartItemDefinition)_garphControlDefinition.Children.Where(item => item.Name.Equals(chartItemName)).FirstOrDefault();

            //  Plots the New data point
            if (chartItemDefinition != null && chartItemDefinition.IsCollapsed)
            {
                InitializeDatasetAndLineMarker(chartItemDefinition.Name, chartItemDefinition.LineColor, cartesianCoordinates, xValue, yValue);
                chartItemDefinition.IsCollapsed = false;
            }
            else
            {
                SimpleDataset yDataSet = _simpleDatasetDictionary[chartItemName];
                yDataSet.AddDataPoint(xValue, yValue);

                // Used to Autoscale the yaxis as per its data values
                if (xValue > _xAxisStopValue)
                {
                    cartesianCoordinates.AutoScale(yDataSet, 2, 2);
                }
            }

            _scaleStartX = cartesianCoordinates.ScaleStartX;
            _scaleStopX = cartesianCoordinates.ScaleStopX;
        }

        /// <summary>
        /// Recomputes each axis from its current minimum and maximum. The index rises for every
        /// child, including skipped ones, so positions follow child order. The first axis also
        /// recalculates the time axis and its labels, and the others are moved right with the same
        /// spacing as in InitializeChart.
        /// </summary>
        public void UpdateScale()
        {
            int axisIndex = 0;
            foreach (ChartItemDefinition chartItem in _garphControlDefinition.Children)
            {
                if (_yAxises != null && _yAxises.ContainsKey(chartItem.Name) && _yAxiseLabels != null && _yAxiseLabels.ContainsKey(chartItem.Name))
                {
                    com.quinncurtis.chart2dwpf.LinearAxis yAxis = _yAxises[chartItem.Name];
                    // Tick spacing and minor ticks are saved before CalcAutoAxis and restored
                    // after it, so user-chosen tick settings survive the recalculation.
                    double axisTickSpace = yAxis.AxisTickSpace;
                    int minorTicksPerMajor = yAxis.AxisMinorTicksPerMajor;
                    yAxis.ChartObjScale.SetScaleY(yAxis.AxisMin, yAxis.AxisMax);
                    yAxis.CalcAutoAxis();
                    yAxis.SetAxisTickSpace(axisTickSpace);
                    yAxis.SetAxisMinorTicksPerMajor(minorTicksPerMajor);

                    if (axisIndex > 0)
                    {
                        double xLocation = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / (_garphControlDefinition.Children.Count * 1.85);
                        yAxis.SetAxisIntercept(_xAxis.GetAxisMax() + (axisIndex - 1) * xLocation);
                        yAxis.SetAxisTickDir(2);
                    }
                    else
                    {
                        _xAxis.CalcAutoAxis();
                        _xAxisLabel.SetAxisLabelsFormat(3);
                        _xAxisLabel.CalcAutoAxisLabels();
                    }
                }
                axisIndex++;
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Returns the same dictionary the chart keeps filling, not a snapshot of it.
        /// </summary>
        public Dictionary<string, SimpleDataset> GetDataset()
        {
            return _simpleDatasetDictionary;
        }

        /// <summary>
        /// Opens the dialog for all axes. On confirm it applies only entries with a maximum above
        /// the minimum and a known axis. The intercept and tick direction are saved and restored
        /// around CalcAutoAxis so each axis keeps its place in the row of axes.
        /// </summary>
        public void OnSetAxisPropertyClick()
        {
            SetAxisProperties setAxisProperties = new SetAxisProperties(_device, _garphControlDefinition, _yAxises);
            if (setAxisProperties.ShowDialog().Value)
            {
                foreach (KeyValuePair<string, YaxisPropertiesModel> axisProperty in setAxisProperties.YaxisPropertyModelDictionary)
                {
                    YaxisPropertiesModel properties = axisProperty.Value;
                    if (properties != null && properties.MaximumValue > properties.MinimumValue && _yAxises != null && _yAxises.ContainsKey(axisProperty.Key))
                    {
                        com.quinncurtis.chart2dwpf.LinearAxis yAxis = _yAxises[axisProperty.Key];
                        yAxis.ChartObjScale.SetScaleY(properties.MinimumValue, properties.MaximumValue);
                        double yIntercept = yAxis.AxisIntercept;
                        int tickDirection = yAxis.AxisTickDir;
                        yAxis.CalcAutoAxis();
                        yAxis.SetLineWidth(properties.LineThicknessValue);
                        yAxis.SetAxisTickSpace(properties.AxisTickSpaceValue);
                        yAxis.SetAxisMinorTicksPerMajor(properties.MinorTicksPerMajorValue);
                        yAxis.SetAxisIntercept(yIntercept);
                        yAxis.SetAxisTickDir(tickDirection);
                    }
                }
                _xAxis.CalcAutoAxis();
                _chartVu.UpdateDraw();
            }
        }

        /// <summary>
        /// Toggles point symbols on every live plot. Plots created later by
        /// InitializeDatasetAndLineMarker do not take on the current toggle.
        /// </summary>
        public void OnPlotPointClick()
        {
            if (_garphControlDefinition != null && _garphControlDefinition.Children.Count > 0)
            {
                if (_isPlotPointOn)
                {
                    SetLineMarkerSymbol(0);
                    _isPlotPointOn = false;
                    return;
                }
                SetLineMarkerSymbol(11);
                _isPlotPointOn = true;
            }
        }

        private void SetLineMarkerSymbol(int symbolValue)
        {
            foreach (SimpleLineMarkerPlot simpleLineMarkerPlot in _simpleLineMarkerPlotDictionary.Values)
            {
                simpleLineMarkerPlot.SetLineMarkerSymbol(symbolValue);
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Restores the saved x range and each item's default y limits. Every child must have
        /// coordinates and an axis, or the dictionary lookups throw. When a default does not parse,
        /// TryParse leaves 0 in the variable, and that 0 is what reaches SetScaleY.
        /// </summary>
        public void OnZoomBackClick()
        {
            int axisIndex = 0;
            foreach (ChartItemDefinition chartItem in _garphControlDefinition.Children)
            {
                CartesianCoordinates cartesianCoordinates = _cartesianCordinateDictionary[chartItem.Name];
                com.quinncurtis.chart2dwpf.LinearAxis yAxis = _yAxises[chartItem.Name];
                cartesianCoordinates.SetScaleStartX(_scaleStartX);

                double defaultMinimumValue;
                if (Double.TryParse(chartItem.DefaultMinimum, out defaultMinimumValue))
                {
                    cartesianCoordinates.SetScaleStartY(defaultMinimumValue);
                }
                cartesianCoordinates.SetScaleStopX(_scaleStopX);

                double defaultMaximumValue;
                if (Double.TryParse(chartItem.DefaultMaximum, out defaultMaximumValue))
                {
                    cartesianCoordinates.SetScaleStartY(defaultMaximumValue);
                }

                yAxis.ChartObjScale.SetScaleY(defaultMinimumValue, defaultMaximumValue);
                yAxis.CalcAutoAxis();
                yAxis.SetAxisTickSpace(chartItem.DefaultAxisTickSpace);
                yAxis.SetAxisMinorTicksPerMajor(chartItem.DefaultMinorTicksPerMajor);

                // Axis placement repeats the spacing used in InitializeChart and UpdateScale, so
                // the axes end up in the same columns after a zoom back.
                if (axisIndex > 0)
                {
                    double xLocation = (_xAxis.GetAxisMax() - _xAxis.GetAxisMin()) / (_garphControlDefinition.Children.Count * 1.85);
                    yAxis.SetAxisIntercept(_xAxis.GetAxisMax() + (axisIndex - 1) * xLocation);
                    yAxis.SetAxisTickDir(2);
                }
                else
                {
                    _xAxis.CalcAutoAxis();
                    _xAxisLabel.SetAxisLabelsFormat(3);
                    _xAxisLabel.CalcAutoAxisLabels();
                }
                axisIndex++;
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Successive clicks apply 0, 1, 2, then 0 again: after the third click the counter is 3,
        /// and the next click resets it to 0 before applying.
        /// </summary>
        public void OnGridClick()
        {
            if (_addGridLines > 2)
            {
                _addGridLines = 0;
            }
            UpdateGridType(_addGridLines);
            _addGridLines++;
        }

        /// <summary>
        /// Value 2 sets all four grids to type 3, the same as the initial setup. Any other value
        /// sets the solid grids to 0 and the dotted grids to that value. The colors and styles are
        /// set every time, and UpdateScale redraws.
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

            _xGrid.LineColor = _xGrid2.LineColor = _yGrid.LineColor = _yGrid2.LineColor = Colors.LightGray;
            _xGrid.LineStyle = _yGrid.LineStyle = DashStyles.Solid;
            _xGrid2.LineStyle = _yGrid2.LineStyle = DashStyles.Dot;
            UpdateScale();
        }

        /// <summary>
        /// Finds the chart item by the axis color. Color text has the form "#AARRGGBB", and
        /// removing the "#FF" alpha prefix turns opaque red "#FFFF0000" into "#FF0000", which must
        /// equal LineColor exactly, with the same case. When two items share a color, the first one
        /// wins.
        /// </summary>
        public void InvokeSetAxisProperty(com.quinncurtis.chart2dwpf.LinearAxis yAxis)
        {
            _setYAxisProperty = false;
            string colorCode = Convert.ToString(yAxis.LineColor).Replace("#FF", "#");
            ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where(item => (item as ChartItemDefinition).LineColor.Equals(colorCode)).FirstOrDefault() as ChartItemDefinition;

            SetAxisProperties setAxisProperties = new SetAxisProperties(_device, chartItemDefinition, yAxis);
            if (setAxisProperties.ShowDialog().Value)
            {
                YaxisPropertiesModel properties = setAxisProperties.GetYAxisProperty();
                // A minimum that is not below the maximum leaves _setYAxisProperty false, so
                // CustomFindObj applies nothing.
                if (properties.MinimumValue < properties.MaximumValue)
                {
                    _yAxisMinValue = properties.MinimumValue;
                    _yAxisMaxValue = properties.MaximumValue;
                    _yAxisLineThickness = properties.LineThicknessValue;
                    _yAxisTickSpace = properties.AxisTickSpaceValue;
                    _yAxisMinorTickPerMajor = properties.MinorTicksPerMajorValue;
                    _setYAxisProperty = true;
                }
            }
        }

        /// <summary>
        /// Removes points from index 0 until each dataset is empty, then clears the dictionary, so
        /// GetDataPointCount returns 0 and GetDataTable has no columns. The line plots stay on the
        /// chart until StartPolling's collapsed flags make the next points replace them.
        /// </summary>
        public void ClearAllDataPoints()
        {
            foreach (KeyValuePair<string, SimpleDataset> valuePair in _simpleDatasetDictionary)
            {
                SimpleDataset dataset = valuePair.Value;
                if (dataset != null && dataset.NumberDatapoints > 0)
                {
                    while (dataset.NumberDatapoints > 0)
                    {
                        dataset.DeleteDataPoint(0);
                    }
                }
            }

            if (_simpleDatasetDictionary != null)
            {
                _simpleDatasetDictionary.Clear();
            }
            _chartVu.UpdateDraw();
        }

        /// <summary>
        /// Removes every overlay plot from the chart and empties both overlay lists, so the block
        /// indexing starts from zero for the next PlotOverlayData.
        /// </summary>
        public void ClearAllOverlayDataPoints()
        {
            foreach (KeyValuePair<string, SimpleDataset> valuePair in _overlaySimpleDatasetList)
            {
                SimpleDataset dataset = valuePair.Value;
                if (dataset != null && dataset.NumberDatapoints > 0)
                {
                    for (int i = 0; i < dataset.NumberDatapoints; i++)
                    {
                        dataset.DeleteDataPoint(i);
                    }
                }
            }

            // The overlay plots are removed from the chart view before the list that refers to
            // them is cleared.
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
        /// Highlights one overlaid run, chosen by its block index. With 3 chart items and a counter
        /// of 2, entries 6 to 8 get their item's OverlayLineColor at thickness 1.3, and all others
        /// are drawn light gray at the given thickness. With IsHighlightOverlay false, every
        /// overlay is drawn gray.
        /// </summary>
        public void HighlightOverlayLines(int overlayHighlightCounter, bool IsHighlightOverlay, double overlayLineThickness)
        {
            int startIndex = _garphControlDefinition.Children.Count() * overlayHighlightCounter;
            int endIndex = startIndex + _garphControlDefinition.Children.Count();

            for (int i = 0; i < _overlaySimpleLineMarkerPlotList.Count(); i++)
            {
                KeyValuePair<string, SimpleLineMarkerPlot> overlayPlot = _overlaySimpleLineMarkerPlotList[i];
                string parameterName = overlayPlot.Key;
                ChartAttribute lineAttribute;
                if (startIndex <= i && i < endIndex && IsHighlightOverlay)
                {
                    ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where(item => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition;
                    lineAttribute = new ChartAttribute((Color)ColorConverter.ConvertFromString(chartItemDefinition.OverlayLineColor), 1.3, DashStyles.Dash);
                }
                else
                {
                    lineAttribute = new ChartAttribute(Colors.LightGray, overlayLineThickness, DashStyles.Dash);
                }
                lineAttribute.SetSymbolSize(2.0);
                overlayPlot.Value.SetLineAttributes(lineAttribute);
            }
            _chartVu.UpdateDraw();
        }

        // Converts stored references into overlay plots
        public void PlotOverlayData(List<TrendAnalysisData> overlayDataCollection, double overlayLineThickness)
        {
            foreach (TrendAnalysisData trendAnalysisData in overlayDataCollection)
            {
                // get the actual parameter name from the value stored in the struct
                string ParameterName = GetParameterName(trendAnalysisData.ParameterType);

                TimeSimpleDataset overlaySimpleDataset = new TimeSimpleDataset(ParameterName, trendAnalysisData.XValues, trendAnalysisData.YValues);

                ChartAttribute chartAttributePoint = new ChartAttribute(Colors.LightGray, overlayLineThickness, DashStyles.Dash);
                chartAttributePoint.SetSymbolSize(2.0);
                // When no coordinates match, Where and FirstOrDefault give a default pair whose
                // Value is null. This also covers the empty name from an unknown parameter type,
                // and such runs are skipped.
                var tupleValue = _cartesianCordinateDictionary.Where(keyPair => keyPair.Key.Equals(ParameterName)).FirstOrDefault();
                if (tupleValue.Value == null)
                {
                    continue;
                }
                SimpleLineMarkerPlot simpleLineMarkerPlot = new SimpleLineMarkerPlot(tupleValue.Value, overlaySimpleDataset, 0, chartAttributePoint, chartAttributePoint, 0, 1);
                simpleLineMarkerPlot.FastClipMode = 0;

                KeyValuePair<string, SimpleDataset> overlaySimpleDatasetKeyValuePair = new KeyValuePair<string, SimpleDataset>(ParameterName, overlaySimpleDataset);
                _overlaySimpleDatasetList.Add(overlaySimpleDatasetKeyValuePair);

                KeyValuePair<string, SimpleLineMarkerPlot> overlaySimpleLineMarkerPlotKeyValuePair = new KeyValuePair<string, SimpleLineMarkerPlot>(ParameterName, simpleLineMarkerPlot);
                _overlaySimpleLineMarkerPlotList.Add(overlaySimpleLineMarkerPlotKeyValuePair);

                #region Check the State of Enable to Disable the Plot

                CheckBox item = _wrapPannel.Children.OfType<CheckBox>().Where(Item => Item.Tag.Equals(ParameterName)).FirstOrDefault();
                if (item != null && item.IsChecked == false)
                {
                    simpleLineMarkerPlot.SetChartObjEnable(0);
                }
                else
                {
                    simpleLineMarkerPlot.SetChartObjEnable(1);
                }
                _chartVu.AddChartObject(simpleLineMarkerPlot);

                #endregion
            }
        }
        /// <summary>
        /// Returns null when no chart items exist. Columns are added by name only, so each one has
        /// the string data type and the doubles are stored as text. Each dataset whose name matches
        /// a chart item adds a column named by its localized label.
        /// </summary>
        public DataTable GetDataTable()
        {
            // The elapsed-time column comes from the first non-empty dataset. A shorter dataset
            // leaves its cells empty past its last point.
            if (_garphControlDefinition.Children.Count > 0)
            {
                DataTable dataTable = new DataTable();

                Dictionary<string, double[]> columnData = new Dictionary<string, double[]>();
                // Placeholder only: it is replaced by the first non-empty dataset's x values. If
                // every dataset is empty, maxNumberDatapoints stays 0 and the table has only its
                // header.
                double[] xData = new double[10];
                int count = 0;
                int maxNumberDatapoints = 0;
                string elapsedTimeString = _device.ResourceProvider.GetString("res_ElapsedTimeInSec");
                dataTable.Columns.Add(elapsedTimeString);

                foreach (var valuePair in _simpleDatasetDictionary)
                {
                    string parameterName = valuePair.Key;
                    ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where(item => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition;
                    if (chartItemDefinition != null)
                    {
                        SimpleDataset yDataSet = valuePair.Value;
                        string columnName = _device.ResourceProvider.GetString(chartItemDefinition.Label);
                        columnData.Add(columnName, yDataSet.GetYData());
                        dataTable.Columns.Add(columnName);
                        if (count == 0)
                        {
                            if (yDataSet.NumberDatapoints > 0)
                            {
                                xData = yDataSet.GetXData();
                                // One can get NumberDatapoints once , as all would be having same number of datapoints , all are recorded simulatneously
                                maxNumberDatapoints = yDataSet.NumberDatapoints;
                                count++;
                            }
                        }
                    }
                }
                // create rowWise DataTable
                for (int i = 0; i < maxNumberDatapoints; i++)
                {
                    DataRow row = dataTable.NewRow();
                    row[elapsedTimeString] = xData[i];

                    foreach (var valuePair in columnData)
                    {
                        if (i < valuePair.Value.Length)
                        {
                            row[valuePair.Key] = valuePair.Value[i];
                        }
                    }

                    dataTable.Rows.Add(row);
                }
                return dataTable;
            }
            return null;
        }

        /// <summary>
        /// Builds one table per block of Children.Count overlay entries, taking the time column and
        /// the row count from the block's first dataset. For example, 6 entries with 3 items give
        /// two tables, one from entries 0 to 2 and one from entries 3 to 5. Returns null when there
        /// are no overlays.
        /// </summary>
        public List<DataTable> GetOverlayDataTableList()
        {
            if(_overlaySimpleDatasetList!= null && _overlaySimpleDatasetList.Count > 0)
            {
                List<DataTable> dataTableList = new List<DataTable>();
                int overlaySimpleDatasetListCount = _overlaySimpleDatasetList.Count;
                int graphControlDefinitionCount = _garphControlDefinition.Children.Count();
                for (int counter = 0; counter < overlaySimpleDatasetListCount; counter += graphControlDefinitionCount)
                {
                    int start = counter;
                    int end = start + graphControlDefinitionCount;
                    DataTable dataTable = new DataTable();

                    Dictionary<string, double[]> columnData = new Dictionary<string, double[]>();
                    string elapsedTimeString = _device.ResourceProvider.GetString("res_ElapsedTimeInSec");
                    dataTable.Columns.Add(elapsedTimeString);
                    double[] xData = _overlaySimpleDatasetList[start].Value.GetXData();

                    int maxNumberDatapoints = _overlaySimpleDatasetList[start].Value.NumberDatapoints;

                    for (int i= start; i < end; i++)
                    {
                        KeyValuePair<string, SimpleDataset> valuePair = _overlaySimpleDatasetList[i];
                        string parameterName = valuePair.Key;
                        ChartItemDefinition chartItemDefinition = _garphControlDefinition.Children.Where(item => item.Name.Equals(parameterName)).FirstOrDefault() as ChartItemDefinition;
                        if (chartItemDefinition != null)
                        {
                            SimpleDataset yDataSet = valuePair.Value;
                            string columnName = _device.ResourceProvider.GetString(chartItemDefinition.Label);
                            columnData.Add(columnName, yDataSet.GetYData());
                            dataTable.Columns.Add(columnName);
                        }
                    }


                    // create rowWise DataTable
                    for (int i = 0; i < maxNumberDatapoints; i++)
                    {
                        DataRow row = dataTable.NewRow();
                        row[elapsedTimeString] = xData[i];

                        foreach (var valuePair in columnData)
                        {
                            row[valuePair.Key] = valuePair.Value[i];
                        }

                        dataTable.Rows.Add(row);
                    }
                    dataTableList.Add(dataTable);
                }
                return dataTableList;
            }
            return null;
        }

        /// <summary>
        /// Returns the point count of the first non-empty live dataset in dictionary order, or 0
        /// when there are none.
        /// </summary>
        public int GetDataPointCount()
        {
            int dataPointCount = 0;

            if(_simpleDatasetDictionary != null && _simpleDatasetDictionary.Count > 0)
            {
                // to get number of points in a data set - which can be taken anywhere as for all traces its equal.
                foreach (var valuePair in _simpleDatasetDictionary)
                {
                    SimpleDataset yDataSet = valuePair.Value;
                    if (yDataSet.NumberDatapoints > 0)
                    {
                        dataPointCount = yDataSet.NumberDatapoints;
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
        /// <summary>
        /// On mouse down it shows the elapsed seconds and each visible live item's value at the
        /// nearest point index, with a marker at that time. On mouse up it removes the marker.
        /// Clicks on overlay plots show no tooltip.
        /// </summary>
        private class CustomToolTip : DataToolTip
        {
            /// <summary>
            /// Hold the reference of the current instance.
            /// </summary>
            private ElapsedMultiAxesChart _currentInstance;

            /// <summary>
            /// Initializes a new instance of the <see cref="CustomToolTip"/> class.
            /// </summary>
            /// <param name="component">The component.</param>
            public CustomToolTip(ElapsedMultiAxesChart component)
            : base(component._chartVu)
            {
                _currentInstance = component;
            }

            private Marker _marker;

            /// <summary>
            /// This method removes the marker of the selected data point and redraws the chart.
            /// </summary>
            /// <param name="mouseevent">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
            public override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs mouseevent)
            {
                // The marker is removed on release, so it shows only while the button is held.
                base.OnMouseUp(mouseevent);
                if (_marker != null)
                {
                    _marker.RemoveFromDrawingSurface();
                    _marker = null;
                }
                GetChartObjComponent().UpdateDraw();
            }

            /// <summary>
            /// the mouse down
            /// </summary>
            /// <param name="mouseBtnEventArgs">the mouse button event args</param>
            public override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs mouseBtnEventArgs)
            {
                Point2D mousedownPosition = new Point2D();
                mousedownPosition.SetLocation((mouseBtnEventArgs.GetPosition(_currentInstance._chartVu)).X, (mouseBtnEventArgs.GetPosition(_currentInstance._chartVu)).Y);

                base.OnMouseDown(mouseBtnEventArgs);

                // The base OnMouseDown does the hit test, so the selected plot and nearest point
                // are read only after calling it.
                ChartPlot chartPlot = GetSelectedPlotObj();

                if (chartPlot != null && _currentInstance._cartesianCordinateDictionary != null && _currentInstance._simpleDatasetDictionary != null && _currentInstance._cartesianCordinateDictionary.Count > 0 && _currentInstance._simpleDatasetDictionary.Count > 0)
                {
                    int nearestPointIndex = GetNearestPoint().GetNearestPointIndex();

                    PhysicalCoordinates physCord = GetSelectedCoordinateSystem();

                    SimpleDataset simpleDataset = chartPlot.GetDataset() as SimpleDataset;
                    if (simpleDataset == null)
                    {
                        return;
                    }
                    // Datasets from overlay lists are found by reference, and clicking one returns
                    // without a tooltip.
                    if(_currentInstance._overlaySimpleDatasetList!=null && _currentInstance._overlaySimpleDatasetList.Count()>0)
                    {
                        if(_currentInstance._overlaySimpleDatasetList.Where(keyValuePair => keyValuePair.Value.Equals(simpleDataset)).Count() > 0)
                        {
                            return;
                        }
                    }

                    // The tooltip reads x from the clicked dataset at its nearest index. Series
                    // shorter than that index are left out of the tooltip.
                    double actualXDataValue = simpleDataset.GetXDataValue(nearestPointIndex);

                    // The marker is drawn on the first coordinate system in dictionary order at
                    // the clicked time, so it spans the chart whichever item was clicked.
                    _marker = new Marker(_currentInstance._cartesianCordinateDictionary.FirstOrDefault().Value, 4, actualXDataValue, 0, 0.5, 1);
                    int yAxisCounter = 0;
                    // Slot 0 is for the seconds line, and each later slot is for one dataset;
                    // slots for hidden or shorter series stay unfilled.
                    string[] strarr = new string[_currentInstance._simpleDatasetDictionary.Count + 1];
                    foreach (var keyValuePair in _currentInstance._simpleDatasetDictionary)
                    {
                        com.quinncurtis.chart2dwpf.LinearAxis yAxis = null;
                        if (_currentInstance._yAxises.TryGetValue(keyValuePair.Key, out yAxis))
                        {
                            // A series is listed only when its axis is enabled by its check box
                            // and it has a point at the nearest index.
                            if (yAxis.ChartObjEnable == 1 && nearestPointIndex < keyValuePair.Value.NumberDatapoints)
                            {
                                var dataValue = keyValuePair.Value[nearestPointIndex];

                                string labelString = ChartSupport.NumToString(dataValue.Y, 1, 1, "");
                                // The seconds line is written when the first listed series is
                                // found, so it appears only when at least one series is listed.
                                if (yAxisCounter == 0)
                                {
                                    strarr[yAxisCounter] = _currentInstance._device.ResourceProvider.GetString("res_Seconds") + " = " + actualXDataValue.ToString();
                                }
                                ChartItemDefinition currentChart = _currentInstance._garphControlDefinition.Children.FirstOrDefault(child => child.Name == keyValuePair.Key) as ChartItemDefinition;
                                strarr[++yAxisCounter] = _currentInstance._device.ResourceProvider.GetString(currentChart.Label) + " = " + labelString;
                            }
                        }
                    }
                    // The lines are joined with newlines, with no newline after the last slot.
                    string stringTemplate = strarr[0] + "\n";

                    for (int i = 1; i < strarr.Length; i++)
                    {
                        stringTemplate += strarr[i];
                        if (i != strarr.Length - 1)
                            stringTemplate += "\n";
                    }

                    TextTemplate.SetTextBgColor((Color)ColorConverter.ConvertFromString("#F6F6F6"));
                    TextTemplate.TextFont = new ChartFont("Calibri", 10, System.Windows.FontStyles.Italic, System.Windows.FontWeights.Normal);

                    TextTemplate.SetTextNudge(50, -5);
                    LineStyle = DashStyles.Dot;
                    CustomToolTipString = stringTemplate;

                    TooltipMaxWidth = 200;
                    this.Draw();

                    _marker.ChartObjComponent = _currentInstance._chartVu;
                    _marker.Draw();
                }
            }
        }

        /// <summary>
        /// Handles clicks on a vertical axis, the type 1 axes from InitializeChart. The modal
        /// dialog in InvokeSetAxisProperty sets the shared fields before control returns here, and
        /// confirmed values are applied to the clicked axis while keeping its intercept and tick
        /// direction.
        /// </summary>
        private class CustomFindObj : FindObj
        {
            private ElapsedMultiAxesChart _currentObj;
            public CustomFindObj(ElapsedMultiAxesChart component) : base(component._chartVu)
            {
                _currentObj = component;
            }
            public override void OnClick(System.Windows.Input.MouseButtonEventArgs mouseEvent)
            {
                base.OnClick(mouseEvent);
                GraphObj selectedObject = GetSelectedObject();
                if (selectedObject != null)
                {
                    com.quinncurtis.chart2dwpf.LinearAxis yAxis = selectedObject as com.quinncurtis.chart2dwpf.LinearAxis;

                    if (yAxis != null && yAxis.AxisType == 1)
                    {
                        _currentObj.InvokeSetAxisProperty(yAxis);
                        if (_currentObj._setYAxisProperty)
                        {
                            yAxis.ChartObjScale.SetScaleY(_currentObj._yAxisMinValue, _currentObj._yAxisMaxValue);
                            double yIntercept = yAxis.AxisIntercept;
                            int tickDirection = yAxis.AxisTickDir;
                            yAxis.CalcAutoAxis();
                            yAxis.SetLineWidth(_currentObj._yAxisLineThickness);
                            yAxis.SetAxisTickSpace(_currentObj._yAxisTickSpace);
                            yAxis.SetAxisMinorTicksPerMajor(_currentObj._yAxisMinorTickPerMajor);
                            yAxis.SetAxisIntercept(yIntercept);
                            yAxis.SetAxisTickDir(tickDirection);
                            // The time axis is recalculated after the change so the x scale stays
                            // consistent with the updated vertical axis.
                            _currentObj._xAxis.CalcAutoAxis();
                            _currentObj._chartVu.UpdateDraw();
                        }
                    }
                    // The chart is redrawn after any selected object, even when no axis change was
                    // applied.
                    GetChartObjComponent().UpdateDraw();
                }
            }
        }
        #endregion
    }
}
