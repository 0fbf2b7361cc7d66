namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_config_setdonatepointrule
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected global::System.Web.UI.WebControls.Literal litEditResult;
        protected global::System.Web.UI.WebControls.Label lblBizType;
        protected global::System.Web.UI.WebControls.Label lblStrategyName;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnEnableRule;
        protected global::PRINENOR.Controls.TextBox txtDonatePoint;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;
        protected global::System.Web.UI.WebControls.Label lblNote;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
