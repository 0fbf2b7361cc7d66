/*
 * Declares the order key and marks the whole partial OrderInfo as serializable.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 商城订单
    /// </summary>
    [Serializable]
    public partial class OrderInfo
    {
        public int Order_ID { get; set; }
    }
}
