namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_stocktaking_adjustedbills
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
