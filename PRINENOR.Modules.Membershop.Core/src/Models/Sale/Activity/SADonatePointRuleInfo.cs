/*
 * Holds one points-gift rule for an activity: the activity code, a Charges value, the whole number
 * of points given, and a rule type and rule expression stored as text. It is the element type of
 * CharegeSaleActivityInfo.DonatePointRules. Clone copies all six properties into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{
    [Serializable]
    public class SADonatePointRuleInfo
    {
        int _RID;

        string _Activity_Code;

        decimal _Charges;

        /// <summary>
        /// Points are an int while Charges is a decimal, so fractional points cannot be stored. A
        /// value of any sign is accepted.
        /// </summary>
        int _Donate_Points;

        /// <summary>
        /// Rule_Type and Rule_Expression are only stored here. No code in this class parses,
        /// validates or applies the expression.
        /// </summary>
        string _Rule_Type;

        string _Rule_Expression;

        public int RID
        {
            get
            {
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }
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
        public decimal Charges
        {
            get
            {
                return this._Charges;
            }
            set
            {
                this._Charges = value;
            }
        }
        public int Donate_Points
        {
            get
            {
                return this._Donate_Points;
            }
            set
            {
                this._Donate_Points = value;
            }
        }
        public string Rule_Type
        {
            get
            {
                if (this._Rule_Type == null)
                {
                    return string.Empty;
                }
                return this._Rule_Type;
            }
            set
            {
                this._Rule_Type = value;
            }
        }
        public string Rule_Expression
        {
            get
            {
                if (this._Rule_Expression == null)
                {
                    return string.Empty;
                }
                return this._Rule_Expression;
            }
            set
            {
                this._Rule_Expression = value;
            }
        }

        /// <summary>
        /// A copy made from an instance with no Rule_Expression set holds string.Empty there, not
        /// null, because the getter supplies the value.
        /// </summary>
        public SADonatePointRuleInfo Clone()
        {
            return new SADonatePointRuleInfo
            {
                RID = this.RID,
                Activity_Code = this.Activity_Code,
                Charges = this.Charges,
                Donate_Points = this.Donate_Points,
                Rule_Type = this.Rule_Type,
                Rule_Expression = this.Rule_Expression

            };
        }


    }
}
