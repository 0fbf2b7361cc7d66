/*
 * Serializable record of one commission entry: the member credited, the consumer whose transaction
 * produced it, where that consumer sits in the recipient's family line, and the transaction's
 * amount, date, type, shop and receipt. It is a plain property bag with no methods of its own.
 * String getters turn a null backing field into an empty string, while numeric and date fields
 * fall back to their type defaults.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    [Serializable]
    public class MemberCommissionLogInfo
    {
        /// <summary>
        /// Record key, zero until assigned.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 接收佣金的会员ID
        /// </summary>
        private string _MemberID;
        /// <summary>
        /// 佣金来源会员代码
        /// </summary>
        private string _ConsumerID;
        /// <summary>
        /// 佣金来源会员名称
        /// </summary>
        private string _ConsumerName;
        /// <summary>
        /// 佣金来源会员的推荐人会员
        /// </summary>
        private string _Consumer_ParentID;
        /// <summary>
        /// 佣金来源会员的家族编码线
        /// </summary>
        private string _Consumer_Life_Line;
        /// <summary>
        /// 佣金来源会员在接收者的哪个家族层级
        /// </summary>
        private int _Consumer_Life_Level;
        /// <summary>
        /// 交易额
        /// </summary>
        private decimal _Transaction_Amount;
        /// <summary>
        /// 交易时间
        /// </summary>
        private DateTime _Transaction_Date;
        /// <summary>
        /// 交易类型:Consume—消费,Refund—退款
        /// </summary>
        private string _Transaction_Type;
        /// <summary>
        /// 佣金数额
        /// </summary>
        private decimal _Commissions;
        /// <summary>
        /// 交易的门店
        /// </summary>
        private string _Transaction_Shop_Code;
        /// <summary>
        /// 交易门店
        /// </summary>
        private string _Transaction_Shop_Name;
        /// <summary>
        /// 交易小票号
        /// </summary>
        private string _Transaction_ReceiptNo;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        public string ConsumerID
        {
            get { return _ConsumerID == null ? string.Empty : _ConsumerID; }
            set { _ConsumerID = value; }
        }

        public string ConsumerName
        {
            get { return _ConsumerName == null ? string.Empty : _ConsumerName; }
            set { _ConsumerName = value; }
        }

        public string Consumer_ParentID
        {
            get { return _Consumer_ParentID == null ? string.Empty : _Consumer_ParentID; }
            set { _Consumer_ParentID = value; }
        }

        /// <summary>
        /// Kept as a raw string. This type neither parses it nor checks it against
        /// Consumer_Life_Level, so the two agree only if the caller sets them together.
        /// </summary>
        public string Consumer_Life_Line
        {
            get { return _Consumer_Life_Line == null ? string.Empty : _Consumer_Life_Line; }
            set { _Consumer_Life_Line = value; }
        }

        /// <summary>
        /// Defaults to zero when never set, and no range is enforced here.
        /// </summary>
        public int Consumer_Life_Level
        {
            get { return _Consumer_Life_Level; }
            set { _Consumer_Life_Level = value; }
        }

        /// <summary>
        /// Transaction_Amount and Commissions are stored separately. Nothing here derives the
        /// commission from the amount or from a percentage, so callers must set both; an amount of
        /// 100 with no Commissions assigned leaves Commissions at 0.
        /// </summary>
        public decimal Transaction_Amount
        {
            get { return _Transaction_Amount; }
            set { _Transaction_Amount = value; }
        }

        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        public DateTime Transaction_Date
        {
            get { return _Transaction_Date; }
            set { _Transaction_Date = value; }
        }

        /// <summary>
        /// Free text. The values named on its field comment are not validated, so any string can be
        /// stored, and a null one reads back as empty.
        /// </summary>
        public string Transaction_Type
        {
            get { return _Transaction_Type == null ? string.Empty : _Transaction_Type; }
            set { _Transaction_Type = value; }
        }

        public decimal Commissions
        {
            get { return _Commissions; }
            set { _Commissions = value; }
        }

        public string Transaction_Shop_Code
        {
            get { return _Transaction_Shop_Code == null ? string.Empty : _Transaction_Shop_Code; }
            set { _Transaction_Shop_Code = value; }
        }

        public string Transaction_Shop_Name
        {
            get { return _Transaction_Shop_Name == null ? string.Empty : _Transaction_Shop_Name; }
            set { _Transaction_Shop_Name = value; }
        }

        public string Transaction_ReceiptNo
        {
            get { return _Transaction_ReceiptNo == null ? string.Empty : _Transaction_ReceiptNo; }
            set { _Transaction_ReceiptNo = value; }
        }


    }
}
