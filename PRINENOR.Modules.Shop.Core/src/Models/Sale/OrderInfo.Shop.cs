/*
 * Holds the shop order columns used at checkout and in order administration, plus the order's item
 * list. Money is split into product, shipping, payment and other costs, with coupon and activity
 * discounts beside them. Payment, shipping, invoice and refund state live in string flags and
 * dates. Order_ID is declared in the other part of this partial class.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 商城订单（表 va_Shop_Orders）：结算页与后台订单页所用的列
    /// </summary>
    public partial class OrderInfo
    {
        public string Order_No { get; set; }
        /// <summary>订单类型：1-普通订单</summary>
        public string Order_Type { get; set; }
        public string MemberID { get; set; }
        public string Member_Name { get; set; }
        /// <summary>
        /// Order_Charges is stored, not computed from the cost and discount fields, so whoever
        /// changes one of those must set this too.
        /// </summary>
        public decimal Order_Charges { get; set; }
        public decimal Product_Costs { get; set; }
        public decimal Shipping_Costs { get; set; }
        public decimal Payment_Costs { get; set; }
        public decimal Other_Costs { get; set; }
        public decimal Coupon_Discounts { get; set; }
        public decimal Activity_Discounts { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public string Payment_Interface_ID { get; set; }
        /// <summary>订单交易类型：1-担保交易 2-实时交易</summary>
        public string OrderTransaction_Type { get; set; }
        /// <summary>
        /// Is_Payed, Is_Shipped and the other Is_ flags are strings. Their DateTime partners, such
        /// as Payed_Date, are non-nullable, so an unset date reads as DateTime.MinValue unless the
        /// code filling the object sets another value.
        /// </summary>
        public string Is_Payed { get; set; }
        public DateTime Payed_Date { get; set; }
        public string PaymentPlat_Trade_No { get; set; }
        public string ShippingWay_ID { get; set; }
        public string ShippingWay_Name { get; set; }
        public decimal Weight { get; set; }
        public int ShippingChargeTemplate_ID { get; set; }
        public string ShipTo_Customer_Name { get; set; }
        public string ShipTo_Customer_Mobile { get; set; }
        public string ShipTo_Customer_Phone { get; set; }
        public string ShipTo_Customer_Email { get; set; }
        public string ShipTo_Province_Code { get; set; }
        public string ShipTo_Province_Name { get; set; }
        public string ShipTo_City_Code { get; set; }
        public string ShipTo_City_Name { get; set; }
        public string ShipTo_District_Code { get; set; }
        public string ShipTo_District_Name { get; set; }
        public string ShipTo_Address { get; set; }
        public string Express_Company_Code { get; set; }
        public string Express_Company_Name { get; set; }
        public string Express_TrackingNo { get; set; }
        public string Is_Shipped { get; set; }
        public DateTime Shipped_Date { get; set; }
        /// <summary>
        /// Activity_ID is an int, so an order with no activity holds 0 unless it is set otherwise.
        /// </summary>
        public int Activity_ID { get; set; }
        public string Activity_Name { get; set; }
        public string Coupon_No { get; set; }
        public decimal Coupon_Face_Value { get; set; }
        public string Is_Need_Invoice { get; set; }
        public string Invoice_Info { get; set; }
        public string Customer_Msg { get; set; }
        public int Print_Count { get; set; }
        /// <summary>订单状态（见 Enums.Order.Status）</summary>
        public string Order_Status { get; set; }
        public string Close_Reason { get; set; }
        public string Is_Reviewed { get; set; }
        public string Is_Refund_Post { get; set; }
        public DateTime Refund_Post_Date { get; set; }
        public string Refund_No { get; set; }
        public string Refund_Type { get; set; }
        public string Is_Refund_Approved { get; set; }
        public string Is_Refunded { get; set; }
        public DateTime Refund_Date { get; set; }
        /// <summary>
        /// Refund_Amount is a single decimal on the order, while each refund request keeps its own
        /// expected and actual amounts in OrderRefundInfo.
        /// </summary>
        public decimal Refund_Amount { get; set; }
        public DateTime Create_Date { get; set; }

        /// <summary>
        /// Starts empty and is replaced wholesale by the setter; OrderItemInfo.Order_ID links each
        /// item back to the order.
        /// </summary>
        private List<OrderItemInfo> _Items = new List<OrderItemInfo>();
        /// <summary>订单明细</summary>
        public List<OrderItemInfo> Items { get { return _Items; } set { _Items = value; } }
    }
}
