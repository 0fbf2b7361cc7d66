// Types of part 002 (PRINENOR.Controls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls
{
    using System.Linq;
    public partial class UPLOADERAUTO_BAUD_CHANGE
    {
        public UPLOADERAUTO_BAUD_CHANGE() { }
        public virtual global::PRINENOR.Controls.UPLOADERAUTO_BAUD_CHANGE Clone()
        {
            UPLOADERAUTO_BAUD_CHANGE newObject = (UPLOADERAUTO_BAUD_CHANGE)this.MemberwiseClone();
            if (READ_OBJECT_LIST != null)
                newObject.READ_OBJECT_LIST = new global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT>(READ_OBJECT_LIST.Select(item => item.Clone()));
            if (WRITE_OBJECT_LIST != null)
                newObject.WRITE_OBJECT_LIST = new global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT>(WRITE_OBJECT_LIST.Select(item => item.Clone()));
            return newObject;
        }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT> READ_OBJECT_LIST { get; set; }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT> WRITE_OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERCOMMANDS
    {
        public UPLOADERCOMMANDS() { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT> OBJECT_LIST { get; set; }
    }
    // UPLOADER 文件中的一个界面筛选项：名称及其可选值
    public partial class UPLOADERFILTER : ICloneable<UPLOADERFILTER>
    {
        public UPLOADERFILTER() { }
        public virtual UPLOADERFILTER Clone()
        {
            UPLOADERFILTER newObject = (UPLOADERFILTER)this.MemberwiseClone();
            if (ITEMS != null)
                newObject.ITEMS = new global::System.Collections.ObjectModel.ObservableCollection<string>(ITEMS);
            return newObject;
        }
        public virtual string NAME { get; set; }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<string> ITEMS { get; set; }
    }
    public partial class UPLOADERNO_REPORT_CHANGED
    {
        public UPLOADERNO_REPORT_CHANGED() { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    public partial class UPLOADERNO_REPORT_FAILED
    {
        public UPLOADERNO_REPORT_FAILED() { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    // PARAMETERLIST 中的一项：按组名、ID 与名称指向 GROUP_LIST 里的对象
    public partial class UPLOADERPARAMETER
    {
        public virtual string GROUPNAME { get; set; }
        public virtual short ID { get; set; }
        public virtual string NAME { get; set; }
    }
    public partial class UPLOADERSET_DATETIME
    {
        public UPLOADERSET_DATETIME() { }
        public virtual global::PRINENOR.Controls.UPLOADERSET_DATETIME Clone()
        {
            UPLOADERSET_DATETIME newObject = (UPLOADERSET_DATETIME)this.MemberwiseClone();
            if (OBJECT_LIST != null)
                newObject.OBJECT_LIST = new global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT>(OBJECT_LIST.Select(item => item.Clone()));
            return newObject;
        }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERGROUPOBJECT> OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERUSE_CURRENTDATE
    {
        public UPLOADERUSE_CURRENTDATE() { }
        public virtual global::System.Collections.ObjectModel.ObservableCollection<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    public partial class VACircularGaugeControl
    {
        public VACircularGaugeControl() { }
        public virtual float CurrentValue { get; set; }
        public virtual void Dispose() { }
        public virtual void DrawScale() { }
        public virtual event global::System.EventHandler<global::System.Windows.RoutedEventArgs> Loaded;
        public virtual int MajorDivisionsCount { get; set; }
        public virtual int MaxValue { get; set; }
        public virtual short MinValue { get; set; }
        public virtual double Opacity { get; set; }
        public virtual object Pointer { get; set; }
        public virtual object Radius { get; set; }
        public virtual object RangeIndicatorRadius { get; set; }
        public virtual object ScaleLabelRadius { get; set; }
        public virtual object ScaleRadius { get; set; }
        public virtual void SetDialTextForPosition(string p0) { }
        public virtual void UpdateLayout() { }
    }
}
