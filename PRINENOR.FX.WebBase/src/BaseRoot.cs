using System;
using System.Web;
using System.Web.Caching;
using System.Web.UI;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.FX.WebBase
{
    public class BaseRoot : System.Web.UI.Page
    {
        /// <summary>
        /// Every page receives the same instance from GetInstance.
        /// </summary>
        protected SystemLogHelper SystemLogHelper;

        /// <summary>
        /// One object shared across requests through the application cache, under the
        /// "WebSiteConfig" key.
        /// </summary>
        public WebSiteProperties webSiteConfig;

        /// <summary>
        /// Both path properties can be overridden, and by default they return the values set in
        /// OnInit.
        /// </summary>
        protected virtual string RootPath
        {
            get { return this._RootPath; }
        }
        protected virtual string PhyRootPath
        {
            get { return this._PhyRootPath; }
        }

        /// <summary>
        /// 页标题
        /// </summary>
        public string PageTitle { set; get; }

        protected override void OnInit(EventArgs e)
        {
            //记录软件访问日志的帮助类
            this.SystemLogHelper = PRINENOR.FX.WebBase.SystemLogHelper.GetInstance();
            //初始化站点配置
            string cacheKey = "WebSiteConfig";
            webSiteConfig = (PRINENOR.FX.Core.Config.WebSiteProperties)this.Cache[cacheKey];
            if (webSiteConfig == null)
            {
                webSiteConfig = new PRINENOR.FX.Core.Config.WebSiteProperties();
                // Inserted without an expiration, so the object stays until the cache evicts it.
                this.Cache.Insert(cacheKey, webSiteConfig);
            }

            this._RootPath = "";
            // The physical folder that the site root "/" maps to.
            this._PhyRootPath = Server.MapPath("/");

            base.OnInit(e);
        }

        /// <summary>
        /// 生命周期：自动添加作者版权信息
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // A page with no server form has a null Page.Form, which throws here. The exception is
            // swallowed, so the page still renders without the banner.
            try
            {
                System.Web.UI.LiteralControl copyRightLiteralControl = new System.Web.UI.LiteralControl();
                System.Text.StringBuilder copyRightInfo = new System.Text.StringBuilder();
                copyRightInfo.AppendLine("<!*******************************************************************");
                copyRightInfo.AppendLine("-                                                                   ");
                // The software name comes from SystemInfo.SoftInfo, and the remaining lines are
                // fixed text.
                copyRightInfo.AppendLine("- " + SystemInfo.SoftInfo.SoftName + " -");
                copyRightInfo.AppendLine("- Copyright : http://portal.vendor.example");
                copyRightInfo.AppendLine("- WebSite : http://www.vendor.example");
                copyRightInfo.AppendLine("- Email : support@vendor.example");
                copyRightInfo.AppendLine("-");
                copyRightInfo.AppendLine("******************************************************************-->");
                copyRightLiteralControl.Text = copyRightInfo.ToString();
                this.Page.Form.Controls.Add(copyRightLiteralControl);
            }
            catch (Exception)
            {
                ;
            }
            base.OnPreRender(e);
        }

        private string _RootPath = "";
        private string _PhyRootPath = "";
        
        /// <summary>
        /// Each page instance creates its own ContextHelper.
        /// </summary>
        public ContextHelper context = new ContextHelper();
    }
}
