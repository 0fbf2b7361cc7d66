// Stand-in for VA.Core (VA library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace VA.Core
{
    public partial class Log
    {
        public Log() { }
        public static void ErrorException(int p0, string p1, string p2, global::System.Exception p3) { }
    }
}
