/*
 * Reads the ChargeBook_Master table, keyed by Book_ID, through the TableDAO base and totals its
 * Charges column over rows that match a caller-supplied SQL filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] ChargeBook_Master
    /// </summary>
    public class ChargeBookMaster : TableDAO<ChargeBookMasterInfo>
    {
        public ChargeBookMaster() : base("ChargeBook_Master", "Book_ID", "Shop_Name") { }
            public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            totalCharges = Sum("Charges", sqlFilter);
        }
    }
}
