/*
 * Holds one line in a shopping cart: when it was added, which item (by int id and by code),
 * descriptive strings, price, quantity, amount and an image reference, plus the owning cart's int
 * id. Every string getter returns an empty string in place of null. Clone copies all thirteen
 * fields, and ShoppingCartInfo.Clone calls it once per line.
 */
using System;
namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 购物车商品表
    /// </summary>
    [Serializable]
    public class ShoppingCartItemInfo
    {
        #region Model
        private int _RID;
        private DateTime _Add_Date;
        /// <summary>
        /// Item_ID and Item_Code are separate fields, and nothing here keeps them in step with each
        /// other.
        /// </summary>
        private int _Item_ID;
        private string _Item_Type;
        private string _Item_Category;
        private string _Item_Code;
        private string _Item_Name;
        private string _Unit;
        private decimal _Price;
        private decimal _Quantity;
        /// <summary>
        /// Amount is stored, not computed. Setting Price to 2.50 and Quantity to 4 leaves Amount at
        /// its previous value (0 on a new object) until it is assigned, for example 10.00.
        /// </summary>
        private decimal _Amount;
        private string _Item_Image;
        /// <summary>
        /// Cart_ID is an int that Clone copies. Nothing here ties it to the RID of a
        /// ShoppingCartInfo, so a line keeps its value unless a caller resets it.
        /// </summary>
        private int _Cart_ID;

        public int RID
        {
            set { _RID = value; }
            get { return _RID; }
        }

        public DateTime Add_Date
        {
            set { _Add_Date = value; }
            get { return _Add_Date; }
        }

        public int Item_ID
        {
            set { _Item_ID = value; }
            get { return _Item_ID; }
        }

        public string Item_Type
        {
            set { _Item_Type = value; }
            get { return _Item_Type == null ? string.Empty : _Item_Type; }
        }

        public string Item_Category
        {
            set { _Item_Category = value; }
            get { return _Item_Category == null ? string.Empty : _Item_Category; }
        }

        public string Item_Code
        {
            set { _Item_Code = value; }
            get { return _Item_Code == null ? string.Empty : _Item_Code; }
        }

        public string Item_Name
        {
            set { _Item_Name = value; }
            get { return _Item_Name == null ? string.Empty : _Item_Name; }
        }

        public string Unit
        {
            set { _Unit = value; }
            get { return _Unit == null ? string.Empty : _Unit; }
        }

        public decimal Price
        {
            set { _Price = value; }
            get { return _Price; }
        }

        public decimal Quantity
        {
            set { _Quantity = value; }
            get { return _Quantity; }
        }

        public decimal Amount
        {
            set { _Amount = value; }
            get { return _Amount; }
        }

        public string Item_Image
        {
            set { _Item_Image = value; }
            get { return _Item_Image == null ? string.Empty : _Item_Image; }
        }

        public int Cart_ID
        {
            set { _Cart_ID = value; }
            get { return _Cart_ID; }
        }
        #region ICloneable 成员

        /// <summary>
        /// Copying through the getters turns any null string field into an empty string in the
        /// copy.
        /// </summary>
        public ShoppingCartItemInfo Clone()
        {
            ShoppingCartItemInfo mByObject = new ShoppingCartItemInfo();

            mByObject.RID = RID;

            mByObject.Add_Date = Add_Date;

            mByObject.Item_ID = Item_ID;

            mByObject.Item_Type = Item_Type;

            mByObject.Item_Category = Item_Category;

            mByObject.Item_Code = Item_Code;

            mByObject.Item_Name = Item_Name;

            mByObject.Unit = Unit;

            mByObject.Price = Price;

            mByObject.Quantity = Quantity;

            mByObject.Amount = Amount;

            mByObject.Item_Image = Item_Image;

            mByObject.Cart_ID = Cart_ID;

            return mByObject;
        }

        #endregion ICloneable 成员

        #endregion Model
    }
}
