// Stand-in for com.quinncurtis.chart2dwpf (com library, not served by any registry): only the members part 002 calls,
// typed from its call sites. The view keeps its chart objects and its mouse listener; nothing is drawn.
namespace com.quinncurtis.chart2dwpf
{
    public partial class ChartView
    {
        private readonly global::System.Collections.Generic.List<object> _chartObjects = new global::System.Collections.Generic.List<object>();
        private readonly global::System.Collections.Generic.List<global::com.quinncurtis.chart2dwpf.MouseListener> _mouseListeners = new global::System.Collections.Generic.List<global::com.quinncurtis.chart2dwpf.MouseListener>();
        public virtual void AddChartObject(global::com.quinncurtis.chart2dwpf.GraphObj p0)
        {
            p0.ChartObjComponent = this;
            _chartObjects.Add(p0);
        }
        public virtual void AddMouseListener(global::com.quinncurtis.chart2dwpf.MouseListener p0) { _mouseListeners.Add(p0); }
        public virtual void DeleteChartObject(global::com.quinncurtis.chart2dwpf.GraphObj p0) { _chartObjects.Remove(p0); }
        public virtual void Draw() { }
        public virtual bool DrawNotVisible { get; set; }
        public virtual global::System.Collections.Generic.List<object> GetChartObjectsArrayList() => new global::System.Collections.Generic.List<object>(_chartObjects);
        public virtual void ResetChartObjectList() { _chartObjects.Clear(); }
        public virtual global::com.quinncurtis.chart2dwpf.MouseListener CurrentMouseListener { get; set; }
        public virtual void SetCurrentMouseListener(global::com.quinncurtis.chart2dwpf.MouseListener p0) { CurrentMouseListener = p0; }
        public virtual void UpdateDraw() { }
    }
}
