/*
 * Holds one card log record: member ID, name, sex, mobile number and card number, Got_Date, and
 * operator and shop codes and names. The string getters return string.Empty for null, and Clone
 * produces an independent copy of every field.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberGotCardLogInfo
    {
        /// <summary>
        /// RID is an int that defaults to 0, and nothing here assigns or checks it.
        /// </summary>
        private int _RID;
        private string _MemberID;
        private string _Name;
        private string _Sex;
        private string _MobileNo;
        private string _CardNo;
        /// <summary>
        /// Got_Date defaults to DateTime.MinValue when never set, and the class does not check that
        /// it was assigned.
        /// </summary>
        private DateTime _Got_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            // A null member ID reads back as string.Empty, and the same null-to-empty rule holds
            // for every string property here.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Name
        {
            get { return _Name == null ? string.Empty : _Name; }
            set { _Name = value; }
        }
        public string Sex
        {
            get { return _Sex == null ? string.Empty : _Sex; }
            set { _Sex = value; }
        }
        public string MobileNo
        {
            get { return _MobileNo == null ? string.Empty : _MobileNo; }
            set { _MobileNo = value; }
        }
        public string CardNo
        {
            get { return _CardNo == null ? string.Empty : _CardNo; }
            set { _CardNo = value; }
        }
        public DateTime Got_Date
        {
            get { return _Got_Date; }
            set { _Got_Date = value; }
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

        /// <summary>
        /// Strings are immutable, so sharing their references between the source and the copy is
        /// enough to keep them independent, and they need no deep copy.
        /// </summary>
        public MemberGotCardLogInfo Clone()
        {
            MemberGotCardLogInfo info = new MemberGotCardLogInfo();
            info.RID = this.RID;
            // Copying through the getters turns null strings into string.Empty, so the copy's
            // private string fields never hold null.
            info.MemberID = this.MemberID;
            info.Name = this.Name;
            info.Sex = this.Sex;
            info.MobileNo = this.MobileNo;
            info.CardNo = this.CardNo;
            info.Got_Date = this.Got_Date;
            info.Operator_Code = this.Operator_Code;
            info.Operator_Name = this.Operator_Name;
            info.Shop_Code = this.Shop_Code;
            info.Shop_Name = this.Shop_Name;
            return info;
        }
    }
}
