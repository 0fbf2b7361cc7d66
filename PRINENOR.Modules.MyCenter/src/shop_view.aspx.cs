/*
 * Checks the shopcode query value and, on the first request only, loads that shop so the page
 * markup can read the public shopInfo field. A blank code, or a shop whose Shop_Code comes back
 * empty, ends the response with a plain text message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VBasicSystemBasicEntities = PRINENOR.BizComponents.SystemBasic.Entities.Models;
using VAGCommonCoreEnums = PRINENOR.BizComponents.CommonEntities.Enums;
using VAGMembershopBasic = PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.MyCenter
{
    public class shop_view : PRINENOR.Modules.MyCenter.WebBase.BasePage_Edit
    {
        VAGMembershopBasic.Shop shop = new VAGMembershopBasic.Shop();
        public VBasicSystemBasicEntities.ShopInfo shopInfo;
        protected HtmlForm Form1;

        #region 页面初始化事件
        protected void Page_Load(object sender, EventArgs e)
        {
            //获取输入参数
            string shopCode = this.context.GetStringFromQueryString("shopcode");
            // This check runs on every request, postbacks included, so no later code sees an empty
            // code.
            if (string.IsNullOrEmpty(shopCode))
            {
                Response.Write("参数[shopcode]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                // The shop is loaded only when the request is not a postback, so on postbacks
                // shopInfo stays unset.
                shopInfo = shop.GetEntity(shopCode);
                if (shopCode == null || string.IsNullOrEmpty(shopInfo.Shop_Code))
                {
                    Response.Write("该门店不存在或已经删除！");
                    Response.End();
                }
            }
        }
        #endregion
    }
}
