/*
 * Records one release batch of a voucher type as a serializable log entry. It holds the voucher
 * code, how many were released, the validity window given to them, who released them and from
 * which shop, and when. Like the other records it uses get/set properties over private fields,
 * string getters that return string.Empty for null, and a Clone that copies every member.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Voucher
{
    /// <summary>代金券发放日志信息类[表名：Voucher_ReleaseLog]</summary>
    [Serializable]
    public class VoucherReleaseLog
    {
        #region Private Variables

        private int _RID;
        private string _Voucher_Code;
        /// <summary>
        /// Release_Quantity is an int with no check, so zero or negative quantities are stored as
        /// given; it reads 0 until set.
        /// </summary>
        private int _Release_Quantity;
        /// <summary>
        /// The two validity dates and Release_Date are separate DateTime values that default to
        /// DateTime.MinValue, and nothing here relates Release_Date to the effective date.
        /// </summary>
        private DateTime _Voucher_TakeEffect_Date;
        private DateTime _Voucher_Expire_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Operator_Shop_Code;
        private string _Operator_Shop_Name;
        private DateTime _Release_Date;

        #endregion


        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>代金券代码</summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        /// <summary>发放数量</summary>
        public int Release_Quantity
        {
            get { return _Release_Quantity; }
            set { _Release_Quantity = value; }
        }

        /// <summary>代金券生效日期</summary>
        public DateTime Voucher_TakeEffect_Date
        {
            get { return _Voucher_TakeEffect_Date; }
            set { _Voucher_TakeEffect_Date = value; }
        }

        /// <summary>代金券过期日期</summary>
        public DateTime Voucher_Expire_Date
        {
            get { return _Voucher_Expire_Date; }
            set { _Voucher_Expire_Date = value; }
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

        /// <summary>发放日期</summary>
        public DateTime Release_Date
        {
            get { return _Release_Date; }
            set { _Release_Date = value; }
        }

        #endregion

        #region Public Funcs

        /// <summary>代金券发放日志信息克隆对象</summary>
        /// <returns>代金券发放日志信息克隆对象</returns>
        public VoucherReleaseLog Clone()
        {
            // Clone copies through the getters, so a null operator name becomes "" in the copy,
            // while the ints and DateTimes are copied by value. The log entry and its clone
            // therefore share no mutable state.
            return new VoucherReleaseLog()
            {
                RID = RID,
                Voucher_Code = Voucher_Code,
                Release_Quantity = Release_Quantity,
                Voucher_TakeEffect_Date = Voucher_TakeEffect_Date,
                Voucher_Expire_Date = Voucher_Expire_Date,
                Operator_Code = Operator_Code,
                Operator_Name = Operator_Name,
                Operator_Shop_Code = Operator_Shop_Code,
                Operator_Shop_Name = Operator_Shop_Name,
                Release_Date = Release_Date
            };
        }

        #endregion

    }
}
