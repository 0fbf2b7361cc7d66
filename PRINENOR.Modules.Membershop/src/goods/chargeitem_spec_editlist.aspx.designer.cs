namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_spec_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfItemID;
    }
}
