namespace PRINENOR.Modules.Shop.Admin.basic
{
    public partial class system_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtShopName;
        protected global::PRINENOR.Controls.TextBox txtShopPhone;
        protected global::PRINENOR.Controls.TextBox txtShopSEOTitle;
        protected global::PRINENOR.Controls.TextBox txtShopSEOKeywords;
        protected global::PRINENOR.Controls.TextBox txtShopSEODescription;
        protected global::PRINENOR.Controls.TextBox txtShopICPNo;
        protected global::PRINENOR.Controls.TextBox txtShopCopyright;
        protected global::PRINENOR.Controls.TextBox txtShopStatScripts;
        protected global::PRINENOR.Controls.TextBox txtShopCustomInfo;
        protected global::PRINENOR.Controls.TextBox txtSystemAuthCode;
        protected global::PRINENOR.Controls.TextBox txtCustomerServiceHotline;
        protected global::PRINENOR.Controls.TextBox txtCustomerServiceWorkingHours;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
