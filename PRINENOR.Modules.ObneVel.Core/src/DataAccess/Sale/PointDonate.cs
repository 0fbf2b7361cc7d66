/*
 * Binds the shared TableDAO base to the Point_Donate table, with RID and Name as its column names,
 * and adds nothing else.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale
{
    /// <summary>
    /// [DAL] Point_Donate
    /// </summary>
    public class PointDonate : TableDAO<PointDonateInfo>
    {
        public PointDonate() : base("Point_Donate", "RID", "Name") { }
    }
}
