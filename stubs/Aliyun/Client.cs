// Stand-in for Aliyun.Acs.Core of the Aliyun .NET SDK: DefaultAcsClient sends an RPC request (HMAC-SHA1 signature version 1.0)
// to the product's endpoint and reads the JSON answer. The endpoint is the domain that DefaultProfile.AddEndpoint registered;
// an appSettings entry "Aliyun.Acs.Endpoint:<domain>" (the site's web.config) gives the address that serves that domain.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Profile;

namespace Aliyun.Acs.Core
{
    public abstract class AcsResponse
    {
        internal abstract void Read(IDictionary<string, object> answer);

        internal static string Text(IDictionary<string, object> answer, string key)
        {
            return answer != null && answer.TryGetValue(key, out object value) && value != null ? value.ToString() : null;
        }
    }

    public abstract class AcsRequest<T> where T : AcsResponse
    {
        internal string Product { get; private set; }
        internal string Version { get; private set; }
        internal string ActionName { get; private set; }

        protected AcsRequest(string product, string version, string action)
        {
            Product = product;
            Version = version;
            ActionName = action;
        }

        internal abstract IDictionary<string, string> QueryParameters();
    }

    public interface IAcsClient
    {
        T GetAcsResponse<T>(AcsRequest<T> request) where T : AcsResponse, new();
    }

    public class DefaultAcsClient : IAcsClient
    {
        readonly IClientProfile profile;

        public DefaultAcsClient(IClientProfile profile)
        {
            this.profile = profile;
        }

        public T GetAcsResponse<T>(AcsRequest<T> request) where T : AcsResponse, new()
        {
            string domain = DefaultProfile.FindDomain(request.Product, profile.RegionId);
            if (string.IsNullOrEmpty(domain))
                throw new ClientException("SDK.InvalidRegionId", "Can not find endpoint to access.");
            // Only this stub reads this appSettings key. The real Aliyun SDK client reads no such
            // setting and sends the request to the endpoint domain itself.
            string address = ConfigurationManager.AppSettings["Aliyun.Acs.Endpoint:" + domain] ?? ("https://" + domain + "/");

            var query = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "Format", "JSON" }, { "Version", request.Version }, { "Action", request.ActionName }, { "RegionId", profile.RegionId },
                { "AccessKeyId", profile.AccessKeyId }, { "SignatureMethod", "HMAC-SHA1" }, { "SignatureVersion", "1.0" },
                { "SignatureNonce", Guid.NewGuid().ToString() }, { "Timestamp", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") }
            };
            foreach (var p in request.QueryParameters())
                if (p.Value != null) query[p.Key] = p.Value;
            string canonical = string.Join("&", query.Select(p => PercentEncode(p.Key) + "=" + PercentEncode(p.Value)));
            string signature = Sign("GET&" + PercentEncode("/") + "&" + PercentEncode(canonical), profile.AccessSecret + "&");
            string url = address.TrimEnd('/') + "/?" + canonical + "&Signature=" + PercentEncode(signature);

            int status;
            string body;
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                req.Timeout = 10000;
                HttpWebResponse rsp;
                try { rsp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { rsp = (HttpWebResponse)e.Response; }
                using (rsp)
                using (var reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8))
                {
                    status = (int)rsp.StatusCode;
                    body = reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                throw new ClientException("SDK.ServerUnreachable", "Server unreachable: " + e.Message);
            }

            IDictionary<string, object> answer;
            try { answer = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(body); }
            catch (Exception) { throw new ClientException("SDK.InvalidResponse", "The answer is not JSON: " + body); }
            if (status < 200 || status >= 300)
            {
                string code = AcsResponse.Text(answer, "Code"), message = AcsResponse.Text(answer, "Message");
                var error = status >= 500 ? new ServerException(code, message) : new ClientException(code, message);
                error.RequestId = AcsResponse.Text(answer, "RequestId");
                throw error;
            }
            T response = new T();
            response.Read(answer);
            return response;
        }

        static string Sign(string stringToSign, string key)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
        }

        // RFC 3986: unreserved characters stay, every other UTF-8 byte becomes %XX
        internal static string PercentEncode(string value)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value))
            {
                char c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~')
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
