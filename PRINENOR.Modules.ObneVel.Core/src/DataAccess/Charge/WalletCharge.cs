/*
 * Reads the Member_WalletCharges table through the TableDAO base and totals its charge and
 * donation amounts over rows that match a caller-supplied SQL filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Charge
{
    /// <summary>
    /// [DAL] Member_WalletCharges
    /// </summary>
    public class WalletCharge : TableDAO<WalletChargeInfo>
    {
        public WalletCharge() : base("Member_WalletCharges", "RID", "BizNo") { }
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDonate)
        {
            // The two totals come from two separate Sum calls that use the same filter.
            totalCharges = Sum("Charge_Amount", sqlFilter);
            totalDonate = Sum("Donate_Amount", sqlFilter);
        }
    }
}
