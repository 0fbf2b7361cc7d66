/*
 * Carries one voucher gift log entry: the shop and document that gave the voucher, the voucher and
 * its face value, and the member who received it. It also records the original and cancelling
 * ticket numbers and the operator. Every string property returns an empty string for null, and the
 * numeric and date fields keep their type defaults until set. Clone copies all twenty-three
 * properties one by one through those getters into a new instance, which shares no mutable state
 * with the source.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    /// <summary>
    /// 赠券日志实体
    /// </summary>
    [Serializable()]
    public class VoucherDonateInfo
    {
        /// <summary>
        /// Stays 0 until assigned; nothing in this class generates it.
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

        private string _Shop_Code;
        /// <summary>
        /// 赠送门店编码
        /// </summary>
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        private string _Shop_Name;
        /// <summary>
        /// 操作人门店名称
        /// </summary>
        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }

        private string _Donate_Type;
        /// <summary>
        /// 赠送类型：零售，批发，调拔
        /// </summary>
        public string Donate_Type
        {
            // Donate_Type is free text. The getter and setter accept any string, so the three
            // kinds listed in the summary are not checked here.
            get { return _Donate_Type == null ? string.Empty : _Donate_Type; }
            set { _Donate_Type = value; }
        }

        private string _Donate_BizNo;
        /// <summary>
        /// 赠送单据号
        /// </summary>
        public string Donate_BizNo
        {
            get { return _Donate_BizNo == null ? string.Empty : _Donate_BizNo; }
            set { _Donate_BizNo = value; }
        }

        private string _BizNo;
        /// <summary>
        /// 电子券单号
        /// </summary>
        public string BizNo
        {
            get { return _BizNo == null ? string.Empty : _BizNo; }
            set { _BizNo = value; }
        }

        private string _Voucher_Code;
        /// <summary>
        /// 电子券编码
        /// </summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        private string _Voucher_Name;
        /// <summary>
        /// 电子券名称
        /// </summary>
        public string Voucher_Name
        {
            get { return _Voucher_Name == null ? string.Empty : _Voucher_Name; }
            set { _Voucher_Name = value; }
        }

        private decimal _Face_Value;
        /// <summary>
        /// 面额
        /// </summary>
        public decimal Face_Value
        {
            // Face_Value is a decimal, so amounts such as 0.1 plus 0.2 add to exactly 0.3 with no
            // binary rounding. It defaults to 0, and any sign is accepted.
            get { return _Face_Value; }
            set { _Face_Value = value; }
        }

        private string _VoucherNo;
        /// <summary>
        /// 电子券编号
        /// </summary>
        public string VoucherNo
        {
            get { return _VoucherNo == null ? string.Empty : _VoucherNo; }
            set { _VoucherNo = value; }
        }

        private string _CardNo;
        /// <summary>
        /// 卡号
        /// </summary>
        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }

        private string _MemberID;
        /// <summary>
        /// 会员编号
        /// </summary>
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        private string _Name;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get { return _Name == null ? string.Empty : _Name; }
            set { _Name = value; }
        }

        private string _MobileNo;
        /// <summary>
        /// 手机号
        /// </summary>
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }

        private string _Customer_Type;
        /// <summary>
        /// 会员分类
        /// </summary>
        public string Customer_Type
        {
            get { return _Customer_Type == null ? string.Empty : _Customer_Type; }
            set { _Customer_Type = value; }
        }

        private string _Bill_Status;
        /// <summary>
        /// 取消状态（默认为0，1：表示已被取消）
        /// </summary>
        public string Bill_Status
        {
            // Left unset, Bill_Status reads as an empty string, not "0", so a check such as
            // Bill_Status == "0" is false for a new instance. The value must be assigned before
            // that comparison means anything.
            get { return _Bill_Status == null ? string.Empty : _Bill_Status; }
            set { _Bill_Status = value; }
        }

        private string _Bill_Type;
        /// <summary>
        /// 类型（+/-）
        /// </summary>
        public string Bill_Type
        {
            // Held as a string, so the sign is only a marker; this class does not apply it to
            // Face_Value.
            get { return _Bill_Type == null ? string.Empty : _Bill_Type; }
            set { _Bill_Type = value; }
        }

        private string _BCX_BizNo;
        /// <summary>
        /// 被取消赠送原始小票号
        /// </summary>
        public string BCX_BizNo
        {
            // BCX_BizNo and CX_BizNo are independent strings. Nothing here links them to
            // Donate_BizNo or to each other.
            get { return _BCX_BizNo == null ? string.Empty : _BCX_BizNo; }
            set { _BCX_BizNo = value; }
        }

        private string _CX_BizNo;
        /// <summary>
        /// 取消赠送小票
        /// </summary>
        public string CX_BizNo
        {
            get { return _CX_BizNo == null ? string.Empty : _CX_BizNo; }
            set { _CX_BizNo = value; }
        }

        private DateTime _Operate_Date;
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            // A date that was never assigned stays DateTime.MinValue, which a caller can test for
            // to tell an unset time from a real one.
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }

        private string _Operator_Code;
        /// <summary>
        /// 操作员编码
        /// </summary>
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        private string _Operator_Name;
        /// <summary>
        /// 操作员姓名
        /// </summary>
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// 复制实体
        /// </summary>
        public VoucherDonateInfo Clone()
        {
            // Clone copies field by field rather than through MemberwiseClone. Any property added
            // to this class stays at its default in copies until a matching line is added below.
            VoucherDonateInfo item = new VoucherDonateInfo();
            item.RID = this.RID;
            item.Shop_Code = this.Shop_Code;
            item.Shop_Name = this.Shop_Name;
            item.Donate_Type = this.Donate_Type;
            item.Donate_BizNo = this.Donate_BizNo;
            item.BizNo = this.BizNo;
            item.Voucher_Code = this.Voucher_Code;
            item.Voucher_Name = this.Voucher_Name;
            item.Face_Value = this.Face_Value;
            item.VoucherNo = this.VoucherNo;
            item.CardNo = this.CardNo;
            item.MemberID = this.MemberID;
            item.Name = this.Name;
            item.MobileNo = this.MobileNo;
            item.Customer_Type = this.Customer_Type;
            // Because the getter turns null into an empty string, a source with a null
            // _Bill_Status produces a clone whose field holds an empty string; both read the same.
            item.Bill_Status = this.Bill_Status;
            item.Bill_Type = this.Bill_Type;
            item.BCX_BizNo = this.BCX_BizNo;
            item.CX_BizNo = this.CX_BizNo;
            item.Operate_Date = this.Operate_Date;
            item.Operator_Code = this.Operator_Code;
            item.Operator_Name = this.Operator_Name;
            item.Remark = this.Remark;
            return item;
        }
    }
}
