/*
 * Provides a base class for edit pages, built on BasePage_Admin, that gives handlers plain-text
 * replies. ResponseOk writes "ok", and ResponseError writes "error" or the caller's message. Each
 * of them ends the response, so no code after the call runs. The GetSudMsg and GetErrorMsg
 * overloads return an empty string for every argument.
 */
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    /// <summary>
    /// BasePage_Edit 的摘要说明
    /// </summary>
    public class BasePage_Edit : BasePage_Admin
    {
        #region GetTransMsg 获取执行实体类方法的结果信息（Transaction Result Message）
        /// <summary>
        /// 获取执行实体类方法的结果信息（Transaction Result Message）
        /// 执行实体类方法返回的结果为：添加成功、修改成功或删除成功
        /// </summary>
        protected string GetSudMsg(int operationType, string objName)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取执行实体类方法的结果信息（Transaction Result Message）
        /// 执行实体类方法返回的结果为：添加成功、修改成功或删除成功
        /// </summary>
        protected string GetSudMsg(int operationType, string objName, string manageText, string manageURL)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取执行实体类方法的结果信息（Transaction Result Message）
        /// 执行实体类方法返回的结果为：添加失败、修改失败或删除失败
        /// </summary>
        protected string GetErrorMsg(int operationType, string objName)
        {
            return string.Empty;
        }
        #endregion GetTransMsg 获取执行实体类方法的结果信息（Transaction Result Message）

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作成功
        /// </summary>
        protected void ResponseOk()
        {
            // Response.End stops page processing here. The client receives "ok" after anything
            // already written to the response.
            Response.Write("ok");
            Response.End();
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作失败，并传递错误信息
        /// </summary>
        protected void ResponseError(string errorInfo)
        {
            // errorInfo is sent unchanged. Callers such as withdraw_request pass texts that
            // already carry prefixes like "01|".
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作失败
        /// </summary>
        protected void ResponseError()
        {
            // This parameterless overload writes the fixed word "error" and ends the response.
            Response.Write("error");
            Response.End();
        }
    }
}
