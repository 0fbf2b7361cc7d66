namespace PRINENOR.Modules.MyCenterMobile.account
{
    public partial class voucher_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
        protected global::System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected global::System.Web.UI.WebControls.HiddenField hfPageSize;
        protected global::System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected global::System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected global::System.Web.UI.WebControls.HiddenField hfCustomArgs;
    }
}
