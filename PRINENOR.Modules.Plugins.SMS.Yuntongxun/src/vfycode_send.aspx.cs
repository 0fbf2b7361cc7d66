/*
 * Reads biztype, mobileno and vfycode and loads the Yuntongxun settings through a cache entry with
 * a 20-minute sliding expiry. It then checks the send conditions and generates a fresh code. The
 * code and its 15-minute validity go to SMSHelper as ordered template data, under the template ID
 * from the MEMBER_REG_VERIFICATIONCODE_MSG record. Only after SMSHelper reports success is the
 * code stored with its expiry. Exceptions anywhere end the response.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary;
using PRINENOR.Modules.MobileVerify.Model;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.SDK;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;



namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun
{
    public class vfycode_send : System.Web.UI.Page
    {
        string mobileNos; 
        List<string> paramList; 
        string templateID;

        /// <summary>
        /// Page_Load loads this, and AddSignature reads it, so it must be set before
        /// SendMobileVerificationCode runs.
        /// </summary>
        SettingInfo settingInfo;

        /// <summary>
        /// 发送手机验证码
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string bizType = Request["biztype"];
            string mobileNo = Request["mobileno"]; 
            string vfyCode = Request["vfycode"]; 

            try
            {
                string cacheKey = "SMS_INTERFACE_YUNTONGXUN_CONFIGINFO";
                // The cache is read once into a local, so the entry cannot expire between the null
                // check and the cast.
                object cacheContent = System.Web.HttpContext.Current.Cache[cacheKey];
                if (cacheContent != null)
                {
                    settingInfo = (SettingInfo)cacheContent;
                }
                else
                {
                    settingInfo = new Setting().GetEntity();
                    System.Web.HttpContext.Current.Cache.Insert(cacheKey, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }

                this.SendMobileVerificationCode(bizType, mobileNo, vfyCode);
            }
            catch (Exception)
            {
                // Any failure while loading settings or sending ends the response without an error
                // message.
                Response.End();
            }

        }

        /// <summary>
        /// 发送手机验证码接口
        /// </summary>
        private void SendMobileVerificationCode(string bizType, string mobileNo, string vfyCode)
        {
            if (string.IsNullOrEmpty(bizType)
                || string.IsNullOrEmpty(mobileNo)
                || string.IsNullOrEmpty(vfyCode))
            {
                // If any of the three request values is missing, the method returns silently and
                // nothing is sent.
                return;
            }

            string error;
            // When the send condition is not met, nothing is generated, sent or saved, and error
            // is not reported.
            if (!MobileVerificationCode.CheckVerificationCodeSendCondition(bizType, mobileNo, out error))
            {
                return;
            }

            // The request's vfycode is replaced here, so the new code is the one sent and saved.
            vfyCode = MobileVerificationCode.GetNewVerificationCode();

            string templateValue = "";
            mobileNos = mobileNo;
            this.GetTemplateInfo("MEMBER_REG_VERIFICATIONCODE_MSG", out templateID, out templateValue);

            int minutesValid = 15;   
            paramList = new List<string>();
            // Order matters because the values fill the template's placeholders by position:
            // ["123456", "15"] puts the code first and the minutes second.
            paramList.Add(vfyCode);
            paramList.Add(minutesValid.ToString());
             
            // If the send reports failure, the method returns before saving, so unsent codes are
            // never stored.
            if (!SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray()))
            {
                return;
            }

            this.AddSignature(ref templateValue);
            MobileVerificationCodeInfo smsLogInfo = new MobileVerificationCodeInfo()
            {
                Biz_Type = bizType,
                MobileNo = mobileNo,
                VerificationCode = vfyCode,
                Create_Date = DateTime.Now,
                Expire_Date = DateTime.Now.AddMinutes(minutesValid)
            };

            // The message from the save in error is not read.
            MobileVerificationCode.SaveVerificationCode(smsLogInfo, out error);
        }

        /// <summary>
        /// 获取模板信息
        /// </summary>
        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            // Template_ID selects the template on the provider's side; Template_Value is the local
            // text.
            SMSTemplateInfo templateEntity = new SMSTemplate().GetEntity(templateKey);

            templateID = templateEntity.Template_ID;
            templateValue = templateEntity.Template_Value;
        }

        private void AddSignature(ref string msgContent)
        {
            if (!string.IsNullOrEmpty(settingInfo.Signature))
            {
                // Position "1" prefixes the signature in 【】 and "2" appends it. An empty signature
                // or any other position value leaves the text as it was.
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
