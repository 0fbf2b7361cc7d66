/*
 * Queues an alert to run once the page loads. The key is built from the message hash, so the same
 * message registered twice shows only once.
 */
using System.Web;
using System.Web.UI;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 向页面注册客户端脚本的帮助类（不结束当前响应，页面照常输出）。
    /// </summary>
    public static class JsHelper2013
    {
        /// <summary>
        /// 页面加载完后弹出提示。
        /// </summary>
        public static void Alert(ClientScriptManager clientScript, Page page, string message)
        {
            clientScript.RegisterStartupScript(page.GetType(), "alert_" + message.GetHashCode(),
                "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }
    }
}
