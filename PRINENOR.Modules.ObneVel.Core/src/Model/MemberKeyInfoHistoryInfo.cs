/*
 * Records one change to a member's key information: Info_Type, the old and new values as strings,
 * and who made the change and in which shop. It also carries a full set of member fields that
 * mirrors MemberBasicInfo. It is a plain serializable record, and nothing here fills those fields
 * or relates them to Old_Value and New_Value.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberKeyInfoHistoryInfo
    /// </summary>
    [Serializable]
    public class MemberKeyInfoHistoryInfo
    {
        public int RID { get; set; }
        public string MemberID { get; set; }
        /// <summary>
        /// Old_Value and New_Value are strings, so a numeric or date value must be turned into text
        /// before it is stored here.
        /// </summary>
        public string Old_Value { get; set; }
        public string New_Value { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Info_Type { get; set; }
        public string Remark { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        public string IDCardNo { get; set; }
        /// <summary>
        /// These fields keep the same names and types as in MemberBasicInfo, so values can be
        /// copied across one by one without conversion.
        /// </summary>
        public decimal Account_Balance { get; set; }
        public int Account_Points { get; set; }
        public string Introducer_ID { get; set; }
        public string Password { get; set; }
        public string Status { get; set; }
        public string MemberName { get; set; }
        public string Sex { get; set; }
        /// <summary>
        /// Unset DateTime fields here hold DateTime.MinValue rather than null.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string Photo { get; set; }
        public string WeixinNo { get; set; }
        public string Email { get; set; }
        public string Province_Code { get; set; }
        public string Province_Name { get; set; }
        public string City_Code { get; set; }
        public string City_Name { get; set; }
        public string District_Code { get; set; }
        public string District_Name { get; set; }
        public string Contact_Address { get; set; }
        public string Postal_Code { get; set; }
        public string Level_Code { get; set; }
        public string Introducer_Name { get; set; }
        public DateTime Create_Date { get; set; }
        public string Salesman_Code { get; set; }
        public string Salesman_Name { get; set; }
        public DateTime Last_Charge_Date { get; set; }
        public DateTime Last_Consume_Date { get; set; }
        /// <summary>
        /// Last_Cosume_ShopID keeps exactly the spelling used in MemberBasicInfo.
        /// </summary>
        public string Last_Cosume_ShopID { get; set; }
        public string AccountBalance_Verification_Code { get; set; }
        public string AccountPoints_Verification_Code { get; set; }
        public decimal Total_Charge_Amount { get; set; }
        public decimal Total_Withdraw_Amount { get; set; }
        public decimal Total_Consume_Amount { get; set; }
        public decimal Total_PointCardCharge_Amount { get; set; }
        public decimal Total_PointCardConsume_Amount { get; set; }
        public decimal Total_BeDonated_Amount { get; set; }
        public decimal Total_DonatedConsume_Amount { get; set; }
    }
}
