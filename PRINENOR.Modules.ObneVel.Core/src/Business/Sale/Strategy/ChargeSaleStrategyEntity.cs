/*
 * Holds one recharge strategy row as a mutable property bag that
 * SaleStrategyBuilder.CreateChargeSaleStrategy fills in. The builder gets an instance from the
 * helper and treats an empty Strategy_Code as not found. It then reads Limit_Sex, Limit_Age_Range,
 * Limit_Customer_Type and Limit_Member_Level to set the channel flags and codes. Last, it swaps in
 * the bonus tier list when one exists and adds four channels to SaleStrategyConditionChannels.
 * Because the getters turn null into "", the builder's comparisons treat an unset field and an
 * empty one the same.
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
    /// <summary>
    /// Recharge rule entity. It mirrors ConsumeSaleStrategyEntity field for field, but holds bonus
    /// tiers in DonateAmountRules. Unset string fields read back as "".
    /// </summary>
    public class ChargeSaleStrategyEntity
    {
        /// <summary>
        /// The backing fields keep null until set. Only code inside this class can tell null from
        /// "", since every string getter hides the difference.
        /// </summary>
        private string _Strategy_Code;
        private string _Strategy_Name;
        private string _Strategy_Desc;
        private string _Biz_Type;
        private string _Limit_Age_Range;
        private string _Limit_Sex;
        private string _Limit_Customer_Type;
        private string _Limit_Member_Level;
        /// <summary>
        /// The two dates are stored as given, with no ordering check between them in this class.
        /// </summary>
        private DateTime _Begin_Date;
        private DateTime _End_Date;
        /// <summary>
        /// These flag fields are plain strings. Neither this class nor the builder interprets them,
        /// so whatever text the store uses passes through unchanged.
        /// </summary>
        private string _Is_Donate_Amount;
        private string _Is_Donate_Gift;
        private string _Is_Donate_Point;
        private string _Is_Donate_Voucher;
        private string _Is_Discount_Amount;
        private string _Is_Discount_Rate;

        public string Strategy_Code
        {
            // The setter accepts null, so setting null and setting "" read back identically.
            set { _Strategy_Code = value; }
            get
            {
                // A null here reads back as an empty string. The builder treats an empty code as a
                // strategy that does not exist.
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

        /// <summary>
        /// SaleStrategyBuilder never reads this value. It only passes through to the entity's
        /// callers.
        /// </summary>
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
        /// <summary>
        /// An empty value means no age restriction.
        /// </summary>
        public string Limit_Age_Range
        {
            // For the builder, only emptiness matters: any non-empty text gives isAllAge false,
            // and AgeChannel then gets a null code array.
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
        /// <summary>
        /// An empty value means no sex restriction.
        /// </summary>
        public string Limit_Sex
        {
            // As with the age limit, the builder tests only for "", so any non-empty value makes
            // isAllSex false.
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
        /// <summary>
        /// Compared against LimitCustomerType values formatted with "d", that is, their numeric
        /// text.
        /// </summary>
        public string Limit_Customer_Type
        {
            // If the value equals All's numeric text, the builder sets both isAllCustomerType and
            // isFreeCustomer and leaves memberTypeCodes null. FreeCustomer's text sets only
            // isFreeCustomer. Any other text, including "", becomes the single entry of
            // memberTypeCodes.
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
        /// Comma-separated level codes. An empty value splits into one empty element.
        /// </summary>
        public string Limit_Member_Level
        {
            // For example, "A,B" splits into ["A","B"], while "A,,B" gives three elements with an
            // empty middle one, because Split keeps empty entries by default.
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

        /// <summary>
        /// An unset date is DateTime.MinValue.
        /// </summary>
        public DateTime Begin_Date
        {
            set { _Begin_Date = value; }
            get { return _Begin_Date; }
        }
        /// <summary>
        /// Like Begin_Date, an unset End_Date reads as DateTime.MinValue.
        /// </summary>
        public DateTime End_Date
        {
            set { _End_Date = value; }
            get { return _End_Date; }
        }
        /// <summary>
        /// Because unset flags read as "", a caller comparing a flag with a specific value gets
        /// false for an unset field rather than a NullReferenceException.
        /// </summary>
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
        /// Copies scalar fields through the getters, so nulls become "". The channel and bonus rule
        /// lists are not carried over.
        /// </summary>
        public ChargeSaleStrategyEntity Clone()
        {
            // Strings are immutable and DateTime is a value type, so the clone shares no mutable
            // state with the original. Its channel and rule lists are new empty lists created on
            // first read, so matching channels must be added again.
            return new ChargeSaleStrategyEntity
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

        /// <summary>
        /// Stays null until the property is first read or set.
        /// </summary>
        List<ISaleStrategyConditionChannel> _SaleStrategyConditionChannels;
        /// <summary>
        /// Created on first read so the builder can Add directly.
        /// </summary>
        public List<ISaleStrategyConditionChannel> SaleStrategyConditionChannels
        {
            // Assigning a list makes the entity share that list object with the caller. Assigning
            // null makes the next read create a fresh empty list.
            set { _SaleStrategyConditionChannels = value; }
            get
            {
                if (_SaleStrategyConditionChannels == null)
                {
                    // The builder adds the four channels to the list created here, in the order
                    // age, sex, customer type, member level, so index 0 is always the age channel
                    // on a built entity.
                    _SaleStrategyConditionChannels = new List<ISaleStrategyConditionChannel>();
                }
                return _SaleStrategyConditionChannels;
            }
        }

        List<SSDonateAmountRuleInfo> _DonateAmountRules;
        /// <summary>
        /// Created on first read. The builder replaces it only when a non-null list exists for the
        /// code.
        /// </summary>
        public List<SSDonateAmountRuleInfo> DonateAmountRules
        {
            // The builder assigns the list taken straight from its strategyRules dictionary, so
            // the entity and the dictionary hold the same object, and changes made through one are
            // seen through the other.
            set { _DonateAmountRules = value; }
            get
            {
                if (_DonateAmountRules == null)
                {
                    // A strategy code with no dictionary entry, or with a null entry, ends up with
                    // this empty list, so callers can iterate the tiers without a null check.
                    _DonateAmountRules = new List<SSDonateAmountRuleInfo>();
                }
                return _DonateAmountRules;
            }
        }
    }
}
