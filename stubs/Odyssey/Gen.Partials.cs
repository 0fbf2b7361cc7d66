// Stand-in for Odyssey.Controls (Odyssey library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Odyssey.Controls
{
    public partial class OutlookSection
    {
        public virtual global::System.Windows.Media.ImageSource Image { get; set; }
        public virtual bool IsMaximized { get; set; }
    }
}
