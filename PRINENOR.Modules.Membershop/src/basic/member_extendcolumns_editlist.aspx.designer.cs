namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_extendcolumns_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntity;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
