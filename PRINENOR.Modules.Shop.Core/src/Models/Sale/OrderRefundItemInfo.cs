/*
 * Holds one product line of a refund request: a snapshot of the item's SKU, product, unit price
 * and quantity, tied to its request by Refund_ID.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请的商品（表 va_Shop_OrderRefund_Items）
    /// </summary>
    [Serializable]
    public class OrderRefundItemInfo
    {
        public int RID { get; set; }
        public int Refund_ID { get; set; }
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
        /// Quantity is decimal, matching OrderItemInfo.Quantity.
        /// </summary>
        public decimal Quantity { get; set; }
        public string Product_Image { get; set; }
    }
}
