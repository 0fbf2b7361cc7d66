using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] Charge_Group_Master
    /// </summary>
    public class ChargeGroup : TableDAO<ChargeGroupInfo>
    {
        public ChargeGroup() : base("Charge_Group_Master", "RID", "Group_Name") { }
    }
}
