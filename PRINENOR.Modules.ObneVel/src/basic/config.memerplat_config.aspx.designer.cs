namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class memerplat_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlMyCenterEnabled;
        protected global::PRINENOR.Controls.TextBox txtCustomBanner;
        protected global::PRINENOR.Controls.TextBox txtCustomBannerLink;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
