namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_result
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfStockBillID;
        protected global::System.Web.UI.WebControls.RadioButtonList rblAdjustType;
    }
}
