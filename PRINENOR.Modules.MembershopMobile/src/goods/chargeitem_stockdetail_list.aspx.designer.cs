namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_stockdetail_list
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
    }
}
