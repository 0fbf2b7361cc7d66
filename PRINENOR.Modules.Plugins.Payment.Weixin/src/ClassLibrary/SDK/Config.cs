/*
 * Loads the merchant account values for the payment SDK code from a cached SettingInfo. The
 * constructor reads the entity stored under the basic cache key, loading it through
 * Business.Setting on a miss. It then copies six of its values into the public fields; Notify_URL
 * and Factory_Code are not copied. The config page removes this cache key after a save, so the
 * next Config picks up the new values.
 */
using System;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
using System.Web;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.SDK
{
    /// <summary>
    /// 配置账号信息
    /// </summary>
    public class Config
    {
        //=======【基本信息设置】=====================================
        /* 微信公众号信息配置
        * APPID：绑定支付的APPID（必须配置）
        * MCHID：商户号（必须配置）
        * KEY：商户支付密钥，参考开户邮件设置（必须配置，登录商户平台自行设置）
        * APPSECRET：公众帐号secert（仅JSAPI支付的时候需要配置）
        */
        public string APPID = "";
        public string MCHID = "";
        public string KEY = "";
        public string APPSECRET = "";

        //=======【证书路径设置】=====================================
        /* 证书路径,注意应该填写绝对路径（仅退款、撤销订单时需要）
        * SSLCERT_PATH：[string]带路径的证书名称或后台生成证书默认路径
        * SSLCERT_PASSWORD：[string]证书密码，微信商户平台默认apiclient_cert
        */
        public string SSLCERT_PATH = "";
        public string SSLCERT_PASSWORD = "";

        public Config()
        {
            //获取基础设置
            string setting_Cache_Key_Name = Cache.CacheKey.PAYMENT_INTERFACE_WEIXIN_CONFIGINFO_BASIC;
            // Reads through HttpContext.Current, so the constructor depends on running inside an
            // ASP.NET request.
            SettingInfo setting = (SettingInfo)HttpContext.Current.Cache[setting_Cache_Key_Name];
            //如果取不到则重新读取数据
            if (setting == null)
            {
                setting = (new Setting()).GetEntity();
                //加入缓存，20分钟过期
                HttpContext.Current.Cache.Insert(setting_Cache_Key_Name, setting, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }            

            APPID = setting.AppID;
            APPSECRET = setting.AppSecret;
            MCHID = setting.Merchant_ID;
            KEY = setting.APIKey;
            SSLCERT_PATH = setting.SSL_Cert_Path;
            SSLCERT_PASSWORD = setting.SSL_Cert_Password;
        }
    }//Class_End
}
