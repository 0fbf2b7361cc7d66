namespace PRINENOR.Modules.ObneVel.query
{
    public partial class pointcard_sale_list
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.LinkButton lbnExportToExcel;

        protected global::PRINENOR.Controls.TextBox txtShop;

        protected global::System.Web.UI.WebControls.HiddenField txtShop_hiddenValue;

        protected global::System.Web.UI.WebControls.Button btnViewAllShop;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlPointCardType;

        protected global::System.Web.UI.WebControls.DropDownList ddlPointCards;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlDayAccountFlag;

        protected global::PRINENOR.Controls.TextBox txtDayAccountID;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater myRepeater;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::PRINENOR.Controls.SmartDropDownList SmartDropDownList1;
    }
}
