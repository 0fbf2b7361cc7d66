// Types of part 002 (PRINENOR.Controls.ViewModels) that its files use and none of them declares; members as the callers use them.
//
namespace PRINENOR.Controls.ViewModels
{
    public partial class LicenseManager
    {
        public LicenseManager() { }
        public static global::PRINENOR.Controls.ViewModels.LicenseManager CurrentUser { get; set; }
        public virtual string CustomerCompany { get; set; }
        public virtual string CustomerSerialNo { get; set; }
        public virtual string CustomerSite { get; set; }
        public static bool IsThisFeatureLicensed(string p0, out bool p1) { p1 = default; return default; }
    }
    public partial class TrendAnalysisViewModel
    {
        public TrendAnalysisViewModel() { }
    }
}
