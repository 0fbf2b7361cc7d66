/*
 * Groups a strategy record with two rule lists, one of amount gifts and one of point gifts, for a
 * top-up offer. The constructor fills all three. Clone gives the copy its own strategy, but its
 * new lists hold the same rule objects as the original's.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{
    /// <summary>
    /// 充值优惠活动
    /// </summary>
    [Serializable]
    public class CharegeSaleActivityInfo
    {
        public CharegeSaleActivityInfo()
        {
            StrategyInfo = new SaleActivityInfo();
            DonateAmountRules = new List<SADonateAmountRuleInfo>();
            DonatePointRules = new List<SADonatePointRuleInfo>();
        }

        public SaleActivityInfo StrategyInfo { get; set; }
        public List<SADonateAmountRuleInfo> DonateAmountRules { get; set; }
        public List<SADonatePointRuleInfo> DonatePointRules { get; set; }

        public CharegeSaleActivityInfo Clone()
        {
            var cloneOBJ = new CharegeSaleActivityInfo();
            // Requires StrategyInfo to be non-null. It is copied through SaleActivityInfo.Clone,
            // so the two strategies change independently.
            cloneOBJ.StrategyInfo = StrategyInfo.Clone();
            var donateAmountRules = new List<SADonateAmountRuleInfo>();
            // Both lists must be non-null. Their elements are shared by reference, so editing a
            // rule through the copy also changes the original.
            foreach (var sadonateAmountRuleInfo in DonateAmountRules)
            {
                donateAmountRules.Add(sadonateAmountRuleInfo);
            }
            cloneOBJ.DonateAmountRules = donateAmountRules;
            var donatePointRules = new List<SADonatePointRuleInfo>();
            foreach (var sadonatePointRuleInfo in DonatePointRules)
            {
                donatePointRules.Add(sadonatePointRuleInfo);
            }
            cloneOBJ.DonatePointRules = donatePointRules;
            return cloneOBJ;
        }
    }
}
