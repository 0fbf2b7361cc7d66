// Types of part 002 (PRINENOR.Controls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls
{
    public partial class UPLOADERAUTO_BAUD_CHANGE
    {
        public UPLOADERAUTO_BAUD_CHANGE() { }
        public virtual global::PRINENOR.Controls.UPLOADERAUTO_BAUD_CHANGE Clone() => default;
        public virtual global::System.Collections.Generic.List<object> READ_OBJECT_LIST { get; set; }
        public virtual global::System.Collections.Generic.List<object> WRITE_OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERCOMMANDS
    {
        public UPLOADERCOMMANDS() { }
        public virtual global::System.Collections.IEnumerable OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERFILTER
    {
        public UPLOADERFILTER() { }
        public virtual object Clone() => default;
        public virtual object NAME { get; set; }
    }
    public partial class UPLOADERNO_REPORT_CHANGED
    {
        public UPLOADERNO_REPORT_CHANGED() { }
        public virtual global::System.Collections.Generic.List<object> PARAMETERLIST { get; set; }
    }
    public partial class UPLOADERNO_REPORT_FAILED
    {
        public UPLOADERNO_REPORT_FAILED() { }
        public virtual global::System.Collections.Generic.List<object> PARAMETERLIST { get; set; }
    }
    public partial class UPLOADERSET_DATETIME
    {
        public UPLOADERSET_DATETIME() { }
        public virtual global::PRINENOR.Controls.UPLOADERSET_DATETIME Clone() => default;
        public virtual global::System.Collections.Generic.List<object> OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERUSE_CURRENTDATE
    {
        public UPLOADERUSE_CURRENTDATE() { }
        public virtual global::System.Collections.Generic.List<object> PARAMETERLIST { get; set; }
    }
    public partial class VACircularGaugeControl
    {
        public VACircularGaugeControl() { }
        public virtual double CurrentValue { get; set; }
        public virtual void Dispose() { }
        public virtual void DrawScale() { }
        public virtual event global::System.EventHandler<global::System.Windows.RoutedEventArgs> Loaded;
        public virtual int MajorDivisionsCount { get; set; }
        public virtual double MaxValue { get; set; }
        public virtual double MinValue { get; set; }
        public virtual double Opacity { get; set; }
        public virtual global::System.Windows.UIElement Pointer { get; set; }
        public virtual object Radius { get; set; }
        public virtual object RangeIndicatorRadius { get; set; }
        public virtual object ScaleLabelRadius { get; set; }
        public virtual object ScaleRadius { get; set; }
        public virtual void SetDialTextForPosition(string p0) { }
        public virtual void UpdateLayout() { }
    }
}
