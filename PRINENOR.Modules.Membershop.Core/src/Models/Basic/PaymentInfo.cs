/*
 * Describes one payment method: its code and name, the payment interface it uses, and three flags
 * stored as "0"/"1" text. Each string property reads as string.Empty when unset, and Clone copies
 * every property into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Basic
{
    /// <summary>
    /// 支付方式
    /// </summary>
    [Serializable]
    public class PaymentInfo
    {
        #region Private Members

        private string _PayType_Code;
        /// <summary>
        /// 支付方式编码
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

        private string _PayType_Name;
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayType_Name
        {
            get
            {
                if (_PayType_Name == null)
                    return string.Empty;
                return _PayType_Name;
            }
            set { _PayType_Name = value; }
        }
        /// <summary>
        /// Payment_Interface_ID is a string ID. It reads as empty rather than null when unset.
        /// </summary>
        private string _Payment_Interface_ID;
        /// <summary>
        /// 支付接口ID
        /// </summary>
        public string Payment_Interface_ID
        {
            get
            {
                if (_Payment_Interface_ID == null)
                    return string.Empty;
                return _Payment_Interface_ID;
            }
            set { _Payment_Interface_ID = value; }
        }

        /// <summary>
        /// Is_SysDefine is text, not bool. An unset flag reads as empty, so it equals neither "0"
        /// nor "1", and a test for "1" treats it as not set.
        /// </summary>
        private string _Is_SysDefine;
        /// <summary>
        /// （系统定义该项,0-否,1-是）
        /// </summary>
        public string Is_SysDefine
        {
            get
            {
                if (_Is_SysDefine == null)
                    return string.Empty;
                return _Is_SysDefine;
            }
            set { _Is_SysDefine = value; }
        }

        private string _Is_Show;
        /// <summary>
        /// 1允许在线支付显示，0不显示
        /// </summary>
        public string Is_Show
        {
            get
            {
                // Is_Show follows the same rule: an empty value is neither "0" nor "1".
                if (_Is_Show == null)
                    return string.Empty;
                return _Is_Show;
            }
            set { _Is_Show = value; }
        }

        private string _Status;
        /// <summary>
        /// 是否有效（0-无效，1-有效）
        /// </summary>
        public string Status
        {
            get
            {
                // Status uses the same "0"/"1" text convention. An unset status reads as empty and
                // equals neither code.
                if (_Status == null)
                    return string.Empty;
                return _Status;
            }
            set { _Status = value; }
        }

        #endregion Private Members

        #region Cloneable support
        /// <summary>
        /// Clone reads through the getters, so null fields become empty strings in the copy.
        /// </summary>
        public PaymentInfo Clone()
        {
            PaymentInfo newInfo = new PaymentInfo();
            newInfo.PayType_Code = this.PayType_Code;
            newInfo.PayType_Name = this.PayType_Name;
            newInfo.Payment_Interface_ID = this.Payment_Interface_ID;
            newInfo.Is_SysDefine = this.Is_SysDefine;
            newInfo.Is_Show = this.Is_Show;
            newInfo.Status = this.Status;
            return newInfo;
        }
        #endregion
    }
}
