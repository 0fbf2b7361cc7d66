namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stocktaking_oprlogs
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.Repeater rpOprLogs;
    }
}
