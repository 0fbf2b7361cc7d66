namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payoccasion_payment_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfKeyID;
    }
}
