/*
 * Serves as a base for web pages. During init it picks a theme from a request cookie, loads the
 * business configuration from the ASP.NET cache or from storage, and copies the company details
 * out of it. It stops the request when no connection string is set or the system is in maintenance
 * mode. Derived pages then read these values and use helpers that write a short reply and end the
 * response.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.WebBase
{
    public class BasePage : BaseRoot
    {
        /// <summary>
        /// Holds placeholder text until OnInit copies the configured value in. The short name and
        /// phone below work the same way, so pages that read them before OnInit get the
        /// placeholders.
        /// </summary>
        private string companyName = "XXX";
        /// <summary>
        /// 公司名称
        /// </summary>
        protected string CompanyName
        {
            get
            {
                return this.companyName;
            }
        }

        private string companyShortName = "XXX";
        /// <summary>
        /// 公司简称
        /// </summary>
        protected string CompanyShortName
        {
            get
            {
                return this.companyShortName;
            }
        }

        private string companyPhone = "";
        /// <summary>
        /// 公司联系电话
        /// </summary>
        protected string CompanyPhone
        {
            get
            {
                return this.companyPhone;
            }
        }

        /// <summary>
        /// Set only in OnInit from the shared cache entry, so it stays null until then.
        /// </summary>
        private SystemConfig _SystemConfig;
        /// <summary>
        /// 获取系统的业务配置
        /// </summary>
        public SystemConfig SystemConfig
        {
            get
            {
                return _SystemConfig;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //得到主题名称
            HttpCookie currCookie = this.Request.Cookies["ThemeName"];
            // A missing or empty ThemeName cookie falls back to the default theme, so every
            // request sets a theme name.
            if (currCookie != null && !string.IsNullOrEmpty(currCookie.Value))
            {
                webSiteConfig.ThemeName = currCookie.Value;
            }
            else
            {
                webSiteConfig.ThemeName = "default";
            }

            //判断是否已安装
            if (!string.IsNullOrEmpty(DBConfig.ConnectionString))
            {
                // One configuration object is shared across requests under this cache key. The
                // cast yields null when the entry is absent or has expired.
                _SystemConfig = (SystemConfig)this.Cache["SYSTEM_BIZCONFIG"];
                if (_SystemConfig == null)
                {
                    //加载系统业务配置
                    SystemConfig.Load(out _SystemConfig);
                    // The last argument is a sliding expiration. The entry lives as long as it is
                    // read at least once every 20 minutes, and the next miss after that reloads
                    // it.
                    this.Cache.Insert("SYSTEM_BIZCONFIG", _SystemConfig, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }

                //得到公司名称
                companyName = this.SystemConfig.BizConfigInfo.CompanyName;
                companyShortName = this.SystemConfig.BizConfigInfo.CompanyShortName;
                companyPhone = this.SystemConfig.BizConfigInfo.CompanyPhone;
            }
            else
            {
                // Passing true ends the response, so the maintenance check below is not reached on
                // this path.
                this.Response.Redirect("/install/default.aspx", true);
            }

            //判断系统是否维护中
            if (this.SystemConfig.BizConfigInfo.System_Run_Mode == "4")
            {
                // Run mode "4" replies with a plain notice, and Response.End stops the rest of the
                // page.
                this.Response.Write("系统正在维护，暂时不能访问！");
                Response.End();
            }
        }
        
        /// <summary>
        /// 重新加载系统配置
        /// </summary>
        protected void ReloadSystemConfig()
        {
            try
            {
                // Only drops the cached entry, and the next request's OnInit reloads the
                // configuration. Any exception from Remove is ignored.
                Cache.Remove("SYSTEM_BIZCONFIG");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Each reply helper writes a short body and calls Response.End, so nothing after the call
        /// runs on the page.
        /// </summary>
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
        /// <summary>
        /// 显示软件功能受限的提示信息
        /// </summary>
        protected void ShowSoftFunctionLimitNote(string softLevelName)
        {
            // Unlike the reply helpers, this writes to the current context's response and does not
            // end it, so the page keeps rendering after the note.
            string noteText = "<div style=\"color:red;font-size:14px;font-weight:bold;border:solid 1px red;padding:3px\">" +
                this.GetSoftFunctionLimitNoteMsg(softLevelName) + "</div>";
            HttpContext.Current.Response.Write(noteText);
        }

        /// <summary>
        /// 得到软件功能受限的提示信息
        /// </summary>
        /// <param name="softLevelName"></param>
        /// <returns></returns>
        protected string GetSoftFunctionLimitNoteMsg(string softLevelName)
        {
            // Every occurrence of the given substring is removed from the level name before it
            // goes into the message.
            string noteText = "提示：" + softLevelName.Replace("单店", "") + "不支持该功能，请升级到更高级别的版本（网址：<a href='http://www.vendor.example' target='_blank'><font color='red'>http://www.vendor.example</font></a>）！";
            return noteText;
        }
    }
}
