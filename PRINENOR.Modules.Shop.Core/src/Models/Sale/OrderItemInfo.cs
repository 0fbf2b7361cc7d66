/*
 * Holds one order line: a snapshot of the product and SKU, the unit price and quantity, the cost,
 * discount and charge amounts, and any activity that priced it.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 订单明细（表 va_Shop_Order_Items）
    /// </summary>
    [Serializable]
    public partial class OrderItemInfo
    {
        public int RID { get; set; }
        public int Order_ID { get; set; }
        public string SKU_ID { get; set; }
        public string SKU { get; set; }
        public string SKU_Content { get; set; }
        public string Product_Category { get; set; }
        public int Product_ID { get; set; }
        public string Product_Code { get; set; }
        public string Product_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Quantity is decimal, not int, the same as on the cart item and the refund item.
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Costs, Discounts and Charges are stored values; nothing here makes Charges equal Costs
        /// minus Discounts.
        /// </summary>
        public decimal Costs { get; set; }
        public decimal Discounts { get; set; }
        public decimal Charges { get; set; }
        public string Discount_Desc { get; set; }
        public decimal Weight { get; set; }
        public string Product_Image { get; set; }
        public int Activity_ID { get; set; }
        public string Activity_Type { get; set; }
    }
}
