/*
 * Holds the cart lines and the cost breakdown of an order before it is placed, and is serializable
 * so it can be kept in session state. ApplyActivities reads only Products, summing each line's
 * Charges and Quantity, so the cost fields here play no part in activity matching.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle.Models
{
    /// <summary>
    /// 订单预结算信息（结算页放在会话中，提交订单时据此计价）
    /// </summary>
    [Serializable]
    public partial class OrderPrepayInfo
    {
        public List<ShoppingCartItemInfo> Products { get; set; }
        public decimal ProductCosts { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal ShippingCosts { get; set; }
        public decimal PaymentCosts { get; set; }
        public decimal OtherCosts { get; set; }
        public decimal CouponDiscounts { get; set; }
        public decimal ActivityDiscounts { get; set; }
        public decimal OrderCharges { get; set; }
        public int ActivityID { get; set; }
        public string ActivityName { get; set; }
    }
}
