using System.Web;

namespace PRINENOR.Utils
{
    public static partial class StringHelper
    {
        /// <summary>
        /// HTML 解码（把 HtmlEncode 保存的文本还原到输入框）；null 得空串。
        /// </summary>
        public static string HtmlDecode(string source)
        {
            return HttpUtility.HtmlDecode(source ?? string.Empty);
        }
    }
}
