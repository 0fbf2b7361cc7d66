/*
 * Data access for Charge_Group_Master, adding a check for an existing group name within one shop.
 */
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
            public bool ExistsByName(string groupName, string shopCode)
        {
            // Single quotes are doubled before both values are embedded in the filter text, and a
            // null shop code is compared as empty text.
            return GetDataListCnt("Group_Name='" + groupName.Replace("'", "''") + "' AND Shop_Code='" + (shopCode ?? "").Replace("'", "''") + "'") > 0;
        }
    }
}
