namespace PRINENOR.Modules.Membershop.sms
{
    public partial class sms_send_editlist
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchField;

        protected global::System.Web.UI.WebControls.TextBox txtKeyWords;

        protected global::System.Web.UI.WebControls.DropDownList ddlSMSSendReason;

        protected global::System.Web.UI.WebControls.DropDownList ddlDateRule;

        protected global::PRINENOR.Controls.TextBox txtBeginDate;

        protected global::PRINENOR.Controls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.HiddenField hfCurrPage;

        protected global::System.Web.UI.WebControls.Repeater rpMain;
    }
}
