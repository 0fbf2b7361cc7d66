/*
 * Data access for the PointCards table, with every operation inherited from TableDAO, keyed by
 * PointCard_ID with PointCard_Name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard
{
    /// <summary>
    /// [DAL] PointCards
    /// </summary>
    public class PointCard : TableDAO<PointCardInfo>
    {
        public PointCard() : base("PointCards", "PointCard_ID", "PointCard_Name") { }
    }
}
