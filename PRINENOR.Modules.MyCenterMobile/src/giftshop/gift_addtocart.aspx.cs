/*
 * Adds one gift to the logged-in member's gift cart from posted productID and quantity values,
 * then replies with the new cart totals. The gift is looked up twice: first by ID in the gift
 * shop, then by its item code in the basic gift data, and both must exist with a nonzero RID. The
 * cart line copies type, category, code, name, unit and image from the basic record and takes its
 * price from the gift's Cost_Points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.GiftShop.Core;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    /// <summary>
    /// gift_addtocart 的摘要说明。
    /// 业务模块名称：礼品商城
    /// </summary>
    public partial class gift_addtocart : BasePage
    {

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string MemberCode = null;
            string MemberName = null;

            if (!Membership.MemberIsLogon(ref MemberCode, ref MemberName))
            {
                Response.Write("NOTLOGIN");
                Response.End();
            }

            // Missing or non-numeric form values make Parse throw, so no cart work is done for
            // such a request.
            int productID = int.Parse(Request.Form["productID"]);
            decimal quantity = decimal.Parse(Request.Form["quantity"]);

            string errorMessage = null;
            ShoppingCart cart = ShoppingCart.TakeCart(MemberCode, "1", out errorMessage);
            if (cart == null)
            {
                throw new Exception("取得礼物车失败：" + errorMessage);
            }

            ShoppingCartItemInfo itemInfo = new ShoppingCartItemInfo();

            Gift gift = new Gift();
            GiftInfo giftInfo = gift.GetEntity(productID);   //礼品信息

            if (giftInfo == null || giftInfo.RID == 0)
            {
                throw new Exception("该礼品不存在或已经删除！");
            }

            PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo giftBasic = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetEntityByCode(giftInfo.Item_Code);
            if (giftBasic == null || giftBasic.RID == 0)
            {
                throw new Exception("该礼品不存在或已经删除！");
            }

            // Cart_ID links the new line to the member's cart record.
            itemInfo.Cart_ID = cart.cart.RID;
            itemInfo.Item_ID = giftInfo.RID;
            itemInfo.Item_Type = giftBasic.Item_Type;
            itemInfo.Item_Category = giftBasic.Category_Code;
            itemInfo.Item_Code = giftBasic.Item_Code;
            itemInfo.Item_Name = giftBasic.Item_Name;
            itemInfo.Unit = giftBasic.Unit;
            itemInfo.Price = (decimal)giftInfo.Cost_Points;
            itemInfo.Quantity = quantity;
            // Amount is quantity times the points price, so 2 items at 150 points give 300.
            itemInfo.Amount = itemInfo.Quantity * itemInfo.Price;
            itemInfo.Item_Image = giftBasic.Item_Image;
            itemInfo.Add_Date = System.DateTime.Now;

            bool success = false;
            string addError = null;
            // Add errors, whether reported through addError or thrown, both end as a false success
            // with a message to send back.
            try
            {
                success = cart.AddProduct(itemInfo, out addError);
            }
            catch (Exception ex)
            {
                success = false;
                addError = ex.Message;
            }

            //统计购物车资料
            List<ShoppingCartItemInfo> cartItems = cart.GetItems();
            int itemCount = Convert.ToInt32(cartItems.Sum(p => p.Quantity));
            decimal cartTotalCharges = cartItems.Sum(p => p.Amount);

            if (success)
            {
                // The reply format is ok|count|total, for example "ok|3|450.00", with the total
                // written to two decimals.
                Response.Write("ok|" + itemCount.ToString()
                    + "|" + cartTotalCharges.ToString("F2"));
                Response.End();
            }
            else
            {
                Response.Write(addError);
                Response.End();
            }
        }
    }
}
