// Stand-in for OfficeExecelNR (OfficeExecelNR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace OfficeExecelNR
{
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
