namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_config_nav
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblStrategyName;
        protected global::System.Web.UI.WebControls.Label lblBizType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_DonateAmount;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_DonateVoucher;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow tr_DiscountAmount;
        protected global::System.Web.UI.WebControls.CheckBox ckbDonateAmount;
        protected global::System.Web.UI.WebControls.CheckBox ckbDonateVoucher;
        protected global::System.Web.UI.WebControls.CheckBox ckbDiscountAmount;
    }
}
