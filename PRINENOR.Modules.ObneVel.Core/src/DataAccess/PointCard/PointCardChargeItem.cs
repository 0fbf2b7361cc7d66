/*
 * Gives the point-card item table a bulk delete that removes every item row of one card inside the
 * caller's transaction.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard
{
    /// <summary>
    /// [DAL] 计次卡包含的项目 PointCard_ChargeItems
    /// </summary>
    public class PointCardChargeItem : TableDAO<PointCardChargeItemInfo>
    {
        public PointCardChargeItem() : base("PointCard_ChargeItems", "RID", "Item_Name") { }

        public bool DeleteByMasterID(string pointCard_ID, SqlTransaction trans)
        {
            // Any non-negative affected count returns true, so a card with no item rows still
            // reports success.
            return Execute("DELETE FROM " + TableName + " WHERE PointCard_ID=@PointCard_ID", trans, Param("PointCard_ID", pointCard_ID)) >= 0;
        }
    }
}
