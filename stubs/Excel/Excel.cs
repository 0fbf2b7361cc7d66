// Stand-in for Excel (Excel library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Excel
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
    }
    public partial class Workbook
    {
        public Workbook() { }
    }
    public partial class Worksheet
    {
        public Worksheet() { }
    }
}
