namespace PRINENOR.Modules.Membershop.consume
{
    public partial class master_dayreport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;
        protected global::PRINENOR.Controls.TextBox txtBeginDate;
        protected global::PRINENOR.Controls.TextBox txtEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_czzstotal;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_xfyhtotal;
        protected global::System.Web.UI.WebControls.HiddenField hfShopCode;
    }
}
