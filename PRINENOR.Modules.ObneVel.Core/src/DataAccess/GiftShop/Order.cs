/*
 * Data access for the GiftShop_Orders table, built on the generic TableDAO base. Each of the two
 * methods changes columns of one order, found by its RID, inside the caller's transaction. Each
 * returns true only when at least one row was updated.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
    /// <summary>
    /// [DAL] GiftShop_Orders
    /// </summary>
    public class Order : TableDAO<OrderInfo>
    {
        public Order() : base("GiftShop_Orders", "RID", "Order_No") { }
            public bool UpdateShipInfo(int key, string expressCompanyCode, string expressCompanyName, string trackingNo, SqlTransaction trans)
        {
            // All three shipping values and the key are bound as parameters. Only the base's
            // TableName is spliced into the SQL text, so a false result simply means no row had
            // that RID.
            return Execute("UPDATE " + TableName + " SET Express_Company_Code=@Express_Company_Code,Express_Company_Name=@Express_Company_Name,TrackingNo=@TrackingNo WHERE RID=@RID", trans,
                Param("Express_Company_Code", expressCompanyCode), Param("Express_Company_Name", expressCompanyName), Param("TrackingNo", trackingNo), Param("RID", key)) > 0;
        }

        /// <summary>An order's status is its Order_Status column.</summary>
        public bool UpdateStatus(int key, string value, SqlTransaction trans)
        {
            return SetColumn(key, "Order_Status", value, trans);
        }
    }
}
