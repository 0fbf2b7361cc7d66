namespace PRINENOR.Modules.MembershopMobile.query.bizlog
{
    public partial class wallet_charge_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtKeywords;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;

        protected global::System.Web.UI.WebControls.HiddenField hfRdCnt;

        protected global::System.Web.UI.WebControls.HiddenField hfPageSize;

        protected global::System.Web.UI.WebControls.HiddenField hfPageCnt;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::System.Web.UI.WebControls.HiddenField hfSQLCondition;

        protected global::System.Web.UI.WebControls.HiddenField hfCustomArgs;

        protected global::System.Web.UI.WebControls.Literal ltStatDateRange;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;
    }
}
