using System.Web;
using System.Web.UI;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 向页面注册客户端脚本的帮助类（页面加载后执行）。
    /// </summary>
    public static class JsHelper2013
    {
        /// <summary>
        /// 页面加载后弹出提示。
        /// </summary>
        public static void Alert(ClientScriptManager clientScript, System.Web.UI.Control control, string message)
        {
            clientScript.RegisterStartupScript(control.GetType(), "JsHelper2013_Alert",
                "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
        }
    }
}
