/*
 * Talks to the Chuanglan SMS HTTP gateway. The constructor stores the gateway URLs and the account
 * credentials. sendMessage builds a form of account, password, mobile and msg, and doPostRequest
 * posts it as UTF-8 and returns the raw reply text. Of the three stored URLs, only the
 * normal-gateway URL is used by the code here. Network and HTTP failures come back as an empty
 * string rather than as an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.SDK.Util;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.SDK
{
    /// <summary>
    /// 创蓝短信平台通讯接口类
    /// </summary>
    public class ChuanglanSMS
    {
        //短信接口请求地址  普通网关
        string SMSPostURL;
        //短信接口请求地址  国外网关
        string SMSPostURLGW;
        //余额查询接口
        string balanceQueryURL;
        string account;
        string password;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ChuanglanSMS(string SMSPostURL, string SMSPostURLGW, string balanceQueryURL, string account, string password)
        {
            this.SMSPostURL = SMSPostURL;
            this.SMSPostURLGW = SMSPostURLGW;
            this.balanceQueryURL = balanceQueryURL;
            this.account = account;
            this.password = password;
        }

        /// <summary>
        /// 发送短信（普通网关），返回服务端应答原文；通讯失败返回空串
        /// </summary>
        /// <param name="mobile">手机号码，多个以英文逗号隔开</param>
        /// <param name="msg">短信内容</param>
        public string sendMessage(string mobile, string msg)
        {
            SmsDictionary parms = new SmsDictionary();
            parms.Add("account", this.account);
            parms.Add("password", this.password);
            parms.Add("mobile", mobile);
            parms.Add("msg", msg);
            // The reply is returned unparsed, so callers must interpret its content themselves. An
            // empty string means no reply was obtained.
            return doPostRequest(this.SMSPostURL, parms);
        }

        /// <summary>
        /// 底层数据交互：以 UTF-8 表单 POST，应答按 UTF-8 读取（gzip 压缩的先解压）
        /// </summary>
        static string doPostRequest(string url, SmsDictionary parms)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var pair in parms)
            {
                // This builds application/x-www-form-urlencoded text. Keys are appended as they
                // are, and each value is UTF-8 URL-encoded; for example, msg "a b,c" becomes
                // msg=a+b%2cc.
                if (sb.Length > 0) sb.Append("&");
                sb.Append(pair.Key).Append("=").Append(HttpUtility.UrlEncode(pair.Value, Encoding.UTF8));
            }
            byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // The 5000 ms limit covers getting the request stream and the response. Exceeding
                // it throws a WebException, which the catch below turns into an empty string.
                req.Timeout = 5000;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded;charset=" + Constants.CHARSET_UTF8;
                // ContentLength must be the byte count of the UTF-8 body, not the character count,
                // because Chinese text takes three bytes per character.
                req.ContentLength = data.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse rsp = (HttpWebResponse)req.GetResponse())
                {
                    Stream stream = rsp.GetResponseStream();
                    // The reply is decompressed when its Content-Encoding, lower-cased, contains
                    // the gzip token; otherwise the stream is read as sent.
                    if (rsp.ContentEncoding != null && rsp.ContentEncoding.ToLower().Contains(Constants.CONTENT_ENCODING_GZIP))
                    {
                        stream = new GZipStream(stream, CompressionMode.Decompress);
                    }
                    using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(Constants.CHARSET_UTF8)))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception yields an empty string, including timeouts, name-resolution
                // failures and non-success HTTP statuses, which GetResponse raises as
                // WebException.
                return string.Empty;
            }
        }
    }
}
