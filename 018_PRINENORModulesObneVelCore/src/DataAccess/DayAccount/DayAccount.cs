using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.DayAccount;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.DayAccount
{
    /// <summary>
    /// [DAL] Charge_DayAccount_Master
    /// </summary>
    public class DayAccount : TableDAO<DayAccountInfo>
    {
        public DayAccount() : base("Charge_DayAccount_Master", "RID", "Shop_Name") { }
    }
}
