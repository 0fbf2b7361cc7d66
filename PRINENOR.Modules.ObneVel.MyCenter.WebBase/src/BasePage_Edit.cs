/*
 * Base for edit pages. It adds message helpers and response helpers that write a short status text
 * and end the response, which ends the page life cycle for the rest of the request.
 */
namespace PRINENOR.Modules.ObneVel.MyCenter.WebBase
{
    /// <summary>
    /// 编辑类页面的基类
    /// </summary>
    public class BasePage_Edit : BasePage
    {
        /// <summary>
        /// Both `GetSudMsg` overloads and `GetErrorMsg` return an empty string whatever arguments
        /// they get.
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
        #region 响应处理
        /// <summary>
        /// 响应为Ok
        /// </summary>
        protected void ResponseOk()
        {
            Response.Write("ok");
            // `Response.End` stops processing, so code after a `ResponseOk`/`ResponseError` call
            // in a handler does not run.
            Response.End();
        }
        /// <summary>
        /// 响应为异常
        /// </summary>
        /// <param name="errorInfo"></param>
        protected void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        /// <summary>
        /// 响应为异常
        /// </summary>
        protected void ResponseError()
        {
            // Writes the fixed text "error", for callers that need no detail.
            Response.Write("error");
            Response.End();
        }
        #endregion
    }
}
