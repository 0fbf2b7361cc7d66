/*
 * Handles a request carrying biztype, mobileno and vfycode. It loads the Aliyun SMS settings
 * through a cache entry with a 20-minute sliding expiry, then checks whether a code may be sent
 * and generates a fresh one. It sends the code through SMSHelper using the template ID from the
 * MEMBER_REG_VERIFICATIONCODE_MSG record. Only after the send reports success does it store the
 * code with a 15-minute expiry. Any exception during loading or sending ends the response.
 */
using System;
using System.Collections.Generic;

using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.MobileVerify.Model;

using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business;
using System.Web.UI;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun
{
    /// <summary>
    /// 验证码下发页面
    /// </summary>
    public class vfycode_send : Page
    {
        /// <summary>
        /// These request-scoped values are filled by SendMobileVerificationCode: recipient, JSON
        /// template parameters and the provider template ID.
        /// </summary>
        private string mobileNos;
        private List<string> paramList;
        private string templateID;

        /// <summary>
        /// Page_Load loads this before sending, and AddSignature reads the signature from it, so
        /// the load must come first.
        /// </summary>
        private SettingInfo settingInfo = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            string bizType = Request["biztype"];
            string mobileNo = Request["mobileno"];
            string vfyCode = Request["vfycode"];
            
            try
            {
                // 从缓存中读取配置信息
                string cacheKey = "SMS_INTERFACE_ALIYUN_CONFIGINFO";
                // The entry is inserted with a sliding 20-minute expiry, so each read keeps it
                // alive; settings changed elsewhere may not be seen until 20 minutes pass without
                // a read.
                if (System.Web.HttpContext.Current.Cache[cacheKey] != null)
                {
                    this.settingInfo = (SettingInfo)System.Web.HttpContext.Current.Cache[cacheKey];
                }
                else
                {
                    this.settingInfo = new Setting().GetEntity();
                    System.Web.HttpContext.Current.Cache.Insert(cacheKey, this.settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }

                this.SendMobileVerificationCode(bizType, mobileNo, vfyCode);
            }
            catch (Exception)
            {
                // Every failure ends the response without writing an error, whether it comes from
                // loading the settings, reading the template or sending.
                Response.End();
            }
        }

        /// <summary>
        /// 发送短信动态密码
        /// </summary>
        /// <param name="bizType">业务类型</param>
        /// <param name="mobileNo">手机号</param>
        /// <param name="vfyCode">验证码</param>
        private void SendMobileVerificationCode(string bizType, string mobileNo, string vfyCode)
        {
            //
            // 检查是否满足发送验证码的条件 ...
            //
            if (string.IsNullOrEmpty(bizType) || string.IsNullOrEmpty(mobileNo) || string.IsNullOrEmpty(vfyCode))
            {
                // A missing biztype, mobileno or vfycode returns silently, and the caller cannot
                // tell this apart from a successful send.
                return;
            }

            string retMessage = null;
            // When the send-condition check fails, retMessage is dropped and nothing is sent or
            // saved.
            if ( ! MobileVerificationCode.CheckVerificationCodeSendCondition(bizType, mobileNo, out retMessage))
            {
                return;
            }

            // The incoming vfycode is overwritten here, so the code that is sent and saved is
            // always the newly generated one.
            vfyCode = MobileVerificationCode.GetNewVerificationCode();

            string templateValue = "";

            // 接收短信的手机号
            mobileNos = mobileNo;

            // 获取短信参数
            GetTemplateInfo("MEMBER_REG_VERIFICATIONCODE_MSG", out templateID, out templateValue);

            // This is the validity window stored with the code: a code created at 10:00 gets an
            // Expire_Date of 10:15.
            int expireMinutes = 15;

            paramList = new List<string>();
            // The code goes out as one template parameter named VerificationCode, and
            // SMSContentHelper wraps the list into a JSON object for the send.
            paramList.Add(SMSContentHelper.ConvertToJsonElement("VerificationCode", vfyCode));

            // 发送短信
            if (!SMSHelper.Instance().SendSMS(mobileNos, templateID, SMSContentHelper.ConvertToJsonObject(paramList)))
            {
                // If the send reports failure, nothing is saved, so only codes that were actually
                // sent are stored.
                return;
            }

            //
            // 发送验证码成功，保存验证码 ...
            //
            this.AddSignature(ref templateValue);
            MobileVerificationCodeInfo vfyCodeInfo = new MobileVerificationCodeInfo()
            {
                Biz_Type        = bizType,
                MobileNo        = mobileNo,
                VerificationCode= vfyCode,
                Create_Date     = DateTime.Now,
                Expire_Date     = DateTime.Now.AddMinutes(expireMinutes),
            };

            // retMessage from the save is not read here.
            MobileVerificationCode.SaveVerificationCode(vfyCodeInfo, out retMessage);
        }

        #region 短信通知模版
        /// <summary>
        /// 获取短信模板内容
        /// </summary>
        /// <param name="templateKey"></param>
        /// <param name="templateID"></param>
        /// <param name="templateValue"></param>
        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            // Template_ID is the identifier passed to the provider for sending; Template_Value is
            // the local template text.
            SMSTemplateInfo entity = new SMSTemplate().GetEntity(templateKey);
            templateID = entity.Template_ID;
            templateValue = entity.Template_Value;
        }
        #endregion

        #region 获取短信签名
        /// <summary>
        /// 根据设置对短信内容"签名"处理
        /// </summary>
        /// <param name="msgContent"></param>
        private void AddSignature(ref string msgContent)
        {
            // 从配置信息中读取签名
            msgContent = "【" + this.settingInfo.Signature + "】" + msgContent;
        }
        #endregion
    }
}
