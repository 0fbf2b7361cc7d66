/*
 * Shows one shop chosen by the shopcode query value. A missing value, or a code with no stored
 * shop, writes a message and ends the response. Otherwise the entity is left in the public
 * shopInfo field.
 */
using System;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.MyCenterMobile.WebBase;


namespace PRINENOR.Modules.MyCenterMobile.contact
{
    /// <summary>
    /// shop_view 的摘要说明。
    /// </summary>
    public partial class shop_view : BasePage_Admin
    {
        public ShopInfo shopInfo;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        private PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();


        protected void Page_Load(object sender, System.EventArgs e)
        {
            string G_shop_code = context.GetStringFromQueryString("shopcode");
            if (string.IsNullOrEmpty(G_shop_code))
            {
                Response.Write("参数[shopcode]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {

                // The shop is loaded only on the first request, so on a postback shopInfo stays
                // null.
                shopInfo = shop.GetEntity(G_shop_code);


                // A returned entity with an empty Shop_Code is treated as a shop that doesn't
                // exist.
                if (G_shop_code == null || string.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    Response.Write("该门店不存在或已经删除！");
                    Response.End();
                }
            }
        }


    }
}
