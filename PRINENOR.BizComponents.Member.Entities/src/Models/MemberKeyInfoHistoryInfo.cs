/*
 * Holds one history record for a member's key information: old and new values, the date, the
 * operator type, code and name, the shop, an info type and a remark. Every string property reads a
 * stored null as string.Empty. Clone copies each field into a new instance, so the copy can be
 * edited without affecting the source.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    /// <summary>
    /// Runtime serialization writes the private fields, so a string left null is serialized as null
    /// even though its getter returns string.Empty.
    /// </summary>
    [Serializable]
    public class MemberKeyInfoHistoryInfo
    {
        private int _RID;
        private string _MemberID;
        private string _Member_Name;
        /// <summary>
        /// Old_Value and New_Value are free text stored as given, and nothing here compares them or
        /// requires them to differ.
        /// </summary>
        private string _Old_Value;
        private string _New_Value;
        /// <summary>
        /// Operate_Date defaults to DateTime.MinValue until set.
        /// </summary>
        private DateTime _Operate_Date;
        private string _Operator_Type;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;
        /// <summary>
        /// Info_Type is plain text with no check against any list of allowed values.
        /// </summary>
        private string _Info_Type;
        private string _Remark;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string Member_Name
        {
            get { return _Member_Name == null ? string.Empty : _Member_Name; }
            set { _Member_Name = value; }
        }
        public string Old_Value
        {
            get { return _Old_Value == null ? string.Empty : _Old_Value; }
            set { _Old_Value = value; }
        }
        public string New_Value
        {
            get { return _New_Value == null ? string.Empty : _New_Value; }
            set { _New_Value = value; }
        }
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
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
        public string Info_Type
        {
            get { return _Info_Type == null ? string.Empty : _Info_Type; }
            set { _Info_Type = value; }
        }
        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        public MemberKeyInfoHistoryInfo Clone()
        {
            // Values are read through the getters, so, for example, a source whose Remark was
            // never set gives a copy whose Remark field holds string.Empty rather than null.
            MemberKeyInfoHistoryInfo info = new MemberKeyInfoHistoryInfo();
            info.RID = this.RID;
            info.MemberID = this.MemberID;
            info.Member_Name = this.Member_Name;
            info.Old_Value = this.Old_Value;
            info.New_Value = this.New_Value;
            // DateTime is a value type, so the copy gets its own date value.
            info.Operate_Date = this.Operate_Date;
            info.Operator_Type = this.Operator_Type;
            info.Operator_Code = this.Operator_Code;
            info.Operator_Name = this.Operator_Name;
            info.Shop_Code = this.Shop_Code;
            info.Shop_Name = this.Shop_Name;
            info.Info_Type = this.Info_Type;
            info.Remark = this.Remark;
            return info;
        }
    }
}
