namespace PRINENOR.Modules.MyCenter
{
    public partial class shops
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.Label lblHidden;
    }
}
