/*
 * Shows the member's gift shop cart and handles its ajax edits. The cart is taken on every
 * request. An act of updateQuantity, removeProduct or clearCart changes the cart, writes "ok" or
 * error text and ends the response, and an unknown act returns with an empty body. Otherwise, on
 * first load, the items are bound to the repeater, and their count and summed amount go into
 * public fields for the markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class shoppingcart : BasePage_Edit
    {
        /// <summary>
        /// These are public so the markup can read them, and they stay 0 on postbacks because only
        /// the first load sets them.
        /// </summary>
        public decimal totalProductCosts = 0.0M;
        public int productCount = 0;

        #region webform method

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            //默认取出购物车记录到Session中，如有则不加载，防止在这之前没加载到Session中
            string errorInfo = null;
            // The cart is taken before the act branch because both the ajax actions and the
            // listing work on it.
            ShoppingCart shoppingCart = ShoppingCart.TakeCart(this.MemberID, null, out errorInfo);


            #region ajax


            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                int carItemID = 0;
                switch (act)
                {
                    case "updateQuantity":  //修改单件商品数量
                        // Parse throws when carItemID is missing or not an integer, and nothing
                        // here catches the exception.
                        carItemID = Int32.Parse(Request["carItemID"]);
                        decimal quantity = decimal.Parse(Request["quantity"]);
                        if (shoppingCart.UpdateProductQuantity(carItemID, quantity, out errorInfo))
                        { Response.Write("ok"); }
                        else
                        { Response.Write(errorInfo); }
                        // Response.End stops the request here, so the following break is not
                        // reached in normal flow.
                        Response.End();
                        break;
                    case "removeProduct":  //移除商品(带ID)
                        carItemID = Int32.Parse(Request["carItemID"]);
                        if (shoppingCart.RemoveProduct(carItemID))
                        { Response.Write("ok"); }
                        else
                        { Response.Write(errorInfo); }
                        Response.End();
                        break;
                    case "clearCart":  //清空购物车
                        if (shoppingCart.ClearCart(""))
                        { Response.Write("ok"); }
                        else
                        { Response.Write(errorInfo); }
                        Response.End();
                        break;
                    default:
                        break;
                }
                return;
            }


            #endregion

            #region normal

            if (!this.Page.IsPostBack)
            {
                List<ShoppingCartItemInfo> shoppingCartItemList = shoppingCart.GetItems();
                rpMain.DataSource = shoppingCartItemList;
                rpMain.DataBind();
                this.productCount = shoppingCartItemList.Count;
                // An empty cart gives 0, and items with amounts 12.50 and 7.50 give 20.00.
                totalProductCosts = shoppingCartItemList.Sum(p => p.Amount);
            }

            #endregion
        }

        #endregion

        #endregion
    }
}
