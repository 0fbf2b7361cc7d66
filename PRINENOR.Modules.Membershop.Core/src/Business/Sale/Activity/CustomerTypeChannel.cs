/*
 * Decides whether a visiting customer's type is among an activity's configured type codes. It is
 * one of the condition channels the validator runs in turn. An ignored channel passes, and so does
 * a null or empty code list. Otherwise a missing customer type fails, and the type must equal one
 * of the codes.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 按顾客类型确定是否可参与营销活动的渠道
    /// </summary>
    class CustomerTypeChannel:ISaleActivityConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategyCustomerTypeCodes;

        /// <summary>
        /// A null or empty strategy code throws. A null code list is accepted and turns this filter
        /// off.
        /// </summary>
        public CustomerTypeChannel(string currentStrategyCode, bool ignoreThisChannel, string[] discountStrategyCustomerTypeCodes)
        {
            if (string.IsNullOrEmpty(currentStrategyCode))
            {
                throw new Exception("参数currentStartegyCode为null或空值");
            }

            this.currentStrategyCode = currentStrategyCode;
            this.ignoreThisChannel = ignoreThisChannel;
            this.discountStrategyCustomerTypeCodes = discountStrategyCustomerTypeCodes;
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
            if (this.discountStrategyCustomerTypeCodes == null
                || this.discountStrategyCustomerTypeCodes.Length == 0)
            {
                return true;
            }

            // 换句话说，如果配置中指定了具体的顾客类型才允许进行过滤

            string input = customerVisitInfo.CustomerType;

            // 如果指定了顾客类型则customerVisitInfo中必须制定顾客类型
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // Array.IndexOf uses ordinal string equality, so the match is exact and
            // case-sensitive; for example, codes {"A","B"} pass "A" and fail "a".
            if (Array.IndexOf(discountStrategyCustomerTypeCodes, input) != -1)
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
