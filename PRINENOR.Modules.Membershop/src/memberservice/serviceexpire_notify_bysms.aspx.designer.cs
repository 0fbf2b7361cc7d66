namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_bysms
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlServiceExpireDate;
        protected global::PRINENOR.Controls.TextBox txtServiceExpireBeginDate;
        protected global::PRINENOR.Controls.TextBox txtServiceExpireEndDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlNotifyTimesOperator;
        protected global::PRINENOR.Controls.TextBox txtNotifyTimes;
        protected global::PRINENOR.Controls.TextBox txtContent;
        protected global::System.Web.UI.WebControls.Label lblContentLength;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnSendOption;
        protected global::PRINENOR.Controls.TextBox txtPlanningSendDate;
        protected global::System.Web.UI.WebControls.CheckBox ckbSaveTemplate;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::System.Web.UI.WebControls.HiddenField hfSMSInterfaceID;
        protected global::System.Web.UI.WebControls.HiddenField hfSMSInterfaceName;
        protected global::System.Web.UI.WebControls.HiddenField hfSMSInterfaceNotifyPageURL;
        protected global::System.Web.UI.WebControls.HiddenField hfSMSInterfaceSendPageURL;
        protected global::System.Web.UI.WebControls.HiddenField hfSMSInterfaceSendType;
        protected global::System.Web.UI.WebControls.HiddenField hfTemplateKey;
        protected global::System.Web.UI.WebControls.HiddenField hfTemplateID;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
