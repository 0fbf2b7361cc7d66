/*
 * Holds one point-donation rule for a strategy: a Charges trigger amount, a fixed Donate_Points
 * figure and a Rule_Type with a Rule_Expression. CharegeSaleStrategyInfo keeps instances of it in
 * DonatePointRules. Clone returns a field-by-field copy, with null strings read back as "".
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 赠送积分规则
    /// </summary>
    [Serializable]
    public class SSDonatePointRuleInfo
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
        /// A decimal with no range check; the comparison against this threshold is made by other
        /// code.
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

        #region Donate_Points
        /// <summary>
        /// An int with no range check; zero or negative points are stored as given.
        /// </summary>
        private int _Donate_Points;

        /// <summary>
        /// 赠送积分
        /// </summary>
        public int Donate_Points
        {
            get { return _Donate_Points; }
            set { _Donate_Points = value; }
        }
        #endregion

        #region Rule_Type
        /// <summary>
        /// Rule_Type and Rule_Expression are plain strings: this class neither parses nor evaluates
        /// the expression and does not check it against Donate_Points.
        /// </summary>
        private string _Rule_Type;

        /// <summary>
        /// 规则类型
        /// </summary>
        public string Rule_Type
        {
            get { if (_Rule_Type == null) { return string.Empty; } else { return _Rule_Type; } }
            set { _Rule_Type = value; }
        }
        #endregion

        #region Rule_Expression
        private string _Rule_Expression;

        /// <summary>
        /// 规则公式
        /// </summary>
        public string Rule_Expression
        {
            get { if (_Rule_Expression == null) { return string.Empty; } else { return _Rule_Expression; } }
            set { _Rule_Expression = value; }
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 复制对象
        /// </summary>
        public SSDonatePointRuleInfo Clone()
        {
            // All fields are ints, decimals or strings, so the copy shares nothing changeable with
            // the original.
            SSDonatePointRuleInfo oInfo = new SSDonatePointRuleInfo()
            {
                RID = this.RID,
                Strategy_Code = this.Strategy_Code,
                Charges = this.Charges,
                Donate_Points = this.Donate_Points,
                Rule_Type = this.Rule_Type,
                Rule_Expression = this.Rule_Expression
            };
            return oInfo;
        }
        #endregion


    }
}
