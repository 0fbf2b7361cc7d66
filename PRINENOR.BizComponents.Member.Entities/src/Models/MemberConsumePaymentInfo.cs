/*
 * Holds one payment line with a pay-type code and name, an amount and a certificate number.
 * MemberConsumeTransactionInfo keeps a list of these and clones each one when it is cloned.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberConsumePaymentInfo
    {
        private int _RID;
        private int _MasterID;
        private string _PayType_Code;
        private string _PayType_Name;
        /// <summary>
        /// PayAmount defaults to 0 and is stored as set, with no sign or range check.
        /// </summary>
        private decimal _PayAmount;
        private string _Certificate_No;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        public string PayType_Code
        {
            // Null text reads back as string.Empty, here and in the other string getters.
            get { return _PayType_Code == null ? string.Empty : _PayType_Code; }
            set { _PayType_Code = value; }
        }
        public string PayType_Name
        {
            get { return _PayType_Name == null ? string.Empty : _PayType_Name; }
            set { _PayType_Name = value; }
        }
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        public string Certificate_No
        {
            get { return _Certificate_No == null ? string.Empty : _Certificate_No; }
            set { _Certificate_No = value; }
        }

        public MemberConsumePaymentInfo Clone()
        {
            MemberConsumePaymentInfo info = new MemberConsumePaymentInfo();
            info.RID = this.RID;
            info.MasterID = this.MasterID;
            info.PayType_Code = this.PayType_Code;
            info.PayType_Name = this.PayType_Name;
            info.PayAmount = this.PayAmount;
            // Values are copied through the getters, so null strings become string.Empty in the
            // copy.
            info.Certificate_No = this.Certificate_No;
            return info;
        }
    }
}
