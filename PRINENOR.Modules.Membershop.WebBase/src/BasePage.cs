using System;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.WebBase
{
    /// <summary>
    /// Membershop admin base page: publishes the page path and shop code to client script (as
    /// ObneVel's base page does); the system configuration is FX.WebBase's.
    /// </summary>
    public class BasePage : BasePage_Admin
    {
        /// <summary>
        /// What context.GetIntFromQueryString gives for an absent or non-numeric parameter.
        /// </summary>
        protected const int INT_PARSE_ERROR = -1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A fresh key per request so this script is never de-duplicated against another
            // registration of the same type.
            string csKey = Guid.NewGuid().ToString();
            string csScript = "var pageName='" + this.Request.CurrentExecutionFilePath + "';var global_shop_code='" + this.ShopCode + "';";
            Page.ClientScript.RegisterStartupScript(this.GetType(), csKey, csScript, true);

        }

        /// <summary>
        /// Callback reply format "flag|text", where the flag is 1 on success and 0 on failure, e.g.
        /// "1|Saved".
        /// </summary>
        protected string CreateServerActResult(string resultDesc, bool result)
        {
            if (result)
            {
                return "1|" + resultDesc;
            }
            else
            {
                return "0|" + resultDesc;
            }
        }

        /// <summary>
        /// The custom argument is appended only on success, so a client sees a third field only
        /// after "1|".
        /// </summary>
        protected string CreateServerActResult(string resultDesc, bool result, string customArg)
        {
            if (result)
            {
                return "1|" + resultDesc + "|" + customArg;
            }
            else
            {
                return "0|" + resultDesc;
            }
        }

        protected void ShowSoftFunctionLimitNote(string softLevelName)
        {
            System.Web.HttpContext.Current.Response.Write("<div style=\"color:red;font-size:14px;font-weight:bold;border:solid 1px red;padding:3px\">" + GetSoftFunctionLimitNoteMsg(softLevelName) + "</div>");
        }
        /// <summary>
        /// Returns the upgrade notice naming the given edition level; ShowSoftFunctionLimitNote
        /// writes it straight into the response.
        /// </summary>
        protected string GetSoftFunctionLimitNoteMsg(string softLevelName)
        {
            return "提示：" + softLevelName + "不支持该功能，请升级到更高级别的版本！";
        }
    }
}
