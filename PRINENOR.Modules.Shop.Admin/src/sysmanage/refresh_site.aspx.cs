/*
 * Regenerates three static files for the shop front end from live pages. The button handler
 * downloads the rendered HTML of the site navigation page, the product menu page and the shop home
 * page, and writes each one as UTF-8 to a file under /shop on this server. Each step has its own
 * try/catch, so a failed step is reported and the later steps still run. The green or red status
 * lines are gathered in one string and shown in the label at the end.
 */
namespace PRINENOR.Modules.Shop.Admin.sysmanage
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using PRINENOR.Modules.Shop.WebBase;
    using PRINENOR.Utils;
    using System.Text;

    public partial class refresh_site : BasePage_Edit
    {

        /// <summary>
        /// Nothing happens on load; all the work is done in the button handler.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// 刷新网站[由动态访问页面生成静态页面]
        /// </summary>
        public void btnRefreshSite_Click(object sender, System.EventArgs e)
        {
            // Collects one coloured status line per step, each followed by a line break tag, for
            // lblRefreshSiteInfo.
            string responseText = string.Empty;

            // All three steps reuse these variables and assign them before use. If a download
            // throws, its write is skipped, so HTML from an earlier step is never written to a
            // later file.
            string remotePath = "";
            string htmlCode = "";
            string physicalPath = "";
            #region 1
            try
            {
                remotePath = "shop/admin/sysmanage/refresh_source/site_navmenu.aspx";
                htmlCode = PRINENOR.Utils.Net.DownHtmlCodeByUrl(remotePath, Encoding.UTF8);
                physicalPath = Server.MapPath("/shop/include/mainnav_items.aspx");
                FSHelper.WriteFile(physicalPath, htmlCode, "utf-8");
                responseText += "<font color='green'>刷新网站主导航成功！</font>";
            }
            catch (Exception ex)
            {
                responseText += "<font color='red'>刷新商品主导航失败：" + ex.Message + "</font>";
            }
            responseText += "<br />";
            #endregion

            #region 2
            try
            {
                remotePath = "shop/admin/sysmanage/refresh_source/product_menus.aspx";
                htmlCode = PRINENOR.Utils.Net.DownHtmlCodeByUrl(remotePath, Encoding.UTF8);
                physicalPath = Server.MapPath("/shop/include/main_product_menu.aspx");
                FSHelper.WriteFile(physicalPath, htmlCode, "utf-8");
                responseText += "<font color='green'>刷新商品主菜单成功！</font>";
            }
            catch (Exception ex)
            {
                responseText += "<font color='red'>刷新商品主菜单失败：" + ex.Message + "</font>";
            }
            responseText += "<br />";
            #endregion

            #region 3
            try
            {
                remotePath = "/shop/default.aspx";
                htmlCode = PRINENOR.Utils.Net.DownHtmlCodeByUrl(remotePath, Encoding.UTF8);
                physicalPath = Server.MapPath("/shop/default.html");
                FSHelper.WriteFile(physicalPath, htmlCode, "utf-8");
                responseText += "<font color='green'>刷新网站首页成功！</font>";
            }
            catch (Exception ex)
            {
                responseText += "<font color='red'>刷新网站首页失败：" + ex.Message + "</font>";
            }
            responseText += "<br />";
            #endregion

            this.lblRefreshSiteInfo.Text = responseText;
        }
    }
}
