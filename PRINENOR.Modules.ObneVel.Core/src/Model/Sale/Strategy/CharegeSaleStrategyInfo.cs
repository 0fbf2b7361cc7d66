/*
 * Groups one SaleStrategyInfo with three rule lists for donated amount, points and gifts. The
 * constructor fills every member, so a new instance has no null parts. Clone copies the strategy
 * through its own Clone but builds new lists that hold the same rule objects as the original.
 * Adding or removing entries in one instance's lists does not affect the other, but editing a rule
 * object shows through both.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 充值营销策略
    /// </summary>
    [Serializable]
    public class CharegeSaleStrategyInfo
    {
        /// <summary>
        /// Each member is set here; if a caller later assigns null to any of them, Clone throws,
        /// because it reads each member without a check.
        /// </summary>
        public CharegeSaleStrategyInfo()
        {
            StrategyInfo = new SaleStrategyInfo();
            DonateAmountRules = new List<SSDonateAmountRuleInfo>();
            DonatePointRules = new List<SSDonatePointRuleInfo>();
            DonateGiftRules = new List<SSDonateGiftRuleInfo>();
        }

        /// <summary>
        /// 营销策略
        /// </summary>
        public SaleStrategyInfo StrategyInfo
        {
            set;
            get;
        }

        /// <summary>
        /// 赠送本金规则
        /// </summary>
        public List<SSDonateAmountRuleInfo> DonateAmountRules
        {
            set;
            get;
        }

        /// <summary>
        /// 赠送积分规则
        /// </summary>
        public List<SSDonatePointRuleInfo> DonatePointRules
        {
            set;
            get;
        }

        /// <summary>
        /// 赠送礼品规则
        /// </summary>
        public List<SSDonateGiftRuleInfo> DonateGiftRules
        {
            set;
            get;
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        public CharegeSaleStrategyInfo Clone()
        {
            CharegeSaleStrategyInfo oInfo = new CharegeSaleStrategyInfo();
            // The strategy is copied through SaleStrategyInfo.Clone rather than shared by
            // reference.
            oInfo.StrategyInfo = this.StrategyInfo.Clone();
            List<SSDonateAmountRuleInfo> lstDonateAmountRules = new List<SSDonateAmountRuleInfo>();
            foreach(SSDonateAmountRuleInfo item in this.DonateAmountRules)
            {
                // The rule object itself is added rather than a Clone of it, so both lists refer
                // to the same rule instances; the same holds for the point and gift lists below.
                lstDonateAmountRules.Add(item);
            }
            oInfo.DonateAmountRules = lstDonateAmountRules;
            List<SSDonatePointRuleInfo> lstDonatePointRule = new List<SSDonatePointRuleInfo>();
            foreach(SSDonatePointRuleInfo item in this.DonatePointRules)
            {
                lstDonatePointRule.Add(item);
            }
            oInfo.DonatePointRules = lstDonatePointRule;
            List<SSDonateGiftRuleInfo> lstDonateGiftRule = new List<SSDonateGiftRuleInfo>();
            foreach(SSDonateGiftRuleInfo item in this.DonateGiftRules)
            {
                lstDonateGiftRule.Add(item);
            }
            oInfo.DonateGiftRules = lstDonateGiftRule;
            return oInfo;
        }


    }
}
