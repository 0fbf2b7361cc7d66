// Stand-in for SOLRELIO.Application (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Application
{
    public static class NamespaceDoc { }
    public partial class App
    {
        public App() { }
        public static string GetAbsoultePath(string p0) => Path + p0;
        public static string Path { get; set; }
    }
}
