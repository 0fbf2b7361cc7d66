/*
 * Logs one release of vouchers by the head office: the voucher type and quantity, the effective
 * and expiry dates for the batch, the operator and their shop, and the release date. String
 * properties return an empty string for null, and the value fields keep their defaults. Clone
 * copies all ten properties through the getters into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Voucher
{
    /// <summary>
    /// 总部发行投放电子券日志实体
    /// </summary>
    [Serializable()]
    public class VoucherReleaseLog
    {
        private int _RID;
        /// <summary>
        /// 流水号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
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

        /// <summary>
        /// Any int is accepted, including 0 or a negative number. This class does not add the
        /// quantity to a type's Released_Quantity.
        /// </summary>
        private int _Release_Quantity;
        /// <summary>
        /// 投放数量
        /// </summary>
        public int Release_Quantity
        {
            get { return _Release_Quantity; }
            set { _Release_Quantity = value; }
        }

        /// <summary>
        /// These two dates have the same names as the dates in VoucherInstanceInfo, but nothing
        /// here copies them to any voucher instance.
        /// </summary>
        private DateTime _Voucher_TakeEffect_Date;
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime Voucher_TakeEffect_Date
        {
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

        private string _Operator_Code;
        /// <summary>
        /// 操作人编码
        /// </summary>
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        private string _Operator_Name;
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        private string _Operator_Shop_Code;
        /// <summary>
        /// 操作人所属门店
        /// </summary>
        public string Operator_Shop_Code
        {
            get { return _Operator_Shop_Code == null ? string.Empty : _Operator_Shop_Code; }
            set { _Operator_Shop_Code = value; }
        }

        private string _Operator_Shop_Name;
        /// <summary>
        /// 操作人所属门店名称
        /// </summary>
        public string Operator_Shop_Name
        {
            get { return _Operator_Shop_Name == null ? string.Empty : _Operator_Shop_Name; }
            set { _Operator_Shop_Name = value; }
        }

        private DateTime _Release_Date;
        /// <summary>
        /// 投放日期
        /// </summary>
        public DateTime Release_Date
        {
            // Release_Date is when the release happened, while the other two dates bound when the
            // vouchers may be used. None of the three is checked against another.
            get { return _Release_Date; }
            set { _Release_Date = value; }
        }

        /// <summary>
        /// 复制日志实体
        /// </summary>
        public VoucherReleaseLog Clone()
        {
            // Each field is set through its public setter, so after Clone a null string in the
            // source is an empty string in the copy. Changing either object afterwards leaves the
            // other as it was.
            VoucherReleaseLog item = new VoucherReleaseLog();
            item.RID = this.RID;
            item.Voucher_Code = this.Voucher_Code;
            item.Release_Quantity = this.Release_Quantity;
            item.Voucher_TakeEffect_Date = this.Voucher_TakeEffect_Date;
            item.Voucher_Expire_Date = this.Voucher_Expire_Date;
            item.Operator_Code = this.Operator_Code;
            item.Operator_Name = this.Operator_Name;
            item.Operator_Shop_Code = this.Operator_Shop_Code;
            item.Operator_Shop_Name = this.Operator_Shop_Name;
            item.Release_Date = this.Release_Date;
            return item;
        }
    }
}
