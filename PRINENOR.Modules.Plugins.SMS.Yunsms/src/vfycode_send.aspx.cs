/*
 * Sends a mobile verification code by SMS and records it for later checking. Page_Load loads the
 * gateway settings into the settingInfo field, then passes the biztype, mobileno and vfycode
 * request values to SendMobileVerificationCode. That method checks the three values and the send
 * condition. It then makes a fresh six-digit code, fills the MEMBER_REG_VERIFICATIONCODE_MSG
 * template, and sends it through SMSHelper. The code is saved with a 15-minute expiry only after a
 * successful send. Any exception ends the response with nothing written.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms
{
    public class vfycode_send : System.Web.UI.Page
    {
        #region private field

        string mobileNos;
        string templateID;
        /// <summary>
        /// Set by Page_Load before SendMobileVerificationCode runs; AddSignature reads Signature
        /// and Signature_Position from it.
        /// </summary>
        private PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model.SettingInfo settingInfo;

        #endregion

        #region private method

        protected void Page_Load(object sender, EventArgs e)
        {
            string biztype = Request["biztype"];
            string mobileno = Request["mobileno"];
            string vfycode = Request["vfycode"];
            try
            {
                string cacheKey = "SMS_INTERFACE_YUNSMS_CONFIGINFO";
                // Settings are cached under this key with a 20-minute sliding expiry, so storage
                // is read again only after 20 minutes with no access to the entry.
                if (System.Web.HttpContext.Current.Cache[cacheKey] != null)
                {
                    settingInfo = (PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model.SettingInfo)System.Web.HttpContext.Current.Cache[cacheKey];
                }
                else
                {
                    settingInfo = new Setting().GetEntity();
                    System.Web.HttpContext.Current.Cache.Insert(cacheKey, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }
                this.SendMobileVerificationCode(biztype, mobileno, vfycode);
            }
            catch (Exception)
            {
                // A failure anywhere, in the settings lookup or in sending, ends the response with
                // no output.
                Response.End();
            }
        }

        private void SendMobileVerificationCode(string bizType, string mobileNo, string vfyCode)
        {
            // All three request values must be present. The vfycode value is only checked for
            // presence, because a new code replaces it below.
            if (string.IsNullOrEmpty(bizType) || string.IsNullOrEmpty(mobileNo) || string.IsNullOrEmpty(vfyCode))
            {
                return;
            }

            string errorTips;
            // When the send condition fails, nothing is sent or saved, and errorTips is not read.
            if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCodeSendCondition(bizType, mobileNo, out errorTips))
            {
                return;
            }

            vfyCode = CreateVerificationCode(6);

            string templateValue = "";
            mobileNos = mobileNo;
            GetTemplateInfo("MEMBER_REG_VERIFICATIONCODE_MSG", out templateID, out templateValue);
            int vfyCodeExpire = 15;//过期时间，单位：分钟
            // Placeholders are filled by plain text replacement: {VerificationCode} gets the six
            // digits and {MaxMinutes} gets "15".
            templateValue = templateValue.Replace("{VerificationCode}", vfyCode);
            templateValue = templateValue.Replace("{MaxMinutes}", vfyCodeExpire.ToString());
            templateID = "";
            if (!PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, templateID, templateValue))
            {
                return;
            }
            AddSignature(ref templateValue);
            // The code is saved only after SendSMS returns true. Expire_Date is 15 minutes after
            // creation, and errorTips from the save is not read.
            PRINENOR.Modules.MobileVerify.Model.MobileVerificationCodeInfo model = new PRINENOR.Modules.MobileVerify.Model.MobileVerificationCodeInfo
            {
                Biz_Type = bizType,
                MobileNo = mobileNo,
                VerificationCode = vfyCode,
                Create_Date = DateTime.Now,
                Expire_Date = DateTime.Now.AddMinutes(vfyCodeExpire)
            };
            PRINENOR.Modules.MobileVerify.MobileVerificationCode.SaveVerificationCode(model, out errorTips);
        }

        /// <summary>
        /// Each digit comes from one random byte. Bytes 250–255 are drawn again, so the 250 kept
        /// values map evenly onto 0–9, 25 each; byte 137 gives '7'.
        /// </summary>
        private static string CreateVerificationCode(int length)
        {
            char[] digits = new char[length];
            byte[] buffer = new byte[1];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                for (int i = 0; i < length; i++)
                {
                    do
                    {
                        rng.GetBytes(buffer);
                    } while (buffer[0] >= 250);
                    digits[i] = (char)('0' + buffer[0] % 10);
                }
            }
            return new string(digits);
        }

        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model.SMSTemplateInfo model = new ClassLibrary.Business.SMSTemplate().GetEntity(templateKey);
            templateID = model.Template_ID;
            templateValue = model.Template_Value;
        }

        private void AddSignature(ref string msgContent)
        {
            // Position "1" puts the signature in 【】 before the text and "2" puts it after. Any
            // other position, or an empty signature, leaves the text as it is.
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


        #endregion

    }
}
