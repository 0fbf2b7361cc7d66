/*
 * Decides whether one consume strategy applies to a customer visit and, if so, what discount it
 * gives. Every condition channel of the strategy must pass on a clone of the visit info. Then the
 * strategy's discount-amount rules are sorted, and the highest threshold not above the visit's
 * charge amount picks the discount. A result counts only when both the consumed amount and the
 * discount are nonzero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    class ConsumeSaleStrategyValidator
    {
        public static Boolean TryValidateSaleStrategy(CustomerVisitInfo customerVisitInfo, ConsumeSaleStrategyEntity strategy, out ConsumeSaleStreategyResult result)
        {
            result = null;

            CustomerVisitInfo customerInfo = customerVisitInfo.Clone();

            foreach (ISaleStrategyConditionChannel condition in strategy.SaleStrategyConditionChannels)
            {
                // 判断是否符合条件
                if (!condition.Pass(customerInfo))
                {
                    // The first failing condition ends the check with result still null.
                    return false;
                }
            }

            // 计算获得折扣
            result = GetResult(customerInfo, strategy);

            // On these false returns result is already set, so callers must go by the return value
            // rather than by a non-null result.
            if (result.ConsumeAmount == 0)
            {
                return false;
            }

            if (result.DiscountAmount == 0)
            {
                return false;
            }
            
            return true;
        }

        private static ConsumeSaleStreategyResult GetResult(CustomerVisitInfo customerVisitInfo, ConsumeSaleStrategyEntity strategy)
        {
            ConsumeSaleStreategyResult result = null;

            decimal discountAmount = Convert.ToDecimal("0.0");

            List<SSDiscountAmountRuleInfo> rules = strategy.DiscountAmountRules;
            // Sorts the strategy's own rule list in place, ascending by Charges.
            rules.Sort(new RuleCompare());

            // After the ascending sort, the check is true whenever the lowest and highest thresholds
            // differ, so the list is flipped to descending. Then the first rule reached below is
            // the highest qualifying tier. With one rule or all thresholds equal, no flip is needed.
            if (rules.Count > 1 && rules[0].Charges < rules[rules.Count - 1].Charges)
            {
                // 从大到小排列
                rules.Reverse();
            }

            // With tiers 200→30 and 100→10, a charge of 150 skips 200 and takes 10; a charge of 50
            // matches neither and leaves the discount at zero.
            foreach (SSDiscountAmountRuleInfo rule in rules)
            {
                if (customerVisitInfo.ChargeAmount >= rule.Charges)
                {
                    // 获取对应规则的折扣
                    discountAmount = rule.Discount_Amount;
                    break;
                }
            }

            result = ConsumeSaleStreategyResult.Create(strategy.Strategy_Code, strategy.Strategy_Name, customerVisitInfo.ChargeAmount, discountAmount);

            return result;
        }

        /// <summary>
        /// 渠道规则比较
        /// </summary>
        private class RuleCompare : IComparer<SSDiscountAmountRuleInfo>
        {

            /// <summary>
            /// Orders rules ascending by Charges; equal thresholds compare as 0, so List.Sort
            /// leaves their relative order unfixed.
            /// </summary>
            public int Compare(SSDiscountAmountRuleInfo a, SSDiscountAmountRuleInfo b)
            {
                if (a.Charges == b.Charges)
                {
                    return 0;
                }
                if (a.Charges > b.Charges)
                {
                    return 1;
                }
                return -1;
            }
        }

    }
}
