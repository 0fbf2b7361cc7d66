/*
 * Business layer for a user's favourite menu entries. Each method forwards to the data-access
 * FavMenu held in favMenuObj and rethrows any failure as a new Exception whose message is
 * CODE_PATH, the method name and the inner message. Add has its own logic: it rejects a duplicate
 * menu name for the same user, then assigns a sort index computed over the whole favourites table
 * before inserting. UpdateSortIndexAndGroupNum reorders entries or moves them between groups
 * afterwards. Entity lists are built here by reading named columns from the DataTable returned by
 * the data layer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Business.UserPreference;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Model.UserPreference;

namespace PRINENOR.FX.Core.Business.UserPreference
{
    public class FavMenu
    {
        /// <summary>
        /// 代码路径，应用于跟踪系统错误
        /// </summary>
        private const string CODE_PATH = "Core.FavMenu.";

        /// <summary>
        /// 数据库相关表的操作类
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.UserPreference.FavMenu favMenuObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FavMenu()
        {
            // A single data-access object is created per business instance and shared by all of
            // its methods.
            favMenuObj = new PRINENOR.FX.Core.DataAccess.UserPreference.FavMenu();
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Add(FavMenuInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is set only on the duplicate path; every other failure is reported by
            // throwing.
            errorMsg = null;
            try
            {
                // Duplicates are detected by user and full menu name together, so two users may
                // each favourite the same menu but one user cannot add it twice; that case returns
                // false with errorMsg naming the menu in brackets.
                if (ExistsByName(entity.UserID, entity.MenuFullName))
                {
                    errorMsg = "[" + entity.MenuFullName + "]已存在！";
                    return false;
                }
                // Any SortIndex supplied by the caller is overwritten. GetMaxValue runs over the
                // whole prefixed User_Custom_FavMenus table with no filter by user, and
                // autoGetNextValue is passed as true, so the index comes from every user's
                // entries, not just this user's.
                entity.SortIndex = PRINENOR.FX.Core.Business.DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "User_Custom_FavMenus", "SortIndex", true);//自动获取下一个顺次序号
                return favMenuObj.Insert(entity);
            }
            catch (System.Exception exp)
            {
                // CODE_PATH already ends in "FavMenu.", so messages read
                // Core.FavMenu.FavMenu.Add(...): followed by the inner message.
                throw new Exception(CODE_PATH + "FavMenu.Add(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">标识ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Delete performs no existence check of its own: the data layer's boolean is returned
            // directly, and errorMsg is always null.
            errorMsg = null;
            try
            {
                return favMenuObj.Delete(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.Delete(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 更新排序号
        /// </summary>
        /// <param name="key">标识ID</param>
        /// <param name="sortIndex">排序号</param>
        /// <param name="groupNum">所属组号</param>
        public bool UpdateSortIndexAndGroupNum(int key, int sortIndex, string groupNum)
        {
            try
            {
                // Sort index and group number are written together for the row identified by key;
                // groupNum is a string, matching the GroupNum column read back in
                // ConvertDataTableToEntityList.
                return favMenuObj.UpdateSortIndexAndGroupNum(key, sortIndex, groupNum);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.UpdateSortIndexAndGroupNum(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 判断某记录是否存在
        /// </summary>
        /// <param name="rID">标识ID</param>
        public bool ExistsByID(int rID)
        {
            try
            {
                return favMenuObj.ExistsByID(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.ExistsByID(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 判断某记录是否存在
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="menuFulName">菜单全称</param>
        public bool ExistsByName(string userID, string menuFulName)
        {
            try
            {
                return favMenuObj.ExistsByName(userID, menuFulName);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.ExistsByName(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="rID">标识ID</param>
        public FavMenuInfo GetEntity(int rID)
        {
            try
            {
                return favMenuObj.GetEntity(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return favMenuObj.GetDataList(sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表(支持分页)
        /// </summary>
        /// <param name="currPage">在当前分页下要查询的页码</param>
        /// <param name="pageSize">在当前分页下的页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return favMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return favMenuObj.GetDataListCnt(sqlFilter);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<FavMenuInfo> GetList(string sqlCondition, String orderBy)
        {
            try
            {
                // Same query as GetDataList with the same arguments; only the conversion to
                // entities differs.
                DataTable dtb = favMenuObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表(支持分页)
        /// </summary>
        /// <param name="currPage">在当前分页下要查询的页码</param>
        /// <param name="pageSize">在当前分页下的页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<FavMenuInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values pass straight to the data layer, which decides which rows make up
                // the page.
                DataTable dtb = favMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetList(...):" + exp.Message);
            }
        }


        #region 内部使用

        /// <summary>
        /// 将数据表对象转化成实体集合
        /// </summary>
        /// <param name="dtb">数据表</param>
        private List<FavMenuInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // This method has no try/catch: a column missing from the table throws from the
            // DataRow indexer, and the calling GetList wraps that exception with its own CODE_PATH
            // message.
            List<FavMenuInfo> entityList = new List<FavMenuInfo>();
            FavMenuInfo entity = null;
            // Rows keep the orderBy order of the query; an empty table yields an empty list rather
            // than null.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new FavMenuInfo();
                DataRow row = dtb.Rows[i];
                // Each column is compared with DBNull before conversion, so a NULL leaves the
                // property at the value a new FavMenuInfo starts with, instead of failing in
                // Convert or turning into an empty string.
                if (row["RID"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric value or numeric text and throws on
                    // overflow or on text that is not a number.
                    entity.RID = System.Convert.ToInt32(row["RID"]);
                }
                if (row["UserID"] != System.DBNull.Value)
                {
                    entity.UserID = row["UserID"].ToString();
                }
                if (row["MenuName"] != System.DBNull.Value)
                {
                    entity.MenuName = row["MenuName"].ToString();
                }
                if (row["DefaultPageURL"] != System.DBNull.Value)
                {
                    entity.DefaultPageURL = row["DefaultPageURL"].ToString();
                }
                if (row["SortIndex"] != System.DBNull.Value)
                {
                    entity.SortIndex = System.Convert.ToInt32(row["SortIndex"]);
                }
                if (row["GroupNum"] != System.DBNull.Value)
                {
                    entity.GroupNum = row["GroupNum"].ToString();
                }
                if (row["MenuIcon"] != System.DBNull.Value)
                {
                    entity.MenuIcon = row["MenuIcon"].ToString();
                }

                // Only seven columns are mapped, so other properties such as MenuFullName keep
                // their defaults in entities built here.
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion
    }
}
