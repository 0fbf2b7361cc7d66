/*
 * Carries one wallet withdrawal record: member, business number, date and amount, operator, shop,
 * payment type and settlement data. String getters turn null into string.Empty, while numeric and
 * date properties return their raw fields. Clone copies every property one by one into a new
 * instance.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Charge
{
	[Serializable]
	public class WalletWithdrawInfo
	{
        /// <summary>
        /// 记录编号
        /// </summary>
        int _RID;
        /// <summary>
        /// RID is 0 until it is set, and nothing in this class assigns it.
        /// </summary>
        public int RID
		{
			get { return _RID; }
			set { _RID = value; }
		}
		
        /// <summary>
        /// 会员卡号
        /// </summary>
        string _CardNo;
        public string CardNo
		{
            // Because of the empty-string fallback, reading the property cannot tell a missing
            // card number from one set to "".
            get { return _CardNo == null ? string.Empty : _CardNo; }
			set { _CardNo = value; }
		}
		
        /// <summary>
        /// 顾客ID
        /// </summary>
        string _MemberID;
        public string MemberID
		{
            get { return _MemberID == null ? string.Empty : _MemberID; }
			set { _MemberID = value; }
		}
		
        /// <summary>
        /// 姓名
        /// </summary>
        string _Name;
        public string Name
		{
            get { return _Name == null ? string.Empty : _Name; }
			set { _Name = value; }
		}
		
        /// <summary>
        /// 性别
        /// </summary>
        string _Sex;
        public string Sex
		{
            get { return _Sex == null ? string.Empty : _Sex; }
			set { _Sex = value; }
		}
		
        /// <summary>
        /// 手机
        /// </summary>
        string _MobileNo;
        public string MobileNo
		{
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
			set { _MobileNo = value; }
		}
		
        /// <summary>
        /// 业务编号
        /// </summary>
        string _BizNo;
        public string BizNo
		{
            get { return _BizNo == null ? string.Empty : _BizNo; }
			set { _BizNo = value; }
		}
		
        /// <summary>
        /// 退款日期
        /// </summary>
        DateTime _Withdraw_Date;
        /// <summary>
        /// An unset date stays at default(DateTime), which is DateTime.MinValue, and no range check
        /// is made.
        /// </summary>
        public DateTime Withdraw_Date
		{
			get { return _Withdraw_Date; }
			set { _Withdraw_Date = value; }
		}
		
        /// <summary>
        /// 退款金额
        /// </summary>
        decimal _Withdraw_Amount;
        /// <summary>
        /// The amount is a decimal, so a value such as 100.10 keeps its two decimal places exactly;
        /// no sign or range check is made, so a negative amount is kept as given.
        /// </summary>
        public decimal Withdraw_Amount
		{
			get { return _Withdraw_Amount; }
			set { _Withdraw_Amount = value; }
		}
		
        /// <summary>
        /// 操作员代码
        /// </summary>
        string _Operator_Code;
        public string Operator_Code
		{
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
			set { _Operator_Code = value; }
		}
		
        /// <summary>
        /// 操作员姓名
        /// </summary>
        string _Operator_Name;
        public string Operator_Name
		{
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
			set { _Operator_Name = value; }
		}
		
        /// <summary>
        /// 门店代码
        /// </summary>
        string _Shop_Code;
        public string Shop_Code
		{
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
			set { _Shop_Code = value; }
		}
		
        /// <summary>
        /// 门店名称
        /// </summary>
        string _Shop_Name;
        public string Shop_Name
		{
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
			set { _Shop_Name = value; }
		}
		
        /// <summary>
        /// 付款方式代码
        /// </summary>
        string _PayType_Code;
        public string PayType_Code
		{
            get { return _PayType_Code == null ? string.Empty : _PayType_Code; }
			set { _PayType_Code = value; }
		}
		
        /// <summary>
        /// 付款方式名称
        /// </summary>
        string _PayType_Name;
        public string PayType_Name
		{
            get { return _PayType_Name == null ? string.Empty : _PayType_Name; }
			set { _PayType_Name = value; }
		}
		
        /// <summary>
        /// 备注
        /// </summary>
        string _Remark;
        public string Remark
		{
            get { return _Remark == null ? string.Empty : _Remark; }
			set { _Remark = value; }
		}
		
        /// <summary>
        /// 结账标识
        /// </summary>
        string _Settle_Account_Flag;
        public string Settle_Account_Flag
		{
            // The settlement flag is free text with the same null-to-empty rule, and no codes are
            // checked here.
            get { return _Settle_Account_Flag == null ? string.Empty : _Settle_Account_Flag; }
			set { _Settle_Account_Flag = value; }
		}
		
        /// <summary>
        /// 结账ID
        /// </summary>
        int _Settle_Account_ID;
        public int Settle_Account_ID
		{
			// This is zero when the record has no settlement ID assigned.
			get { return _Settle_Account_ID; }
			set { _Settle_Account_ID = value; }
		}
		
		/// <summary>
		/// 克隆
		/// </summary>
		/// <returns></returns>
		public WalletWithdrawInfo Clone()
		{
			// Every property must appear here; a property added to the class but left out of Clone
			// comes back as 0, DateTime.MinValue or "" in the copy. Strings and value types copy
			// independently, so changing the clone leaves the source untouched.
			WalletWithdrawInfo info = new WalletWithdrawInfo();
			info.RID = this.RID;
			info.CardNo = this.CardNo;
			info.MemberID = this.MemberID;
			info.Name = this.Name;
			info.Sex = this.Sex;
			info.MobileNo = this.MobileNo;
			info.BizNo = this.BizNo;
			info.Withdraw_Date = this.Withdraw_Date;
			info.Withdraw_Amount = this.Withdraw_Amount;
			info.Operator_Code = this.Operator_Code;
			info.Operator_Name = this.Operator_Name;
			info.Shop_Code = this.Shop_Code;
			info.Shop_Name = this.Shop_Name;
			info.PayType_Code = this.PayType_Code;
			info.PayType_Name = this.PayType_Name;
			info.Remark = this.Remark;
			info.Settle_Account_Flag = this.Settle_Account_Flag;
			info.Settle_Account_ID = this.Settle_Account_ID;
			return info;
		}
	}
}
