/*
 * Creates sale strategies and their tier rules through the SaleStrategy business class. It then
 * asks the consume and charge strategy APIs what discount or donation a given customer and amount
 * would get. The random shop code per instance means the APIs only find strategies created by the
 * running test. After tier rules are saved, the test removes the API's cache entry. Later date and
 * status updates are expected to take effect on the very next lookup, with no cache removal in
 * between.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using Xunit;
using E = PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;

namespace PRINENOR.Modules.ObneVel.Core.Tests
{
    // 营销策略：按后台页面(sale/salestrategy_*)的方式建策略与规则，再经收银/充值页所用的API取优惠
    public class SaleStrategyTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own shop.
        /// </summary>
        private readonly string shop = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly Business.Sale.Strategy.SaleStrategy bll;
        /// <summary>
        /// Filled by each business call and reused as the assertion message when that call fails.
        /// </summary>
        private string error;

        public SaleStrategyTests()
        {
            PRINENOR.Tests.WebContext.Use();
            bll = new Business.Sale.Strategy.SaleStrategy();
        }

        // 新增策略（salestrategy_edit：已启用，年龄/性别不限）
        private SaleStrategyInfo NewStrategy(E.BizType bizType, E.LimitCustomerType customerType, string levels)
        {
            // Every donate and discount flag starts at 0; each Update...Rule call sets its flag
            // from its second argument. Dates from yesterday to ten days ahead make the strategy
            // live today.
            var info = new SaleStrategyInfo
            {
                Shop_Code = shop, Strategy_Name = shop + bizType + customerType, Strategy_Desc = "", Biz_Type = bizType.ToString("d"),
                Category_Code = "", Limit_Age_Range = "", Limit_Sex = "", Limit_Customer_Type = customerType.ToString("d"), Limit_Member_Level = levels,
                Discount_Range_Type = "", Begin_Date = DateTime.Today.AddDays(-1), End_Date = DateTime.Today.AddDays(10), Status = E.StrategyStatus.Enabled.ToString("d"),
                Is_Donate_Amount = "0", Is_Donate_Gift = "0", Is_Donate_Point = "0", Is_Donate_Voucher = "0", Is_Discount_Amount = "0", Is_Discount_Rate = "0",
                Create_Date = DateTime.Now, Create_Operator_Code = "0000", Create_Operator_Name = "系统管理员"
            };
            string code;
            // Add returns the generated code, and the saved row is reloaded so later updates start
            // from stored values.
            Assert.True(bll.Add(info, out code, out error), error);
            return bll.GetEntity(code);
        }

        // 收银页(apply_consume_salestategy)：会员带等级，散客等级为空；金额放在ChargeAmount
        private decimal Discount(string customerType, string level, decimal amount)
        {
            ConsumeSaleStreategyResult result;
            var visit = new CustomerVisitInfo { CustomerType = customerType, MemberLevelCode = level, CustomerSex = "", CustomerAge = "", ChargeAmount = amount, BizType = E.BizType.Consume.ToString("d") };
            // A failed lookup returns 0, so "no strategy applies" and "zero discount" look the
            // same to the asserts.
            return new ConsumeSaleStrategyAPI().ApplyConsumeSaleStrategy(HttpContext.Current, shop, visit, out result) ? result.DiscountAmount : 0m;
        }

        // 消费优惠：取达到的最高档；限定等级之外、散客、未开始、已过期、已停用都没有优惠
        [Fact]
        public void ConsumeDiscount_HighestTierForListedLevels_OnlyWhileEnabledAndInDate()
        {
            var s = NewStrategy(E.BizType.Consume, E.LimitCustomerType.Member, "01,02");
            // The tiers are listed 200 then 100, and "1" turns the discount-amount flag on.
            Assert.True(bll.UpdateDiscountAmountRule(s.Strategy_Code, "1", new List<SSDiscountAmountRuleInfo> {
                new SSDiscountAmountRuleInfo { Strategy_Code = s.Strategy_Code, Charges = 200m, Discount_Amount = 30m },
                new SSDiscountAmountRuleInfo { Strategy_Code = s.Strategy_Code, Charges = 100m, Discount_Amount = 10m } }, out error));
            HttpContext.Current.Cache.Remove(ConsumeSaleStrategyCachePool.ConsumeSaleStrategyCacheKey);   // 规则页保存后清缓存

            // 250 reaches the 200 tier and gets 30; 150 reaches only the 100 tier and gets 10; 50
            // reaches no tier.
            Assert.Equal(30m, Discount("1", "02", 250m));
            Assert.Equal(10m, Discount("1", "01", 150m));
            Assert.Equal(0m, Discount("1", "01", 50m));
            // Level 03 is outside the 01,02 list, and customer type 2 with no level falls outside
            // the member-only limit.
            Assert.Equal(0m, Discount("1", "03", 250m));
            Assert.Equal(0m, Discount("2", "", 250m));

            // A start date of tomorrow means the strategy has not begun yet.
            s.Begin_Date = DateTime.Today.AddDays(1);
            Assert.True(bll.Update(s, s.Strategy_Name, out error));
            Assert.Equal(0m, Discount("1", "01", 250m));
            s.Begin_Date = DateTime.Today.AddDays(-10);
            s.End_Date = DateTime.Today.AddDays(-1);
            Assert.True(bll.Update(s, s.Strategy_Name, out error));
            Assert.Equal(0m, Discount("1", "01", 250m));
            // An end date of today still counts as in date, so the 30 discount returns.
            s.End_Date = DateTime.Today;
            Assert.True(bll.Update(s, s.Strategy_Name, out error));
            Assert.Equal(30m, Discount("1", "01", 250m));
            // Disabling the strategy removes the discount even though it is in date.
            Assert.True(bll.UpdateStatus(s.Strategy_Code, E.StrategyStatus.Disabled.ToString("d")));
            Assert.Equal(0m, Discount("1", "01", 250m));
        }

        // 充值赠送：后建的策略先试；不限人群的策略对散客与任意等级都生效；赠积分/赠品/赠券规则随开关一起保存
        [Fact]
        public void ChargeDonation_NewestStrategyFirst_RulesSavedWithTheirFlags()
        {
            // The older strategy covers only member level 01 with a single 100 → 5 tier. The newer
            // one covers everyone with 200 → 20 and 500 → 80 tiers.
            var older = NewStrategy(E.BizType.Charge, E.LimitCustomerType.Member, "01");
            var newer = NewStrategy(E.BizType.Charge, E.LimitCustomerType.All, "");
            Assert.True(bll.UpdateDonateAmountRule(older.Strategy_Code, "1", new List<SSDonateAmountRuleInfo> {
                new SSDonateAmountRuleInfo { Strategy_Code = older.Strategy_Code, Charges = 100m, Donate_Amount = 5m } }, out error));
            Assert.True(bll.UpdateDonateAmountRule(newer.Strategy_Code, "1", new List<SSDonateAmountRuleInfo> {
                new SSDonateAmountRuleInfo { Strategy_Code = newer.Strategy_Code, Charges = 500m, Donate_Amount = 80m },
                new SSDonateAmountRuleInfo { Strategy_Code = newer.Strategy_Code, Charges = 200m, Donate_Amount = 20m } }, out error));
            HttpContext.Current.Cache.Remove(ChargeSaleStrategyCachePool.ChargeSaleStrategyCacheKey);

            // Returns the winning strategy code and the donation to two decimals, or an empty
            // string when nothing applies, so one assert checks both.
            Func<string, string, decimal, string> apply = (type, level, amount) =>
            {
                ChargeSaleStreategyResult r;
                var visit = new CustomerVisitInfo { CustomerType = type, MemberLevelCode = level, CustomerSex = "", CustomerAge = "", ChargeAmount = amount };
                return new ChargeSaleStrategyAPI().ApplyChargeSaleStrategy(HttpContext.Current, shop, visit, out r) ? r.StrategyCode + ":" + r.DonateAmount.ToString("F2") : "";
            };
            // 300 meets tiers in both strategies, and the newer one wins with its 200 tier. A
            // walk-in with 600 reaches its 500 tier.
            Assert.Equal(newer.Strategy_Code + ":20.00", apply("1", "01", 300m));
            Assert.Equal(newer.Strategy_Code + ":80.00", apply("2", "", 600m));
            // 150 is below the newer strategy's lowest tier of 200, so the older strategy's 100
            // tier gives 5.
            Assert.Equal(older.Strategy_Code + ":5.00", apply("1", "01", 150m));
            // Level 09 is outside the older strategy, and 150 is below every tier of the newer
            // one.
            Assert.Equal("", apply("1", "09", 150m));

            Assert.True(bll.UpdateDonatePointRule(newer.Strategy_Code, "1", new List<SSDonatePointRuleInfo> {
                new SSDonatePointRuleInfo { Strategy_Code = newer.Strategy_Code, Charges = 200m, Donate_Points = 50, Rule_Type = "1", Rule_Expression = "" } }, out error));
            Assert.True(bll.UpdateDonateGiftRule(newer.Strategy_Code, "1", new List<SSDonateGiftRuleInfo> {
                new SSDonateGiftRuleInfo { Strategy_Code = newer.Strategy_Code, Charges = 300m, Item_Code = "G1", Item_Name = "毛巾", Unit = "条", Quantity = 2m, Price = 5m } }, out error));
            // Passing "0" saves the voucher rule but leaves its flag off, which the last assert
            // shows.
            Assert.True(bll.UpdateDonateVoucherRule(newer.Strategy_Code, "0", new List<SSDonateVoucherRuleInfo> {
                new SSDonateVoucherRuleInfo { Strategy_Code = newer.Strategy_Code, Charges = 400m, Donate_Amount = 20m } }, out error));
            Assert.Equal(50, bll.GetDonatePointRules(newer.Strategy_Code)[0].Donate_Points);
            Assert.Equal("G1", bll.GetDonateGiftRules(newer.Strategy_Code)[0].Item_Code);
            Assert.Equal(20m, bll.GetDonateVoucherRules(newer.Strategy_Code)[0].Donate_Amount);
            var saved = bll.GetEntity(newer.Strategy_Code);
            Assert.Equal("1|1|1|0", saved.Is_Donate_Amount + "|" + saved.Is_Donate_Point + "|" + saved.Is_Donate_Gift + "|" + saved.Is_Donate_Voucher);
        }
    }
}
