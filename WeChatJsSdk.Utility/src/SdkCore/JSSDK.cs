/*
 * Builds the wx.config parameters a page needs for the WeChat JS-SDK. Tickets live in a static
 * cache keyed by AppID, so every instance with the same AppID shares one ticket. Only an expired
 * or missing ticket causes network calls through Get. Those are two GETs, token then ticket, made
 * while holding the lock. Any failure from Get or from a missing JSON field surfaces as an
 * exception from GetSignPackage.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using WeChatJsSdk.Utility;

namespace WeChatJsSdk.SdkCore
{
    /// <summary>
    /// 微信 JS-SDK 权限签名：以公众号的 AppID/AppSecret 取 access_token，再取 jsapi_ticket（二者在有效期内按公众号缓存），
    /// 对 jsapi_ticket、noncestr、timestamp 与当前页地址（不含 # 之后）做 SHA1 签名。
    /// 微信接口地址取 web.config 的 appSettings "WeixinPay_Gateway"（与微信支付、网页授权同一处）。
    /// </summary>
    public class JSSDK
    {
        private static readonly object sync = new object();
        /// <summary>
        /// AppID maps to a pair of ticket text and local expiry time; this is read and written only
        /// under sync.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, DateTime>> tickets = new Dictionary<string, KeyValuePair<string, DateTime>>();

        private string appId;
        private string appSecret;
        private bool debug;

        public JSSDK(string appId, string appSecret, bool debug)
        {
            this.appId = appId;
            this.appSecret = appSecret;
            this.debug = debug;
        }

        /// <summary>
        /// 当前页的 wx.config 参数，jsApiList 为 apiList 中的接口
        /// </summary>
        public SignPackage GetSignPackage(JsApiEnum apiList)
        {
            string url = HttpContext.Current.Request.Url.AbsoluteUri;
            int hash = url.IndexOf('#');
            if (hash >= 0)
            {
                url = url.Substring(0, hash);
            }

            long timestamp = TimeStamp.Now();
            // The "N" format gives 32 lowercase hex digits without dashes; the first 16 are the
            // nonce.
            string nonceStr = Guid.NewGuid().ToString("N").Substring(0, 16);
            // The fields appear in alphabetical order, unescaped. The ticket is fetched here,
            // which can mean network calls.
            string rawString = "jsapi_ticket=" + GetJsApiTicket() + "&noncestr=" + nonceStr + "&timestamp=" + timestamp + "&url=" + url;

            List<string> apis = new List<string>();
            foreach (JsApiEnum api in Enum.GetValues(typeof(JsApiEnum)))
            {
                // All and AllApi are composite values and are skipped; each single flag set in
                // apiList is kept. For ChooseImage | PreviewImage the list is chooseImage,
                // previewImage, in ascending flag order.
                if (api != JsApiEnum.All && api != JsApiEnum.AllApi && (apiList & api) == api)
                {
                    // OnRecordEnd is written as onVoiceRecordEnd; every name then gets its first
                    // letter lowercased.
                    string name = api == JsApiEnum.OnRecordEnd ? "OnVoiceRecordEnd" : api.ToString();
                    apis.Add(char.ToLowerInvariant(name[0]) + name.Substring(1));
                }
            }

            return new SignPackage
            {
                debug = this.debug,
                appId = this.appId,
                timestamp = timestamp,
                nonceStr = nonceStr,
                signature = Sha1(rawString),
                jsApiList = apis.ToArray()
            };
        }

        private string GetJsApiTicket()
        {
            lock (sync)
            {
                KeyValuePair<string, DateTime> cached;
                // Expiry is checked against local time.
                if (tickets.TryGetValue(appId, out cached) && cached.Value > DateTime.Now)
                {
                    return cached.Key;
                }

                // The access_token is not cached; a new one is fetched each time the ticket is
                // renewed.
                Dictionary<string, object> token = Get("/cgi-bin/token?grant_type=client_credential&appid=" + HttpUtility.UrlEncode(appId) + "&secret=" + HttpUtility.UrlEncode(appSecret));
                Dictionary<string, object> ticket = Get("/cgi-bin/ticket/getticket?access_token=" + HttpUtility.UrlEncode(token["access_token"].ToString()) + "&type=jsapi");

                // 提前一分钟过期，免得用到刚失效的票据
                DateTime expires = DateTime.Now.AddSeconds(Convert.ToInt32(ticket["expires_in"]) - 60);
                // With expires_in of 7200 the ticket is reused for 7140 seconds. A value of 60 or
                // less is already expired, so the next call fetches again.
                tickets[appId] = new KeyValuePair<string, DateTime>(ticket["ticket"].ToString(), expires);
                return ticket["ticket"].ToString();
            }
        }

        private static Dictionary<string, object> Get(string pathAndQuery)
        {
            // The trailing slash is trimmed because every path passed in starts with "/".
            string gateway = (ConfigurationManager.AppSettings["WeixinPay_Gateway"] ?? "").TrimEnd('/');
            string json;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                json = client.DownloadString(gateway + pathAndQuery);
            }

            Dictionary<string, object> result = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
            // A response without errcode, or with errcode 0, counts as success. Anything else
            // throws with the code and message.
            if (result.ContainsKey("errcode") && Convert.ToInt32(result["errcode"]) != 0)
            {
                throw new Exception("微信接口返回错误：" + result["errcode"] + " " + result["errmsg"]);
            }
            return result;
        }

        private static string Sha1(string text)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    // Lowercase hex, 40 characters for SHA1.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
