/*
 * Wraps one member's cart row and its item rows. TakeCart is the only way to get an instance: it
 * finds the member's oldest cart or inserts a new one, then runs Verify so prices match the
 * catalog before anything reads them. Every item lookup, update and delete filters on the wrapped
 * cart's RID, so item IDs from other carts find nothing. Line amounts are always derived through
 * Recalculate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale
{
    /// <summary>
    /// 会员的购物车：取车时校正条目（商品已删除或下架的移出，单价随商品/SKU现价），
    /// 同一商品同一SKU只占一个条目（再加入时累加数量）。
    /// </summary>
    public partial class ShoppingCart
    {
        private static readonly TableGateway<ShoppingCartInfo> carts = new TableGateway<ShoppingCartInfo>("Shop_ShoppingCarts", "RID");
        private static readonly TableGateway<ShoppingCartItemInfo> items = new TableGateway<ShoppingCartItemInfo>("Shop_ShoppingCartItems", "RID");

        /// <summary>
        /// 当前购物车
        /// </summary>
        public ShoppingCartInfo cart;

        private ShoppingCart(ShoppingCartInfo cart)
        {
            this.cart = cart;
        }

        /// <summary>
        /// 取得会员的购物车（没有时创建），并对其中的条目进行验证和校正
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="cartType">购物车类型（空时为 "1"）</param>
        public static ShoppingCart TakeCart(string memberID, string cartType, out string errorInfo)
        {
            errorInfo = null;
            if (string.IsNullOrEmpty(memberID))
            {
                errorInfo = "会员ID为空！";
                return null;
            }
            if (string.IsNullOrEmpty(cartType)) cartType = "1";

            // Carts are matched by MemberID only, and the oldest (lowest RID) wins; cartType is
            // stored only when a new cart is created.
            List<ShoppingCartInfo> list = carts.GetList("MemberID=@MemberID", "RID ASC", TableGateway<ShoppingCartInfo>.MakeParam("@MemberID", memberID));
            ShoppingCartInfo info;
            if (list.Count > 0)
            {
                info = list[0];
            }
            else
            {
                info = new ShoppingCartInfo { MemberID = memberID, Cart_Type = cartType, Create_Date = DateTime.Now };
                // The new row's key is written back so the later item filters use it.
                info.RID = carts.Insert(info);
            }

            ShoppingCart shoppingCart = new ShoppingCart(info);
            // Verify runs on every take, so each call may delete or rewrite item rows.
            shoppingCart.Verify();
            return shoppingCart;
        }

        /// <summary>
        /// 校正：商品不存在或未上架的条目移出；单价、金额按商品（或SKU）现价重算
        /// </summary>
        private void Verify()
        {
            Commodity.Product product = new Commodity.Product();
            // GetItems returns a list fetched up front, so removing rows inside the loop does not
            // disturb the iteration.
            foreach (ShoppingCartItemInfo item in GetItems())
            {
                ProductInfo productInfo = product.GetEntity(item.Product_ID, false, false, true);
                // A Product_ID of 0 marks a product that was not found; any product that is not
                // Published is dropped as well.
                if (productInfo.Product_ID == 0 || productInfo.Status != Enums.Product.Status.Published)
                {
                    RemoveProduct(item.RID);
                    continue;
                }
                decimal price = productInfo.Price;
                // An item with a SKU is priced at that SKU's Sale_Price, and is removed if the
                // product no longer lists the SKU.
                if (!string.IsNullOrEmpty(item.SKU_ID))
                {
                    SKUInfo sku = productInfo.SKUList.Find(s => s.SKU_ID == item.SKU_ID);
                    if (sku == null)
                    {
                        RemoveProduct(item.RID);
                        continue;
                    }
                    price = sku.Sale_Price;
                }
                // Rows are written only when the price changed; e.g. quantity 3 with the price
                // moving from 10 to 12 gives Costs 36 and Charges 36 less the stored Discounts.
                if (price != item.Price)
                {
                    item.Price = price;
                    Recalculate(item);
                    items.Update(item);
                }
            }
        }

        private static void Recalculate(ShoppingCartItemInfo item)
        {
            // Discounts is kept as stored; e.g. quantity 2, price 15 and discounts 5 give Costs 30
            // and Charges 25.
            item.Costs = item.Quantity * item.Price;
            item.Charges = item.Costs - item.Discounts;
        }

        /// <summary>
        /// 加入商品；购物车中已有同一商品（同一SKU）时累加数量
        /// </summary>
        public bool AddProduct(ShoppingCartItemInfo item, out string errorInfo)
        {
            errorInfo = null;
            // Quantity is checked before merging, so a zero or negative add never lowers an
            // existing line.
            if (item.Quantity <= 0)
            {
                errorInfo = "购买数量必须大于0！";
                return false;
            }
            // Cart_ID is taken from this cart, whatever the caller passed.
            item.Cart_ID = cart.RID;
            foreach (ShoppingCartItemInfo existing in GetItems())
            {
                // Null and empty SKU_ID count as the same, so a product without a SKU matches its
                // line whether that line stored null or empty.
                if (existing.Product_ID == item.Product_ID && (existing.SKU_ID ?? "") == (item.SKU_ID ?? ""))
                {
                    // Merging goes through UpdateProductQuantity, so the combined quantity is
                    // checked against stock: 3 in the cart plus 2 added against a stock of 4 fails
                    // and rejects the whole add. The existing line keeps its own price.
                    return UpdateProductQuantity(existing.RID, existing.Quantity + item.Quantity, out errorInfo);
                }
            }
            // A new line's amounts are computed from the caller's Price, Quantity and Discounts
            // before it is inserted.
            Recalculate(item);
            item.RID = items.Insert(item);
            return item.RID > 0;
        }

        /// <summary>
        /// 修改条目的购买数量（不能超过库存）
        /// </summary>
        public bool UpdateProductQuantity(int cartItemID, decimal quantity, out string errorInfo)
        {
            errorInfo = null;
            // GetCartItemEntity returns an empty item for rows of other carts, and the RID check
            // below then rejects it.
            ShoppingCartItemInfo item = GetCartItemEntity(cartItemID);
            if (item == null || item.RID == 0)
            {
                errorInfo = "购物车中没有该商品！";
                return false;
            }
            if (quantity <= 0)
            {
                errorInfo = "购买数量必须大于0！";
                return false;
            }
            ProductInfo productInfo = new Commodity.Product().GetEntity(item.Product_ID, false, false, true);
            // Stock comes from the product, or from the SKU when the item has one; a SKU that is
            // no longer listed counts as zero stock, so any quantity fails.
            decimal stock = productInfo.Stock_Count;
            if (!string.IsNullOrEmpty(item.SKU_ID))
            {
                SKUInfo sku = productInfo.SKUList.Find(s => s.SKU_ID == item.SKU_ID);
                stock = sku == null ? 0 : sku.Stock;
            }
            if (quantity > stock)
            {
                errorInfo = "库存不足！";
                return false;
            }
            item.Quantity = quantity;
            Recalculate(item);
            return items.Update(item);
        }

        /// <summary>
        /// 移出条目
        /// </summary>
        public bool RemoveProduct(int cartItemID)
        {
            // Cart_ID in the filter keeps the delete inside this cart; the method returns false
            // when no row matched.
            return items.DeleteWhere("RID=@RID AND Cart_ID=@Cart_ID", null,
                TableGateway<ShoppingCartItemInfo>.MakeParam("@RID", cartItemID),
                TableGateway<ShoppingCartItemInfo>.MakeParam("@Cart_ID", cart.RID)) > 0;
        }

        /// <summary>
        /// 清空购物车
        /// </summary>
        /// <param name="productIDs">只移出这些商品（逗号分隔的商品ID）；空时全部移出</param>
        public bool ClearCart(string productIDs)
        {
            return ClearCart(productIDs, null);
        }

        /// <summary>
        /// Internal overload that joins a caller's transaction; with null, the delete runs on its
        /// own.
        /// </summary>
        internal bool ClearCart(string productIDs, SqlTransaction trans)
        {
            string filter = "Cart_ID=@Cart_ID";
            if (!string.IsNullOrEmpty(productIDs))
            {
                List<string> ids = new List<string>();
                // Each ID is parsed as an int and written back as text before being joined into
                // the IN list. A non-numeric entry therefore throws FormatException and nothing is
                // deleted. An input such as "5, 7" gives 5 and 7, because int.Parse accepts
                // surrounding spaces.
                foreach (string id in productIDs.Split(','))
                    ids.Add(int.Parse(id).ToString());
                filter += " AND Product_ID IN(" + string.Join(",", ids.ToArray()) + ")";
            }
            items.DeleteWhere(filter, trans, TableGateway<ShoppingCartItemInfo>.MakeParam("@Cart_ID", cart.RID));
            // Always returns true, even when no row matched.
            return true;
        }

        /// <summary>
        /// 取购物车中的一个条目；不在本车中时返回空条目（RID为0）
        /// </summary>
        public ShoppingCartItemInfo GetCartItemEntity(int cartItemID)
        {
            ShoppingCartItemInfo item = items.GetEntity(cartItemID);
            return item.Cart_ID == cart.RID ? item : new ShoppingCartItemInfo();
        }

        /// <summary>
        /// 购物车中的全部条目（按加入顺序）
        /// </summary>
        public List<ShoppingCartItemInfo> GetItems()
        {
            return items.GetList("Cart_ID=@Cart_ID", "RID ASC", TableGateway<ShoppingCartItemInfo>.MakeParam("@Cart_ID", cart.RID));
        }
    }
}
