/*
 * Sends templated SMS through the CCPRestSDK client of the 容联云通讯 gateway. Each Instance() call
 * builds a new helper, whose constructor copies the account SID, token, app ID, REST address and
 * port from the SettingInfo cached under SMS_INTERFACE_YUNTONGXUN_CONFIGINFO. When that entry is
 * absent, the settings are loaded and cached for 20 sliding minutes. SendSMS initialises the SDK
 * with those values, sends the template ID and parameter array, and turns the reply dictionary
 * into true or false. A non-success reply is logged through SMSSendFailedLog, with
 * getDictionaryData flattening the reply into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary
{
    public class SMSHelper
    {
        // 帐户注册申请完成后，容联云通讯ICP分配的主帐号ID
        private string 主帐号 = "";
        // 主帐号令牌
        private string 主帐号令牌 = "";
        // 应用程序ID
        private string 应用ID = "";
        private string restAddr = "";
        private string restPort = "";

        /// <summary>
        /// 短信初始化
        /// </summary>
        private SMSHelper()
        {
            // biztransaction_notify's Page_Load uses the same key and the same 20-minute sliding
            // entry, so whichever runs first fills the cache for the other.
            string tcname = "SMS_INTERFACE_YUNTONGXUN_CONFIGINFO";
            SettingInfo settingEntity = null;
            if (HttpContext.Current.Cache[tcname] != null)
            {
                settingEntity = (SettingInfo)HttpContext.Current.Cache[tcname];
            }
            else
            {
                settingEntity = new Setting().GetEntity();
                System.Web.HttpContext.Current.Cache.Insert(tcname, settingEntity, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            this.主帐号 = settingEntity.MainAccount_SID;
            this.主帐号令牌 = settingEntity.MainAccount_Token;
            this.应用ID = settingEntity.App_ID;
            this.restAddr = settingEntity.Rest_Address;
            this.restPort = settingEntity.Rest_Port;
        }

        /// <summary>
        /// 实例方法
        /// </summary>
        public static SMSHelper Instance()
        {
            // There is no shared instance: every call runs the constructor, which reads
            // HttpContext.Current.Cache and so needs a current HTTP request.
            return new SMSHelper();
        }

        /// <summary>
        /// 发送短信（容联云通讯接口）
        /// </summary>
        public bool SendSMS(string mobileNos, string templateID, string[] datas)
        {
            string to = mobileNos;
            string templateId = templateID;
            string[] smsParams = datas;
            // An empty number list or template ID returns false before the SDK is touched; datas
            // is not checked here.
            if (string.IsNullOrEmpty(mobileNos) || string.IsNullOrEmpty(templateID))
            {
                return false;
            }

            SDK.CCPRestSDK api = new SDK.CCPRestSDK();
            //ip地址
            bool isInited = api.init(this.restAddr, this.restPort);
            api.setAccount(this.主帐号, this.主帐号令牌);

            api.setAppId(this.应用ID);
            try
            {
                // If init reports failure, no send is tried and false is returned; setAccount and
                // setAppId have already run by then.
                if (isInited)
                {
                    Dictionary<string, Object> result = api.SendTemplateSMS(to, templateId, smsParams);
                    // Only the statuscode key, matched without regard to case, decides the result:
                    // "000000" gives true, and any other value is logged and gives false.
                    foreach (KeyValuePair<string, object> item in result)
                    {
                        //发送状态码为000000代表发送成功
                        if (item.Key != null && item.Key.ToLower() == "statuscode")
                        {
                            if (item.Value.ToString() == "000000")
                            {
                                return true;
                            }

                            //写入发送失败日志
                            try
                            {
                                string content = "模板ID：" + templateID;
                                if (datas != null && datas.Length > 0)
                                {
                                    content += "，参数：" + string.Join(",", datas);
                                }
                                string response = null;
                                response += "statusCode：" + item.Value.ToString();
                                response = getDictionaryData(result);
                                string failedLogMsg = null;
                                PRINENOR.Modules.Membershop.Core.Business.SMS.SMSSendFailedLog.Add("yuntongxun", "容联云通讯短信平台", mobileNos, content, response, out failedLogMsg);
                            }
                            catch { }
                            return false;
                        }
                    }
                }
                else {
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Any exception from the SDK call or from reading the status value ends in false,
                // with no log entry.
                string msg = exp.Message;
                return false;
            }

            // Reached when init succeeded but the reply has no statuscode key; the send then
            // counts as successful.
            return true;
        }

        /// <summary>
        /// Flattens a reply into key=value; pairs and recurses into nested dictionaries: {a="1",
        /// b={c=2}} gives a=1;b={c=2;};. An empty dictionary gives null.
        /// </summary>
        private string getDictionaryData(Dictionary<string, object> data)
        {
            string result = null;
            foreach (KeyValuePair<string, object> item in data)
            {
                if (item.Value != null && item.Value.GetType() == typeof(Dictionary<string, object>))
                {
                    result += item.Key.ToString() + "={";
                    result += getDictionaryData((Dictionary<string, object>)item.Value);
                    result += "};";
                }
                else
                {
                    result += item.Key.ToString() + "=" + (item.Value == null ? "null" : item.Value.ToString()) + ";";
                }
            }
            return result;
        }

    }
}
