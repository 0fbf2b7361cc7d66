/*
 * Checks an incoming notification in two steps using the cached configuration: it recomputes the
 * signature from the posted fields, then asks the gateway over HTTP whether it issued the
 * notify_id.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK
{
    /// <summary>
    /// 通知验证：签名正确，且支付宝网关确认 notify_id 是它发出的
    /// </summary>
    public class Notify
    {
        private readonly Config config = new Config();

        public bool Verify(SortedDictionary<string, string> inputPara, string notify_id, string sign)
        {
            string mysign = Core.Sign(Core.CreateLinkString(Core.FilterPara(inputPara)), config.key, config.input_charset);
            // The comparison is exact and case-sensitive; a missing sign fails before any network
            // call is made.
            if (string.IsNullOrEmpty(sign) || mysign != sign) return false;
            if (string.IsNullOrEmpty(notify_id)) return false;
            return GetResponseTxt(notify_id) == "true";
        }

        private string GetResponseTxt(string notify_id)
        {
            // The notify_id is URL-encoded and partner comes from configuration; the 120000 ms
            // timeout is two minutes, and a failed request throws out of Verify.
            string url = config.gateway + "service=notify_verify&partner=" + config.partner + "&notify_id=" + WebUtility.UrlEncode(notify_id);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 120000;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(config.input_charset)))
            {
                // Only the exact text "true", after trimming, counts as confirmed.
                return reader.ReadToEnd().Trim();
            }
        }
    }
}
