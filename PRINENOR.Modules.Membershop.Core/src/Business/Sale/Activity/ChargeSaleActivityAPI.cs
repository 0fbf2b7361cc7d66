/*
 * Finds the charge activity that applies to a visiting customer at a shop. It queries the enabled
 * charge activities valid today for that shop or for shop '000'. Their donate-amount rules are
 * loaded through a dictionary kept in HttpContext.Cache with a 20-minute sliding expiration. It
 * builds each activity's condition chain with SaleActivityBuilder and returns the first one
 * ChargeSaleActivityValidator accepts. Activities are tried in descending numeric Activity_Code
 * order, so the higher code wins when several match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 充次营销活动引擎的统一入口
    /// </summary>
    /// <example>
    /// 输入：{到访顾客信息}，{门店编码}
    /// 
    /// 输出：{可用优惠策略}，或无策略（顾客不具备任何可用优惠策略）
    /// </example>
    public class ChargeSaleActivityAPI
    {
        /// <summary>
        /// 获取并校验应用于当前销售的充次营销活动
        /// </summary>
        /// <param name="context">当前会话。从中获取缓存中的充次活动列表</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="customerVisitInfo">到访顾客信息</param>
        /// <returns>是否存在适用的营销活动</returns>
        public bool ApplyChargeSaleActivity(HttpContext context, string shopCode, CustomerVisitInfo customerVisitInfo, out ChargeSaleActivityResult chargeSSResult)
        {
            chargeSSResult = null;

            // 获取充次优惠活动编号列表
            List<string> chargeSaleActivityCodes = GetSystemSaleActivityCodes(shopCode);

            // context must be non-null. The cached dictionary maps activity code to rules and is
            // shared by all requests through the application cache.
            Dictionary<string, List<SADonateAmountRuleInfo>> ruleDict = context.Cache[ChargeSaleActivityCachePool.ChargeSaleActivityCacheKey] as Dictionary<string, List<SADonateAmountRuleInfo>>;

            // The cached dictionary is used only when it holds every code found now; otherwise
            // the rules are reloaded for the current codes.
            // 获取不到缓存，获取一次，并存储回缓存
            if (ruleDict == null || !chargeSaleActivityCodes.TrueForAll(ruleDict.ContainsKey))
            {
                // A reload replaces the cached dictionary with one holding only the current codes.
                // A code returned twice by the query makes Dictionary.Add throw ArgumentException.
                // With no current codes, TrueForAll is true, so an existing cached dictionary is
                // kept.
                SaleActivity saHandler = new SaleActivity();

                ruleDict = new Dictionary<string, List<SADonateAmountRuleInfo>>();

                foreach (string chargeSSCode in chargeSaleActivityCodes)
                {
                    List<SADonateAmountRuleInfo> rules = saHandler.GetDonateAmountRules(chargeSSCode);

                    ruleDict.Add(chargeSSCode, rules);
                }

                // 保存缓存
                context.Cache.Insert(ChargeSaleActivityCachePool.ChargeSaleActivityCacheKey, ruleDict,
                    null, System.Web.Caching.Cache.NoAbsoluteExpiration, new TimeSpan(0, 20, 0));
            }

            // 按优先级顺序检查是否满足条件
            foreach (string chargeSSCode in chargeSaleActivityCodes)
            {
                ChargeSaleActivityEntity chargeSS = null;
                ChargeSaleActivityResult result = null;

                // 组织销售条件过滤链
                chargeSS = SaleActivityBuilder.CreateChargeSaleActivity(chargeSSCode, ruleDict);

                // 验证是否符合条件
                if (ChargeSaleActivityValidator.TryValidateSaleActivity(customerVisitInfo, chargeSS, out result))
                {
                    // Only the first accepted activity is reported; later codes are not checked.
                    chargeSSResult = result;

                    return true;
                }
            }

            // No activity passed, so chargeSSResult stays null.
            return false;
        }

        /// <summary>
        /// 获取系统中当前生效的充次营销活动的编号列表（按优先级排序）
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <returns>列表</returns>
        private List<string> GetSystemSaleActivityCodes(string shopCode)
        {
            // The filter requires today's 'yyyy-MM-dd' string to lie between Begin_Date and
            // End_Date, inclusive, and writes the enums as their integer digits. The shop code has
            // its quotes doubled, and a null becomes an empty string, so it matches Shop_Code ''
            // or '000'.
            List<string> chargeSaleActivityCodes = new List<string>();

            SaleActivity saHandler = new SaleActivity();

            // 编号/优先级顺编
            string orderString = "cast(Activity_Code as int) DESC";

            // 当前日期字符串（仅匹配年月日）
            string toDateString = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // 查询 生效中的该门店适用的充次优惠活动
            DataTable dtbSS = saHandler.GetDataList(
                string.Format("(Shop_Code='{0}' OR Shop_Code='000') AND Biz_Type='{1}' AND Status='{2}' AND (Begin_Date<='{3}' AND End_Date>='{3}')",
                              (shopCode ?? string.Empty).Replace("'", "''"),
                              ((int)BizType.Charge).ToString("d"),
                              ((int)StrategyStatus.Enabled).ToString("d"),
                              toDateString), orderString);

            // 抽取编号
            int stLen = dtbSS.Rows.Count;

            // Codes keep the query order, which ApplyChargeSaleActivity uses as the priority
            // order.
            for (int i = 0; i < stLen; i++)
            {
                DataRow dr = dtbSS.Rows[i];

                string activityCode = dr["Activity_Code"].ToString();

                chargeSaleActivityCodes.Add(activityCode);
            }

            return chargeSaleActivityCodes;
        }
    }
}
