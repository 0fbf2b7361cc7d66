/*
 * Serves an admin page for the SMS modem plugin that shows and saves the message signature, its
 * position and a fixed set of notification message templates. A first GET loads the settings and
 * every template into the page's controls. A request carrying act=save instead reads the posted
 * values, checks them, writes the settings and each template, and answers through the base page's
 * ResponseOk or ResponseError helpers. Saving also clears the cached settings entry that
 * vfycode_send.aspx.cs reads, so the next verification SMS uses the new signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Notification;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model;
using SMSTemplate = PRINENOR.Modules.Membershop.Core.Business.Notification.SMSTemplate;

namespace PRINENOR.Modules.Plugins.SMS.Smscat
{
    public partial class config : BasePage
    {
        /// <summary>
        /// Used both to load the settings on first GET and to write them in Save; settingInfo is
        /// replaced in Save by a fresh object filled only from the posted form.
        /// </summary>
        Setting setting = new Setting();
        public SettingInfo settingInfo = new SettingInfo();
        ClassLibrary.Business.SMSTemplate template = new ClassLibrary.Business.SMSTemplate();

        /// <summary>
        /// Filled on the first GET from the interfaceID query value; the save path never sets it.
        /// </summary>
        public SMSInterfaceInfo interfaceInfo = new SMSInterfaceInfo();

        public string interfaceName;
        #region Page_Load()
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act marks an action request and is lower-cased, so "Save" and "SAVE"
            // both reach the save case.
            var act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string saveStatus = null;
                string errorInfo = null;
                switch (act)
                { 
                    case "save":
                        // Save is the only action; for any other act, result stays false.
                        result = Save(out saveStatus, out errorInfo);
                        break;
                }
                if (result)
                {
                    base.ResponseOk();
                }
                else
                {
                    // Save writes its own errorInfo on failure, so only an unrecognised act gets
                    // this message, for example act=delete.
                    if (act != "save")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    base.ResponseError(errorInfo);
                }

                // Returning here skips the form-filling branch below, so action requests never
                // touch the controls.
                return;
            }

            // Filled only on the first GET; a postback keeps whatever the controls already hold.
            if (!Page.IsPostBack)
            {
                string interfaceID = Request.QueryString["interfaceID"];
                interfaceInfo = new SMSInterface().GetEntity(interfaceID);
                settingInfo = setting.GetEntity();
                txtSignature.Text = settingInfo.Signature;
                // Assigning a SelectedValue that is not among the list items throws in ASP.NET.
                // The empty catch swallows it, so an unknown stored position leaves no option
                // selected instead of failing the page.
                try
                {
                    rblSignaturePosition.ClearSelection();
                    rblSignaturePosition.SelectedValue = settingInfo.Signature_Position;
                }
                catch
                { }

                // All templates are fetched once in one DataTable, and each text box is then
                // filled by its Template_Key instead of querying per template.
                DataTable dtbSMSTemplateData = SMSTemplate.GetAllTemplateDataList();
                txt_MEMBER_CHANGECARD_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                txt_MEMBER_FREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_FREEZE_NOTIFICATION_MSG");
                txt_MEMBER_UNFREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_UNFREEZE_NOTIFICATION_MSG");

                txt_WALLETCHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "WALLETCHARGE_NOTIFICATION_MSG");
                txt_WALLETWITHDRAW_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "WALLETWITHDRAW_NOTIFICATION_MSG");
                
                txt_CONSUMECHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "CONSUMECHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                
                txt_DONATE_CHARGEITEM_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                txt_DONATE_GIFT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "DONATE_GIFT_NOTIFICATION_MSG");
                txt_DONATE_POINT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "DONATE_POINT_NOTIFICATION_MSG");
                txt_DONATE_VOUCHER_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "DONATE_VOUCHER_NOTIFICATION_MSG");
                
                txt_GIFTEXCHANGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "GIFTEXCHANGE_NOTIFICATION_MSG");
                txt_SERVICEEXPIRE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "SERVICEEXPIRE_NOTIFICATION_MSG");

                txt_MEMBER_REG_VERIFICATIONCODE_MSG.Text = GetTemplateContent(dtbSMSTemplateData, "MEMBER_REG_VERIFICATIONCODE_MSG");
            }
        }
        #endregion

        /// <summary>
        /// Filters the table by Template_Key and returns Template_value from the first matching
        /// row. A key with no row makes the [0] index throw, and Page_Load does not catch it, so
        /// each key used above must exist in the template data.
        /// </summary>
        private string GetTemplateContent(DataTable dtbData, string key)
        {
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_value"].ToString();
        }

        #region bool Save(out string saveStatus, out string errorInfo)
        /// <summary>
        /// Returns true only when the settings and all templates are written. The saveStatus values
        /// are "0" before saving, "1" when no template failed, and "2" when at least one template
        /// failed. On failure errorInfo holds a validation message, the settings update error,
        /// template messages joined by "&lt;br/&gt;", or an exception message.
        /// </summary>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";
            errorInfo = string.Empty;
            // A new object so that only the posted signature fields reach setting.Update.
            settingInfo = new SettingInfo();
            string MEMBER_CHANGECARD_NOTIFICATION_MSG = "";
            string MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "";
            string MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = "";
            string MEMBER_FREEZE_NOTIFICATION_MSG = "";
            string MEMBER_UNFREEZE_NOTIFICATION_MSG = "";
            string WALLETCHARGE_NOTIFICATION_MSG = "";
            string WALLETWITHDRAW_NOTIFICATION_MSG = "";
            string CONSUMECHARGE_NOTIFICATION_MSG = "";
            string CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "";
            string CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "";
            string CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "";
            string DONATE_CHARGEITEM_NOTIFICATION_MSG = "";
            string DONATE_GIFT_NOTIFICATION_MSG = "";
            string DONATE_POINT_NOTIFICATION_MSG = "";
            string DONATE_VOUCHER_NOTIFICATION_MSG = "";
            string GIFTEXCHANGE_NOTIFICATION_MSG = "";
            string SERVICEEXPIRE_NOTIFICATION_MSG = "";
            string MEMBER_REG_VERIFICATIONCODE_MSG = "";
            try
            {
                // Values are read from Request.Form by the controls' IDs, so the posting side must
                // use these IDs as field names; a missing field yields null.
                settingInfo.Signature = Request.Form["txtSignature"];
                settingInfo.Signature_Position = Request.Form["rblSignaturePosition"];
                MEMBER_CHANGECARD_NOTIFICATION_MSG = Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_MSG"];
                MEMBER_CHANGELEVEL_NOTIFICATION_MSG = Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG"];
                MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG"];
                MEMBER_FREEZE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_MSG"];
                MEMBER_UNFREEZE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_MSG"];
                WALLETCHARGE_NOTIFICATION_MSG = Request.Form["txt_WALLETCHARGE_NOTIFICATION_MSG"];
                WALLETWITHDRAW_NOTIFICATION_MSG = Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_MSG"];
                CONSUMECHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUMECHARGE_NOTIFICATION_MSG"];
                CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG"];
                CONSUME_POINT_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG"];
                CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG"];
                DONATE_CHARGEITEM_NOTIFICATION_MSG = Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_MSG"];
                DONATE_GIFT_NOTIFICATION_MSG = Request.Form["txt_DONATE_GIFT_NOTIFICATION_MSG"];
                DONATE_POINT_NOTIFICATION_MSG = Request.Form["txt_DONATE_POINT_NOTIFICATION_MSG"];
                DONATE_VOUCHER_NOTIFICATION_MSG = Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_MSG"];
                GIFTEXCHANGE_NOTIFICATION_MSG = Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_MSG"];
                SERVICEEXPIRE_NOTIFICATION_MSG = Request.Form["txt_SERVICEEXPIRE_NOTIFICATION_MSG"];
                MEMBER_REG_VERIFICATIONCODE_MSG = Request.Form["txt_MEMBER_REG_VERIFICATIONCODE_MSG"];

                // Signature is checked before position, so a request missing both reports only the
                // signature error; the template texts are not validated.
                if (string.IsNullOrEmpty(settingInfo.Signature))
                {
                    errorInfo = "01|短信签名不能为空！";
                    return false;
                }

                if (string.IsNullOrEmpty(settingInfo.Signature_Position))
                {
                    errorInfo = "01|请选择短信签名位置！";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            // Separate try so write errors get their own message prefix, apart from assignment or
            // validation errors.
            try
            {
                var lstError = new List<string>();

                string tempError = null;
                // The settings are written first; if that fails, no template is saved and the
                // cache entry is left as is.
                if (!setting.Update(settingInfo, out tempError))
                {
                    errorInfo = tempError;
                    return false;
                }

                // Each template is written independently, and a failure is only recorded. One bad
                // template does not stop the rest, so a partial save ends with saveStatus "2" and
                // the list of names that failed.
                if (!SMSTemplate.UpdateTemplate("MEMBER_CHANGECARD_NOTIFICATION_MSG", MEMBER_CHANGECARD_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员补卡通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", MEMBER_CHANGELEVEL_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员级别变通通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", MEMBER_LEVELUPGRADE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员升级通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_FREEZE_NOTIFICATION_MSG", MEMBER_FREEZE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员卡挂失通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_UNFREEZE_NOTIFICATION_MSG", MEMBER_UNFREEZE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员卡取消挂失通知短信”失败！");
                }

                if (!SMSTemplate.UpdateTemplate("WALLETCHARGE_NOTIFICATION_MSG", WALLETCHARGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员充值通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("WALLETWITHDRAW_NOTIFICATION_MSG", WALLETWITHDRAW_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“会员提现通知短信”失败！");
                }

                if (!SMSTemplate.UpdateTemplate("CONSUMECHARGE_NOTIFICATION_MSG", CONSUMECHARGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“普通消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“计次卡划次消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", CONSUME_POINT_CHARGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“普通划次消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“快速消费/收银通知短信”失败！");
                }

                if (!SMSTemplate.UpdateTemplate("DONATE_CHARGEITEM_NOTIFICATION_MSG", DONATE_CHARGEITEM_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“赠送商品/服务项目通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_GIFT_NOTIFICATION_MSG", DONATE_GIFT_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“赠送礼品通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_POINT_NOTIFICATION_MSG", DONATE_POINT_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“赠送积分通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_VOUCHER_NOTIFICATION_MSG", DONATE_VOUCHER_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“赠送代金券通知短信”失败！");
                }

                if (!SMSTemplate.UpdateTemplate("GIFTEXCHANGE_NOTIFICATION_MSG", GIFTEXCHANGE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“礼品兑换通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("SERVICEEXPIRE_NOTIFICATION_MSG", SERVICEEXPIRE_NOTIFICATION_MSG))
                {
                    lstError.Add("保存“售后服务到期通知短信”失败！");
                }

                if (!SMSTemplate.UpdateTemplate("MEMBER_REG_VERIFICATIONCODE_MSG", MEMBER_REG_VERIFICATIONCODE_MSG))
                {
                    lstError.Add("保存“会员注册短信验证码短信”失败！");
                }

                // vfycode_send.aspx.cs caches SettingInfo under this key with a 20-minute sliding
                // expiry. Removing it here, after the settings update succeeded and even if some
                // templates failed, makes the next send reload the new signature.
                if (Cache["SMS_INTERFACE_SMSCAT_CONFIGINFO"] != null)
                {
                    Cache.Remove("SMS_INTERFACE_SMSCAT_CONFIGINFO");
                }

                // For example, 18 successful updates leave the list empty and give "1". Two
                // failures give "2" with two lines in errorInfo, and Save returns false.
                if (lstError.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (lstError.Count > 0)
                {
                    saveStatus = "2";

                    foreach (var item in lstError)
                    {
                        errorInfo += item + "<br/>";
                    }

                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行保存时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion
    }
}
