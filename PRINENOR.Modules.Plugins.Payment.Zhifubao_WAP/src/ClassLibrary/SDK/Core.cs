/*
 * Builds the MD5 signature that both outgoing requests and incoming notices use. FilterPara drops
 * sign, sign_type and empty values. CreateLinkString joins the rest as k=v pairs in enumeration
 * order. Sign hashes that string with the key appended.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.SDK
{
    /// <summary>
    /// 签名：去掉空值与 sign、sign_type，按参数名排序拼成 "k=v&amp;k=v"，接上 MD5 密钥取 MD5（小写十六进制）
    /// </summary>
    public class Core
    {
        public static Dictionary<string, string> FilterPara(SortedDictionary<string, string> dicArrayPre)
        {
            Dictionary<string, string> dicArray = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> temp in dicArrayPre)
            {
                // Key names are lowercased before the check. Example: {a=1, b=2, c empty, sign=x}
                // keeps only a and b, in the input's sorted order, so the signed string is
                // "a=1&b=2".
                if (temp.Key.ToLower() != "sign" && temp.Key.ToLower() != "sign_type" && !string.IsNullOrEmpty(temp.Value))
                    dicArray.Add(temp.Key, temp.Value);
            }
            return dicArray;
        }

        public static string CreateLinkString(Dictionary<string, string> dicArray)
        {
            StringBuilder prestr = new StringBuilder();
            foreach (KeyValuePair<string, string> temp in dicArray) prestr.Append(temp.Key + "=" + temp.Value + "&");
            // Drops the trailing '&'; an empty dictionary yields an empty string.
            return prestr.Length == 0 ? "" : prestr.ToString(0, prestr.Length - 1);
        }

        public static string Sign(string prestr, string key, string inputCharset)
        {
            StringBuilder sb = new StringBuilder(32);
            using (MD5 md5 = MD5.Create())
            {
                // The key is appended directly, not joined with '&'. Each hash byte becomes two
                // lowercase hex digits, which gives 32 characters.
                foreach (byte b in md5.ComputeHash(Encoding.GetEncoding(inputCharset).GetBytes(prestr + key))) sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
