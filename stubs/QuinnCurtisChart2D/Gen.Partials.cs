// Stand-in for com.quinncurtis.chart2dwpf (com library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace com.quinncurtis.chart2dwpf
{
    public partial class ChartView
    {
        public virtual void AddChartObject(object p0) { }
        public virtual void AddMouseListener(object p0) { }
        public virtual void DeleteChartObject(object p0) { }
        public virtual void Draw() { }
        public virtual bool DrawNotVisible { get; set; }
        public virtual global::System.Collections.Generic.List<object> GetChartObjectsArrayList() => default;
        public virtual void ResetChartObjectList() { }
        public virtual void SetCurrentMouseListener(object p0) { }
        public virtual void UpdateDraw() { }
    }
}
