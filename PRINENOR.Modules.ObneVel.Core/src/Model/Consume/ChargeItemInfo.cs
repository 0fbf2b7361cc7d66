/*
 * Holds one consumption item with pricing, discount, waiter, settlement and payment fields.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
    /// <summary>
    /// ChargeItemInfo
    /// </summary>
    [Serializable]
    public class ChargeItemInfo
    {
        public string Item_Category { get; set; }
        public string Item_Type { get; set; }
        public string Item_Name { get; set; }
        public string Item_Code { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Price, Quantity, Costs, Charges and Discounts are decimals sent as Decimal parameters.
        /// </summary>
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Costs { get; set; }
        public decimal Charges { get; set; }
        public decimal Discounts { get; set; }
        public string Discount_Desc { get; set; }
        public string Waiter_Name { get; set; }
        public string Waiter_Code { get; set; }
        public string Settle_Account_Flag { get; set; }
        /// <summary>
        /// A TableDAO keyed on MasterID takes it as identity, while any other key falls back to
        /// RID, so exactly one of the two is left out of inserts.
        /// </summary>
        public int MasterID { get; set; }
        public int RID { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public decimal PayAmount { get; set; }
        public string Certificate_No { get; set; }
    }
}
