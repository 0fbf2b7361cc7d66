// Stand-in for Microsoft.Office.Interop.Excel (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Office.Interop.Excel
{
    public partial class _Workbook
    {
        public _Workbook() { }
        public virtual void Close(object p0 = null, object p1 = null, object p2 = null) { }
        public virtual void SaveAs(string p0, object p1, object p2, object p3, object p4, object p5, global::Microsoft.Office.Interop.Excel.XlSaveAsAccessMode p6, object p7, object p8, object p9, object p10, object p11) { }
    }
    public partial class _Worksheet
    {
        public _Worksheet() { }
        public virtual void Move(object Before = null, object After = null) { }
    }
    public partial class Application
    {
        public Application() { }
        public virtual global::Microsoft.Office.Interop.Excel.Workbook ActiveWorkbook { get; set; }
        public virtual void Quit() { }
        public virtual global::Microsoft.Office.Interop.Excel.Workbooks Workbooks { get; set; } = new global::Microsoft.Office.Interop.Excel.Workbooks();
    }
    // The sheets of a workbook (Worksheets and Sheets name the same collection).
    public partial class Sheets : global::System.Collections.IEnumerable
    {
        private readonly global::System.Collections.Generic.List<object> _sheets = new global::System.Collections.Generic.List<object>();
        public Sheets() { }
        // A new worksheet (where it goes among the others is not kept here).
        public virtual object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            var sheet = new global::Microsoft.Office.Interop.Excel.Worksheet();
            _sheets.Add(sheet);
            return sheet;
        }
        public global::System.Collections.IEnumerator GetEnumerator() => _sheets.GetEnumerator();
    }
    public partial class Workbook : global::Microsoft.Office.Interop.Excel._Workbook
    {
        public Workbook() { }
        public virtual global::Microsoft.Office.Interop.Excel.Worksheet ActiveSheet { get; set; }
        public virtual void Save() { }
        public virtual global::Microsoft.Office.Interop.Excel.Sheets Sheets { get; set; } = new global::Microsoft.Office.Interop.Excel.Sheets();
        public virtual global::Microsoft.Office.Interop.Excel.Sheets Worksheets => Sheets;
    }
    // Application.Workbooks: Add makes a new workbook with one sheet; no workbook file can be read here, so Open gives none.
    public partial class Workbooks
    {
        public Workbooks() { }
        public virtual global::Microsoft.Office.Interop.Excel.Workbook Add(object Template = null)
        {
            var workbook = new global::Microsoft.Office.Interop.Excel.Workbook();
            workbook.ActiveSheet = (global::Microsoft.Office.Interop.Excel.Worksheet)workbook.Sheets.Add();
            return workbook;
        }
        public virtual global::Microsoft.Office.Interop.Excel.Workbook Open(string Filename, params object[] options) => null;
    }
    public partial class Worksheet : global::Microsoft.Office.Interop.Excel._Worksheet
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
