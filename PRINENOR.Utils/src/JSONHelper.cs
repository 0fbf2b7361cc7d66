using System.Web.Script.Serialization;

namespace PRINENOR.Utils
{
    /// <summary>
    /// JSON 序列化帮助类。
    /// </summary>
    public static partial class JSONHelper
    {
        /// <summary>
        /// 把对象（实体的公共属性）序列化为 JSON 字符串。
        /// </summary>
        public static string ToJson(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }
    }
}
