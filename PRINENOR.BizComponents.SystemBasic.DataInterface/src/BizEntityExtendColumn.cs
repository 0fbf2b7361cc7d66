/*
 * Static wrappers over DataAccess.BizEntityExtendColumn. Each method creates a new data-access
 * object and forwards its arguments unchanged. Any exception is rethrown as a plain Exception
 * whose message is CODE_PATH, the method name and the inner message. The GetList overloads run the
 * same queries as GetDataList and map each row to an entity through the data-access converter.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary>
    /// Holds no state; every member is static and works through a new data-access object per call.
    /// </summary>
    public class BizEntityExtendColumn
    {
        /// <summary>
        /// Prefix for every rethrown message, e.g. a GetEntity failure reads
        /// Core.BizEntityExtendColumn.BizEntityExtendColumn.GetEntity(...): followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.BizEntityExtendColumn.";

        /// <summary>
        /// Nothing to set up, since all operations are static.
        /// </summary>
        public BizEntityExtendColumn()
        {

        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="rID">系统内码</param>
        public static BizEntityExtendColumnInfo GetEntity(int rID)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                // Whatever the data-access layer returns for the ID is passed straight back to the
                // caller.
                return objDB.GetEntity(rID);
            }
            catch (Exception e)
            {
                // Only the message text survives the rethrow; the original exception type and
                // stack trace are not attached.
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取一个数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                // Filter and order text are forwarded exactly as the caller built them.
                return objDB.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页获取一个数据集合(当返回所有数据项时,总数可能会发生变化)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                // Page number and size are forwarded unchanged; how paging is counted is decided
                // by the data-access layer.
                return objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取列表的总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                // Count for the same kind of filter used by GetDataList, so a caller can pair the
                // two for paging.
                return objDB.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 返回实体类的集合
        /// </summary>
        public static List<BizEntityExtendColumnInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                // Same query as the GetDataList overload, followed by conversion of every row.
                DataTable dtb = objDB.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按页返回实体类的集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL条件(注意防止SQL注入)</param>
        /// <param name="orderBy">排序语句</param>
        public static List<BizEntityExtendColumnInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                DataTable dtb = objDB.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // A failure inside ConvertDataTableToEntityList is wrapped twice, so the message
                // carries both its prefix and this method's prefix.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "BizEntityExtendColumn.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 把DataTable转为实体类集合
        /// </summary>
        /// <param name="dtb">实体集合源数据对象</param>
        private static List<BizEntityExtendColumnInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row in row order; an empty table yields an empty list, and a
            // null table throws on Rows and is rethrown with this method's prefix.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();

                List<BizEntityExtendColumnInfo> lstModel = new List<BizEntityExtendColumnInfo>();
                BizEntityExtendColumnInfo item = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    item = new BizEntityExtendColumnInfo();
                    DataRow row = dtb.Rows[i];
                    // The object stored in the list is the one returned by the data-access
                    // converter for this row.
                    item = objDB.ConvertDataRowToEntity(row);
                    lstModel.Add(item);
                }
                return lstModel;
            }
            catch (Exception e)
            {
                throw new Exception(
                    CODE_PATH + "ConvertDataTableToEntityList(...):" + e.Message);
            }
        }

        #region

        /// <summary>
        /// 把DataRow转为实体类
        /// </summary>
        public static BizEntityExtendColumnInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            // Public for callers that already hold a single row and need the same mapping GetList
            // uses.
            try
            {
                PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.BizEntityExtendColumn objDB
                    = new DataAccess.BizEntityExtendColumn();
                return objDB.ConvertDataRowToEntity(row);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + e.Message);
            }
        }

        #endregion
    }
}
