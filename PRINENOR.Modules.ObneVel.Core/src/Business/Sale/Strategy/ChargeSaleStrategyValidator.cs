/*
 * Checks one charge strategy against a customer visit: every condition channel must pass, and then
 * the donate-amount tiers are matched against the charge amount. A strategy counts as applied only
 * when the matched donate amount is nonzero.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    class ChargeSaleStrategyValidator
    {
        public static bool TryValidateSaleStrategy(CustomerVisitInfo customerVisitInfo, ChargeSaleStrategyEntity strategy, out ChargeSaleStreategyResult result)
        {
            result = null;

            // The channels and GetResult receive the value returned by Clone, not the caller's
            // object.
            CustomerVisitInfo customerInfo = customerVisitInfo.Clone();

            foreach (ISaleStrategyConditionChannel channel in strategy.SaleStrategyConditionChannels)
            {
                if (!channel.Pass(customerInfo))
                {
                    return false;
                }
            }

            result = GetResult(customerInfo, strategy);
            // A zero donate amount returns false, but result has already been set;
            // ApplyChargeSaleStrategy ignores it in that case.
            if (result.DonateAmount == 0)
            {
                return false;
            }

            return true;
        }

        private static  ChargeSaleStreategyResult GetResult(CustomerVisitInfo customerVisitInfo, ChargeSaleStrategyEntity strategy)
        {
            ChargeSaleStreategyResult result = null;

            decimal donateAmount = 0.0M;

            //降序排列
            List<SSDonateAmountRuleInfo> ranges = strategy.DonateAmountRules;
            // RuleCompare sorts the tiers ascending by Charges, and the reverse makes them
            // descending whenever the first and last differ, so the highest reachable tier is
            // tried first. Both calls reorder the list that DonateAmountRules returned.
            ranges.Sort(new RuleCompare());
            if (ranges.Count > 1 && ranges[0].Charges < ranges[ranges.Count - 1].Charges)
            {
                ranges.Reverse();
            }

            // With tiers 100→10, 500→60 and 1000→150, a charge of 600 skips 1000 and stops at 500,
            // giving 60; a charge of 50 matches no tier and gives 0.
            foreach (SSDonateAmountRuleInfo range in ranges)
            {
                if (customerVisitInfo.ChargeAmount >= range.Charges)
                {
                    donateAmount = range.Donate_Amount;
                    break;
                }
            }

            result = ChargeSaleStreategyResult.Create(strategy.Strategy_Code, strategy.Strategy_Name, customerVisitInfo.ChargeAmount, donateAmount);
            return result;
        }

        /// <summary>
        /// Ascending comparer on Charges; equal charges compare as 0, and List.Sort does not keep
        /// the original order of such ties.
        /// </summary>
        private class RuleCompare : IComparer<SSDonateAmountRuleInfo>
        {
            public int Compare(SSDonateAmountRuleInfo x, SSDonateAmountRuleInfo y)
            {
                if (x.Charges == y.Charges)
                {
                    return 0;
                }
                else if (x.Charges > y.Charges)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
    }
}
