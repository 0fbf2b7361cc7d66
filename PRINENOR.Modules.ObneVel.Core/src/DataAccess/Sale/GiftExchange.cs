/*
 * Binds the shared TableDAO base to Gift_Exchange_Master, passing RID and Shop_Name as its column
 * names, and adds a gift listing query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale
{
    /// <summary>
    /// [DAL] Gift_Exchange_Master
    /// </summary>
    public class GiftExchange : TableDAO<GiftExchangeInfo>
    {
        public GiftExchange() : base("Gift_Exchange_Master", "RID", "Shop_Name") { }
            /// <summary>可兑换的礼品（礼品资料连同库存）</summary>
        public DataTable GetDataListForExchange(string sqlFilter, string orderBy)
        {
            // The LEFT JOIN keeps gifts that have no Gift_Stock row, with null Shop_Code and
            // Stock_Quantity; a gift stocked in several shops appears once per stock row.
            return Query("SELECT g.*,s.Shop_Code,s.Stock_Count AS Stock_Quantity FROM " + Tb_Prefix + "Gift_Dict g LEFT JOIN " + Tb_Prefix + "Gift_Stock s ON g.Item_Code=s.Item_Code"
                + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
