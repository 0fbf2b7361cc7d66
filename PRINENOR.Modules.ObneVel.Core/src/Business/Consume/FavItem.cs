/*
 * Business layer for a shop's favourite items: adding one without duplicates, deleting by key,
 * reordering, and listing. Add first queries existing favourites through this class's own
 * GetDataList with a shop-and-item filter, then takes a sort index from DBUtils and inserts. The
 * other methods each forward one call to the data-access object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume
{
    /// <summary>
    /// 收藏商品(FavItem业务逻辑层)
    /// </summary>
    public class FavItem
    {
        //代码路径
        private const string CODE_PATH = "Core.FavItem.";

        /// <summary>
        /// Single data-access object behind every method here, created in the constructor.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.FavItem favItemObj;

        public FavItem()
        {
            favItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.FavItem();
        }

        /// <summary>
        /// 添加门店收藏商品记录
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <param name="itemCode">商品编码</param>
        /// <returns>成功为true，反之为false</returns>
        public bool Add(string shopCode, string itemCode)
        {
            try
            {
                // Both codes pass through EscapeSqlLiteral before being placed in the filter, so a
                // code A'1 appears as 'A''1'. The f. prefix has to match the alias used in the
                // data-access query.
                DataTable dtb = this.GetDataList("f.Shop_Code='" + EscapeSqlLiteral(shopCode) + "' AND f.Item_Code='" + EscapeSqlLiteral(itemCode) + "'", "f.RID ASC");
                if (dtb != null && dtb.Rows.Count > 0)
                {
                    // An existing row for the same shop and item makes Add return false without
                    // inserting. A false result from Add can therefore mean "already present" as
                    // well as a failed insert.
                    return false;//退出
                }
                // The new row's Sort_Index is the value DBUtils.GetMaxValue returns for that
                // column of the table named by DBConfig.Tb_Prefix plus "Charge_FavItems".
                int sortIndex = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Charge_FavItems", "Sort_Index", true);
                return favItemObj.Insert(shopCode, itemCode, sortIndex);
                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // A null value becomes an empty string, and each single quote is doubled, so "A'B"
            // becomes "A''B". No other character is changed.
            return (value ?? string.Empty).Replace("'", "''");
        }
        
        /// <summary>
        /// 根据主记录键值删除门店收藏商品记录
        /// </summary>
        /// <param name="RID">门店收藏商品记录键值</param>
        /// <returns>成功为true，反之为false</returns>
        public bool Delete(int RID)
        {
            try
            {
                return this.favItemObj.Delete(RID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据键值更新排序
        /// </summary>
        /// <param name="RID">键值</param>
        /// <param name="sortIndex">排序</param>
        /// <returns>成功为true，反之为false</returns>
        public bool UpdateSortIndex(int RID, int sortIndex)
        {
            try
            {
                // This writes sortIndex for the row RID only; this layer adjusts no ordering
                // across other rows.
                return favItemObj.UpdateSortIndex(RID, sortIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.UpdateSortIndex(...):" + ex.Message);
            }
        }
        
        /// <summary>
        ///得到FavItem表的其中一页符合查询条件的记录
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>FavItem表的其中一页符合查询条件的记录</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Add uses this for its duplicate check, and outside callers use it too; sqlFilter
                // and orderBy go to the data-access layer unchanged.
                return this.favItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.GetDataList(...):" + ex.Message);
            }
        }
    }
}
