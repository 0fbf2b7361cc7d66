/*
 * Holds one point card charge for a member: the member's name, card and mobile number, and the
 * card's type, name, price, service count, dates and term. It also holds the amount paid and how
 * it was paid, and the bill's status, type and business numbers. It is a plain serializable record
 * with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.PointCard
{
    /// <summary>
    /// PointCardChargeInfo
    /// </summary>
    [Serializable]
    public class PointCardChargeInfo
    {
        public string Name { get; set; }
        public string MemberID { get; set; }
        public string CardNo { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// Pay_Amount and PointCard_Price are separate fields, and nothing here makes one follow
        /// from the other.
        /// </summary>
        public decimal Pay_Amount { get; set; }
        public string PointCard_ID { get; set; }
        public string PointCard_Type { get; set; }
        public string PointCard_Name { get; set; }
        public decimal PointCard_Price { get; set; }
        public int PointCard_SrvCount { get; set; }
        /// <summary>
        /// The begin and end dates default to DateTime.MinValue when unset.
        /// </summary>
        public DateTime PointCard_Begin_Date { get; set; }
        public DateTime PointCard_End_Date { get; set; }
        public string PayType_Code { get; set; }
        public string PayType_Name { get; set; }
        public string Remark { get; set; }
        public string Settle_Account_Flag { get; set; }
        public DateTime Charge_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Bill_Status { get; set; }
        public string Bill_Type { get; set; }
        public string BCX_BizNo { get; set; }
        public string CX_BizNo { get; set; }
        public string BizNo { get; set; }
        public string PointCard_Term { get; set; }
        public int RID { get; set; }
        public string Sex { get; set; }
    }
}
