/*
 * Renders a server control to an HTML string through an in-memory writer, which the shop list uses
 * to send its repeater markup as an AJAX reply.
 */
using System.IO;
using System.Web.UI;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 服务器控件帮助类。
    /// </summary>
    public class Control
    {
        /// <summary>
        /// 将控件呈现为 HTML 字符串（用于 AJAX 回调返回列表）。
        /// </summary>
        public string RenderControl(System.Web.UI.Control control)
        {
            using (StringWriter writer = new StringWriter())
            using (HtmlTextWriter htmlWriter = new HtmlTextWriter(writer))
            {
                control.RenderControl(htmlWriter);
                return writer.ToString();
            }
        }
    }
}
