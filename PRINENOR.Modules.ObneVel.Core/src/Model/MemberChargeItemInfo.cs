/*
 * Holds one item row for a member as plain auto-properties with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberChargeItemInfo
    /// </summary>
    [Serializable]
    public class MemberChargeItemInfo
    {
        public int RID { get; set; }
        public string MemberID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// No check ties Consumed_Quantity to Quantity, so any limit belongs to the code that sets
        /// them.
        /// </summary>
        public decimal Consumed_Quantity { get; set; }
    }
}
