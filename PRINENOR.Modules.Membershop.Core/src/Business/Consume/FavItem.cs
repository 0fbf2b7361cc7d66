/*
 * Business layer over the favourites data-access object: each method forwards to one shared
 * FavItem data object and rewraps any exception so its message starts with CODE_PATH and a method
 * label. Add first queries through GetDataList for an existing row with the same shop and item
 * code and returns false if one is found. Otherwise it takes a sort index from DBUtils.GetMaxValue
 * and inserts. Delete, UpdateSortIndex and GetDataList pass their arguments through unchanged.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.Modules.Membershop.Core.DataAccess.Consume;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
    /// <summary>
    /// 收藏项目
    /// </summary>
    public class FavItem
    {
        /// <summary>
        /// Prefix put in front of every rewrapped exception message, so the text shows which
        /// business class raised it; only the inner Message is kept, not its type or stack.
        /// </summary>
        private const string CODE_PATH = "Core.FavItem.";

        /// <summary>
        /// Created once in the constructor and used by every method of this instance.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Consume.FavItem favItemObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FavItem()
        {
            favItemObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Consume.FavItem();
        }

        /// <summary>
        /// 添加收藏
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <param name="itemCode">项目编码</param>
        /// <returns>成功状态</returns>
        public bool Add(string shopCode, string itemCode)
        {

            // Codes are placed inside quoted SQL literals, so single quotes are doubled (O'K
            // becomes O''K) and null becomes an empty string before the duplicate lookup.
            try
            {
                //先检查该收藏项在系统内是否已存在（防止重复）

                DataTable dtb = this.GetDataList("f.Shop_Code='" + (shopCode ?? "").Replace("'", "''") + "' AND f.Item_Code='" + (itemCode ?? "").Replace("'", "''") + "'", "f.RID ASC");

                // An existing shop and item pair is reported as false rather than an exception, so
                // callers must check the return value to tell a duplicate from a successful
                // insert.
                if (dtb != null && dtb.Rows.Count > 0)
                {
                    return false;
                }

                //添加到数据库

                int sortIndex = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "Charge_FavItems", "Sort_Index", true);

                // The sort index from GetMaxValue on the Sort_Index column of Charge_FavItems is
                // passed to Insert unchanged, and Insert's result becomes the method's result.
                return favItemObj.Insert(shopCode, itemCode, sortIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除（收藏）
        /// </summary>
        /// <param name="RID">记录ID</param>
        /// <returns>成功状态</returns>
        public bool Delete(int RID)
        {
            try
            {
                return favItemObj.Delete(RID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新收藏的排序指数
        /// </summary>
        /// <returns>成功状态</returns>
        public bool UpdateSortIndex(int RID, int sortIndex)
        {
            try
            {
                return favItemObj.UpdateSortIndex(RID, sortIndex);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.UpdateSortIndex(...):" + ex.Message);
            }
        }

        /***********************************
         * 获取列表
         * ********************************/

        /// <summary>
        /// 获取满足指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">限定条件SQL语句</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter,string orderBy)
        {
            try
            {
                // sqlFilter is spliced into SQL as raw text, so a caller that builds it from input
                // must escape quotes itself, as Add does.
                return favItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.GetDataList(...):" + ex.Message);
            }
        }
    }
}
