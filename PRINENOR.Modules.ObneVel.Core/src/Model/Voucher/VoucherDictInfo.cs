/*
 * Defines one voucher type as a serializable record: code, name, face value, per-day and per-bill
 * usage limits, who created it and at which shop, and three running quantities. The class only
 * holds these values; the limits and counters are neither enforced nor updated here, and Clone
 * copies them as they stand. String getters return string.Empty for null, numeric members default
 * to 0, and Create_Date defaults to DateTime.MinValue. VoucherInstanceInfo holds an object of this
 * type and copies it through this Clone.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Voucher
{
    /// <summary>代金券字典信息类[表名：Voucher_Dict]</summary>
    [Serializable]
    public class VoucherDictInfo
    {
        #region Private Variables

        private string _Voucher_Code;
        private string _Voucher_Name;
        private decimal _Face_Value;
        /// <summary>
        /// The setter accepts any int, negative ones included. The 0 that means no limit is also
        /// the default, so a record built without setting this value counts as unlimited by that
        /// rule.
        /// </summary>
        private int _Limit_MaxUseTimes_PerDay;
        /// <summary>
        /// Here too 0m is both the default and the no-limit value, so leaving the minimum amount
        /// unset leaves bills unrestricted under that rule.
        /// </summary>
        private decimal _Limit_MinConsumeAmount_PerBill;
        private DateTime _Create_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Operator_Shop_Code;
        private string _Operator_Shop_Name;
        /// <summary>
        /// The three quantities are independent ints with no checks between them. For example,
        /// Used_Quantity 5 with Distributed_Quantity 3 is stored without complaint, so code that
        /// changes one count also has to look after the others.
        /// </summary>
        private int _Released_Quantity;
        private int _Distributed_Quantity;
        private int _Used_Quantity;
        #endregion


        #region Public Variables

        /// <summary>代金券代码</summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        /// <summary>代金券名称</summary>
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

        /// <summary>限制每天最大使用次数（0-不限制）</summary>
        public int Limit_MaxUseTimes_PerDay
        {
            get { return _Limit_MaxUseTimes_PerDay; }
            set { _Limit_MaxUseTimes_PerDay = value; }
        }

        /// <summary>限制每单最小消费金额 （0-不限制）</summary>
        public decimal Limit_MinConsumeAmount_PerBill
        {
            get { return _Limit_MinConsumeAmount_PerBill; }
            set { _Limit_MinConsumeAmount_PerBill = value; }
        }

        /// <summary>创建日期</summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }

        /// <summary>经办员工代码</summary>
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        /// <summary>经办员工名</summary>
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        /// <summary>经办门店代码</summary>
        public string Operator_Shop_Code
        {
            get { return _Operator_Shop_Code == null ? string.Empty : _Operator_Shop_Code; }
            set { _Operator_Shop_Code = value; }
        }

        /// <summary>经办门店名</summary>
        public string Operator_Shop_Name
        {
            get { return _Operator_Shop_Name == null ? string.Empty : _Operator_Shop_Name; }
            set { _Operator_Shop_Name = value; }
        }

        /// <summary>已发放数量</summary>
        public int Released_Quantity
        {
            get { return _Released_Quantity; }
            set { _Released_Quantity = value; }
        }

        /// <summary>已分配数量</summary>
        public int Distributed_Quantity
        {
            get { return _Distributed_Quantity; }
            set { _Distributed_Quantity = value; }
        }

        /// <summary>已使用数量</summary>
        public int Used_Quantity
        {
            get { return _Used_Quantity; }
            set { _Used_Quantity = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>代金券字典信息克隆对象</summary>
        /// <returns>代金券字典信息克隆对象</returns>
        public VoucherDictInfo Clone()
        {
            // VoucherInstanceInfo.Clone calls this method for its nested definition. Every member
            // is a string, decimal, int or DateTime, so the copy shares no mutable state, and null
            // strings become "" in it.
            return new VoucherDictInfo()
            {
                Voucher_Code = Voucher_Code,
                Voucher_Name = Voucher_Name,
                Face_Value = Face_Value,
                Limit_MaxUseTimes_PerDay = Limit_MaxUseTimes_PerDay,
                Limit_MinConsumeAmount_PerBill = Limit_MinConsumeAmount_PerBill,
                Create_Date = Create_Date,
                Operator_Code = Operator_Code,
                Operator_Name = Operator_Name,
                Operator_Shop_Code = Operator_Shop_Code,
                Operator_Shop_Name = Operator_Shop_Name,
                Released_Quantity = Released_Quantity,
                Distributed_Quantity = Distributed_Quantity,
                Used_Quantity = Used_Quantity
            };
        }

        #endregion

    }
}
