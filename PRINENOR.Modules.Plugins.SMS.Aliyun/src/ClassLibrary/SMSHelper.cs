/*
 * Sends one templated SMS through AliyunSDK, using the key id, key secret and signature held by
 * each instance. The private constructor takes the SettingInfo from the HTTP application cache, or
 * loads it through Business.Setting and caches it with a 20-minute sliding expiry. Instance
 * returns a new object on each call, so every send repeats that lookup. SendSMS returns false
 * without calling the SDK when the mobile number or template id is empty. After a failed send it
 * writes a failure log entry before returning false.
 */
using System;
using System.Web;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.SDK;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary
{
    /// <summary>
    ///    短信操作帮助类
    /// </summary>
    public class SMSHelper
    {
        /// <summary>
        /// 阿里云 KeyId
        /// </summary>
        private string accessKeyId = "";

        /// <summary>
        /// 阿里云 KeySecret
        /// </summary>
        private string accessKeySecret = "";

        /// <summary>
        /// 签名 
        /// </summary>
        private string signature = "";
		
		
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private SMSHelper()
        {
            //缓存存放阿里云配置信息的key
            string cacheKey = Cache.CacheKey.SMS_INTERFACE_ALIYUN_CONFIGINFO;
            SettingInfo settingInfo = null;

            // HttpContext.Current is used directly, so the helper can only be built while an HTTP
            // request is being served.
            if (HttpContext.Current.Cache[cacheKey] != null)
            {
                settingInfo = (SettingInfo)HttpContext.Current.Cache[cacheKey];
            }
            else
            {
                //读取阿里云配置信息
                settingInfo = new PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business.Setting().GetEntity();

                //存放到缓存里20分钟
                HttpContext.Current.Cache.Insert(cacheKey, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            this.accessKeyId = settingInfo.AccessKeyId;
            this.accessKeySecret = settingInfo.AccessKeySecret;
            this.signature = settingInfo.Signature;
        }

        /// <summary>
        /// 实例化SMSHelper类
        /// </summary>
        /// <returns>返回SMSHelper类的对象实例</returns>
        public static SMSHelper Instance()
        {
            // No instance is reused, and each call runs the constructor with its cache check.
            return new SMSHelper();
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobileNos">手机号</param>
        /// <param name="templateID">短信模板ID</param>
        /// <param name="JSONDataString">模板参数的json串</param>
        /// <returns></returns>
        public bool SendSMS(string mobileNos, string templateID, string JSONDataString)
        {
            string mobile = mobileNos;
            string template = templateID;
            string dataMappingArray = JSONDataString;  

            // An empty number or template id ends the send here, before the SDK or the failure log
            // is reached.
            if (string.IsNullOrEmpty(mobileNos) || string.IsNullOrEmpty(templateID))
            {
                return false;
            }

            /* 阿里云短信服务SDK */
            AliyunSDK sdk = new AliyunSDK(this.accessKeyId,this.accessKeySecret);
            string r_outID = null;

            string r_errorMsg = null;
            /* 发送完整的短信参数 */
            bool isSendSuccess = sdk.SendMsg(mobile, template, dataMappingArray, this.signature, r_outID, out r_errorMsg);
            if (isSendSuccess)
            {
                return true;
            }
            else
            {
                try
                {
                    //记录到短信发送失败日志表
                    string errorMsg = null;
                    // The entry records the interface id "aliyun", the number, the template id
                    // with its JSON parameters, and the error returned by the service. The
                    // errorMsg from this call is not read.
                    SMSSendFailedLog.Add("aliyun", "阿里云云通信", mobileNos, "templateCode:" + templateID + ",parms:" + JSONDataString, "服务端返回：" + r_errorMsg, out errorMsg);
                }
                catch { }
                // A failure while logging is swallowed by the empty catch, so the caller still
                // gets false rather than an exception.
                return false;
            }
        }
    }
}
