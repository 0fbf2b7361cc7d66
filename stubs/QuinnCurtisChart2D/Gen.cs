// Stand-in for com.quinncurtis.chart2dwpf (com library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace com.quinncurtis.chart2dwpf
{
    public partial class ChartCalendar
    {
        public ChartCalendar() { }
        public virtual void Add(object p0, int p1) { }
        public virtual object Clone() => default;
        public virtual global::System.DateTime DateTimeValue { get; set; }
        public virtual object GetCalendarMsecs() => default;
        public static global::com.quinncurtis.chart2dwpf.ChartCalendar Now { get; set; }
        public static object SECOND { get; set; }
        public virtual void SetTOD(int p0, int p1, int p2) { }
    }
    public partial class ChartGrid
    {
        public ChartGrid() { }
        public ChartGrid(global::com.quinncurtis.chart2dwpf.TimeAxis p0, global::com.quinncurtis.chart2dwpf.LinearAxis p1, int p2, int p3) { }
        public static object HORIZONTALGRID { get; set; }
        public virtual global::System.Windows.Media.Color LineColor { get; set; }
        public virtual global::System.Windows.Media.DashStyle LineStyle { get; set; }
        public static object MAJOR_GRID { get; set; }
        public static object OFF { get; set; }
        public virtual void SetChartObjAttributes(object p0) { }
        public virtual void SetGridType(object p0) { }
        public static object SOLID { get; set; }
        public static object VERTICALGRID { get; set; }
    }
    public partial class ChartObjScale
    {
        public ChartObjScale() { }
        public virtual void SetScaleY(double p0, double p1) { }
    }
    public partial class LinearAxis
    {
        public LinearAxis() { }
        public LinearAxis(object p0, int p1) { }
        public static object AXIS_X { get; set; }
        public static int AXIS_Y { get; set; }
        public virtual double AxisIntercept { get; set; }
        public virtual double AxisMax { get; set; }
        public virtual double AxisMin { get; set; }
        public virtual int AxisMinorTicksPerMajor { get; set; }
        public virtual int AxisTickDir { get; set; }
        public virtual double AxisTickSpace { get; set; }
        public virtual int AxisType { get; set; }
        public virtual void CalcAutoAxis() { }
        public virtual int ChartObjEnable { get; set; }
        public virtual global::com.quinncurtis.chart2dwpf.ChartObjScale ChartObjScale { get; set; }
        public virtual double GetAxisMax() => default;
        public virtual double GetAxisMin() => default;
        public virtual object LineColor { get; set; }
        public virtual double LineWidth { get; set; }
        public virtual void SetAxisIntercept(object p0) { }
        public virtual void SetAxisMax(object p0) { }
        public virtual void SetAxisMin(object p0) { }
        public virtual void SetAxisMinorTicksPerMajor(object p0) { }
        public virtual void SetAxisTickDir(object p0) { }
        public virtual void SetAxisTickSpace(object p0) { }
        public virtual void SetChartObjAttributes(object p0) { }
        public virtual void SetChartObjEnable(object p0) { }
        public virtual void SetColor(global::System.Windows.Media.Color p0) { }
        public virtual void SetLineWidth(object p0) { }
        public static object TICK_INWARDS { get; set; }
        public static object TICK_OUTWARDS { get; set; }
    }
    public partial class TimeAxis
    {
        public TimeAxis() { }
        public TimeAxis(global::com.quinncurtis.chart2dwpf.TimeCoordinates p0, int p1) { }
        public TimeAxis(global::com.quinncurtis.chart2dwpf.TimeCoordinates p0) { }
        public virtual void CalcAutoAxis() { }
        public virtual double GetAxisMax() => default;
        public virtual double GetAxisMin() => default;
        public virtual void SetColor(global::System.Windows.Media.Color p0) { }
        public virtual void SetLineWidth(double p0) { }
    }
    public partial class TimeCoordinates
    {
        public TimeCoordinates() { }
        public virtual void AutoScale(object p0, int p1, int p2) { }
        public virtual object ConvertCoord(int p0, object p1, int p2) => default;
        public virtual double GetScaleStartX() => default;
        public virtual double GetScaleStartY() => default;
        public virtual double GetScaleStopX() => default;
        public virtual double GetScaleStopY() => default;
        public virtual double ScaleStartX { get; set; }
        public virtual double ScaleStopX { get; set; }
        public virtual void SetGraphBorderDiagonal(double p0, double p1, double p2, double p3) { }
        public virtual void SetScaleStartX(double p0) { }
        public virtual void SetScaleStartY(object p0) { }
        public virtual void SetScaleStopX(double p0) { }
        public virtual void SetScaleStopY(object p0) { }
        public virtual void SetTimeScaleStart(global::com.quinncurtis.chart2dwpf.ChartCalendar p0) { }
        public virtual void SetTimeScaleStop(global::com.quinncurtis.chart2dwpf.ChartCalendar p0) { }
    }
    public partial class TimeSimpleDataset : object
    {
        public TimeSimpleDataset() { }
        public TimeSimpleDataset(string p0, global::com.quinncurtis.chart2dwpf.ChartCalendar[] p1, double[] p2) { }
        public virtual void AddTimeDataPoint(object p0, double p1) { }
        public virtual string DataName { get; set; }
        public virtual void DeleteDataPoint(int p0) { }
        public virtual void DeleteTimeDataPoint(int p0) { }
        public virtual global::com.quinncurtis.chart2dwpf.ChartCalendar[] GetTimeXData() => default;
        public virtual global::com.quinncurtis.chart2dwpf.ChartCalendar GetTimeXDataValue(int p0) => default;
        public virtual double[] GetYData() => default;
        public virtual int NumberDatapoints { get; set; }
        public virtual void SetDataPoint(int p0, object p1, object p2) { }
        public virtual object this[int p0] { get => default; set { } }
        public virtual global::com.quinncurtis.chart2dwpf.YData YData { get; set; }
    }
    public partial class YData
    {
        public YData() { }
        public virtual global::System.Array DataBuffer { get; set; }
        public virtual int Length { get; set; }
    }
}
