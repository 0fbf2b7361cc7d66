/*
 * Data access for Member_PointCardCharges, keyed by RID with BizNo, adding a filtered total of
 * paid amounts on top of TableDAO.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard
{
    /// <summary>
    /// [DAL] Member_PointCardCharges
    /// </summary>
    public class PointCardCharge : TableDAO<PointCardChargeInfo>
    {
        public PointCardCharge() : base("Member_PointCardCharges", "RID", "BizNo") { }
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            // The sum over Pay_Amount for the caller's filter is returned through the out
            // parameter.
            totalCharges = Sum("Pay_Amount", sqlFilter);
        }
    }
}
