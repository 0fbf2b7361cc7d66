/*
 * Holds one withdrawal request as a serializable record: the requesting member, the amount and
 * request date, the target bank account, the processing status, description and date, the operator
 * and shop, and a business number. Every string property returns an empty string in place of null,
 * so callers need no null checks. The int, DateTime and decimal properties keep their type
 * defaults until set. Clone builds a new instance by copying every property through its getter.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Withdraw
{
    /// <summary>
    /// Formatter-based .NET serialization stores the private fields, not the properties, so a
    /// string field that was never set is written as null even though its getter returns an empty
    /// string.
    /// </summary>
    [Serializable]
    public class WithdrawRequestInfo
    {
        #region Private Fields

        /// <summary>
        /// Defaults to 0 until assigned. Nothing in this class validates it or any other field.
        /// </summary>
        private int _RID;
        private string _MemberID;
        private string _Member_Name;
        private string _MobileNo;
        /// <summary>
        /// Unset DateTime fields such as this one and _Process_Date hold DateTime.MinValue, and the
        /// unset decimal amount holds 0, rather than anything that reads as "missing".
        /// </summary>
        private DateTime _Request_Date;
        private decimal _Withdraw_Amount;
        private string _Account_No;
        private string _Account_Type;
        private string _Bank_Name;
        private string _Account_Name;
        private string _Status;
        private string _Process_Desc;
        private DateTime _Process_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Withdraw_BizNo;
        #endregion

        #region Public Properties

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            // Null is mapped to string.Empty only when read. The field keeps null, so after
            // MemberID = null, reading MemberID gives "" while _MemberID is still null.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Member_Name
        {
            get { return _Member_Name == null ? string.Empty : _Member_Name; }
            set { _Member_Name = value; }
        }
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }
        public DateTime Request_Date
        {
            get { return _Request_Date; }
            set { _Request_Date = value; }
        }
        public decimal Withdraw_Amount
        {
            get { return _Withdraw_Amount; }
            set { _Withdraw_Amount = value; }
        }
        public string Account_No
        {
            get { return _Account_No == null ? string.Empty : _Account_No; }
            set { _Account_No = value; }
        }
        public string Account_Type
        {
            get { return _Account_Type == null ? string.Empty : _Account_Type; }
            set { _Account_Type = value; }
        }
        public string Bank_Name
        {
            get { return _Bank_Name == null ? string.Empty : _Bank_Name; }
            set { _Bank_Name = value; }
        }
        public string Account_Name
        {
            get { return _Account_Name == null ? string.Empty : _Account_Name; }
            set { _Account_Name = value; }
        }
        public string Status
        {
            get { return _Status == null ? string.Empty : _Status; }
            set { _Status = value; }
        }
        public string Process_Desc
        {
            get { return _Process_Desc == null ? string.Empty : _Process_Desc; }
            set { _Process_Desc = value; }
        }
        public DateTime Process_Date
        {
            get { return _Process_Date; }
            set { _Process_Date = value; }
        }
        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }
        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }
        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }
        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }
        public string Withdraw_BizNo
        {
            get { return _Withdraw_BizNo == null ? string.Empty : _Withdraw_BizNo; }
            set { _Withdraw_BizNo = value; }
        }
        #endregion

        #region Clone

        /// <summary>
        /// Because each value goes through the getters, a null string field in the source becomes
        /// string.Empty in the copy. All fields are strings or value types, so the copy and the
        /// original share no mutable state.
        /// </summary>
        public WithdrawRequestInfo Clone()
        {
            WithdrawRequestInfo info = new WithdrawRequestInfo();
            info.RID = RID;
            info.MemberID = MemberID;
            info.Member_Name = Member_Name;
            info.MobileNo = MobileNo;
            info.Request_Date = Request_Date;
            info.Withdraw_Amount = Withdraw_Amount;
            info.Account_No = Account_No;
            info.Account_Type = Account_Type;
            info.Bank_Name = Bank_Name;
            info.Account_Name = Account_Name;
            info.Status = Status;
            info.Process_Desc = Process_Desc;
            info.Process_Date = Process_Date;
            info.Operator_Code = Operator_Code;
            info.Operator_Name = Operator_Name;
            info.Shop_Code = Shop_Code;
            info.Shop_Name = Shop_Name;
            info.Withdraw_BizNo = Withdraw_BizNo;
            return info;
        }
        #endregion
    }
}
