/*
 * Holds one payment method enabled for the shop, with its system pay-type code and name,
 * transaction type, supported devices, shop status, general status and display order.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 商城启用的支付方式（表 va_Shop_Payments）；PayType_Code 对应系统支付方式
    /// </summary>
    [Serializable]
    public partial class PaymentInfo
    {
        public int RID { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        /// <summary>交易类型：1-担保交易 2-实时交易</summary>
        public string Transaction_Type { get; set; }
        /// <summary>支持的设备（PaymentSupportDeviceType）</summary>
        public string Support_Device_Type { get; set; }
        /// <summary>
        /// Shop_Payment_Status and Status are two separate string fields.
        /// </summary>
        public string Shop_Payment_Status { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
