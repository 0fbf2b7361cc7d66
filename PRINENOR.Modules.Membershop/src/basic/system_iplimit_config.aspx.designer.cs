namespace PRINENOR.Modules.Membershop.basic
{
    public partial class system_iplimit_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnVisitLimitByIP;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnVisitIPLimitMode;

        protected global::System.Web.UI.WebControls.TextBox txtVisitIPLimitList;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
