namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_salerank_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Literal ltStatDateRange;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.HiddenField hfRdCnt;

        protected global::System.Web.UI.WebControls.HiddenField hfPageSize;

        protected global::System.Web.UI.WebControls.HiddenField hfPageCnt;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::System.Web.UI.WebControls.HiddenField hfSQLCondition;

        protected global::System.Web.UI.WebControls.HiddenField hfCustomArgs;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.HiddenField hfOrderBy;
    }
}
