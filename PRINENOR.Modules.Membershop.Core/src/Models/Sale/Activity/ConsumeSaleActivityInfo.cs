/*
 * Groups one sale activity with three rule lists for donated amounts, donated points and discount
 * amounts. The constructor creates the activity and two of the lists but leaves DonateAmountRules
 * null, and Clone handles that case. Clone copies the activity through its own Clone and builds
 * new lists that share the rule objects.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{
    /// <summary>
    /// 消费产生单
    /// </summary>
    [Serializable]
    public class ConsumeSaleActivityInfo
    {
        public ConsumeSaleActivityInfo()
        {
            this.ActivityInfo = new SaleActivityInfo();
            this.DonatePointRules = new List<SADonatePointRuleInfo>();
            // DonateAmountRules is not created here, so it stays null until a caller assigns it.
            this.DiscountAmountRules = new List<SADiscountAmountRuleInfo>();
        }

        /// <summary>
        /// 满额条件
        /// </summary>
        public SaleActivityInfo ActivityInfo { get; set; }

        /// <summary>
        /// 满额赠礼规则
        /// </summary>
        public List<SADonateAmountRuleInfo> DonateAmountRules { get; set; }

        /// <summary>
        /// 买赠积分规则
        /// </summary>
        public List<SADonatePointRuleInfo> DonatePointRules { get; set; }

        /// <summary>
        /// 满额减免规则
        /// </summary>
        public List<SADiscountAmountRuleInfo> DiscountAmountRules { get; set; }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public ConsumeSaleActivityInfo Clone()
        {
            var clone = new ConsumeSaleActivityInfo();

            clone.ActivityInfo = this.ActivityInfo.Clone();
            var donateAmountRules = new List<SADonateAmountRuleInfo>();
            // This guard exists because DonateAmountRules can still be null from construction. In
            // that case the clone gets an empty list, so a null original becomes an empty list in
            // the copy.
            if (null != this.DonateAmountRules)
            {
                foreach (var item in this.DonateAmountRules)
                {
                    donateAmountRules.Add(item);
                }
            }
            clone.DonateAmountRules = donateAmountRules;

            var donatePointRules = new List<SADonatePointRuleInfo>();
            // There is no null guard here: the constructor creates these lists, but if a caller
            // later sets either one to null, the foreach throws a NullReferenceException.
            foreach (var item in this.DonatePointRules)
            {
                // Adds the same rule objects, so a rule edited through the clone also changes in
                // the original.
                donatePointRules.Add(item);
            }
            clone.DonatePointRules = donatePointRules;

            var discountAmountRules = new List<SADiscountAmountRuleInfo>();
            foreach (var item in this.DiscountAmountRules)
            {
                discountAmountRules.Add(item);
            }
            clone.DiscountAmountRules = discountAmountRules;
            return clone;
        }
    }
}
