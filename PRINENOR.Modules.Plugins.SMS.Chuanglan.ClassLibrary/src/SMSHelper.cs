using System;
using System.Web;
using System.Web.Caching;


namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary
{
    /// <summary>
    /// 创蓝 短信网关SMS  帮助类
    /// </summary>
    public class SMSHelper
    {
        //短信接口请求地址  普通网关
        private string SMSPostURL;
        //短信接口请求地址  国外网关
        private string SMSPostURLGW;
        //余额查询接口
        private string balanceQueryURL;
        /// <summary>
        /// 账号（可从管理平台获取）
        /// </summary>
        private string accountID;
        /// <summary>
        /// 查询密码（可从管理平台获取）
        /// </summary>
        private string accountPwd;
        /// <summary>
        /// 签名（可从管理平台获取）
        /// </summary>
        private string signature;

        /// <summary>
        /// Needs HttpContext.Current, so this only works inside a web request.
        /// </summary>
        private SMSHelper()
        {
            string cacheKey = "SMS_INTERFACE_CHUANGLAN_CONFIGINFO";
            ClassLibrary.Model.SettingInfo info = null;
            //从缓存获取
            if (HttpContext.Current.Cache[cacheKey] != null)
            {
                info = (ClassLibrary.Model.SettingInfo)HttpContext.Current.Cache[cacheKey];
            }
            //加载插件配置
            else
            {
                info = new ClassLibrary.Business.Setting().GetEntity();
                // Sliding expiration: the entry lives while it is read within 20 minutes, so
                // changed settings are not picked up during steady use.
                HttpContext.Current.Cache.Insert(cacheKey, info, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
            this.accountID = info.MainAccount_SID;
            this.accountPwd = info.MainAccount_Token;
            this.SMSPostURL = info.SMS_Post_URL;
            this.SMSPostURLGW = info.SMS_Post_URL_GW;
            this.balanceQueryURL = info.Balance_Query_URL;
            this.signature = info.Signature;
        }

        /// <summary>
        /// 实例化SMSHelper
        /// </summary>
        /// <returns></returns>
        public static SMSHelper Instance()
        {
            // Each call makes a new instance, so settings are read on every call.
            return new SMSHelper();
        }
        /// <summary>
        /// 发送验证码短信
        /// </summary>
        /// <param name="mobileNos"></param>
        /// <param name="templateID"></param>
        /// <param name="msgContent"></param>
        /// <returns></returns>
        public bool SendSMS(string mobileNos, string templateID, string msgContent)
        {
            string mobiles = mobileNos;
            string msg = msgContent;
            // Missing numbers or text return false without calling the gateway or writing a log.
            if (string.IsNullOrEmpty(mobileNos) || string.IsNullOrEmpty(msgContent))
            { return false; }
            //短信发送接口
            SDK.ChuanglanSMS api = new SDK.ChuanglanSMS(SMSPostURL, SMSPostURLGW, balanceQueryURL, this.accountID, this.accountPwd);
            //短信发送
            string postRes = api.sendMessage(mobiles, msg).ToLower();
            // Success is a reply whose msgid (after lowercasing) has a value; every other reply,
            // such as a refusal with an empty msgid, is logged as a failure.
            if (System.Text.RegularExpressions.Regex.IsMatch(postRes, "msgid\"?\\s*:\\s*\"?\\w"))
            {
                return true;
            }
            else
            {
                //写入发送失败日志
                try
                {
                    // Errors while logging are swallowed so the caller still just gets false.
                    string errMessage = null;
                    PRINENOR.Modules.Membershop.Core.Business.SMS.SMSSendFailedLog.Add("chuanglan", "创蓝短信平台", mobileNos, msgContent, "服务端返回：" + postRes, out errMessage);
                }
                catch { }
                return false;
            }
        }
    }
}
