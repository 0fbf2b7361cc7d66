/*
 * Shows one gift-shop item. On first load it reads the shopgiftid query value, loads the shop's
 * gift record, then fetches the matching gift dictionary entry by that record's Item_Code. If
 * either lookup returns an entity with RID 0, it writes a not-found message and ends the response.
 */
using System;

using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class gift_view : BasePage_Edit
    {
        /// <summary>
        /// Starts as an empty instance and stays empty on postbacks, because it is only loaded on
        /// first load.
        /// </summary>
        public PRINENOR.Modules.Membershop.Core.Models.GiftShop.GiftInfo giftInfo = new PRINENOR.Modules.Membershop.Core.Models.GiftShop.GiftInfo();

        public PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo giftDictInfo;

        private PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift gift = new PRINENOR.Modules.Membershop.Core.Business.GiftShop.Gift();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //获取request传递过来的id
            RID = context.GetIntFromQueryString("shopgiftid");

            //当页面不是回传时
            if (!Page.IsPostBack)
            {
                this.giftInfo = this.gift.GetEntity(RID);

                if (giftInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Keyed by item code rather than id, so it depends on giftInfo having been loaded
                // first.
                this.giftDictInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetEntityByCode(giftInfo.Item_Code);
                if (giftDictInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
            }
        }
       
        private int RID;
    }
}
