/*
 * Keeps favourite charge item codes per shop with a sort index in Charge_FavItems, and lists them
 * joined to the ChargeItem_Dict item records.
 */
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Consume
{
    /// <summary>
    /// [DAL] 收银常用项目 Charge_FavItems
    /// </summary>
    public class FavItem : TableDAO<object>
    {
        public FavItem() : base("Charge_FavItems", "RID", "Item_Code") { }

        public bool Insert(string shopCode, string itemCode, int sortIndex)
        {
            // Null is passed as the transaction, so each insert commits on its own.
            return Execute("INSERT INTO " + TableName + "(Shop_Code,Item_Code,Sort_Index) VALUES(@Shop_Code,@Item_Code,@Sort_Index)", null,
                Param("Shop_Code", shopCode), Param("Item_Code", itemCode), Param("Sort_Index", sortIndex)) > 0;
        }

        /// <summary>常用项目连同项目资料</summary>
        public new DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // The inner join drops favourites whose Item_Code has no dictionary row. The filter
            // and orderBy must use the aliases f and d, for example "f.Shop_Code='S1'" with
            // "f.Sort_Index".
            return Query("SELECT d.Item_Type,d.Category_Code,d.Item_Code,d.Item_Name,d.Unit,d.Price,d.Member_Discount,f.Sort_Index,f.RID FROM " + TableName + " f INNER JOIN "
                + Tb_Prefix + "ChargeItem_Dict d ON f.Item_Code=d.Item_Code" + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
