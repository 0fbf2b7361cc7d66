/*
 * Holds one points record for a member: three int quantities, the operation date, operator and
 * shop codes and names, and a remark. The string getters return string.Empty for null, and Clone
 * copies every field into a new instance.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberPointBookInfo
    {
        private int _RID;
        private string _MemberID;
        /// <summary>
        /// This_Quantity, Pre_Quantity and After_Quantity are ints stored independently; they
        /// default to 0, may be negative, and the class neither computes one from the others nor
        /// checks any sum, so, for example, the values 10, 50 and 70 are all kept as set.
        /// </summary>
        private int _This_Quantity;
        private int _Pre_Quantity;
        private int _After_Quantity;
        /// <summary>
        /// Operate_Date defaults to DateTime.MinValue until set.
        /// </summary>
        private DateTime _Operate_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Shop_Code;
        private string _Shop_Name;
        /// <summary>
        /// Remark is free text with no length check here.
        /// </summary>
        private string _Remark;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        public string MemberID
        {
            // A null value reads as string.Empty, and the other string getters here behave the
            // same way.
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public int This_Quantity
        {
            get { return _This_Quantity; }
            set { _This_Quantity = value; }
        }
        public int Pre_Quantity
        {
            get { return _Pre_Quantity; }
            set { _Pre_Quantity = value; }
        }
        public int After_Quantity
        {
            get { return _After_Quantity; }
            set { _After_Quantity = value; }
        }
        public DateTime Operate_Date
        {
            get { return _Operate_Date; }
            set { _Operate_Date = value; }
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
        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        public MemberPointBookInfo Clone()
        {
            // The copy takes its values through the getters, so null text fields become
            // string.Empty in the copy, while the ints and the date copy exactly.
            MemberPointBookInfo info = new MemberPointBookInfo();
            info.RID = this.RID;
            info.MemberID = this.MemberID;
            info.This_Quantity = this.This_Quantity;
            info.Pre_Quantity = this.Pre_Quantity;
            info.After_Quantity = this.After_Quantity;
            info.Operate_Date = this.Operate_Date;
            info.Operator_Code = this.Operator_Code;
            info.Operator_Name = this.Operator_Name;
            info.Shop_Code = this.Shop_Code;
            info.Shop_Name = this.Shop_Name;
            info.Remark = this.Remark;
            return info;
        }
    }
}
