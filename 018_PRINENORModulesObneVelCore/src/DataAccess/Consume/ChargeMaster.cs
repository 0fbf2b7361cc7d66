using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] Charge_Master
    /// </summary>
    public class ChargeMaster : TableDAO<ChargeMasterInfo>
    {
        public ChargeMaster() : base("Charge_Master", "Charge_ID", "BizNo") { }
    }
}
