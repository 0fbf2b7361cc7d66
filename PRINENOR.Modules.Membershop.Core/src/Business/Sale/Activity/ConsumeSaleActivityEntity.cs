/*
 * Holds one consume-type sale activity with the same scalar fields as the charge entity, but it
 * carries discount-amount rules instead of donate-amount rules alongside its condition channels.
 * String getters turn a null field into an empty string. SaleActivityBuilder depends on this when
 * it compares limits with "" and splits the member-level list. Both list properties build an empty
 * list on first read. Clone reproduces only the scalar values, leaving the copy with fresh, empty
 * channel and rule lists.
 */
using System;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ConsumeSaleActivityEntity
    {
        /// <summary>
        /// Fields start null, and the string getters return "" in their place.
        /// </summary>
        string _Activity_Code;
        string _Activity_Name;
        string _Activity_Desc;
        string _Biz_Type;
        /// <summary>
        /// SaleActivityBuilder treats an empty or unset value as unlimited.
        /// </summary>
        string _Limit_Age_Range;
        string _Limit_Sex;
        /// <summary>
        /// The builder matches this against LimitCustomerType.All and FreeCustomer written as
        /// decimal-digit strings.
        /// </summary>
        string _Limit_Customer_Type;
        /// <summary>
        /// A comma-separated list that the builder always splits, even when member level is
        /// unlimited.
        /// </summary>
        string _Limit_Member_Level;
        /// <summary>
        /// DateTime cannot be null, so unset dates stay DateTime.MinValue.
        /// </summary>
        DateTime _Begin_Date;
        DateTime _End_Date;
        /// <summary>
        /// SaleActivityBuilder does not read these reward flags; they are only carried and copied.
        /// </summary>
        string _Is_Donate_Amount;
        string _Is_Donate_Gift;
        string _Is_Donate_Point;
        string _Is_Donate_Voucher;
        string _Is_Discount_Amount;
        string _Is_Discount_Rate;

        List<ISaleActivityConditionChannel> _SaleActivityConditionChannels;
        /// <summary>
        /// Stays null until DiscountAmountRules is first read.
        /// </summary>
        List<SADiscountAmountRuleInfo> _DiscountAmountRules;        

        /// <summary>
        /// For example, an activity loaded with a null code reads back "" here. That is exactly
        /// what makes CreateConsumeSaleActivity throw its not-found exception.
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
        /// The builder counts any non-empty value, even whitespace, as an age limit.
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
        /// Follows the same rule as age: only "" means unlimited.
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
        /// An empty value splits into [""], so the member-level channel still receives one empty
        /// condition.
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
        /// <summary>
        /// Nothing here keeps Begin_Date before End_Date.
        /// </summary>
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

        /// <summary>
        /// Copies through the getters, which turns null strings into "" in the copy. For example,
        /// cloning an unset entity gives an Activity_Code of "" rather than null.
        /// </summary>
        public ConsumeSaleActivityEntity Clone()
        {
            ConsumeSaleActivityEntity clone = new ConsumeSaleActivityEntity();
            clone.Activity_Code = this.Activity_Code;
            clone.Activity_Name = this.Activity_Name;
            clone.Activity_Desc = this.Activity_Desc;
            clone.Biz_Type = this.Biz_Type;
            clone.Limit_Age_Range = this.Limit_Age_Range;
            clone.Limit_Sex = this.Limit_Sex;
            clone.Limit_Customer_Type = this.Limit_Customer_Type;
            clone.Limit_Member_Level = this.Limit_Member_Level;
            clone.Begin_Date = this.Begin_Date;
            clone.End_Date = this.End_Date;
            clone.Is_Donate_Amount = this.Is_Donate_Amount;
            clone.Is_Donate_Gift = this.Is_Donate_Gift;
            clone.Is_Donate_Point = this.Is_Donate_Point;
            clone.Is_Donate_Voucher = this.Is_Donate_Voucher;
            clone.Is_Discount_Amount = this.Is_Discount_Amount;
            clone.Is_Discount_Rate = this.Is_Discount_Rate;
            return clone;
        }

        /// <summary>
        /// Returns one lazily created list that callers change in place. Assigning null resets it
        /// to a fresh empty list on the next read.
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
        /// When CreateConsumeSaleActivity finds rules for the code, it stores the dictionary's list
        /// instance here, so edits through either reference affect both.
        /// </summary>
        public List<SADiscountAmountRuleInfo> DiscountAmountRules
        {
            get
            {
                if (_DiscountAmountRules == null)
                {
                    _DiscountAmountRules = new List<SADiscountAmountRuleInfo>();
                }
                return _DiscountAmountRules;
            }
            set
            {
                _DiscountAmountRules = value;
            }
        }
    }   
}
