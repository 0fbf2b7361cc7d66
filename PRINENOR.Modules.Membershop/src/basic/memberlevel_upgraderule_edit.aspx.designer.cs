namespace PRINENOR.Modules.Membershop.basic
{
    public partial class memberlevel_upgraderule_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtMinChargeAmount;
        protected global::PRINENOR.Controls.TextBox txtMinConsumeAmount;
        protected global::PRINENOR.Controls.TextBox txtMinPointCardChargeAmount;
        protected global::System.Web.UI.WebControls.RadioButtonList rblRulesRelationShip;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
