/*
 * Gives edit pages helpers that answer a request with a short plain-text body and then end it, so
 * client script can read the body as the operation's result.
 */
using System;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    /// <summary>
    /// 编辑页面专用的基类。
    /// </summary>
    public class BasePage_Edit : BasePage_Admin
    {
        /// <summary>
        /// 取得操作成功消息字符串。
        /// </summary>
        protected string GetSudMsg(int flag, string objName)
        {
            string strValue = String.Empty;

            return strValue;
        }

        /// <summary>
        /// 取得操作成功消息字符串。
        /// </summary>
        /// <returns></returns>
        protected string GetSudMsg(int flag, string objName, string manageText, string manageURL)
        {
            string strValue = String.Empty;

            return strValue;
        }

        /// <summary>
        /// 取得操作失败消息字符串。
        /// </summary>
        protected string GetErrorMsg(int flag, string objName)
        {
            string strValue = String.Empty;

            return strValue;
        }


        /// <summary>
        /// 响应“ok"做为响应内容。
        /// </summary>
        protected void ResponseOk()
        {
            this.Response.Write("ok");
            // Response.End stops the page here, so nothing is added after "ok" and code after a
            // ResponseOk call never runs.
            this.Response.End();
        }

        /// <summary>
        /// 响应以 errorInfo 做为错误信息的响应内容。
        /// </summary>
        protected void ResponseError(string errorInfo)
        {
            // The text is written as given, with no encoding or prefix, so it becomes the whole
            // reply.
            this.Response.Write(errorInfo);
            this.Response.End();
        }

        /// <summary>
        /// 响应以 error 做为响应内容。
        /// </summary>
        protected void ResponseError()
        {
            // Sends the fixed word "error" when there is no detail to report.
            this.Response.Write("error");
            this.Response.End();
        }

    }

}
