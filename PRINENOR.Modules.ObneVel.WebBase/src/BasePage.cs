/*
 * The base class for the module's admin pages. During OnInit it first emits a startup script that
 * declares the current request path and shop code as JavaScript globals. It then takes the shared
 * configuration from the application cache, or loads and caches it, so subclasses can read
 * SystemConfig once base.OnInit has run. Helpers build "1|…" or "0|…" result strings for client
 * handlers and render a notice that an edition lacks a feature.
 */
using System;
using PRINENOR.FX.WebBase;
using System.Web.Caching;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.WebBase
{
    public class BasePage : BasePage_Admin
    {
        private SystemConfig _SystemConfig;
        protected SystemConfig SystemConfig
        {
            get
            {
                return _SystemConfig;
            }
        }


        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // A new GUID key is used on every request, so this registration never collides with
            // another startup script registered under the same page type.
            string csKey = Guid.NewGuid().ToString();
            string csScript = "var pageName='" + this.Request.CurrentExecutionFilePath + "';var global_shop_code='" + this.ShopCode + "';";
            Page.ClientScript.RegisterStartupScript(this.GetType(), csKey, csScript, true);

            // The configuration is shared through the application cache; the cast yields null when
            // the entry is absent or has expired. FX.WebBase keeps its own SystemConfig type under
            // "SYSTEM_BIZCONFIG", so this one has its own key and is dropped together with that entry.
            _SystemConfig = (SystemConfig)Page.Cache["OBNEVEL_SYSTEM_BIZCONFIG"];
            if (_SystemConfig == null)
            {
                // Load fills the field through its out parameter, and that instance is then cached
                // for later requests.
                SystemConfig.Load(out _SystemConfig);
                // The second array lists cache keys rather than files. The 20-minute sliding
                // expiration keeps the entry alive for as long as some request reads it within
                // each 20-minute window.
                Page.Cache.Insert("OBNEVEL_SYSTEM_BIZCONFIG", _SystemConfig, new CacheDependency(null, new[] { "SYSTEM_BIZCONFIG" }), System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
        }

        /// <summary>
        /// The flag becomes a leading "1" or "0" field, so ("Saved", true) gives "1|Saved".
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
        /// The custom argument is appended only on success, so ("Failed", false, "7") gives
        /// "0|Failed" and "7" is dropped.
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
            // This writes straight to the current response, so the notice appears wherever in the
            // output stream the call happens, not inside a control.
            System.Web.HttpContext.Current.Response.Write("<div style=\"color:red;font-size:14px;font-weight:bold;border:solid 1px red;padding:3px\">" + GetSoftFunctionLimitNoteMsg(softLevelName) + "</div>");
        }
        protected string GetSoftFunctionLimitNoteMsg(string softLevelName)
        {
            return "提示：" + softLevelName + "不支持该功能，请升级到更高级别的版本！";
        }
    }
}
