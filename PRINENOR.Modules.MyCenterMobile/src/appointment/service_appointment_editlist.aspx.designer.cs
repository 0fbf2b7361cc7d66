namespace PRINENOR.Modules.MyCenterMobile.appointment
{
    public partial class service_appointment_editlist
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Repeater rpMain;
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
