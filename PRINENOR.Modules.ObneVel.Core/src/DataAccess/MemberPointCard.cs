/*
 * Data access for the Member_PointCards table, built on the TableDAO base, adding a price total
 * over a caller's filter and a lookup of one card row by its point card charge ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] Member_PointCards
    /// </summary>
    public class MemberPointCard : TableDAO<MemberPointCardInfo>
    {
        /// <summary>
        /// Binds this DAO to Member_PointCards, with RID as the key column and PointCard_Name as
        /// the second column argument.
        /// </summary>
        public MemberPointCard() : base("Member_PointCards", "RID", "PointCard_Name") { }
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            // The total is returned through the out parameter, taken from the base Sum over
            // PointCard_Price with the caller's filter.
            totalCharges = Sum("PointCard_Price", sqlFilter);
        }

        public MemberPointCardInfo GetEntityByPointCardChargeID(int pointCardChargeID)
        {
            return GetEntityBy("PointCardCharge_ID", pointCardChargeID, null);
        }
    }
}
