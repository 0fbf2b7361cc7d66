// Stand-in for Events (Events library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Events
{
    public partial class EventEnums
    {
        public EventEnums() { }
        public static object OnRefreshTreeEvent { get; set; }
    }
}
