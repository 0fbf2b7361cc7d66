/*
 * Sends a text message through the Yunsms SDK, using account settings loaded from the plugin
 * configuration and kept in the ASP.NET cache. Each Instance call builds a new helper that rereads
 * those settings. SendSMS creates an SDK client for every call, tries to record each failed send
 * in the failure log, and reports the outcome as a bool.
 */
using System;
using System.Web;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SDK;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary
{
    /// <summary>
    /// 短信接口相关操作类
    /// </summary>
    public class SMSHelper
    {
        /// <summary>
        /// The constructor always overwrites this literal with the configured SMS_Post_URL before
        /// any send can use it.
        /// </summary>
        private string SMSPostURL = "http://http.yunsms.cn/tx/";
        private string balanceQueryURL;
        private string accountID;
        private string accountPwd;
        private string signature;



        /// <summary>
        /// Needs HttpContext.Current, so it must run inside a web request. On a cache miss it loads
        /// the entity and stores it with a 20-minute sliding window, so the entry stays cached
        /// while it is read at least every 20 minutes.
        /// </summary>
        private SMSHelper()
        {
            string cacheKey = "SMS_INTERFACE_YUNSMS_CONFIGINFO";
            SettingInfo model = null;
            if (HttpContext.Current.Cache[cacheKey] != null)
            {
                model = (SettingInfo)HttpContext.Current.Cache[cacheKey];
            }
            else
            {
                Setting bll = new Plugins.SMS.Yunsms.ClassLibrary.Business.Setting();
                model = bll.GetEntity();
                HttpContext.Current.Cache.Insert(cacheKey, model, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
            // Changes to the saved settings are not seen here until the cached entry leaves the
            // cache.
            this.accountID = model.MainAccount_SID;
            this.accountPwd = model.MainAccount_Token;
            this.SMSPostURL = model.SMS_Post_URL;
            this.balanceQueryURL = model.Balance_Query_URL;
            this.signature = model.Signature;
        }

        /// <summary>
        /// 实例化对象
        /// </summary>
        public static SMSHelper Instance()
        {
            // Gives a fresh object on each call rather than a shared one; the cache keeps repeated
            // construction from reloading settings every time.
            return new SMSHelper();
        }

        /// <summary>
        /// 发送云短信
        /// </summary>
        /// <param name="mobileNos">接受短信的电话号码</param>
        /// <param name="templateID">短信模板ID</param>
        /// <param name="msgContent">待发送的内容</param>
        /// <returns>true表示短信发送成功，false表示短信发送失败</returns>
        public bool SendSMS(string mobileNos, string templateID, string msgContent)
        {
            // Missing numbers or content fail at once, without contacting the SDK and without
            // writing a failure-log entry.
            if (string.IsNullOrEmpty(mobileNos) || string.IsNullOrEmpty(msgContent))
            {
                return false;
            }

            // mobileNos is handed over unchanged, so several recipients arrive as one
            // comma-separated string.
            YunsmsSDK sdk = new YunsmsSDK(SMSPostURL, balanceQueryURL, accountID, accountPwd);
            string errCode = null;
            //发送
            bool isOk = sdk.SendMsg(mobileNos, msgContent, out errCode);
            if (isOk)
            {
                return true;
            }
            else
            {
                // Any exception from logging is swallowed, so the method still returns false.
                try
                {
                    string mobile = mobileNos;
                    string interfaceType = "yunsms";
                    string interfaceCompany = "云短信网短信平台";
                    // The SDK's error code is the only failure detail kept in the log.
                    string errMsg = "状态码：" + errCode;

                    //调用方法
                    string errorMsg = "";
                    SMSSendFailedLog.Add(interfaceType, interfaceCompany, mobile, msgContent, errMsg, out errorMsg);
                }
                catch { ;}

                return false;
            }
        }
    }
};
