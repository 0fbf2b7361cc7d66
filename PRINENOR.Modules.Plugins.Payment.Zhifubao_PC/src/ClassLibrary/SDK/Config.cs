/*
 * Builds the PC instant-payment settings on each construction: account fields come from the stored
 * interface setting, shared through the web cache, and the gateway address comes from application
 * settings.
 */
using System;
using System.Configuration;
using System.Web;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK
{
    /// <summary>
    /// 支付宝即时到账接口的配置：账户取自接口设置（缓存20分钟，配置页保存后清除），网关取自站点设置 Alipay_Gateway
    /// </summary>
    public class Config
    {
        public const string CACHE_KEY = "PAYMENT_INTERFACE_ZHIFUBAO_PC_CONFIGINFO";

        public string partner = "";
        public string seller_id = "";
        public string seller_account_no = "";
        public string key = "";
        public string input_charset = "utf-8";
        public string sign_type = "MD5";
        /// <summary>即时到账</summary>
        public string service = "create_direct_pay_by_user";
        /// <summary>即时到账有密退款</summary>
        public string service_refund_by_pc = "refund_fastpay_by_platform_pwd";
        public string payment_type = "1";
        public string anti_phishing_key = "";
        public string exter_invoke_ip = "";
        /// <summary>网关地址（以 ? 结尾）</summary>
        public string gateway;

        public Config()
        {
            // Needs a current HTTP context. The cached entry has a 20-minute sliding expiry, so
            // every read inside that window keeps it alive.
            SettingInfo setting = HttpContext.Current.Cache[CACHE_KEY] as SettingInfo;
            if (setting == null)
            {
                setting = new Business.Setting().GetEntity();
                HttpContext.Current.Cache.Insert(CACHE_KEY, setting, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
            partner = setting.Partner;
            seller_id = setting.Seller_ID;
            seller_account_no = setting.Seller_Account_No;
            key = setting.MD5Key;
            // Trailing slashes are trimmed before "/gateway.do?" is added, so a setting with or
            // without a final slash gives the same address; a missing setting leaves just
            // "/gateway.do?". The trailing "?" lets callers append query pairs directly.
            gateway = (ConfigurationManager.AppSettings["Alipay_Gateway"] ?? "").TrimEnd('/') + "/gateway.do?";
        }
    }
}
