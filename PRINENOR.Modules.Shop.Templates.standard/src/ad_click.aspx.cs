/*
 * Handles a click on an advertisement: it reads the ad ID from the query string, loads the ad,
 * adds one to its hit count and then redirects the browser to the ad's link. An invalid ID, a
 * missing ad or a failed update ends the response with a plain text message before the redirect is
 * reached.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using BasePage = PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage;
using PRINENOR.Modules.Shop.Core.Business.CM;
using PRINENOR.Modules.Shop.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class ad_click : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            int adID = context.GetIntFromQueryString("adID");

            // The code treats -1 as a missing or non-numeric adID, and Response.End stops the
            // request here.
            if (adID == -1)
            {
                Response.Write("参数[adID]的值无效！");
                Response.End();
            }

            Ad adService = new Ad();
            AdInfo adInfo = adService.GetEntity(adID);

            try
            {
                if (adInfo == null || adInfo.Ad_ID == 0)
                {
                    Response.Write("该广告不存在或已经删除!");
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                Response.Write("加载广告信息失败：" + ex.Message);
                Response.End();
            }

            try
            {
                // The hit is counted before the link is checked, so a click is recorded even when
                // the ad has no link.
                adService.UpdateHits(adID);
            }
            catch (Exception ex)
            {
                Response.Write("更新广告统计信息失败：" + ex.Message);
                Response.End();
            }

            if (!String.IsNullOrEmpty(adInfo.Ad_Link))
            {
                Response.Redirect(adInfo.Ad_Link, true);
            }
        }
    }
}
