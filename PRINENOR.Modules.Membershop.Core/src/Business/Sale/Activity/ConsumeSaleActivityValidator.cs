/*
 * Decides whether one consume activity applies to a visit and how much it discounts. Every
 * condition channel must pass on a clone of the visit. GetResult then takes the discount of the
 * highest Charges threshold that the charge amount reaches. The activity counts only when both the
 * consume and discount amounts are non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    internal class ConsumeSaleActivityValidator
    {
        public static bool TryValidateSaleActivity(CustomerVisitInfo customerVisitInfo, ConsumeSaleActivityEntity strategy, out ConsumeSaleActivityResult result)
        {
            result = null;
            CustomerVisitInfo clone = customerVisitInfo.Clone();

            //必须所有限制条件都符合
            foreach (var conditionChannel in strategy.SaleActivityConditionChannels)
            {
                if (!conditionChannel.Pass(clone))
                {
                    return false;
                }
            }

            //有一个符合即可
            result = GetResult(clone, strategy);

            //消费金额为0
            if (result.ConsumeAmount == 0.0M)
            {
                // When false is returned here or below, the out result is already set; it stays
                // null only when a condition fails.
                return false;
            }

            //折扣金额为0
            if (result.DiscountAmount == 0.0M)
            {
                return false;
            }

            return true;
        }

        private static ConsumeSaleActivityResult GetResult(CustomerVisitInfo customerVisitInfo, ConsumeSaleActivityEntity strategy)
        {
            ConsumeSaleActivityResult result = null;
            decimal discountAmount = 0.0M;

            var discountRules = strategy.DiscountAmountRules;
            // Sort and Reverse reorder the strategy's own list in place, leaving the highest
            // Charges first. Example: with rules of 100 giving 10 and 200 giving 30, a charge of
            // 250 gets 30, 150 gets 10, and 50 matches no rule and gets 0.
            discountRules.Sort(new RuleCompare());

            if (discountRules.Count > 1)
            {
                if (discountRules[0].Charges < discountRules[discountRules.Count - 1].Charges)
                    discountRules.Reverse();
            }

            foreach (var rule in discountRules)
            {
                if (customerVisitInfo.ChargeAmount >= rule.Charges)
                {
                    discountAmount = rule.Discount_Amount;
                    break;
                }
            }

            result = ConsumeSaleActivityResult.Create(strategy.Activity_Code, strategy.Activity_Name, customerVisitInfo.ChargeAmount, discountAmount);

            return result;
        }

        /// <summary>
        /// Orders rules by Charges ascending; equal charges compare as 0.
        /// </summary>
        private class RuleCompare : IComparer<Models.Sale.Activity.SADiscountAmountRuleInfo>
        {
            public int Compare(Models.Sale.Activity.SADiscountAmountRuleInfo x, Models.Sale.Activity.SADiscountAmountRuleInfo y)
            {
                if (x.Charges == y.Charges)
                    return 0;

                if (x.Charges > y.Charges)
                    return 1;

                return -1;
            }
        }
    }
}
