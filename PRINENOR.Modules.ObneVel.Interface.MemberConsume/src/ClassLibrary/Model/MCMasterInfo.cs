/*
 * Holds the header of one member consumption: shop, business number, member and card details,
 * operator, totals and remark, plus lists of consumed items and payments. String properties fall
 * back to string.Empty, and the two lists are created on first read, so callers can add to them
 * without a null check. Clone copies the header fields and builds new lists of cloned MCItemInfo
 * and MCPaymentInfo entries. The copy's lists and entries can then be changed without touching the
 * source.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model
{
    [Serializable]
    public class MCMasterInfo
    {
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        private string _Shop_Code;
        public string Shop_Code
        {
            get { return _Shop_Code ?? string.Empty; }
            set { _Shop_Code = value; }
        }
        private string _BizNo;
        public string BizNo
        {
            get { return _BizNo ?? string.Empty; }
            set { _BizNo = value; }
        }
        private string _CardNo;
        public string CardNo
        {
            get { return _CardNo ?? string.Empty; }
            set { _CardNo = value; }
        }
        private string _MemberID;
        public string MemberID
        {
            get { return _MemberID ?? string.Empty; }
            set { _MemberID = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name ?? string.Empty; }
            set { _Name = value; }
        }
        private string _Sex;
        public string Sex
        {
            get { return _Sex ?? string.Empty; }
            set { _Sex = value; }
        }
        private string _MobileNo;
        public string MobileNo
        {
            get { return _MobileNo ?? string.Empty; }
            set { _MobileNo = value; }
        }
        /// <summary>
        /// Operate_Date is a value type. The master page stores the server's DateTime.Now here when
        /// the record is posted.
        /// </summary>
        private DateTime _Operate_Date;
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }
        private string _Operator_Code;
        public string Operator_Code
        {
            get { return _Operator_Code ?? string.Empty; }
            set { _Operator_Code = value; }
        }
        private string _Operator_Name;
        public string Operator_Name
        {
            get { return _Operator_Name ?? string.Empty; }
            set { _Operator_Name = value; }
        }
        /// <summary>
        /// The master page fills Costs and Charges from the posted totals, sets Discounts to Costs
        /// minus Charges, and takes PayAmount from a separate field, so PayAmount need not equal
        /// Charges. With totals 100 and 80, Discounts is 20 whatever PayAmount holds.
        /// </summary>
        private decimal _Costs;
        public decimal Costs
        {
            get { return _Costs; }
            set { _Costs = value; }
        }
        private decimal _Charges;
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        private decimal _Discounts;
        public decimal Discounts
        {
            get { return _Discounts; }
            set { _Discounts = value; }
        }
        private decimal _PayAmount;
        public decimal PayAmount
        {
            get { return _PayAmount; }
            set { _PayAmount = value; }
        }
        private string _Remark;
        public string Remark
        {
            get { return _Remark ?? string.Empty; }
            set { _Remark = value; }
        }
        private string _DataFrom;
        public string DataFrom
        {
            get { return _DataFrom ?? string.Empty; }
            set { _DataFrom = value; }
        }
        /// <summary>
        /// Stays null until the getter or setter runs. Assigning null is allowed and simply makes
        /// the next read create a fresh empty list.
        /// </summary>
        private List<MCItemInfo> _ConsumeItems;
        /// <summary>
        /// 消费项目,不能是null
        /// </summary>
        public List<MCItemInfo> ConsumeItems
        {
            get
            {
                // After lazy creation the same list instance is returned on every later read, so
                // items added through the getter persist on this object.
                if (_ConsumeItems == null)
                {
                    _ConsumeItems = new List<MCItemInfo>();
                }
                return _ConsumeItems;
            }
            set { _ConsumeItems = value; }
        }
        private List<MCPaymentInfo> _Payments;
        /// <summary>
        /// 支付记录，不能是null
        /// </summary>
        public List<MCPaymentInfo> Payments
        {
            get
            {
                // Same lazy pattern as ConsumeItems: a null field becomes a new empty list, which
                // is kept and returned from then on.
                if (_Payments == null)
                {
                    _Payments = new List<MCPaymentInfo>();
                }
                return _Payments;
            }
            set { _Payments = value; }
        }

        /// <summary>
        /// 创建一个深复制的clone，即ConsumeItems,Payments的每个item都复制了。
        /// </summary>
        /// <returns>MCMasterInfo</returns>
        public MCMasterInfo Clone()
        {
            MCMasterInfo instance = new MCMasterInfo();
            instance.RID = this.RID;
            instance.Shop_Code = this.Shop_Code;
            instance.BizNo = this.BizNo;
            instance.CardNo = this.CardNo;
            instance.MemberID = this.MemberID;
            instance.Name = this.Name;
            instance.Sex = this.Sex;
            instance.MobileNo = this.MobileNo;
            instance.Operate_Date = this.Operate_Date;
            instance.Operator_Code = this.Operator_Code;
            instance.Operator_Name = this.Operator_Name;
            instance.Costs = this.Costs;
            instance.Charges = this.Charges;
            instance.Discounts = this.Discounts;
            instance.PayAmount = this.PayAmount;
            instance.Remark = this.Remark;
            instance.DataFrom = this.DataFrom;

            // Reading this.ConsumeItems through its getter means a source with a null list yields
            // an empty list on the clone rather than null. As a side effect, the source is left
            // holding an empty list too.
            List<MCItemInfo> newItemList = new List<MCItemInfo>();
            foreach (MCItemInfo ItemInfo in this.ConsumeItems)
            {
                // Each entry is cloned, not shared, so editing an item on the copy leaves the
                // source item unchanged. A null entry in the list would throw here.
                newItemList.Add(ItemInfo.Clone());
            }
            instance.ConsumeItems = newItemList;

            List<MCPaymentInfo> newPayList = new List<MCPaymentInfo>();
            foreach (MCPaymentInfo PayInfo in this.Payments)
            {
                newPayList.Add(PayInfo.Clone());
            }
            instance.Payments = newPayList;

            return instance;
        }
    }
}
