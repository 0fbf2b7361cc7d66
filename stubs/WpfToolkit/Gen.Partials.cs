// Stand-in for Microsoft.Windows.Controls, Xceed.Wpf.Toolkit (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Windows.Controls
{
    public partial class DateTimePicker
    {
        public virtual global::System.Globalization.CultureInfo CultureInfo { get; set; }
        public virtual bool IsReadOnly { get; set; }
    }
    public partial class IntegerUpDown
    {
        public virtual string Text { get; set; }
    }
}
namespace Xceed.Wpf.Toolkit
{
    public partial class DateTimePicker
    {
        public virtual global::System.Globalization.CultureInfo CultureInfo { get; set; }
    }
}
