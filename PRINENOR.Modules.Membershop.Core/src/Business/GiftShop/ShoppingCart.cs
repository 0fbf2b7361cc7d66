/*
 * Member-facing gift cart that binds one ShoppingCartInfo record to the data-access objects for
 * carts and cart items. The constructor is private, so instances come only from TakeCart, which
 * loads a member's cart or creates one. Every item operation first requires that cart to be set.
 * Item queries are always scoped to cart.RID, and ContainsItem re-reads the cart's items so that
 * removals and quantity changes apply only to lines of this cart. Data-layer failures are rethrown
 * as new Exceptions prefixed with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.GiftShop
{
    /// <summary>
    /// 礼品车管理
    /// </summary>
    public class ShoppingCart
    {
        /// <summary>
        /// Prefix for wrapped exception messages.
        /// </summary>
        private const string CODE_PATH = "Core.ShoppingCart.";

        private DataAccess.GiftShop.ShoppingCart shoppingCartObj;
        private DataAccess.GiftShop.ShoppingCartItem shoppingCartItemObj;

        /// <summary>
        /// The cart record this object works on; its RID scopes every item query and delete.
        /// </summary>
        public ShoppingCartInfo cart;

        /// <summary>
        /// Private so that callers must go through TakeCart, which sets cart to a loaded or newly
        /// inserted record.
        /// </summary>
        private ShoppingCart(ShoppingCartInfo cartIfo)
        {
            cart = cartIfo;
            shoppingCartObj = new DataAccess.GiftShop.ShoppingCart();
            shoppingCartItemObj = new ShoppingCartItem();
        }
        /// <summary>
        /// 获取购物车
        /// </summary>
        /// <param name="memberID"></param>
        /// <param name="customerType"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static ShoppingCart TakeCart(string memberID, string customerType, out  string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                ShoppingCart sCart = null;

                DataAccess.GiftShop.ShoppingCart cartObj = new DataAccess.GiftShop.ShoppingCart();
                // An RID of 0 counts as no cart, the same as null.
                ShoppingCartInfo cartInfo = cartObj.GetEntityByMemberID(memberID);
                if (cartInfo != null && cartInfo.RID != 0)
                {
                    sCart = new ShoppingCart(cartInfo);
                }
                //购物车还未创建
                else
                {
                    // customerType is used only when a cart is created; an existing cart keeps its
                    // stored type.
                    cartInfo = new ShoppingCartInfo { MemberID = memberID, Customer_Type = customerType, Create_Date = DateTime.Now };
                    int cartID = 0;
                    // If the insert fails, sCart stays null and the method returns null with
                    // errorMsg still null.
                    if (cartObj.Insert(cartInfo, out cartID))
                    {
                        cartInfo.RID = cartID;
                        sCart = new ShoppingCart(cartInfo);
                    }
                }  
                return sCart;
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}ShoppingCart.TakeCart(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 将商品添加到购物车
        /// </summary>
        /// <param name="entity">购物车明细</param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool AddProduct(ShoppingCartItemInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            // This check sits outside the try, so its message reaches the caller unwrapped.
            if (cart == null)
            {
                throw new Exception("未取得有效的购物车！");
            }
            // The limit counts item lines, not quantities. A cart with 50 lines rejects even more
            // of a product it already holds, though that would only merge into an existing line.
            int cartItemCount = GetItems().Count;
            if (cartItemCount >= 50)
            {
                errorMsg = "礼品车已满（最多只能存放50件商品）！";
                return false;
            }
            try
            {
                int cartID = cart.RID;
                // Looks up an existing line for the same Item_Code in this cart, so repeated adds
                // merge into one line.
                ShoppingCartItemInfo cartItemInfo = shoppingCartItemObj.GetEntityByProductCode(cartID, entity.Item_Code);
                //原先没有添加过该商品，直接插入新的购物车项
                if (cartItemInfo == null || cartItemInfo.RID == 0)
                {
                    // The entity is inserted as given; this method does not set its cart
                    // reference.
                    return shoppingCartItemObj.Insert(entity);
                }
                //原先添加过该商品，在原有数量基础上增加
                else
                {
                    // The whole line is repriced at the newly passed price. Example: 2 held at 100
                    // plus 3 added at 120 gives quantity 5 and amount 600.
                    decimal newQuantity = cartItemInfo.Quantity + entity.Quantity;
                    decimal newPrice = entity.Price;
                    decimal newAmount = newQuantity * newPrice;
                    return shoppingCartItemObj.UpdateQuantityAndAmount(cartItemInfo.RID, newQuantity, newPrice, newAmount);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}ShoppingCart.AddProduct(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 将商品从购物车中移除
        /// </summary>
        /// <param name="cartItemID"></param>
        /// <returns></returns>
        public bool RemoveProduct(int cartItemID)
        {
            try
            {
                if (cart == null)
                {
                    throw new Exception("未取得有效的购物车！");
                }
                // Guards against deleting a line that belongs to another cart; such an ID returns
                // false without deleting.
                if (!ContainsItem(cartItemID))
                {
                    return false;
                }
                return shoppingCartItemObj.Delete(cartItemID);
            }
            catch (Exception exp)
            {
                // The wrapped message names ShoppingCartItem.Delete, not RemoveProduct.
                throw new Exception(string.Format("{0}ShoppingCartItem.Delete(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 更新购物车中的某个商品的数量
        /// </summary>
        /// <param name="cartItemID"></param>
        /// <param name="newQuantity"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool UpdateProductQuantity(int cartItemID, decimal newQuantity, out string errorMsg)
        {
            errorMsg = null;
            if (cart == null)
            {
                throw new Exception("未取得有效的购物车！");
            }
            try
            {
                // The line is loaded by its own ID first; ContainsItem then confirms it belongs to
                // this cart before any update.
                ShoppingCartItemInfo cartItemInfo = shoppingCartItemObj.GetEntity(cartItemID);
                if (cartItemInfo == null || cartItemInfo.RID == 0 || !ContainsItem(cartItemInfo.RID))
                {
                    errorMsg = "购物车中不存在该商品！";
                    return false;
                }
                else
                {
                    // Keeps the stored unit price and recomputes only the amount. Example: new
                    // quantity 4 at price 25 gives amount 100.
                    decimal newPrice = cartItemInfo.Price;
                    decimal newAmount = newQuantity * newPrice;
                    return shoppingCartItemObj.UpdateQuantityAndAmount(cartItemInfo.RID, newQuantity, newPrice, newAmount);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}ShoppingCart.UpdateProductQuantity(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 清空购物车
        /// </summary>
        /// <returns></returns>
        public bool ClearCart(params object[] args)
        {
            if (cart == null)
            {
                throw new Exception("未取得有效的购物车！");
            }
            try
            {
                // Deletes all item lines of this cart; the cart record itself stays, so TakeCart
                // will find it again.
                return shoppingCartItemObj.DeleteByCartID(cart.RID);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}ShoppingCart.ClearCart(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 清空购物车
        /// </summary>
        /// <param name="trans">事物</param>
        /// <returns></returns>
        public bool ClearCart(System.Data.SqlClient.SqlTransaction trans, params object[] args)
        {
            if (cart == null)
            {
                throw new Exception("未取得有效的购物车！");
            }
            try
            {
                // Same as the overload above, but enlisted in the caller's transaction so clearing
                // can commit together with order creation.
                return shoppingCartItemObj.DeleteByCartID(cart.RID, trans);
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format("{0}ShoppingCart.ClearCart(...):{1}", CODE_PATH, exp.Message));
            }
        }
        /// <summary>
        /// 获取购物车中商品
        /// </summary>
        /// <returns></returns>
        public List<ShoppingCartItemInfo> GetItems()
        {
            try
            {
                if (cart == null)
                {
                    throw new Exception("未取得有效的购物车！");
                }
                List<ShoppingCartItemInfo> entities = new List<ShoppingCartItemInfo>();
                // Cart_ID is an int, so it is formatted straight into the filter. Lines come back
                // ordered by RID, the order in which they were inserted.
                DataTable dtb = shoppingCartItemObj.GetDataList(string.Format("Cart_ID={0}", cart.RID), "RID ASC");
                foreach (DataRow drw in dtb.Rows)
                {
                    // Row mapping is done by the data-access object here, unlike Gift, which maps
                    // rows itself.
                    ShoppingCartItemInfo entity = shoppingCartItemObj.ConvertDataRowToEntity(drw);
                    entities.Add(entity);
                }
                return entities;
            }
            catch (Exception exp)
            {
                // The wrapped message names ShoppingCart.GetEntity, not GetItems.
                throw new Exception(string.Format("{0}ShoppingCart.GetEntity(...):{1}", CODE_PATH, exp.Message));
            }

        }
        /// <summary>
        /// 判断购物车明细是否属于当前购物车
        /// </summary>
        /// <param name="cartItemID"></param>
        /// <returns></returns>
        private bool ContainsItem(int cartItemID)
        {
            // Runs a fresh query of the whole cart on each call, so it reflects the database
            // rather than any cached list.
            return GetItems().Exists(item => item.RID == cartItemID);
        }
    }
}
