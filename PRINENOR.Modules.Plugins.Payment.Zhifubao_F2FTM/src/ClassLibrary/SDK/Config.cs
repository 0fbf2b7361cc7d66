/*
 * Loads the settings for Alipay face-to-face payment. The first row of
 * va_Payment_Interface_Zhifubao_F2FTM supplies the app ID, partner, the two seller fields and both
 * keys. Those six values are cached as a string array in the ASP.NET cache, and the gateway URL
 * comes from the Alipay_Gateway app setting. Every new Config reads the cache first, so changes to
 * the table take effect only after the cache entry expires.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK
{
    /// <summary>
    /// 支付宝当面付的配置：应用与密钥取自表 va_Payment_Interface_Zhifubao_F2FTM（缓存20分钟），网关取自站点设置 Alipay_Gateway
    /// </summary>
    public class Config
    {
        public const string CACHE_KEY = "PAYMENT_INTERFACE_ZHIFUBAO_F2FTM_CONFIGINFO";

        /// <summary>开放平台接口版本</summary>
        public static string version = "1.0";
        /// <summary>签名方式：RSA2（SHA256withRSA）</summary>
        public static string sign_type = "RSA2";

        public string serverUrl;
        public string appId = "";
        /// <summary>合作身份者ID（收款支付宝用户ID）</summary>
        public string partner = "";
        public string seller_id = "";
        public string seller_account_no = "";
        /// <summary>商户应用私钥（Base64 DER）</summary>
        public string merchant_private_key = "";
        /// <summary>支付宝公钥（Base64 DER）</summary>
        public string alipay_public_key = "";
        public string input_charset = "utf-8";

        public Config()
        {
            // HttpContext.Current is used, so Config can only be built during a web request.
            // Indexes 0 to 5 of the cached array follow the SELECT column order.
            string[] setting = HttpContext.Current.Cache[CACHE_KEY] as string[];
            if (setting == null)
            {
                setting = new string[6];
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                    "SELECT TOP 1 AppID,Partner,Seller_ID,Seller_Account_No,Merchant_Private_Key,Alipay_Public_Key FROM va_Payment_Interface_Zhifubao_F2FTM", new SqlParameter[0]);
                // When there is no row, the array stays all null but is still cached, and every
                // field becomes "" through the ?? fallbacks below.
                if (dr.Read())
                {
                    for (int i = 0; i < 6; i++) setting[i] = dr[i].ToString();
                }
                dr.Close();
                // This is a sliding expiration: the entry lives 20 minutes past its last access,
                // so steady use keeps it alive.
                HttpContext.Current.Cache.Insert(CACHE_KEY, setting, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
            appId = setting[0] ?? "";
            partner = setting[1] ?? "";
            seller_id = setting[2] ?? "";
            seller_account_no = setting[3] ?? "";
            merchant_private_key = setting[4] ?? "";
            alipay_public_key = setting[5] ?? "";
            // Trailing slashes are trimmed before the path is appended, so "X/" becomes
            // "X/gateway.do". A missing setting yields "/gateway.do".
            serverUrl = (ConfigurationManager.AppSettings["Alipay_Gateway"] ?? "").TrimEnd('/') + "/gateway.do";
        }
    }
}
