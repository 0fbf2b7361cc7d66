// Stand-in for SOLRELIO (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO
{
    public partial class ChartItemDefinition : global::SOLRELIO.Common.ControlDefinition
    {
        public ChartItemDefinition() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.IConfigurationElement> Children { get; set; }
        public virtual string Name { get; set; }
    }
    public partial class CryptographyHelper
    {
        public CryptographyHelper() { }
        public static string Encrypt(string p0, bool p1) => default;
    }
    public delegate void DeviceStatusUpdateDelegate(string deviceStatus);
    public partial class HiPerfTimer
    {
        public HiPerfTimer() { }
        private global::System.Diagnostics.Stopwatch _watch;
        private int _interval;
        // Expired once the interval given to Start (milliseconds) has passed.
        public virtual bool IsExpired { get => _watch != null && _watch.ElapsedMilliseconds >= _interval; set { } }
        public virtual void Start(int p0) { _interval = p0; _watch = global::System.Diagnostics.Stopwatch.StartNew(); }
    }
    public partial class HTMLInputElement
    {
        public HTMLInputElement() { }
        public virtual void click() { }
    }
    public partial class ItemResultCollection
    {
        public ItemResultCollection() { }
        private readonly global::System.Collections.Generic.List<global::SOLRELIO.Common.ItemResult> _items = new global::System.Collections.Generic.List<global::SOLRELIO.Common.ItemResult>();
        public virtual int Count { get => _items.Count; set { } }
        public virtual global::SOLRELIO.Common.ItemResult this[int p0] { get => _items[p0]; set => _items[p0] = value; }
    }
    public partial class ItemValueCollection
    {
        public ItemValueCollection() { }
        private readonly global::System.Collections.Generic.List<object> _items = new global::System.Collections.Generic.List<object>();
        public virtual void Add(object p0) => _items.Add(p0);
        public virtual int Count { get => _items.Count; set { } }
        public virtual object this[int p0] { get => _items[p0]; set => _items[p0] = value; }
    }
    public partial interface IVariable
    {
        string Name { get; }
        object Value { get; }
        event global::SOLRELIO.ValueChangedDelegate ValueChanged;
    }
    public partial class LineTextDefinition : global::SOLRELIO.Common.ControlDefinition
    {
        public LineTextDefinition() { }
    }
    public partial class Log : global::PRINENOR.Log
    {
        public Log() { }
        public static void Debug(string p0) { }
        public static void Error(int p0, string p1, string p2) { }
        public static void Error(string p0) { }
        public static void ErrorException(int p0, string p1, string p2, global::System.Exception p3) { }
        public static void ErrorException(string p0, global::System.Exception p1) { }
        public static void Fatal(int p0, string p1, string p2) { }
        public static void Info(string p0) { }
    }
    public partial class TxtActuatorValue
    {
        public TxtActuatorValue() { }
        public virtual global::SOLRELIO.ItemValueCollection Text { get; set; }
        public virtual global::System.Windows.Visibility Visibility { get; set; }
    }
    public partial class TxtDatasetValue
    {
        public TxtDatasetValue() { }
        public virtual global::SOLRELIO.ItemValueCollection Text { get; set; }
        public virtual global::System.Windows.Visibility Visibility { get; set; }
    }
    public delegate void ValueChangedDelegate(object sender, global::SOLRELIO.ValueChangedEventArgs args);
    public partial class ValueChangedEventArgs : global::System.EventArgs
    {
        public ValueChangedEventArgs() { }
    }
    public partial class VAValueTextBoxControl
    {
        public VAValueTextBoxControl() { }
        public virtual global::DPI.Data.DataItem DataItem { get; set; }
        public virtual global::SOLRELIO.TxtActuatorValue txtActuatorValue { get; set; }
        public virtual global::SOLRELIO.TxtDatasetValue txtDatasetValue { get; set; }
    }
    public partial class WaveTextDefinition : global::SOLRELIO.Common.ControlDefinition
    {
        public WaveTextDefinition() { }
    }
    public partial class WidgetDefinition
    {
        public WidgetDefinition() { }
    }
}
