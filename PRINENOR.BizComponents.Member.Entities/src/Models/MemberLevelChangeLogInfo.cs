/*
 * Holds one member level change record: member ID and name, old and new level names, the operator
 * type, code and name, the shop, a description, an IP text and the change date. The string getters
 * return string.Empty for a stored null. Clone copies every field into a new instance, in the same
 * way as the other classes here.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberLevelChangeLogInfo
    {
        private int _RID;
        private string _MemberID;
        private string _Member_Name;
        /// <summary>
        /// Levels are kept as names only; the class holds no level ID and does not check that the
        /// old and new names differ.
        /// </summary>
        private string _Old_Level_Name;
        private string _New_Level_Name;
        private string _Operator_Type;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Opr_Desc;
        /// <summary>
        /// Opr_IP is an unparsed string, and no address format is checked.
        /// </summary>
        private string _Opr_IP;
        /// <summary>
        /// Change_Date defaults to DateTime.MinValue until set, and it is the only non-string field
        /// besides RID.
        /// </summary>
        private DateTime _Change_Date;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            // A null value reads as string.Empty, and every string getter in the class follows
            // this rule, so reads never return null.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Member_Name
        {
            get { return _Member_Name == null ? string.Empty : _Member_Name; }
            set { _Member_Name = value; }
        }
        public string Old_Level_Name
        {
            get { return _Old_Level_Name == null ? string.Empty : _Old_Level_Name; }
            set { _Old_Level_Name = value; }
        }
        public string New_Level_Name
        {
            get { return _New_Level_Name == null ? string.Empty : _New_Level_Name; }
            set { _New_Level_Name = value; }
        }
        public string Operator_Type
        {
            get { return _Operator_Type == null ? string.Empty : _Operator_Type; }
            set { _Operator_Type = value; }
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
        public string Opr_Desc
        {
            get { return _Opr_Desc == null ? string.Empty : _Opr_Desc; }
            set { _Opr_Desc = value; }
        }
        public string Opr_IP
        {
            get { return _Opr_IP == null ? string.Empty : _Opr_IP; }
            set { _Opr_IP = value; }
        }
        public DateTime Change_Date
        {
            get { return _Change_Date; }
            set { _Change_Date = value; }
        }

        public MemberLevelChangeLogInfo Clone()
        {
            // The copy is built from getter values, so null string fields on the source come out
            // as string.Empty on the copy.
            MemberLevelChangeLogInfo info = new MemberLevelChangeLogInfo();
            info.RID = this.RID;
            info.MemberID = this.MemberID;
            info.Member_Name = this.Member_Name;
            info.Old_Level_Name = this.Old_Level_Name;
            info.New_Level_Name = this.New_Level_Name;
            info.Operator_Type = this.Operator_Type;
            info.Operator_Code = this.Operator_Code;
            info.Operator_Name = this.Operator_Name;
            info.Shop_Code = this.Shop_Code;
            info.Shop_Name = this.Shop_Name;
            info.Opr_Desc = this.Opr_Desc;
            info.Opr_IP = this.Opr_IP;
            // Change_Date is copied by value, so a later change to either object's date does not
            // affect the other.
            info.Change_Date = this.Change_Date;
            return info;
        }
    }
}
