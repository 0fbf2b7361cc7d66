/*
 * Base class for edit pages. GetSudMsg and GetErrorMsg return empty strings. Each Response helper
 * writes "ok", "error" or the given text and then calls Response.End, which stops the request, so
 * no code after the call runs.
 */
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.WebBase
{
    public class BasePage_Edit : BasePage
    {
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

        protected void ResponseOk()
        {
            Response.Write("ok");
            Response.End();
        }
        protected void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }
        protected void ResponseError()
        {
            Response.Write("error");
            Response.End();
        }
    }
}
