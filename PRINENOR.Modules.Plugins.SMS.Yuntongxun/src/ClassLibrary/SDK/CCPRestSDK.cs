/*
 * Signs and posts template-SMS requests to a Yuntongxun REST endpoint and returns the JSON reply
 * as a dictionary. Callers configure it with init, setAccount and setAppId before calling
 * SendTemplateSMS. A missing account, token or app ID is reported as a result dictionary rather
 * than thrown. Local failures use the same statusCode and statusMsg keys the caller reads from a
 * server reply, so callers can branch on one field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.SDK
{
    /// <summary>
    /// 容联云通讯 REST 接口（模板短信）：written from SMSHelper's calls. A POST to
    /// {地址}:{端口}/2013-12-26/Accounts/{主帐号}/SMS/TemplateSMS?sig=MD5(主帐号+令牌+时间戳) with the header
    /// Authorization: Base64(主帐号:时间戳) and a JSON body {to, appId, templateId, datas}; the JSON answer comes back as a
    /// dictionary (statusCode "000000" = sent). An address without a scheme is reached over https.
    /// </summary>
    public class CCPRestSDK
    {
        /// <summary>
        /// This version segment goes into every request path.
        /// </summary>
        const string SoftVersion = "2013-12-26";
        string m_restAddress;
        string m_restPort;
        string m_mainAccount;
        string m_mainToken;
        string m_appId;
        /// <summary>
        /// This field is assigned only here, so requests always ask for application/json.
        /// </summary>
        EBodyType m_bodyType = EBodyType.EType_JSON;

        /// <summary>
        /// 初始化服务地址和端口；任一为空返回 false
        /// </summary>
        public bool init(string restAddress, string restPort)
        {
            // If either value is empty, init returns false and the earlier address and port are
            // kept.
            if (string.IsNullOrEmpty(restAddress) || string.IsNullOrEmpty(restPort))
                return false;
            m_restAddress = restAddress.Contains("://") ? restAddress : "https://" + restAddress;
            m_restPort = restPort;
            return true;
        }

        /// <summary>
        /// 设置主帐号和主帐号令牌
        /// </summary>
        public void setAccount(string accountSid, string accountToken)
        {
            m_mainAccount = accountSid;
            m_mainToken = accountToken;
        }

        /// <summary>
        /// 设置应用ID
        /// </summary>
        public void setAppId(string appId)
        {
            m_appId = appId;
        }

        /// <summary>
        /// 发送模板短信
        /// </summary>
        /// <param name="to">短信接收号码，多个以英文逗号隔开</param>
        /// <param name="templateId">模板ID</param>
        /// <param name="data">模板替换内容</param>
        public Dictionary<string, object> SendTemplateSMS(string to, string templateId, string[] data)
        {
            if (string.IsNullOrEmpty(m_mainAccount)) return Status("172006", "主帐号为空");
            if (string.IsNullOrEmpty(m_mainToken)) return Status("172007", "主帐号令牌为空");
            if (string.IsNullOrEmpty(m_appId)) return Status("172012", "应用ID为空");

            // The timestamp is local time to the second. The same value feeds both the sig query
            // parameter and the Authorization header, so both must come from this one variable.
            string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
            // sig is the upper-case hex MD5 of the account, token and timestamp joined with no
            // separator.
            string sig = MD5Encrypt(m_mainAccount + m_mainToken + timestamp);
            string url = string.Format("{0}:{1}/{2}/Accounts/{3}/SMS/TemplateSMS?sig={4}", m_restAddress, m_restPort, SoftVersion, m_mainAccount, sig);
            var body = new Dictionary<string, object> { { "to", to }, { "appId", m_appId }, { "templateId", templateId } };
            // When data is null, datas is left out of the body entirely; an empty array is sent as
            // [].
            if (data != null) body.Add("datas", data);
            byte[] bytes = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(body));

            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.Timeout = 10000;
                req.Accept = m_bodyType == EBodyType.EType_JSON ? "application/json" : "application/xml";
                req.ContentType = "application/json;charset=utf-8";
                // The Authorization header is the Base64 of the UTF-8 text "account:timestamp";
                // for example, account A at timestamp T encodes "A:T".
                req.Headers.Add("Authorization", Convert.ToBase64String(Encoding.UTF8.GetBytes(m_mainAccount + ":" + timestamp)));
                req.ContentLength = bytes.Length;
                using (Stream s = req.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
                HttpWebResponse rsp;
                // A WebException that carries a response, meaning an HTTP error status, is treated
                // as a reply so its body is still parsed. One without a response falls through to
                // the WebException catch.
                try { rsp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { rsp = (HttpWebResponse)e.Response; }
                string answer;
                using (rsp)
                using (var reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
                    answer = reader.ReadToEnd();
                // An empty body maps to 172002, even when it came with an error status.
                if (string.IsNullOrEmpty(answer)) return Status("172002", "无返回");
                // The server's JSON object becomes a dictionary with nested values. Malformed JSON
                // raises ArgumentException, which the catch below maps.
                return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(answer);
            }
            catch (WebException)
            {
                // This covers the 10000 ms timeout, connection failures and WebExceptions that
                // carry no response.
                return Status("172001", "网络错误");
            }
            catch (ArgumentException)
            {
                return Status("172003", "返回包体错误");
            }
        }

        /// <summary>
        /// Builds a local result with statusCode, statusMsg and a null data entry, so callers
        /// handle it like a server reply.
        /// </summary>
        static Dictionary<string, object> Status(string code, string msg)
        {
            return new Dictionary<string, object> { { "statusCode", code }, { "statusMsg", msg }, { "data", null } };
        }

        static string MD5Encrypt(string source)
        {
            using (MD5 md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                // Each hash byte becomes two upper-case hex digits, so 16 bytes give 32
                // characters; for example, bytes 0x0A, 0xFF start the result with "0AFF".
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(source))) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
