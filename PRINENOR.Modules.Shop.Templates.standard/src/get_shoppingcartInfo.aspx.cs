/*
 * Returns the logged-on member's cart totals as a small JSON object. Visitors who are not logged
 * on get an empty body, because Response.End stops the request before the cart is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class get_shoppingcartInfo : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        public int itemCount;
        public decimal totalCosts = 0.0M;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 先执行权限验证
            string memberID;
            string pwdMD5;
            if (!Membership.MemberIsLogon(out memberID, out pwdMD5))
            {
                Response.Write("");
                Response.End();
            }
            #endregion

            string extension;
            ShoppingCart shoppingCart = ShoppingCart.TakeCart(memberID, null, out extension);
            List<ShoppingCartItemInfo> items = shoppingCart.GetItems();

            // Quantities and charges are summed over all cart lines. For example, lines of 2 and 1
            // costing 20.00 and 5.50 give {"itemCount":3,"totalCosts":25.50}, and an empty cart
            // gives zeros.
            itemCount = Convert.ToInt32(items.Sum(p => p.Quantity));
            totalCosts = items.Sum(p => p.Charges);
            string result = "{\"itemCount\":" + itemCount.ToString() + ",\"totalCosts\":" + totalCosts.ToString() + "}";
            Response.Write(result);
            Response.End();
        }
    }
}
