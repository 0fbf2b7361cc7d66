/*
 * Business layer for database backup records. Each public method forwards to the data-access
 * DatabaseBackup held in databaseBackupObj. Any exception is rethrown as a new Exception whose
 * message is CODE_PATH, then the method name, then the inner message. Add and Delete each open a
 * TransactionWrapper, call BeginTrans, and pass tw.Transaction to both the backup-table write and
 * an insert into the backup operation log; they call Complete only after both succeed, so a
 * failure in either rolls back both rows. Delete also removes the backup file from disk within
 * that sequence. List methods return either the raw DataTable or entities built row by row through
 * the data-access ConvertDataRowToEntity.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model;
using PRINENOR.Utils;
using PRINENOR.FX.Core.DataAccess;

namespace PRINENOR.FX.Core.Business
{
    public class DatabaseBackup
    {
        /// <summary>
        /// 代码路径，应用于跟踪系统错误
        /// </summary>
        private const string CODE_PATH = "Core.DatabaseBackup.";

        /// <summary>
        /// 数据库相关表的操作类
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.DatabaseBackup databaseBackupObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DatabaseBackup()
        {
            // Each business instance gets its own data-access object, and every method here goes
            // through it, while the log writes in Add and Delete create a fresh
            // DatabaseBackupOprLog each time.
            databaseBackupObj = new PRINENOR.FX.Core.DataAccess.DatabaseBackup();
        }

        /// <summary>
        /// 添加数据库备份记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Add(DatabaseBackupInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is always left null in Add; failure is reported only by throwing, never by
            // returning false.
            errorMsg = null;
            try
            {
                // The transaction spans the backup insert and the log insert, so both rows are
                // kept or neither is.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // A false return from Insert is turned into an exception so that the catch
                        // below rolls back instead of committing.
                        if (!databaseBackupObj.Insert(entity, tw.Transaction))
                        {
                            throw new Exception("添加数据库备份记录失败！");
                        }
                        //记录操作日志
                        DatabaseBackupOprLogInfo oprLogInfo = new DatabaseBackupOprLogInfo();
                        oprLogInfo.Operator_Code = entity.Operator_Code;
                        oprLogInfo.Operator_Name = entity.Operator_Name;
                        // The description names the backed-up database and the .bak path so the
                        // log entry can be matched to the file on disk.
                        oprLogInfo.Opr_Desc = "备份数据库：" + entity.Backup_Database_Name + "，备份路径：" + entity.Backup_Path;
                        oprLogInfo.Opr_IP = Utils.Net.GetClientIP();
                        // The log date is copied from the backup record rather than read from the
                        // clock, so both rows carry the same time.
                        oprLogInfo.Opr_Date = entity.Backup_Date;
                        if (!(new PRINENOR.FX.Core.DataAccess.DatabaseBackupOprLog()).Insert(oprLogInfo, tw.Transaction))
                        {
                            throw new Exception("记录数据库备份操作日志失败！");
                        }
                        // Complete is reached only after both inserts succeed; returning true from
                        // inside the using still lets the wrapper be disposed on the way out.
                        tw.Complete();
                        return true;
                    }
                    catch (System.Exception)
                    {
                        // Rollback undoes whichever insert already ran, and the bare throw passes
                        // the original exception on to the outer catch.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (System.Exception exp)
            {
                // Only the message is carried over: the new Exception is built from text alone
                // with no inner exception, so the original exception type and stack trace are not
                // passed on.
                throw new Exception(CODE_PATH + "Add(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 删除数据库备份
        /// </summary>
        /// <param name="rID">数据库备份标识ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Delete(int rID, string operatorCode, string operatorName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            // The record is read before any transaction is opened, because its Backup_Path and
            // Backup_Database_Name are needed for the file delete and the log text.
            DatabaseBackupInfo entity = GetEntity(rID);
            // A null entity or one whose RID is 0 is treated as already deleted; this is the only
            // path in the class that returns false with errorMsg set.
            if (entity == null || entity.RID == 0)
            {
                errorMsg = "该备份不存在或已删除！";
                return false;
            }
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // The row is deleted first inside the transaction, so if that fails the
                        // method stops before the file is touched.
                        if (!databaseBackupObj.Delete(rID, tw.Transaction))
                        {
                            throw new Exception("删除数据库备份失败！");
                        }
                        //根据备份保存路径删除对应的.bak文件
                        if (File.Exists(entity.Backup_Path))
                        {
                            File.Delete(entity.Backup_Path);
                        }
                        //记录操作日志
                        DatabaseBackupOprLogInfo oprLogInfo = new DatabaseBackupOprLogInfo();
                        // Operator details come from the caller's parameters, not from the stored
                        // record, so the log names who performed the deletion.
                        oprLogInfo.Operator_Code = operatorCode;
                        oprLogInfo.Operator_Name = operatorName;
                        oprLogInfo.Opr_Desc = "删除数据库[" + entity.Backup_Database_Name + "]的备份：" + entity.Backup_Path;
                        oprLogInfo.Opr_IP = Utils.Net.GetClientIP();
                        // Unlike Add, the log date here is the current time of the deletion.
                        oprLogInfo.Opr_Date = DateTime.Now;
                        if (!(new PRINENOR.FX.Core.DataAccess.DatabaseBackupOprLog()).Insert(oprLogInfo, tw.Transaction))
                        {
                            throw new Exception("记录数据库备份操作日志失败！");
                        }
                        tw.Complete();
                        return true;
                    }
                    catch (System.Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 更新数据库备份信息
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其他系统参数</param>
        public bool Update(DatabaseBackupInfo entity, string oldName, out string errorMsg, params object[] args)
        {

            // Update writes the entity directly, with no transaction and no log entry; errorMsg
            // stays null, and failure shows as a false return or an exception.
            errorMsg = null;
            try
            {
                return databaseBackupObj.Update(entity);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "Update(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 判断某数据库备份记录是否存在
        /// </summary>
        /// <param name="rID">数据库备份标识ID</param>
        public bool ExistsByID(int rID)
        {
            try
            {
                return databaseBackupObj.ExistsByID(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 判断某数据库备份记录是否存在
        /// </summary>
        /// <param name="backup_Database_Name">数据库名称</param>
        public bool ExistsByName(string backup_Database_Name)
        {
            try
            {
                return databaseBackupObj.ExistsByName(backup_Database_Name);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取某数据库备份实体对象
        /// </summary>
        /// <param name="rID">数据库备份标识ID</param>
        public DatabaseBackupInfo GetEntity(int rID)
        {
            try
            {
                return databaseBackupObj.GetEntity(rID);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return databaseBackupObj.GetDataList(sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份列表
        /// </summary>
        /// <param name="currPage">在当前分页下要查询的页码</param>
        /// <param name="pageSize">在当前分页下的页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are forwarded unchanged; how currPage and pageSize map to rows is
                // decided by the data layer.
                return databaseBackupObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份的记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return databaseBackupObj.GetDataListCnt(sqlFilter);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// /// <param name="orderBy">排序条件</param>
        public List<DatabaseBackupInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // GetList runs the same query as GetDataList and only converts the rows, so filter
                // and order behave identically in both.
                DataTable dtb = databaseBackupObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份集合
        /// </summary>
        /// <param name="currPage">在当前分页下要查询的页码</param>
        /// <param name="pageSize">在当前分页下的页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<DatabaseBackupInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = databaseBackupObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份前X条信息
        /// </summary>
        /// <param name="topNum">前X条</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// /// <param name="orderBy">排序条件</param>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return databaseBackupObj.GetTopXDataList(topNum, sqlFilter, orderBy);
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
        private List<DatabaseBackupInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<DatabaseBackupInfo> entityList = new List<DatabaseBackupInfo>();
                DatabaseBackupInfo entity = null;
                // Rows are converted in table order, so the list keeps the orderBy order; an empty
                // table gives an empty list, never null.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new DatabaseBackupInfo();
                    DataRow row = dtb.Rows[i];
                    entity = databaseBackupObj.ConvertDataRowToEntity(row);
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
        public DatabaseBackupInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // This public converter is the same one the list methods use, so single rows and
                // lists produce identical entities.
                return databaseBackupObj.ConvertDataRowToEntity(row);
            }
            catch (System.Exception exp)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + exp.Message);
            }
        }

        #endregion
    }
}
