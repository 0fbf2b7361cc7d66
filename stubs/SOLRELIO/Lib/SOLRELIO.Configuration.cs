// Stand-in for SOLRELIO.Configuration (SOLRELIO library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace SOLRELIO.Configuration
{
    public partial interface IConfigurationElement
    {
        string Background { get; set; }
        global::System.Collections.Generic.List<object> Children { get; set; }
        object DataItem { get; set; }
        void Dispose();
        string Foreground { get; set; }
        object GetElement(string p0);
        string Label { get; set; }
        string Margin { get; set; }
        string Name { get; set; }
        global::SOLRELIO.Configuration.IConfigurationElement Parent { get; set; }
        bool ShowUnit { get; set; }
        string TextAlignment { get; set; }
        object Value { get; set; }
        int Width { get; set; }
    }
    public partial interface IContainerControl { }
}
