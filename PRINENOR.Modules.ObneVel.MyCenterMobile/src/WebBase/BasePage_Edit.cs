/*
 * Gives mobile edit pages short response helpers for asynchronous requests. ResponseOk and
 * ResponseError write a plain text reply and end the response, so no page markup follows. The
 * three message builders return an empty string for any input.
 */
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Web.Util;
using System.Xml.Serialization;

using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase
{
    /// <summary>
    /// 项目编辑后台页面基类,Nofresh没有刷新效果的编辑页面
    /// 作用：在此类内对操作结果做标准的处理,Response.Write
    /// </summary>
    public class BasePage_Edit : BasePage_Admin
    {
        #region 处理编辑操作结果方法 及 重载
        /// <summary>
        /// Returns string.Empty whatever flag and name are given; the overloads below do the same.
        /// </summary>
        protected string GetSudMsg(int flag, string objName)
        {
            return string.Empty;
        }

        protected string GetSudMsg(int flag, string objName, string manageText, string manageURL)
        {
            return string.Empty;
        }

        protected string GetErrorMsg(int flag, string objName)
        {
            return string.Empty;
        }

        /// <summary>
        /// 异步操作响应
        /// </summary>
        protected void ResponseOk()
        {
            // Response.End stops the request here, so the client receives only "ok".
            Response.Write("ok");
            Response.End();
        }

        protected void ResponseError(string errorInfo)
        {
            // The given text is the entire reply, with no status prefix added.
            Response.Write(errorInfo);
            Response.End();
        }

        protected void ResponseError()
        {
            // Writes the fixed text "error" when there is no detail to send.
            Response.Write("error");
            Response.End();
        }
        #endregion

    }
}
