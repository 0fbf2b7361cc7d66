// Stand-in for Weixin.Pay.SDK's WxPayData / WxPayException: the XML message of the WeChat Pay API and its signature.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Weixin.Pay.SDK.Entities
{
    public class WxPayException : Exception
    {
        public WxPayException(string msg) : base(msg) { }
    }

    public class WxPayData
    {
        private readonly SortedDictionary<string, object> m_values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public void SetValue(string key, object value) { m_values[key] = value; }

        public object GetValue(string key)
        {
            object o;
            m_values.TryGetValue(key, out o);
            return o;
        }

        public bool IsSet(string key)
        {
            object o;
            return m_values.TryGetValue(key, out o) && o != null;
        }

        public SortedDictionary<string, object> GetValues() { return m_values; }

        public string ToXml()
        {
            if (m_values.Count == 0) throw new WxPayException("WxPayData数据为空!");
            StringBuilder xml = new StringBuilder("<xml>");
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Value == null) throw new WxPayException("WxPayData内部含有值为null的字段!");
                if (pair.Value is int) xml.Append("<" + pair.Key + ">" + pair.Value + "</" + pair.Key + ">");
                else xml.Append("<" + pair.Key + "><![CDATA[" + pair.Value + "]]></" + pair.Key + ">");
            }
            return xml.Append("</xml>").ToString();
        }

        public SortedDictionary<string, object> FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml)) throw new WxPayException("将空的xml串转换为WxPayData不合法!");
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try { doc.LoadXml(xml); }
            catch (XmlException ex) { throw new WxPayException("xml格式错误：" + ex.Message); }
            if (doc.FirstChild == null || doc.DocumentElement.Name != "xml") throw new WxPayException("xml格式错误：缺少<xml>根元素");
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node is XmlElement) m_values[node.Name] = node.InnerText;
            }
            return m_values;
        }

        public string ToUrl()
        {
            StringBuilder buff = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in m_values)
            {
                if (pair.Key != "sign" && pair.Value != null && pair.Value.ToString() != "")
                    buff.Append(pair.Key + "=" + pair.Value + "&");
            }
            return buff.ToString().TrimEnd('&');
        }

        /// <summary>MD5 (or HMAC-SHA256 when sign_type says so) of the sorted fields and the merchant key, upper-case hex.</summary>
        public string MakeSign(WxPayContext context)
        {
            string str = ToUrl() + "&key=" + context.KEY;
            string signType = IsSet("sign_type") ? GetValue("sign_type").ToString() : context.SignType;
            byte[] hash;
            if (signType == "HMAC-SHA256")
            {
                using (HMACSHA256 h = new HMACSHA256(Encoding.UTF8.GetBytes(context.KEY ?? ""))) hash = h.ComputeHash(Encoding.UTF8.GetBytes(str));
            }
            else
            {
                using (MD5 md5 = MD5.Create()) hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            }
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public void Sign(WxPayContext context) { SetValue("sign", MakeSign(context)); }

        public bool CheckSign(WxPayContext context)
        {
            if (!IsSet("sign") || string.IsNullOrEmpty(GetValue("sign").ToString())) return false;
            return GetValue("sign").ToString() == MakeSign(context);
        }
    }
}
