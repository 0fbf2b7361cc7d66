/*
 * Reads and deletes rows of a per-session SMS send staging table, which links session IDs to
 * member IDs, against SQL Server. Every statement's table name starts with the prefix from
 * DBConfig. Each list query joins the staging rows to member basic info and exposes the staging
 * key as TempID. The caller-supplied filter and ordering text are appended to that query. Errors
 * are rethrown with the CODE_PATH prefix and the original message.
 */
using System;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    public class SMSSendHelper:DAOBase
    {
        private const string CODE_PATH = "DAL.SMSSendHelper.";
        /// <summary>
        /// Static field initializers run before any instance is built, so the SQL strings below
        /// always see this prefix.
        /// </summary>
        private static string Tb_Prefix =PRINENOR.Modules.ObneVel.Core.Config.DBConfig.Tb_Prefix; 
        private string SQL_DELETETEMP_BY_SESSIONID =
            "DELETE FROM "+Tb_Prefix+"SMS_Send_Temp WHERE Session_ID=@Session_ID";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Send_Temp WHERE RID=@RID";
        /// <summary>
        /// The staging RID is aliased to TempID so that it does not collide with member columns
        /// pulled in by m.*. The paged query uses this alias as its key field.
        /// </summary>
        private string SQL_GETLIST = "SELECT t.RID AS TempID,t.Session_ID,m.* " +
                                     "FROM "+Tb_Prefix+"SMS_Send_Temp t "+
                                     "INNER JOIN "+Tb_Prefix+"Member_BasicInfo m ON t.MemberID=m.MemberID";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) " +
                         "FROM " + Tb_Prefix + "SMS_Send_Temp t " +
                         "INNER JOIN " + Tb_Prefix + "Member_BasicInfo m ON t.MemberID=m.MemberID"; 
        /// <summary>
        /// This is the name of a stored procedure that carries the same table prefix; the paged
        /// GetDataList calls it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix+"Pager201301";
        #region Constructors
        public SMSSendHelper()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Only GetDataList(string, string) reads this field. The other methods declare a local of
        /// the same name, which hides it.
        /// </summary>
        SqlParameter[] parms;
        /// <summary>
        ///  删除临时数据
        /// </summary>
        /// <param name="sessionID">Session ID</param>
        /// <returns>返回是否成功{true、false}</returns>
        public Boolean DeleteSendTempBySessionID(string sessionID)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@Session_ID",	   SqlDbType.VarChar,	sessionID),
			};
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETETEMP_BY_SESSIONID, parms);
                // The method returns false when no row matched, for example for a session that has
                // no staged rows.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSend.DeleteSendTempBySessionID(...):" + e.Message);
            }
        }

        /// <summary>
        ///  删除数据(物理删除)
        /// </summary>
        /// <param name="rID">For PK</param>
        /// <returns>返回是否成功{true、false}</returns>
        public Boolean Delete(Int32 rID)
        {
            try
            {
                // The key is sent as the parameter @RID, so SQL_DELETE removes at most the rows
                // carrying that RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendHelper.Delete(...):" + e.Message);
            }
        }
      /// <summary>
        ///  根据传入的sql进行过滤以取得dataset.
        /// </summary>
        /// <param name="sqlFilter">sql条件(e.g. [RID]>20 AND [Name] like '%张三%')</param>
        /// <param name="orderBy">排序方式(e.g.[RID] DESC,[LastEditDate] DESC)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, so the checks below never dereference null.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The check ignores case and surrounding spaces. For example, "  and m.MemberID>5"
            // becomes "AND M.MEMBERID>5" and is rejected.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is appended as raw SQL. For sqlFilter "m.MemberID>5" and orderBy
                // "TempID DESC", the statement ends with " WHERE 1=1 AND m.MemberID>5 ORDER BY
                // TempID DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql,parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        ///  获取数据列表(分页)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页的记录数</param>
        /// <param name="sqlFilter">sql条件(e.g. [RID]>20 AND [Name] like '%张三%')</param>
        /// <param name="orderBy">排序(e.g.[RID] DESC,[LastEditDate] DESC)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The whole join is wrapped in parentheses so that the procedure can treat it as a
            // derived table. The filter and ordering are passed as separate parameters rather than
            // appended to this text.
            string table = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@TableName",     SqlDbType.VarChar,  table),
				SQLHelper.MakeInParam("@SqlFilter",     SqlDbType.VarChar,  sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar,  "TempID"),
				SQLHelper.MakeInParam("@OrderBy",       SqlDbType.VarChar,  orderBy),
				SQLHelper.MakeInParam("@PageIndex",     SqlDbType.Int,      currPage),
				SQLHelper.MakeInParam("@PageSize",      SqlDbType.Int,      pageSize),
			};

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        ///  计算数据列表总数
        /// </summary>
        /// <param name="sqlFilter">sql条件</param>
        /// <returns>返回记录总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation runs inside the try, so a rejected filter reaches the caller wrapped
                // with the CODE_PATH prefix.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No "1=1 AND" is added here. For "m.MemberID>5", the statement ends with "
                    // WHERE m.MemberID>5".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int in SQL Server, so the boxed scalar unboxes directly with
                // this cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSend.GetDataListCnt(...):" + e.Message);
            }
        }
        /// <summary>
        /// For Delete/Exists 
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>返回参数</returns>
        private SqlParameter[] GetKeyParameter(Int32 rID)
        {
            // This is a single-element array because the key is the one parameter that SQL_DELETE
            // needs.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
        }
        #endregion
    }
}
