/*
 * Carries one activity's outcome; a free-shipping result leaves DiscountRate at 0, and a discount
 * result leaves Is_Shipping_Free false.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle.Models
{
    /// <summary>
    /// 一个促销活动应用到预结算订单上的结果：包邮，或按折扣率（0.9 即九折）打折
    /// </summary>
    [Serializable]
    public partial class ActivityResult
    {
        public int ActivityID { get; set; }
        public string ActivityName { get; set; }
        public bool Is_Shipping_Free { get; set; }
        public decimal DiscountRate { get; set; }
    }
}
