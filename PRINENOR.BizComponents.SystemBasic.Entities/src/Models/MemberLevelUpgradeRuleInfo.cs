/*
 * Serializable rule giving one Level_Code three decimal minimum amounts; Rules_LogicalRelationship
 * is a free string that nothing here interprets or validates.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// MemberLevelUpgradeRuleInfo
    /// </summary>
    [Serializable]
    public class MemberLevelUpgradeRuleInfo
    {
        public string Level_Code { get; set; }
        public decimal Rule_Min_Charge_Amount { get; set; }
        public decimal Rule_Min_Consume_Amount { get; set; }
        public decimal Rule_Min_PointCardCharge_Amount { get; set; }
        public string Rules_LogicalRelationship { get; set; }
    }
}
