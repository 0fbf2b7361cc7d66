/*
 * Holds one voucher-donation rule for a strategy: a Charges trigger amount and the Donate_Amount
 * of voucher value to give. Clone returns a field-by-field copy. CharegeSaleStrategyInfo has no
 * list of this type.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 赠送代金券规则
    /// </summary>
    [Serializable]
    public class SSDonateVoucherRuleInfo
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
        /// A decimal threshold with no range check; zero and negative values are stored unchanged.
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

        #region Donate_Amount
        /// <summary>
        /// A decimal with no range check, so a rule with Charges 100 and Donate_Amount 200 is
        /// stored as given.
        /// </summary>
        private decimal _Donate_Amount;

        /// <summary>
        /// 赠送代金券
        /// </summary>
        public decimal Donate_Amount
        {
            get { return _Donate_Amount; }
            set { _Donate_Amount = value; }
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 复制对象
        /// </summary>
        public SSDonateVoucherRuleInfo Clone()
        {
            // Every field is copied by value, and a null Strategy_Code on the original becomes ""
            // on the copy.
            SSDonateVoucherRuleInfo oInfo = new SSDonateVoucherRuleInfo()
            {
                RID = this.RID,
                Strategy_Code = this.Strategy_Code,
                Charges = this.Charges,
                Donate_Amount = this.Donate_Amount
            };
            return oInfo;
        }
        #endregion


    }
}
