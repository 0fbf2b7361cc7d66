/*
 * Loads every shop whose Status equals the Enabled value, ordered by City_InputCode, and keeps
 * both the list and its count in page fields.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Utils;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.contact
{
    public partial class cities : BasePage_Admin
    {
        public int shopCount = 0;
        protected List<ShopInfo> shopList = null;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        private PRINENOR.Modules.Membershop.Core.Business.Basic.Shop shop = new PRINENOR.Modules.Membershop.Core.Business.Basic.Shop();

        protected void Page_Load(object sender, EventArgs e)
        {
            // The enum is cast to int and written with format "d", so Status is compared against
            // its plain digits as a quoted string.
            shopList = shop.GetList("Status='" + ((int)(DictDataStatus.Enabled)).ToString("d") + "'", "City_InputCode ASC");
            shopCount = shopList.Count;
        }
    }
}
