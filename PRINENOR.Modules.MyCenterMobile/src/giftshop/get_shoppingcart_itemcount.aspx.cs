/*
 * Replies with the total quantity of goods in the logged-in member's gift cart as plain text, or
 * with a short failure message. Login is checked first and ends the response for anonymous
 * callers, so the cart code runs only for a known member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.GiftShop.Core;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    /// <summary>
    /// get_shoppingcart_itemcount 的摘要说明。
    /// 业务模块名称：礼品商城
    /// </summary>
    public partial class get_shoppingcart_itemcount : BasePage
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
                // Quantities are summed as decimals, then Convert.ToInt32 rounds to the nearest
                // whole number with ties going to even. For example, 1 + 2.5 gives 3.5, which is
                // sent as "4", and an empty cart gives "0".
                int itemCount = Convert.ToInt32(cartItems.Sum(p => p.Quantity));

                Response.Write(itemCount.ToString());
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception)
            {
                Response.Write("统计失败");
            }
            Response.End();
        }
    }
}
