/*
 * Sends a registration verification code by SMS through the modem plugin. Page_Load loads the
 * plugin settings, taking them from the application cache when present and otherwise reading them
 * and caching them for 20 minutes. It then passes the request values to
 * SendMobileVerificationCode, which checks the send conditions, builds the message from the
 * MEMBER_REG_VERIFICATIONCODE_MSG template and adds the signature. That method then queues the
 * message and stores the code with its expiry. Any exception only ends the response, so the caller
 * gets no error detail.
 */
using System;
using System.Web;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Smscat
{
    /// <summary>
    /// 发送会员注册短信验证码
    /// </summary>
    public partial class vfycode_send : System.Web.UI.Page
    {
        /// <summary>
        /// Set from the request's mobile number just before the message is built, and passed as the
        /// recipient to CreateMessage.
        /// </summary>
        private string mobileNos;
        /// <summary>
        /// Must be set in Page_Load before SendMobileVerificationCode runs, since AddSignature
        /// reads it.
        /// </summary>
        private SettingInfo settingInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            string bizType = Request["biztype"];
            string mobileNo = Request["mobileno"];
            string vfyCode = Request["vfycode"];

            try
            {
                #region

                // The same key that config.aspx.cs removes after saving settings. The sliding
                // 20-minute window means a page that keeps sending within every 20 minutes never
                // rereads the settings unless that removal happens.
                var cache_key = "SMS_INTERFACE_SMSCAT_CONFIGINFO";
                if (System.Web.HttpContext.Current.Cache[cache_key] != null)
                {
                    settingInfo = System.Web.HttpContext.Current.Cache[cache_key] as SettingInfo;
                }
                else
                {
                    settingInfo = new Setting().GetEntity();
                    System.Web.HttpContext.Current.Cache.Insert(cache_key, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }
                #endregion

                SendMobileVerificationCode(bizType, mobileNo, vfyCode);
            }
            catch (Exception)
            {
                // Every failure, whether settings loading, template lookup, queuing or saving the
                // code, ends the response silently.
                Response.End();
            }
        }

        private void SendMobileVerificationCode(string bizType, string mobileNo, string vfyCode)
        {
            // Any missing value ends the request without sending or reporting anything.
            if (string.IsNullOrEmpty(bizType) || string.IsNullOrEmpty(mobileNo) || string.IsNullOrEmpty(vfyCode))
            {
                return;
            }

            string errorInfo = null;
            // If the shared send-condition check refuses this business type and number, nothing is
            // queued or saved; its errorInfo is not used.
            if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCodeSendCondition(bizType, mobileNo, out errorInfo))
            {
                return;
            }

            // The requested vfycode is replaced by a newly generated code, so the caller's value
            // only has to be non-empty to pass the check above.
            vfyCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();

            string templateValue = "";
            mobileNos = mobileNo;
            GetTemplateInfo("MEMBER_REG_VERIFICATIONCODE_MSG", out templateValue);

            // This one value both fills the {MaxMinutes} placeholder and sets Expire_Date, so the
            // text always matches the stored expiry.
            int maxMinutes = 15;

            // For example, the template "Code {VerificationCode}, valid {MaxMinutes} min" with
            // code 4821 gives "Code 4821, valid 15 min" before the signature is added.
            templateValue = templateValue.Replace("{VerificationCode}", vfyCode);
            templateValue = templateValue.Replace("{MaxMinutes}", maxMinutes.ToString());

            AddSignature(ref templateValue);
            // 短信写入发送单（待发送），由短信猫设备程序发出
            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(
                PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage("", "", "", "", DateTime.Now, templateValue, "", "", "", mobileNos),
                "smscat", new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity("smscat").Interface_Name, PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSSendStatus.INQUEUE, false);

            // The code is stored after the message is queued, with Create_Date and Expire_Date
            // taken from separate DateTime.Now calls 15 minutes apart.
            var vfyCodeInfo = new PRINENOR.Modules.MobileVerify.Model.MobileVerificationCodeInfo
            {
                Biz_Type = bizType,
                MobileNo = mobileNo,
                VerificationCode = vfyCode,
                Create_Date = DateTime.Now,
                Expire_Date = DateTime.Now.AddMinutes(maxMinutes)
            };

            PRINENOR.Modules.MobileVerify.MobileVerificationCode.SaveVerificationCode(vfyCodeInfo, out errorInfo);
        }

        private void GetTemplateInfo(string templateKey, out string templateValue)
        {
            SMSTemplate template = new SMSTemplate();
            SMSTemplateInfo templateInfo = template.GetEntity(templateKey);
            templateValue = templateInfo.Template_Value;
        }

        /// <summary>
        /// Position "1" puts the signature in 【】 before the text and "2" after it. With signature
        /// "Shop" and position "2", "Code 4821" becomes "Code 4821【Shop】". An empty signature or
        /// any other position leaves the text unchanged.
        /// </summary>
        private void AddSignature(ref string msgContent)
        {
            if (!string.IsNullOrEmpty(settingInfo.Signature))
            {
                if (settingInfo.Signature_Position == "1")
                {
                    msgContent = "【" + settingInfo.Signature + "】" + msgContent;
                }
                else if (settingInfo.Signature_Position == "2")
                {
                    msgContent = msgContent + "【" + settingInfo.Signature + "】";
                }
            }
        }
    }
}
