/*
 * Answers script requests from admin edit pages with a bare text reply, either "ok" or the given
 * error text.
 */
namespace PRINENOR.Modules.Portal.WebBase
{
    /// <summary>
    /// 门户后台编辑页面的基类：AJAX 请求（?act=...）的应答
    /// </summary>
    public class BasePage_Edit : BasePage
    {
        /// <summary>
        /// 应答 "ok" 并结束请求
        /// </summary>
        protected void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }

        protected void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            // Ending here keeps the page's rendered markup out of the reply, so the client reads
            // only this text.
            Response.End();
        }
    }
}
