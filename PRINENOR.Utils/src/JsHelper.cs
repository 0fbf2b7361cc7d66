/*
 * Sends an alert script that returns the browser to the previous page, then ends the response so
 * nothing else from the page is sent.
 */
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 向客户端输出脚本的帮助类。
    /// </summary>
    public static class JsHelper
    {
        /// <summary>
        /// 弹出提示并返回前一页，结束当前响应。
        /// </summary>
        public static void Alert_Back(string message)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Write("<script type=\"text/javascript\">alert('" + HttpUtility.JavaScriptStringEncode(message) + "');history.back();</script>");
            response.End();
        }
    }
}
