/*
 * Describes one voucher type: its code, name and face value, the limits on its use, who created it
 * and from which shop, and running totals of how many were released, handed out and used. String
 * properties return an empty string for null, while the decimals, ints and date keep their type
 * defaults until set. Clone copies all thirteen properties into a new instance. Since each one is
 * a value type or a string, the copy can be changed without touching the source.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Voucher
{
    /// <summary>
    /// 电子券基本信息
    /// </summary>
    [Serializable()]
    public class VoucherDictInfo
    {
        /// <summary>
        /// Unlike the log and summary models, this class has no RID; the type code is the only
        /// identifying field it carries.
        /// </summary>
        private string _Voucher_Code;
        /// <summary>
        /// 电子券类型编码
        /// </summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        private string _Voucher_Name;
        /// <summary>
        /// 电子券类型名称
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
            get { return _Face_Value; }
            set { _Face_Value = value; }
        }

        /// <summary>
        /// Only a stored number. This class does not count uses or compare them against it, and it
        /// gives no special meaning to 0.
        /// </summary>
        private int _Limit_MaxUseTimes_PerDay;
        /// <summary>
        /// 每天限制使用上限
        /// </summary>
        public int Limit_MaxUseTimes_PerDay
        {
            get { return _Limit_MaxUseTimes_PerDay; }
            set { _Limit_MaxUseTimes_PerDay = value; }
        }

        /// <summary>
        /// A decimal, so a threshold such as 99.90 is kept exactly. The comparison with a bill
        /// total is not made in this class.
        /// </summary>
        private decimal _Limit_MinConsumeAmount_PerBill;
        /// <summary>
        /// 消费限额（每笔小票消费满多少可用）：
        /// </summary>
        public decimal Limit_MinConsumeAmount_PerBill
        {
            get { return _Limit_MinConsumeAmount_PerBill; }
            set { _Limit_MinConsumeAmount_PerBill = value; }
        }

        private DateTime _Create_Date;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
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

        /// <summary>
        /// Released_Quantity, Distributed_Quantity and Used_Quantity have independent setters and
        /// no ordering is enforced. A set such as 100 released, 40 handed out and 25 used is
        /// consistent only if callers keep it so.
        /// </summary>
        private int _Released_Quantity;
        /// <summary>
        /// 已发行数量（总部已经投放市场总数）
        /// </summary>
        public int Released_Quantity
        {
            get { return _Released_Quantity; }
            set { _Released_Quantity = value; }
        }

        private int _Distributed_Quantity;
        /// <summary>
        /// 已分发数量（门店已经分发出去的数量=已售）
        /// </summary>
        public int Distributed_Quantity
        {
            get { return _Distributed_Quantity; }
            set { _Distributed_Quantity = value; }
        }

        private int _Used_Quantity;
        /// <summary>
        /// 已使用数量
        /// </summary>
        public int Used_Quantity
        {
            get { return _Used_Quantity; }
            set { _Used_Quantity = value; }
        }

        /// <summary>
        /// 复制电子券类型实体
        /// </summary>
        public VoucherDictInfo Clone()
        {
            // Clone copies every field explicitly. A property added later must also be added here,
            // or copies will hold its default value.
            VoucherDictInfo item = new VoucherDictInfo();
            item.Voucher_Code = this.Voucher_Code;
            item.Voucher_Name = this.Voucher_Name;
            item.Face_Value = this.Face_Value;
            item.Limit_MaxUseTimes_PerDay = this.Limit_MaxUseTimes_PerDay;
            item.Limit_MinConsumeAmount_PerBill = this.Limit_MinConsumeAmount_PerBill;
            item.Create_Date = this.Create_Date;
            item.Operator_Code = this.Operator_Code;
            item.Operator_Name = this.Operator_Name;
            item.Operator_Shop_Code = this.Operator_Shop_Code;
            item.Operator_Shop_Name = this.Operator_Shop_Name;
            item.Released_Quantity = this.Released_Quantity;
            item.Distributed_Quantity = this.Distributed_Quantity;
            item.Used_Quantity= this.Used_Quantity;
            return item;
        }
    }
}
