/*
 * Replies with the summed Amount of every item in the logged-in member's gift cart as plain text.
 * It uses the same login check and the same failure text as the item-count page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.GiftShop.Core;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    /// <summary>
    /// get_shoppingcart_totalcharges 的摘要说明。
    /// 业务模块名称：礼品商城
    /// </summary>
    public partial class get_shoppingcart_totalcharges : BasePage
    {

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string MemberCode = null;
            string MemberName = null;

            if (!Membership.MemberIsLogon(ref MemberCode, ref MemberName))
            {
                Response.Write("尚未登录");
                Response.End();
            }

            try
            {
                string errorMessage = null;
                ShoppingCart cart = ShoppingCart.TakeCart(MemberCode, "1", out errorMessage);
                if (cart == null)
                {
                    throw new Exception("取得礼物车失败：" + errorMessage);
                }

                List<ShoppingCartItemInfo> cartItems = cart.GetItems();
                int itemsCount = cartItems.Count;
                // Amounts are summed as decimals, and an empty cart sums to 0.
                decimal totalCharges = cartItems.Sum(p => p.Amount);

                // Format "F0" writes a whole number with no decimal places, so a total of 120.4 is
                // sent as "120".
                Response.Write(totalCharges.ToString("F0"));
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception)
            {
                // Any failure, including a missing cart, sends this fixed text instead of a
                // number, so the reply isn't always numeric.
                Response.Write("统计失败");
            }
            Response.End();
        }
    }
}
