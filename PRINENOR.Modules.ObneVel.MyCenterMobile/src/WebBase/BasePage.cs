/*
 * Common base for the mobile pages. OnInit publishes the page path to client script as pageName,
 * loads the business SystemConfig from the ASP.NET cache or from SystemConfig.Load, and forces the
 * default theme. The cached entry has a 20-minute sliding expiry and depends on the
 * "SYSTEM_BIZCONFIG" cache key. The remaining helpers build the "1|…"/"0|…" result strings read by
 * client code, and write a version-limit note.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Web.Util;
using System.Xml.Serialization;

using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase
{
    /// <summary>
    /// 项目页面基类，用于某些页面的公共处理。
    /// </summary>
    /// <remarks>所有aspx页面从这个类继承。用于页面公共处理，页面验证或安全性控制处理。</remarks>
    public class BasePage : PRINENOR.FX.WebBase.BasePage
    {
        #region
        /// <summary>
        /// 类属性：系统关键配置，通过OnInit方法加载而来
        /// </summary>
        private SystemConfig _SystemConfig;
        /// <summary>
        /// Only set after OnInit has run, so it is null if read earlier.
        /// </summary>
        protected SystemConfig SystemConfig
        {
            get { return _SystemConfig; }
        }

        #endregion


        /// <summary>
        /// 页面初始化事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //将发布的当前页面的名称保存到全局变量,用于页面客户端JavaScript参数使用
            string varScript = "var pageName='" + this.Request.CurrentExecutionFilePath + "'";
            // A new GUID key each time means this registration never clashes with another startup
            // script of the same type.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), varScript, true);
            ///加载系统关键参数 

            //（ObneVel 的 SystemConfig 存于自己的键下，随 FX.WebBase 的 "SYSTEM_BIZCONFIG" 一起失效）
            _SystemConfig = (SystemConfig)Cache["OBNEVEL_SYSTEM_BIZCONFIG"];
            // On a cache miss the configuration is loaded and cached; the dependency on the
            // "SYSTEM_BIZCONFIG" key drops this entry when that entry changes or is removed.
            if (_SystemConfig == null)
            {
                SystemConfig.Load(out _SystemConfig);
                // Sliding expiry: each read within 20 minutes keeps the entry alive.
                Cache.Insert("OBNEVEL_SYSTEM_BIZCONFIG", _SystemConfig, new CacheDependency(null, new[] { "SYSTEM_BIZCONFIG" }), Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            // The theme is set after the base OnInit, so every derived page uses "default".
            webSiteConfig.ThemeName = "default";
        }

        #region 页面输出
        /// <summary>
        /// Produces "1|desc" on success and "0|desc" on failure; client code splits on '|'.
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
        /// customArg becomes a third field only on success, e.g. "1|saved|42"; a failure never
        /// carries it.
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

        #endregion

        #region 系统应用
        /// <summary>
        /// Writes straight into the current response at the point of the call, before the rest of
        /// the page's output.
        /// </summary>
        protected void ShowSoftFunctionLimitNote(string softLevelName)
        {
            string noteMsg = GetSoftFunctionLimitNoteMsg(softLevelName);
            string noteCss = "<div style=\"color:red;font-size:14px;font-weight:bold;border:solid 1px red;padding:3px\">" + noteMsg + "</div>";
            System.Web.HttpContext.Current.Response.Write(noteCss);
        }

        protected string GetSoftFunctionLimitNoteMsg(string softLevelName)
        {
            return "提示：" + softLevelName + "不支持该功能，请升级到更高级别的版本！";
        }
        #endregion
    }
}
