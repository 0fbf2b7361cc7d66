/*
 * Loads the WeChat micropay credentials from the first row of the interface table and keeps them
 * in the ASP.NET cache as a six-element string array with a sliding 20-minute expiration. Each
 * construction reads that array and maps AppID, AppSecret, Merchant_ID, APIKey, cert path and cert
 * password onto the public fields. It reads HttpContext.Current, so it works only inside a web
 * request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY.ClassLibrary.SDK
{
    /// <summary>
    /// 微信刷卡支付的配置参数：读表 va_Payment_Interface_Weixin_MICROPAY（由 030 的配置页写入），缓存20分钟
    /// </summary>
    public class Config
    {
        public string APPID = "";
        public string MCHID = "";
        public string KEY = "";
        public string APPSECRET = "";
        public string SSLCERT_PATH = "";
        public string SSLCERT_PASSWORD = "";

        public Config()
        {
            string cacheKey = Cache.CacheKey.PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO;
            string[] setting = HttpContext.Current.Cache[cacheKey] as string[];
            // With no row in the table the array stays all null and is still cached, so every
            // field is empty until the entry expires.
            if (setting == null)
            {
                setting = new string[6];
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                    "SELECT TOP 1 AppID,AppSecret,Merchant_ID,APIKey,SSL_Cert_Path,SSL_Cert_Password FROM va_Payment_Interface_Weixin_MICROPAY", new SqlParameter[0]);
                if (dr.Read())
                {
                    for (int i = 0; i < 6; i++) setting[i] = dr[i].ToString();
                }
                dr.Close();
                HttpContext.Current.Cache.Insert(cacheKey, setting, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
            APPID = setting[0] ?? "";
            APPSECRET = setting[1] ?? "";
            MCHID = setting[2] ?? "";
            KEY = setting[3] ?? "";
            SSLCERT_PATH = setting[4] ?? "";
            SSLCERT_PASSWORD = setting[5] ?? "";
        }
    }
}
