// Stand-in for Weixin.Pay.SDK's WxPayAPI: builds, signs and posts each API request to the gateway and checks the answer's signature.
using System;
using System.IO;
using System.Net;
using System.Text;
using Weixin.Pay.SDK.Entities;

namespace Weixin.Pay.SDK.APIs
{
    public class WxPayAPI
    {
        private static readonly Random random = new Random();

        /// <summary>商户订单号：商户号 + 时间 + 三位随机数</summary>
        public static string GenerateOutTradeNo(WxPayContext context)
        {
            lock (random) return context.MCHID + DateTime.Now.ToString("yyyyMMddHHmmssfff") + random.Next(999).ToString("000");
        }

        public static string GenerateNonceStr() { return Guid.NewGuid().ToString("N"); }

        public static string GenerateTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        /// <summary>Adds appid, mch_id, nonce_str and sign, posts the XML to the gateway path and returns the verified answer.</summary>
        public static WxPayData Request(WxPayContext context, string path, WxPayData data, string[] required)
        {
            foreach (string field in required)
            {
                if (!data.IsSet(field) || data.GetValue(field).ToString() == "") throw new WxPayException("缺少必填参数" + field + "！");
            }
            data.SetValue("appid", context.APPID);
            data.SetValue("mch_id", context.MCHID);
            data.SetValue("nonce_str", GenerateNonceStr());
            data.Sign(context);
            WxPayData result = new WxPayData();
            result.FromXml(Post(context.Gateway + path, data.ToXml()));
            if (result.IsSet("return_code") && result.GetValue("return_code").ToString() == "SUCCESS" && !result.CheckSign(context))
            {
                throw new WxPayException("WxPayData签名验证错误!");
            }
            return result;
        }

        public static string Post(string url, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml";
            request.Timeout = 10000;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static string Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 10000;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
