/*
 * Serializable flat record that joins a sale strategy's header with one rule's values. The header
 * covers code, name, business type, customer limits, date range, status and the Is_ flags. The
 * rule covers charge and donated amount, donated points, rule expression and an item line with
 * quantity, price and discount. It has the same property set as SaleStrategyInfo but no Clone, so
 * copies must be made field by field.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// SSDonateAmountRuleInfo
    /// </summary>
    [Serializable]
    public class SSDonateAmountRuleInfo
    {
        public decimal Charges { get; set; }
        public decimal Donate_Amount { get; set; }
        public string Strategy_Code { get; set; }
        public string Strategy_Name { get; set; }
        public string Strategy_Desc { get; set; }
        public string Biz_Type { get; set; }
        public string Category_Code { get; set; }
        public string Limit_Age_Range { get; set; }
        public string Limit_Sex { get; set; }
        public string Limit_Customer_Type { get; set; }
        public string Limit_Member_Level { get; set; }
        public string Discount_Range_Type { get; set; }
        public DateTime Begin_Date { get; set; }
        public DateTime End_Date { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The Is_ flags are strings, not bools, so compare them as text against the values used by
        /// whatever fills this record.
        /// </summary>
        public string Is_Donate_Amount { get; set; }
        public string Is_Donate_Gift { get; set; }
        public string Is_Donate_Point { get; set; }
        public string Is_Donate_Voucher { get; set; }
        public string Is_Discount_Amount { get; set; }
        public string Is_Discount_Rate { get; set; }
        public DateTime Create_Date { get; set; }
        public string Create_Operator_Code { get; set; }
        public string Create_Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public int RID { get; set; }
        public int Donate_Points { get; set; }
        public string Rule_Type { get; set; }
        public string Rule_Expression { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Discount_Amount { get; set; }
    }
}
