/*
 * Wraps a data-access object for backup operation log rows behind methods that delete one row by
 * ID, fetch one entity, list rows as a DataTable or as typed entities, count matching rows and
 * read a top-N slice. The constructor creates that data-access object, and each method passes its
 * ID, filter, order and paging values to it unchanged. Every method replaces any exception with a
 * plain Exception whose message is CODE_PATH, the method name and the original message, so the
 * original exception type and stack trace are not kept. The typed list methods first read a
 * DataTable, then map each row through the data-access row converter.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.FX.Core.Model;
using PRINENOR.Utils;

namespace PRINENOR.FX.Core.Business
{
    /// <summary>
    /// Read and delete access to backup operation logs; log rows are added only through
    /// DatabaseBackup, inside its transactions.
    /// </summary>
    public class DatabaseBackupOprLog
    {
        /// <summary>
        /// 代码路径，应用于跟踪系统错误
        /// </summary>
        private const string CODE_PATH = "Core.DatabaseBackupOprLog.";

        /// <summary>
        /// 数据库备份操作日志的操作类
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.DatabaseBackupOprLog databaseBackupOprLogObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DatabaseBackupOprLog()
        {
            // Each instance owns its own data-access object, and every method below goes through
            // this one field.
            databaseBackupOprLogObj = new PRINENOR.FX.Core.DataAccess.DatabaseBackupOprLog();
        }

        /// <summary>
        /// 删除数据库备份操作日志
        /// </summary>
        /// <param name="rID">数据库备份操作日志标识ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // errorMsg is always null on return; Delete reports its outcome only through the bool
            // from the data-access layer or by throwing.
            errorMsg = null;
            try
            {
                return databaseBackupOprLogObj.Delete(rID);
            }
            catch (System.Exception exp)
            {
                // Example: a failure with message X surfaces as
                // "Core.DatabaseBackupOprLog.Delete(...):X"; only the message text is carried
                // over, with no inner exception attached.
                throw new Exception(CODE_PATH + "Delete(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志实体对象
        /// </summary>
        /// <param name="rID">数据库备份操作日志标识ID</param>
        public DatabaseBackupOprLogInfo GetEntity(int rID)
        {
            try
            {
                return databaseBackupOprLogObj.GetEntity(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return databaseBackupOprLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志列表
        /// </summary>
        /// <param name="currPage">currPage</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are forwarded without any range check here, so zero or
                // negative values reach the data-access layer as given.
                return databaseBackupOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                // Both GetDataList overloads use the same "GetDataList(...)" label, so the message
                // alone does not show whether the paged overload failed.
                throw new Exception(CODE_PATH + "GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志的记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter text as GetDataList, so a count and a paged list can come
                // from one filter, e.g. 45 rows with pageSize 20 means 3 pages.
                return databaseBackupOprLogObj.GetDataListCnt(sqlFilter);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<DatabaseBackupOprLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = databaseBackupOprLogObj.GetDataList(sqlFilter, orderBy);
                // The mapping runs inside this try, so a mapping failure is wrapped twice, e.g.
                // "Core.DatabaseBackupOprLog.GetList(...):Core.DatabaseBackupOprLog.ConvertDataTableToEntityList(...):X".
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志列表
        /// </summary>
        /// <param name="currPage">currPage</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<DatabaseBackupOprLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same row mapping as the unpaged GetList, applied only to the rows of the
                // requested page.
                DataTable dtb = databaseBackupOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份操作日志前X条信息
        /// </summary>
        /// <param name="topNum">前X条</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum is passed through unchanged, with no range check in this method.
                return databaseBackupOprLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + exp.Message);
            }
        }

        #region 内部使用

        /// <summary>
        /// 将数据表对象转化成实体集合
        /// </summary>
        /// <param name="dtb">数据表</param>
        private List<DatabaseBackupOprLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // An empty table yields an empty list, never null; a null dtb throws at dtb.Rows
                // and is wrapped by the catch below.
                List<DatabaseBackupOprLogInfo> entityList = new List<DatabaseBackupOprLogInfo>();
                DatabaseBackupOprLogInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    // This instance is replaced by the conversion result on the next line.
                    entity = new DatabaseBackupOprLogInfo();
                    DataRow row = dtb.Rows[i];
                    // Uses the same data-access converter that the public ConvertDataRowToEntity
                    // exposes, so both paths build entities the same way.
                    entity = databaseBackupOprLogObj.ConvertDataRowToEntity(row);
                    // Rows are appended in table order, so the list keeps the order that orderBy
                    // produced.
                    entityList.Add(entity);
                }
                return entityList;
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 将数据行对像转化为实体对象
        /// </summary>
        /// <param name="row">数据行</param>
        public DatabaseBackupOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Lets a caller that already holds a DataRow, e.g. from GetDataList, map it to an
                // entity without a second query.
                return databaseBackupOprLogObj.ConvertDataRowToEntity(row);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + exp.Message);
            }
        }

        #endregion
    }
}
