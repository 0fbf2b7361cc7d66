/*
 * Holds one charge-type sale activity: its code, name, description, business type, customer
 * limits, date range and a string flag for each kind of reward, plus the condition channels and
 * donate-amount rules attached to it. Every string property reads back as an empty string when its
 * field is null, so SaleActivityBuilder can compare limits with "" and call Split without null
 * checks. The two list properties create an empty list on first read, so channels can be added
 * without setting the list first. Clone copies only the scalar properties, so the copy starts with
 * empty channel and rule lists.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ChargeSaleActivityEntity
    {
        #region 变量

        /// <summary>
        /// Backing fields start null. Every string property below returns string.Empty in place of
        /// a null field, so the raw null is never handed out.
        /// </summary>
        string _Activity_Code;
        string _Activity_Name;
        string _Activity_Desc;
        string _Biz_Type;
        /// <summary>
        /// SaleActivityBuilder reads an empty or unset value here as no age limit.
        /// </summary>
        string _Limit_Age_Range;
        string _Limit_Sex;
        /// <summary>
        /// The builder compares this with LimitCustomerType values written as decimal digits, so it
        /// must hold a number string rather than an enum name.
        /// </summary>
        string _Limit_Customer_Type;
        /// <summary>
        /// Holds comma-separated member-level codes, which the builder splits on ','.
        /// </summary>
        string _Limit_Member_Level;
        /// <summary>
        /// DateTime is a value type, so unset dates hold DateTime.MinValue. Nothing here enforces
        /// that the begin date comes before the end date.
        /// </summary>
        DateTime _Begin_Date;
        DateTime _End_Date;
        /// <summary>
        /// The Is_ flags are strings that this class only stores and copies; it does not interpret
        /// their values.
        /// </summary>
        string _Is_Donate_Amount;
        string _Is_Donate_Gift;
        string _Is_Donate_Point;
        string _Is_Donate_Voucher;
        string _Is_Discount_Amount;
        string _Is_Discount_Rate;

        /// <summary>
        /// Both lists stay null until they are first read through their properties.
        /// </summary>
        List<ISaleActivityConditionChannel> _SaleActivityConditionChannels;
        List<SADonateAmountRuleInfo> _DonateAmountRules;
        #endregion

        #region 属性
        /// <summary>
        /// For example, after Activity_Code = null, reading it returns "" and string.IsNullOrEmpty
        /// on it is true. The builder's not-found check depends on this.
        /// </summary>
        public string Activity_Code {
            get
            {
                if (this._Activity_Code == null)
                {
                    return string.Empty;
                }
                return this._Activity_Code;
            }
            set
            {
                this._Activity_Code = value;
            }
		}

        public string Activity_Name {
            get
            {
                if (this._Activity_Name == null)
                {
                    return string.Empty;
                }
                return this._Activity_Name;
            }
            set
            {
                this._Activity_Name = value;
            }
		}

        public string Activity_Desc {
            get
            {
                if (this._Activity_Desc == null)
                {
                    return string.Empty;
                }
                return this._Activity_Desc;
            }
            set
            {
                this._Activity_Desc = value;
            }
		}

        public string Biz_Type {
            get
            {
                if (this._Biz_Type == null)
                {
                    return string.Empty;
                }
                return this._Biz_Type;
            }
            set
            {
                this._Biz_Type = value;
            }
		}

        /// <summary>
        /// To the builder, only a value equal to "" means unlimited. A space or any other text
        /// counts as an age limit.
        /// </summary>
        public string Limit_Age_Range {
            get
            {
                if (this._Limit_Age_Range == null)
                {
                    return string.Empty;
                }
                return this._Limit_Age_Range;
            }
            set
            {
                this._Limit_Age_Range = value;
            }
		}
        /// <summary>
        /// As with age, "" or null means no sex limit. The builder passes no sex values to its
        /// channel in either case.
        /// </summary>
        public string Limit_Sex {
            get
            {
                if (this._Limit_Sex == null)
                {
                    return string.Empty;
                }
                return this._Limit_Sex;
            }
            set
            {
                this._Limit_Sex = value;
            }
		}

        public string Limit_Customer_Type {
            get
            {
                if (this._Limit_Customer_Type == null)
                {
                    return string.Empty;
                }
                return this._Limit_Customer_Type;
            }
            set
            {
                this._Limit_Customer_Type = value;
            }
		}

        /// <summary>
        /// Reading "" and splitting it on ',' gives a one-element array holding "", not an empty
        /// array. An unset level list therefore still produces one condition entry.
        /// </summary>
        public string Limit_Member_Level {
            get
            {
                if (this._Limit_Member_Level == null)
                {
                    return string.Empty;
                }
                return this._Limit_Member_Level;
            }
            set
            {
                this._Limit_Member_Level = value;
            }
		}

        public DateTime Begin_Date {
            get
            {
                return this._Begin_Date;
            }
            set
            {
                this._Begin_Date = value;
            }
		}

        public DateTime End_Date {
            get
            {
                return this._End_Date;
            }
            set
            {
                this._End_Date = value;
            }
		}

        public string Is_Donate_Amount {
            get
            {
                if (this._Is_Donate_Amount == null)
                {
                    return string.Empty;
                }
                return this._Is_Donate_Amount;
            }
            set
            {
                this._Is_Donate_Amount = value;
            }
		}

        public string Is_Donate_Gift {
            get
            {
                if (this._Is_Donate_Gift == null)
                {
                    return string.Empty;
                }
                return this._Is_Donate_Gift;
            }
            set
            {
                this._Is_Donate_Gift = value;
            }
		}

        public string Is_Donate_Point {
            get
            {
                if (this._Is_Donate_Point == null)
                {
                    return string.Empty;
                }
                return this._Is_Donate_Point;
            }
            set
            {
                this._Is_Donate_Point = value;
            }
		}

        public string Is_Donate_Voucher {
            get
            {
                if (this._Is_Donate_Voucher == null)
                {
                    return string.Empty;
                }
                return this._Is_Donate_Voucher;
            }
            set
            {
                this._Is_Donate_Voucher = value;
            }
		}

        public string Is_Discount_Amount {
            get
            {
                if (this._Is_Discount_Amount == null)
                {
                    return string.Empty;
                }
                return this._Is_Discount_Amount;
            }
            set
            {
                this._Is_Discount_Amount = value;
            }
		}

        public string Is_Discount_Rate {
            get
            {
                if (this._Is_Discount_Rate == null)
                {
                    return string.Empty;
                }
                return this._Is_Discount_Rate;
            }
            set
            {
                this._Is_Discount_Rate = value;
            }
        }        
        #endregion

        #region 克隆
        /// <summary>
        /// Reads through the public getters, so a null string in the source becomes "" in the copy.
        /// Strings are immutable and DateTime is a value type, so the copy shares no mutable state
        /// with the source.
        /// </summary>
        public ChargeSaleActivityEntity Clone()
        {
            ChargeSaleActivityEntity cloneMember = new ChargeSaleActivityEntity();
            cloneMember.Activity_Code = this.Activity_Code;
            cloneMember.Activity_Name = this.Activity_Name;
            cloneMember.Activity_Desc = this.Activity_Desc;
            cloneMember.Biz_Type = this.Biz_Type;
            cloneMember.Limit_Age_Range = this.Limit_Age_Range;
            cloneMember.Limit_Sex = this.Limit_Sex;
            cloneMember.Limit_Customer_Type = this.Limit_Customer_Type;
            cloneMember.Limit_Member_Level = this.Limit_Member_Level;
            cloneMember.Begin_Date = this.Begin_Date;
            cloneMember.End_Date = this.End_Date;
            cloneMember.Is_Donate_Amount = this.Is_Donate_Amount;
            cloneMember.Is_Donate_Gift = this.Is_Donate_Gift;
            cloneMember.Is_Donate_Point = this.Is_Donate_Point;
            cloneMember.Is_Donate_Voucher = this.Is_Donate_Voucher;
            cloneMember.Is_Discount_Amount = this.Is_Discount_Amount;
            cloneMember.Is_Discount_Rate = this.Is_Discount_Rate;
            return cloneMember;
        }
        #endregion

        #region 快速实例
        /// <summary>
        /// The first read creates the list, and later reads return that same instance, so Add calls
        /// persist. Setting null is allowed; the next read then replaces it with a new empty list.
        /// A list passed to the setter is stored as is, so the caller's later changes show here
        /// too.
        /// </summary>
        public List<ISaleActivityConditionChannel> SaleActivityConditionChannels
        {
            get 
            { 
                if(_SaleActivityConditionChannels==null)
                {
                    _SaleActivityConditionChannels = new List<ISaleActivityConditionChannel>();
                }
                return _SaleActivityConditionChannels;
            }
            set
            {
                _SaleActivityConditionChannels = value;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern. The builder may assign a list taken from its rule
        /// dictionary, after which the entity and the dictionary share that one instance.
        /// </summary>
        public List<SADonateAmountRuleInfo> DonateAmountRules
        {
            get
            {
                if (_DonateAmountRules == null)
                {
                    _DonateAmountRules = new List<SADonateAmountRuleInfo>();
                }
                return _DonateAmountRules;
            }
            set
            {
                _DonateAmountRules = value;
            }
        }
        #endregion
    }
}
