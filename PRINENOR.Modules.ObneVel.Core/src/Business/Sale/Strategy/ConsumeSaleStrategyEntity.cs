/*
 * Holds one consumption sales strategy as loaded from its stored record: string limits and flags,
 * a validity date range, condition channels and discount rules. String getters turn a null backing
 * field into an empty string. Both list getters create an empty list on first read, so callers
 * such as SaleStrategyBuilder can compare, split and add without null checks. Clone copies only
 * the scalar fields and reads them through those getters.
 */
using System;
using System.Collections.Generic;
using System.Web;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ConsumeSaleStrategyEntity
    {
        /// <summary>
        /// Backing fields stay null until set; only the public getters map null to empty, so code
        /// inside this class must go through the properties to get that guarantee.
        /// </summary>
        private string _Strategy_Code;
        private string _Strategy_Name;
        private string _Strategy_Desc;
        private string _Biz_Type;
        /// <summary>
        /// SaleStrategyBuilder treats an empty Limit_Age_Range or Limit_Sex as no restriction, and
        /// splits Limit_Member_Level on commas.
        /// </summary>
        private string _Limit_Age_Range;
        private string _Limit_Sex;
        private string _Limit_Customer_Type;
        private string _Limit_Member_Level;
        /// <summary>
        /// Unset dates keep DateTime.MinValue, and nothing here checks that Begin_Date comes before
        /// End_Date.
        /// </summary>
        private DateTime _Begin_Date;
        private DateTime _End_Date;
        /// <summary>
        /// The Is_* flags are kept as raw strings, and this class does not check their values.
        /// </summary>
        private string _Is_Donate_Amount;
        private string _Is_Donate_Gift;
        private string _Is_Donate_Point;
        private string _Is_Donate_Voucher;
        private string _Is_Discount_Amount;
        private string _Is_Discount_Rate;

        public string Strategy_Code
        {
            set { _Strategy_Code = value; }
            get
            {
                // Mapping null to empty means a never-set code reads as "", which the builder's
                // IsNullOrEmpty check treats as a strategy that was not found.
                if (_Strategy_Code == null)
                {
                    return string.Empty;
                }
                return _Strategy_Code;
            }
        }
        public string Strategy_Name
        {
            set { _Strategy_Name = value; }
            get
            {
                if (_Strategy_Name == null)
                {
                    return string.Empty;
                }
                return _Strategy_Name;
            }
        }
        public string Strategy_Desc
        {
            set { _Strategy_Desc = value; }
            get
            {
                if (_Strategy_Desc == null)
                {
                    return string.Empty;
                }
                return _Strategy_Desc;
            }
        }

        public string Biz_Type
        {
            set { _Biz_Type = value; }
            get
            {
                if (_Biz_Type == null)
                {
                    return string.Empty;
                }
                return _Biz_Type;
            }
        }
        public string Limit_Age_Range
        {
            set { _Limit_Age_Range = value; }
            get
            {
                if (_Limit_Age_Range == null)
                {
                    return string.Empty;
                }
                return _Limit_Age_Range;
            }
        }
        public string Limit_Sex
        {
            set { _Limit_Sex = value; }
            get
            {
                if (_Limit_Sex == null)
                {
                    return string.Empty;
                }
                return _Limit_Sex;
            }
        }
        public string Limit_Customer_Type
        {
            set { _Limit_Customer_Type = value; }
            get
            {
                if (_Limit_Customer_Type == null)
                {
                    return string.Empty;
                }
                return _Limit_Customer_Type;
            }
        }
        /// <summary>
        /// Example: "A,B" splits into {"A","B"} in the builder, while an unset or empty level reads
        /// as "" and splits into a single empty element rather than an empty array.
        /// </summary>
        public string Limit_Member_Level
        {
            set { _Limit_Member_Level = value; }
            get
            {
                if (_Limit_Member_Level == null)
                {
                    return string.Empty;
                }
                return _Limit_Member_Level;
            }
        }

        public DateTime Begin_Date
        {
            set { _Begin_Date = value; }
            get { return _Begin_Date; }
        }
        public DateTime End_Date
        {
            set { _End_Date = value; }
            get { return _End_Date; }
        }
        public string Is_Donate_Amount
        {
            set { _Is_Donate_Amount = value; }
            get
            {
                if (_Is_Donate_Amount == null)
                {
                    return string.Empty;
                }
                return _Is_Donate_Amount;
            }
        }
        public string Is_Donate_Gift
        {
            set { _Is_Donate_Gift = value; }
            get
            {
                if (_Is_Donate_Gift == null)
                {
                    return string.Empty;
                }
                return _Is_Donate_Gift;
            }
        }
        public string Is_Donate_Point
        {
            set { _Is_Donate_Point = value; }
            get
            {
                if (_Is_Donate_Point == null)
                {
                    return string.Empty;
                }
                return _Is_Donate_Point;
            }
        }
        public string Is_Donate_Voucher
        {
            set { _Is_Donate_Voucher = value; }
            get
            {
                if (_Is_Donate_Voucher == null)
                {
                    return string.Empty;
                }
                return _Is_Donate_Voucher;
            }
        }
        public string Is_Discount_Amount
        {
            set { _Is_Discount_Amount = value; }
            get
            {
                if (_Is_Discount_Amount == null)
                {
                    return string.Empty;
                }
                return _Is_Discount_Amount;
            }
        }
        public string Is_Discount_Rate
        {
            set { _Is_Discount_Rate = value; }
            get
            {
                if (_Is_Discount_Rate == null)
                {
                    return string.Empty;
                }
                return _Is_Discount_Rate;
            }
        }

        /// <summary>
        /// Copying through the getters means a null field in the source becomes "" in the clone.
        /// The two lists are not copied: the clone's getters hand out new empty lists, so its
        /// channels and discount rules must be rebuilt or assigned separately.
        /// </summary>
        public ConsumeSaleStrategyEntity Clone()
        {
            return new ConsumeSaleStrategyEntity
            {
                Strategy_Code = this.Strategy_Code,
                Strategy_Name = this.Strategy_Name,
                Strategy_Desc = this.Strategy_Desc,
                Biz_Type = this.Biz_Type,
                Limit_Age_Range = this.Limit_Age_Range,
                Limit_Sex = this.Limit_Sex,
                Limit_Customer_Type = this.Limit_Customer_Type,
                Limit_Member_Level = this.Limit_Member_Level,
                Begin_Date = this.Begin_Date,
                End_Date = this.End_Date,
                Is_Donate_Amount = this.Is_Donate_Amount,
                Is_Donate_Gift = this.Is_Donate_Gift,
                Is_Donate_Point = this.Is_Donate_Point,
                Is_Donate_Voucher = this.Is_Donate_Voucher,
                Is_Discount_Amount = this.Is_Discount_Amount,
                Is_Discount_Rate = this.Is_Discount_Rate,
            };
        }

        List<ISaleStrategyConditionChannel> _SaleStrategyConditionChannels;
        public List<ISaleStrategyConditionChannel> SaleStrategyConditionChannels
        {
            set { _SaleStrategyConditionChannels = value; }
            get
            {
                // Lazy creation lets callers Add straight away, as the builder does with four
                // channels. Assigning null through the setter just yields a fresh empty list on
                // the next read.
                if (_SaleStrategyConditionChannels == null)
                {
                    _SaleStrategyConditionChannels = new List<ISaleStrategyConditionChannel>();
                }
                return _SaleStrategyConditionChannels;
            }
        }

        /// <summary>
        /// Stays an empty list unless the builder finds a non-null rule list for this strategy
        /// code. The list it then assigns is the same instance held in the caller's dictionary, not
        /// a copy.
        /// </summary>
        List<SSDiscountAmountRuleInfo> _DiscountAmountRules;
        public List<SSDiscountAmountRuleInfo> DiscountAmountRules
        {
            set { _DiscountAmountRules = value; }
            get
            {
                if (_DiscountAmountRules == null)
                {
                    _DiscountAmountRules = new List<SSDiscountAmountRuleInfo>();
                }
                return _DiscountAmountRules;
            }
        }
    }
}
