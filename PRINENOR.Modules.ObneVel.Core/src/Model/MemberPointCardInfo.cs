/*
 * Holds one point card owned by a member: card id, type, name, price, service count, validity
 * dates and term, remaining count, status and the date it was obtained.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberPointCardInfo
    /// </summary>
    [Serializable]
    public class MemberPointCardInfo
    {
        public int RID { get; set; }
        public int PointCardCharge_ID { get; set; }
        public string MemberID { get; set; }
        public string PointCard_ID { get; set; }
        public string PointCard_Type { get; set; }
        public string PointCard_Name { get; set; }
        public decimal PointCard_Price { get; set; }
        public int PointCard_SrvCount { get; set; }
        public DateTime PointCard_Begin_Date { get; set; }
        public DateTime PointCard_End_Date { get; set; }
        public string PointCard_Term { get; set; }
        /// <summary>
        /// Nothing here lowers PointCard_RemainingCount or keeps it at or below PointCard_SrvCount.
        /// </summary>
        public int PointCard_RemainingCount { get; set; }
        public string Member_Shop_Code { get; set; }
        public string Status { get; set; }
        public DateTime Got_Date { get; set; }
    }
}
