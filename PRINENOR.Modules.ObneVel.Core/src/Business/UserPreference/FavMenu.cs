/*
 * Manages a user's favourite menu entries. Add refuses a second entry with the same user and full
 * menu name, then takes a SortIndex from the prefixed User_Custom_FavMenus table before inserting.
 * Delete, the sort and group update, and the queries forward to DataAccess.UserPreference.FavMenu.
 * A duplicate name comes back as false with errorMsg set, while data errors are rethrown as an
 * Exception prefixed with CODE_PATH and the method name. GetList maps the returned rows to
 * FavMenuInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.UserPreference;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.UserPreference
{
    /// <summary>
    /// “收藏的菜单”实体业务类
    /// </summary>
    public class FavMenu
    {
        #region 成员变量

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.FavMenu.";

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccess.UserPreference.FavMenu favMenuObj;

        #endregion

        #region 构造方法

        /// <summary>
        /// One data access object per instance, reused by every method.
        /// </summary>
        public FavMenu()
        {
            favMenuObj = new DataAccess.UserPreference.FavMenu();
        }

        #endregion

        #region 业务方法

        #region 新增方法

        /// <summary>
        /// Returns false with errorMsg set only when the name already exists. Otherwise the result
        /// is the data layer's Insert result. The caller's SortIndex on entity is overwritten.
        /// </summary>
        public bool Add(FavMenuInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Duplicates are judged by UserID plus MenuFullName; RID plays no part.
                if (ExistsByName(entity.UserID, entity.MenuFullName))
                {
                    errorMsg = "[" + entity.MenuFullName + "]已存在！";
                    return false;
                }
                // No sqlFilter is passed, because the overload with a filter is not used. The
                // value is therefore not limited to entity.UserID by this call. Table and column
                // names are built from DBConfig.Tb_Prefix.
                entity.SortIndex = DBUtils.GetMaxValue(DBConfig.Tb_Prefix + "User_Custom_FavMenus", "SortIndex", true);
                return favMenuObj.Insert(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.Add(...):" + e.Message);
            }
        } 

        #endregion

        #region 删除方法

        /// <summary>
        /// Deletes by RID alone. The result is the data layer's bool, and errorMsg is always null
        /// on return.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return favMenuObj.Delete(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.Delete(...):" + e.Message);
            }
        } 

        #endregion

        #region 更新方法

        /// <summary>
        /// Writes sortIndex and groupNum for the single entry identified by key. Reordering several
        /// entries takes one call per entry.
        /// </summary>
        public bool UpdateSortIndexAndGroupNum(int key, int sortIndex, string groupNum)
        {
            try
            {
                return favMenuObj.UpdateSortIndexAndGroupNum(key, sortIndex, groupNum);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.UpdateSortIndexAndGroupNum(...):" + e.Message);
            }
        } 

        #endregion

        #region 查询方法

        /// <summary>
        /// True when a row with rID exists, as reported by the data layer.
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return favMenuObj.ExistsByID(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.ExistsByID(...):" + e.Message);
            }
        }


        /// <summary>
        /// Used by Add before inserting. The match is on userID together with menuFulName.
        /// </summary>
        public bool ExistsByName(string userID, string menuFulName)
        {
            try
            {
                return favMenuObj.ExistsByName(userID, menuFulName);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.ExistsByName(...):" + e.Message);
            }
        }


        /// <summary>
        /// Single entry by RID, returned as the data layer gives it.
        /// </summary>
        public FavMenuInfo GetEntity(int rID)
        {
            try
            {
                return favMenuObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetEntity(...):" + e.Message);
            }
        }


        /// <summary>
        /// Raw table for sqlFilter and orderBy, passed through as text.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return favMenuObj.GetDataList(sqlFilter, orderBy);

            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged raw table; paging rules live in the data layer.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return favMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Row count for sqlFilter, to go with the paged queries.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return favMenuObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Same data layer call as GetDataList, with rows mapped to FavMenuInfo.
        /// </summary>
        public List<FavMenuInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = favMenuObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged counterpart of GetList above.
        /// </summary>
        public List<FavMenuInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = favMenuObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "FavMenu.GetList(...):" + e.Message);
            }
        } 

        #endregion

        #region 公共方法

        /// <summary>
        /// One FavMenuInfo per row, with DBNull columns skipped. MenuFullName, which Add checks for
        /// duplicates, is not among the columns copied here, so entities from GetList leave it at
        /// its default. A missing named column makes the DataRow indexer throw.
        /// </summary>
        private List<FavMenuInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<FavMenuInfo> entityList = new List<FavMenuInfo>();
            FavMenuInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new FavMenuInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);
                if (row["UserID"] != DBNull.Value)
                    entity.UserID = row["UserID"].ToString();
                if (row["MenuName"] != DBNull.Value)
                    entity.MenuName = row["MenuName"].ToString();
                if (row["DefaultPageURL"] != DBNull.Value)
                    entity.DefaultPageURL = row["DefaultPageURL"].ToString();
                if (row["SortIndex"] != DBNull.Value)
                    entity.SortIndex = Convert.ToInt32(row["SortIndex"]);
                if (row["GroupNum"] != DBNull.Value)
                    entity.GroupNum = row["GroupNum"].ToString();
                if (row["MenuIcon"] != DBNull.Value)
                    entity.MenuIcon = row["MenuIcon"].ToString();
                entityList.Add(entity);
            }
            return entityList;
        }
        
        #endregion

        #endregion
    }
}
