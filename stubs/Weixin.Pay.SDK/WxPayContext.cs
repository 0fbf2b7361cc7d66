// Stand-in for Weixin.Pay.SDK's WxPayContext: the merchant's credentials and the gateway address.
using System.Configuration;

namespace Weixin.Pay.SDK
{
    public class WxPayContext
    {
        public string APPID;
        public string APPSECRET;
        public string MCHID;
        public string KEY;
        public string SSLCERT_PATH;
        public string SSLCERT_PASSWORD;

        /// <summary>"MD5" or "HMAC-SHA256"</summary>
        public string SignType = "MD5";

        /// <summary>The gateway's base address: appSettings "WeixinPay_Gateway".</summary>
        public string Gateway;

        public WxPayContext(string appId, string appSecret, string mchId, string key)
            : this(appId, appSecret, mchId, key, "", "")
        {
        }

        public WxPayContext(string appId, string appSecret, string mchId, string key, string sslCertPath, string sslCertPassword)
        {
            APPID = appId;
            APPSECRET = appSecret;
            MCHID = mchId;
            KEY = key;
            SSLCERT_PATH = sslCertPath;
            SSLCERT_PASSWORD = sslCertPassword;
            Gateway = (ConfigurationManager.AppSettings["WeixinPay_Gateway"] ?? "").TrimEnd('/');
        }
    }
}
