/*
 * Four condition channels, each checking one customer attribute of a visit against the values set
 * for a sale strategy. All of them follow the same order in Pass: an ignored channel passes, and a
 * channel with a null or empty value list passes. Otherwise a visit with a null or empty attribute
 * fails, and any other visit must match one configured value. The strategy code is required by
 * every constructor and is only exposed through CurrentStrategyCode. Only AgeChannel parses
 * numbers; the other three use exact string matching.
 */
using System;
using System.Web;
using System.Web.Caching;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;


namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    class AgeChannel : ISaleStrategyConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategyAgeRanges;

        /// <summary>
        /// currentStrategyCode must be non-empty or construction throws; the range array may be
        /// null or empty, and then Pass accepts every visit.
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

        public bool Pass(CustomerVisitInfo customerVisitInfo)
        {
            // Ignore wins over any configured ranges; with ignoreThisChannel true the ranges are
            // never read.
            if (this.Ignore)
            {
                return true;
            }

            if (this.discountStrategyAgeRanges == null || this.discountStrategyAgeRanges.Length == 0)
            {
                return true;
            }

            // customerVisitInfo must be non-null once the ignore and empty-list checks have been
            // passed.
            string customerAge = customerVisitInfo.CustomerAge;
            if (string.IsNullOrEmpty(customerAge))
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.discountStrategyAgeRanges.Length; i++)
				{		  
                    // Each range must be text of the form lower-upper, with both bounds inclusive;
                    // for "18-30", ages 18 through 30 pass and 31 does not. A range without '-'
                    // throws IndexOutOfRangeException, and non-numeric text in a bound or in
                    // CustomerAge throws FormatException.
                    int lower = int.Parse(this.discountStrategyAgeRanges[i].Split('-')[0]);
                    int upper = int.Parse(this.discountStrategyAgeRanges[i].Split('-')[1]);
                    int age = int.Parse(customerAge);

                    if (age >= lower && age <= upper)
                    {
                        // The first range that contains the age ends the loop, so overlapping
                        // ranges do no harm.
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Ignore
        {
            get { return ignoreThisChannel; }
        }

        public string CurrentStrategyCode
        {
            get { return currentStrategyCode; }
        }
    }

    class SexChannel : ISaleStrategyConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategySexCodes;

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

        public bool Pass(CustomerVisitInfo customerVisitInfo)
        {
            if (this.Ignore)
            {
                return true;
            }

            if (this.discountStrategySexCodes == null || this.discountStrategySexCodes.Length == 0)
            {
                return true;
            }

            string customerSex = customerVisitInfo.CustomerSex;
            if (string.IsNullOrEmpty(customerSex))
            {
                return false;
            }
            else
            {
                // Array.IndexOf uses string equality, so the match is exact and case-sensitive:
                // "M" does not match "m".
                if (Array.IndexOf(this.discountStrategySexCodes, customerSex) != -1)
                {
                    return true;
                }

                return false;
            }

        }

        public bool Ignore
        {
            get { return ignoreThisChannel; }
        }

        public string CurrentStrategyCode
        {
            get { return currentStrategyCode; }
        }
    }

    class CustomerTypeChannel : ISaleStrategyConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] discountStrategyCustomerTypeCodes;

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

        public bool Pass(CustomerVisitInfo customerVisitInfo)
        {
            if (this.Ignore)
            {
                return true;
            }

            if (this.discountStrategyCustomerTypeCodes == null || this.discountStrategyCustomerTypeCodes.Length == 0)
            {
                return true;
            }

            string customerType = customerVisitInfo.CustomerType;
            if (string.IsNullOrEmpty(customerType))
            {
                return false;
            }
            else
            {
                // Same exact, case-sensitive match as SexChannel, applied to CustomerType.
                if (Array.IndexOf(this.discountStrategyCustomerTypeCodes, customerType) != -1)
                {
                    return true;
                }

                return false;
            }
        }

        public bool Ignore
        {
            get { return ignoreThisChannel; }
        }

        public string CurrentStrategyCode
        {
            get { return currentStrategyCode; }
        }
    }

    class MemberLevelChannel : ISaleStrategyConditionChannel
    {
        private string currentStrategyCode;
        private bool ignoreThisChannel;
        private string[] memberLevelCodes;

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

        public bool Pass(CustomerVisitInfo customerVisitInfo)
        {
            if (this.Ignore)
            {
                return true;
            }

            if (this.memberLevelCodes == null || this.memberLevelCodes.Length == 0)
            {
                return true;
            }

            string memberLevel = customerVisitInfo.MemberLevelCode;
            if (string.IsNullOrEmpty(memberLevel))
            {
                return false;
            }
            else
            {
                // Same exact, case-sensitive match, applied to MemberLevelCode.
                if (Array.IndexOf(this.memberLevelCodes, memberLevel) != -1)
                {
                    return true;
                }

                return false;
            }
        }

        public bool Ignore
        {
            get { return ignoreThisChannel; }
        }

        public string CurrentStrategyCode
        {
            get { return currentStrategyCode; }
        }
    }
}
