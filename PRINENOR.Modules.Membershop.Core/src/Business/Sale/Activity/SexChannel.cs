/*
 * Decides whether a visiting customer's sex code is among an activity's configured codes. It is
 * one of the condition channels the validator runs in turn. An ignored channel or an empty code
 * list passes. Otherwise a missing sex value fails, and the value must equal one of the codes
 * exactly.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 按性别确定是否可参与营销活动的渠道
    /// </summary>
    class SexChannel:ISaleActivityConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategySexCodes;

        /// <summary>
        /// A null or empty strategy code throws. A null code list is accepted and turns this filter
        /// off.
        /// </summary>
        public SexChannel(string currentStrategyCode, bool ignoreThisChannel, string[] discountStrategySexCodes)
        {
            if (string.IsNullOrEmpty(currentStrategyCode))
            {
                throw new Exception("参数currentStartegyCode为null或空值");
            }

            this.currentStrategyCode = currentStrategyCode;
            this.ignoreThisChannel = ignoreThisChannel;
            this.discountStrategySexCodes = discountStrategySexCodes;
        }

        /// <summary>
        /// 顾客是否通过这条渠道。如果该渠道对该顾客无效或不适用，视同该顾客通过了该渠道。
        /// </summary>
        public bool Pass(CustomerVisitInfo customerVisitInfo)
        {
            if (this.Ignore)
            {
                return true;
            }

            // 转折点 //
            if (this.discountStrategySexCodes == null
                || this.discountStrategySexCodes.Length == 0)
            {
                return true;
            }

            // 换句话说，如果配置中指定了性别才允许进行过滤

            string input = customerVisitInfo.CustomerSex;

            // 如果指定了性别则顾客必须有性别信息
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
                        
            // Array.IndexOf compares with ordinal string equality, so a value that differs only in
            // case or in surrounding spaces does not match.
            if (Array.IndexOf(discountStrategySexCodes, input) != -1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否忽略当前渠道。
        /// </summary>
        public bool Ignore
        {
            get { return this.ignoreThisChannel; }
        }

        public string CurrentStrategyCode
        {
            get { return currentStrategyCode; }
        }
    }
}
