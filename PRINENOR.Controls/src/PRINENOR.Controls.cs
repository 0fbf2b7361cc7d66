// Types of part 002 (PRINENOR.Controls) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls
{
    public partial class UPLOADERAUTO_BAUD_CHANGE
    {
        public UPLOADERAUTO_BAUD_CHANGE() { }
        /// <summary>
        /// Produces a copy whose two object lists are new lists of cloned items, so changing the
        /// copy's lists or their items leaves this instance untouched.
        /// </summary>
        public virtual global::PRINENOR.Controls.UPLOADERAUTO_BAUD_CHANGE Clone()
        {
            // MemberwiseClone copies every field first; the two lists it copied by reference are
            // replaced on the next lines.
            var copy = (UPLOADERAUTO_BAUD_CHANGE)MemberwiseClone();
            // The null-conditional keeps a null list null in the copy instead of throwing.
            copy.READ_OBJECT_LIST = READ_OBJECT_LIST?.CloneItems();
            copy.WRITE_OBJECT_LIST = WRITE_OBJECT_LIST?.CloneItems();
            return copy;
        }
        public virtual global::PRINENOR.Controls.UPLOADERGROUPOBJECTLIST READ_OBJECT_LIST { get; set; }
        public virtual global::PRINENOR.Controls.UPLOADERGROUPOBJECTLIST WRITE_OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERCOMMANDS
    {
        public UPLOADERCOMMANDS() { }
        /// <summary>
        /// OBJECT_LIST is a non-generic IEnumerable, so its elements come back as object and need a
        /// cast before use.
        /// </summary>
        public virtual global::System.Collections.IEnumerable OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERFILTER
    {
        public UPLOADERFILTER() { }
        /// <summary>
        /// Only a shallow copy: the copy and the original share one ITEMS array, so writing into an
        /// element through either shows in both.
        /// </summary>
        public virtual global::PRINENOR.Controls.UPLOADERFILTER Clone() => (UPLOADERFILTER)MemberwiseClone();
        public virtual string[] ITEMS { get; set; }
        public virtual string NAME { get; set; }
    }
    // The objects of an uploader list (read as both Count and Length).
    public partial class UPLOADERGROUPOBJECTLIST : global::System.Collections.Generic.List<global::PRINENOR.Controls.UPLOADERGROUPOBJECT>
    {
        public UPLOADERGROUPOBJECTLIST() { }
        public virtual int Length => Count;
        public virtual global::PRINENOR.Controls.UPLOADERGROUPOBJECTLIST CloneItems()
        {
            var copy = new UPLOADERGROUPOBJECTLIST();
            // Each element's own Clone supplies the new item, in the same order; a null element
            // throws when Clone is called on it.
            copy.AddRange(global::System.Linq.Enumerable.Select(this, item => item.Clone()));
            return copy;
        }
    }
    // A parameter named by group, ID and name in the NO_REPORT_* and USE_CURRENTDATE lists.
    public partial class UPLOADERPARAMETER
    {
        public UPLOADERPARAMETER() { }
        public virtual string GROUPNAME { get; set; }
        public virtual short ID { get; set; }
        public virtual string NAME { get; set; }
    }
    public partial class UPLOADERNO_REPORT_CHANGED
    {
        public UPLOADERNO_REPORT_CHANGED() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    public partial class UPLOADERNO_REPORT_FAILED
    {
        public UPLOADERNO_REPORT_FAILED() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    public partial class UPLOADERSET_DATETIME
    {
        public UPLOADERSET_DATETIME() { }
        public virtual global::PRINENOR.Controls.UPLOADERSET_DATETIME Clone()
        {
            // Follows the UPLOADERAUTO_BAUD_CHANGE.Clone pattern: a memberwise copy whose
            // OBJECT_LIST is then replaced by a list of cloned items, or left null.
            var copy = (UPLOADERSET_DATETIME)MemberwiseClone();
            copy.OBJECT_LIST = OBJECT_LIST?.CloneItems();
            return copy;
        }
        public virtual global::PRINENOR.Controls.UPLOADERGROUPOBJECTLIST OBJECT_LIST { get; set; }
    }
    public partial class UPLOADERUSE_CURRENTDATE
    {
        public UPLOADERUSE_CURRENTDATE() { }
        public virtual global::System.Collections.Generic.List<global::PRINENOR.Controls.UPLOADERPARAMETER> PARAMETERLIST { get; set; }
    }
    // The analog gauge VAGuageControl's XAML holds (its Loaded, Opacity and UpdateLayout are the control's own).
    public partial class VACircularGaugeControl : global::System.Windows.Controls.UserControl
    {
        public VACircularGaugeControl() { }
        public virtual double CurrentValue { get; set; }
        /// <summary>
        /// Dispose, DrawScale and SetDialTextForPosition have empty bodies, so calling them changes
        /// nothing in the control.
        /// </summary>
        public virtual void Dispose() { }
        public virtual void DrawScale() { }
        public virtual int MajorDivisionsCount { get; set; }
        public virtual double MaxValue { get; set; }
        public virtual double MinValue { get; set; }
        public virtual global::System.Windows.UIElement Pointer { get; set; }
        public virtual object Radius { get; set; }
        public virtual object RangeIndicatorRadius { get; set; }
        public virtual object ScaleLabelRadius { get; set; }
        public virtual object ScaleRadius { get; set; }
        public virtual void SetDialTextForPosition(string p0) { }
    }
}
