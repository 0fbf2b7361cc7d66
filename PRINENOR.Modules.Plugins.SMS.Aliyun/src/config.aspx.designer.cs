namespace PRINENOR.Modules.Plugins.SMS.Aliyun
{
    public partial class config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::PRINENOR.Controls.TextBox txtAccessKeyId;
        protected global::PRINENOR.Controls.TextBox txtAccessKeySecret;
        protected global::PRINENOR.Controls.TextBox txtSignature;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_CHANGECARD_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_FREEZE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_FREEZE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_UNFREEZE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_WALLETCHARGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_WALLETCHARGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_WALLETWITHDRAW_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_WALLETWITHDRAW_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_CONSUMECHARGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_CONSUMECHARGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_CHARGEITEM_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_GIFT_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_GIFT_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_POINT_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_POINT_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_VOUCHER_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_DONATE_VOUCHER_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_GIFTEXCHANGE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_GIFTEXCHANGE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_SERVICEEXPIRE_NOTIFICATION_MSG;
        protected global::PRINENOR.Controls.TextBox txt_SERVICEEXPIRE_NOTIFICATION_TemplateID;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_REG_VERIFICATIONCODE_MSG;
        protected global::PRINENOR.Controls.TextBox txt_MEMBER_REG_VERIFICATIONCODE_TemplateID;
    }
}
