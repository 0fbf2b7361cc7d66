/*
 * Holds one consumption transaction: member and card identity, dates, money amounts, point counts,
 * point-card data, operator and shop, source-system data, and child lists of MemberConsumeItemInfo
 * lines and MemberConsumePaymentInfo lines. The string getters turn a stored null into
 * string.Empty, and the two list getters create an empty list on first read, so a freshly
 * constructed object can be read field by field without null checks. Clone makes a full deep copy:
 * it copies each scalar, then clones each item (which in turn clones its device records) and each
 * payment into new lists.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    /// <summary>
    /// Runtime serialization works on the private fields, so a null string or a list that was never
    /// read is written as null, not as the empty value the getters would return.
    /// </summary>
    [Serializable]
    public class MemberConsumeTransactionInfo
    {
        private int _RID;
        private string _Consume_Type;
        private string _Settle_Type;
        private string _Biz_Type;
        private string _BizNo;
        private string _Merchant_BizNo;
        private string _CardNo;
        private string _MemberID;
        private string _Member_Name;
        private string _Sex;
        private string _MobileNo;
        /// <summary>
        /// Consume_Date and Upload_Date are value types that default to DateTime.MinValue when
        /// never set, so this class cannot tell an unset date from that value.
        /// </summary>
        private DateTime _Consume_Date;
        /// <summary>
        /// The three amounts are stored as given; nothing here derives one from another or checks
        /// them against the Items or Payments lists.
        /// </summary>
        private decimal _Consume_Amount;
        private decimal _Pay_Amount;
        private decimal _Discount_Amount;
        /// <summary>
        /// Cost_Points and Donate_Points are plain ints with no range check, and both default to 0.
        /// </summary>
        private int _Cost_Points;
        private int _Donate_Points;
        private string _PayType_Desc;
        /// <summary>
        /// Member_PointCardID is an int while PointCard_ID is a string; the two are stored
        /// separately, and nothing here keeps them in step.
        /// </summary>
        private int _Member_PointCardID;
        private int _PointCard_ConsumeQuantity;
        private string _PointCard_ID;
        private string _PointCard_Name;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Order_No;
        private string _DataFrom_Type;
        private string _DataFrom_SystemCode;
        private string _DataFrom_SystemName;
        private DateTime _Upload_Date;
        /// <summary>
        /// Both child lists stay null until their getter is first read or a setter assigns them.
        /// </summary>
        private List<MemberConsumeItemInfo> _Items;
        private List<MemberConsumePaymentInfo> _Payments;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string Consume_Type
        {
            // Each string getter returns string.Empty for a stored null; setting null is allowed,
            // and the null is only visible in the private field.
            get { return _Consume_Type == null ? string.Empty : _Consume_Type; }
            set { _Consume_Type = value; }
        }
        public string Settle_Type
        {
            get { return _Settle_Type == null ? string.Empty : _Settle_Type; }
            set { _Settle_Type = value; }
        }
        public string Biz_Type
        {
            get { return _Biz_Type == null ? string.Empty : _Biz_Type; }
            set { _Biz_Type = value; }
        }
        public string BizNo
        {
            get { return _BizNo == null ? string.Empty : _BizNo; }
            set { _BizNo = value; }
        }
        public string Merchant_BizNo
        {
            get { return _Merchant_BizNo == null ? string.Empty : _Merchant_BizNo; }
            set { _Merchant_BizNo = value; }
        }
        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Member_Name
        {
            get { return _Member_Name == null ? string.Empty : _Member_Name; }
            set { _Member_Name = value; }
        }
        public string Sex
        {
            get { return _Sex == null ? string.Empty : _Sex; }
            set { _Sex = value; }
        }
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }
        public DateTime Consume_Date
        {
            get { return _Consume_Date; }
            set { _Consume_Date = value; }
        }
        public decimal Consume_Amount
        {
            get { return _Consume_Amount; }
            set { _Consume_Amount = value; }
        }
        public decimal Pay_Amount
        {
            get { return _Pay_Amount; }
            set { _Pay_Amount = value; }
        }
        public decimal Discount_Amount
        {
            get { return _Discount_Amount; }
            set { _Discount_Amount = value; }
        }
        public int Cost_Points
        {
            get { return _Cost_Points; }
            set { _Cost_Points = value; }
        }
        public int Donate_Points
        {
            get { return _Donate_Points; }
            set { _Donate_Points = value; }
        }
        public string PayType_Desc
        {
            get { return _PayType_Desc == null ? string.Empty : _PayType_Desc; }
            set { _PayType_Desc = value; }
        }
        public int Member_PointCardID
        {
            get { return _Member_PointCardID; }
            set { _Member_PointCardID = value; }
        }
        public int PointCard_ConsumeQuantity
        {
            get { return _PointCard_ConsumeQuantity; }
            set { _PointCard_ConsumeQuantity = value; }
        }
        public string PointCard_ID
        {
            get { return _PointCard_ID == null ? string.Empty : _PointCard_ID; }
            set { _PointCard_ID = value; }
        }
        public string PointCard_Name
        {
            get { return _PointCard_Name == null ? string.Empty : _PointCard_Name; }
            set { _PointCard_Name = value; }
        }
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }
        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }
        public string Order_No
        {
            get { return _Order_No == null ? string.Empty : _Order_No; }
            set { _Order_No = value; }
        }
        public string DataFrom_Type
        {
            get { return _DataFrom_Type == null ? string.Empty : _DataFrom_Type; }
            set { _DataFrom_Type = value; }
        }
        public string DataFrom_SystemCode
        {
            get { return _DataFrom_SystemCode == null ? string.Empty : _DataFrom_SystemCode; }
            set { _DataFrom_SystemCode = value; }
        }
        public string DataFrom_SystemName
        {
            get { return _DataFrom_SystemName == null ? string.Empty : _DataFrom_SystemName; }
            set { _DataFrom_SystemName = value; }
        }
        public DateTime Upload_Date
        {
            get { return _Upload_Date; }
            set { _Upload_Date = value; }
        }
        public List<MemberConsumeItemInfo> Items
        {
            get
            {
                // The first read stores a new empty list, so code can call Items.Add on a new
                // object, and setting Items to null makes the next read create a fresh empty list.
                if (_Items == null)
                    _Items = new List<MemberConsumeItemInfo>();
                return _Items;
            }
            set { _Items = value; }
        }
        public List<MemberConsumePaymentInfo> Payments
        {
            get
            {
                // Payments uses the same lazy creation as Items, and a list set by a caller is
                // kept by reference, so later edits through either reference show in both.
                if (_Payments == null)
                    _Payments = new List<MemberConsumePaymentInfo>();
                return _Payments;
            }
            set { _Payments = value; }
        }

        public MemberConsumeTransactionInfo Clone()
        {
            // The scalars are copied through the getters, so every null string on the source
            // becomes string.Empty on the copy; for example, a source with no Order_No set gives a
            // copy whose private Order_No field holds an empty string.
            MemberConsumeTransactionInfo info = new MemberConsumeTransactionInfo();
            info.RID = this.RID;
            info.Consume_Type = this.Consume_Type;
            info.Settle_Type = this.Settle_Type;
            info.Biz_Type = this.Biz_Type;
            info.BizNo = this.BizNo;
            info.Merchant_BizNo = this.Merchant_BizNo;
            info.CardNo = this.CardNo;
            info.MemberID = this.MemberID;
            info.Member_Name = this.Member_Name;
            info.Sex = this.Sex;
            info.MobileNo = this.MobileNo;
            // DateTime and decimal values are copied by value, so later changes to the source
            // cannot reach the copy.
            info.Consume_Date = this.Consume_Date;
            info.Consume_Amount = this.Consume_Amount;
            info.Pay_Amount = this.Pay_Amount;
            info.Discount_Amount = this.Discount_Amount;
            info.Cost_Points = this.Cost_Points;
            info.Donate_Points = this.Donate_Points;
            info.PayType_Desc = this.PayType_Desc;
            info.Member_PointCardID = this.Member_PointCardID;
            info.PointCard_ConsumeQuantity = this.PointCard_ConsumeQuantity;
            info.PointCard_ID = this.PointCard_ID;
            info.PointCard_Name = this.PointCard_Name;
            info.Operator_Code = this.Operator_Code;
            info.Operator_Name = this.Operator_Name;
            info.Shop_Code = this.Shop_Code;
            info.Shop_Name = this.Shop_Name;
            info.Order_No = this.Order_No;
            info.DataFrom_Type = this.DataFrom_Type;
            info.DataFrom_SystemCode = this.DataFrom_SystemCode;
            info.DataFrom_SystemName = this.DataFrom_SystemName;
            info.Upload_Date = this.Upload_Date;
            List<MemberConsumeItemInfo> itemList = new List<MemberConsumeItemInfo>();
            // Reading this.Items triggers lazy creation, so cloning an object whose list was null
            // also leaves an empty list on the source.
            foreach (MemberConsumeItemInfo item in this.Items)
            {
                // Each item's own Clone copies its MasterID unchanged and deep-copies its
                // DeviceIDs, and a null entry in the list throws NullReferenceException at this
                // call.
                itemList.Add(item.Clone());
            }
            info.Items = itemList;
            List<MemberConsumePaymentInfo> paymentList = new List<MemberConsumePaymentInfo>();
            // Payments are cloned the same way into a separate new list, so the copy shares no
            // payment object with the source.
            foreach (MemberConsumePaymentInfo item in this.Payments)
            {
                paymentList.Add(item.Clone());
            }
            // The cloned lists keep the source order, because foreach over a List walks it by
            // index from the start.
            info.Payments = paymentList;
            return info;
        }
    }
}
