/*
 * Represents a member's shopping cart: an int id, member and customer-type strings, a creation
 * time and a list of cart lines. The Items getter creates and stores an empty list on first read.
 * Clone deep-copies the cart by cloning every line into a new list.
 */
using System;
using System.Collections.Generic;
namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 购物车类
    /// </summary>
    [Serializable] 
    public class ShoppingCartInfo
    {  
        #region Model
        private int _RID;
        private string _MemberID;
        private string _Customer_Type;
        private DateTime _Create_Date;
        /// <summary>
        /// Starts null. The Items getter replaces null with a new list whenever it finds one,
        /// including after a caller sets Items to null.
        /// </summary>
        private List<ShoppingCartItemInfo> _Items = null;

        public int RID
        {
            set{ _RID = value;}
            get{return _RID;}
        }

        public string MemberID
        {
            set{ _MemberID = value;}
            get{return _MemberID==null?string.Empty:_MemberID;}
        }

        public string Customer_Type
        {
            set{ _Customer_Type = value;}
            get{return _Customer_Type==null?string.Empty:_Customer_Type;}
        }

        public DateTime Create_Date
        {
            set{ _Create_Date = value;}
            get{return _Create_Date;}
        }
        public List<ShoppingCartItemInfo> Items
        {
            set { _Items = value; }
            get { return _Items == null ? (_Items = new List<ShoppingCartItemInfo>()) : _Items; }
        }
        #region ICloneable 成员

        public ShoppingCartInfo Clone()
        {
            ShoppingCartInfo mByObject = new ShoppingCartInfo();

            mByObject.RID = RID;

            mByObject.MemberID = MemberID;

            mByObject.Customer_Type = Customer_Type;

            mByObject.Create_Date = Create_Date;
            // Cloning each line keeps the copy's quantities and prices independent of the original
            // cart; an empty cart yields an empty list.
            List<ShoppingCartItemInfo> tempItems=new List<ShoppingCartItemInfo>();
            foreach (ShoppingCartItemInfo item in Items)
            {
                tempItems.Add(item.Clone());
            }
            mByObject.Items = tempItems;
            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
