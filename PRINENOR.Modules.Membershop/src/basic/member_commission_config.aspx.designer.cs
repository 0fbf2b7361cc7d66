namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_commission_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlMemberCommissionEnabled;
        protected global::System.Web.UI.WebControls.DropDownList ddlMemberCommissionMaxLevel;
        protected global::PRINENOR.Controls.TextBox txtLevel1Percentage;
        protected global::PRINENOR.Controls.TextBox txtLevel2Percentage;
        protected global::PRINENOR.Controls.TextBox txtLevel3Percentage;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
