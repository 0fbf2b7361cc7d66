/*
 * Checks one charge activity against a visiting customer. Every condition channel must pass on a
 * cloned copy of the visit info. The donate amount then comes from the highest charge threshold
 * that the customer's charge amount reaches. An activity whose donate amount comes out as zero is
 * rejected, but the result object is still handed back through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 充次优惠活动校验器
    /// </summary>
    class ChargeSaleActivityValidator
    {
        /// <summary>
        /// 尝试验证充次优惠活动
        /// </summary>
        /// <param name="customerVisitInfo">到访顾客信息</param>
        /// <param name="strategy">充次优惠活动实体</param>
        /// <param name="result">充次优惠活动结果</param>
        /// <returns></returns>
        public static bool TryValidateSaleActivity(CustomerVisitInfo customerVisitInfo, ChargeSaleActivityEntity strategy, out ChargeSaleActivityResult result)
        {
            result = null;

            // 使用拷贝，防止影响后续的校验
            CustomerVisitInfo copyVisitInfo = customerVisitInfo.Clone();

            // Channels run in list order, and the first failure ends the check with result still
            // null. An empty channel list passes.
            foreach (ISaleActivityConditionChannel channel in strategy.SaleActivityConditionChannels)
            {
                // 如果该顾客通过了当前充次优惠活动，到下一个渠道进行校验
                if (channel.Pass(copyVisitInfo))
                {
                    continue;
                }

                // 如果该顾客未通过当前的充次优惠活动，该活动无效
                return false;
            }

            result = GetResult(copyVisitInfo, strategy);

            // 赠送金额为0：策略无效
            if (result.DonateAmount == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取充次套餐结果
        /// </summary>
        /// <param name="customerVisitInfo"></param>
        /// <param name="strategy"></param>
        /// <returns></returns>
        private static ChargeSaleActivityResult GetResult(CustomerVisitInfo customerVisitInfo, ChargeSaleActivityEntity strategy)
        {
            ChargeSaleActivityResult result = null;

            // 赠送金额
            decimal donateAmount = 0.0M;

            // 规则按充值金额从大到小排列
            List<SADonateAmountRuleInfo> rules = strategy.DonateAmountRules;
            // The sort is in place on the strategy's own list, ascending by Charges. When the ends
            // then differ, the list is reversed to descending; when all thresholds are equal, it
            // stays as is.
            rules.Sort(new RuleCompare());
            if (rules.Count > 1 && rules[0].Charges < rules[rules.Count - 1].Charges)
            {
                rules.Reverse();
            }

            // The first rule whose Charges is at or below the charge amount wins. Example: with
            // rules 100→10 and 500→80, a charge of 600 gets 80, 300 gets 10, and 50 gets 0.
            foreach (SADonateAmountRuleInfo rule in rules)
            {
                if (customerVisitInfo.ChargeAmount >= rule.Charges)
                {
                    donateAmount = rule.Donate_Amount;
                    break;
                }
            }

            result = ChargeSaleActivityResult.Create(strategy.Activity_Code, strategy.Activity_Name, customerVisitInfo.ChargeAmount, donateAmount);

            return result;
        }

        /// <summary>
        /// 充次优惠活动规则比较器
        /// </summary>
        class RuleCompare : IComparer<SADonateAmountRuleInfo>
        {
            /// <summary>
            /// Orders rules by Charges in ascending order; equal thresholds compare as 0.
            /// </summary>
            public int Compare(SADonateAmountRuleInfo x, SADonateAmountRuleInfo y)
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
