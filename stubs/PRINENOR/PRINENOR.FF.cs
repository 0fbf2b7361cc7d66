// Stand-in for PRINENOR.FF (PRINENOR library, not served by any registry): only the members part 002 calls,
// typed from its call sites. Device calls answer as a device that is not connected (no data, false, default status).
namespace PRINENOR.FF
{
    public partial class AMSFFChannelMaster : global::DPI.Common.IAMSChannel
    {
        public AMSFFChannelMaster() { }
        public virtual void Connect(string p0) { }
    }
}
