/*
 * Base page for the shop's standard template. Its OnInit stops the request with a closed-shop
 * message when the business config disables the shop. It also publishes the current page path to
 * client script and supplies ShopConfig from the ASP.NET cache.
 */
using System;
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard.ClassLibrary
{
    public class BasePage : PRINENOR.FX.WebBase.BasePage
    {
        /// <summary>
        /// 商城根虚拟路径
        /// </summary>
        protected string ShopRoot { get { return Config.ShopRoot; } }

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
            if (!this.SystemConfig.BizConfigInfo.Shop_Enabled)
            {
                this.Response.Write("商城已关闭！");
                // Response.End stops the page here, so nothing below runs when the shop is closed.
                this.Response.End();
            }

            string script = "var pageName='" + this.Request.CurrentExecutionFilePath + "';";

            // A new GUID key on each request keeps this registration from colliding with other
            // startup scripts registered for the same page type.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(),
                                                         Guid.NewGuid().ToString(),
                                                         script,
                                                         true);

            // ShopConfig stays null until this runs; on a cache miss the config is loaded and
            // cached with a 20-minute sliding expiration, so pages share one copy until it goes
            // unused that long.
            _ShopConfig = (PRINENOR.Modules.Shop.Core.Config.SystemConfig)Cache["SHOP_BIZCONFIG"];
            if (_ShopConfig == null)
            {
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out _ShopConfig);
                Cache.Insert("SHOP_BIZCONFIG", _ShopConfig, null,
                        System.Web.Caching.Cache.NoAbsoluteExpiration,
                        System.TimeSpan.FromMinutes(20));
            }
        }

    }//end Class BasePage
}
