namespace PRINENOR.Modules.MembershopMobile.goods
{
    public partial class chargeitem_stock_list
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtKeywords;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfRdCnt;
        protected System.Web.UI.WebControls.HiddenField hfPageSize;
        protected System.Web.UI.WebControls.HiddenField hfPageCnt;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;
        protected System.Web.UI.WebControls.HiddenField hfSQLCondition;
        protected System.Web.UI.WebControls.HiddenField hfCustomArgs;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox ckbViewExistsOnly;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected PRINENOR.Controls.TextBox txtKeywords2;
    }
}
