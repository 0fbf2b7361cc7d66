// Stand-in for Microsoft.Office.Interop.Excel (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Office.Interop.Excel
{
    public partial class Cells
    {
        public Cells() { }
        public virtual global::Microsoft.Office.Interop.Excel.SpecialCells SpecialCells(object p0) => default;
        public virtual string this[int p0, int p1] { get => default; set { } }
    }
    public partial class SpecialCells
    {
        public SpecialCells() { }
        public virtual int Row { get; set; }
    }
    public partial class Worksheet
    {
        public Worksheet() { }
        public virtual global::Microsoft.Office.Interop.Excel.Cells Cells { get; set; }
        public virtual object Range { get; set; }
    }
    public partial class XlCellType
    {
        public XlCellType() { }
        public static object xlCellTypeLastCell { get; set; }
    }
}
