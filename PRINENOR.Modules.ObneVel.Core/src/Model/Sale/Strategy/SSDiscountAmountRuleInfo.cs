/*
 * Holds one amount-discount rule tied to a strategy by Strategy_Code: a Charges trigger amount and
 * a fixed Discount_Amount. Clone returns a field-by-field copy in which a null Strategy_Code comes
 * back as "".
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 金额折扣规则
    /// </summary>
    [Serializable]
    public class SSDiscountAmountRuleInfo
    {
    #region RID
    private int _RID;

    public int RID
    {
        get { return _RID; }
        set { _RID = value; }
    }
    #endregion

    #region Strategy_Code
    private string _Strategy_Code;

    /// <summary>
    /// 策略代码
    /// </summary>
    public string Strategy_Code
    {
        get { if (_Strategy_Code == null) { return string.Empty; } else { return _Strategy_Code; } }
        set { _Strategy_Code = value; }
    }
    #endregion

    #region Charges
    /// <summary>
    /// Charges and Discount_Amount are decimals with no range or ordering check; a rule with
    /// Charges 100 and Discount_Amount 150 is stored as given.
    /// </summary>
    private decimal _Charges;

    /// <summary>
    /// 触发条件金额
    /// </summary>
    public decimal Charges
    {
        get { return _Charges; }
        set { _Charges = value; }
    }
    #endregion

    #region Discount_Amount
    private decimal _Discount_Amount;

    /// <summary>
    /// 优惠金额
    /// </summary>
    public decimal Discount_Amount
    {
        get { return _Discount_Amount; }
        set { _Discount_Amount = value; }
    }
    #endregion

        #region 业务方法
        /// <summary>
        /// 复制对象
        /// </summary>
        public SSDiscountAmountRuleInfo Clone()
        {
            // All four fields are value types or strings, so the copy shares nothing changeable
            // with the original.
            SSDiscountAmountRuleInfo oInfo =new SSDiscountAmountRuleInfo()  {
                RID = this.RID,
                Strategy_Code = this.Strategy_Code,
                Charges = this.Charges,
                Discount_Amount = this.Discount_Amount
            };
            return oInfo;
        }
        #endregion

    }
}
