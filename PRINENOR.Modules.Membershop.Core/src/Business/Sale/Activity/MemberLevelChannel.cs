/*
 * Decides whether a visiting customer's member level code is among an activity's configured
 * levels. It is one of the condition channels the validator runs in turn. An ignored channel or an
 * empty level list passes. Otherwise a customer without a level fails, and the level must match
 * one of the codes.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 按会员等级确定是否可参与营销活动的渠道
    /// </summary>
    class MemberLevelChannel:ISaleActivityConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] memberLevelCodes;

        /// <summary>
        /// A null or empty strategy code throws. A null level list is accepted and means no level
        /// filtering.
        /// </summary>
        public MemberLevelChannel(string currentStrategyCode, bool ignoreThisChannel, string[] memberLevelCodes)
        {
            if (string.IsNullOrEmpty(currentStrategyCode))
            {
                throw new Exception("参数currentStartegyCode为null或空值");
            }

            this.currentStrategyCode = currentStrategyCode;
            this.ignoreThisChannel = ignoreThisChannel;
            this.memberLevelCodes = memberLevelCodes;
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
            if (this.memberLevelCodes == null
                || this.memberLevelCodes.Length == 0)
            {
                return true;
            }

            string input = customerVisitInfo.MemberLevelCode;

            // 如果指定了会员等级则customerVisitInfo必须有会员等级信息
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // The match is exact and case-sensitive; for example, levels {"L1","L2"} pass "L2" and
            // fail "l2" or "L3".
            if (Array.IndexOf(memberLevelCodes, input) != -1)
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
