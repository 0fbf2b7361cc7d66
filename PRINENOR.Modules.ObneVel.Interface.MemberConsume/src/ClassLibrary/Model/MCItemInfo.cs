/*
 * Holds one consumed line item of a member consumption record and copies it field by field. Every
 * string property returns string.Empty when its backing field is null, so readers never see null
 * text, while the numeric properties default to zero. The items page fills one instance per posted
 * row, and MCMasterInfo.Clone calls Clone on each entry of its ConsumeItems list.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model
{
    /// <summary>
    /// Serializable lets the runtime's serializers copy the private backing fields. Those fields
    /// still hold null where no value was set, even though the getters report an empty string.
    /// </summary>
    [Serializable]
    public class MCItemInfo
    {
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private string _BizNo;
        public string BizNo
        {
            // Every string property here follows this null-coalescing pattern. A setter given null
            // keeps null in the field, and only the getter substitutes the empty string.
            get { return _BizNo ?? string.Empty; }
            set { _BizNo = value; }
        }
        private string _Item_Type;
        public string Item_Type
        {
            get { return _Item_Type ?? string.Empty; }
            set { _Item_Type = value; }
        }
        private string _Item_Category;
        public string Item_Category
        {
            get { return _Item_Category ?? string.Empty; }
            set { _Item_Category = value; }
        }
        private string _Item_Code;
        public string Item_Code
        {
            get { return _Item_Code ?? string.Empty; }
            set { _Item_Code = value; }
        }
        private string _Item_Name;
        public string Item_Name
        {
            get { return _Item_Name ?? string.Empty; }
            set { _Item_Name = value; }
        }
        private string _Unit;
        public string Unit
        {
            get { return _Unit ?? string.Empty; }
            set { _Unit = value; }
        }
        private decimal _Price;
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private decimal _Quantity;
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        /// <summary>
        /// The items page sets Costs to Price times Quantity, Charges to the final price times
        /// Quantity, and Discounts to their difference. For Price 30, final price 25 and Quantity 2
        /// that gives 60, 50 and 10. The model itself never recomputes these three.
        /// </summary>
        private decimal _Costs;
        public decimal Costs
        {
            get { return _Costs; }
            set { _Costs = value; }
        }
        private decimal _Charges;
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        private decimal _Discounts;
        public decimal Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        private string _Discount_Desc;
        public string Discount_Desc
        {
            get { return _Discount_Desc ?? string.Empty; }
            set { _Discount_Desc = value; }
        }
        private string _Waiter_Code;
        public string Waiter_Code
        {
            get { return _Waiter_Code ?? string.Empty; }
            set { _Waiter_Code = value; }
        }
        private string _Waiter_Name;
        public string Waiter_Name
        {
            get { return _Waiter_Name ?? string.Empty; }
            set { _Waiter_Name = value; }
        }
        private string _Settle_Account_Flag;
        public string Settle_Account_Flag
        {
            get { return _Settle_Account_Flag ?? string.Empty; }
            set { _Settle_Account_Flag = value; }
        }

        /// <summary>
        /// 创建一个深复制的clone
        /// </summary>
        /// <returns>MCItemInfo</returns>
        public MCItemInfo Clone()
        {
            // The copy reads through the getters, so a null string field on the source becomes an
            // empty string on the copy. Strings are immutable and the other fields are value
            // types, so no later change to either object reaches the other.
            MCItemInfo instance = new MCItemInfo();
            instance.RID = this.RID;
            instance.BizNo = this.BizNo;
            instance.Item_Type = this.Item_Type;
            instance.Item_Category = this.Item_Category;
            instance.Item_Code = this.Item_Code;
            instance.Item_Name = this.Item_Name;
            instance.Unit = this.Unit;
            instance.Price = this.Price;
            instance.Quantity = this.Quantity;
            instance.Costs = this.Costs;
            instance.Charges = this.Charges;
            instance.Discounts = this.Discounts;
            instance.Discount_Desc = this.Discount_Desc;
            instance.Waiter_Code = this.Waiter_Code;
            instance.Waiter_Name = this.Waiter_Name;
            instance.Settle_Account_Flag = this.Settle_Account_Flag;
            return instance;
        }
    }
}
