/*
 * Shows a static WPF chart of device curves and lets the user lay stored profiles over it as gray
 * overlays. Initialize needs Device, Definition, Container and Controller set: it reads per-model
 * axis settings, then BuildLayout puts one plot per chart item into the lowest slots of three
 * parallel 22-slot arrays, and InitializeChart adds axes, titles, grids and zoom based on slot 0.
 * Accepted add-overlay dialogs feed UpdateOverlays, which fills open/close slot pairs from slot 2,
 * or XTE3000UpdateOverlays, which fills one slot per profile from slot 1. Toolbar handlers zoom
 * all slots together and cycle a highlight through overlay slots using _StartIndexOfOverlay and
 * _OverlayDataSetHash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using com.quinncurtis.chart2dwpf;
using DPI.Common;
using DPI.Configuration;
using DPI.Controls;
using DPI.Data;
using DPI.Localization;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.ViewModels;
using PRINENOR.Controls.Views;
using DPI.DTMCore;
using System.Collections.Concurrent;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Interaction logic for VAStaticGraphControl.xaml
    /// </summary>
    public partial class VAStaticGraphControl : UserControl, IControl, IDisposable, IContainerControl, IControlEx,ILocalizable
    {
        #region Fields
        private ChartGrid _XGrid;
        private ChartGrid _XGrid2;
        private ChartGrid _YGrid;
        private ChartGrid _YGrid2;
        private ChartFont _ChartFont;
        private LinearAxis _LinearXAxis;
        private LinearAxis _LinearYAxis;
        private NumericAxisLabels _NumericXAxisLabels;
        private NumericAxisLabels _NumericYAxisLabels;
        private StandardLegend _StandardLegend;
        /// <summary>
        /// Slot i of _TimeCoordinates, _TimeSimpleDataset and _SimpleLineMarkerPlot describes the
        /// same curve; all three get _TotalNumberOfOverlay slots in BuildLayout, chart items take
        /// the lowest slots and overlays the slots above them.
        /// </summary>
        private CartesianCoordinates[] _TimeCoordinates;
        private SimpleDataset[] _TimeSimpleDataset;
        private List<VAStaticChartItemControl> _ChartItems;
        private MaximizeMinimizeWindow _MaximizeWindow;
        private System.Windows.UIElement _Content;
        private UpdateControlEvent _UpdateControlEvent;
        private IEventAggregator _EventAggregator;
        private ChartZoom _ChartZoom;
        private SimpleLineMarkerPlot[] _SimpleLineMarkerPlot;
        /// <summary>
        /// _AddLegends and _AddPlotPoints are 0/1 toggles flipped by their toolbar handlers;
        /// _AddGridLines is the grid-mode counter that OnGridClick passes to UpdateGridType.
        /// </summary>
        private int _AddLegends;
        private int _AddGridLines;
        private int _AddPlotPoints;
        /// <summary>
        /// _Increment counts zoom-out clicks and _Decrement zoom-in clicks; either may lead the
        /// other by at most six, since each guard returns only once the lead already exceeds five,
        /// and when the two are equal the fixed tick spacing is put back.
        /// </summary>
        private int _Increment;
        private int _Decrement;
        /// <summary>
        /// Starting bounds captured at the end of InitializeChartAxis and used by OnZoomBackClick
        /// for widgets that have no fixed range of their own.
        /// </summary>
        private double _StartTimeAxisX;
        private double _StopTimeAxisX;
        private double _StartLinearAxisY;
        private double _StopLinearAxisY;
        /// <summary>
        /// Cursor of the highlight cycle: 2 for the open/close path, where it steps by two, and 1
        /// or 0 for the PST/EFS curve path, where it steps by one. _MinNumberOverlay is the lowest
        /// slot RemoveDataPoints clears.
        /// </summary>
        private int _StartIndexOfOverlay = 2;
        private int _MinNumberOverlay = 2;
        /// <summary>
        /// Slot count for every per-curve array; an overlay index that reaches it throws
        /// IndexOutOfRangeException, and the open/close highlight cursor wraps back to 2 when it
        /// reaches it.
        /// </summary>
        private int _TotalNumberOfOverlay = 22;
        private bool _IsDataPointPloted;
        /// <summary>
        /// Number of overlay slots the highlight cycles through: twice the chosen dataset count for
        /// open/close profiles, the dataset count itself for PST/EFS curves; 0 makes the highlight
        /// click do nothing.
        /// </summary>
        private int _SelectedOverlayCount;
        /// <summary>
        /// Toggle for OnHighlightSingleOverlay: false means the next call colours the single
        /// overlay pair, true means the next call turns it gray again.
        /// </summary>
        private bool _SingleOverlayStatusOnFirstClick;
        private AddOverLayView _AddOverlayView;
        /// <summary>
        /// One coordinates object is created per overlay update and assigned to every overlay slot
        /// of that update, so a scale set through one slot applies to all of them.
        /// </summary>
        private CartesianCoordinates _CartesianCoordinate;
        private int pressureUnitValue;
        /// <summary>
        /// _Minimum, _Maximum, _AxisTickSpace and _AxisLabelString are set only by
        /// GetGraphSettingsForEHO and keep their defaults (0 and empty) for other models.
        /// </summary>
        private double _Minimum;
        private double _Maximum;
        private int _AxisTickSpace ;
        private string _AxisLabelString = string.Empty;
        /// <summary>
        /// Boxed value read from the device for the data logger widget; it stays null unless
        /// BuildLayout reads it, and the X-axis branches check it for null before converting it
        /// with Convert.ToInt16.
        /// </summary>
        private object _DataLoggerSampleInterval;
        /// <summary>
        /// Maps each overlay plot instance to the text shown beside its colour swatch when that
        /// plot is highlighted; keys are the plot objects created in each overlay update.
        /// </summary>
        private Hashtable _OverlayDataSetHash = new Hashtable();
        /// <summary>
        /// PST/EFS curve X-axis settings filled by GetGraphSettingsForXTE and read by BuildLayout,
        /// the axis setup, zoom back and XTE3000UpdateOverlays.
        /// </summary>
        private double _PSTAxisTickSpace ;
        private double _PSTAxisMinnorTicksPerMajor ;
        private double _PSTXAxisMinValue;
        private double _PSTXAxisMaxValue;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the VAStaticGraphControl class
        /// </summary>
        public VAStaticGraphControl()
        {
            // InitializeComponent must run first because it creates chartView and the named
            // toolbar elements that every other member touches.
            InitializeComponent();
            ControlList = new ControlCollection();
            _ChartItems = new List<VAStaticChartItemControl>();
            // Redraw is queued each time the control becomes visible; Dispose detaches this
            // handler again.
            IsVisibleChanged += OnIsVisibleChanged;
        }

       

        /// <summary>
        /// Gets or sets ViewModel
        /// </summary>
        public AddOverlayViewModel ViewModel
        {
            // The view model lives in DataContext, so the dialog and bindings share it; the getter
            // returns null when DataContext holds another type, and setting null clears
            // DataContext.
            get { return DataContext as AddOverlayViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// BuildLayout appends items in slot order, so ChartItems[i] matches plot slot i;
        /// UpdateDataSetValues and the data logger checks on ChartItems[0] rely on that order.
        /// </summary>
        public List<VAStaticChartItemControl> ChartItems
        {
            get { return _ChartItems; }
            set { _ChartItems = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Intialization code 
        /// </summary>
        public void Initialize()
        {
            // When the definition is not a GraphControlDefinition or has no children, nothing is
            // built and the event subscription and view model are skipped too.
            var graphControlDefinition = this.Definition as GraphControlDefinition;
            if (graphControlDefinition == null || graphControlDefinition.Children == null || graphControlDefinition.Children.Count <= 0)
                return;
            // Axis settings must be loaded before BuildLayout and InitializeChart read them. EHO
            // gets unit-dependent pressure ranges; the five-model group gets PST settings only for
            // the listed protocols or connection type and only for the PST or EFS curve widgets;
            // every other device keeps field defaults.
            if (this.Device.Identity.DeviceModel.Equals("EHO"))
            {
                GetGraphSettingsForEHO();
            }
            else if (this.Device.Identity.DeviceModel.Equals("XTE3000")||this.Device.Identity.DeviceModel.Equals("ICON3000")||
                this.Device.Identity.DeviceModel.Equals("ICON2000")||this.Device.Identity.DeviceModel.Equals("EFS")||this.Device.Identity.DeviceModel.Equals("F01"))
            {
                if (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                    || this.Device.Identity.ProtocolType.Equals("RS232")
                    ||this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                {
                    if ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget")
                        ||(this.Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                    {
                        GetGraphSettingsForXTE();
                    }
                }
            }
            // Order matters: BuildLayout fills slot 0 and _ChartItems, which InitializeChartAxis
            // reads for the background, the axes and the data logger name checks.
            BuildLayout(graphControlDefinition);
            InitializeChart();
            ApplyLables();

            // The aggregator is resolved from the container only when not already held; without a
            // container there is no subscription, so UpdateEvent is never called through
            // UpdateControlEvent.
            if (this._EventAggregator == null && this.Container != null)
            {
                this._EventAggregator = this.Container.Resolve<IEventAggregator>();
            }

            if (this._EventAggregator != null)
            {
                _UpdateControlEvent = _EventAggregator.GetEvent<UpdateControlEvent>();
            }
            if (_UpdateControlEvent != null)
            {
                _UpdateControlEvent.Subscribe(UpdateEvent);
            }
            // A new view model is created on every Initialize call, after the chart is built,
            // replacing whatever DataContext held.
            ViewModel = new AddOverlayViewModel(this.Container, this._EventAggregator, this.Controller.ResourceProvider, this.Device.Identity.DeviceModel, this.Device);
        }

        private void ApplyLables()
        {
            // Tooltips and captions come from the device's resource provider; without one the XAML
            // defaults stay and the data logger hiding below is skipped as well.
            if (this.Device == null || this.Device.ResourceProvider == null)
                return;

            this.imgLegend.ToolTip = this.Device.ResourceProvider.GetString("res_Legend");
            this.imgPlotPoint.ToolTip = this.Device.ResourceProvider.GetString("res_PlotPoints");
            this.imgGrid.ToolTip = this.Device.ResourceProvider.GetString("res_GridLines");
            this.imgZoomIn.ToolTip = this.Device.ResourceProvider.GetString("res_ZoomIn");
            this.imgZoomOut.ToolTip = this.Device.ResourceProvider.GetString("res_ZoomOut");
            this.imgZoomBack.ToolTip = this.Device.ResourceProvider.GetString("res_ZoomBack");
            this.imgFullScreen.ToolTip = this.Device.ResourceProvider.GetString("res_FullScreen");
            this.imgSave.ToolTip = this.Device.ResourceProvider.GetString("res_Save");
            this.imgPrinter.ToolTip = this.Device.ResourceProvider.GetString("res_Print");
            this.imgOverlay.ToolTip = this.Device.ResourceProvider.GetString("res_HighlightOverlay");
            this.btnReturntoTestView.Content = this.Device.ResourceProvider.GetString("res_ReturntoTestView");
            this.btnAddOverlay.Content = this.Device.ResourceProvider.GetString("res_AddOverlay");

            if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") ||
                Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
            {
                // For the data logger widget the add-overlay button, save icon and highlight icon
                // are collapsed; OnMaximizeWindowClosing keeps the add-overlay button collapsed
                // for the same widget.
                if ((this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget"))
                {
                    this.btnAddOverlay.Visibility = Visibility.Collapsed;
                    this.imgSave.Visibility = Visibility.Collapsed;
                    this.imgOverlay.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void GetGraphSettingsForXTE()
        {
            // The four application-wide properties are used only when all are present; if any is
            // missing, all four fall back together to tick space 4, 10 minor ticks and a range of
            // 0 to 360.
            if (System.Windows.Application.Current.Properties["PSTAxisTickSpace"] != null && System.Windows.Application.Current.Properties["PSTAxisMinorTicksPerMajor"] != null &&
                System.Windows.Application.Current.Properties["PSTXAxisMinValue"] != null && System.Windows.Application.Current.Properties["PSTXAxisMaxValue"] !=null)
            {
                // Each value is turned into a string and parsed with the current culture; one that
                // fails to parse leaves its field at 0, because Double.TryParse sets its out
                // argument to 0 on failure, while the others still parse.
                Double.TryParse(Convert.ToString(System.Windows.Application.Current.Properties["PSTAxisTickSpace"]), out _PSTAxisTickSpace);
                Double.TryParse(Convert.ToString(System.Windows.Application.Current.Properties["PSTAxisMinorTicksPerMajor"]), out _PSTAxisMinnorTicksPerMajor);
                Double.TryParse(Convert.ToString(System.Windows.Application.Current.Properties["PSTXAxisMinValue"]), out _PSTXAxisMinValue);
                Double.TryParse(Convert.ToString(System.Windows.Application.Current.Properties["PSTXAxisMaxValue"]),out _PSTXAxisMaxValue);

            }
            else
            {
                this._PSTAxisTickSpace = 4;
                this._PSTAxisMinnorTicksPerMajor = 10;
                this._PSTXAxisMinValue = 0;
                this._PSTXAxisMaxValue = 360;
            }
        }

        private void GetGraphSettingsForEHO()
        {
            // The pressure unit selects the Y range, tick spacing and title suffix; for psi, -250
            // to 5250 is 0 to 5000 widened by 250 (5%) at each end. A unit outside the three cases
            // leaves the previous values, initially 0 and an empty suffix.
            pressureUnitValue = (this.Device as DeviceUI).GetPressureUnit();
            switch (pressureUnitValue)
            {
                case (int)PressureUnits.Psi://PSI
                    this._Minimum = -250;
                    this._Maximum = 5250;
                    this._AxisTickSpace = 100;
                    this._AxisLabelString = "(psi 500:5000)";
                    break;
                case (int)PressureUnits.Bar:// BAR
                    this._Minimum = -20;
                    this._Maximum = 420;
                    this._AxisTickSpace = 8;
                    this._AxisLabelString = "(bar 35:350)";
                    break;
                case (int)PressureUnits.Kpa:// KPA
                    this._Minimum = -1750;
                    this._Maximum = 36750;
                    this._AxisTickSpace = 700;
                    this._AxisLabelString = "(kPa 3500:35000)";
                    break;
            }
        }

        /// <summary>
        /// Create chart items 
        /// </summary>
        /// <param name="graphControlDefinition"></param>
        private void BuildLayout(GraphControlDefinition graphControlDefinition)
        {
            // The three per-curve arrays are allocated here and reused by overlays, zoom and
            // highlighting, so BuildLayout has to run before any of those.
            _TimeSimpleDataset = new SimpleDataset[_TotalNumberOfOverlay];
            var _LegendAttrib = new ChartAttribute(Colors.Black, 1, DashStyles.Solid, Colors.Transparent);
            _LegendAttrib.SetFillFlag(false);
            _LegendAttrib.SetLineFlag(false);
            _StandardLegend = new StandardLegend(0.14, 0.0, 0.94, 0.8, _LegendAttrib, 0);
            _ChartFont = new ChartFont("Microsoft Sans Serif", 11, FontStyles.Normal, FontWeights.Bold);
            _TimeCoordinates = new CartesianCoordinates[_TotalNumberOfOverlay];
            _SimpleLineMarkerPlot = new SimpleLineMarkerPlot[_TotalNumberOfOverlay];

            int count = 0;
            if (graphControlDefinition.Children != null)
            {
                foreach (ChartItemDefinition chartItem in graphControlDefinition.Children)
                {
                    SimpleLineMarkerPlot simpleLineMarkerPlot = null;
                    // Each child definition becomes a control through the device's control
                    // factory; if one cannot be created or is not a VAStaticChartItemControl the
                    // method returns at once, keeping earlier plots but adding no legend.
                    var control = this.Device.ControlFactory.CreateControl(this.Controller, this, chartItem) as System.Windows.UIElement;
                    if (control == null)
                        return;

                    VAStaticChartItemControl chartItemControl = control as VAStaticChartItemControl;
                    if (chartItemControl == null)
                        return;

                    // The slot takes the chart item's own dataset and coordinates objects, so the
                    // scale calls below change the item's coordinates directly.
                    _TimeSimpleDataset[count] = chartItemControl.TimeSimpleDataset;
                    _TimeCoordinates[count] = chartItemControl.TimeCoordinate;
                    // EHO: X spans -5 to 105 and Y the pressure range, which is written into the
                    // definition as strings and read back. PST/EFS curves: X from the PST
                    // settings, Y -5 to 105. Otherwise both axes use the definition's Minimum and
                    // Maximum, which must convert to numbers.
                    if (Device.Identity.DeviceModel.Equals("EHO"))
                    {
                        _TimeCoordinates[count].SetScaleStartX(-5);
                        _TimeCoordinates[count].SetScaleStopX(105);
                        graphControlDefinition.Minimum = this._Minimum.ToString();
                        graphControlDefinition.Maximum = this._Maximum.ToString();
                        _TimeCoordinates[count].SetScaleStartY(Convert.ToDouble(graphControlDefinition.Minimum));
                        _TimeCoordinates[count].SetScaleStopY(Convert.ToDouble(graphControlDefinition.Maximum));
                    }
                    else if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") ||
                        Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                        && (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus")
                        || Device.Identity.ProtocolType.Equals("RS232")
                        || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                        && ((Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")))
                    {
                        _TimeCoordinates[count].SetScaleStartX(Convert.ToDouble(_PSTXAxisMinValue));
                        _TimeCoordinates[count].SetScaleStopX(Convert.ToDouble(_PSTXAxisMaxValue));
                        _TimeCoordinates[count].SetScaleStartY(-5);
                        _TimeCoordinates[count].SetScaleStopY(105);
                    }
                    else
                    {
                        _TimeCoordinates[count].SetScaleStartX(Convert.ToDouble(graphControlDefinition.Minimum));
                        _TimeCoordinates[count].SetScaleStopX(Convert.ToDouble(graphControlDefinition.Maximum));
                        _TimeCoordinates[count].SetScaleStartY(Convert.ToDouble(graphControlDefinition.Minimum));
                        _TimeCoordinates[count].SetScaleStopY(Convert.ToDouble(graphControlDefinition.Maximum));
                    }
                    // The data logger override runs after the branches above and replaces X, and Y
                    // for temperature or voltage labels, only when no database node is selected
                    // and the device returns a sample interval.
                    if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") ||
                Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01"))
                    {
                        if ((Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget") && !(Device as DeviceUI).IsDataBaseNodeSelected)
                        {
                            Device.Read("VA_DataLoggerSampleInterval", out _DataLoggerSampleInterval);
                            if (_DataLoggerSampleInterval != null)
                            {
                                _TimeCoordinates[count].SetScaleStartX(-5);
                                // X stops at 256 samples times the interval plus a margin of 5,
                                // e.g. an interval of 2 gives 256 * 2 + 5 = 517. Convert.ToInt16
                                // throws when the read value does not convert to a 16-bit integer.
                                _TimeCoordinates[count].SetScaleStopX(Convert.ToDouble(256 * Convert.ToInt16(_DataLoggerSampleInterval) + 5));
                                if (!string.IsNullOrEmpty(chartItem.Label))
                                {
                                    // The Y range is chosen by substring of the label key:
                                    // "Temperature" gives -90 to 90, "Voltage" -5 to 450, and any
                                    // other label keeps the range set above.
                                    if (chartItem.Label.Contains("Temperature"))
                                    {
                                        _TimeCoordinates[count].SetScaleStartY(-90);
                                        _TimeCoordinates[count].SetScaleStopY(90);
                                    }
                                    else if (chartItem.Label.Contains("Voltage"))
                                    {
                                        _TimeCoordinates[count].SetScaleStartY(-5);
                                        _TimeCoordinates[count].SetScaleStopY(450);
                                    }
                                }
                            }

                        }
                    }
                    this._ChartItems.Add(chartItemControl);
                    // The plot uses the item's attribute for both line and symbol and is stored in
                    // the same slot, so later dataset updates, marker changes and highlighting
                    // reach it by index.
                    simpleLineMarkerPlot = new SimpleLineMarkerPlot(_TimeCoordinates[count], _TimeSimpleDataset[count], 0, chartItemControl.ChartAttrib, chartItemControl.ChartAttrib, 0, 1);
                    simpleLineMarkerPlot.LineAttributes.CurrentPen.LineJoin = PenLineJoin.Round;
                    chartView.AddChartObject(simpleLineMarkerPlot);
                    _SimpleLineMarkerPlot[count] = simpleLineMarkerPlot;
                    // count advances only for items that were created; with more than 22 children
                    // the next slot write throws IndexOutOfRangeException.
                    count++;

                    // The label is a resource key translated at build time; items without a label
                    // are still plotted but get no legend entry.
                    if (!string.IsNullOrEmpty(chartItem.Label))
                    {
                        this._StandardLegend.AddLegendItem(this.Device.ResourceProvider.GetString(chartItem.Label), 8, simpleLineMarkerPlot, _ChartFont);
                    }
                }
            }

            // The legend is added once, after the loop, holding the entries collected for every
            // labelled item.
            if (_StandardLegend != null)
                this.chartView.AddChartObject(_StandardLegend);
        }

        /// <summary>
        /// Update graph with torque profile data available on device 
        /// </summary>
        /// <param name="torqueProfileData"></param>
        private void UpdateOverlays(List<TorqueProfileData> torqueProfileData)
        {
            // Overlay points from slot _MinNumberOverlay upward are emptied before the new plots
            // are created.
            RemoveDataPoints();
            var myChartAttributes = new ChartAttribute(Colors.Gray, 1, DashStyles.Solid);
            myChartAttributes.SetSymbolSize(2.0);            
            // Overlays start at slot 2, above the chart items; each profile puts its open curve at
            // count and, when present, its close curve at count + 1.
            int count = 2;
            // EHO overlays use the pressure range for Y, other models -5 to 105; X is -5 to 105
            // for all.
            if (Device.Identity.DeviceModel.Equals("EHO"))
            { this._CartesianCoordinate = new CartesianCoordinates(-5, this._Minimum, 105, this._Maximum); }
            else
            { this._CartesianCoordinate = new CartesianCoordinates(-5, -5, 105, 105); }
            foreach (TorqueProfileData newProfileData in torqueProfileData)
            {
                if (!string.IsNullOrEmpty(newProfileData.ActuatorModel))
                {
                    // xValues gives the X position of each stored point, xAxisValue the length of
                    // both dataset arrays and multiplicationValue the Y-array length of the
                    // placeholder; all depend on the actuator model and, for the five-model group,
                    // on the widget name.
                    var xValues = GetXaxisPoints(newProfileData.ActuatorModel, newProfileData);
                    int xAxisValue = GetXaxisValue(newProfileData);
                    int multiplicationValue = GetMultiplicationValue(newProfileData.ActuatorModel);
                    
                    // The placeholder dataset feeds AutoScale and becomes the slot's dataset; the
                    // explicit scale calls that follow override the automatic result, and the real
                    // points reach the plot by copying from the second dataset below.
                    TimeSimpleDataset timeSimpleDatasetOpen = new TimeSimpleDataset(this.Definition.Name, new double[xAxisValue], new double[multiplicationValue]);
                    _CartesianCoordinate.AutoScale(timeSimpleDatasetOpen);
                    _CartesianCoordinate.SetGraphBorderDiagonal(0.14, 0.100, 0.94, 0.8);
                    _TimeSimpleDataset[count] = timeSimpleDatasetOpen;
                    _TimeCoordinates[count] = _CartesianCoordinate;

                    if (Device.Identity.DeviceModel.Equals("EHO"))
                   {
                        _TimeCoordinates[count].SetScaleStartY(this._Minimum);
                        _TimeCoordinates[count].SetScaleStopY(this._Maximum);
                    }
                    else
                    {
                        _TimeCoordinates[count].SetScaleStartY(-5);
                        _TimeCoordinates[count].SetScaleStopY(105);
                    }
                    _TimeCoordinates[count].SetScaleStartX(-5);
                    _TimeCoordinates[count].SetScaleStopX(105);

                    SimpleLineMarkerPlot simpleOpenLineMarkerPlot = new SimpleLineMarkerPlot(_TimeCoordinates[count], _TimeSimpleDataset[count], 0, myChartAttributes, myChartAttributes, 0, 1);
                    simpleOpenLineMarkerPlot.LineAttributes.CurrentPen.LineJoin = PenLineJoin.Round;
                    chartView.AddChartObject(simpleOpenLineMarkerPlot);
                    _SimpleLineMarkerPlot[count] = simpleOpenLineMarkerPlot;

                    TimeSimpleDataset timeSimpleDataset = new TimeSimpleDataset(string.Empty, new double[xAxisValue], new double[xAxisValue]);
                    if (Device.Identity.DeviceModel.Equals("EHO") || Device.Identity.DeviceModel.Equals("TEC2") ||
                        Device.Identity.DeviceModel.Equals("Model500") ||
                         Device.Identity.DeviceModel.Equals("XTE3000")||
                         Device.Identity.DeviceModel.Equals("ICON3000")||
                Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")||
                         (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                         || (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("MaxTorqueProfileWidget")))
                    {
                        // For the listed models and widgets null torque entries are skipped and
                        // the rest are packed onto consecutive X positions: OpenTorque {12, null,
                        // 15} with xValues {0, 1, 2} gives points (0, 12) and (1, 15).
                        int jCount = 0;
                        for (int i = 0; i < newProfileData.OpenTorque.Length; i++)
                        {
                            if (newProfileData.OpenTorque[i] != null)
                            {
                                timeSimpleDataset.SetDataPoint(jCount, xValues[jCount], Convert.ToDouble(newProfileData.OpenTorque[i]));
                                jCount++;
                            }
                        }
                    }
                    else
                    {
                        // Other models keep each value at its own index, so the same {12, null,
                        // 15} gives (0, 12) and (2, 15), with index 1 keeping the initial values
                        // of the dataset.
                        for (int i = 0; i < newProfileData.OpenTorque.Length; i++)
                        {
                            if (newProfileData.OpenTorque[i] != null)
                            {
                                timeSimpleDataset.SetDataPoint(i, xValues[i], Convert.ToDouble(newProfileData.OpenTorque[i]));
                            }

                        }
                    }

                    // The points are copied into the plot's own dataset and the plot is entered in
                    // the name map as the dataset name plus the localized open suffix, e.g.
                    // "Test1-Open" when the resource yields "Open".
                    if (_SimpleLineMarkerPlot != null || _SimpleLineMarkerPlot[count] != null)
                    {
                        _SimpleLineMarkerPlot[count].SetLineAttributes(myChartAttributes);
                        _SimpleLineMarkerPlot[count].TheDataset.Copy(timeSimpleDataset);
                        _OverlayDataSetHash.Add(_SimpleLineMarkerPlot[count], newProfileData.DataSetName + "-" + this.Device.ResourceProvider.GetString("res_Open"));
                    }

                    // A close curve, when present, takes the next slot and repeats the same steps
                    // under its own dataset name.
                    if (newProfileData.CloseTorque != null && newProfileData.CloseTorque.Length != 0)
                    {
                        count = count + 1;
                        timeSimpleDataset = new TimeSimpleDataset(this.Definition.Name + count.ToString(), new double[xAxisValue], new double[multiplicationValue]);
                        _CartesianCoordinate.AutoScale(timeSimpleDataset);
                        _CartesianCoordinate.SetGraphBorderDiagonal(0.14, 0.100, 0.94, 0.8);
                        _TimeSimpleDataset[count] = timeSimpleDataset;
                        _TimeCoordinates[count] = _CartesianCoordinate;
                        if (Device.Identity.DeviceModel.Equals("EHO"))
                        {
                            _TimeCoordinates[count].SetScaleStartY(this._Minimum);
                            _TimeCoordinates[count].SetScaleStopY(this._Maximum);
                        }
                        else
                        {
                            _TimeCoordinates[count].SetScaleStartY(-5);
                            _TimeCoordinates[count].SetScaleStopY(105);
                        }
                        _TimeCoordinates[count].SetScaleStartX(-5);
                        _TimeCoordinates[count].SetScaleStopX(105);
                        simpleOpenLineMarkerPlot = new SimpleLineMarkerPlot(_TimeCoordinates[count], _TimeSimpleDataset[count], 0, myChartAttributes, myChartAttributes, 0, 1);
                        simpleOpenLineMarkerPlot.LineAttributes.CurrentPen.LineJoin = PenLineJoin.Round;
                        chartView.AddChartObject(simpleOpenLineMarkerPlot);
                        _SimpleLineMarkerPlot[count] = simpleOpenLineMarkerPlot;

                        timeSimpleDataset = new TimeSimpleDataset(string.Empty, new double[xAxisValue], new double[xAxisValue]);
                        if (Device.Identity.DeviceModel.Equals("EHO") || Device.Identity.DeviceModel.Equals("TEC2") ||
                            Device.Identity.DeviceModel.Equals("Model500") ||
                             Device.Identity.DeviceModel.Equals("XTE3000")||
                             Device.Identity.DeviceModel.Equals("ICON3000")||
                Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS") || Device.Identity.DeviceModel.Equals("F01")||
                             (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget"))
                             || (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("MaxTorqueProfileWidget")))
                        {
                            int jCount = 0;
                            for (int i = 0; i < newProfileData.CloseTorque.Length; i++)
                            {
                                if (newProfileData.CloseTorque[i] != null)
                                {
                                    timeSimpleDataset.SetDataPoint(jCount, xValues[jCount], Convert.ToDouble(newProfileData.CloseTorque[i]));
                                    jCount++;
                                }
                            }
                        }
                        else if (!Device.Identity.DeviceModel.Equals("M2CP") || !(Device as DeviceUI).WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            for (int i = 0; i < newProfileData.CloseTorque.Length; i++)
                            {
                                if (newProfileData.CloseTorque[i] != null)
                                {
                                    timeSimpleDataset.SetDataPoint(i, xValues[i], Convert.ToDouble(newProfileData.CloseTorque[i]));
                                }

                            }
                        }
                        if (_SimpleLineMarkerPlot != null || _SimpleLineMarkerPlot[count] != null)
                        {
                            _SimpleLineMarkerPlot[count].SetLineAttributes(myChartAttributes);
                            _SimpleLineMarkerPlot[count].TheDataset.Copy(timeSimpleDataset);
                            _OverlayDataSetHash.Add(_SimpleLineMarkerPlot[count], newProfileData.DataSetName + "-" + this.Device.ResourceProvider.GetString("res_Close"));
                        }
                    }

                    // Normally the next profile starts right after this one's last slot, so two
                    // profiles with both curves use slots 2,3 and 4,5. For M2CP with the
                    // TorqueProfileWidget the index advances by two instead of one, so after open
                    // 2 and close 3 the next profile starts at 5.
                    if (Device.Identity.DeviceModel.Equals("M2CP") && (Device as DeviceUI).WidgetSetName.Equals("TorqueProfileWidget"))
                    {
                        count += 2;
                        continue;
                    }
                    count = count + 1;
                }
            }
            // Zoom is rebuilt so the new overlay coordinates are included, then the chart redraws
            // and both the highlight icon and the marker toggle become usable.
            this.InitilizeZoomControl();
            this.chartView.UpdateDraw();
            this.imgOverlay.IsEnabled = this._IsDataPointPloted = true;
        }

        private void XTE3000UpdateOverlays(List<TorqueProfileData> torqueProfileData)
        {
            RemoveDataPoints();
            var myChartAttributes = new ChartAttribute(Colors.Gray, 1, DashStyles.Solid);
            myChartAttributes.SetSymbolSize(2.0);
            // Here count is the number of points in one profile, not a slot index; slots are
            // tracked by j, which starts at 1.
            int count = 0;
            bool isCloseToOpen;
            int j = 1;
            // Every curve of this update shares one coordinates object with X from 0 to the PST
            // maximum and Y from -5 to 105.
            _CartesianCoordinate = new CartesianCoordinates(0, -5, _PSTXAxisMaxValue, 105);

            foreach (TorqueProfileData newProfileData in torqueProfileData)
            {
                // A profile is drawn only when it names an actuator model, both parts are non-null
                // and at least one part has entries; skipped profiles take no slot.
                if (!string.IsNullOrEmpty(newProfileData.ActuatorModel) && newProfileData.Part1DataBytes != null && newProfileData.Part2DataBytes != null)
                {
                    if (newProfileData.Part1DataBytes.Count() > 0 || newProfileData.Part2DataBytes.Count() > 0)
                    {
                        count = newProfileData.Part1DataBytes.Count() + newProfileData.Part2DataBytes.Count();
                        isCloseToOpen = newProfileData.IsCloseToOpen;
                        // The EFS curve widget always uses keys as they are; otherwise the
                        // profile's IsCloseToOpen flag decides.
                        if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            isCloseToOpen = true;
                        }
                        TimeSimpleDataset timeSimpleDatasetOpen = new TimeSimpleDataset(this.Definition.Name, new double[count], new double[count]);
                        _CartesianCoordinate.AutoScale(timeSimpleDatasetOpen);
                        _CartesianCoordinate.SetGraphBorderDiagonal(0.14, 0.100, 0.94, 0.8);
                        _TimeSimpleDataset[j] = timeSimpleDatasetOpen;
                        _TimeCoordinates[j] = _CartesianCoordinate;

                        _TimeCoordinates[j].SetScaleStartY(-5);
                        _TimeCoordinates[j].SetScaleStopY(105);
                        _TimeCoordinates[j].SetScaleStartX(0);
                        _TimeCoordinates[j].SetScaleStopX(Convert.ToDouble(_PSTXAxisMaxValue));

                        SimpleLineMarkerPlot simpleOpenLineMarkerPlot = new SimpleLineMarkerPlot(_TimeCoordinates[j], _TimeSimpleDataset[j], 0, myChartAttributes, myChartAttributes, 0, 1);
                        simpleOpenLineMarkerPlot.LineAttributes.CurrentPen.LineJoin = PenLineJoin.Round;
                        chartView.AddChartObject(simpleOpenLineMarkerPlot);
                        _SimpleLineMarkerPlot[j] = simpleOpenLineMarkerPlot;

                        TimeSimpleDataset timeSimpleDataset = new TimeSimpleDataset(this.Definition.Name, new double[count], new double[count]);
                        int dataPointIndex = 0;
                        foreach (KeyValuePair<int, string> part1Bytes in newProfileData.Part1DataBytes)
                        {
                            if (isCloseToOpen)
                            {
                                // Each point is X = value parsed with the invariant culture and Y
                                // = key, or 100 - key when not close-to-open: the pair (30, "2.5")
                                // gives (2.5, 30) or (2.5, 70).
                                timeSimpleDataset.SetDataPoint(dataPointIndex, Convert.ToDouble(part1Bytes.Value, CultureInfo.InvariantCulture), part1Bytes.Key);
                            }
                            else
                            {
                                timeSimpleDataset.SetDataPoint(dataPointIndex, Convert.ToDouble(part1Bytes.Value, CultureInfo.InvariantCulture), (100 - part1Bytes.Key));
                            }
                            dataPointIndex++;
                        }
                        // Part 2 is appended after part 1 in the same dataset, in stored order for
                        // the EFS curve widget and reversed otherwise.
                        IEnumerable<KeyValuePair<int, string>> dataPointToEnumerate = null;
                        if ((Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            dataPointToEnumerate = newProfileData.Part2DataBytes;
                        }
                        else
                        {
                            dataPointToEnumerate = newProfileData.Part2DataBytes.Reverse();
                        }
                        foreach (KeyValuePair<int, string> part2Bytes in dataPointToEnumerate)
                        {
                            if (isCloseToOpen)
                            {
                                timeSimpleDataset.SetDataPoint(dataPointIndex, Convert.ToDouble(part2Bytes.Value, CultureInfo.InvariantCulture), part2Bytes.Key);
                            }
                            else
                            {
                                timeSimpleDataset.SetDataPoint(dataPointIndex, Convert.ToDouble(part2Bytes.Value, CultureInfo.InvariantCulture), (100 - part2Bytes.Key));
                            }
                            dataPointIndex++;
                        }
                        if (_SimpleLineMarkerPlot != null || _SimpleLineMarkerPlot[j] != null)
                        {
                            _SimpleLineMarkerPlot[j].SetLineAttributes(myChartAttributes);
                            _SimpleLineMarkerPlot[j].TheDataset.Copy(timeSimpleDataset);
                            // The name map gets the plain dataset name with no open/close suffix,
                            // as each profile has one curve here.
                            _OverlayDataSetHash.Add(_SimpleLineMarkerPlot[j], newProfileData.DataSetName);
                        }
                        // j advances only for drawn profiles, so the n-th drawn profile lands in
                        // slot n.
                        j++;
                    }
                }
            }
            this.InitilizeZoomControl();
            this.chartView.UpdateDraw();
            this.imgOverlay.IsEnabled = this._IsDataPointPloted = true;
        }
        /// <summary>
        /// Appends each pair of the sorted dictionary as (value, key) starting at dataPointIndex,
        /// advancing it by reference so a caller can continue from where it stops; values are
        /// converted with the current culture.
        /// </summary>
        private void XTE3000PlotDataPoints(TimeSimpleDataset timeSimpleDataset, SortedDictionary<int, string> DataPoints, ref int dataPointIndex)
        {
            foreach (KeyValuePair<int, string> dataPoint in DataPoints)
            {
                timeSimpleDataset.SetDataPoint(dataPointIndex, Convert.ToDouble(dataPoint.Value), dataPoint.Key);
                dataPointIndex = dataPointIndex + 1;
            }
        }
        /// <summary>
        /// update graph with device available torque profile data
        /// </summary>
        public void UpdateDataSetValues()
        {
            // Copies each chart item's current dataset into the plot of the matching slot; item i
            // pairs with slot i by enumeration order, and slots whose plot or dataset is null are
            // skipped while the index still advances.
            if (this._ChartItems != null && this._ChartItems.Count > 0 && _SimpleLineMarkerPlot != null)
            {
                int count = 0;
                foreach (VAStaticChartItemControl chartItem in this._ChartItems)
                {
                    if (_SimpleLineMarkerPlot[count] != null && _SimpleLineMarkerPlot[count].TheDataset != null)
                    {
                        _SimpleLineMarkerPlot[count].TheDataset.Copy(chartItem.TimeSimpleDataset);
                    }
                    count++;
                }
            }
        }

        /// <summary>
        /// Gets x-axix values
        /// </summary>
        /// <param name="profileData"></param>
        /// <returns></returns>
        private int GetXaxisValue(TorqueProfileData profileData)
        {
            // Returns the length of both arrays of the per-profile datasets: 10 for TEC2000, 9 for
            // M2CP with the TorqueProfileWidget, 101 for the listed full-stroke profile types, the
            // travel span for other PST profiles, and 0 for unknown models or unmatched widgets
            // and types.
            int xAxisValue = 0;
            if (profileData != null && !string.IsNullOrEmpty(profileData.ActuatorModel))
            {
                switch (profileData.ActuatorModel)
                {
                    case "TEC2000":
                        xAxisValue = 10;
                        break;
                    case "M2CP":
                    case "TEC2":
                    case "Model500":
                    case "RTS":
                    case "EHO":
                        if (profileData.ActuatorModel.Equals("M2CP") && (this.Device as DeviceUI).WidgetSetName.Equals("TorqueProfileWidget"))
                        {
                            xAxisValue = 9;
                        }
                        else if (profileData.ProfileType == Convert.ToInt32(ProfileType.MaxTorqueProfileType) || profileData.ProfileType == Convert.ToInt32(ProfileType.FSTTorqueProfileType) ||
                            profileData.ProfileType == Convert.ToInt32(ProfileType.FSTArchiveTorqueProfileType) || profileData.ProfileType == Convert.ToInt32(ProfileType.SelfCalibrationPressureProfileType))
                        {
                            xAxisValue = 101;
                        }
                        else
                        {
                            // The span is the absolute difference of start and end, so start 0 and
                            // end 20 or start 20 and end 0 both give 20.
                            xAxisValue = Math.Abs(profileData.PSTStartPosition - profileData.PSTEndPosition);
                        }
                        break;
                    case "XTE3000":
                    case "ICON2000": 
                    case "ICON3000":
                    case "EFS":
                    case "F01":
                        if ((this.Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") || (this.Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                        {
                            if (profileData.ProfileType == Convert.ToInt32(ProfileType.TorqueCurveType) || profileData.ProfileType == Convert.ToInt32(ProfileType.ReferenceTorqueCurveType))
                            {
                                xAxisValue = 101;
                            }
                        }
                        break;
                }
            }
            return xAxisValue;
        }

        /// <summary>
        /// Get x-axis points
        /// </summary>
        /// <param name="actuatorModel"></param>
        /// <param name="profileData"></param>
        /// <returns></returns>
        private int[] GetXaxisPoints(string actuatorModel, TorqueProfileData profileData)
        {
            // Returns null when the model, RTS included, or the widget and profile type are not
            // matched.
            int[] xAxisPoints = null;
            switch (actuatorModel)
            {
                case "TEC2000":
                    // TEC2000 uses 12 positions in steps of 10 with 99 before 100; M2CP with the
                    // TorqueProfileWidget uses the same list without 0, 11 positions.
                    xAxisPoints = new int[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 99, 100 };
                    break;
                case "M2CP":
                case "TEC2":
                case "Model500":
                case "EHO":
                    if (actuatorModel.Equals("M2CP") && (this.Device as DeviceUI).WidgetSetName.Equals("TorqueProfileWidget"))
                    {
                        xAxisPoints = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 99, 100 };
                    }
                    else if (profileData.ProfileType == Convert.ToInt32(ProfileType.FSTTorqueProfileType) || profileData.ProfileType == Convert.ToInt32(ProfileType.FSTArchiveTorqueProfileType) ||
                        profileData.ProfileType == Convert.ToInt32(ProfileType.MaxTorqueProfileType) || profileData.ProfileType == Convert.ToInt32(ProfileType.SelfCalibrationPressureProfileType))
                    {
                        // Enumerable.Range(0, 101) yields 0 through 100, one position per percent.
                        xAxisPoints = Enumerable.Range(0, 101).ToArray();
                    }
                    else
                    {
                        // For other PST profiles with a start other than 100 the positions run 0
                        // to the end position, e.g. end 20 gives 0..20 (21 values); with a start
                        // of 100 the sequence begins at the end position.
                        if (profileData.PSTStartPosition == 100)
                        {
                            xAxisPoints = Enumerable.Range(profileData.PSTEndPosition, profileData.PSTStartPosition + 1).ToArray();
                        }
                        else
                        {
                            xAxisPoints = Enumerable.Range(0, profileData.PSTEndPosition + 1).ToArray();
                        }
                    }
                    break;
                case "XTE3000":
                case "ICON2000": 
                case "ICON3000":
                case "EFS":
                case "F01":
                    if ((this.Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") || (this.Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        if (profileData.ProfileType == Convert.ToInt32(ProfileType.TorqueCurveType) || profileData.ProfileType == Convert.ToInt32(ProfileType.ReferenceTorqueCurveType))
                        {
                            xAxisPoints = Enumerable.Range(0, 101).ToArray();
                        }
                    }
                    break;
            }
            return xAxisPoints;
        }

        /// <summary>
        /// Gets multiplications values for graph
        /// </summary>
        /// <param name="actuatorModel"></param>
        /// <returns></returns>
        private int GetMultiplicationValue(string actuatorModel)
        {
            // Gives the Y-array length of the placeholder dataset in UpdateOverlays: 10 for
            // TEC2000 and M2CP, 1 for the other listed models and for the five-model group with
            // the torque curve widgets, 0 otherwise.
            int multiplicationValue = 0;
            switch (actuatorModel)
            {
                case "TEC2000":
                case "M2CP":
                    multiplicationValue = 10;
                    break;
                case "TEC2":
                case "Model500":
                case "RTS":
                case "EHO":
                    multiplicationValue = 1;
                    break;
                case "XTE3000":
                case "ICON2000": 
                case "ICON3000":
                case "EFS":
                case "F01":
                    if ((this.Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget") ||(this.Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))
                    {
                        multiplicationValue = 1;
                    }
                    break;
            }
            return multiplicationValue;
        }

        /// <summary>
        /// Initialize chart with axis settings.
        /// </summary>
        private void InitializeChart()
        {
            // Axes come first because InitializeAxisLabels attaches titles to _LinearXAxis and
            // _LinearYAxis; the zoom control comes last and becomes the chart's mouse listener.
            this.InitializeChartAxis();
            InitializeAxisLabels();
            this.InitilizeZoomControl();
        }

        /// <summary>
        /// Initialize chart axis
        /// </summary>
        public void InitializeChartAxis()
        {
            // Background, axes and saved bounds all hang on slot 0's coordinates, so BuildLayout
            // must have filled slot 0 first.
            Background background = new Background(_TimeCoordinates[0], 0, System.Windows.Media.Colors.White);
            background.ChartObjAttributes.LineFlag = false;
            chartView.AddChartObject(background);

            ChartAttribute gridLineAttribute = new ChartAttribute(Colors.Gray, 0.5, DashStyles.Dash);
            _LinearXAxis = new LinearAxis(_TimeCoordinates[0], 0);
            _LinearXAxis.SetColor(Colors.Black);
            _LinearXAxis.SetLineWidth(1.0);
            // X ticks: the data logger uses ten sample intervals per major tick with 5 minor ticks
            // (interval 2 gives 20), PST/EFS curves use the PST settings, everything else 2 with
            // 10 minor ticks.
            if ((this.Device.Identity.DeviceModel.Equals("XTE3000")||this.Device.Identity.DeviceModel.Equals("ICON3000")||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                && (this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget") &&_DataLoggerSampleInterval != null)
            {
                this._LinearXAxis.SetAxisTickSpace(Convert.ToDouble(10 * Convert.ToInt16(_DataLoggerSampleInterval)));
                this._LinearXAxis.SetAxisMinorTicksPerMajor(5);
            }
            else if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000")
                || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                && ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")))
            {
                this._LinearXAxis.SetAxisTickSpace(this._PSTAxisTickSpace);
                this._LinearXAxis.SetAxisMinorTicksPerMajor(Convert.ToInt32(this._PSTAxisMinnorTicksPerMajor));
            }
            else
            {
                this._LinearXAxis.SetAxisTickSpace(2);
                this._LinearXAxis.SetAxisMinorTicksPerMajor(10);
            }
            chartView.AddChartObject(_LinearXAxis);

            _LinearYAxis = new LinearAxis(_TimeCoordinates[0], 1);
            _LinearYAxis.SetColor(Colors.Black);
            _LinearYAxis.SetLineWidth(1.0);
            // Y ticks follow the EHO pressure setting, otherwise 2; for the data logger widget
            // they are then overridden by the first chart item's name.
            if (this.Device.Identity.DeviceModel.Equals("EHO"))
            {
                this._LinearYAxis.SetAxisTickSpace(this._AxisTickSpace);
            }
            else { this._LinearYAxis.SetAxisTickSpace(2); }
            this._LinearYAxis.SetAxisMinorTicksPerMajor(10);

            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                if ((this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget"))
                {
                    // _ChartItems[0] must exist here; its Name, not its label, selects the
                    // temperature or voltage spacing.
                    if (this._ChartItems[0].Name.Contains("Temperature"))
                    {
                        this._LinearYAxis.SetAxisTickSpace(5);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(5);
                    }
                    else if (this._ChartItems[0].Name.Contains("Voltage"))
                    {
                        this._LinearYAxis.SetAxisTickSpace(5);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                    }
                    else
                    {
                        this._LinearYAxis.SetAxisTickSpace(2);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                    }
                }
            }
            chartView.AddChartObject(_LinearYAxis);
            _NumericXAxisLabels = new NumericAxisLabels(_LinearXAxis);
            chartView.AddChartObject(_NumericXAxisLabels);
            _NumericYAxisLabels = new NumericAxisLabels(_LinearYAxis);
            chartView.AddChartObject(_NumericYAxisLabels);
            // Four grid objects cover both axis directions, 0 and 1, each with both values of the
            // last argument; they start as grid type 3 and UpdateGridType changes them later.
            _XGrid = new ChartGrid(_LinearXAxis, _LinearYAxis, 0, 0);
            _XGrid.SetChartObjAttributes(gridLineAttribute);
            _XGrid.SetGridType(3);
            chartView.AddChartObject(_XGrid);
            _XGrid2 = new ChartGrid(_LinearXAxis, _LinearYAxis, 0, 1);
            _XGrid2.SetChartObjAttributes(gridLineAttribute);
            _XGrid2.SetGridType(3);
            chartView.AddChartObject(_XGrid2);
            _YGrid = new ChartGrid(_LinearXAxis, _LinearYAxis, 1, 0);
            _YGrid.SetChartObjAttributes(gridLineAttribute);
            _YGrid.SetGridType(3);
            chartView.AddChartObject(_YGrid);
            _YGrid2 = new ChartGrid(_LinearXAxis, _LinearYAxis, 1, 1);
            _YGrid2.SetChartObjAttributes(gridLineAttribute);
            _YGrid2.SetGridType(3);
            chartView.AddChartObject(_YGrid2);

            // These bounds are the home view that OnZoomBackClick restores.
            this._StartTimeAxisX = _TimeCoordinates[0].ScaleStartX;
            this._StopTimeAxisX = _TimeCoordinates[0].ScaleStopX;
            this._StartLinearAxisY = _LinearXAxis.AxisMin;
            this._StopLinearAxisY = _LinearXAxis.AxisMax;
        }

        /// <summary>
        /// Initialize axis labels
        /// </summary>
        private void InitializeAxisLabels()
        {
            // The Y title is a localized resource: EHO appends the unit range suffix from
            // GetGraphSettingsForEHO, PST/EFS curves show position percentage, the data logger
            // picks by the first chart item's name, and all other cases use the torque percentage
            // title.
            string yAxisLabel = string.Empty;
            string xAxisLabel = string.Empty;
            if (this.Device.Identity.DeviceModel.Equals("EHO"))
            {
                yAxisLabel = this.Device.ResourceProvider.GetString("res_TorquePercentagemaxValue") + this._AxisLabelString;
            }
            else if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000")||
                    this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                    && (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                    || this.Device.Identity.ProtocolType.Equals("RS232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                    && ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")))
            {
                yAxisLabel = this.Device.ResourceProvider.GetString("res_PositionPercentage") + this._AxisLabelString;
            }
            else if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                    this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01")) && (this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget"))
            {
                if (this._ChartItems[0].Name.Contains("Temperature"))
                {
                    yAxisLabel = this.Device.ResourceProvider.GetString("res_TemperaturemaxValue");
                }
                else if (this._ChartItems[0].Name.Contains("Voltage"))
                {
                    yAxisLabel = this.Device.ResourceProvider.GetString("res_VoltagemaxValue");
                }
                else
                {
                    yAxisLabel = this.Device.ResourceProvider.GetString("res_TorquePercentagemaxValue");
                }
            }
            else
            {
                yAxisLabel = this.Device.ResourceProvider.GetString("res_TorquePercentagemaxValue");
            }
            AxisTitle yAxisTitle = new AxisTitle(_LinearYAxis, _ChartFont, yAxisLabel);
            yAxisTitle.SetTextFont(_ChartFont);
            chartView.AddChartObject(yAxisTitle);

            // The X title is time in seconds for PST, EFS and data logger widgets of the
            // five-model group, degrees of travel for the EHO self-calibration widget, and
            // percentage of travel otherwise.
            if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                &&((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget")|| (this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget") ||
                (this.Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")))
            {
                xAxisLabel = this.Device.ResourceProvider.GetString("res_TimeInSecond");
            }
            else if (this.Device.Identity.DeviceModel.Equals("EHO") && (this.Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget") )
            {
                xAxisLabel = this.Device.ResourceProvider.GetString("res_PositionDegreeTravel");

            }
            else { xAxisLabel = this.Device.ResourceProvider.GetString("res_PositionPercentageTravel"); }
            AxisTitle xAxisTitle = new AxisTitle(_LinearXAxis, _ChartFont, xAxisLabel);
            xAxisTitle.SetTextFont(_ChartFont);
            chartView.AddChartObject(xAxisTitle);
        }

        /// <summary>
        /// Initialize chart zoom control.
        /// </summary>
        private void InitilizeZoomControl()
        {
            // A ChartZoom is created for each filled slot except the last; each becomes the
            // chart's current mouse listener in turn, so only the one for the highest filled slot
            // handles drags, and _ChartZoom keeps that one.
            for (int i = 0; i < _TimeCoordinates.Length - 1; i++)
            {
                if (_TimeCoordinates[i] != null)
                {
                    this._ChartZoom = new ChartZoom(chartView, _TimeCoordinates[i], true);
                    this._ChartZoom.SetButtonMask(MouseButton.Left);
                    this._ChartZoom.SetZoomYEnable(true);
                    this._ChartZoom.SetZoomXEnable(true);
                    this._ChartZoom.SetZoomXRoundMode(2);
                    this._ChartZoom.SetZoomYRoundMode(2);
                    this._ChartZoom.InternalZoomStackProcesssing = true;
                    this._ChartZoom.SetEnable(true);
                    chartView.SetCurrentMouseListener(_ChartZoom);
                }
            }
        }

        /// <summary>
        /// Close control
        /// </summary>
        public void Close()
        {
            // The device drops this control from its list; the control itself is not disposed
            // here.
            Device.RemoveControl(this);
        }

        /// <summary>
        /// Add control
        /// </summary>
        /// <param name="controlDefinition"></param>
        public void AddControl(ControlDefinition controlDefinition)
        {
        }

        /// <summary>
        /// Remove control
        /// </summary>
        /// <param name="name"></param>
        public void RemoveControl(string name)
        {
        }

        /// <summary>
        /// Sets axis scale
        /// </summary>
        public void SetAxisScale()
        {
            // Lets the library recompute both axes for the current scale, then restores the fixed
            // tick spacing chosen as in InitializeChartAxis, except that the PST/EFS branch here
            // also requires one of the listed protocols or the connection type.
            _LinearXAxis.CalcAutoAxis();
            _LinearXAxis.SetColor(Colors.Black);
            _LinearXAxis.SetLineWidth(1.0);
            if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                && (this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget") && _DataLoggerSampleInterval!=null)
            {
                this._LinearXAxis.SetAxisTickSpace(Convert.ToDouble(10*Convert.ToInt16(_DataLoggerSampleInterval)));
                this._LinearXAxis.SetAxisMinorTicksPerMajor(5);
            }
            else if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") || this.Device.Identity.DeviceModel.Equals("ICON2000")
                || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                && ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                && (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                || this.Device.Identity.ProtocolType.Equals("RS232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth")))
            {
                this._LinearXAxis.SetAxisTickSpace(this._PSTAxisTickSpace);
                this._LinearXAxis.SetAxisMinorTicksPerMajor(Convert.ToInt32(this._PSTAxisMinnorTicksPerMajor));
            }
            else
            {
                this._LinearXAxis.SetAxisTickSpace(2);
                this._LinearXAxis.SetAxisMinorTicksPerMajor(10);
            }
            _LinearYAxis.CalcAutoAxis();
            _LinearYAxis.SetColor(Colors.Black);
            _LinearYAxis.SetLineWidth(1.0);
            // EHO returns early with the pressure tick spacing; the remaining paths give 2 with 10
            // minor ticks unless the data logger override by the first chart item's name applies.
            if (this.Device.Identity.DeviceModel.Equals("EHO"))
            {
                this._LinearYAxis.SetAxisTickSpace(this._AxisTickSpace);
                this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                return;
            }
            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                if ((this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget"))
                {
                    if (this._ChartItems[0].Name.Contains("Temperature"))
                    {
                        this._LinearYAxis.SetAxisTickSpace(5);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(5);
                    }
                    else if (this._ChartItems[0].Name.Contains("Voltage"))
                    {
                        this._LinearYAxis.SetAxisTickSpace(5);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                    }
                    else
                    {
                        this._LinearYAxis.SetAxisTickSpace(2);
                        this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                    }
                }
                else
                {
                    this._LinearYAxis.SetAxisTickSpace(2);
                    this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
                }
            }
            else
            {
                this._LinearYAxis.SetAxisTickSpace(2);
                this._LinearYAxis.SetAxisMinorTicksPerMajor(10);
            }
        }

        /// <summary>
        /// Update chart grid type.
        /// </summary>
        /// <param name="gridValue"></param>
        private void UpdateGridType(int gridValue)
        {
            // gridValue 2 sets all four grids to type 3; any other value sets the first grid of
            // each direction to 0 and the second to gridValue itself.
            if (gridValue == 2)
            {
                _XGrid.SetGridType(3);
            }
            else
            {
                _XGrid.SetGridType(0);
            }
            if (gridValue == 2)
            {
                _XGrid2.SetGridType(3);
            }
            else
            {
                _XGrid2.SetGridType(gridValue);
            }
            if (gridValue == 2)
            {
                _YGrid.SetGridType(3);
            }
            else
            {
                _YGrid.SetGridType(0);
            }
            if (gridValue == 2)
            {
                _YGrid2.SetGridType(3);
            }
            else
            {
                _YGrid2.SetGridType(gridValue);
            }
            // Styles are reapplied on every call: the first grid of each pair solid, the second
            // dotted, all gray, replacing the dashed attribute given in InitializeChartAxis.
            _XGrid.LineColor = Colors.Gray;
            _XGrid.LineStyle = DashStyles.Solid;
            _XGrid2.LineColor = Colors.Gray;
            _XGrid2.LineStyle = DashStyles.Dot;
            _YGrid.LineColor = Colors.Gray;
            _YGrid.LineStyle = DashStyles.Solid;
            _YGrid2.LineColor = Colors.Gray;
            _YGrid2.LineStyle = DashStyles.Dot;
            this.chartView.UpdateDraw();
        }

        /// <summary>
        /// Update chart datapoints symbol
        /// </summary>
        /// <param name="symbolValue"></param>
        private void SetLineMarkerSymbol(int symbolValue)
        {
            // The symbol code goes to every filled slot, chart items and overlays alike;
            // OnPlotPointClick alternates between 11 and 0.
            for (int i = 0; i < _SimpleLineMarkerPlot.Count(); i++)
            {
                if (_SimpleLineMarkerPlot != null && _SimpleLineMarkerPlot[i] != null)
                {
                    _SimpleLineMarkerPlot[i].SetLineMarkerSymbol(symbolValue);
                }
            }
            this.chartView.UpdateDraw();
        }
        public void Reset(DataItem dataItem)
        {
        }

        public void UpdateDataSetValue(object dataSetValue)
        {
        }

        /// <summary>
        /// Show overlay dataset.
        /// </summary>
        private void OnHighlightSingleOverlay()
        {
            // Used when exactly one open/close pair is loaded: each call alternates that pair
            // between deep pink/cyan and gray, and gray for both hides the name panel.
            if (_SingleOverlayStatusOnFirstClick)
            {
                this.HeighLightOverlay(Colors.Gray, _StartIndexOfOverlay, Colors.Gray);
                _SingleOverlayStatusOnFirstClick = false;
            }
            else
            {
                this.HeighLightOverlay(Colors.DeepPink, _StartIndexOfOverlay, Colors.Cyan);
                _SingleOverlayStatusOnFirstClick = true;
            }
        }

        /// <summary>
        /// Heighlight Overlay dataset.
        /// </summary>
        /// <param name="openTorqueColor"></param>
        /// <param name="torqueStartIndex"></param>
        /// <param name="closeTorqueColor"></param>
        private void HeighLightOverlay(Color openTorqueColor, int torqueStartIndex, Color closeTorqueColor)
        {
            // Colours the open curve at torqueStartIndex and, for the widget conditions below, the
            // close curve in the next slot; each coloured curve found in the name map also fills
            // its swatch and shows its name. Gray for both colours hides the panel, which is how
            // callers undo a highlight.
            var myChartAttributes = new ChartAttribute(openTorqueColor, 1, DashStyles.Solid);
            myChartAttributes.SetSymbolSize(2.0);
            if (openTorqueColor == Colors.Gray && closeTorqueColor == Colors.Gray)
            {
                this.Stk_OverlayDataSet.Visibility = Visibility.Hidden;
            }
            else
            {
                this.Stk_OverlayDataSet.Visibility = Visibility.Visible;
            }
            if (_SimpleLineMarkerPlot == null || _SimpleLineMarkerPlot[torqueStartIndex] != null)
            {
                _SimpleLineMarkerPlot[torqueStartIndex].SetLineAttributes(myChartAttributes);
                if (_OverlayDataSetHash.Contains(_SimpleLineMarkerPlot[torqueStartIndex]))
                {
                    this.TxtBlk_OverlayOpenDataset.Text = _OverlayDataSetHash[_SimpleLineMarkerPlot[torqueStartIndex]].ToString();
                    this.rec_OverlayOpen.Fill = new SolidColorBrush(openTorqueColor);
                }
            }
            // The close slot is coloured for non-M2CP torque profile and torque curve widgets, and
            // for the PST/FST, max torque, pressure profile and self-calibration widgets of any
            // model.
            if ((!Device.Identity.DeviceModel.Equals("M2CP") && ((this.Device as DeviceUI).WidgetSetName.Equals("TorqueProfileWidget") || (this.Device as DeviceUI).WidgetSetName.Equals("TorqueCurveWidget")||
                 (this.Device as DeviceUI).WidgetSetName.Equals("XTERS232TorqueCurveWidget"))) || (this.Device as DeviceUI).WidgetSetName.Equals("PSTFSTTorqueProfileWidget") ||
                (this.Device as DeviceUI).WidgetSetName.Equals("MaxTorqueProfileWidget")|| (this.Device as DeviceUI).WidgetSetName.Equals("PressureProfileWidget")||
                (this.Device as DeviceUI).WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
            {
                var chartAttribute = new ChartAttribute(closeTorqueColor, 1, DashStyles.Solid);
                chartAttribute.SetSymbolSize(2.0);

                torqueStartIndex = torqueStartIndex + 1;
                if (_SimpleLineMarkerPlot == null || _SimpleLineMarkerPlot[torqueStartIndex] != null)
                {
                    _SimpleLineMarkerPlot[torqueStartIndex].SetLineAttributes(chartAttribute);
                    if(_OverlayDataSetHash.Contains( _SimpleLineMarkerPlot[torqueStartIndex]))
                    {
                        this.TxtBlk_OverlayCloseDataset.Text =_OverlayDataSetHash[ _SimpleLineMarkerPlot[torqueStartIndex]].ToString();
                        this.rec_OverlayClose.Fill = new SolidColorBrush(closeTorqueColor);
                    }
                }
            }
            chartView.UpdateDraw();
        }       

        /// <summary>
        /// Clear Heighlight overlay datasets
        /// </summary>
        private void ClearOverlayPoints()
        {
            // Overlay data leaves the chart first, then the view model's tags, selected datasets
            // and profiles are cleared and the highlight icon is disabled.
            RemoveDataPoints();
            ClearCollecions();
        }

        /// <summary>
        /// Remove overlay datasets
        /// </summary>
        public void RemoveDataPoints()
        {
            // Walks from the last slot down to _MinNumberOverlay and resizes each non-empty
            // dataset to zero points; lower slots are untouched. After a PST/EFS overlay update
            // the bound is 1, so slot 1 is cleared as well.
            for (int i = _TimeSimpleDataset.Count() - 1; i >= _MinNumberOverlay; i--)
            {
                if (this._TimeSimpleDataset[i] != null && this._TimeSimpleDataset[i].NumberDatapoints > 0)
                {
                    while (this._TimeSimpleDataset[i].NumberDatapoints != 0)
                    {
                        _TimeSimpleDataset[i].Resize(0);
                    }
                }
            }
        }

        /// <summary>
        /// Clear overlays graph items .
        /// </summary>
        private void ClearCollecions()
        {
            this.imgOverlay.IsEnabled = false;
            if (ViewModel != null && ViewModel.TagCollection.Count > 0)
            {
                ViewModel.TagCollection.Clear();
            }
            if (ViewModel != null && ViewModel.OverlayDataSetCollection.Count > 0)
            {
                ViewModel.OverlayDataSetCollection.Clear();
            }
            if (ViewModel != null && ViewModel.TorqueProfileData.Count > 0)
            {
                ViewModel.TorqueProfileData.Clear();
            }
        }

        /// <summary>
        /// Gets torque archive index number for device.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private int GetArchiveTorqueIndexNumber(string deviceName)
        {
            // Maps the model name to a fixed number: TEC2000 gives 24, TEC2 and EHO 206, anything
            // else 9. A null name throws on the first Equals call.
            int archiveTorqueIndexNumber = 0;

            if (deviceName.Equals("TEC2000"))
            {
                archiveTorqueIndexNumber = 24;
            }
            else if (deviceName.Equals("TEC2") || deviceName.Equals("EHO"))
            {
                archiveTorqueIndexNumber = 206;
            }
            else
            {
                archiveTorqueIndexNumber = 9;
            }
            return archiveTorqueIndexNumber;
        }

        public void OnCultureChanged(string culture)
        {
        }
        #endregion

        #region Events
        private void OnLegendClick(object sender, MouseButtonEventArgs e)
        {
            // _AddLegends starts at 0, so the first click hides the legend and the next shows it
            // again.
            if (this._AddLegends == 1)
            {
                this._StandardLegend.ChartObjEnable = 1;
                this._AddLegends = 0;
            }
            else
            {
                this._StandardLegend.ChartObjEnable = 0;
                this._AddLegends = 1;
            }
            chartView.UpdateDraw();
        }

        private void OnPlotPointClick(object sender, MouseButtonEventArgs e)
        {
            // Turning markers off always works; turning them on needs _IsDataPointPloted, which
            // overlay updates and the subscription event set.
            if (this._AddPlotPoints == 1)
            {
                this.SetLineMarkerSymbol(0);
                this._AddPlotPoints = 0;
            }
            else
            {
                if (this._IsDataPointPloted)
                {
                    this.SetLineMarkerSymbol(11);
                    this._AddPlotPoints = 1;
                }
            }
        }
        private void OnGridClick(object sender, MouseButtonEventArgs e)
        {
            // The counter is reset once it passes 2, so successive clicks pass 0, 1, 2, 0, 1, 2 to
            // UpdateGridType.
            if (this._AddGridLines > 2)
            {
                this._AddGridLines = 0;
            }
            UpdateGridType(this._AddGridLines);
            this._AddGridLines++;
        }
        private void OnZoomOutClick(object sender, MouseButtonEventArgs e)
        {
            // Any exception is caught and ignored, so a failing click keeps whatever changes were
            // already applied.
            try
            {
                // Refuses once zoom-out clicks already exceed zoom-in clicks by more than five.
                if (this._Increment > (this._Decrement + 5))
                {
                    return;
                }
                _Increment++;
                // Doubles slot 0's physical plot rectangle around its centre; height holds its
                // Width and width its Height. With X 0 and Width 100, X becomes -50 and Width 200,
                // keeping the centre at 50.
                var plotScale = this._TimeCoordinates[0].GetPhysPlotScale();
                var height = plotScale.Width;
                var width = plotScale.Height;
                plotScale.X -= (height / 2);
                plotScale.Width = height*2;
                plotScale.Y -= (width / 2);
                plotScale.Height = width*2;

                // The same rectangle goes to every filled slot so all curves stay aligned.
                for (int i = 0; i < this._TimeCoordinates.Length; i++)
                {
                    if (_TimeCoordinates[i] != null)
                    { this._TimeCoordinates[i].SetPhysPlotScale(plotScale); }
                }

                // When in and out clicks balance the fixed tick spacing is restored; otherwise
                // axes and labels are recomputed automatically for the new scale.
                if (_Increment == this._Decrement)
                {
                    SetAxisScale();
                }
                else
                {
                    _LinearXAxis.CalcAutoAxis();
                    _LinearYAxis.CalcAutoAxis();
                    _NumericXAxisLabels.CalcAutoAxisLabels();
                    _NumericYAxisLabels.CalcAutoAxisLabels();
                }
                this.chartView.UpdateDraw();
            }
            catch (System.Exception) { }
        }
        private void OnZoomInClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Refuses once zoom-in clicks already exceed zoom-out clicks by more than five.
                if (this._Decrement > (this._Increment + 5))
                {
                    return;
                }
                _Decrement++;
                // Halves the rectangle around its centre: X 0 and Width 100 become X 25 and Width
                // 50, the centre staying at 50.
                var plotScale = this._TimeCoordinates[0].GetPhysPlotScale();
                var height = plotScale.Width;
                var width = plotScale.Height;
                plotScale.X += (height / 4);
                plotScale.Width = height / 2;
                plotScale.Y += (width / 4);
                plotScale.Height = width / 2;
                for (int i = 0; i < this._TimeCoordinates.Length; i++)
                {
                    if (_TimeCoordinates[i] != null)
                    { this._TimeCoordinates[i].SetPhysPlotScale(plotScale); }
                }

                if (_Increment == this._Decrement)
                {
                    SetAxisScale();
                }
                else
                {
                    _LinearXAxis.CalcAutoAxis();
                    _LinearYAxis.CalcAutoAxis();
                    _NumericXAxisLabels.CalcAutoAxisLabels();
                    _NumericYAxisLabels.CalcAutoAxisLabels();
                }
                this.chartView.UpdateDraw();
            }
            catch (System.Exception) { }
        }
        private void OnZoomBackClick(object sender, MouseButtonEventArgs e)
        {
            // Resets both click counters, then gives every filled slot its starting scale.
            _Increment = _Decrement = 0;
            for (int i = 0; i < this._TimeCoordinates.Length; i++)
            {
                var startX = _StartTimeAxisX; var stopX = _StopTimeAxisX; double startY; double stopY;
                // EHO takes Y from the pressure range and other models from the saved pair; X
                // comes from the values saved from slot 0.
                if (this.Device.Identity.DeviceModel.Equals("EHO"))
                { startY = this._Minimum; stopY = this._Maximum; }
                else { startY = _StartLinearAxisY; stopY = _StopLinearAxisY; }
                if (_TimeCoordinates[i] != null)
                {
                    if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                        this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                        && (this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget"))
                    {
                        // In the data logger branch only Y is set, chosen by the first chart
                        // item's name; X keeps its zoomed value.
                        if (this._ChartItems[0].Name.Contains("Temperature"))
                        {
                            _TimeCoordinates[i].SetScaleStartY(-90);
                            _TimeCoordinates[i].SetScaleStopY(90);
                        }
                        else if (this._ChartItems[0].Name.Contains("Voltage"))
                        {
                            _TimeCoordinates[i].SetScaleStartY(-5);
                            _TimeCoordinates[i].SetScaleStopY(450);
                        }
                        else
                        {
                            _TimeCoordinates[i].SetScaleStartY(-5);
                            _TimeCoordinates[i].SetScaleStopY(105);
                        }
                    }
                    else if ((this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                        this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                        && (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                        || this.Device.Identity.ProtocolType.Equals("RS232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                        && ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget")|| (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget")))
                    {
                        // PST/EFS curves return to the PST X range and to -5 to 105 on Y.
                        _TimeCoordinates[i].SetScaleStartX(this._PSTXAxisMinValue);
                        _TimeCoordinates[i].SetScaleStartY(-5);
                        _TimeCoordinates[i].SetScaleStopX(this._PSTXAxisMaxValue);
                        _TimeCoordinates[i].SetScaleStopY(105);
                    }
                    else
                    {
                        _TimeCoordinates[i].SetScaleStartX(startX);
                        _TimeCoordinates[i].SetScaleStartY(startY);
                        _TimeCoordinates[i].SetScaleStopX(stopX);
                        _TimeCoordinates[i].SetScaleStopY(stopY);
                    }
                    // Axis scale and redraw run once per filled slot, inside the loop.
                    SetAxisScale();
                    this.chartView.UpdateDraw();
                }
            }
        }

        private void OnFullScreenClick(object sender, MouseButtonEventArgs e)
        {
            this.btnReturntoTestView.Visibility = Visibility.Visible;
            // While maximized the return button shows and the add-overlay and full-screen buttons
            // are collapsed.
            this.btnAddOverlay.Visibility = this.imgFullScreen.Visibility = Visibility.Collapsed;
            // The whole content tree moves into a new window, so the control stays empty until the
            // Closing handler moves it back.
            this._Content = this.Content as System.Windows.UIElement;
            this.Content = null;
            this._MaximizeWindow = new MaximizeMinimizeWindow();
            this._MaximizeWindow.ShowInTaskbar = false;
            this._MaximizeWindow.Content = this._Content;
            this._MaximizeWindow.Closing += OnMaximizeWindowClosing;
            this._MaximizeWindow.Show();
        }

        private void OnMaximizeWindowClosing(object sender, CancelEventArgs e)
        {
            // The content is detached from the window before being set back as this control's
            // Content, since a WPF element can have only one logical parent.
            this._Content = _MaximizeWindow.Content as System.Windows.UIElement;
            _MaximizeWindow.Content = null;
            this.btnReturntoTestView.Visibility = Visibility.Collapsed;
            // Button visibility is restored, with add overlay kept collapsed for the data logger
            // widget.
            if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                if ((this.Device as DeviceUI).WidgetSetName.Equals("DataLoggerWidget") )
                {
                    this.btnAddOverlay.Visibility = Visibility.Collapsed;
                    this.imgFullScreen.Visibility = Visibility.Visible;
                }
                else
                {
                    this.btnAddOverlay.Visibility = this.imgFullScreen.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.btnAddOverlay.Visibility = this.imgFullScreen.Visibility = Visibility.Visible;
            }
            this.Content = this._Content;
        }

        private void OnSaveClick(object sender, MouseButtonEventArgs e)
        {
            var graphControlDefinition = this.Definition as GraphControlDefinition;
            if (graphControlDefinition == null || graphControlDefinition.Children == null || graphControlDefinition.Children.Count <= 0)
                return;
            // A first chart item label containing "PST" on EHO, M2CP, TEC2 or Model500, or the EHO
            // self-calibration widget, selects the PST point writer; all other cases use the
            // general writer, run by the controller by name.
            if (!string.IsNullOrEmpty((graphControlDefinition.Children[0] as ChartItemDefinition).Label) && ((graphControlDefinition.Children[0] as ChartItemDefinition).Label).Contains("PST"))
            {
                if (Device.Identity.DeviceModel.Equals("EHO") || Device.Identity.DeviceModel.Equals("M2CP") ||
                    Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500"))
                {
                    this.Controller.ExecuteOperation(new ControlDefinition { Name = "WritePSTDataPointsToFileOperation" });
                    return;
                }
            }
            if (Device.Identity.DeviceModel.Equals("EHO") && Device.WidgetSetName == "SelfCalibrationPressureProfileWidget")
            {
                this.Controller.ExecuteOperation(new ControlDefinition { Name = "WritePSTDataPointsToFileOperation" });
                return;
            }
            this.Controller.ExecuteOperation(new ControlDefinition { Name = "WriteDataPointsToFileOperation" });
        }

        private void OnPrintClick(object sender, MouseButtonEventArgs e)
        {
            VAMessageBox.Show(this.Controller.ResourceProvider, "dnt_NotImplemented", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
        }

        private void OnHighlightOverlayClick(object sender, MouseButtonEventArgs e)
        {
            if (Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000")||
                this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
            {
                // PST/EFS curves on the listed protocols cycle one curve at a time. With three
                // curves in slots 1 to 3 and the cursor at 1 after loading, clicks highlight slot
                // 2, 3, 1, then none (cursor 0, all gray, panel hidden), then 2 again.
                if ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                {
                    if (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                   || this.Device.Identity.ProtocolType.Equals("RS232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                    {
                        // With no curves selected the click does nothing.
                        if (this._SelectedOverlayCount == 0)
                        {
                        }
                        else if (this._StartIndexOfOverlay >= this._SelectedOverlayCount)
                        {
                            this._StartIndexOfOverlay = 1;
                            this.HeighLightXTE3000Overlay();
                            this._StartIndexOfOverlay = 0;
                        }
                        else if (this._StartIndexOfOverlay == 0)
                        {
                            this.HeighLightXTE3000Overlay();
                            this._StartIndexOfOverlay++;
                        }
                        else
                        {
                            this._StartIndexOfOverlay++;
                            this.HeighLightXTE3000Overlay();
                        }
                        return;
                    }
                }
            }
            // Every other case uses the open/close pair cycle.
            HeighlightOverlayForOpenCloseCuves();
        }

        private void HeighLightXTE3000Overlay()
        {
            // Slot 0 is skipped; the slot equal to the cursor is drawn cyan at width 2 and named
            // in the panel, every other filled slot gray at width 1. With the cursor at 0 nothing
            // matches and the panel is hidden.
            bool _isVisible = false;
            ChartAttribute Attributes =null;
            if (_SimpleLineMarkerPlot != null)
            {
                for (int i = 1; i < _SimpleLineMarkerPlot.Count(); i++)
                {

                    if (_SimpleLineMarkerPlot[i] != null)
                    {
                        if (i == this._StartIndexOfOverlay)
                        {
                            _isVisible = true;
                            Attributes = new ChartAttribute(Colors.Cyan, 2, DashStyles.Solid);
                            Attributes.SetSymbolSize(2.0);
                            _SimpleLineMarkerPlot[i].SetLineAttributes(Attributes);
                            if (_OverlayDataSetHash.Contains(_SimpleLineMarkerPlot[i]))
                            {
                                this.TxtBlk_OverlayOpenDataset.Text = _OverlayDataSetHash[_SimpleLineMarkerPlot[i]].ToString();
                                this.rec_OverlayOpen.Fill = new SolidColorBrush(Colors.Cyan);
                            }
                         
                        }
                        else
                        {
                            Attributes = new ChartAttribute(Colors.Gray, 1, DashStyles.Solid);
                            Attributes.SetSymbolSize(2.0);
                            _SimpleLineMarkerPlot[i].SetLineAttributes(Attributes);
                        }

                    }
                }
                if (_isVisible)
                    this.Stk_OverlayDataSet.Visibility = Visibility.Visible;
                else
                {
                     this.Stk_OverlayDataSet.Visibility = Visibility.Hidden;
                }
            }
            chartView.UpdateDraw();
        }
        private void HeighlightOverlayForOpenCloseCuves()
        {
            // The count holds two per dataset, so a value equal to _MinNumberOverlay (2 on this
            // path, one pair) uses the toggle instead of the cycle.
            if (_SelectedOverlayCount == _MinNumberOverlay)
            {
                this.OnHighlightSingleOverlay();
                return;
            }
            if (_SelectedOverlayCount == 0)
            {
                return;
            }
            // With two datasets (count 4) clicks highlight 2/3, then gray 2/3 and highlight 4/5,
            // then gray 4/5 and reset the cursor to 2 with nothing highlighted.
            if (this._StartIndexOfOverlay == _SelectedOverlayCount + 2)
            {
                this.HeighLightOverlay(Colors.Gray, this._StartIndexOfOverlay - 2, Colors.Gray);
                this._StartIndexOfOverlay = 2;
                return;
            }
            if (this._StartIndexOfOverlay > _MinNumberOverlay)
            {
                this.HeighLightOverlay(Colors.Gray, this._StartIndexOfOverlay - 2, Colors.Gray);
            }
            this.HeighLightOverlay(Colors.DeepPink, this._StartIndexOfOverlay, Colors.Cyan);
            this._StartIndexOfOverlay += 2;
            // The cursor also wraps to 2 on reaching the slot limit of 22.
            if (this._StartIndexOfOverlay >= _TotalNumberOfOverlay)
            {
                this._StartIndexOfOverlay = 2;
            }
        }

        private void OnReturntoTestViewClick(object sender, RoutedEventArgs e)
        {
            // Closing the window raises OnMaximizeWindowClosing, which restores the content.
            if (_MaximizeWindow != null)
            {
                _MaximizeWindow.Close();
            }
        }
        
        private void OnAddOverlayClick(object sender, RoutedEventArgs e)
        {
            // The view model's lists are refreshed before the modal dialog opens; ShowDialog
            // blocks until the user closes it.
            this.ViewModel.UpdateCollection();
            this._AddOverlayView = new AddOverLayView(this.Container, this._EventAggregator, this.Controller.ResourceProvider);
            this._AddOverlayView.DataContext = this.ViewModel;
            this._AddOverlayView.ShowDialog();
            if (!ViewModel.IsCancelled)
            {
                // Runs synchronously on the dialog's dispatcher: an accepted dialog with no
                // profiles clears all overlays.
                this._AddOverlayView.Dispatcher.Invoke((Action)(() =>
                {
                    if (ViewModel.TorqueProfileData.Count == 0)
                    {
                        ClearOverlayPoints();
                    }
                    this.chartView.UpdateDraw();
                }));
                if (this.Device.Identity.DeviceModel.Equals("XTE3000") || this.Device.Identity.DeviceModel.Equals("ICON3000") ||
                    this.Device.Identity.DeviceModel.Equals("ICON2000") || this.Device.Identity.DeviceModel.Equals("EFS") || this.Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (this.Device.Identity.ProtocolType.Equals("HART") || this.Device.Identity.ProtocolType.Equals("Modbus")
                       || this.Device.Identity.ProtocolType.Equals("RS232") || this.Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                    {
                        if ((this.Device as DeviceUI).WidgetSetName.Equals("PSTCurveWidget") || (this.Device as DeviceUI).WidgetSetName.Equals("EFSCurveWidget"))
                        {
                            // PST/EFS curves: one slot per dataset from slot 1, and
                            // RemoveDataPoints now clears from slot 1 as well.
                            this._StartIndexOfOverlay = 1;
                            this._MinNumberOverlay = 1;
                            this._SelectedOverlayCount = ViewModel.OverlayDataSetCollection.Count;
                            XTE3000UpdateOverlays(ViewModel.TorqueProfileData);
                            return;
                        }
                    }
                }
                // Other widgets: open/close pairs from slot 2, two slots per dataset.
                this._StartIndexOfOverlay = 2;
                this._SelectedOverlayCount = ViewModel.OverlayDataSetCollection.Count * 2;
                UpdateOverlays(ViewModel.TorqueProfileData);
            }
            else
            {
                // A cancelled dialog clears overlays only when no datasets remain selected.
                if (ViewModel.OverlayDataSetCollection.Count == 0)
                {
                    ClearOverlayPoints();
                    UpdateLayout();
                    chartView.UpdateDraw();
                    this.Stk_OverlayDataSet.Visibility = Visibility.Hidden;
                }
            }
        }

        private void OnChartMouseMove(object sender, MouseEventArgs e)
        {
            if (_TimeCoordinates == null)
            {
                return;
            }
            // The mouse position in chart pixels is converted to data units through slot 0 and
            // shown with two decimals on two lines, e.g. "x= 12.50" and "y= 3.00".
            Point canvasPoint = e.GetPosition(this.chartView);
            Point2D dataPt = new Point2D();
            Point2D p_pt = new Point2D((double)canvasPoint.X, (double)canvasPoint.Y);
            if (_TimeCoordinates[0] != null)
                dataPt = _TimeCoordinates[0].ConvertCoord(1, p_pt, 0);
            string dataPoint = "x= " + String.Format("{0:0.00}", dataPt.X) + "\n" + "y= " + String.Format("{0:0.00}", dataPt.Y);
            this.txtAxisPoint.Text = dataPoint;
        }
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            this.chartView.UpdateDraw();
        }

        /// <summary>
        /// Subscription event to update control.
        /// </summary>
        /// <param name="widgetInfo"></param>
        public void UpdateEvent(WidgetInfo widgetInfo)
        {
            if (widgetInfo != null)
            {
                // Only the event named "OnSubscribtionEvent" is handled. Dispatcher.Invoke runs
                // the reset synchronously on the UI thread, so the device is marked inactive only
                // after overlays are cleared, markers allowed, save enabled and the highlight
                // cursor set back to 2.
                if (widgetInfo.EventName == "OnSubscribtionEvent")
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ClearOverlayPoints();
                        chartView.UpdateDraw();
                        this._IsDataPointPloted = true;
                        this.imgSave.IsEnabled = true;
                        _StartIndexOfOverlay = 2;
                        this.Stk_OverlayDataSet.Visibility = Visibility.Hidden;
                    }));
                    (this.Device as DeviceUI).IsActive = false;
                }
            }
        }

        /// <summary>
        /// Is visible changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The redraw is queued at ContextIdle priority, so it runs after pending layout
                // and render work for the newly shown control.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(delegate
                {
                    this.chartView.UpdateDraw();
                }));
            }
        }

        #endregion

        #region IDisposable
        public void Dispose()
        {
            // All cleanup runs in the private overload with true.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool isDisposable)
        {
            if (isDisposable)
            {
                // Unsubscribing first stops UpdateEvent from being called during teardown.
                if (_UpdateControlEvent != null)
                {
                    _UpdateControlEvent.Unsubscribe(this.UpdateEvent); _UpdateControlEvent = null;
                }

                if(ControlList!=null)
                {
                    ControlList.Dispose();
                    ControlList = null;
                }

                // Remove the _AddOverlayView Window
                if (this._AddOverlayView != null)
                {
                    this._AddOverlayView.Dispose();
                    this._AddOverlayView = null;
                }

                if (ViewModel != null)
                {
                    // Disposing the view model and then setting it to null also clears
                    // DataContext.
                    ViewModel.Dispose();
                    ViewModel = null;
                }

                Container = null;
                Definition = null;

                Controller = null;

                _SimpleLineMarkerPlot = null;
                // Handlers on this control and its named elements are detached so none of them
                // keeps a reference to it.
                this.GotFocus -= OnGotFocus;
                this.IsVisibleChanged -= OnIsVisibleChanged;
                btnReturntoTestView.Click -= OnReturntoTestViewClick;
                btnAddOverlay.Click -= OnAddOverlayClick;
                chartView.MouseMove -= OnChartMouseMove;
                imgLegend.MouseLeftButtonDown -= OnLegendClick;
                imgPlotPoint.MouseLeftButtonDown -= OnPlotPointClick;
                imgGrid.MouseLeftButtonDown -= OnGridClick;
                imgZoomIn.MouseLeftButtonDown -= OnZoomInClick;
                imgZoomOut.MouseLeftButtonDown -= OnZoomOutClick;
                imgZoomBack.MouseLeftButtonDown -= OnZoomBackClick;
                imgFullScreen.MouseLeftButtonDown -= OnFullScreenClick;
                imgSave.MouseLeftButtonDown -= OnSaveClick;
                imgPrinter.MouseLeftButtonDown -= OnPrintClick;
                imgOverlay.MouseLeftButtonDown -= OnHighlightOverlayClick;

                // The device drops this control before the reference is cleared; a second Dispose
                // finds Device null and skips this step.
                if (this.Device != null)
                {
                    this.Device.RemoveControl(this);
                    this.Device = null;
                }

                this.Resources.Clear();
            }
        }
        #endregion

        /// <summary>
        /// Set from outside before Initialize, which reads Device, Definition, Container and
        /// Controller; Dispose sets all four to null.
        /// </summary>
        public DPI.Network.IDevice Device { get; set; }
        public DPI.UI.IDPIContainer Container { get; set; }
        public ControlDefinition Definition { get; set; }
        public DPI.UI.IWidgetController Controller { get; set; }
        public DPI.UI.ControlCollection ControlList { get; set; }
        /// <summary>
        /// Plain stored flags, not tied to the WPF IsEnabled or Visibility properties.
        /// </summary>
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }
}
