/*
 * Admin base for pages opened on a phone. It sends users who are not logged in to the mobile login
 * page, and answers a denied request with a small boxed message.
 */
using System;

namespace PRINENOR.FX.WebBase
{
    /// <summary>
    /// 手机访问基类
    /// </summary>
    public class BasePage_Admin_Mobile : BasePage_Admin
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// 转入登录
        /// </summary>
        protected override void RedirectAccess()
        {
            // ApplicationPath is empty when the site runs at the root, so the target becomes
            // "/modules/membershop/mobile/login.aspx" with no doubled slash.
            this.Response.Redirect(this.ApplicationPath + "/modules/membershop/mobile/login.aspx");
        }

        //阻止访问
        protected override void PreventAccess()
        {
            // Writes a bordered box holding the message, a back link using browser history and a
            // link to the mobile home page.
            Response.Write("<div style='margin:10px;padding:10px;border:1px solid #dddddd;background-color:#f5f5f5;font-size:16px;'>");
            Response.Write("权限不足！");
            Response.Write("<hr />");
            Response.Write("<a href='javascript:window.history.back();'>返回前页</a>");
            Response.Write("|");
            Response.Write("<a href='/modules/membershop/mobile/default.aspx'>返回首页</a>");
            Response.Write("</div>");
            // Ends the response so that nothing the page would render follows the message.
            Response.End();
        }
    }
}
