/*
 * Picks the charge promotion a customer gets. It reads today's enabled charge strategies for the
 * shop, loads their donate-amount rules through the ASP.NET cache, and tries each strategy in
 * order until one validates. Codes come from GetSystemSaleStrategyCodes highest first, so if
 * strategies 12 and 7 both apply, 12 wins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Caching;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;


namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ChargeSaleStrategyAPI
    {
        public bool ApplyChargeSaleStrategy(HttpContext context, string shopCode, CustomerVisitInfo customerVisitInfo, out ChargeSaleStreategyResult chargeSSResult)
        {
            chargeSSResult = null;

            List<string> codes = this.GetSystemSaleStrategyCodes(shopCode);

            Dictionary<string, List<SSDonateAmountRuleInfo>> donateAmountRules = null;
            Dictionary<string, List<SSDonateAmountRuleInfo>> cachedRules =
                context.Cache[ChargeSaleStrategyCachePool.ChargeSaleStrategyCacheKey] as Dictionary<string, List<SSDonateAmountRuleInfo>>;
            // The cached dictionary is reused only when it has an entry for every current code;
            // with no codes at all, TrueForAll is true and any cached dictionary is used.
            if (cachedRules != null && codes.TrueForAll(cachedRules.ContainsKey))
            {
                donateAmountRules = cachedRules;
            }
            else
            {
                SaleStrategy bll = new SaleStrategy();
                // Missing codes are added to a copy, so the dictionary already in the cache, which
                // other requests may be reading, is not changed; the copy then replaces it,
                // keeping codes loaded earlier.
                donateAmountRules = cachedRules != null
                    ? new Dictionary<string, List<SSDonateAmountRuleInfo>>(cachedRules)
                    : new Dictionary<string, List<SSDonateAmountRuleInfo>>();
                foreach (string code in codes)
                {
                    if (donateAmountRules.ContainsKey(code))
                    {
                        continue;
                    }
                    List<SSDonateAmountRuleInfo> rules = bll.GetDonateAmountRules(code);

                    donateAmountRules.Add(code, rules);
                }

                // Sliding expiration of 20 minutes: cached rules are reloaded only after 20 minutes
                // with no reads.
                context.Cache.Insert(ChargeSaleStrategyCachePool.ChargeSaleStrategyCacheKey, donateAmountRules, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                    new System.TimeSpan(0, 20, 0));

            }

            // For the first strategy that validates, its result is set and true is returned; if
            // none validates, chargeSSResult stays null and the method returns false.
            foreach (string code in codes)
            {
                ChargeSaleStrategyEntity strategy = null;
                ChargeSaleStreategyResult result = null;

                strategy = SaleStrategyBuilder.CreateChargeSaleStrategy(code, donateAmountRules);

                bool saleStrategyApplyed = ChargeSaleStrategyValidator.TryValidateSaleStrategy(customerVisitInfo, strategy, out result);
                if (saleStrategyApplyed)
                {
                    chargeSSResult = result;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取系统促销策略
        /// </summary>
        private List<string> GetSystemSaleStrategyCodes(string shopCode)
        {
            List<string> strategyCodes = new List<string>();

            SaleStrategy bllStrategy = new SaleStrategy();
            // Codes are ordered as integers, so "10" comes before "9".
            string byOrder = "cast(Strategy_Code as int) DESC";
            // Dates are compared as yyyy-MM-dd text in the invariant culture, so a strategy is
            // active on both its begin date and its end date.
            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            // A null shop code becomes empty and single quotes are doubled so the value stays
            // inside its quoted literal; rows with Shop_Code '000' are selected for every shop.
            string safeShopCode = (shopCode ?? string.Empty).Replace("'", "''");

            DataTable dtbStrategy = bllStrategy.GetDataList("(Shop_Code='" + safeShopCode + "' OR Shop_Code='000') AND Biz_Type='" + ((int)BizType.Charge).ToString("d")
                + "' AND Status='" + ((int)StrategyStatus.Enabled).ToString("d") + "' AND (Begin_Date<='" + today + "' AND End_Date>='" + today + "')", byOrder);

            int iStrategyCnt = dtbStrategy.Rows.Count;
            for (int i = 0; i < iStrategyCnt; i++)
            {
                DataRow drStrategy = dtbStrategy.Rows[i];

                string strategyCode = drStrategy["STRATEGY_CODE"].ToString();

                strategyCodes.Add(strategyCode);
            }

            return strategyCodes;
        }
    }
}
