/*
 * Binds the Voucher_Donate table to the generic TableDAO base, giving it the table name, the key
 * column RID and a Shop_Name column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale
{
    /// <summary>
    /// [DAL] Voucher_Donate
    /// </summary>
    public class VoucherDonate : TableDAO<VoucherDonateInfo>
    {
        public VoucherDonate() : base("Voucher_Donate", "RID", "Shop_Name") { }
    }
}
