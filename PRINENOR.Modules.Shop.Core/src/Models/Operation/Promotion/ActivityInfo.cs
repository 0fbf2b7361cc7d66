/*
 * Holds a promotion campaign with its time window and status, plus two rule lists: discount rules
 * based on order amount and discount rules based on quantity. Each rule carries Activity_ID back
 * to its campaign. Both lists start empty.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Operation.Promotion
{
    /// <summary>
    /// 促销活动（表 va_Shop_Activities）；类型见 Enums.Activity.ActivityType
    /// </summary>
    [Serializable]
    public partial class ActivityInfo
    {
        public int Activity_ID { get; set; }
        public string Activity_Type { get; set; }
        public string Activity_Name { get; set; }
        public DateTime Activity_Begin_Date { get; set; }
        public DateTime Activity_End_Date { get; set; }
        public string Activity_Desc { get; set; }
        /// <summary>状态：1-启用 0-停用</summary>
        public string Activity_Status { get; set; }
        /// <summary>满额包邮的最低订单金额</summary>
        public decimal Limit_Min_Order_Amount { get; set; }
        public string Remark { get; set; }
        public DateTime Create_Date { get; set; }
        public string Create_Operator_Code { get; set; }
        public string Create_Operator_Name { get; set; }

        /// <summary>
        /// The list keeps no order. With tiers at 100 and 200, an order of 250 meets both, and
        /// picking one is left to whatever reads the list.
        /// </summary>
        private List<ActivityMEDZRuleInfo> _MEDZRules = new List<ActivityMEDZRuleInfo>();
        /// <summary>满额打折规则</summary>
        public List<ActivityMEDZRuleInfo> MEDZRules { get { return _MEDZRules; } set { _MEDZRules = value; } }

        private List<ActivityPFDZRuleInfo> _PFDZRules = new List<ActivityPFDZRuleInfo>();
        /// <summary>批发（满件）打折规则</summary>
        public List<ActivityPFDZRuleInfo> PFDZRules { get { return _PFDZRules; } set { _PFDZRules = value; } }
    }

    /// <summary>
    /// 满额打折规则：订单商品金额满 Order_Amount 打 Discount_Rate 折（如 9 即九折）
    /// </summary>
    [Serializable]
    public partial class ActivityMEDZRuleInfo
    {
        public int RID { get; set; }
        public int Activity_ID { get; set; }
        public decimal Order_Amount { get; set; }
        /// <summary>
        /// The rate is on a ten-point scale: 9 means 90 percent of the amount, so an order of 300
        /// at rate 9 comes to 270.
        /// </summary>
        public decimal Discount_Rate { get; set; }
    }

    /// <summary>
    /// 批发打折规则：购买件数满 Buy_Quantity 打 Discount_Rate 折
    /// </summary>
    [Serializable]
    public partial class ActivityPFDZRuleInfo
    {
        public int RID { get; set; }
        public int Activity_ID { get; set; }
        /// <summary>
        /// Buy_Quantity is a whole count, unlike the decimal Quantity fields on cart and order
        /// items.
        /// </summary>
        public int Buy_Quantity { get; set; }
        public decimal Discount_Rate { get; set; }
    }
}
