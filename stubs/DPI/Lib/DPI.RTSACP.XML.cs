// Stand-in for DPI.RTSACP.XML (DPI library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace DPI.RTSACP.XML
{
    public partial class XML_Operation
    {
        public XML_Operation() { }
        public virtual global::DPI.RegisterMapping LoadDataFromXML(object p0, object p1, object p2) => default;
    }
}
