/*
 * Exposes login log operations as static calls, each forwarding to a data access object created
 * for that call and wrapping any failure in a new Exception whose text starts with CODE_PATH.
 * Reads return raw DataTables, a row count, or an entity list for the top-N query built through
 * the data access row conversion. Counting and paging are separate calls, so a paged view needs
 * GetDataListCnt and the paged GetDataList with the same filter. Only the message text survives
 * the wrapping, not the original exception type or stack trace.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.DataAccess;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// Stateless wrapper for login logs. Every member is static and creates its own data access
    /// object for each call, so nothing is shared between calls or threads at this level.
    /// </summary>
    public class MemberLoginLog
    {
        #region internal variable

        /// <summary>
        /// The method text repeats the class name after it, so a failed Delete reads
        /// "Core.MemberLoginLog.MemberLoginLog.Delete(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "Core.MemberLoginLog.";/*代码文件路径*/

        #endregion /* internal variable */
        #region constructor
        /// <summary>
        /// The class has no instance fields, so an instance carries nothing and every operation is
        /// reached through the type.
        /// </summary>
        public MemberLoginLog()
        {
        }
        #endregion /* constructor */

        //增加
        public static bool Add(MemberLoginLogInfo entity, out string errorMsg, params object[] args)
        {
            // Always null on return. Failures surface only as exceptions prefixed with CODE_PATH.
            errorMsg = null;
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // Unlike the level-change log Add, no SqlTransaction is taken, so a caller cannot
                // bind this insert to its own transaction.
                return dataAccess.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.Add(...):" + ex.Message);
            }
        }
        //删除
        public static bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // The boolean comes straight from the data access Delete, which alone decides what
                // false means.
                return dataAccess.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.Delete(...):" + ex.Message);
            }
        }

        //按过滤条件得到DataTable
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // The filter and order text pass through unchanged, so whatever the caller builds
                // is what the data access layer receives.
                return dataAccess.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件及分页得到DataTable
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // currPage and pageSize are not checked here; zero or negative values reach the
                // data access layer as given.
                return dataAccess.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件得到结果集数量
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // Takes only the filter, not the order, since ordering does not change how many
                // rows match.
                return dataAccess.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }


        //根据过滤条件取前Xtop取得实体列表
        public static List<MemberLoginLogInfo> GetTopXList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // topNum and the filter go unchanged to the data access layer, which decides how
                // many rows are returned.
                DataTable dt = dataAccess.GetTopXDataList(topNum, sqlFilter, orderBy);
                // A conversion failure is wrapped twice, once here and once below, giving
                // "Core.MemberLoginLog.GetTopXDataList(...):Core.MemberLoginLog.ConvertDataTableToEntityList(...):"
                // before the original message.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this message omits the class name. Logs therefore read
                // "Core.MemberLoginLog.GetTopXDataList(...)".
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private static List<MemberLoginLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // One data access object serves every row of the table, rather than one per row.
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                List<MemberLoginLogInfo> list = new List<MemberLoginLogInfo>();
                MemberLoginLogInfo entity = null;
                // An empty table yields an empty list; a null table throws NullReferenceException,
                // which the catch below wraps.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    // This instance is replaced straight away by the converted row. Only the
                    // assignment from ConvertDataRowToEntity reaches the list.
                    entity = new MemberLoginLogInfo();

                    DataRow dr = dtb.Rows[i];
                    entity = dataAccess.ConvertDataRowToEntity(dr);

                    list.Add(entity);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataRow转化为实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static MemberLoginLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog dataAccess = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberLoginLog();
                // Public so a caller holding a row from GetDataList can convert it with the same
                // mapping that GetTopXList uses.
                return dataAccess.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
    }
}
