/*
 * Finds the first consume-type sale strategy that gives a visiting customer a discount at a shop.
 * Strategy codes that are enabled and in date for the shop or for shop code 000 are read in
 * descending numeric order. Their discount-amount rules come from the HTTP cache under the shared
 * key, or are loaded per code and cached with a 20-minute sliding expiry. Each code is then built
 * into a strategy and checked by ConsumeSaleStrategyValidator in that order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;			// 使用 SaleStrategy Model
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;			// 使用 SaleStrategy 枚举对象

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ConsumeSaleStrategyAPI
    {
        /// <summary>
        /// Returns true with consumeSSResult set to the first strategy that validates; otherwise
        /// returns false with it null, which includes a shop with no active codes.
        /// </summary>
        public Boolean ApplyConsumeSaleStrategy(HttpContext context, string shopCode, CustomerVisitInfo customerVisitInfo, out ConsumeSaleStreategyResult consumeSSResult)
        {
            consumeSSResult = null;

            // 获取当前已设置促销策略组
            List<string> strategys = GetSystemSaleStrategyCodes(shopCode);

            // The as cast turns a missing or differently typed cache entry into null, which forces
            // the reload below.
            Dictionary<string, List<SSDiscountAmountRuleInfo>> ssRulesInfo = context.Cache[ConsumeSaleStrategyCachePool.ConsumeSaleStrategyCacheKey] as Dictionary<string, List<SSDiscountAmountRuleInfo>>;

            // The cached rules are used only when they hold every code in the current strategy
            // list; otherwise the rules are reloaded for the current codes.
            if (ssRulesInfo == null || !strategys.TrueForAll(ssRulesInfo.ContainsKey))
            {
                SaleStrategy saleStrategyObj = new SaleStrategy();
                // A fresh dictionary replaces the cached one, so after a reload the cache holds
                // only the current codes.
                ssRulesInfo = new Dictionary<string, List<SSDiscountAmountRuleInfo>>();

                // 从数据库获取对应策略规则
                foreach (string strategy in strategys)
                {
                    List<SSDiscountAmountRuleInfo> rules = saleStrategyObj.GetDiscountAmountRules(strategy);
                    // Add throws if the same code appears twice in the list.
                    ssRulesInfo.Add(strategy, rules);
                }

                // 存入缓存
                context.Cache.Insert(ConsumeSaleStrategyCachePool.ConsumeSaleStrategyCacheKey, ssRulesInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 20, 0));
            }

            // 根据当前会员信息
            foreach (string strategy in strategys)
            {
                ConsumeSaleStrategyEntity ssObj = null;
                ConsumeSaleStreategyResult ssResult = null;

                // 创建当消费优惠策略
                ssObj = SaleStrategyBuilder.CreateConsumeSaleStrategy(strategy, ssRulesInfo);

                // Order decides the winner: codes are tried highest first, and a code that fails
                // validation moves on to the next.
                if (ConsumeSaleStrategyValidator.TryValidateSaleStrategy(customerVisitInfo, ssObj, out ssResult))
                {
                    // 获取第一个符合条件的消费优惠促销策略
                    consumeSSResult = ssResult;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 根据店铺代码获取系统

        /// </summary>
        /// <param name="shopCode">店铺代码</param>
        /// <returns>当前系统所有可用促销策略</returns>
        private List<string> GetSystemSaleStrategyCodes(string shopCode)
        {
            List<string> strategyCodes = new List<string>();

            SaleStrategy saleStrategyObj = new SaleStrategy();

            // 排序方式
            string orderBy = "cast(Strategy_Code as int) DESC";

            // 格式化为SQL查询时所需的时间格式
            string currDate = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // 转义店铺代码中的单引号
            string safeShopCode = (shopCode ?? string.Empty).Replace("'", "''");

            // 获取可用并且在使用期限内的促销策略
            DataTable saleStrategyDtb = saleStrategyObj.GetDataList("(Shop_Code='" + safeShopCode + "' OR Shop_Code='000') AND Biz_Type='" + BizType.Consume.ToString("d") + "' AND Status='" + StrategyStatus.Enabled.ToString("d") + "' AND (Begin_Date<='" + currDate + "' AND End_Date>='" + currDate + "')", orderBy);

            // 获取优惠策略代码
            foreach (DataRow row in saleStrategyDtb.Rows)
            {
                string strategyCode = row["STRATEGY_CODE"].ToString();

                strategyCodes.Add(strategyCode);
            }

            // Order follows the integer cast in orderBy, so codes 12, 9 and 3 come out as 12, 9, 3
            // rather than in text order 9, 3, 12.
            return strategyCodes;
        }
    }
}
