/*
 * Holds one member-level pricing row for an item in a shop, pairing a discount value with a member
 * price, along with a Clone that copies the five values into a new instance. String getters return
 * string.Empty for null fields.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    [Serializable]
    public class ChargeItemDiscountInfo
    {
        private string _Shop_Code;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string Shop_Code
        {
            get { if (_Shop_Code == null) { return string.Empty; } return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Item_Code;
        /// <summary>
        /// 货品编码
        /// </summary>
        public string Item_Code
        {
            get { if (_Item_Code == null) { return string.Empty; } return _Item_Code; }
            set { _Item_Code = value; }
        }
        private string _Level_Code;
        /// <summary>
        /// 等级编码
        /// </summary>
        public string Level_Code
        {
            get { if (_Level_Code == null) { return string.Empty; } return _Level_Code; }
            set { _Level_Code = value; }
        }
        private decimal _Member_Discount;
        /// <summary>
        /// 会员折扣
        /// </summary>
        public decimal Member_Discount
        {
            // Member_Discount and Member_Price are independent decimals that are both 0 by
            // default. Nothing here decides which one applies, derives one from the other or
            // limits the range of either.
            get { return _Member_Discount; }
            set { _Member_Discount = value; }
        }
        private decimal _Member_Price;
        /// <summary>
        /// 会员价格
        /// </summary>
        public decimal Member_Price
        {
            get { return _Member_Price; }
            set { _Member_Price = value; }
        }

        public ChargeItemDiscountInfo Clone()
        {
            // Copies through the getters, so an unset code in the source becomes string.Empty in
            // the copy, while the two decimals copy by value.
            return new ChargeItemDiscountInfo()
            {
                Shop_Code = this.Shop_Code,
                Item_Code = this.Item_Code,
                Level_Code = this.Level_Code,
                Member_Discount = this.Member_Discount,
                Member_Price = this.Member_Price
            };
        }
    }
}
