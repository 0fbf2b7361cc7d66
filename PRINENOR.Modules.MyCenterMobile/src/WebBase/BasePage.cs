/*
 * Provides the shared base for the mobile member-center pages, extending the framework BasePage.
 * During initialization it can stop the response for soft levels "1" and "2" or when the member
 * center is disabled. Otherwise it emits a client-side pageName variable and loads the system
 * configuration from the ASP.NET cache, reloading and re-caching it on a miss. Derived pages read
 * that configuration through the SystemConfig property, which is filled only once OnInit has run.
 * It also builds "flag|description" result strings for server actions and writes an inline notice
 * for functions the installed soft level does not support.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    /// <summary>
    /// BasePage 的摘要说明
    /// </summary>
    public class BasePage : PRINENOR.FX.WebBase.BasePage 
    {
        /// <summary>
        /// Backing field assigned in OnInit. It stays null until OnInit has run.
        /// </summary>
        private SystemConfig _SystemConfig;
        /// <summary>
        /// Hides the framework's SystemConfig member. The enabled check in OnInit uses
        /// base.SystemConfig explicitly because this property is still unset at that point.
        /// </summary>
        protected SystemConfig SystemConfig
        {
            get { return _SystemConfig; }
        }

        /// <summary>
        /// Fixed URL root shared by every page of this module. It replaces the framework's value.
        /// </summary>
        protected override String RootPath
        {
            get { return "/mycenter/mobile"; }
        }

        #region OnInit

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            #region 2012-01-09 升级后添加"ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);"
            // For soft levels "1" and "2" the limit notice is written and Response.End stops the
            // request before any derived page code runs.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                ShowSoftFunctionLimitNote(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                Response.End();
            }
            #endregion

            if (!base.SystemConfig.BizConfigInfo.MyCenter_Enabled)
            {
                Response.Write("会员中心已关闭！");
                Response.End();
            }
            // Exposes the executing file path to client script as a global variable, for example
            // var pageName='/mycenter/mobile/account/withdraw_request.aspx'.
            var jsStr_pageName = "var pageName='" + Request.CurrentExecutionFilePath + "'";
            // A new GUID key on every call means this registration never collides with another
            // startup script registered under the same type.
            Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), jsStr_pageName, true);

            // The "SYSTEM_BIZCONFIG" cache entry is shared across requests. On a miss the config
            // is loaded and cached with a 20-minute sliding expiration, so it is reloaded only
            // after 20 minutes without access.
            _SystemConfig = (SystemConfig)Cache["SYSTEM_BIZCONFIG"];
            if (_SystemConfig == null)
            {
                SystemConfig.Load(out _SystemConfig);
                Cache.Insert("SYSTEM_BIZCONFIG", _SystemConfig, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            // The theme is forced to "default" after the base initialization, whatever the base
            // set.
            webSiteConfig.ThemeName = "default";
        }
        #endregion

        #region 成功、失败结果处理和封装
        /// <summary>
        /// 获取操作成功或失败，成功或失败描述返回的结果
        /// </summary>
        /// <param name="resultDesc">成功或失败描述</param>
        /// <param name="result">成功True，失败False</param>
        /// <returns></returns>
        protected string CreateServerActResult(string resultDesc, bool result)
        {
            // Builds "1|desc" on success and "0|desc" on failure. For example, ("done", true)
            // gives "1|done".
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
        /// 获取操作成功或失败，成功或失败描述返回的结果
        /// </summary>
        /// <param name="resultDesc">成功或失败描述</param>
        /// <param name="result">成功True，失败False</param>
        /// <param name="customArg"></param>
        /// <returns></returns>
        protected string CreateServerActResult(string resultDesc, bool result, string customArg)
        {
            // customArg is appended only on success. For example, ("done", true, "42") gives
            // "1|done|42", while ("done", false, "42") gives "0|done".
            if (result)
            {
                return "1|" + resultDesc + "|" + customArg;
            }
            else
            {
                return "0|" + resultDesc;
            }
        }

        /// <summary>
        /// 显示软件功能限制信息
        /// </summary>
        /// <param name="softLevelName"></param>
        protected void ShowSoftFunctionLimitNote(string softLevelName)
        {
            // Writes the message inside a red bordered div straight to the current response.
            HttpContext.Current.Response.Write("<div style=\"color:red;font-size:14px;font-weight:bold;border:solid 1px red;padding:3px\">" + GetSoftFunctionLimitNoteMsg(softLevelName) + "</div>");
        }

        /// <summary>
        /// 获取软件功能限制的提示消息
        /// </summary>
        /// <param name="softLevelName"></param>
        /// <returns></returns>
        protected string GetSoftFunctionLimitNoteMsg(string softLevelName)
        {
            return "提示：" + softLevelName + "不支持该功能，请升级到更高级别的版本！";
        }
        #endregion
    }
}
