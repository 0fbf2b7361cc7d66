/*
 * Shows one shop chosen by the shopcode query value: Page_Load rejects a missing or blank code,
 * then on the first request loads the shop into the public shopInfo field for the page markup,
 * ending the response with a message when no shop is found.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class shop_view : ClassLibrary.BasePage
    {
        /// <summary>
        /// Filled only on a non-postback request; it stays null on postbacks.
        /// </summary>
        public ShopInfo shopInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            string code = context.GetStringFromQueryString("shopcode");
            if (String.IsNullOrEmpty(code))
            {
                Response.Write("参数[shopcode]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.shopInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Shop.GetEntity(code);
                if (this.shopInfo == null || String.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    Response.Write("该门店不存在或已经删除！");
                    Response.End();
                }
            }
        }
    }
}
