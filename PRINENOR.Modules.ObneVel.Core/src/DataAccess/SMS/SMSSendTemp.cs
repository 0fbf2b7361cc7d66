/*
 * Data access for the prefixed SMS_Send_Temp table, whose rows hold a MemberID with Operator_Code,
 * Create_Date and Session_ID under an integer RID key. Insert, Update, Delete, ExistsByID and
 * GetEntity each run one statement on DBConfig.ConnectionString with no transaction, while the
 * paged list and the count use the inherited ConnectionString. Writes take parameters from
 * GetParameters and key lookups from GetKeyParameter. Database failures are rethrown as an
 * Exception whose message starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.SMS
{
    /// <summary>
    /// 数据访问：短信_会员查询临时数据表
    /// </summary>
    public class SMSSendTemp : DAOBase
    {
        /// <summary>
        /// Message prefix; a failed Delete reports "DAL.SMSSendTemp.SMSSendTemp.Delete(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.SMSSendTemp.";
        /// <summary>
        /// Static, so it is set before the instance SQL fields below are built from it.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.ObneVel.Core.Config.DBConfig.Tb_Prefix; 
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "SMS_Send_Temp(MemberID,Operator_Code,Create_Date,Session_ID)VALUES(@MemberID,@Operator_Code,@Create_Date,@Session_ID)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "SMS_Send_Temp WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "SMS_Send_Temp SET MemberID=@MemberID,Operator_Code=@Operator_Code,Create_Date=@Create_Date,Session_ID=@Session_ID WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_EXISTS_BY_ID; GetEntity reads only the first row.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Temp WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Temp WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Temp WHERE ";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "SMS_Send_Temp";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "SMS_Send_Temp";
        /// <summary>
        /// Prefixed paging stored procedure, called by the four-argument GetDataList.
        /// </summary>
        private string PRO_GETLIST =  Tb_Prefix+"Pager201301";

        #region Construtors

        /// <summary>
        /// All SQL text is set by field initializers, so the constructor has nothing to do.
        /// </summary>
        public SMSSendTemp()
        {
        }

        #endregion


        #region Methods
        /// <summary>
        /// Instance field written by Insert and Update and passed by the two-argument GetDataList;
        /// the other methods declare local arrays of the same name.
        /// </summary>
        SqlParameter[] parms;  
        /// <summary>
        ///  新增数据
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回是否成功{true、false}</returns>
        public Boolean Insert(SMSSendTempInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on DBConfig.ConnectionString with no transaction; true when the row count
                // is above zero.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                // Only e.Message is carried over; the new Exception has no InnerException.
                throw new Exception(CODE_PATH + "SMSSendTemp.Insert(...):" + e.Message);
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
                // Only the RID key is bound.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // The row is removed outright; false when no row has that RID.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        ///  更新数据 
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回是否成功{true、false}</returns>
        public Boolean Update(SMSSendTempInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // False when entity.RID matches no row; nothing is inserted in that case.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.Update(...):" + e.Message);
            }
        }

        /// <summary>
        ///  根据PK判断数据是否存在.
        /// </summary>
        /// <param name="rID">For PK</param>
        /// <returns>返回是否存在{true、false}</returns>
        public Boolean ExistsByID(Int32 rID)
        {
            Boolean rs = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any returned row means the RID exists; no column is inspected.
                if (dr.Read())
                {
                    rs = true;
                }
                dr.Close();
                return rs;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        ///  获取实体
        /// </summary>
        /// <param name="rID">For PK</param>
        /// <returns>返回实体对象</returns>
        public SMSSendTempInfo GetEntity(Int32 rID)
        {
            // Created before the query, so an unknown RID returns this unfilled object rather than
            // null.
            SMSSendTempInfo entity = new SMSSendTempInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDateTime throw on a NULL RID or Create_Date,
                    // while ToString turns NULL text columns into empty strings; a throw is
                    // rewrapped below.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MemberID = dr["MemberID"].ToString();
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                    entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
                    entity.Session_ID = dr["Session_ID"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetEntity(...):" + e.Message);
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
            // Null becomes empty; the WHERE/AND prefix checks run outside the try, so their
            // messages are not wrapped with CODE_PATH.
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
            string sql = SQL_GETLIST;
            // Example: filter "MemberID='M1'" with orderBy "RID DESC" appends " WHERE 1=1 AND
            // MemberID='M1' ORDER BY RID DESC" to the SELECT on the prefixed table; an empty
            // filter and order return every row unsorted.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // Filter and order text go into the SQL as written; the first table of the data
                // set is returned.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + e.Message);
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
            // Same checks as the unpaged overload; the filter is then passed as a parameter value
            // to the stored procedure instead of being joined into SQL.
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

            // Local array that shadows the field; RID is passed as @KeyFieldName, and the
            // inherited ConnectionString is used below.
            SqlParameter[] parms = new SqlParameter[]
			{
				SQLHelper.MakeInParam("@TableName",     SqlDbType.VarChar,  Tb_Prefix+"SMS_Send_Temp"),
				SQLHelper.MakeInParam("@SqlFilter",     SqlDbType.VarChar,  sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar,  "RID"),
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
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataList(...):" + e.Message);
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
                // These checks sit inside the try, so their errors are wrapped with CODE_PATH and
                // the method tag.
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
                // Filter "Session_ID='S'" gives SELECT COUNT(*) on the prefixed table followed by
                // " WHERE Session_ID='S'"; no 1=1 is added, and an empty filter counts all rows.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as an int, which the cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SMSSendTemp.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion Methods

        #region Private Methods

        /// <summary>
        /// For Insert/Update 
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>返回参数</returns>
        private SqlParameter[] GetParameters(SMSSendTempInfo entity)
        {
            // Five parameters; Update matches its WHERE clause on @RID, and Create_Date is sent as
            // DateTime.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID",			    SqlDbType.Int,				entity.RID),
				SQLHelper.MakeInParam("@MemberID",			SqlDbType.VarChar,			entity.MemberID),
				SQLHelper.MakeInParam("@Operator_Code",			SqlDbType.VarChar,			entity.Operator_Code),
				SQLHelper.MakeInParam("@Create_Date",			SqlDbType.DateTime,			entity.Create_Date),
				SQLHelper.MakeInParam("@Session_ID",			SqlDbType.VarChar,			entity.Session_ID),
			};
        }
        /// <summary>
        /// For Delete/Exists 
        /// </summary>
        /// <param name="rID">rID</param>
        /// <returns>返回参数</returns>
        private SqlParameter[] GetKeyParameter(Int32 rID)
        {
            // A single Int parameter, used by Delete, ExistsByID and GetEntity.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
        }
        #endregion Private Methods
    }
}
