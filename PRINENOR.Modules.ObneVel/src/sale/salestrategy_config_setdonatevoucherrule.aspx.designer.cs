namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_config_setdonatevoucherrule
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.Label lblBizType;
        protected global::System.Web.UI.WebControls.Label lblStrategyName;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnEnableRule;
        protected global::PRINENOR.Controls.TextBox txtCharges;
        protected global::PRINENOR.Controls.TextBox txtDonateAmount;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
