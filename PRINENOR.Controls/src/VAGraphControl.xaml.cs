/*
 * Plots live percentage-style values over time in a WPF user control, with one line per chart
 * item. Initialize drops definition children whose feature condition fails, builds the chart
 * items, axes and grids, and subscribes to data-item, language and aggregated control events. Each
 * data item's Value change is marshalled to the UI dispatcher and passed to AddNewDataPoint. That
 * method creates a dataset, plot and legend entry for an item on its first value, and only appends
 * points once every item has reported. Values tied to an enumeration range are rescaled to 0–100,
 * and datasets are trimmed so their X span stays within 300 seconds. A 300 ms timer and the
 * auto-stop and monitoring events drive redraws, toolbar handlers toggle legend, markers, grids
 * and zoom, and Dispose detaches handlers and drops references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.quinncurtis.chart2dwpf;
using DPI;
using DPI.Common;
using DPI.Controls;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using System.Threading;

namespace PRINENOR.Controls
{
    public partial class VAGraphControl : UserControl, IControl, IDisposable, IContainerControl, IControlEx, ILocalizable
    {
        #region Declarations
        private TimeAxis _TimeAxis;
        private ChartFont _ChartFont;
        private LinearAxis _LinearAxis;
        private StandardLegend _StandardLegend;
        private TimeAxisLabels _TimeAxisLabels;
        /// <summary>
        /// The shared coordinate system. Every axis, grid, plot and the mouse listener is built on
        /// it, so BuildLayout must create it before InitializeChart runs.
        /// </summary>
        private TimeCoordinates _TimeCoordinate;
        /// <summary>
        /// Holds the time values UpdateScaleAndAxes uses as the start of the 5-second window. It
        /// starts as one entry holding the build time, and each appended point replaces it with
        /// that dataset's X data.
        /// </summary>
        private ChartCalendar[] _ChartCalendarValues;
        private NumericAxisLabels _NumericAxisLabels;
        /// <summary>
        /// Sizes _ChartCalendarValues in BuildLayout and bounds the index UpdateScaleAndAxes
        /// accepts. With 1, only index 0 can set the window.
        /// </summary>
        private int _NumberOfPoints = 1;
        private string _Percentage = string.Empty;
        /// <summary>
        /// Accepted chart items in creation order. Each item's Index is its position here and also
        /// its slot in TimeSimpleDataSet and _SimpleLineMarkerPlot.
        /// </summary>
        private List<VAChartItemControl> _ChartItems;
        /// <summary>
        /// Each axis has two grids. Once UpdateGridType runs, the first grid is drawn solid and the
        /// second dotted, and the grid button sets their types separately.
        /// </summary>
        private ChartGrid _XGrid;
        private ChartGrid _XGrid2;
        private ChartGrid _YGrid;
        private ChartGrid _YGrid2;
        /// <summary>
        /// Set by the auto-stop event. When true, timer ticks skip redrawing and AddNewDataPoint
        /// redraws after the last item's value instead.
        /// </summary>
        private bool _AutoStopAfterOneCompleRead;
        /// <summary>
        /// Zoom-out (_Increment) and zoom-in (_Decrement) counters. OnZoomIn and OnZoomOut refuse
        /// once one counter would lead the other by more than 9, and setting both to 0 marks the
        /// unzoomed state.
        /// </summary>
        private int _Increment;
        private int _Decrement;
        /// <summary>
        /// Toolbar toggle states. Because they are static, one value is shared by every instance of
        /// this control, so a click in one graph changes what the next click does in all of them.
        /// </summary>
        private static int _AddLegends;
        private static int _AddGridLines;
        private static int _AddPlotPoints;
        /// <summary>
        /// Gates OnProcessPropertyChanged: while false, Value changes are not plotted.
        /// </summary>
        public bool _FirstTimeScreenLoaded = true;
        /// <summary>
        /// Scale bounds recorded at the end of each AddNewDataPoint call; OnZoomBack restores them.
        /// </summary>
        private double _StartTimeAxisX;
        private double _StopTimeAxisX;
        private double _StartLinearAxisY;
        private double _StopLinearAxisY;
        /// <summary>
        /// Created in Initialize but not started; UpdateEvent enables or disables it with the
        /// monitoring status.
        /// </summary>
        private DispatcherTimer _DispatcherTimer;
        private ChartCalendar _CurrentDate;
        /// <summary>
        /// One plot per chart item, indexed by the item's Index; a slot stays null until that
        /// item's first value arrives.
        /// </summary>
        private SimpleLineMarkerPlot[] _SimpleLineMarkerPlot;
        private IEventAggregator _EventAggregator;
        private UpdateControlEvent _UpdateControlEvent;
        #endregion

        #region Constructor

        public VAGraphControl()
        {
            // The collections are created here so later steps can add to them; IsVisibleChanged is
            // attached here and detached in Dispose.
            InitializeComponent();

            ControlList = new ControlCollection();
            _ChartItems = new List<VAChartItemControl>();
            IsVisibleChanged += OnIsVisibleChanged;
        }

        #endregion

        #region Implementation of IControl
        public ControlCollection ControlList { get; set; }
        public IDevice Device { get; set; }
        public IDPIContainer Container { get; set; }
        public ControlDefinition Definition { get; set; }
        public IWidgetController Controller { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// One dataset per definition child, filled lazily by AddNewDataPoint at the item's Index.
        /// </summary>
        public TimeSimpleDataset[] TimeSimpleDataSet { get; set; }
        #endregion

        /// <summary>
        /// Expects Device, Definition, Controller and Container to be set beforehand. Nothing is
        /// built when Definition is not a GraphControlDefinition or has no children.
        /// </summary>
        public void Initialize()
        {
            try
            {
                if (!(Definition is GraphControlDefinition graphControlDefinition) || graphControlDefinition.Children == null || graphControlDefinition.Children.Count <= 0)
                    return;

                #region Item level child filter
                // Children with an IncludeIf condition that the device's feature set does not
                // match are removed from the definition itself.
                for (int i = 0; i < graphControlDefinition.Children.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(graphControlDefinition.Children[i].IncludeIf) && !Device.IsFeatureSetMatch(graphControlDefinition.Children[i].IncludeIf))
                    {
                        graphControlDefinition.RemoveElement(graphControlDefinition.Children[i].Name);
                        // Stepping back revisits the same index after a removal. Example: with
                        // children A, B, C and B excluded, B is removed at i=1, i returns to 1 and
                        // C, now at index 1, is checked next.
                        --i;
                    }
                }
                #endregion
                // The order matters: BuildLayout creates _TimeCoordinate, the legend, the font and
                // the chart items that InitializeChart's axes, titles, grids and mouse listener
                // depend on.
                BuildLayout(graphControlDefinition);
                InitializeChart();
                ApplyLables();

                _DispatcherTimer = new DispatcherTimer();
                // Ticks every 300 ms once UpdateEvent enables the timer; each tick queues a redraw
                // unless auto-stop is on.
                _DispatcherTimer.Interval = TimeSpan.FromMilliseconds(300);
                _DispatcherTimer.Tick += OnDispatcherTimerTick;


                // The event chain is resolved one step at a time. If any link is missing,
                // auto-stop and monitoring events never arrive, but plotting from data items still
                // works.
                if (_EventAggregator == null && Container != null)
                {
                    _EventAggregator = Container.Resolve<IEventAggregator>();
                }
                if (_EventAggregator != null)
                {
                    _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
                }
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Subscribe(UpdateEvent);
                }
                // Unlike the lines above it, this one has no null check, so Device and its
                // ResourceProvider must exist here.
                Device.ResourceProvider.LanguageChanged += OnLanguageChanged;
            }
            catch (Exception ex)
            {
                // A failure anywhere above is logged and leaves the control partly initialized;
                // later steps, such as the timer or the subscriptions, are skipped.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }
        /// <summary>
        /// Sets the toolbar tooltips from localized resources; runs at initialization and on every
        /// language change, and does nothing while there is no resource provider.
        /// </summary>
        private void ApplyLables()
        {
            if (Device == null || Device.ResourceProvider == null)
                return;
            imgZoomBack.ToolTip = Device.ResourceProvider.GetString("res_ZoomBack");
            imgZoomIn.ToolTip = Device.ResourceProvider.GetString("res_ZoomIn");
            imgZoomOut.ToolTip = Device.ResourceProvider.GetString("res_ZoomOut");
            imgLegend.ToolTip = Device.ResourceProvider.GetString("res_Legend");
            imgPlotPoint.ToolTip = Device.ResourceProvider.GetString("res_PlotPoints");
            imgGrid.ToolTip = Device.ResourceProvider.GetString("res_GridLines");
            tglExpander.ToolTip = Device.ResourceProvider.GetString("res_Collapse");
        }

        public void BuildLayout(GraphControlDefinition graphControlDefinition)
        {
            try
            {
                _CurrentDate = new ChartCalendar();
                // The initial time scale runs from 00:00:01 to 23:59:59 of these calendars' day.
                // InitializeChart then narrows it to 5 seconds from the build time.
                _CurrentDate.SetTOD(0, 0, 1);

                // A single entry, because _NumberOfPoints is 1; it is seeded with the current time
                // for UpdateScaleAndAxes(0).
                _ChartCalendarValues = new ChartCalendar[_NumberOfPoints];
                _ChartCalendarValues[0] = ChartCalendar.Now;
                // The arrays are sized by the child count after filtering, so each accepted item's
                // Index has a slot.
                TimeSimpleDataSet = new TimeSimpleDataset[graphControlDefinition.Children.Count];

                var plotLineAttribute = new ChartAttribute[graphControlDefinition.Children.Count];

                var legendAppearance = new ChartAttribute(System.Windows.Media.Colors.Black, 1.0, System.Windows.Media.DashStyles.Solid, System.Windows.Media.Colors.Transparent);
                legendAppearance.SetFillFlag(false);
                legendAppearance.SetLineFlag(false);

                _StandardLegend = new StandardLegend(0.14, .02, 0.94, .8, legendAppearance, 0);
                _ChartFont = new ChartFont("Microsoft Sans Serif", 12.0, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold);
                _TimeCoordinate = new TimeCoordinates();

                _TimeCoordinate.SetGraphBorderDiagonal(0.14, 0.1, 0.94, 0.8);
                // A Y scale of -5 to 105 leaves a 5-unit margin around the 0–100 range that
                // range-dependent values are scaled into.
                _TimeCoordinate.SetScaleStartY(-5);
                _TimeCoordinate.SetScaleStopY(105);

                _TimeCoordinate.SetTimeScaleStart(_CurrentDate);
                var timeCoord = new ChartCalendar();
                timeCoord.SetTOD(23, 59, 59);
                _TimeCoordinate.SetTimeScaleStop(timeCoord);
                _SimpleLineMarkerPlot = new SimpleLineMarkerPlot[graphControlDefinition.Children.Count];

                if (graphControlDefinition.Children != null)
                {
                    int i = 0;
                    foreach (ChartItemDefinition item in graphControlDefinition.Children)
                    {
                        // The first child that does not yield a VAChartItemControl with a
                        // Definition and a DataItem ends the loop. Later children then get no
                        // chart item, although their array slots remain allocated and null.
                        if (!(Device.ControlFactory.CreateControl(Controller, this, item) is UIElement control))
                            break;

                        if (!(control is VAChartItemControl chartItem) || chartItem.Definition == null || chartItem.DataItem == null)
                            break;

                        // Index counts only accepted items, so it equals the item's position in
                        // _ChartItems.
                        chartItem.Index = i;

                        if (chartItem.DataItem != null)
                            chartItem.DataItem.PropertyChanged += OnDataItemPropertyChanged;

                        _ChartItems.Add(chartItem);
                        ++i;
                    }

                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #region Methods
        private void InitializeChart()
        {
            InitializeChartAxis();
            InitializeAxisLabels();
            // Index 0 holds the build time, so the first visible window covers 5 seconds from the
            // moment BuildLayout ran.
            UpdateScaleAndAxes(0);
            InitializeMouseLisner();
        }

        private void InitializeChartAxis()
        {
            try
            {
                // The Y axis below uses the same -5 to 105 range as the coordinate's Y scale. All
                // four grids share one gray dashed attribute until UpdateGridType restyles them.
                Background background = new Background(_TimeCoordinate, 0, System.Windows.Media.Colors.White);
                background.ChartObjAttributes.LineFlag = false;
                chartView.AddChartObject(background);
                var gridLine = new ChartAttribute(System.Windows.Media.Colors.Gray, 0.5, System.Windows.Media.DashStyles.Dash);

                _TimeAxis = new TimeAxis(_TimeCoordinate);
                _TimeAxis.SetColor(System.Windows.Media.Colors.Black);
                chartView.AddChartObject(_TimeAxis);
                _LinearAxis = new LinearAxis(_TimeCoordinate, 1);
                _LinearAxis.SetAxisMin(-5);
                _LinearAxis.SetAxisMax(105);
                _LinearAxis.SetColor(System.Windows.Media.Colors.Black);
                _LinearAxis.SetLineWidth(1.0);
                _LinearAxis.SetAxisTickSpace(2);
                _LinearAxis.SetAxisMinorTicksPerMajor(10);
                chartView.AddChartObject(_LinearAxis);

                _TimeAxisLabels = new TimeAxisLabels(_TimeAxis);
                _TimeAxisLabels.SetColor(System.Windows.Media.Colors.Black);
                _TimeAxisLabels.SetAxisLabelsFormat(5);
                chartView.AddChartObject(_TimeAxisLabels);
                _NumericAxisLabels = new NumericAxisLabels(_LinearAxis);
                _NumericAxisLabels.SetColor(System.Windows.Media.Colors.Black);
                chartView.AddChartObject(_NumericAxisLabels);

                _XGrid = new ChartGrid(_TimeAxis, _LinearAxis, 0, 1);
                _XGrid.SetChartObjAttributes(gridLine);
                _XGrid.SetGridType(3);
                chartView.AddChartObject(_XGrid);

                _XGrid2 = new ChartGrid(_TimeAxis, _LinearAxis, 0, 1);
                _XGrid2.SetChartObjAttributes(gridLine);
                _XGrid2.SetGridType(3);
                chartView.AddChartObject(_XGrid2);

                _YGrid = new ChartGrid(_TimeAxis, _LinearAxis, 1, 1);
                _YGrid.SetChartObjAttributes(gridLine);
                _YGrid.SetGridType(3);
                chartView.AddChartObject(_YGrid);

                _YGrid2 = new ChartGrid(_TimeAxis, _LinearAxis, 1, 1);
                _YGrid2.SetChartObjAttributes(gridLine);
                _YGrid2.SetGridType(3);
                chartView.AddChartObject(_YGrid2);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void InitializeAxisLabels()
        {
            // The axis titles are read from resources once; ApplyLables does not refresh them when
            // the language changes.
            var axisTitle = new AxisTitle(_LinearAxis, _ChartFont, Device.ResourceProvider.GetString("res_Percent"));
            chartView.AddChartObject(axisTitle);
            var axisTitle1 = new AxisTitle(_TimeAxis, _ChartFont, Device.ResourceProvider.GetString("res_ElapsedTimehmmss"));
            chartView.AddChartObject(axisTitle1);
        }

        private void UpdateScaleAndAxes(int startindex)
        {
            try
            {
                // Does nothing before BuildLayout, or when startindex is past either the stored
                // times or _NumberOfPoints.
                if (_TimeCoordinate == null || _ChartCalendarValues == null)
                    return;
                if (startindex < _ChartCalendarValues.Count() && startindex < _NumberOfPoints)
                {
                    // The calendar is cloned so that adding 5 seconds does not move the stored
                    // entry. Example: a start of 10:00:00 gives a visible window of 10:00:00 to
                    // 10:00:05.
                    var chartCalender = _ChartCalendarValues[startindex].Clone() as ChartCalendar;
                    _TimeCoordinate.SetTimeScaleStart(chartCalender);
                    chartCalender.Add(ChartCalendar.SECOND, 5);
                    _TimeCoordinate.SetTimeScaleStop(chartCalender);
                    // The redraw is only queued here; it draws once the last item's dataset has
                    // more than one point.
                    UpdateGraphLayout();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void InitializeMouseLisner()
        {
            MoveCoordinates mouseListener = new MoveCoordinates(chartView, _TimeCoordinate);
            // The mouse listener moves a marker over the chart through _TimeCoordinate.
            // SetAxisScale fills in ticks and labels for the initial window before the listener is
            // attached.
            mouseListener.GetMarker();
            mouseListener.SetMarkerType(3);

            mouseListener.SetMarkerSize(12);
            mouseListener.SetEnable(true);
            SetAxisScale();
            chartView.AddMouseListener(mouseListener);
        }

        //listening to value changed event for the Widgets used.
        public void AddNewDataPoint(string name, object value, ChartCalendar dateTime, bool isDataset)
        {
            try
            {
                // Values are matched to a chart item by Name. For a name with no item, only the
                // zoom-back bounds at the end are refreshed.
                VAChartItemControl chartItem = _ChartItems.Where(CI => CI.Name == name).FirstOrDefault();
                if (chartItem != null)
                {
                    // Items tied to an enumeration range have their value rescaled to 0–100 first;
                    // see ProcessValueWithDependentItem.
                    if ((chartItem.Definition as ChartItemDefinition).RangeDependantEnumItem != null)
                        value = ProcessValueWithDependentItem(chartItem, value, isDataset);
                    int index = chartItem.Index;
                    if (!chartItem.ChartInitialized)
                    {
                        // On an item's first value, its dataset starts with that value at the
                        // current time, and any dateTime passed in is ignored. A plot and a legend
                        // entry are created for it.
                        TimeSimpleDataSet[index] = chartItem.InitializeDataSet(Convert.ToDouble(value), ChartCalendar.Now);

                        SimpleLineMarkerPlot plot = new SimpleLineMarkerPlot(_TimeCoordinate, TimeSimpleDataSet[index], 0, chartItem.ChartAttrib, chartItem.ChartAttrib, 0, 1);

                        plot.FastClipMode = 0;

                        chartView.AddChartObject(plot);
                        _StandardLegend.AddLegendItem(Device.ResourceProvider.GetString(chartItem.Definition.Label), 8, plot, _ChartFont);
                        _SimpleLineMarkerPlot[index] = plot;

                        chartItem.ChartInitialized = true;
                        // The legend is added to chartView once, when the last item without a
                        // dataset receives its first value.
                        if (_StandardLegend != null && _ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() == null)
                            chartView.AddChartObject(_StandardLegend);
                    }
                    else if (_ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() == null)
                    {
                        // Appending waits until every item has its dataset; until then, further
                        // values for items that already have one are not stored. A null dateTime
                        // stamps the point with the current time.
                        TimeSimpleDataset timeSimpleDataSet = TimeSimpleDataSet.GetValue(index) as TimeSimpleDataset;
                        if (dateTime == null)
                            timeSimpleDataSet.AddTimeDataPoint(ChartCalendar.Now, Convert.ToDouble(value));
                        else
                            timeSimpleDataSet.AddTimeDataPoint(dateTime, Convert.ToDouble(value));

                        // The window start list now follows this dataset's time values.
                        _ChartCalendarValues = timeSimpleDataSet.GetTimeXData();
                        // The coordinate autoscales over all datasets, then Y is pinned back to -5
                        // to 105 so the percentage axis does not follow the data.
                        _TimeCoordinate.AutoScale(TimeSimpleDataSet, 1, 1);
                        _TimeCoordinate.SetScaleStartY(-5);
                        _TimeCoordinate.SetScaleStopY(105);

                        //limits the displayed data to five minutes
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Queued on the dispatcher rather than run inline, so the trim runs
                            // after the current work. With 300 as the limit, points older than 300
                            // seconds before the newest one are dropped.
                            LimitDataset(timeSimpleDataSet, 300d);
                        }));
                    }
                    // With auto-stop on, a redraw follows only the value for the item in the last
                    // slot, which completes one read of all items. It also requires data
                    // monitoring or a live value (isDataset false).
                    int i = _SimpleLineMarkerPlot.Count();
                    if (_AutoStopAfterOneCompleRead && (index + 1) == i)
                    {
                        if ((Device as DeviceUI).IsDataMonitoring || isDataset == false)
                        {
                            UpdateGraphLayout();
                        }
                    }
                }
                // Recorded on every call. Zoom-back therefore returns to the latest autoscaled X
                // range and to the Y axis's current AxisMin and AxisMax.
                _StartTimeAxisX = _TimeCoordinate.ScaleStartX;
                _StopTimeAxisX = _TimeCoordinate.ScaleStopX;
                _StartLinearAxisY = _LinearAxis.AxisMin;
                _StopLinearAxisY = _LinearAxis.AxisMax;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private object ProcessValueWithDependentItem(VAChartItemControl chartItem, object value, bool isDataset)
        {
            try
            {
                //Get Active widget dataitem
                if (Device.WidgetCollection.Count == 0)
                    return value;
                // Only the first widget in Device.WidgetCollection is consulted for the dependent
                // item.
                VADynamicWidgetController activeWidget = Device.WidgetCollection[0] as VADynamicWidgetController;
                ChartItemDefinition chartItemDefinition = chartItem.Definition as ChartItemDefinition;
                DataItem dataItem = null;
                if (activeWidget != null && activeWidget.BindableItemCollection != null &&
                    activeWidget.BindableItemCollection.Contains(chartItemDefinition.RangeDependantEnumItem))
                    dataItem = activeWidget.BindableItemCollection[chartItemDefinition.RangeDependantEnumItem] as DataItem;
                if (dataItem == null)
                    return value;
                EnumDataItem enumDataItem = dataItem as EnumDataItem;
                string enumValue = string.Empty;
                if (enumDataItem == null)
                    return value;

                object enumValueAsObject = null;
                enumValueAsObject = enumDataItem.Value;
                // A null enumeration value is logged and processing continues; enumItem is then
                // null, so the value comes back unchanged.
                if (enumValueAsObject == null)
                {
                    Log.Error(Thread.CurrentThread.ManagedThreadId,
                    Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                    MethodBase.GetCurrentMethod().Name, "PRINENOR.Controls.VAGraphControl::ProcessValueWithDependentItem : null value for enumDataItem");
                }
                //Get Enum item from enumdataitem
                var enumItem = enumValueAsObject == null ?
                                         null : GetEnumItem(enumDataItem.EnumerationDefinition.Name, Convert.ToInt32(enumValueAsObject));
                if (enumItem != null)
                {
                    //Get Min and max value
                    int minRange = enumItem.MinValue;
                    int maxRange = enumItem.MaxValue;
                    double yValue = 100.0;
                    // Dataset values are returned unscaled even when a range exists.
                    if (isDataset == true)
                        return value;
                    // Worked example: with min 0 and max 200, a value of 50 gives 50/200*100 = 25,
                    // and 250 is first clamped to 200, giving 100. With min 20 and max 120, a
                    // value of 10 gives -10, which is raised to 0.
                    if (minRange >= 0 && maxRange > 0 && value != null)
                    {
                        if (Convert.ToInt32(value) > maxRange)
                            value = maxRange;
                        // Convert.ToInt16 rounds to the nearest integer, with halves going to the
                        // even neighbour. Example: 33.33 becomes 33, so the plotted value is a
                        // whole number.
                        value = Convert.ToInt16((((Convert.ToSingle(value) - minRange) / Convert.ToSingle(maxRange - minRange)) * Convert.ToDouble(yValue)));
                        if (Convert.ToInt32(value) < 0)
                            value = 0;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return value;
        }
        private EnumItemDefinition GetEnumItem(string enumName, int value)
        {
            // Finds the enumeration item whose string Value equals the decimal text of value, and
            // returns the first match. It returns null when the enumeration is missing or empty,
            // or when nothing matches.
            var enumeration = Device.FDADeviceConfiguration.GetEnumeration(enumName);
            if (enumeration == null || enumeration.Children == null || enumeration.Children.Count <= 0)
                return null;
            foreach (var item in enumeration.Children)
            {
                // A child that is not an EnumItemDefinition makes this cast throw; the caller's
                // try logs it and keeps the original value.
                var enumItem = (EnumItemDefinition)item;
                if (enumItem.Value == value.ToString())
                    return enumItem;
            }
            return null;
        }

        private void LimitDataset(TimeSimpleDataset timeSampleDataset, double limitseconds)
        {
            bool deleteDatapoint = true;
            do
            {
                // Deletes the oldest point until the span from first to last X is within
                // limitseconds*1000, treating X as milliseconds. Example with limit 300: X values
                // 0, 100000 and 350000 span 350000 > 300000, so 0 is deleted; 100000 to 350000
                // spans 250000, so the loop stops. A single point spans 0 and stops at once.
                int lastIndex = timeSampleDataset.NumberDatapoints - 1;
                deleteDatapoint = timeSampleDataset[lastIndex].X - timeSampleDataset[0].X > (limitseconds * 1000);
                if (deleteDatapoint)
                    timeSampleDataset.DeleteTimeDataPoint(0);
            } while (deleteDatapoint);
        }
        public void Close()
        {
            // Only detaches the control from the device; handlers and the timer stay in place
            // until Dispose.
            Device.RemoveControl(this);
        }

        /// <summary>
        /// Child controls are not supported; chart items are created only in BuildLayout, so both
        /// methods do nothing.
        /// </summary>
        public void AddControl(ControlDefinition controlDefinition) { }
        public void RemoveControl(string name) { }

        //this methods sets the axis after calculating the max and min axis values.
        //It then shows the axis label values after seting the format.
        public void SetAxisScale()
        {
            try
            {
                // Recomputes ticks and labels for the coordinate's current scale. Line width and
                // tick settings are then applied again, with the same values as in
                // InitializeChartAxis.
                _TimeAxis.CalcAutoAxis();
                _TimeAxisLabels.SetAxisLabelsFormat(5);
                _LinearAxis.CalcAutoAxis();
                _LinearAxis.SetLineWidth(1.0);
                _LinearAxis.SetAxisTickSpace(2);
                _LinearAxis.SetAxisMinorTicksPerMajor(10);
                _NumericAxisLabels.CalcAutoAxisLabels();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        //Chnages the shape of the plot points
        private void SetLineMarkerSymbol(int symbolValue)
        {
            // Every slot must hold a plot. OnPlotPointClick only calls this once all items have
            // their first value.
            for (var i = 0; i < _SimpleLineMarkerPlot.Count(); i++)
            {
                _SimpleLineMarkerPlot[i].SetLineMarkerSymbol(symbolValue);
            }
            ChartViewUpdateDraw();
        }
        //Changes the type of the grid lines.
        private void UpdateGridType(int gridValue)
        {
            // gridValue arrives as 0, 1 or 2 from OnGridClick. 2 gives all four grids type 3, the
            // same as at startup; other values set the solid grids to type 0 and give the dotted
            // grids gridValue.
            if (gridValue == 2)
            {
                _XGrid.SetGridType(3);
                _XGrid2.SetGridType(3);
                _YGrid.SetGridType(3);
                _YGrid2.SetGridType(3);
            }
            else
            {
                _XGrid.SetGridType(0);
                _XGrid2.SetGridType(gridValue);
                _YGrid.SetGridType(0);
                _YGrid2.SetGridType(gridValue);
            }

            // Colors and styles are set again on every call, replacing the dashed attribute from
            // initialization: the primary grids are solid and the secondary grids dotted.
            _XGrid.LineColor = System.Windows.Media.Colors.Gray;
            _XGrid.LineStyle = System.Windows.Media.DashStyles.Solid;

            _XGrid2.LineColor = System.Windows.Media.Colors.Gray;
            _XGrid2.LineStyle = System.Windows.Media.DashStyles.Dot;

            _YGrid.LineColor = System.Windows.Media.Colors.Gray;
            _YGrid.LineStyle = System.Windows.Media.DashStyles.Solid;

            _YGrid2.LineColor = System.Windows.Media.Colors.Gray;
            _YGrid2.LineStyle = System.Windows.Media.DashStyles.Dot;

            ChartViewUpdateDraw();

        }

        //This methods removes all the points except the latest value.
        public void RemoveDataPoints()
        {
            // Keeps each dataset's newest point. Deleting from the second-last index downward
            // keeps lower indices valid: with 5 points it deletes 3, 2, 1 and 0, leaving the
            // former point 4. Datasets not yet created are skipped.
            for (int i = 0; i < TimeSimpleDataSet.Count(); i++)
            {
                if (TimeSimpleDataSet[i] != null && TimeSimpleDataSet[i].NumberDatapoints > 1)
                {

                    for (int j = TimeSimpleDataSet[i].NumberDatapoints - 2; j >= 0; j--)
                    {
                        TimeSimpleDataSet[i].DeleteDataPoint(j);
                    }

                }
            }
        }
        //This methods removes all the points including the latest value.
        public void ClearAllDataPoints()
        {
            // Deletes from the last index downward so each index is still valid when it is
            // reached, which leaves every created dataset empty.
            for (int i = 0; i < TimeSimpleDataSet.Count(); i++)
            {
                if (TimeSimpleDataSet[i] != null && TimeSimpleDataSet[i].NumberDatapoints >= 0)
                {
                    for (int j = TimeSimpleDataSet[i].NumberDatapoints - 1; j >= 0; j--)
                    {
                        TimeSimpleDataSet[i].DeleteDataPoint(j);
                    }
                }
            }
        }
        //Sets the Y-axis auto scale depending on the values entered and then shows the graph.
        public void UpdateGraphLayout()
        {
            // Queued on the dispatcher, so it can be called from any thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_SimpleLineMarkerPlot == null || TimeSimpleDataSet == null)
                    return;
                // Only the dataset in the last plot slot is checked, so nothing is drawn until the
                // last item has at least two points.
                int lastIndex = _SimpleLineMarkerPlot.Count() - 1;
                TimeSimpleDataset timeSimpleDataSet = TimeSimpleDataSet.GetValue(lastIndex) as TimeSimpleDataset;
                if (timeSimpleDataSet != null && timeSimpleDataSet.NumberDatapoints > 1)
                {
                    SetAxisScale();
                    chartView.UpdateDraw();
                }
            }));
        }

        public void ChartViewUpdateDraw()
        {
            try
            {
                // Runs synchronously, unlike UpdateGraphLayout; the toolbar handlers use it to
                // redraw immediately after changing the chart.
                if (chartView.Height != double.NaN && chartView.Width != double.NaN)
                {
                    SetAxisScale();
                    chartView.UpdateDraw();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException("Exception occurred while updating chart", ex);
            }
        }

        private void OnLanguageChanged(string culture)
        {
            // Only the tooltips change; the axis titles stay in the language they were built with.
            ApplyLables();
        }
        #endregion

        public void Reset(DataItem dataItem)
        {

        }

        public void UpdateDataSetValue(object dataSetValue)
        {
        }

        internal void UpdateChartItem(string name, bool initialized)
        {
            // Setting false makes the item's next value rebuild its dataset and add another plot
            // object and legend entry. It also pauses appending for every item until that item
            // reports again.
            VAChartItemControl chartItem = _ChartItems.Where(CI => CI.Name == name).FirstOrDefault();
            if (chartItem != null && chartItem.ChartInitialized != initialized)
                chartItem.ChartInitialized = initialized;
        }

        private void OnProcessPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is DataItem dataItem))
                return;
            // Null values are skipped before conversion, and only changes to the Value property
            // are plotted.
            if (dataItem.Value == null)
                return;
            if (e.PropertyName.Equals("Value") && _FirstTimeScreenLoaded)
            {
                // Invoke waits until the point is added before the handler returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    AddNewDataPoint(dataItem.Name, dataItem.Value, null, false);
                }));
            }
        }
        private void OnDataItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // The event is handled on the UI dispatcher whichever thread raised it; the
                // raising thread blocks until the point is processed.
                Application.Current.Dispatcher.Invoke(new PropertyChangedEventHandler(OnProcessPropertyChanged), sender,
                    e);
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception occurred in OnDataItemPropertyChanged ", ex);
            }
        }

        private void OnDispatcherTimerTick(object sender, EventArgs e)
        {
            // With auto-stop on, the periodic redraw is left to AddNewDataPoint after a complete
            // read.
            if (!_AutoStopAfterOneCompleRead)
            {
                UpdateGraphLayout();
            }
        }

        //Event Aggregator which listen the dispatched event
        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            // Events are ignored before Initialize creates the timer and after Dispose clears it.
            // For both known event names, ObjectNode must hold a bool, or the cast throws.
            if (widgetInfo == null || widgetInfo.ObjectNode == null || _DispatcherTimer == null)
                return;
            if (widgetInfo.EventName == "OnAutoStopAfterOneCompleteReadEvent")
            {
                _AutoStopAfterOneCompleRead = (bool)widgetInfo.ObjectNode;
            }
            else if (widgetInfo.EventName == "OnMonitoringStatusUpdateEvent")
            {
                // When monitoring starts, every dataset is cut back to its newest point and the
                // zoom counters are reset, so the new session grows from one point per item.
                // Stopping keeps the data.
                if ((bool)widgetInfo.ObjectNode && TimeSimpleDataSet != null)
                {
                    RemoveDataPoints();
                    _Decrement = _Increment = 0;
                }

                // Periodic redraws run only while monitoring is on; a final layout update is
                // queued either way.
                _DispatcherTimer.IsEnabled = (bool)widgetInfo.ObjectNode;
                UpdateGraphLayout();
            }
        }

        public void OnCultureChanged(string culture)
        {
        }

        //Shows or hides the legend
        private void OnLegendClick(object sender, MouseButtonEventArgs e)
        {
            if (_StandardLegend == null)
                return;
            // _AddLegends starts at 0, so the first click hides the legend and the next shows it
            // again.
            if (_AddLegends == 1)
            {
                _StandardLegend.ChartObjEnable = 1;
                _AddLegends = 0;
            }
            else
            {
                _StandardLegend.ChartObjEnable = 0;
                _AddLegends = 1;
            }
            ChartViewUpdateDraw();
        }

        //Changes the plot point in the chart
        private void OnPlotPointClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Markers are changed only after every item has a plot, since SetLineMarkerSymbol
                // touches every plot slot.
                if (_ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() != null || _TimeCoordinate == null)
                    return;
                // _AddPlotPoints starts at 0, so the first click applies symbol 11 to every plot
                // and the next applies symbol 0.
                if (_AddPlotPoints == 1)
                {
                    SetLineMarkerSymbol(0);
                    _AddPlotPoints = 0;
                }
                else
                {
                    SetLineMarkerSymbol(11);
                    _AddPlotPoints = 1;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        //Change the grid line display in the graph
        private void OnGridClick(object sender, MouseButtonEventArgs e)
        {
            // The value passed cycles 0, 1, 2, 0, 1, 2: after 2 the counter reaches 3 and the next
            // click resets it to 0.
            if (_AddGridLines > 2)
            {
                _AddGridLines = 0;
            }
            UpdateGridType(_AddGridLines);
            _AddGridLines++;
        }

        //Hides the legend, PlotPoints, Grid Lines, ZoomIn and ZoomOut options
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Checking the toggle keeps the toolbar collapsed; hover no longer shows it.
            stkChartControls.Visibility = Visibility.Collapsed;
            if(Device != null && Device.ResourceProvider != null)
                tglExpander.ToolTip = Device.ResourceProvider.GetString("res_Expand");
        }

        //Shows the chart option elements
        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            stkChartControls.Visibility = Visibility.Visible;
            if (Device != null && Device.ResourceProvider != null)
                tglExpander.ToolTip = Device.ResourceProvider.GetString("res_Collapse");
        }
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // While the toggle is unchecked, the toolbar appears on hover and hides again when the
            // mouse leaves.
            if (tglExpander.IsChecked == false)
                stkChartControls.Visibility = Visibility.Visible;

        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (tglExpander.IsChecked == false && stkChartControls.Visibility == Visibility.Visible)
                stkChartControls.Visibility = Visibility.Collapsed;
        }

        private void OnZoomIn(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() != null || _TimeCoordinate == null)
                    return;
                // Each zoom-in trims a quarter of the range from both ends, halving it. Example: X
                // from 0 to 100 becomes 25 to 75. It is allowed while _Decrement is at most
                // _Increment + 8.
                if (_Decrement <= _Increment + 8)
                {
                    _Decrement++;
                    double xStart = _TimeCoordinate.GetScaleStartX();
                    double yStart = _TimeCoordinate.GetScaleStartY();
                    double xStop = _TimeCoordinate.GetScaleStopX();
                    double yStop = _TimeCoordinate.GetScaleStopY();
                    _TimeCoordinate.SetScaleStartX(xStart + (xStop - xStart) / 4);
                    _TimeCoordinate.SetScaleStartY(yStart + (yStop - yStart) / 4);
                    _TimeCoordinate.SetScaleStopX(xStop - (xStop - xStart) / 4);
                    _TimeCoordinate.SetScaleStopY(yStop - (yStop - yStart) / 4);
                    // Equal counters mean zoom-ins and zoom-outs have cancelled out, since one
                    // halving and one doubling restore the same range; in that case the full
                    // SetAxisScale is applied.
                    if (_Decrement == _Increment)
                    {
                        SetAxisScale();
                    }
                    else
                    {
                        _TimeAxis.CalcAutoAxis();
                        _TimeAxisLabels.SetAxisLabelsFormat(5);
                        _LinearAxis.CalcAutoAxis();
                        _NumericAxisLabels.CalcAutoAxisLabels();
                    }
                    ChartViewUpdateDraw();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void OnZoomOut(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() != null || _TimeCoordinate == null)
                    return;
                // Each zoom-out extends the range by half its width on both ends, doubling it.
                // Example: 25 to 75 becomes 0 to 100, undoing one zoom-in.
                if (_Increment <= _Decrement + 8)
                {
                    _Increment++;
                    double xStart = _TimeCoordinate.GetScaleStartX();
                    double yStart = _TimeCoordinate.GetScaleStartY();
                    double xStop = _TimeCoordinate.GetScaleStopX();
                    double yStop = _TimeCoordinate.GetScaleStopY();
                    _TimeCoordinate.SetScaleStartX(xStart - (xStop - xStart) / 2);
                    _TimeCoordinate.SetScaleStartY(yStart - (yStop - yStart) / 2);
                    _TimeCoordinate.SetScaleStopX(xStop + (xStop - xStart) / 2);
                    _TimeCoordinate.SetScaleStopY(yStop + (yStop - yStart) / 2);
                    if (_Decrement == _Increment)
                    {
                        SetAxisScale();
                    }
                    else
                    {
                        _TimeAxis.CalcAutoAxis();
                        _TimeAxisLabels.SetAxisLabelsFormat(5);
                        _LinearAxis.CalcAutoAxis();
                        _NumericAxisLabels.CalcAutoAxisLabels();
                    }
                    ChartViewUpdateDraw();
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void OnZoomBack(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_ChartItems.Where(CI => CI.ChartInitialized == false).FirstOrDefault() != null || _TimeCoordinate == null)
                    return;
                // Resets both counters and restores the bounds recorded by the last
                // AddNewDataPoint call.
                _Decrement = _Increment = 0;
                double xStart = _StartTimeAxisX;
                double yStart = _StartLinearAxisY;
                double xStop = _StopTimeAxisX;
                double yStop = _StopLinearAxisY;
                _TimeCoordinate.SetScaleStartX(xStart);
                _TimeCoordinate.SetScaleStartY(yStart);
                _TimeCoordinate.SetScaleStopX(xStop);
                _TimeCoordinate.SetScaleStopY(yStop);
                ChartViewUpdateDraw();
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void OnChartMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Converts the pointer's pixel position through _TimeCoordinate into a time and a
                // value for the readout.
                var point = e.GetPosition(chartView);
                if (_TimeCoordinate == null)
                    return;
                Point2D graphpoint = new Point2D(point.X, point.Y);
                Point2D graphDisplayPoint = _TimeCoordinate.ConvertCoord(1, graphpoint, 0);
                if (graphpoint == null || graphDisplayPoint == null)
                    return;
                // Time parts are not zero-padded and Y has two decimals. Example: 9:05:03 and 42.5
                // display as "x= 9:5:3" and "y= 42.50" on two lines.
                string displayText = "x= " + graphDisplayPoint.DateTimeX.TimeOfDay.Hours.ToString() + ":" + graphDisplayPoint.DateTimeX.TimeOfDay.Minutes.ToString() + ":" + graphDisplayPoint.DateTimeX.TimeOfDay.Seconds.ToString() + "\ny= " + string.Format("{0:0.00}", graphDisplayPoint.Y);
                txtAxisPoint.Text = displayText;
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId,
                Assembly.GetExecutingAssembly().GetName().Name + "." +
                MethodBase.GetCurrentMethod().DeclaringType.Name + "." +
                MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == true)
            {
                // Runs at ContextIdle priority, after pending higher-priority dispatcher work.
                // With a dataset selected, the controller is asked to refresh the graph values;
                // otherwise a layout update is queued.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    if (Device != null && (Device as DeviceUI).IsDataSetSelected == true)
                    {
                        (Device as DeviceUI).Controller.ExecuteOperation("UpdateStatusMonitorGraphValueOperation");
                    }
                    else
                    {
                        UpdateGraphLayout();
                    }

                }));
            }
        }

        #region IDisposable implementation
        public void Dispose()
        {
            // Releases the managed state; there is no finalizer work, so finalization is
            // suppressed.
            Dispose(isDisposable: true);
            System.GC.SuppressFinalize(this);
        }
        
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // The timer is stopped first, so no tick arrives while the chart references below
                // are being cleared.
                if (_DispatcherTimer != null)
                {
                    _DispatcherTimer.IsEnabled = false;
                    _DispatcherTimer.Tick -= OnDispatcherTimerTick;
                    _DispatcherTimer = null;
                }

                #region Chart Item Clean Up
                if (_ChartItems != null)
                {
                    // Each chart item is detached from this control's handler before it is
                    // disposed.
                    foreach (VAChartItemControl chartItem in _ChartItems)
                    {
                        if (chartItem.DataItem != null)
                            chartItem.DataItem.PropertyChanged -= OnDataItemPropertyChanged;
                        chartItem.Dispose();
                    }
                }
                #endregion

                #region Disposes the UserControl Controllist
                if (ControlList != null)
                {
                    ControlList.Dispose();
                    ControlList = null;
                }
                #endregion

                // The toolbar toggle's handlers are detached here.
                tglExpander.Checked -= OnChecked;
                tglExpander.Unchecked -= OnUnchecked;

                #region Device Clean Up
                if (Device != null)
                {
                    if (Device.ResourceProvider != null)
                        Device.ResourceProvider.LanguageChanged -= OnLanguageChanged;
                    // Removes the control from the device before the reference is dropped; the
                    // language handler is detached first while ResourceProvider is still
                    // reachable.
                    Device.RemoveControl(this);
                    Device = null;
                }
                Container = null;
                Definition = null;
                Controller = null;

                // Clearing the chart references means any later call that uses them, such as a
                // queued dispatcher action, fails or returns early.
                _TimeAxis = null;
                _ChartFont = null;
                _LinearAxis = null;
                _StandardLegend = null;
                _TimeAxisLabels = null;
                _TimeCoordinate = null;
                _ChartCalendarValues = null;
                _NumericAxisLabels = null;
                TimeSimpleDataSet = null;
                _ChartItems = null;
                _XGrid = null;
                _XGrid2 = null;
                _YGrid = null;
                _YGrid2 = null;
                _CurrentDate = null;
                #endregion
                IsVisibleChanged -= OnIsVisibleChanged;
                // Drops this control's resources after IsVisibleChanged is detached.
                Resources.Clear();
            }
        }
        #endregion
    }
}
