namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class system_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtPortalName;
        protected global::PRINENOR.Controls.TextBox txtPortalPhone;
        protected global::PRINENOR.Controls.TextBox txtPortalSEOTitle;
        protected global::PRINENOR.Controls.TextBox txtPortalSEOKeywords;
        protected global::PRINENOR.Controls.TextBox txtPortalSEODescription;
        protected global::PRINENOR.Controls.TextBox txtPortalICPNo;
        protected global::PRINENOR.Controls.TextBox txtPortalCopyright;
        protected global::PRINENOR.Controls.TextBox txtPortalStatScripts;
        protected global::PRINENOR.Controls.TextBox txtPortalCustomInfo;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductDataFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlMemberEnabled;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
