/*
 * Maps DonateInfo to the ChargeItem_Donate_Master table by passing the table name, key column RID
 * and Shop_Name to the TableDAO base, which provides all of the class's behavior.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// [DAL] ChargeItem_Donate_Master
    /// </summary>
    public class Donate : TableDAO<DonateInfo>
    {
        public Donate() : base("ChargeItem_Donate_Master", "RID", "Shop_Name") { }
    }
}
