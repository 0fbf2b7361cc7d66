/*
 * Gives each portal admin page the portal settings, taken from the ASP.NET cache during OnInit and
 * loaded from the database only when the cache entry is missing or has expired.
 */
using System;
using System.Web.Caching;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.Core.Config;

namespace PRINENOR.Modules.Portal.WebBase
{
    /// <summary>
    /// 门户后台页面的基类：缓存门户系统配置（"PORTAL_BIZCONFIG"，门户的图片上传处理程序也读取该缓存），
    /// 配置保存后由 ReloadSystemConfig 重新加载
    /// </summary>
    public class BasePage : PRINENOR.FX.WebBase.BasePage_Admin
    {
        private SystemConfig _PortalConfig;
        /// <summary>
        /// 门户系统配置
        /// </summary>
        protected SystemConfig PortalConfig
        {
            get
            {
                return _PortalConfig;
            }
        }

        /// <summary>
        /// 门户页面里的 SystemConfig 指门户的配置（名称与其类型相同，页面也以它调用 SystemConfig.BizConfig 的静态方法）
        /// </summary>
        protected new SystemConfig SystemConfig
        {
            get
            {
                return _PortalConfig;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The base initialisation runs first, before the cached settings are read.
            base.OnInit(e);

            // The cast gives null when the entry is absent; an object of another type under this
            // key would throw here.
            _PortalConfig = (SystemConfig)Page.Cache["PORTAL_BIZCONFIG"];
            if (_PortalConfig == null)
            {
                ReloadSystemConfig();
            }
        }

        /// <summary>
        /// 重新从数据库加载门户系统配置并放入缓存
        /// </summary>
        protected void ReloadSystemConfig()
        {
            // If Load throws, nothing is cached and the exception leaves OnInit.
            SystemConfig.Load(ref _PortalConfig);
            // The expiry is sliding: the entry is dropped after 20 minutes with no read, and each
            // page's read in OnInit starts those 20 minutes again.
            Page.Cache.Insert("PORTAL_BIZCONFIG", _PortalConfig, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
        }
    }
}
