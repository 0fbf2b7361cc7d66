/*
 * Represents a single voucher as it is allocated to a shop, sold or handed out to a member and
 * then used, with the dates, shops and operators of each step and a status code. Unlike the other
 * voucher models, it has no Clone method, and it can carry the full VoucherDictInfo of its type
 * alongside the Voucher_Code string. String properties return an empty string for null, but the
 * VoucherDictInfo property returns whatever was stored, including null. Date fields that were
 * never set hold DateTime.MinValue.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Voucher
{
    /// <summary>
    /// 电子券实例信息表（服务器端保存全部记录，客户端MyPos只保存自己所属门店的）
    /// </summary>
    [Serializable()]
    public class VoucherInstanceInfo
    {
        /// <summary>
        /// The voucher's type, as the business layer loads it with the instance. It is not kept in
        /// step with Voucher_Code below.
        /// </summary>
        private VoucherDictInfo _VoucherDictInfo;
        public VoucherDictInfo VoucherDictInfo
        {
            // Unlike the string getters, this does not substitute anything for null. Callers must
            // check for null before reading Face_Value or the limits from it.
            get
            {
                return _VoucherDictInfo;
            }
            set { _VoucherDictInfo = value; }
        }

        private string _VoucherNo;
        /// <summary>
        /// 电子券券号
        /// </summary>
        public string VoucherNo
        {
            get { return _VoucherNo == null ? string.Empty : _VoucherNo; }
            set { _VoucherNo = value; }
        }

        private string _Voucher_Code;
        /// <summary>
        /// 电子券类型编码
        /// </summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        private int _MasterID;
        /// <summary>
        /// 是否主券（1：主券 0：复制券）
        /// </summary>
        public int MasterID
        {
            // An int, not a bool. Any int is accepted, so values other than 1 and 0 are not
            // rejected here.
            get { return _MasterID; }
            set { _MasterID = value; }
        }

        private string _Batch_No;
        /// <summary>
        /// 批号（同一批次的电子券都共享相同的批号）
        /// </summary>
        public string Batch_No
        {
            // Batch_No is a free string. Nothing here ties vouchers of one batch together beyond
            // their having equal values.
            get { return _Batch_No == null ? string.Empty : _Batch_No; }
            set { _Batch_No = value; }
        }

        private DateTime _Voucher_TakeEffect_Date;
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime Voucher_TakeEffect_Date
        {
            // The effective and expiry dates are stored as given. This class does not check that
            // expiry comes after the effective date, and it does not compare either one to the
            // current time.
            get { return _Voucher_TakeEffect_Date; }
            set { _Voucher_TakeEffect_Date = value; }
        }

        private DateTime _Voucher_Expire_Date;
        /// <summary>
        /// 过期日期
        /// </summary>
        public DateTime Voucher_Expire_Date
        {
            get { return _Voucher_Expire_Date; }
            set { _Voucher_Expire_Date = value; }
        }

        private string _BelongTo_Shop_Code;
        /// <summary>
        /// 所属门店
        /// </summary>
        public string BelongTo_Shop_Code
        {
            get { return _BelongTo_Shop_Code == null ? string.Empty : _BelongTo_Shop_Code; }
            set { _BelongTo_Shop_Code = value; }
        }

        private string _BelongTo_Shop_Name;
        /// <summary>
        /// 所属门店名称
        /// </summary>
        public string BelongTo_Shop_Name
        {
            get { return _BelongTo_Shop_Name == null ? string.Empty : _BelongTo_Shop_Name; }
            set { _BelongTo_Shop_Name = value; }
        }

        private DateTime _Allocate_Date;
        /// <summary>
        /// 领取（下拨）日期
        /// </summary>
        public DateTime Allocate_Date
        {
            get { return _Allocate_Date; }
            set { _Allocate_Date = value; }
        }

        private string _Allocate_Operator_Code;
        /// <summary>
        /// 领取人编码（领取人或下拨操作人）
        /// </summary>
        public string Allocate_Operator_Code
        {
            get { return _Allocate_Operator_Code == null ? string.Empty : _Allocate_Operator_Code; }
            set { _Allocate_Operator_Code = value; }
        }

        private string _Allocate_Operator_Name;
        /// <summary>
        /// 领取人名称（领取人或下拨操作人）
        /// </summary>
        public string Allocate_Operator_Name
        {
            get { return _Allocate_Operator_Name == null ? string.Empty : _Allocate_Operator_Name; }
            set { _Allocate_Operator_Name = value; }
        }

        private DateTime _Distribute_Date;
        /// <summary>
        /// 售出（派发）日期
        /// </summary>
        public DateTime Distribute_Date
        {
            // Until this is assigned it stays DateTime.MinValue, so comparing it to
            // DateTime.MinValue shows whether a value has been set.
            get { return _Distribute_Date; }
            set { _Distribute_Date = value; }
        }

        private string _Distribute_Operator_Code;
        /// <summary>
        /// 售出（派发）操作人编码
        /// </summary>
        public string Distribute_Operator_Code
        {
            get { return _Distribute_Operator_Code == null ? string.Empty : _Distribute_Operator_Code; }
            set { _Distribute_Operator_Code = value; }
        }

        private string _Distribute_Operator_Name;
        /// <summary>
        /// 售出（派发）操作人名称
        /// </summary>
        public string Distribute_Operator_Name
        {
            get { return _Distribute_Operator_Name == null ? string.Empty : _Distribute_Operator_Name; }
            set { _Distribute_Operator_Name = value; }
        }

        private string _Customer_Type;
        /// <summary>
        /// 关联会员类型
        /// </summary>
        public string Customer_Type
        {
            get { return _Customer_Type == null ? string.Empty : _Customer_Type; }
            set { _Customer_Type = value; }
        }

        private string _MemberID;
        /// <summary>
        /// 关联会员编号
        /// </summary>
        public string MemberID
        {
            // MemberID and Customer_Type are plain strings with no link to a member object. An
            // empty value means nothing was set or an empty string was assigned.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        private string _Using_Flag;
        /// <summary>
        /// 使用中标志（0：未启用 1：可用 2：作废 3：冻结 4：已用 ）
        /// </summary>
        public string Using_Flag
        {
            // The status is a string code, so comparisons must use strings such as "1", not ints.
            // An unset status reads as an empty string, which matches none of the listed codes.
            get { return _Using_Flag == null ? string.Empty : _Using_Flag; }
            set { _Using_Flag = value; }
        }

        private DateTime _Used_Date;
        /// <summary>
        /// 已使用日期
        /// </summary>
        public DateTime Used_Date
        {
            // Used_Date, Used_Shop_Code and Used_Shop_Name are set independently of Using_Flag;
            // nothing here updates one when another changes.
            get { return _Used_Date; }
            set { _Used_Date = value; }
        }

        private string _Used_Shop_Code;
        /// <summary>
        /// 已使用门店编号
        /// </summary>
        public string Used_Shop_Code
        {
            get { return _Used_Shop_Code == null ? string.Empty : _Used_Shop_Code; }
            set { _Used_Shop_Code = value; }
        }

        private string _Used_Shop_Name;
        /// <summary>
        /// 已使用门店名称
        /// </summary>
        public string Used_Shop_Name
        {
            get { return _Used_Shop_Name == null ? string.Empty : _Used_Shop_Name; }
            set { _Used_Shop_Name = value; }
        }
    }
}
