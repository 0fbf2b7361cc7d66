/*
 * Sends a visitor to the right shop page on first load. With one enabled shop the visitor goes
 * straight to shop_view.aspx, with several shops in one city to city_shops.aspx for that city, and
 * with shops in more than one city to cities.aspx. Server.Transfer hands over the request on the
 * server without a browser redirect, and passing false drops the current query and form values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MyCenterMobile.contact
{
#region _default

public partial class _default : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_Admin
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            //初始化操作
            PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shopBiz = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();
            
            //获取门店列表
            List<ShopInfo> shopList = shopBiz.GetList("Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "'", "Shop_Code ASC");
            if (shopList.Count <= 1)
            {
                // When there is exactly one shop, its code is passed on as shopcode.
                Server.Transfer("shop_view.aspx?shopcode=" + shopList[0].Shop_Code, false);
                return;
            }

            //获取城市列表
            List<string> cityList = new List<string>();
            // Collects distinct city codes in first-seen order. For example, shops in cities A, A
            // and B give [A, B], a count of 2, which leads to cities.aspx.
            foreach (ShopInfo info in shopList)
            {
                if (!cityList.Contains(info.City_Code))
                {
                    //加入到区域列表中
                    cityList.Add(info.City_Code);
                }
            }
            
            if (cityList.Count > 1)
            {
                Server.Transfer("cities.aspx", false);
                return;
            }
            else
            {
                // With a single city, its code is passed on as cityCode.
                Server.Transfer("city_shops.aspx?cityCode=" + cityList[0], false);
                return;
            }
        }
    }
}
#endregion
}
