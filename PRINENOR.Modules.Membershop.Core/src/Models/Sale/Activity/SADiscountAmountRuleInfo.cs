/*
 * Holds one discount-amount rule for an activity: the activity code it belongs to, a Charges
 * value, the discount amount and an integer RID. Clone copies all four properties into a new
 * instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale.Activity
{
    /// <summary>
    /// 储值活动优惠金额规则
    /// </summary>
    [Serializable]
    public class SADiscountAmountRuleInfo
    {
        int _RID;

        string _Activity_Code;

        decimal _Charges;

        /// <summary>
        /// Charges and Discount_Amount are independent decimals. Nothing here checks that the
        /// discount stays below Charges or that either value is positive.
        /// </summary>
        decimal _Discount_Amount;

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
        public decimal Discount_Amount
        {
            get
            {
                return this._Discount_Amount;
            }
            set
            {
                this._Discount_Amount = value;
            }
        }

        /// <summary>
        /// A null Activity_Code becomes string.Empty in the copy because it is read through the
        /// getter; the decimals and RID copy as plain values.
        /// </summary>
        public SADiscountAmountRuleInfo Clone()
        {
            return new SADiscountAmountRuleInfo
            {
                RID = this.RID,
                Activity_Code = this.Activity_Code,
                Charges = this.Charges,
                Discount_Amount = this.Discount_Amount

            };
        }

    }
}
