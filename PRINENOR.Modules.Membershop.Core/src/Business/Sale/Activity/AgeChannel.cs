/*
 * Decides whether a visiting customer's age lies in any of an activity's configured "min-max"
 * ranges. It is one of the condition channels the validator runs in turn. An ignored channel or an
 * empty range list passes. Otherwise a missing age fails, and the parsed age must fall within at
 * least one range, inclusive at both ends.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    /// <summary>
    /// 按年龄确定是否可参与营销活动的渠道
    /// </summary>
    class AgeChannel:ISaleActivityConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategyAgeRanges;


        /// <summary>
        /// A null or empty strategy code throws. A null range array is accepted and turns the
        /// filter off.
        /// </summary>
        public AgeChannel(string currentStrategyCode, bool ignoreThisChannel, string[] discountStrategyAgeRanges)
        {
            if (string.IsNullOrEmpty(currentStrategyCode))
            {
                throw new Exception("参数currentStartegyCode为null或空值");
            }

            this.currentStrategyCode = currentStrategyCode;
            this.ignoreThisChannel = ignoreThisChannel;
            this.discountStrategyAgeRanges = discountStrategyAgeRanges;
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
            if (this.discountStrategyAgeRanges == null
                || this.discountStrategyAgeRanges.Length == 0)
            {
                return true;
            }
            // 换句话说，如果配置中指定了具体的年龄范围才允许进行过滤

            string input = customerVisitInfo.CustomerAge;

            // 如果指定了年龄范围则customerVisitInfo中必须制定年龄信息
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            for (int i = 0; i < discountStrategyAgeRanges.Length; i++)
            {
                // Each range is split on '-' into inclusive bounds; for example, "18-30" passes
                // ages 18 through 30 and fails 31. A range without '-' throws
                // IndexOutOfRangeException. A non-numeric bound or age throws FormatException from
                // int.Parse.
                int min = int.Parse(discountStrategyAgeRanges[i].Split('-')[0]);
                int max = int.Parse(discountStrategyAgeRanges[i].Split('-')[1]);

                int ageNum = int.Parse(input);

                if (ageNum >= min && ageNum <= max)
                {
                    return true;
                }
            }

            // No range contained the age.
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
