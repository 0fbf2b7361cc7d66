/*
 * Holds one sale strategy and five rule lists, one each for donated amount, donated points,
 * donated gifts, amount discounts and rate discounts. The constructor gives every property an
 * instance, so a new object can be read without null checks. Clone builds a copy whose lists are
 * new containers, so rules added to or removed from one instance do not change the other.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 消费营销策略
    /// </summary>
    [Serializable]
    public class ConsumeSaleStrategyInfo
    {
        /// <summary>
        /// Fills all five collections, so a new instance can be enumerated without null checks.
        /// </summary>
        public ConsumeSaleStrategyInfo()
        {
            // A fresh StrategyInfo is needed because Clone calls StrategyInfo.Clone() with no null
            // check.
            StrategyInfo = new SaleStrategyInfo();
            DonateAmountRules = new List<SSDonateAmountRuleInfo>();
            DonatePointRules = new List<SSDonatePointRuleInfo>();
            DonateGiftRules = new List<SSDonateGiftRuleInfo>();
            DiscountAmountRules = new List<SSDiscountAmountRuleInfo>();
            DiscountRateRules = new List<SSDiscountRateRuleInfo>();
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
            // The setters are public, so a caller can replace any list with null; Clone would then
            // throw when it enumerates that list.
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
        /// 金额折扣规则
        /// </summary>
        public List<SSDiscountAmountRuleInfo> DiscountAmountRules
        {
            set;
            get;
        }

        /// <summary>
        /// 折扣比率规则
        /// </summary>
        public List<SSDiscountRateRuleInfo> DiscountRateRules
        {
            set;
            get;
        }

        /// <summary>
        /// 复制对象
        /// </summary>
        public ConsumeSaleStrategyInfo Clone()
        {
            // New lists for the donation rules are built from the same rule references, in their
            // original order.
            ConsumeSaleStrategyInfo oInfo = new ConsumeSaleStrategyInfo();
            // If StrategyInfo has been set to null, this throws NullReferenceException. How deep
            // the copy goes is decided by SaleStrategyInfo.Clone.
            oInfo.StrategyInfo = this.StrategyInfo.Clone();
            // Using a new list rather than assigning this.DonateAmountRules means that adding a
            // rule to the copy leaves the original's count unchanged. For example, if the original
            // has 2 rules and the copy gets a third, the original still has 2.
            List<SSDonateAmountRuleInfo> lstDonateAmountRules = new List<SSDonateAmountRuleInfo>();
            // Items are shared, not cloned, so editing one changes it in both instances.
            foreach(SSDonateAmountRuleInfo item in this.DonateAmountRules)
            {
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
            // The discount lists are copied the same way: each copy gets a new list, but the rule
            // objects in it are shared with the original.
            List<SSDiscountAmountRuleInfo> lstDiscountAmountRules = new List<SSDiscountAmountRuleInfo>();
            foreach(SSDiscountAmountRuleInfo item in this.DiscountAmountRules)
            {
                lstDiscountAmountRules.Add(item);
            }
            oInfo.DiscountAmountRules = lstDiscountAmountRules;
            List<SSDiscountRateRuleInfo> lstDiscountRateRule = new List<SSDiscountRateRuleInfo>();
            foreach(SSDiscountRateRuleInfo item in this.DiscountRateRules)
            {
                lstDiscountRateRule.Add(item);
            }
            oInfo.DiscountRateRules = lstDiscountRateRule;
            // Every list in the copy has the same length and order as the original's list at the
            // time of the call.
            return oInfo;
        }


    }
}
