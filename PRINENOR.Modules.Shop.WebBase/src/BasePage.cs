/*
 * On init, writes the request's execution path into a client-side pageName variable, then reads
 * the shop config from the ASP.NET cache and, on a miss, loads it and caches it for the ShopConfig
 * property used by derived pages.
 */
using System;
using System.Web.Caching;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Shop.WebBase
{
    /// <summary>
    /// 商城后台页面基类：操作员登录与权限（BasePage_Admin），并缓存商城配置（ShopConfig）。
    /// 商城配置缓存在 "SHOP_BIZCONFIG"，与模板页基类共用，随框架的 "SYSTEM_BIZCONFIG" 一起失效。
    /// </summary>
    public class BasePage : PRINENOR.FX.WebBase.BasePage_Admin
    {
        private PRINENOR.Modules.Shop.Core.Config.SystemConfig _ShopConfig;
        /// <summary>
        /// 商城配置参数对象
        /// </summary>
        protected PRINENOR.Modules.Shop.Core.Config.SystemConfig ShopConfig
        {
            get { return _ShopConfig; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string csScript = "var pageName='" + this.Request.CurrentExecutionFilePath + "';";
            Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), csScript, true);

            // The cast yields null when the entry is absent, expired or evicted, which triggers a
            // reload.
            _ShopConfig = (PRINENOR.Modules.Shop.Core.Config.SystemConfig)Page.Cache["SHOP_BIZCONFIG"];
            if (_ShopConfig == null)
            {
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out _ShopConfig);
                // The cache-key dependency drops this entry whenever SYSTEM_BIZCONFIG is removed
                // or changed, and the 20-minute expiration is sliding, so each read renews it.
                Page.Cache.Insert("SHOP_BIZCONFIG", _ShopConfig, new CacheDependency(null, new[] { "SYSTEM_BIZCONFIG" }), Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }
        }

        /// <summary>
        /// 重新加载配置：商城配置与框架配置一起（模板页基类缓存的商城配置没有随框架配置失效的依赖）
        /// </summary>
        protected new void ReloadSystemConfig()
        {
            Page.Cache.Remove("SHOP_BIZCONFIG");
            base.ReloadSystemConfig();
        }

    }
}
