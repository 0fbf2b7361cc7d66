/*
 * Base for admin edit pages that gives them HTML snippets to place in page markup. The
 * two-argument help text and the error message always return an empty string, while the
 * four-argument help overload returns one fixed block of markup.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.FX.WebBase
{
    public class BasePage_Admin_Edit : BasePage_Admin
    {
        /// <summary>
        /// 帮助信息
        /// </summary>
        /// <param name="flag">表示可管理</param>
        /// <param name="objName"></param>
        /// <returns></returns>
        protected string GetSudMsg(int flag, string objName)
        {
            // Returns empty whatever flag and name are passed, so markup bound to this renders
            // nothing.
            return string.Empty;
        }

        /// <summary>
        /// 帮助信息
        /// </summary>
        /// <param name="flag">表示可管理</param>
        /// <param name="objName"></param>
        /// <returns></returns>
        protected string GetSudMsg(int flag, string objName, string manageText, string manageURL)
        {
            // The markup is the same on every call: an indented bold block holding a green link to
            // Question_EditList.aspx. The flag, name, text and URL arguments never change it.
            string html = string.Empty;

            html += "<div style='padding-left:22px;font-weight:bold;font-size:12px;'>";
            html += "<a href='Question_EditList.aspx'><font color='green'>[管理题目]</font></a>";
            html += "</div>";

            return html;
        }

        /// <summary>
        /// 消息提示
        /// </summary>
        /// <param name="objName"></param>
        /// <returns></returns>
        protected string GetErrorMsg(int flag, string objName)
        {
            return string.Empty;
        }
    }
}
