// Stand-in for Microsoft.Office.Interop.Excel (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Office.Interop.Excel
{
    public partial class _Workbook
    {
        public _Workbook() { }
    }
    public partial class _Worksheet
    {
        public _Worksheet() { }
    }
    public partial class Application
    {
        public Application() { }
        public virtual global::Microsoft.Office.Interop.Excel.Workbook ActiveWorkbook { get; set; }
        public virtual void Quit() { }
        public virtual global::System.Collections.Generic.List<object> Workbooks { get; set; }
    }
    public partial class Workbook
    {
        public Workbook() { }
        public virtual global::Microsoft.Office.Interop.Excel.Worksheet ActiveSheet { get; set; }
        public virtual void Close(object p0, object p1, object p2) { }
        public virtual void Save() { }
        public virtual void SaveAs(string p0, object p1, object p2, object p3, object p4, object p5, global::Microsoft.Office.Interop.Excel.XlSaveAsAccessMode p6, object p7, object p8, object p9, object p10, object p11) { }
        public virtual object Sheets { get; set; }
        public virtual global::System.Collections.Generic.List<object> Worksheets { get; set; }
    }
    public partial class Worksheet
    {
        public Worksheet() { }
        public virtual dynamic Cells { get; set; }
        public virtual string Name { get; set; }
        // Excel's parameterized Range property (Range[cell1, cell2]) through an indexer; like the embedded interop types, cells and ranges come back as dynamic.
        public virtual RangeProperty Range { get; } = new RangeProperty();
        public partial class RangeProperty
        {
            public virtual dynamic this[object Cell1, object Cell2 = null] => null;
        }
    }
    public enum XlBorderWeight { xlThin }
    public enum XlCellType { xlCellTypeLastCell }
    public enum XlLineStyle { xlContinuous }
    public enum XlSaveAsAccessMode { xlNoChange }
}
