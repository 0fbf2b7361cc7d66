/*
 * Forwards create, delete, single-record, list, paged-list, count and top-N queries for database
 * backup download log records to one data-access object, and adds no rules of its own. Every
 * public method wraps its call in a try block and rethrows any failure as a plain
 * System.Exception. That exception's message is CODE_PATH, then the method name, then the original
 * message, so callers get one exception type with a readable origin. The GetList overloads fetch a
 * DataTable through the same data-access queries as GetDataList. They then turn each row into an
 * entity through the data-access converter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core.DataAccess;
using PRINENOR.FX.Core.Model;

namespace PRINENOR.FX.Core.Business
{
    /// <summary>
    /// 数据库备份文件下载日志业务访问层类。
    /// </summary>
    public class DatabaseBackupDownloadLog
    {
        /// <summary>
        /// 程序代码文件路径（供捕获错误使用）。
        /// </summary>
        private const string CODE_PATH = "Core.DatabaseBackupDownloadLog.";

        #region 字段...

        /// <summary>
        /// Created once per instance and used by every method of the class, so each new business
        /// object brings its own data-access object.
        /// </summary>
        private PRINENOR.FX.Core.DataAccess.DatabaseBackupDownloadLog databaseBackupDownloadLogObj;

        #endregion

        #region 构造函数...

        /// <summary>
        /// 构造
        /// </summary>
        public DatabaseBackupDownloadLog()
        {
            // Built here rather than on first use, so no method has to check it for null.
            databaseBackupDownloadLogObj = new PRINENOR.FX.Core.DataAccess.DatabaseBackupDownloadLog();
        }

        #endregion

        #region 添加、删除、修改...

        /// <summary>
        /// 添加一个数据库备份文件下载日志信息。
        /// </summary>
        /// <param name="entity">数据库备份文件下载日志信息实体。</param>
        /// <returns>如果添加成功，则为true，否则为false。</returns>
        public bool Add(DatabaseBackupDownloadLogInfo entity)
        {
            try
            {
                return databaseBackupDownloadLogObj.Insert(entity);
            }
            catch (Exception e)
            {
                // Only the message text of the caught exception goes into the new one; a failure
                // whose message is "timeout" surfaces as
                // "Core.DatabaseBackupDownloadLog.Add(...):timeout".
                throw new Exception(CODE_PATH + "Add(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据数据记录编号删除对应的数据库备份文件下载日志信息（一个即可）。
        /// </summary>
        /// <param name="rID">数据记录编号（如果＝0则返回false）。</param>
        /// <param name="errorMsg">删除失败时的错误原因（成功时为null）。</param>
        /// <param name="args">特殊参数（当前未定义）。</param>
        /// <returns>如果删除成功，则为true，否则为false。</returns>
        public bool Delete(
             int rID, out string errorMsg, params object[] args)
        {
            // Assigned before the try so the out parameter is set on every return path; this
            // method never sets it to any other value, so callers learn of failure only from a
            // false result or an exception.
            errorMsg = null;

            try
            {
                // Whatever the data-access Delete returns for rID, including for 0, is passed
                // straight back as the result.
                return databaseBackupDownloadLogObj.Delete(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + e.Message);
            }
        }

        #endregion

        #region 实体操作...

        /// <summary>
        /// 根据数据记录编号获取对应的数据库备份文件下载日志信息的实体。
        /// </summary>
        /// <param name="rID">数据记录编号（如果＝0则会引发参数错误异常）。</param>
        /// <returns>返回实体。如果出错则会抛出 System.Exception 异常。</returns>
        public DatabaseBackupDownloadLogInfo GetEntity(int rID)
        {
            try
            {
                // Any exception from the data-access call, including its own check on rID, is
                // rewrapped with the GetEntity prefix.
                return databaseBackupDownloadLogObj.GetEntity(rID);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + e.Message);
            }
        }

        #endregion

        #region 列表操作...

        /// <summary>
        /// 获取数据库备份文件下载日志信息列表。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回数据库备份文件下载日志信息列表（包括记录集）。如果出错则会抛出 System.Exception 异常。</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed on as text without any change here, so what the
                // caller writes is exactly what the data-access query receives.
                return databaseBackupDownloadLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份文件下载日志信息分页列表。
        /// </summary>
        /// <param name="currPage">当前页码。</param>
        /// <param name="pageSize">页面尺寸。</param>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回数据库备份文件下载日志信息列表（包括记录集）。如果出错则会抛出 System.Exception 异常。</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page numbering and the meaning of pageSize are decided by the data-access
                // method; this overload only forwards them with the same filter and sort text as
                // the unpaged version.
                return databaseBackupDownloadLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份文件下载日志信息记录条数。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <returns>返回数据库备份文件下载日志信息记录条数。如果出错则会抛出 System.Exception 异常。</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter text as GetDataList, so a count and a paged list built
                // from one filter describe the same set of rows when working out a page count.
                return databaseBackupDownloadLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份文件下载日志信息列表。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回列表。如果出错则会抛出 System.Exception 异常。</returns>
        public List<DatabaseBackupDownloadLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Uses the DataTable query rather than a separate entity query, so list and table
                // results come from one SQL path and differ only in shape.
                DataTable dtb = databaseBackupDownloadLogObj.GetDataList(sqlFilter, orderBy);
                // If the converter fails, the message is wrapped twice, e.g.
                // "Core.DatabaseBackupDownloadLog.GetList(...):Core.DatabaseBackupDownloadLog.ConvertDataTableToEntityList(...):"
                // followed by the original text.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取数据库备份文件下载日志信息分页列表。
        /// </summary>
        /// <param name="currPage">当前页码。</param>
        /// <param name="pageSize">页面尺寸。</param>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回列表。如果出错则会抛出 System.Exception 异常。</returns>
        public List<DatabaseBackupDownloadLogInfo> GetList(
            int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same as the unpaged overload but with the page window applied before conversion,
                // so the list holds exactly the rows the data-access layer returned for that page.
                DataTable dtb = databaseBackupDownloadLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + e.Message);
            }
        }

        //---------------------------------------NewCreate方法

        /// <summary>
        /// 获取数据库备份文件下载日志信息列表中的前N行位置的数据。
        /// </summary>
        /// <param name="topNum">要获取的行数N。</param>
        /// <param name="sqlFilter">SQL过滤语句（如果为null或长度为0则不使用此过滤条件）。</param>
        /// <param name="orderBy">排序语句（如果为null或长度为0则默认按RID倒序排序）。</param>
        /// <returns>返回数据库备份文件下载日志信息列表中的前N行位置的数据（包括记录集）。如果出错则会抛出 System.Exception 异常。</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum is forwarded as given; how a zero or negative count is handled is left to
                // the data-access method.
                return databaseBackupDownloadLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + e.Message);
            }
        }

        //---------------------------------------转换方法

        /// <summary>
        /// 转换DataTable为实体List。
        /// </summary>
        /// <param name="dtb">实体数据DataTable。</param>
        /// <returns>转换之后的List。</returns>
        private List<DatabaseBackupDownloadLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // Starts empty, so a table with no rows yields an empty list rather than null.
                List<DatabaseBackupDownloadLogInfo> lst = new List<DatabaseBackupDownloadLogInfo>();
                DatabaseBackupDownloadLogInfo info = null;
                // Rows are visited in table order, so the list keeps whatever ordering orderBy
                // produced; a null table throws here and is rewrapped by the catch below.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    info = new DatabaseBackupDownloadLogInfo();
                    DataRow row = dtb.Rows[i];

                    // The row mapping lives in the data-access class, so both this loop and the
                    // public ConvertDataRowToEntity follow any change made there.
                    info = databaseBackupDownloadLogObj.ConvertDataRowToEntity(row);

                    lst.Add(info);
                }

                return lst;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + e.Message);
            }
        }

        /// <summary>
        /// (备份)转换DataTable的指定行数据
        /// </summary>
        /// <param name="row">数据行。</param>
        /// <returns>转换之后的实体。</returns>
        public DatabaseBackupDownloadLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public route to the same data-access row mapping, for callers that already hold
                // a DataRow from GetDataList or GetTopXDataList.
                return databaseBackupDownloadLogObj.ConvertDataRowToEntity(row);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + e.Message);
            }
        }
        #endregion
    }
}
