// Types of part 002 (PRINENOR.Controls.Reports) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.Reports
{
    public partial class UpdaterView
    {
        public UpdaterView() { }
        public UpdaterView(object p0) { }
        public virtual void PerformOfflineDownload() { }
    }
}
