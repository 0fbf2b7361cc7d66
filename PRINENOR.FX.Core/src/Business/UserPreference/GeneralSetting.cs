/*
 * Serves per-user key/value setting records by forwarding add, delete, update, existence,
 * single-entity, list and count calls to a data-access object created in the constructor. Filter
 * and order text pass through unchanged, and every public method replaces any exception with a
 * plain Exception whose message starts with CODE_PATH followed by the class and method name. The
 * typed GetList overloads read a DataTable and map each row here, copying the RID, UserID,
 * Item_Key and Item_Value columns and skipping NULLs. The nested Keys class holds Item_Key
 * constants, currently one.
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
    /// <summary>
    /// Business access to per-user key/value settings; no operation here runs inside a transaction.
    /// </summary>
    public class GeneralSetting
    {
        /// <summary>
        /// 代码路径，应用于跟踪系统错误
        /// </summary>
        private const string CODE_PATH = "Core.GeneralSetting.";

        /// <summary>
        /// 数据库相关表的操作类
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.UserPreference.GeneralSetting generalSettingObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public GeneralSetting()
        {
            // Each instance owns its own data-access object, and every method below goes through
            // this one field.
            generalSettingObj = new PRINENOR.FX.Core.DataAccess.UserPreference.GeneralSetting();
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Add(GeneralSettingInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is always null on return; success or failure comes back only as the bool
            // from Insert or as an exception.
            errorMsg = null;
            try
            {
                // Insert is called directly, with no existence check on UserID and Item_Key first,
                // unlike FavMenu.Add, which rejects a duplicate menu name before inserting.
                return generalSettingObj.Insert(entity);
            }
            catch (System.Exception exp)
            {
                // CODE_PATH already ends with "GeneralSetting.", so the message reads
                // "Core.GeneralSetting.GeneralSetting.Add(...):" followed by the original message,
                // with no inner exception attached.
                throw new Exception(CODE_PATH + "GeneralSetting.Add(...):" + exp.Message);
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
            errorMsg = null;
            try
            {
                return generalSettingObj.Delete(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.Delete(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 更新记录信息
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Update(GeneralSettingInfo entity, string oldName, out string errorMsg, params object[] args)
        {

            errorMsg = null;
            try
            {
                // The whole entity is handed to the data-access Update as it is; no field is
                // checked or changed in this method.
                return generalSettingObj.Update(entity);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.Update(...):" + exp.Message);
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
                // Existence is checked by RID only; this class has no lookup by UserID and
                // Item_Key.
                return generalSettingObj.ExistsByID(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.ExistsByID(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="rID">标识ID</param>
        public GeneralSettingInfo GetEntity(int rID)
        {
            try
            {
                return generalSettingObj.GetEntity(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetEntity(...):" + exp.Message);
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
                return generalSettingObj.GetDataList(sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetDataList(...):" + exp.Message);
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
                // currPage and pageSize are forwarded without range checks, so zero or negative
                // values reach the data-access layer as given.
                return generalSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                // Shares its label with the unpaged overload, so the message does not show which
                // overload failed.
                throw new Exception(CODE_PATH + "GeneralSetting.GetDataList(...):" + exp.Message);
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
                // Takes the same filter text as GetDataList, so a count and a paged list can come
                // from one filter, e.g. 45 rows with pageSize 20 means 3 pages.
                return generalSettingObj.GetDataListCnt(sqlFilter);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<GeneralSettingInfo> GetList(string sqlCondition, String orderBy)
        {
            // sqlCondition and orderBy are passed through unchanged as SQL text.
            try
            {
                DataTable dtb = generalSettingObj.GetDataList(sqlCondition, orderBy);
                // The mapping runs inside this try, so a missing column or an unconvertible RID
                // surfaces as a "GetList(...)" error.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取列表(支持分页)
        /// </summary>
        /// <param name="currPage">在当前分页下要查询的页码</param>
        /// <param name="pageSize">在当前分页下的页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<GeneralSettingInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = generalSettingObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same mapping as the unpaged GetList, applied only to the rows of the requested
                // page.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GeneralSetting.GetList(...):" + exp.Message);
            }
        }

        #region 内部使用

        /// <summary>
        /// 将数据表对象转化成实体集合
        /// </summary>
        /// <param name="dtb">数据表</param>
        private List<GeneralSettingInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null; a null table throws at dtb.Rows, and
            // the calling GetList wraps that exception.
            List<GeneralSettingInfo> entityList = new List<GeneralSettingInfo>();
            GeneralSettingInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity for each row means a NULL column cannot carry over a value from the
                // previous row.
                entity = new GeneralSettingInfo();
                DataRow row = dtb.Rows[i];
                // Indexing by column name throws ArgumentException when the table has no such
                // column, so every result passed here must include RID, UserID, Item_Key and
                // Item_Value.
                if (row["RID"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 accepts any convertible numeric type, e.g. a decimal 12
                    // becomes 12, and throws OverflowException for values outside the int range.
                    entity.RID = System.Convert.ToInt32(row["RID"]);
                }
                if (row["UserID"] != System.DBNull.Value)
                {
                    entity.UserID = row["UserID"].ToString();
                }
                if (row["Item_Key"] != System.DBNull.Value)
                {
                    entity.Item_Key = row["Item_Key"].ToString();
                }
                if (row["Item_Value"] != System.DBNull.Value)
                {
                    // The value is read through ToString, so a non-text column becomes its string
                    // form, e.g. a numeric 1 becomes "1".
                    entity.Item_Value = row["Item_Value"].ToString();
                }
                // Entities are appended in table order, so the list keeps the order that orderBy
                // produced.
                entityList.Add(entity);
            }
            return entityList;
        }

        #endregion

        #region 常量
        /// <summary>
        /// Item_Key values for settings; keep them stable because they are compared with the keys
        /// stored in the database.
        /// </summary>
        public class Keys
        {
            /// <summary>
            /// 启用个人配置的桌面快捷菜单
            /// </summary>
            public const string ENABLE_CUSTOM_FAVMENU = "1";
        }
        #endregion
    }
}
