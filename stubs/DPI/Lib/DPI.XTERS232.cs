// Stand-in for DPI.XTERS232 (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.XTERS232
{
    public partial class XTERS232
    {
        public XTERS232() { }
    }
    // The modes an XTERS232 or RTSACP setting holds as its int Mode.
    public static partial class XTERS232CommunicationMode
    {
        public const int XTAlert = 0;
        public const int RTSACP = 1;
    }
    public partial class XTERS232DataSource
    {
        public XTERS232DataSource() { }
        public virtual string ConfigurationPath { get; set; }
    }
}
