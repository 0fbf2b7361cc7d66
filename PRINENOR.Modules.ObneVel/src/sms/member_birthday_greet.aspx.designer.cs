namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class member_birthday_greet
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnBirthDate;
        protected global::System.Web.UI.WebControls.HiddenField hfTodayValue;
        protected global::PRINENOR.Controls.TextBox txtBirthDate;
        protected global::PRINENOR.Controls.TextBox txtContent;
        protected global::System.Web.UI.WebControls.Label lblContentLength;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnSendOption;
        protected global::PRINENOR.Controls.TextBox txtPlanningSendDate;
        protected global::System.Web.UI.WebControls.CheckBox ckbSaveTemplate;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
