/*
 * Holds one payment line of a member consumption: business number, pay type code and name, amount
 * and certificate number, with string getters returning string.Empty for null. The payments page
 * builds one or two of these per request, and MCMasterInfo.Clone calls Clone on each entry of its
 * Payments list.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model
{
    [Serializable]
    public class MCPaymentInfo
    {
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private string _BizNo;
        public string BizNo
        {
            get { return _BizNo ?? string.Empty; }
            set { _BizNo = value; }
        }
        private string _PayType_Code;
        public string PayType_Code
        {
            get { return _PayType_Code ?? string.Empty; }
            set { _PayType_Code = value; }
        }
        private string _PayType_Name;
        public string PayType_Name
        {
            get { return _PayType_Name ?? string.Empty; }
            set { _PayType_Name = value; }
        }
        private decimal _PayAmount;
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        private string _Certificate_No;
        public string Certificate_No
        {
            get { return _Certificate_No ?? string.Empty; }
            set { _Certificate_No = value; }
        }

        public MCPaymentInfo Clone()
        {
            // Clone copies through the getters, so null strings arrive as empty strings. All
            // fields are strings or value types, so the copy shares nothing mutable with the
            // source.
            MCPaymentInfo instance = new MCPaymentInfo();
            instance.RID = this.RID;
            instance.BizNo = this.BizNo;
            instance.PayType_Code = this.PayType_Code;
            instance.PayType_Name = this.PayType_Name;
            instance.PayAmount = this.PayAmount;
            instance.Certificate_No = this.Certificate_No;
            return instance;
        }
    }
}
