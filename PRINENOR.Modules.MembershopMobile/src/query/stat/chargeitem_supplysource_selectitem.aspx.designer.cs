namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_supplysource_selectitem
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtKeywords;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected global::System.Web.UI.WebControls.HiddenField hfPageSize;
        protected global::System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected global::System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected global::System.Web.UI.WebControls.HiddenField hfCustomArgs;
    }
}
