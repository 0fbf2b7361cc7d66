/*
 * Base page for the member center. On init it writes the current execution path into a client
 * `pageName` variable and sends visitors with no `MemberInfo` in session to the login page. For
 * signed-in members it copies the ID and name into `MemberID` and `MemberName` and loads
 * `SystemConfig` from the application cache, building it when absent. Derived pages can read these
 * only after this `OnInit` has run. `CreateServerActResult` builds the pipe-separated strings that
 * client callbacks return.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.MyCenter.WebBase
{
    public class BasePage : PRINENOR.FX.WebBase.BasePage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string script = "var pageName='" + Request.CurrentExecutionFilePath + "';";
            // A new GUID key makes every registration distinct, so this script is never dropped as
            // a duplicate of an earlier registration.
            Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), script, true);
            if (Session["MemberInfo"] == null)
            {
                // With `endResponse` true the request stops here, so the member fields and config
                // below are set only for signed-in visitors.
                Response.Redirect("/modules/mycenter/login.aspx", true);
                return;
            }
            // The cast requires the session value to be a `MemberBasicInfo`; any other type throws
            // `InvalidCastException`.
            MemberBasicInfo memberInfo = (MemberBasicInfo)Session["MemberInfo"];
            this.memberID = memberInfo.MemberID;
            this.memberName = memberInfo.MemberName;

            // The setting object is shared by all users through the application cache. With the
            // 20-minute sliding expiry it reloads only after 20 minutes without any read, or when
            // FX.WebBase's "SYSTEM_BIZCONFIG" (its own SystemConfig type) is dropped.
            _SystemConfig = (SystemConfig)Cache["OBNEVEL_SYSTEM_BIZCONFIG"];
            if (_SystemConfig == null)
            {
                // If two requests find the cache empty at once, each loads its own copy and the
                // later `Insert` replaces the earlier one.
                SystemConfig.Load(out  _SystemConfig);
                Cache.Insert("OBNEVEL_SYSTEM_BIZCONFIG", _SystemConfig, new System.Web.Caching.CacheDependency(null, new[] { "SYSTEM_BIZCONFIG" }), System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            // Every page deriving from this class gets the default theme, whatever the base class
            // set.
            base.webSiteConfig.ThemeName = "default";
        }
        private SystemConfig _SystemConfig = null;
        protected SystemConfig SystemConfig { get { return _SystemConfig; } }

        private string memberID = "";
        protected string MemberID { get { return memberID; } }

        private string memberName = "";
        protected string MemberName { get { return memberName; } }
        #region 操作页专用方法
        /// <summary>
        /// 返回处理Client请求的结果【客户端js：receiveServerResult()】
        /// </summary>
        /// <param name="resultDesc">提示信息</param>
        /// <param name="result">true:成功 false:失败</param>
        /// <returns></returns>
        protected string CreateServerActResult(string resultDesc, bool result)
        {
            // Example: ("Saved", true) gives "1|Saved" and ("Failed", false) gives "0|Failed".
            if (result)
                return "1|" + resultDesc;
            else
                return "0|" + resultDesc;
        }
        /// <summary>
        /// 返回处理Client请求的结果【客户端js：receiveServerResult()】
        /// </summary>
        /// <param name="resultDesc">提示信息</param>
        /// <param name="result">true:成功 false:失败</param>
        /// <returns></returns>
        protected string CreateServerActResult(string resultDesc, bool result, string customArg)
        {
            // On failure `customArg` is dropped: ("No right", false, "7") gives "0|No right",
            // while success gives "1|desc|7".
            if (result)
                return "1|" + resultDesc + "|" + customArg;
            else
                return "0|" + resultDesc; //显示错误信息
        }

        #endregion
    }
}
