/*
 * Holds one flash-sale campaign for a single product, with its price, quantity caps, counters and
 * time window.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Operation.Flashsale
{
    /// <summary>
    /// 限时抢购活动（表 va_Shop_Flashsale_Activities）：一个商品在活动时间内以抢购价出售，
    /// 总量 Total_Quantity，每人限购 Limit_Quantity；已抢购量 Ordered_Quantity
    /// </summary>
    [Serializable]
    public partial class ActivityInfo
    {
        public int Activity_ID { get; set; }
        public int Product_ID { get; set; }
        public string Activity_Name { get; set; }
        public decimal Price { get; set; }
        public int Total_Quantity { get; set; }
        public int Limit_Quantity { get; set; }
        /// <summary>
        /// Counts the units already taken, so the remaining quantity is Total_Quantity minus this
        /// value; for example, 100 in total with 37 ordered leaves 63.
        /// </summary>
        public int Ordered_Quantity { get; set; }
        public DateTime Last_Ordered_Date { get; set; }
        /// <summary>
        /// The begin and end dates bound the window in which Price applies.
        /// </summary>
        public DateTime Activity_Begin_Date { get; set; }
        public DateTime Activity_End_Date { get; set; }
        public string Activity_Desc { get; set; }
        /// <summary>状态：1-启用 0-停用</summary>
        public string Activity_Status { get; set; }
        public string Remark { get; set; }
        public DateTime Create_Date { get; set; }
        public string Create_Operator_Code { get; set; }
        public string Create_Operator_Name { get; set; }
    }
}
