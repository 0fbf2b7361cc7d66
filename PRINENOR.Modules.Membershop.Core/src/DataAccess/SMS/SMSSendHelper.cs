/*
 * Reads and deletes rows of the per-session SMS send queue table, joined to member basic info,
 * against SQL Server through SQLHelper. Every table and procedure name is built from the shared
 * table prefix. The two delete methods bind their values as parameters. The three read methods
 * take a caller-written filter and order-by string. The list and count methods check that the
 * filter does not start with WHERE or AND, then either append it to inline SQL or pass it to a
 * paging stored procedure. Failures are rethrown as plain exceptions whose message starts with
 * CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// 数据访问类 【 SMSSendHelper 】
    /// 
    /// </summary>
    public class SMSSendHelper : DAOBase
    {
        /// <summary>
        /// Prefix for every rethrown error message, so a message reads like
        /// "DAL.SMSSendHelper.SMSSend.GetDataList(...):" followed by the original text.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSendHelper.";

        private string SQL_DELETETEMP_BY_SESSIONID = @"DELETE FROM " + Tb_Prefix + "SMS_Send_Temp WHERE Session_ID=@Session_ID";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "SMS_Send_Temp WHERE RID=@RID";
        /// <summary>
        /// t.RID is aliased TempID so it does not clash with the columns m.* brings in, and the
        /// paging call uses TempID as its key field.
        /// </summary>
        private string SQL_GETLIST = @"SELECT t.RID AS TempID,t.Session_ID,m.* FROM " + Tb_Prefix + "SMS_Send_Temp t INNER JOIN " + Tb_Prefix + "Member_BasicInfo m ON t.MemberID=m.MemberID";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Send_Temp t INNER JOIN " + Tb_Prefix + "Member_BasicInfo m ON t.MemberID=m.MemberID";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// A static field initializer runs before any instance is built, so the instance SQL
        /// strings above already see the prefix when they are created.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private SqlParameter[] parms;

        //-------------------------------------------------------------------

        #region 增、删、改 等操作方法

        /// <summary>
        /// 根据SessionID删除发送队列
        /// </summary>
        public bool DeleteSendTempBySessionID(string sessionID)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[] 
		        {
			        SQLHelper.MakeInParam("@Session_ID", SqlDbType.VarChar,sessionID)
		        };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETETEMP_BY_SESSIONID, parms);
                // A queue can hold several rows for one session, so any positive count means true;
                // false means no row had that Session_ID.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message is kept, combined with the method path; the original exception
                // type is not carried over.
                throw new Exception(CODE_PATH + "SMSSend.DeleteSendTempBySessionID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据实体
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // True when at least one row with this RID was removed; an unknown RID gives false
                // rather than an error.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendHelper.Delete(...):" + ex.Message);
            }
        }
        #endregion

        //-----------------------------------------

        #region 获取一个数据实体集合

        /// <summary>
        /// 条件查询
        /// </summary>
        /// <param name="sqlFilter">SQL查询表达式。禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        /// <param name="orderBy">排序表达式。格式：字段名 ASC/DESC，不需带"ORDER BY"！</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so the query runs with no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The value is upper-cased and trimmed before the prefix checks, so " where x" and
            // "And y" are rejected as well.
            string sqlFilterUcase = sqlFilter.ToUpper().Trim();
            if (sqlFilterUcase.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUcase.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND " is put in front so the caller's condition can be appended as is; for
                // example "m.MemberID=5" becomes "... WHERE 1=1 AND m.MemberID=5".
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText = sqlText + " ORDER BY " + orderBy;
            }

            try
            {
                // No parameters are passed; the whole statement is the string built above.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlFilter">SQL查询表达式。格式：AND 字段名=值，禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        /// <param name="orderBy">排序表达式。格式：字段名 ASC/DESC，不需带"ORDER BY"！</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUcase = sqlFilter.ToUpper().Trim();
            if (sqlFilterUcase.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUcase.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The join query is wrapped in parentheses so the paging procedure can use it as a
            // derived table in place of a real table name.
            string tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms = new SqlParameter[] 
            {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"TempID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录总条数
        /// </summary>
        /// <param name="sqlFilter">SQL查询表达式。格式：AND 字段名=值，禁止以"WHERE"、"AND"开头！存在注入风险！</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks run inside the try, so the WHERE/AND rejections here come back
                // wrapped with the CODE_PATH message, unlike in the two GetDataList overloads.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUcase = sqlFilter.ToUpper().Trim();
                if (sqlFilterUcase.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUcase.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For the empty filter the query ends in a trailing space and has no WHERE; for
                // example "m.MemberID=5" gives "SELECT COUNT(*) ... WHERE m.MemberID=5".
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as int, so the direct cast matches the scalar's
                // type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        //------------------------------------------------------

        #region 辅助方法

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Builds a new array on each call so Delete never shares parameter objects between
            // commands.
            SqlParameter[] parms = new SqlParameter[]
			{
				 SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
			};
            return parms;
        }

        #endregion
    }
}
