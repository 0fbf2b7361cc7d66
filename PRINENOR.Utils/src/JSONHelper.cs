using System.Web.Script.Serialization;

namespace PRINENOR.Utils
{
    /// <summary>
    /// JSON 序列化（返回给页面脚本的数据）。
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// 把对象序列化为 JSON 串。
        /// </summary>
        public static string ToJson(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }
    }
}
