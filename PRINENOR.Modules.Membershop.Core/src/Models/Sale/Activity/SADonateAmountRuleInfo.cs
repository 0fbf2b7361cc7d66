/*
 * Holds one rule that gives a stored-value amount for an activity: the activity code, a Charges
 * value, the Donate_Amount and an integer RID. Instances of this type fill the DonateAmountRules
 * list of CharegeSaleActivityInfo.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{
    /// <summary>
    /// 储值活动赠送储值金额规则
    /// </summary>
    [Serializable]
    public class SADonateAmountRuleInfo
    {
        int _RID;

        string _Activity_Code;

        decimal _Charges;

        /// <summary>
        /// No relation to _Charges is enforced. For example, Charges 100 with Donate_Amount 200 is
        /// accepted as is.
        /// </summary>
        decimal _Donate_Amount;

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
        public decimal Donate_Amount
        {
            get
            {
                return this._Donate_Amount;
            }
            set
            {
                this._Donate_Amount = value;
            }
        }

        /// <summary>
        /// Reading through the getters turns a null Activity_Code into string.Empty, and the other
        /// members copy as plain values.
        /// </summary>
        public SADonateAmountRuleInfo Clone()
        {
            return new SADonateAmountRuleInfo
            {
                RID = this.RID,
                Activity_Code = this.Activity_Code,
                Charges = this.Charges,
                Donate_Amount = this.Donate_Amount

            };
        }
    }
}
