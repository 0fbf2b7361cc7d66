/*
 * Stores the definition of an offer strategy. It covers the code, name, description, business type
 * and category, and limits on age range, sex, customer type and member level. It also holds a
 * discount range type, a date window, a status, six Is_ switches kept as strings, and creation
 * details. Every property is a plain stored value, and each string getter turns a null field into
 * string.Empty. Clone returns a new instance with all twenty-three properties copied, and
 * CharegeSaleActivityInfo uses it to give its copy an independent strategy.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{

    /// <summary>
    /// 优惠策略
    /// </summary>
    [Serializable]
    public class SaleActivityInfo
    {
        /// <summary>
        /// Each rule class carries an Activity_Code of its own. This class keeps no link to its
        /// rules, so any pairing by code is left to callers.
        /// </summary>
        string _Activity_Code;

        string _Activity_Name;

        string _Activity_Desc;

        /// <summary>
        /// Biz_Type and Category_Code are free strings; this class defines no list of allowed
        /// values for them.
        /// </summary>
        string _Biz_Type;

        string _Category_Code;

        /// <summary>
        /// The age range is a single string rather than two numbers. No bounds are parsed or
        /// compared here, and an unset value simply reads as string.Empty.
        /// </summary>
        string _Limit_Age_Range;

        /// <summary>
        /// Stored only; this class does not filter anything by it.
        /// </summary>
        string _Limit_Sex;

        /// <summary>
        /// The customer type and member level limits are independent strings, so setting one has no
        /// effect on the other.
        /// </summary>
        string _Limit_Customer_Type;

        string _Limit_Member_Level;

        /// <summary>
        /// Stored as text. Nothing here ties it to the Is_Discount_Amount or Is_Discount_Rate
        /// switches.
        /// </summary>
        string _Discount_Range_Type;

        /// <summary>
        /// The begin and end dates default to DateTime.MinValue when unset and are not compared
        /// here. A window whose end comes before its begin is accepted.
        /// </summary>
        DateTime _Begin_Date;

        DateTime _End_Date;

        /// <summary>
        /// Status is free text and is not derived from the date window. An activity past End_Date
        /// keeps whatever Status was last set.
        /// </summary>
        string _Status;

        /// <summary>
        /// The six Is_ values are strings, not bools, and each reads as string.Empty when unset.
        /// Nothing here keeps them consistent with the rule lists held by CharegeSaleActivityInfo.
        /// </summary>
        string _Is_Donate_Amount;

        string _Is_Donate_Gift;

        string _Is_Donate_Point;

        string _Is_Donate_Voucher;

        string _Is_Discount_Amount;

        string _Is_Discount_Rate;

        /// <summary>
        /// The creation date and the creating operator's code and name are plain values. Nothing
        /// here fills them in automatically.
        /// </summary>
        DateTime _Create_Date;

        string _Create_Operator_Code;

        string _Create_Operator_Name;

        /// <summary>
        /// Shop_Code is the only shop field; unlike the card classes, there is no shop name beside
        /// it.
        /// </summary>
        string _Shop_Code;



        public string Activity_Code
        {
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
        public string Activity_Name
        {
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
        public string Activity_Desc
        {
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
        public string Biz_Type
        {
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
        public string Category_Code
        {
            get
            {
                if (this._Category_Code == null)
                {
                    return string.Empty;
                }
                return this._Category_Code;
            }
            set
            {
                this._Category_Code = value;
            }
        }
        public string Limit_Age_Range
        {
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
        public string Limit_Sex
        {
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
        public string Limit_Customer_Type
        {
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
        public string Limit_Member_Level
        {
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
        public string Discount_Range_Type
        {
            get
            {
                if (this._Discount_Range_Type == null)
                {
                    return string.Empty;
                }
                return this._Discount_Range_Type;
            }
            set
            {
                this._Discount_Range_Type = value;
            }
        }
        public DateTime Begin_Date
        {
            get
            {
                return this._Begin_Date;
            }
            set
            {
                this._Begin_Date = value;
            }
        }
        public DateTime End_Date
        {
            get
            {
                return this._End_Date;
            }
            set
            {
                this._End_Date = value;
            }
        }
        public string Status
        {
            get
            {
                if (this._Status == null)
                {
                    return string.Empty;
                }
                return this._Status;
            }
            set
            {
                this._Status = value;
            }
        }
        /// <summary>
        /// An unset switch reads as string.Empty, so a comparison against any non-empty value
        /// treats an unset switch as not matching.
        /// </summary>
        public string Is_Donate_Amount
        {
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
        public string Is_Donate_Gift
        {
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
        public string Is_Donate_Point
        {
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
        public string Is_Donate_Voucher
        {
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
        public string Is_Discount_Amount
        {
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
        public string Is_Discount_Rate
        {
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
        public DateTime Create_Date
        {
            get
            {
                return this._Create_Date;
            }
            set
            {
                this._Create_Date = value;
            }
        }
        public string Create_Operator_Code
        {
            get
            {
                if (this._Create_Operator_Code == null)
                {
                    return string.Empty;
                }
                return this._Create_Operator_Code;
            }
            set
            {
                this._Create_Operator_Code = value;
            }
        }
        public string Create_Operator_Name
        {
            get
            {
                if (this._Create_Operator_Name == null)
                {
                    return string.Empty;
                }
                return this._Create_Operator_Name;
            }
            set
            {
                this._Create_Operator_Name = value;
            }
        }
        public string Shop_Code
        {
            get
            {
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
            set
            {
                this._Shop_Code = value;
            }
        }

        /// <summary>
        /// Copying goes through the getters, so any null string becomes string.Empty in the copy.
        /// For example, an instance with only Activity_Code set clones with Limit_Sex "". All
        /// members are DateTime values or immutable strings, so the copy shares no mutable state
        /// with the original.
        /// </summary>
        public SaleActivityInfo Clone()
        {
            return new SaleActivityInfo
            {
                Activity_Code = this.Activity_Code,
                Activity_Name = this.Activity_Name,
                Activity_Desc = this.Activity_Desc,
                Biz_Type = this.Biz_Type,
                Category_Code = this.Category_Code,
                Limit_Age_Range = this.Limit_Age_Range,
                Limit_Sex = this.Limit_Sex,
                Limit_Customer_Type = this.Limit_Customer_Type,
                Limit_Member_Level = this.Limit_Member_Level,
                Discount_Range_Type = this.Discount_Range_Type,
                Begin_Date = this.Begin_Date,
                End_Date = this.End_Date,
                Status = this.Status,
                Is_Donate_Amount = this.Is_Donate_Amount,
                Is_Donate_Gift = this.Is_Donate_Gift,
                Is_Donate_Point = this.Is_Donate_Point,
                Is_Donate_Voucher = this.Is_Donate_Voucher,
                Is_Discount_Amount = this.Is_Discount_Amount,
                Is_Discount_Rate = this.Is_Discount_Rate,
                Create_Date = this.Create_Date,
                Create_Operator_Code = this.Create_Operator_Code,
                Create_Operator_Name = this.Create_Operator_Name,
                Shop_Code = this.Shop_Code

            };
        }
    }
}
