namespace PRINENOR.Modules.ObneVel.pointcard
{
    public partial class pointcard_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlPointCardType;
        protected global::System.Web.UI.WebControls.DropDownList ddlStatus;
        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
    }
}
