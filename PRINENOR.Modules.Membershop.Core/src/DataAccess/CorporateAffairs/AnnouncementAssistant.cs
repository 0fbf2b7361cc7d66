/*
 * Reads and writes announcement data for the Membershop module: it records that an announcement
 * was viewed, lists unread recent announcements for an operator, pages through all announcements
 * with a total count, and fetches the first N announcements. The list and count methods take a
 * caller-supplied filter without a leading WHERE or AND and splice it into SQL text. The paged
 * list and its count share the list query field, so they count the same source rows. Every failure
 * is rethrown as a plain Exception whose message starts with CODE_PATH and a method label, so only
 * the inner message survives.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient; 
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs
{
    /// <summary>
    /// 公告助理
    /// </summary>
    public class AnnouncementAssistant:DAOBase
    {
        /// <summary>
        /// Prefix put in front of every wrapped error message, followed by a method label.
        /// </summary>
        private const string CODE_PATH = "DAL.AnnouncementAssistant.";
        private SqlParameter[] parms;

        /// <summary>
        /// Table-name prefix read once from DBConfig when the class loads; the list, TopX and pager
        /// names are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region Method(公告阅读记录)

        /// <summary>
        /// 添加公告阅读记录
        /// </summary>
        /// <param name="entity">公告阅读记录信息实体</param>
        /// <returns></returns>
        public bool InsertAnnouncementViewLog(AnnouncementViewLogInfo entity)
        {
            try
            {
                // Hands the entity to AnnouncementViewLog and returns its bool result unchanged.
                AnnouncementViewLog bll = new AnnouncementViewLog();
                return bll.Insert(entity);
            }
            catch (Exception exp)
            {
                // Only the inner message is kept; the original exception and its stack trace are
                // not attached.
                throw new Exception(CODE_PATH + "AnnouncementAssistant.Insert(...):" +exp.Message);
            }
        }

        /// <summary>
        /// SQL语句(公告阅读记录注册)
        /// </summary>
        private string SQL_ANNOUNCEMENT_VIEW_REG= "SELECT * FROM " + Tb_Prefix + "Announcements WHERE Create_Operator_Name=@Create_Operator_Name";

        #endregion


        #region Method(新公告)

        /// <summary>
        /// SQL语句(获取新公告列表)
        /// </summary>
        private string SQL_GET_NEW_ANNOUNCEMENT_LIST = @"SELECT 
announcement.RID,
announcement.Title,
announcement.Release_Operator_Code,
announcement.Release_Operator_Name,
announcement.Release_Date,
announcement.Release_Shop_Code,
announcement.Release_Shop_Name,
announcement.Is_Highlight,
announcement.Is_SetTop,
announcement.Status,
announcement.Last_Edit_Log,
announcement.Row_State,
announcement.Hits
FROM va_Announcements announcement
WHERE Row_State='1' AND Status='2' AND Announcement_Type='1' AND DATEDIFF(dd, Release_Date, GETDATE())<=30 AND announcement.RID NOT IN( 
	SELECT Annnouncement_ID FROM (select announcement.RID as Annnouncement_ID,viewlog.Operator_Code as Reader_Code from va_Announcements announcement INNER JOIN va_Announcement_View_Log viewlog on announcement.RID=viewlog.Announcement_ID WHERE Row_State='1' AND Status='2' AND Announcement_Type='1' ) AS T WHERE t.Reader_Code=@Operator_Code
) ORDER BY announcement.RID ASC ";

        /// <summary>
        /// 获取新公告列表
        /// </summary>
        /// <param name="operatorCode">操作人编号</param>
        /// <returns></returns>
        public DataTable GetNewAnnouncementDataList(string operatorCode)
        {
            // This query names the va_ tables directly instead of using Tb_Prefix. It keeps
            // released, active type-1 announcements from the last 30 days (DATEDIFF in days <= 30)
            // whose RID has no view-log row for this operator, in ascending RID order.
            string sql = SQL_GET_NEW_ANNOUNCEMENT_LIST;
            // A null operatorCode is sent as an empty string, so only view-log rows with an empty
            // Operator_Code would exclude anything.
            SqlParameter[] parms = new SqlParameter[]{ 
            SQLHelper.MakeInParam("@Operator_Code",           SqlDbType.VarChar, operatorCode ?? string.Empty)
            };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                // The dataset's first table is the only result the query produces.
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "Announcement.GetNewAnnouncementDataList(...):" + exp.Message);
            }
        }

        #endregion


        #region Method(全部公告列表)

        /// <summary>
        /// SQL语句(全部公告列表)
        /// </summary>
        private string SQL_GET_ALL_ANNOUNCEMENT_LIST = "SELECT * FROM " + Tb_Prefix + "Announcements";

        private string SQL_GET_TOPX_ANNOUNCEMENT_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Announcements";

        private string SQL_GET_ALL_ANNOUNCEMENT_CNT = "SELECT COUNT(*) as TotalCount FROM {0}";

        /// <summary>
        /// 存储过程名称(分页)
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 获取全部公告列表
        /// </summary>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">附加查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetAllAnnouncementDataList(string operatorCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // A null filter becomes empty so the prefix checks and the pager call always get a
            // string.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed, upper-cased copy, so " and x=1" and "Where x=1" are
            // both rejected, as is any filter whose text begins with those letters. The pager
            // procedure is given the bare condition.
            if (sqlFilterTrimUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterTrimUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Without an order, pinned announcements come first, then the newest RID first.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = "Is_SetTop DESC,RID DESC";
            }

            // Writes back to the shared field, so the query text after substitution is what later
            // calls on this instance, including the count method, will use.
            this.SQL_GET_ALL_ANNOUNCEMENT_LIST = this.SQL_GET_ALL_ANNOUNCEMENT_LIST.Replace("{OperatorCode}", operatorCode);

            // The pager receives a parenthesised subquery as its table name, e.g. "(SELECT * FROM
            // <prefix>Announcements)".
            string sql = "(" + this.SQL_GET_ALL_ANNOUNCEMENT_LIST + ")";

            // RID is the key field the procedure pages on; currPage and pageSize are passed
            // through unchecked.
            SqlParameter[] parms = new SqlParameter[]{ 
            SQLHelper.MakeInParam("@TableName",               SqlDbType.VarChar, sql),
            SQLHelper.MakeInParam("@SqlFilter",               SqlDbType.VarChar, sqlFilter),
            SQLHelper.MakeInParam("@KeyFieldName",            SqlDbType.VarChar, "RID"),     
            SQLHelper.MakeInParam("@OrderBy",                 SqlDbType.VarChar, orderBy),     
            SQLHelper.MakeInParam("@PageIndex",               SqlDbType.Int,     currPage),
            SQLHelper.MakeInParam("@PageSize",                SqlDbType.Int,     pageSize)
            };
            try
            {
                // Uses the connection string from DAOBase, while the other queries use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取全部公告列表总数
        /// </summary>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="sqlFilter">附加查询条件</param>
        /// <returns></returns>
        public int GetAllAnnouncementDataListCnt(string operatorCode, string sqlFilter)
        {
            try
            {
                // These checks sit inside the try, so a rejected filter reaches the caller wrapped
                // with CODE_PATH, unlike in the list method.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterTrimUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }

                if (sqlFilterTrimUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // The filter gets its own WHERE here because the count is built as plain SQL text,
                // not passed to the pager.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = " WHERE " + sqlFilter;
                }

                // Uses the same substitution as the list method so both count the same source
                // rows.
                this.SQL_GET_ALL_ANNOUNCEMENT_LIST = this.SQL_GET_ALL_ANNOUNCEMENT_LIST.Replace("{OperatorCode}", operatorCode);

                // Example: filter "Status='2'" gives "SELECT COUNT(*) as TotalCount FROM (SELECT *
                // FROM <prefix>Announcements) as t WHERE Status='2'".
                string sql = string.Format(SQL_GET_ALL_ANNOUNCEMENT_CNT, "(" + this.SQL_GET_ALL_ANNOUNCEMENT_LIST + ") as t");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sql += sqlFilter;
                }

                // COUNT(*) comes back as a SQL int, so the unboxing cast to int holds.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataListCnt(...):" + exp.Message);
            }
        }
        #endregion


        #region Method(指定TopX公告列表)
        /// <summary>
        /// 获取指定TopX公告列表
        /// </summary>
        /// <param name="topNumber">公告记录达到指定的Top数</param>
        /// <param name="sqlFilter">附加查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetTopXAnnouncementDataList(int topNumber, string sqlFilter, string orderBy)
        {
            // Same null handling and prefix rules as the paged list; failures here are thrown
            // before the try and are not wrapped.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterTrimUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterTrimUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterTrimUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Example: topNumber 5 with filter "Status='2'" and order "RID DESC" ends up as
            // "SELECT TOP 5 * FROM <prefix>Announcements WHERE 1=1 AND Status='2' ORDER BY RID
            // DESC".
            string sql = string.Format(SQL_GET_TOPX_ANNOUNCEMENT_LIST, topNumber.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1" lets the filter always be joined with AND.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                // With no order, SQL Server returns the TOP rows in no guaranteed order.
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                // The query carries no parameters; every value is already in the text.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetTopXAnnouncementDataList(...):" + exp.Message);
            }
        }
        #endregion
    }
}
