/*
 * Picks the consume promotion that applies to one customer visit at a shop. It reads the activity
 * codes valid today for the shop or for shop '000'. Their discount amount rules come from a
 * dictionary shared through the ASP.NET cache, or are reloaded through SaleActivity. Each activity
 * is then built by SaleActivityBuilder and tested by ConsumeSaleActivityValidator in descending
 * numeric code order, and the first one that passes is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ConsumeSaleActivityAPI
    {
        /// <summary>
        /// Returns true with the result of the first activity that passes. Otherwise it returns
        /// false and leaves the out value null, which also happens when no code is valid today.
        /// </summary>
        public bool ApplyConsumeSaleActivity(System.Web.HttpContext context, string shopCode, CustomerVisitInfo customerVisitInfo, out ConsumeSaleActivityResult consumeSSResult)
        {
            consumeSSResult = null;

            //中心可以设置消费促销活动,门店也可以独立设置消费促销活动

            List<string> saleActivityCodeList = GetSystemSaleActivityCodes(shopCode);
            // The as cast gives null for a missing entry or one of another type, which forces the
            // reload below.
            Dictionary<string, List<SADiscountAmountRuleInfo>> discountRules = context.Cache[ConsumeSaleActivityCachePool.ConsumeSaleActivityCacheKey] as Dictionary<string, List<SADiscountAmountRuleInfo>>;

            // The cached dictionary is used only when it holds every code found now; otherwise
            // the rules are reloaded for the current codes.
            if (discountRules == null || !saleActivityCodeList.TrueForAll(discountRules.ContainsKey))
            {
                SaleActivity saObj = new SaleActivity();
                discountRules = new Dictionary<string, List<SADiscountAmountRuleInfo>>();

                foreach (string strategyCode in saleActivityCodeList)
                {
                    List<SADiscountAmountRuleInfo> rules = saObj.GetDiscountAmountRules(strategyCode);
                    discountRules.Add(strategyCode, rules);
                }

                // Stored with a 20 minute sliding expiration and no absolute one, so the
                // dictionary stays while requests keep reading it.
                context.Cache.Insert(ConsumeSaleActivityCachePool.ConsumeSaleActivityCacheKey, discountRules, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(0, 20, 0));
            }

            // Example: if codes 12 and 9 would both pass, only 12 is applied, because it comes
            // first in the list.
            foreach (string strategyCode in saleActivityCodeList)
            {
                ConsumeSaleActivityEntity entity = null;
                ConsumeSaleActivityResult result = null;

                //取得策略
                entity = SaleActivityBuilder.CreateConsumeSaleActivity(strategyCode, discountRules);

                if (ConsumeSaleActivityValidator.TryValidateSaleActivity(customerVisitInfo, entity, out result))
                {
                    consumeSSResult = result;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取当前有效的营销代码
        /// </summary>
        /// <returns></returns>
        private List<string> GetSystemSaleActivityCodes(string shopCode)
        {
            List<string> strategyCodes = new List<string>();

            SaleActivity sObj = new SaleActivity();
            // The cast makes the order numeric, so code 10 comes before 9, where a text sort would
            // put 9 first.
            string orderBy = "cast(Activity_Code as int) DESC";

            string today = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // Single quotes in the shop code are doubled before it enters the filter. Both date
            // bounds are inclusive, so an activity that ends today still counts.
            DataTable orList = sObj.GetDataList("(Shop_Code='" + (shopCode ?? string.Empty).Replace("'", "''") + "' OR Shop_Code='000') AND Biz_Type='" + BizType.Consume.ToString("d") + "' AND Status='" + StrategyStatus.Enabled.ToString("d") + "' AND (Begin_Date<='" + today + "' AND End_Date>='" + today + "')", orderBy);

            int count = orList.Rows.Count;
            for (int i = 0; i < count; i++)
            {
                DataRow row = orList.Rows[i];

                string strategyCode = row["Activity_Code"].ToString();
                strategyCodes.Add(strategyCode);
            }

            return strategyCodes;
        }
    }
}
