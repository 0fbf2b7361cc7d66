// Stand-in for Microsoft.Practices.Composite.Events, Microsoft.Practices.Composite.Presentation.Events (Microsoft library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace Microsoft.Practices.Composite.Events
{
    public partial class EventAggregator
    {
        public virtual object DataSource { get; set; }
    }
    public partial interface IEventAggregator
    {
        object DataSource { get; }
    }
}
namespace Microsoft.Practices.Composite.Presentation.Events
{
    public partial class CompositePresentationEvent<TPayload> { }
}
