// Stand-in for com.quinncurtis.chart2dwpf (com library, not served by any registry): only the members part 002 calls,
// typed from its call sites. As in the real library, the chart objects share their bases (ChartObj > GraphObj > Axis,
// ChartPlot, ...; PhysicalCoordinates > CartesianCoordinates, TimeCoordinates; ChartDataset > SimpleDataset >
// TimeSimpleDataset); the objects keep their settings and data, nothing is drawn. The int constants are the stand-in's.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace com.quinncurtis.chart2dwpf
{
    /// <summary>Root of the chart objects; holds the library's constants.</summary>
    public partial class ChartObj
    {
        public const int AXIS_X = 0, AXIS_Y = 1;
        public const int CHARTOBJENABLE_NO = 0, CHARTOBJENABLE_YES = 1;
        public const int CLIPMODE_DEEP_CLIP = 2;
        public const int HORIZONTALGRID = 0, VERTICALGRID = 1;
        public const int MINOR_GRID = 0, MAJOR_GRID = 1;
        public const int OFF = 0, SOLID = 3;
        public const int TICK_OUTWARDS = 0, TICK_INWARDS = 2;
        public const int COORDINATESYSTEM = 0;
        public const int UP = 1, TRACKING = 4;
        public const int LINE_MARKER = 1;
        public const int WITHLABELS = 3;
        public const int ARCORRECTION_NONE = 0, ARCORRECTION_ADJUST_YAXIS_TOMATCH_XAXIS = 1;
        public const int ZOOM_ROUND_MODE_ENABLE = 1;
        public ChartObj() { }
    }
    /// <summary>A chart object placed in a coordinate system on a chart view.</summary>
    public partial class GraphObj : ChartObj
    {
        public GraphObj() { }
        public virtual int ChartObjEnable { get; set; } = CHARTOBJENABLE_YES;
        public virtual void SetChartObjEnable(int p0) { ChartObjEnable = p0; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartAttribute ChartObjAttributes { get; set; } = new ChartAttribute();
        public virtual void SetChartObjAttributes(global::com.quinncurtis.chart2dwpf.ChartAttribute p0)
        {
            ChartObjAttributes = p0;
            LineColor = p0.LineColor;
            LineWidth = p0.LineWidth;
        }
        public virtual global::com.quinncurtis.chart2dwpf.PhysicalCoordinates ChartObjScale { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartView ChartObjComponent { get; set; }
        public virtual global::System.Windows.Media.Color LineColor { get; set; } = Colors.Black;
        public virtual double LineWidth { get; set; } = 1;
        public virtual void SetColor(global::System.Windows.Media.Color p0) { LineColor = p0; }
        public virtual void SetLineWidth(double p0) { LineWidth = p0; }
    }
    public partial class ChartCalendar
    {
        public const int SECOND = 13;
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);
        public ChartCalendar() { DateTimeValue = DateTime.Now; }
        internal ChartCalendar(double msecs) { DateTimeValue = Epoch.AddMilliseconds(msecs); }
        /// <summary>
        /// Only SECOND moves the time in this stub and any other field is ignored, unlike the
        /// library, whose Add also steps the other calendar fields such as minutes, hours and days.
        /// </summary>
        public virtual void Add(int p0, int p1)
        {
            if (p0 == SECOND)
                DateTimeValue = DateTimeValue.AddSeconds(p1);
        }
        public virtual object Clone() => new ChartCalendar { DateTimeValue = DateTimeValue };
        public virtual global::System.DateTime DateTimeValue { get; set; }
        public virtual double GetCalendarMsecs() => (DateTimeValue - Epoch).TotalMilliseconds;
        public static global::com.quinncurtis.chart2dwpf.ChartCalendar Now => new ChartCalendar();
        public virtual void SetTOD(int p0, int p1, int p2) { DateTimeValue = DateTimeValue.Date + new TimeSpan(p0, p1, p2); }
    }
    public partial class ChartGrid : GraphObj
    {
        public ChartGrid() { }
        public ChartGrid(global::com.quinncurtis.chart2dwpf.Axis p0, global::com.quinncurtis.chart2dwpf.Axis p1, int p2, int p3)
        {
            ChartObjScale = p0?.ChartObjScale;
            GridAxis = p2;
            GridType = p3;
        }
        public virtual int GridAxis { get; set; }
        public virtual int GridType { get; set; }
        public virtual global::System.Windows.Media.DashStyle LineStyle { get; set; } = DashStyles.Solid;
        public virtual void SetGridType(int p0) { GridType = p0; }
    }
    /// <summary>An axis of a coordinate system.</summary>
    public partial class Axis : GraphObj
    {
        public Axis() { }
        public Axis(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, int p1)
        {
            ChartObjScale = p0;
            AxisType = p1;
            CalcAutoAxis();
        }
        public virtual double AxisIntercept { get; set; }
        public virtual double AxisMax { get; set; }
        public virtual double AxisMin { get; set; }
        public virtual int AxisMinorTicksPerMajor { get; set; }
        public virtual int AxisTickDir { get; set; }
        public virtual double AxisTickSpace { get; set; }
        public virtual int AxisType { get; set; }
        /// <summary>Takes the axis range from its coordinate system's scale.</summary>
        public virtual void CalcAutoAxis()
        {
            // Only the range and intercept are set here, so tick spacing and minor ticks per major
            // keep whatever was set before, while the library's CalcAutoAxis also works those out.
            if (ChartObjScale == null) return;
            if (AxisType == AXIS_X) { AxisMin = ChartObjScale.ScaleStartX; AxisMax = ChartObjScale.ScaleStopX; AxisIntercept = ChartObjScale.ScaleStartY; }
            else { AxisMin = ChartObjScale.ScaleStartY; AxisMax = ChartObjScale.ScaleStopY; AxisIntercept = ChartObjScale.ScaleStartX; }
        }
        public virtual double GetAxisMax() => AxisMax;
        public virtual double GetAxisMin() => AxisMin;
        public virtual void SetAxisIntercept(double p0) { AxisIntercept = p0; }
        public virtual void SetAxisMax(double p0) { AxisMax = p0; }
        public virtual void SetAxisMin(double p0) { AxisMin = p0; }
        public virtual void SetAxisMinorTicksPerMajor(int p0) { AxisMinorTicksPerMajor = p0; }
        public virtual void SetAxisTickDir(int p0) { AxisTickDir = p0; }
        public virtual void SetAxisTickSpace(double p0) { AxisTickSpace = p0; }
    }
    public partial class LinearAxis : Axis
    {
        public LinearAxis() { }
        public LinearAxis(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, int p1) : base(p0, p1) { }
    }
    public partial class TimeAxis : Axis
    {
        public TimeAxis() { }
        public TimeAxis(global::com.quinncurtis.chart2dwpf.TimeCoordinates p0, int p1) : base(p0, p1) { }
        public TimeAxis(global::com.quinncurtis.chart2dwpf.TimeCoordinates p0) : base(p0, AXIS_X) { }
    }
    /// <summary>The scale of a plot area: physical (world) coordinates over a part of the graph.</summary>
    public partial class PhysicalCoordinates : ChartObj
    {
        public PhysicalCoordinates() { }
        public virtual double ScaleStartX { get; set; }
        public virtual double ScaleStopX { get; set; } = 1;
        public virtual double ScaleStartY { get; set; }
        public virtual double ScaleStopY { get; set; } = 1;
        private Rectangle2D _plotArea = new Rectangle2D(0, 0, 1, 1);
        public virtual double GetScaleStartX() => ScaleStartX;
        public virtual double GetScaleStartY() => ScaleStartY;
        public virtual double GetScaleStopX() => ScaleStopX;
        public virtual double GetScaleStopY() => ScaleStopY;
        public virtual void SetScaleStartX(double p0) { ScaleStartX = p0; }
        public virtual void SetScaleStartY(double p0) { ScaleStartY = p0; }
        public virtual void SetScaleStopX(double p0) { ScaleStopX = p0; }
        public virtual void SetScaleStopY(double p0) { ScaleStopY = p0; }
        public virtual void SetScaleY(double p0, double p1) { ScaleStartY = p0; ScaleStopY = p1; }
        /// <summary>Places the plot area by its corners, as fractions of the graph.</summary>
        public virtual void SetGraphBorderDiagonal(double p0, double p1, double p2, double p3) { _plotArea = new Rectangle2D(p0, p1, p2 - p0, p3 - p1); }
        public virtual global::com.quinncurtis.chart2dwpf.Rectangle2D GetPhysPlotScale() => new Rectangle2D(_plotArea.X, _plotArea.Y, _plotArea.Width, _plotArea.Height);
        public virtual void SetPhysPlotScale(global::com.quinncurtis.chart2dwpf.Rectangle2D p0) { _plotArea = p0; }
        /// <summary>Fits the scale to the dataset's x and y ranges.</summary>
        public virtual void AutoScale(global::com.quinncurtis.chart2dwpf.ChartDataset p0)
        {
            if (p0 == null || p0.NumberDatapoints == 0) return;
            double[] x = p0.GetXData(), y = p0.GetYData();
            ScaleStartX = x.Min(); ScaleStopX = x.Max();
            ScaleStartY = y.Min(); ScaleStopY = y.Max();
        }
        /// <summary>
        /// The two mode arguments are ignored here, so the scale is the exact data range, while the
        /// library's autoscaling uses them to round the range out to nice axis values.
        /// </summary>
        public virtual void AutoScale(global::com.quinncurtis.chart2dwpf.ChartDataset p0, int p1, int p2) { AutoScale(p0); }
        /// <summary>Fits the scale to the x and y ranges of all the datasets that hold points.</summary>
        public virtual void AutoScale(global::com.quinncurtis.chart2dwpf.ChartDataset[] p0, int p1, int p2)
        {
            // Both mode arguments are ignored here as well, so the scale spans exactly the
            // smallest and largest values of the filled datasets, with no rounding as the library
            // does.
            var filled = p0.Where(d => d != null && d.NumberDatapoints > 0).ToList();
            if (filled.Count == 0) return;
            ScaleStartX = filled.Min(d => d.GetXData().Min()); ScaleStopX = filled.Max(d => d.GetXData().Max());
            ScaleStartY = filled.Min(d => d.GetYData().Min()); ScaleStopY = filled.Max(d => d.GetYData().Max());
        }
        /// <summary>Converts a point between positions on the plot area (0: the graph as a unit square) and physical values (1).</summary>
        public virtual global::com.quinncurtis.chart2dwpf.Point2D ConvertCoord(int p0, global::com.quinncurtis.chart2dwpf.Point2D p1, int p2)
        {
            if (p0 == p2 || p1 == null) return p1 == null ? null : new Point2D(p1.X, p1.Y);
            double sx = _plotArea.Width == 0 ? 0 : (ScaleStopX - ScaleStartX) / _plotArea.Width;
            double sy = _plotArea.Height == 0 ? 0 : (ScaleStopY - ScaleStartY) / _plotArea.Height;
            if (p0 == 1)
                return new Point2D(ScaleStartX + (p1.X - _plotArea.X) * sx, ScaleStopY - (p1.Y - _plotArea.Y) * sy);
            return new Point2D(_plotArea.X + (sx == 0 ? 0 : (p1.X - ScaleStartX) / sx), _plotArea.Y + (sy == 0 ? 0 : (ScaleStopY - p1.Y) / sy));
        }
    }
    public partial class CartesianCoordinates : PhysicalCoordinates
    {
        public CartesianCoordinates() { }
        public CartesianCoordinates(double p0, double p1, double p2, double p3)
        {
            ScaleStartX = p0; ScaleStartY = p1; ScaleStopX = p2; ScaleStopY = p3;
        }
        /// <summary>
        /// Both arguments are ignored here and the scale keeps its 0 to 1 default, while the
        /// library takes them as the scale types of the x and y axes.
        /// </summary>
        public CartesianCoordinates(int p0, int p1) { }
    }
    public partial class TimeCoordinates : PhysicalCoordinates
    {
        public TimeCoordinates() { }
        public virtual void SetTimeScaleStart(global::com.quinncurtis.chart2dwpf.ChartCalendar p0) { ScaleStartX = p0.GetCalendarMsecs(); }
        public virtual void SetTimeScaleStop(global::com.quinncurtis.chart2dwpf.ChartCalendar p0) { ScaleStopX = p0.GetCalendarMsecs(); }
    }
    public partial class Rectangle2D
    {
        public Rectangle2D() { }
        public Rectangle2D(double p0, double p1, double p2, double p3) { X = p0; Y = p1; Width = p2; Height = p3; }
        public virtual double Height { get; set; }
        public virtual double Width { get; set; }
        public virtual double X { get; set; }
        public virtual double Y { get; set; }
    }
    public partial class Point2D
    {
        public Point2D() { }
        public Point2D(double p0, double p1) { X = p0; Y = p1; }
        /// <summary>X read as a calendar time (milliseconds), as the time coordinates keep it.</summary>
        public virtual global::System.DateTime DateTimeX => new ChartCalendar(X).DateTimeValue;
        public virtual void SetLocation(double p0, double p1) { X = p0; Y = p1; }
        public virtual double X { get; set; }
        public virtual double Y { get; set; }
    }
    public partial class Dimension
    {
        public Dimension() { }
        public Dimension(double p0, double p1) { Width = p0; Height = p1; }
        public virtual double Height { get; set; }
        public virtual double Width { get; set; }
    }
    /// <summary>A dataset's y values as the chart keeps them.</summary>
    public partial class YData
    {
        public YData() { }
        public YData(double[] p0) { DataBuffer = p0; }
        public virtual double[] DataBuffer { get; set; } = new double[0];
        public virtual int Length => DataBuffer.Length;
    }
    /// <summary>Points of a plot: x and y values.</summary>
    public partial class ChartDataset : ChartObj
    {
        protected readonly List<double> XValues = new List<double>();
        protected readonly List<double> YValues = new List<double>();
        public ChartDataset() { }
        public virtual string DataName { get; set; }
        public virtual int NumberDatapoints => YValues.Count;
        public virtual void DeleteDataPoint(int p0) { XValues.RemoveAt(p0); YValues.RemoveAt(p0); }
        public virtual double[] GetXData() => XValues.ToArray();
        public virtual double[] GetYData() => YValues.ToArray();
        public virtual global::com.quinncurtis.chart2dwpf.YData YData => new YData(YValues.ToArray());
        public virtual global::com.quinncurtis.chart2dwpf.Point2D this[int p0]
        {
            get => new Point2D(XValues[p0], YValues[p0]);
            set { XValues[p0] = value.X; YValues[p0] = value.Y; }
        }
    }
    public partial class SimpleDataset : ChartDataset
    {
        public SimpleDataset() { }
        public SimpleDataset(string p0, double[] p1, double[] p2)
        {
            DataName = p0;
            XValues.AddRange(p1);
            YValues.AddRange(p2);
        }
        public virtual void AddDataPoint(double p0, double p1) { XValues.Add(p0); YValues.Add(p1); }
        public virtual double GetXDataValue(int p0) => XValues[p0];
        public virtual void SetDataPoint(int p0, double p1, double p2) { XValues[p0] = p1; YValues[p0] = p2; }
        /// <summary>Cuts or pads (with zeros) the dataset to the given number of points.</summary>
        public virtual void Resize(int p0)
        {
            while (YValues.Count > p0) { XValues.RemoveAt(XValues.Count - 1); YValues.RemoveAt(YValues.Count - 1); }
            while (YValues.Count < p0) { XValues.Add(0); YValues.Add(0); }
        }
        /// <summary>Takes the name and the points of another dataset.</summary>
        public virtual void Copy(global::com.quinncurtis.chart2dwpf.SimpleDataset p0)
        {
            DataName = p0.DataName;
            XValues.Clear(); XValues.AddRange(p0.GetXData());
            YValues.Clear(); YValues.AddRange(p0.GetYData());
        }
    }
    /// <summary>A dataset whose x values are calendar times (kept as milliseconds).</summary>
    public partial class TimeSimpleDataset : SimpleDataset
    {
        public TimeSimpleDataset() { }
        public TimeSimpleDataset(string p0, global::com.quinncurtis.chart2dwpf.ChartCalendar[] p1, double[] p2)
            : base(p0, p1.Select(c => c == null ? 0 : c.GetCalendarMsecs()).ToArray(), p2) { }
        public TimeSimpleDataset(string p0, double[] p1, double[] p2) : base(p0, p1, p2) { }
        public virtual void AddTimeDataPoint(global::com.quinncurtis.chart2dwpf.ChartCalendar p0, double p1) { AddDataPoint(p0.GetCalendarMsecs(), p1); }
        public virtual void DeleteTimeDataPoint(int p0) { DeleteDataPoint(p0); }
        public virtual global::com.quinncurtis.chart2dwpf.ChartCalendar[] GetTimeXData() => XValues.Select(x => new ChartCalendar(x)).ToArray();
        public virtual global::com.quinncurtis.chart2dwpf.ChartCalendar GetTimeXDataValue(int p0) => new ChartCalendar(XValues[p0]);
    }
    /// <summary>How a chart object's lines and fills look.</summary>
    public partial class ChartAttribute
    {
        public ChartAttribute() { }
        public ChartAttribute(global::System.Windows.Media.Color p0, double p1, global::System.Windows.Media.DashStyle p2)
        {
            LineColor = p0; LineWidth = p1; LineStyle = p2;
        }
        public ChartAttribute(global::System.Windows.Media.Color p0, double p1, global::System.Windows.Media.DashStyle p2, global::System.Windows.Media.Color p3)
            : this(p0, p1, p2)
        {
            FillColor = p3;
        }
        public virtual global::System.Windows.Media.Color LineColor { get; set; } = Colors.Black;
        public virtual double LineWidth { get; set; } = 1;
        public virtual global::System.Windows.Media.DashStyle LineStyle { get; set; } = DashStyles.Solid;
        public virtual global::System.Windows.Media.Color FillColor { get; set; }
        public virtual bool FillFlag { get; set; }
        public virtual bool LineFlag { get; set; } = true;
        public virtual double SymbolSize { get; set; }
        private Pen _currentPen;
        /// <summary>The pen the lines are drawn with.</summary>
        public virtual global::System.Windows.Media.Pen CurrentPen => _currentPen ?? (_currentPen = new Pen(new SolidColorBrush(LineColor), LineWidth) { DashStyle = LineStyle });
        public virtual void SetFillFlag(bool p0) { FillFlag = p0; }
        public virtual void SetLineFlag(bool p0) { LineFlag = p0; }
        public virtual void SetSymbolSize(double p0) { SymbolSize = p0; }
    }
    public partial class ChartFont
    {
        public ChartFont() { }
        public ChartFont(string p0, double p1, global::System.Windows.FontStyle p2, global::System.Windows.FontWeight p3)
        {
            FontFamily = p0; FontSize = p1; FontStyle = p2; FontWeight = p3;
        }
        public virtual string FontFamily { get; set; }
        public virtual double FontSize { get; set; }
        public virtual global::System.Windows.FontStyle FontStyle { get; set; }
        public virtual global::System.Windows.FontWeight FontWeight { get; set; }
    }
    public partial class Background : GraphObj
    {
        public Background() { }
        public Background(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, int p1, global::System.Windows.Media.Color p2)
        {
            ChartObjScale = p0; BackgroundType = p1; SetColor(p2);
        }
        public virtual int BackgroundType { get; set; }
    }
    public partial class AxisTitle : GraphObj
    {
        public AxisTitle() { }
        public AxisTitle(global::com.quinncurtis.chart2dwpf.Axis p0, global::com.quinncurtis.chart2dwpf.ChartFont p1, string p2)
        {
            ChartObjScale = p0?.ChartObjScale; TextFont = p1; TextString = p2;
        }
        public virtual global::com.quinncurtis.chart2dwpf.ChartFont TextFont { get; set; }
        public virtual string TextString { get; set; }
        public virtual void SetTextFont(global::com.quinncurtis.chart2dwpf.ChartFont p0) { TextFont = p0; }
        /// <summary>
        /// Ignored in this stub, while the library shifts the title text by the given offsets.
        /// </summary>
        public virtual void SetTextNudge(double p0, double p1) { }
    }
    /// <summary>The labels along an axis.</summary>
    public partial class AxisLabels : GraphObj
    {
        public AxisLabels() { }
        public AxisLabels(global::com.quinncurtis.chart2dwpf.Axis p0) { LabelsAxis = p0; ChartObjScale = p0?.ChartObjScale; }
        public virtual global::com.quinncurtis.chart2dwpf.Axis LabelsAxis { get; set; }
        public virtual int AxisLabelsFormat { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartFont TextFont { get; set; }
        /// <summary>
        /// Empty here, while the library recalculates the label settings from its axis.
        /// </summary>
        public virtual void CalcAutoAxisLabels() { }
        public virtual void SetAxisLabelsFormat(int p0) { AxisLabelsFormat = p0; }
        public virtual void SetTextFont(global::com.quinncurtis.chart2dwpf.ChartFont p0) { TextFont = p0; }
    }
    public partial class NumericAxisLabels : AxisLabels
    {
        public NumericAxisLabels() { }
        public NumericAxisLabels(global::com.quinncurtis.chart2dwpf.Axis p0) : base(p0) { }
    }
    public partial class TimeAxisLabels : AxisLabels
    {
        public TimeAxisLabels() { }
        public TimeAxisLabels(global::com.quinncurtis.chart2dwpf.TimeAxis p0) : base(p0) { }
    }
    /// <summary>A time shown as text at a place of the chart.</summary>
    public partial class TimeLabel : GraphObj
    {
        public TimeLabel() { }
        public TimeLabel(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, global::com.quinncurtis.chart2dwpf.ChartCalendar p1, int p2)
        {
            ChartObjScale = p0; TimeValue = p1; LabelFormat = p2;
        }
        public virtual global::com.quinncurtis.chart2dwpf.ChartCalendar TimeValue { get; set; }
        public virtual int LabelFormat { get; set; }
        /// <summary>
        /// LabelFormat is never read here, so the text is always the long time string, while the
        /// library formats the time by the label format.
        /// </summary>
        public virtual string GetTextString() => TimeValue == null ? string.Empty : TimeValue.DateTimeValue.ToLongTimeString();
    }
    /// <summary>A plot of one dataset.</summary>
    public partial class ChartPlot : GraphObj
    {
        public ChartPlot() { }
        public virtual global::com.quinncurtis.chart2dwpf.SimpleDataset TheDataset { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartDataset GetDataset() => TheDataset;
        public virtual int FastClipMode { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartAttribute LineAttributes { get; set; } = new ChartAttribute();
        public virtual void SetLineAttributes(global::com.quinncurtis.chart2dwpf.ChartAttribute p0) { LineAttributes = p0; }
    }
    public partial class SimpleLineMarkerPlot : ChartPlot
    {
        public SimpleLineMarkerPlot() { }
        public SimpleLineMarkerPlot(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, global::com.quinncurtis.chart2dwpf.SimpleDataset p1, int p2, global::com.quinncurtis.chart2dwpf.ChartAttribute p3, global::com.quinncurtis.chart2dwpf.ChartAttribute p4, int p5, int p6)
        {
            ChartObjScale = p0; TheDataset = p1; LineAttributes = p3; SymbolAttributes = p4; LineMarkerSymbol = p6;
        }
        public virtual global::com.quinncurtis.chart2dwpf.ChartAttribute SymbolAttributes { get; set; }
        public virtual int LineMarkerSymbol { get; set; }
        public virtual void SetLineMarkerSymbol(int p0) { LineMarkerSymbol = p0; }
    }
    public partial class StandardLegend : GraphObj
    {
        private readonly List<ChartPlot> _items = new List<ChartPlot>();
        public StandardLegend() { }
        /// <summary>
        /// The first four numbers (the legend's position and size) and the last argument are
        /// ignored and only the attributes are kept, while the library places and lays out the
        /// legend by them.
        /// </summary>
        public StandardLegend(double p0, double p1, double p2, double p3, global::com.quinncurtis.chart2dwpf.ChartAttribute p4, int p5) { SetChartObjAttributes(p4); }
        public virtual void AddLegendItem(string p0, int p1, global::com.quinncurtis.chart2dwpf.ChartPlot p2, global::com.quinncurtis.chart2dwpf.ChartFont p3) { _items.Add(p2); }
    }
    public partial class Marker : GraphObj
    {
        public Marker() { }
        public Marker(global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p0, int p1, double p2, double p3, double p4, int p5)
        {
            ChartObjScale = p0; MarkerType = p1; Location = new Point2D(p2, p3);
        }
        public virtual int MarkerType { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.Point2D Location { get; set; }
        /// <summary>
        /// Draw and RemoveFromDrawingSurface do nothing here because nothing is drawn, while the
        /// library puts the marker on the chart and takes it off.
        /// </summary>
        public virtual void Draw() { }
        public virtual void RemoveFromDrawingSurface() { }
    }
    /// <summary>Mouse handling attached to a chart view.</summary>
    public partial class MouseListener : ChartObj
    {
        public MouseListener() { }
        public MouseListener(global::com.quinncurtis.chart2dwpf.ChartView p0) { _component = p0; }
        private readonly global::com.quinncurtis.chart2dwpf.ChartView _component;
        public virtual bool Enabled { get; set; } = true;
        public virtual global::com.quinncurtis.chart2dwpf.ChartView GetChartObjComponent() => _component;
        public virtual void SetButtonMask(global::System.Windows.Input.MouseButton p0) { }
        public virtual void SetEnable(bool p0) { Enabled = p0; }
    }
    public partial class ChartZoom : MouseListener
    {
        public ChartZoom() { }
        public ChartZoom(global::com.quinncurtis.chart2dwpf.ChartView p0, global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p1, bool p2) : base(p0) { Coordinates = new[] { p1 }; }
        public ChartZoom(global::com.quinncurtis.chart2dwpf.ChartView p0, global::com.quinncurtis.chart2dwpf.PhysicalCoordinates[] p1, bool p2) : base(p0) { Coordinates = p1; }
        public virtual global::com.quinncurtis.chart2dwpf.PhysicalCoordinates[] Coordinates { get; set; }
        public virtual int ArCorrectionMode { get; set; }
        public virtual bool InternalZoomStackProcesssing { get; set; }
        /// <summary>
        /// This setter and the zoom setters below drop their arguments in this stub, while the
        /// library uses them to limit the zoom range, choose which axes zoom and round the zoomed
        /// limits.
        /// </summary>
        public virtual void SetZoomRangeLimitsRatio(global::com.quinncurtis.chart2dwpf.Dimension p0) { }
        public virtual void SetZoomXEnable(bool p0) { }
        public virtual void SetZoomXRoundMode(int p0) { }
        public virtual void SetZoomYEnable(bool p0) { }
        public virtual void SetZoomYRoundMode(int p0) { }
    }
    /// <summary>Moves a marker over the plot area with the mouse.</summary>
    public partial class MoveCoordinates : MouseListener
    {
        public MoveCoordinates() { }
        public MoveCoordinates(global::com.quinncurtis.chart2dwpf.ChartView p0, global::com.quinncurtis.chart2dwpf.PhysicalCoordinates p1) : base(p0)
        {
            _marker = new Marker(p1, 0, 0, 0, 0, 0);
        }
        private readonly Marker _marker = new Marker();
        public virtual global::com.quinncurtis.chart2dwpf.Marker GetMarker() => _marker;
        /// <summary>
        /// Ignored here, while the library sets the size of the moving marker.
        /// </summary>
        public virtual void SetMarkerSize(int p0) { }
        public virtual void SetMarkerType(int p0) { _marker.MarkerType = p0; }
    }
    /// <summary>Finds the chart object under a mouse click.</summary>
    public partial class FindObj : MouseListener
    {
        public FindObj() { }
        public FindObj(global::com.quinncurtis.chart2dwpf.ChartView p0) : base(p0) { }
        private GraphObj _selected;
        /// <summary>Nothing is drawn, so no object lies under the mouse.</summary>
        public virtual global::com.quinncurtis.chart2dwpf.GraphObj GetSelectedObject() => _selected;
        /// <summary>
        /// A click only clears the selection, so GetSelectedObject always gives null here, while
        /// the library's FindObj selects the chart object under the mouse.
        /// </summary>
        public virtual void OnClick(global::System.Windows.Input.MouseButtonEventArgs mouseEvent) { _selected = null; }
    }
}
