/*
 * Handles an add-to-cart request and answers in plain text rather than a page. It requires a
 * logged-on member and reads product ID, quantity and SKU from the form. It builds a cart item
 * priced from the chosen SKU or from the product itself, checks stock and adds the item to the
 * member's cart. The reply is "NOTLOGIN", a stock or spec message, the cart's error text, or
 * "ok|count|total", where total sums the Charges of every cart item. Every exit ends the response
 * so nothing else is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class product_addtocart : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        /// <summary>
        /// 加入购物车
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string uid;
            string ulid;
            // MemberIsLogon supplies the member id used to take the cart; when nobody is logged
            // on, the caller receives only the literal NOTLOGIN because Response.End stops the
            // request.
            if (!Membership.MemberIsLogon(out uid, out ulid)) 
            {
                Response.Write("NOTLOGIN");
                Response.End();
            }

            // Both numbers are parsed without checks, so a missing or non-numeric field throws
            // before any cart work starts.
            int productID = int.Parse(Request.Form["productID"]);
            decimal qty = decimal.Parse(Request.Form["quantity"]);
            string skuid = Request.Form["SKUID"];

            #region 取得购物车
            string msg = null;
            // The second argument "1" is passed as it stands; on failure msg carries the reason,
            // which is raised as an exception rather than written as a text reply.
            ShoppingCart cart = ShoppingCart.TakeCart(uid, "1", out msg);
            if (cart == null) 
            {
                throw new Exception("取得购物车失败：" + msg);
            }
            #endregion

            #region 构建购物车条目
            ShoppingCartItemInfo item = new ShoppingCartItemInfo();
            // The product is reloaded from the store, so price, weight and stock come from server
            // data, not from the posted form.
            ProductInfo productInfo = new Product().GetEntity(productID, false, false, true);
            // SKU pricing applies only when the product is flagged "1" and actually has SKUs;
            // otherwise the product-level price, weight and stock are used.
            if (productInfo.Is_Has_SKU == "1" && productInfo.SKUList.Count > 0)
            {
                bool skuFound = false;
                foreach (SKUInfo s in productInfo.SKUList) 
                {
                    if (s.SKU_ID == skuid)
                    {
                        skuFound = true;
                        item.SKU_ID = s.SKU_ID;
                        item.SKU = s.SKU;
                        item.SKU_Content = s.SKU_Content;
                        item.Price = s.Sale_Price;
                        item.Weight = s.Weight;
                        
                        // Stock is checked per SKU, e.g. stock 3 with quantity 5 stops here with
                        // the shortage message and the cart is left untouched.
                        if (s.Stock < qty)
                        {
                            Response.Write("库存不足！");
                            Response.End();
                            return;
                        }

                        break;
                    }
                }

                // A posted SKUID that matches none of the product's SKUs is rejected, so a product
                // with specs is never added without one.
                if (!skuFound)
                {
                    Response.Write("商品规格不存在！");
                    Response.End();
                    return;
                }
            }
            else
            {
                item.Price = productInfo.Price;
                item.Weight = productInfo.Weight;
                
                //库存检查
                if (productInfo.Stock_Count < qty)
                {
                    Response.Write("库存不足！");
                    Response.End();
                    return;
                }
            }

            // cart.cart.RID ties the item to the cart obtained above.
            item.Cart_ID = cart.cart.RID;
            item.Product_Category = productInfo.ProductCategory_ID.ToString();
            item.Product_ID = productInfo.Product_ID;
            item.Product_Code = productInfo.Product_Code;
            item.Product_Name = productInfo.Product_Name;
            item.Unit = productInfo.Unit;
            item.Quantity = qty;            
            // Costs is quantity times unit price, e.g. 2 × 49.90 = 99.80.
            item.Costs = item.Quantity * item.Price;
            item.Discounts = (decimal)0.0;
            item.Charges = item.Costs - item.Charges;
            item.Discount_Desc = string.Empty;
            item.Product_Image = productInfo.Product_Image1;
            item.Add_Date = DateTime.Now;
            #endregion

            #region 添加到购物车
            // Exceptions from AddProduct become a false result carrying the message, so the caller
            // always gets a text reply.
            bool isOk = false;
            string error = null;
            try
            {
                isOk = cart.AddProduct(item, out error);
            }
            catch (Exception ex)
            {
                isOk = false;
                error = ex.Message;
            }
            #endregion

            #region 取出购物车条目数和总金额
            // Count and total are read after the add attempt, so on success they already include
            // the new item.
            List<ShoppingCartItemInfo> items = cart.GetItems();
            int items_len = items.Count;
            decimal sum_cost = items.Sum(p => p.Charges);
            #endregion

            if (isOk)
            {
                // Reply format is ok|itemCount|total with two decimals, e.g. ok|3|249.70.
                Response.Write("ok|" + items_len.ToString() + "|" + sum_cost.ToString("F2"));
                Response.End();
            }
            else
            {
                Response.Write(error);
                Response.End();
            }
        }
    }
}
