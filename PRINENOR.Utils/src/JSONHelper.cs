using System.Web.Script.Serialization;

namespace PRINENOR.Utils
{
    /// <summary>
    /// JSON 序列化。
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// 把对象写成 JSON 串。
        /// </summary>
        public static string ToJson(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }
    }
}
