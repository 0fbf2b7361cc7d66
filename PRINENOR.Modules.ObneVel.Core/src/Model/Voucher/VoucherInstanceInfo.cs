/*
 * Represents one issued voucher with its own number, validity window, owning shop, the allocation
 * and distribution steps with their operators, the customer it went to, and its usage. It can also
 * carry its voucher definition as a nested VoucherDictInfo, which Clone copies deeply by calling
 * that object's own Clone; every other member is copied through its getter. String getters return
 * string.Empty for null. DateTime members default to DateTime.MinValue, so a date that was never
 * assigned cannot be told apart from that value.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Voucher
{
    /// <summary>代金券实例信息类[表名：Voucher_Instance]</summary>
    [Serializable]
    public class VoucherInstanceInfo
    {
        #region Private Variables

        private VoucherDictInfo _VoucherDictInfo;
        private string _VoucherNo;
        /// <summary>
        /// Voucher_Code is stored apart from VoucherDictInfo, so it can hold a value even when the
        /// nested definition is null, and nothing here keeps the two codes in step.
        /// </summary>
        private string _Voucher_Code;
        private int _MasterID;
        /// <summary>
        /// The validity window is two independent DateTime values. With neither set, both are
        /// DateTime.MinValue, and the setters do not check that the effective date falls on or
        /// before the expiry date.
        /// </summary>
        private DateTime _Voucher_TakeEffect_Date;
        private DateTime _Voucher_Expire_Date;
        private string _BelongTo_Shop_Code;
        private string _BelongTo_Shop_Name;
        /// <summary>
        /// Allocation, distribution and use each keep their own date and operator fields. For each
        /// stage an unset date reads DateTime.MinValue and unset operator strings read "", so a
        /// voucher that was only allocated shows MinValue for both Distribute_Date and Used_Date.
        /// </summary>
        private DateTime _Allocate_Date;
        private string _Allocate_Operator_Code;
        private string _Allocate_Operator_Name;
        private DateTime _Distribute_Date;
        private string _Distribute_Operator_Code;
        private string _Distribute_Operator_Name;
        /// <summary>
        /// Customer_Type and MemberID are set separately. Nothing requires a MemberID when the type
        /// is MEMBER, and either reads "" if unset.
        /// </summary>
        private string _Customer_Type;
        private string _MemberID;
        /// <summary>
        /// Using_Flag is a string that reads "" when unset, so it matches neither "0" nor "1" until
        /// assigned.
        /// </summary>
        private string _Using_Flag;
        private DateTime _Used_Date;
        private string _Used_Shop_Code;
        private string _Used_Shop_Name;
        #endregion


        #region Public Variables
        /// <summary>代金券字典信息</summary>
        public VoucherDictInfo VoucherDictInfo { get; set; }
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

        /// <summary>分组ID</summary>
        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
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

        /// <summary>所属门店代码</summary>
        public string BelongTo_Shop_Code
        {
            get { return _BelongTo_Shop_Code == null ? string.Empty : _BelongTo_Shop_Code; }
            set { _BelongTo_Shop_Code = value; }
        }

        /// <summary>所属门店名</summary>
        public string BelongTo_Shop_Name
        {
            get { return _BelongTo_Shop_Name == null ? string.Empty : _BelongTo_Shop_Name; }
            set { _BelongTo_Shop_Name = value; }
        }

        /// <summary>分配日期</summary>
        public DateTime Allocate_Date
        {
            get { return _Allocate_Date; }
            set { _Allocate_Date = value; }
        }

        /// <summary>分配员工代码</summary>
        public string Allocate_Operator_Code
        {
            get { return _Allocate_Operator_Code == null ? string.Empty : _Allocate_Operator_Code; }
            set { _Allocate_Operator_Code = value; }
        }

        /// <summary>分配员工名</summary>
        public string Allocate_Operator_Name
        {
            get { return _Allocate_Operator_Name == null ? string.Empty : _Allocate_Operator_Name; }
            set { _Allocate_Operator_Name = value; }
        }

        /// <summary>发放日期</summary>
        public DateTime Distribute_Date
        {
            get { return _Distribute_Date; }
            set { _Distribute_Date = value; }
        }

        /// <summary>发放员工代码</summary>
        public string Distribute_Operator_Code
        {
            get { return _Distribute_Operator_Code == null ? string.Empty : _Distribute_Operator_Code; }
            set { _Distribute_Operator_Code = value; }
        }

        /// <summary>发放员工名</summary>
        public string Distribute_Operator_Name
        {
            get { return _Distribute_Operator_Name == null ? string.Empty : _Distribute_Operator_Name; }
            set { _Distribute_Operator_Name = value; }
        }

        /// <summary>客户类型：OUT-外部客户 MEMBER-会员 EMP-员工</summary>
        public string Customer_Type
        {
            get { return _Customer_Type == null ? string.Empty : _Customer_Type; }
            set { _Customer_Type = value; }
        }        

        /// <summary>会员ID</summary>
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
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

        #endregion

		#region Public Funcs

		/// <summary>代金券实例信息克隆对象</summary>
		/// <returns>代金券实例信息克隆对象</returns>
		public VoucherInstanceInfo Clone()
		{
			// The nested definition is cloned rather than shared, so changes to the copy's
			// VoucherDictInfo do not reach the original, and a null definition stays null instead
			// of causing a call on null. The remaining members copy through their getters, turning
			// null strings into "". For example, an instance whose definition has Face_Value 50m
			// gets its own separate definition object with Face_Value 50m.
			return new VoucherInstanceInfo()
			{
                VoucherDictInfo = VoucherDictInfo == null ? null : VoucherDictInfo.Clone(),
				VoucherNo = VoucherNo,
				Voucher_Code = Voucher_Code,
				MasterID = MasterID,
				Voucher_TakeEffect_Date = Voucher_TakeEffect_Date,
				Voucher_Expire_Date = Voucher_Expire_Date,
				BelongTo_Shop_Code = BelongTo_Shop_Code,
				BelongTo_Shop_Name = BelongTo_Shop_Name,
				Allocate_Date = Allocate_Date,
				Allocate_Operator_Code = Allocate_Operator_Code,
				Allocate_Operator_Name = Allocate_Operator_Name,
				Distribute_Date = Distribute_Date,
				Distribute_Operator_Code = Distribute_Operator_Code,
				Distribute_Operator_Name = Distribute_Operator_Name,
				Customer_Type = Customer_Type,
				MemberID = MemberID,
				Using_Flag = Using_Flag,
				Used_Date = Used_Date,
				Used_Shop_Code = Used_Shop_Code,
                Used_Shop_Name = Used_Shop_Name
			};
		}

		#endregion

	}
}
