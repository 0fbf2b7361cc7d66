/*
 * Describes one voucher-gift bill as a serializable record. It records where and by whom the bill
 * was produced, the source of the gift, which voucher and face value, which card or member paid,
 * and the bill's type and status. Reversal links sit in BCX_BizNo and CX_BizNo. Every string
 * property reports null as string.Empty, RID and Face_Value default to 0, and Operate_Date
 * defaults to DateTime.MinValue. The setters accept any value, so Customer_Type, Bill_Status and
 * Bill_Type are not checked against the codes listed in their comments, and Clone copies every
 * member through its property.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale
{
    /// <summary>赠送代金券信息类[表名：Sale_Voucher_Donate]</summary>
    [Serializable]
    public class VoucherDonateInfo
    {
        #region Private Variables

        private int _RID;
        private string _Shop_Code;
        private string _Shop_Name;
        /// <summary>
        /// Donate_Type and Donate_BizNo are independent strings, and nothing in this class keeps
        /// the type and the number consistent with each other.
        /// </summary>
        private string _Donate_Type;
        private string _Donate_BizNo;
        private string _BizNo;
        private string _Voucher_Code;
        private string _Voucher_Name;
        /// <summary>
        /// Face_Value is a decimal held on this record itself rather than looked up, so it keeps
        /// whatever amount was assigned; it is 0m until set.
        /// </summary>
        private decimal _Face_Value;
        private string _VoucherNo;
        /// <summary>
        /// CardNo and MemberID both describe the payer but are set separately, and either reads as
        /// "" when unassigned.
        /// </summary>
        private string _CardNo;
        private string _MemberID;
        private string _Name;
        private string _MobileNo;
        /// <summary>
        /// An unset type reads as "", which matches none of OUT, MEMBER or EMP.
        /// </summary>
        private string _Customer_Type;
        /// <summary>
        /// Bill_Status and Bill_Type are independent strings with no cross-check. For example, a
        /// record can hold Bill_Type "REJECT" together with any Bill_Status.
        /// </summary>
        private string _Bill_Status;
        private string _Bill_Type;
        /// <summary>
        /// BCX_BizNo and CX_BizNo are neither cleared nor checked when Bill_Status changes. Outside
        /// WRITEOFF they hold whatever was last assigned, or "" if nothing was.
        /// </summary>
        private string _BCX_BizNo;
        private string _CX_BizNo;
        /// <summary>
        /// Operate_Date defaults to DateTime.MinValue when the record is built without it.
        /// </summary>
        private DateTime _Operate_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Remark;

        #endregion


        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>单据产生门店代码</summary>
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        /// <summary>单据产生门店名</summary>
        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }

        /// <summary>赠送方式（课程卡赠送代金券 、会员营销方案赠送）</summary>
        public string Donate_Type
        {
            get { return _Donate_Type == null ? string.Empty : _Donate_Type; }
            set { _Donate_Type = value; }
        }

        /// <summary>赠送方式对应的编号（课程卡编号、会员营销方案编号）</summary>
        public string Donate_BizNo
        {
            get { return _Donate_BizNo == null ? string.Empty : _Donate_BizNo; }
            set { _Donate_BizNo = value; }
        }

        /// <summary>单据编号（根据代金券类型，自动与会员课程卡赠送、会员销售单等单据挂接）</summary>
        public string BizNo
        {
            get { return _BizNo == null ? string.Empty : _BizNo; }
            set { _BizNo = value; }
        }

        /// <summary>代金券代码</summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        /// <summary>代金券名</summary>
        public string Voucher_Name
        {
            get { return _Voucher_Name == null ? string.Empty : _Voucher_Name; }
            set { _Voucher_Name = value; }
        }

        /// <summary>面值</summary>
        public decimal Face_Value
        {
            get { return _Face_Value; }
            set { _Face_Value = value; }
        }

        /// <summary>代金券券号</summary>
        public string VoucherNo
        {
            get { return _VoucherNo == null ? string.Empty : _VoucherNo; }
            set { _VoucherNo = value; }
        }

        /// <summary>付款卡号</summary>
        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }

        /// <summary>付款会员ID</summary>
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        /// <summary>客户姓名</summary>
        public string Name
        {
            get { return _Name == null ? string.Empty : _Name; }
            set { _Name = value; }
        }

        /// <summary>客户联系电话</summary>
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }

        /// <summary>客户类型：OUT-外部客户 MEMBER-会员 EMP-员工</summary>
        public string Customer_Type
        {
            get { return _Customer_Type == null ? string.Empty : _Customer_Type; }
            set { _Customer_Type = value; }
        }

        /// <summary>单据状态（DRAFT-保存， SALE-销售， VERIFY-核销，HOLD挂单，WRITEOFF回冲）</summary>
        public string Bill_Status
        {
            get { return _Bill_Status == null ? string.Empty : _Bill_Status; }
            set { _Bill_Status = value; }
        }

        /// <summary>单据类型（SALE-销售 REJECT-退货）</summary>
        public string Bill_Type
        {
            get { return _Bill_Type == null ? string.Empty : _Bill_Type; }
            set { _Bill_Type = value; }
        }

        /// <summary>被冲销单据编号（单据状态为回冲WRITEOFF时有效）</summary>
        public string BCX_BizNo
        {
            get { return _BCX_BizNo == null ? string.Empty : _BCX_BizNo; }
            set { _BCX_BizNo = value; }
        }

        /// <summary>冲销单据编号（单据状态为回冲WRITEOFF时有效）</summary>
        public string CX_BizNo
        {
            get { return _CX_BizNo == null ? string.Empty : _CX_BizNo; }
            set { _CX_BizNo = value; }
        }

        /// <summary>单据发生日期</summary>
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
        }

        /// <summary>经办人代码</summary>
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        /// <summary>经办人名</summary>
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        /// <summary>备注</summary>
        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>赠送代金券信息克隆对象</summary>
        /// <returns>赠送代金券信息克隆对象</returns>
        public VoucherDonateInfo Clone()
        {
            // Clone copies every member through the getters, so null strings turn into "" in the
            // copy while the decimal and DateTime values are copied by value. The result shares
            // nothing mutable with the source. For example, a draft bill with _CX_BizNo null and
            // Face_Value 20m clones to CX_BizNo "" and Face_Value 20m.
            return new VoucherDonateInfo()
            {
                RID = RID,
                Shop_Code = Shop_Code,
                Shop_Name = Shop_Name,
                Donate_Type = Donate_Type,
                Donate_BizNo = Donate_BizNo,
                BizNo = BizNo,
                Voucher_Code = Voucher_Code,
                Voucher_Name = Voucher_Name,
                Face_Value = Face_Value,
                VoucherNo = VoucherNo,
                CardNo = CardNo,
                MemberID = MemberID,
                Name = Name,
                MobileNo = MobileNo,
                Customer_Type = Customer_Type,
                Bill_Status = Bill_Status,
                Bill_Type = Bill_Type,
                BCX_BizNo = BCX_BizNo,
                CX_BizNo = CX_BizNo,
                Operate_Date = Operate_Date,
                Operator_Code = Operator_Code,
                Operator_Name = Operator_Name,
                Remark = Remark
            };
        }

        #endregion
    }
}
