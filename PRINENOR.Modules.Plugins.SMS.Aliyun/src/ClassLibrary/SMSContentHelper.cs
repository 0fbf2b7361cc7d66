/*
 * Builds a flat JSON object of string pairs by hand: each key and value is escaped into a quoted
 * "key":"value" element, and the elements are joined with commas inside braces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary
{
    public class SMSContentHelper
    {
        /// <summary>
        /// 将单个键值转换为JSON内容元素
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static string ConvertToJsonElement(string key, string value)
        {
            // Both sides are escaped, so quotes or backslashes in a value cannot end the string
            // early; key "N" and value "5" give "N":"5".
            return "\"" + HttpUtility.JavaScriptStringEncode(key) + "\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
        }

        /// <summary>
        /// 将指定的多个Key-Value内容元素组合为JSON对象
        /// </summary>
        /// <param name="elements">JSON元素集合</param>
        /// <returns></returns>
        public static string ConvertToJsonObject(List<string> elements)
        {
            // An empty list gives "{}".
            return "{" + string.Join(",", elements.ToArray()) + "}";
        }

    }
}
