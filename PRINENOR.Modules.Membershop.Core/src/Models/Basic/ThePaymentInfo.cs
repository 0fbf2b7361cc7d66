/*
 * Links a payment occasion code to a payment method code, one pair per row identified by RID. Both
 * codes read as string.Empty when unset, and Clone copies all three values into a new object.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Basic
{
    /// <summary>
    /// 指定支付方式
    /// </summary>
    [Serializable]
    public class ThePaymentInfo
    {
        #region Private Members

        /// <summary>
        /// RID reads 0 until a stored value is assigned.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 流水号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        private string _PayOccasion_Code;
        /// <summary>
        /// 支付场景编码(PayPoint.Code)
        /// </summary>
        public string PayOccasion_Code
        {
            get
            {
                // The occasion code and the method code are set independently. Nothing here checks
                // that either one exists elsewhere.
                if (_PayOccasion_Code == null)
                    return string.Empty;
                return _PayOccasion_Code;
            }
            set { _PayOccasion_Code = value; }
        }

        private string _PayType_Code;
        /// <summary>
        /// 支付方式编码(PayType.PayType_Code)
        /// </summary>
        public string PayType_Code
        {
            get
            {
                if (_PayType_Code == null)
                    return string.Empty;
                return _PayType_Code;
            }
            set { _PayType_Code = value; }
        }

        #endregion Private Members

        #region Cloneable support
        /// <summary>
        /// The clone is detached from its source, and null codes become empty strings in it.
        /// </summary>
        public ThePaymentInfo Clone()
        {
            ThePaymentInfo newInfo = new ThePaymentInfo();
            newInfo.RID = this.RID;
            newInfo.PayOccasion_Code = this.PayOccasion_Code;
            newInfo.PayType_Code = this.PayType_Code;
            return newInfo;
        }
        #endregion
    }
}
