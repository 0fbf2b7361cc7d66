/*
 * Builds the WeChat Pay parameter set for a request from the stored SettingInfo. It reads the
 * settings from the ASP.NET cache and loads them through Business.Setting only when the cache has
 * no entry.
 */
using System;
using Weixin.Pay.SDK;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Model;
using System.Web;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.SDK
{
    /// <summary>
    /// 微信支付的配置参数
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 绑定支付的APPID（必须配置）
        /// </summary>
        public string APPID = "";

        /// <summary>
        /// 商户号（必须配置）
        /// </summary>
        public string MCHID = "";

        /// <summary>
        /// 商户支付密钥Key。审核通过后，在微信发送的邮件中查看（必须配置）
        /// </summary>
        public string KEY = "";

        public string APPSECRET = "";

        /// <summary>
        /// 商户证书路径
        /// </summary>
		public string SSLCERT_PATH = "";

		/// <summary>
		/// 商户证书密钥
		/// </summary>
		public string SSLCERT_PASSWORD = "";



        public Config()
        {
            // 从缓存读取微信支付的配置信息
            string cacheKey = Cache.CacheKey.PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO;
            // Needs a current HTTP context; without one, the Cache access throws.
            SettingInfo setting =
                    (SettingInfo)HttpContext.Current.Cache[cacheKey];

            if (setting == null)
            {
                setting = new Setting().GetEntity();
                // Sliding expiry of 20 minutes keeps the entry for as long as it is read at least
                // every 20 minutes. Settings saved through Business.Setting.Update therefore reach
                // this class only after the entry expires or is removed.
                HttpContext.Current.Cache.Insert(
                       cacheKey,
                       setting,
                       null,
                       System.Web.Caching.Cache.NoAbsoluteExpiration,
                       TimeSpan.FromMinutes(20));
            }
            this.APPID = setting.AppID;
            this.APPSECRET = setting.AppSecret;
            this.MCHID = setting.Merchant_ID;
            this.KEY = setting.APIKey;
            this.SSLCERT_PATH = setting.SSL_Cert_Path;
            this.SSLCERT_PASSWORD = setting.SSL_Cert_Password;
        }
    }
}
