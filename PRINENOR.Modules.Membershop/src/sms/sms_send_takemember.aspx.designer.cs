namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_send_takemember
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlMemberStatus;

        protected global::System.Web.UI.WebControls.DropDownList ddlMemberLevel;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlAccountBalanceOperator;

        protected global::PRINENOR.Controls.TextBox txtAccountBalance;

        protected global::System.Web.UI.WebControls.DropDownList ddlPointOperator;

        protected global::PRINENOR.Controls.TextBox txtPoints;

        protected global::System.Web.UI.WebControls.DropDownList ddlTotalConsumeAmountOperator;

        protected global::PRINENOR.Controls.TextBox txtTotalConsumeAmount;

        protected global::System.Web.UI.WebControls.DropDownList ddlTotalChargeAmountOperator;

        protected global::PRINENOR.Controls.TextBox txtTotalChargeAmount;

        protected global::System.Web.UI.WebControls.DropDownList ddlTotalPointCardChargeAmountOperator;

        protected global::PRINENOR.Controls.TextBox txtTotalPointCardChargeAmount;

        protected global::System.Web.UI.WebControls.DropDownList ddlTotalChargeCountOperator;

        protected global::PRINENOR.Controls.TextBox txtTotalChargeCount;

        protected global::System.Web.UI.WebControls.DropDownList ddlTotalConsumeCountOperator;

        protected global::PRINENOR.Controls.TextBox txtTotalConsumeCount;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Repeater rpMain;

        protected global::System.Web.UI.WebControls.RadioButtonList rbnTakeOption;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::System.Web.UI.WebControls.HiddenField hfOrderBy;

        protected global::System.Web.UI.WebControls.HiddenField hfSQLCondition;

        protected global::System.Web.UI.WebControls.HiddenField hfMemberIDStorage;
    }
}
