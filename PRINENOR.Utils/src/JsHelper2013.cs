using System;
using System.Web;
using System.Web.UI;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 向页面注册客户端脚本（页面内弹出提示，页面照常输出）。
    /// </summary>
    public static class JsHelper2013
    {
        /// <summary>
        /// 页面加载后弹出提示。
        /// </summary>
        public static void Alert(ClientScriptManager clientScript, Page page, string message)
        {
            clientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }
    }
}
