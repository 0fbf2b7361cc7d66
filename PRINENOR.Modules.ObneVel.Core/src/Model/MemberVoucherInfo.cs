/*
 * Represents one voucher held by a member as a serializable record of private fields behind
 * get/set properties. It covers who issued the voucher and where, and whether, when and where it
 * was used, and Clone produces an independent copy. String getters turn a null backing field into
 * string.Empty, while the decimal Face_Value and the two DateTime members default to 0 and
 * DateTime.MinValue. No property checks its value or links it to another, so keeping Using_Flag,
 * Used_Date and the used-shop fields consistent rests with the code that sets them.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>代金券信息类[表名: Member_Voucher]</summary>
    [Serializable]
    public class MemberVoucherInfo
    {
        #region Private Variables

        private int _RID;
        private string _MemberID;
        private string _VoucherNo;
        private string _Voucher_Code;
        /// <summary>
        /// Face_Value is a decimal, so an amount such as 50.00 keeps exact cents; an unset value is
        /// 0m.
        /// </summary>
        private decimal _Face_Value;
        private string _Operator_Code;
        private string _Operator_Name;
        private DateTime _Distribute_Date;
        private string _Distribute_Shop_Code;
        private string _Distribute_Shop_Name;
        /// <summary>
        /// The flag is stored as a string, and the getter gives "" when it was never set, so an
        /// unset flag matches neither "0" nor "1".
        /// </summary>
        private string _Using_Flag;
        /// <summary>
        /// Used_Date cannot be null, so a voucher whose use date was never assigned still reports
        /// DateTime.MinValue here.
        /// </summary>
        private DateTime _Used_Date;
        private string _Used_Shop_Code;
        private string _Used_Shop_Name;
        /// <summary>
        /// Status has no value set defined in this class, and the setter accepts any string; it
        /// reads as "" until assigned.
        /// </summary>
        private string _Status;

        #endregion


        #region Public Variables

        /// <summary>记录ID</summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>会员ID</summary>
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }

        /// <summary>代金券券号</summary>
        public string VoucherNo
        {
            get { return _VoucherNo == null ? string.Empty : _VoucherNo; }
            set { _VoucherNo = value; }
        }

        /// <summary>代金券代码</summary>
        public string Voucher_Code
        {
            get { return _Voucher_Code == null ? string.Empty : _Voucher_Code; }
            set { _Voucher_Code = value; }
        }

        /// <summary>代金券面额</summary>
        public decimal Face_Value
        {
            get { return _Face_Value; }
            set { _Face_Value = value; }
        }

        /// <summary>经办人</summary>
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

        /// <summary>发放日期</summary>
        public DateTime Distribute_Date
        {
            get { return _Distribute_Date; }
            set { _Distribute_Date = value; }
        }

        /// <summary>发放门店代码</summary>
        public string Distribute_Shop_Code
        {
            get { return _Distribute_Shop_Code == null ? string.Empty : _Distribute_Shop_Code; }
            set { _Distribute_Shop_Code = value; }
        }

        /// <summary>发放门店名</summary>
        public string Distribute_Shop_Name
        {
            get { return _Distribute_Shop_Name == null ? string.Empty : _Distribute_Shop_Name; }
            set { _Distribute_Shop_Name = value; }
        }

        /// <summary>使用标志 0-未使用 1-已使用</summary>
        public string Using_Flag
        {
            get { return _Using_Flag == null ? string.Empty : _Using_Flag; }
            set { _Using_Flag = value; }
        }

        /// <summary>使用日期</summary>
        public DateTime Used_Date
        {
            get { return _Used_Date; }
            set { _Used_Date = value; }
        }

        /// <summary>使用门店代码</summary>
        public string Used_Shop_Code
        {
            get { return _Used_Shop_Code == null ? string.Empty : _Used_Shop_Code; }
            set { _Used_Shop_Code = value; }
        }

        /// <summary>使用门店名</summary>
        public string Used_Shop_Name
        {
            get { return _Used_Shop_Name == null ? string.Empty : _Used_Shop_Name; }
            set { _Used_Shop_Name = value; }
        }
        /// <summary>代金券状态</summary>
        public string Status
        {
            get { return _Status == null ? string.Empty : _Status; }
            set { _Status = value; }
        }
        #endregion

		#region Public Funcs

		/// <summary>代金券信息克隆对象</summary>
		/// <returns>代金券信息克隆对象</returns>
		public MemberVoucherInfo Clone()
		{
			// Clone copies through the getters, so each null string field comes out as "" in the
			// copy. For example, a voucher with _Used_Shop_Code null yields a clone whose
			// Used_Shop_Code is "". Every member is a string, decimal, int or DateTime, so the
			// copy shares no mutable objects with the source.
			return new MemberVoucherInfo()
			{
				RID = RID,
				MemberID = MemberID,
				VoucherNo = VoucherNo,
				Voucher_Code = Voucher_Code,
				Face_Value = Face_Value,
				Operator_Code = Operator_Code,
				Operator_Name = Operator_Name,
				Distribute_Date = Distribute_Date,
				Distribute_Shop_Code = Distribute_Shop_Code,
				Distribute_Shop_Name = Distribute_Shop_Name,
				Using_Flag = Using_Flag,
				Used_Date = Used_Date,
				Used_Shop_Code = Used_Shop_Code,
				Used_Shop_Name = Used_Shop_Name,
                Status = Status
			};
		}

		#endregion
	}
}
