/*
 * Reads the Member_WalletWithdraw table through the TableDAO base and totals its Withdraw_Amount
 * column over rows that match a caller-supplied SQL filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Charge
{
    /// <summary>
    /// [DAL] Member_WalletWithdraw
    /// </summary>
    public class WalletWithdraw : TableDAO<WalletWithdrawInfo>
    {
        public WalletWithdraw() : base("Member_WalletWithdraw", "RID", "BizNo") { }
            public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
        {
            totalAmount = Sum("Withdraw_Amount", sqlFilter);
        }
    }
}
