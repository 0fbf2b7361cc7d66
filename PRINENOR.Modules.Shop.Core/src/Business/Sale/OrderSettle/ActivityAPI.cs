/*
 * Works out which running promotions apply to a prepaid order. It totals the line charges and the
 * quantities once, then fetches the activities running at the current time. For each activity it
 * picks the rule tier its type calls for. Results come back through an out list with one entry per
 * activity that qualifies, holding either a discount rate or a free-shipping flag; activities that
 * reach no tier add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Shop.Core.Business.Operation.Promotion;
using PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle.Models;
using PRINENOR.Modules.Shop.Core.Enums.Activity;
using PRINENOR.Modules.Shop.Core.Models.Operation.Promotion;

namespace PRINENOR.Modules.Shop.Core.Business.Sale.OrderSettle
{
    /// <summary>
    /// 把进行中的促销活动应用到预结算订单：满额打折取订单商品金额达到的最高一档，
    /// 批发打折取购买件数达到的最高一档，满额包邮在商品金额达到下限时包邮。
    /// 管理员录入的折扣为“几折”（9 即九折），结果中的折扣率为其十分之一。
    /// </summary>
    public partial class ActivityAPI
    {
        public static void ApplyActivities(HttpContext context, OrderPrepayInfo prepayInfo, out List<ActivityResult> results)
        {
            // The list is created before any check, so callers always get a non-null list, which
            // is empty when there are no products.
            results = new List<ActivityResult>();
            if (prepayInfo == null || prepayInfo.Products == null || prepayInfo.Products.Count == 0) return;

            // Totals come from each line's Charges (after per-line discounts) and Quantity, not
            // from the prepay's ProductCosts field; e.g. two lines charged 60 and 50 give 110.
            decimal productCosts = prepayInfo.Products.Sum(p => p.Charges);
            decimal quantity = prepayInfo.Products.Sum(p => p.Quantity);

            // Each activity is matched on its own, so one order can collect several results.
            foreach (ActivityInfo a in new Activity().GetRunningList(DateTime.Now))
            {
                // Activity types other than these three add no result.
                switch (a.Activity_Type)
                {
                    case ActivityType.MEDZ:
                        // Among the tiers whose Order_Amount the total reaches, the largest
                        // threshold wins: with tiers 100 (9) and 200 (8) and a total of 150, only
                        // 100 qualifies and the rate is 9 / 10 = 0.9.
                        ActivityMEDZRuleInfo medz = a.MEDZRules.Where(r => productCosts >= r.Order_Amount).OrderByDescending(r => r.Order_Amount).FirstOrDefault();
                        if (medz != null)
                            results.Add(new ActivityResult { ActivityID = a.Activity_ID, ActivityName = a.Activity_Name, DiscountRate = medz.Discount_Rate / 10 });
                        break;
                    case ActivityType.PFDZ:
                        // Wholesale tiers are matched on the total pieces across all lines: with
                        // tiers at 10 (9.5) and 20 (9) and 15 pieces, the 10 tier gives 0.95.
                        ActivityPFDZRuleInfo pfdz = a.PFDZRules.Where(r => quantity >= r.Buy_Quantity).OrderByDescending(r => r.Buy_Quantity).FirstOrDefault();
                        if (pfdz != null)
                            results.Add(new ActivityResult { ActivityID = a.Activity_ID, ActivityName = a.Activity_Name, DiscountRate = pfdz.Discount_Rate / 10 });
                        break;
                    case ActivityType.MEBY:
                        // The minimum is compared with the summed line charges, and reaching it
                        // exactly counts.
                        if (productCosts >= a.Limit_Min_Order_Amount)
                            results.Add(new ActivityResult { ActivityID = a.Activity_ID, ActivityName = a.Activity_Name, Is_Shipping_Free = true });
                        break;
                }
            }
        }
    }
}
