/*
 * Reads and writes rows of the Database_Backup_OprLogs table, whose name carries the
 * DBConfig.Tb_Prefix prefix, and maps them to and from DatabaseBackupOprLogInfo. Each public
 * method either binds values through GetParameters or GetKeyParameter, or appends a caller filter
 * and ORDER BY to a fixed SELECT, and then runs the SQL through SQLHelper. Insert runs on a
 * transaction the caller passes in. Every other method runs on a connection string. Failures are
 * rethrown as a new Exception whose message is CODE_PATH, a method label and the original message.
 * List methods return a DataTable, and ConvertDataRowToEntity can map its rows one at a time.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Model;
namespace PRINENOR.FX.Core.DataAccess
{
    /// <summary>
    /// 数据库备份日志数据层
    /// </summary>
	public class DatabaseBackupOprLog:DAOBase
	{
        /// <summary>
        /// Static, so it is assigned before the instance field initializers below read it to build
        /// the SQL strings. The prefix is copied once when the type initializes, and later changes
        /// to DBConfig.Tb_Prefix do not reach these strings.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;  
        public DatabaseBackupOprLog(){}
		/// <summary>
		/// Prefix of every wrapped error message. For example, a failing Delete throws
		/// "DAL.DatabaseBackupOprLog.Delete(...):" followed by the original message.
		/// </summary>
		private const string CODE_PATH = "DAL.DatabaseBackupOprLog.";
		/// <summary>
		/// Instance field that Insert and Update overwrite with a fresh array on each call; the
		/// other methods keep their parameters in locals.
		/// </summary>
		SqlParameter[] parms;
		
        #region 脚本变量
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Database_Backup_OprLogs(Operator_Code,Operator_Name,Opr_Desc,Opr_IP,Opr_Date)VALUES(@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Database_Backup_OprLogs WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Database_Backup_OprLogs SET Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Database_Backup_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY. The existence checks only ask whether the reader yields a
        /// first row and never read its columns.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Database_Backup_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Matches on Operator_Name alone. When several rows share the name, ExistsByName still
        /// just reports true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+ Tb_Prefix + "Database_Backup_OprLogs WHERE Operator_Name=@Operator_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Database_Backup_OprLogs";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Database_Backup_OprLogs";
        /// <summary>
        /// GetTopXDataList fills {0} with string.Format. For example, topNum 10 gives "SELECT TOP
        /// 10 * FROM &lt;prefix&gt;Database_Backup_OprLogs".
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Database_Backup_OprLogs";
        /// <summary>
        /// Name of the stored procedure used by the paged GetDataList, built with the same table
        /// prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion 脚本变量

        #region 新增信息
        /// <summary>
        /// 新增信息
        /// </summary>
        public bool Insert(DatabaseBackupOprLogInfo entity, SqlTransaction trans)
		{
			try
			{
				parms = GetParameters(entity);
				// Unlike the other methods, this hands SQLHelper the caller's SqlTransaction
				// rather than DBConfig.ConnectionString.
				int rows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT,parms);
				return rows > 0;
			}
			catch (Exception ex)
			{
                // Only the message text is carried into the new Exception. The original is not set
                // as InnerException, so its type and stack trace do not travel with it.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
        #endregion

        #region 删除信息
        /// <summary>
        /// 删除信息
        /// </summary>
        public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] cust_parms = GetKeyParameter(rID);
				int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, cust_parms);
				// A RID with no matching row deletes nothing and returns false; only database
				// errors reach the catch.
				return rows > 0;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}
        #endregion

        #region 修改信息
        /// <summary>
        /// 修改信息
        /// </summary>
        public bool Update(DatabaseBackupOprLogInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// The WHERE RID=@RID clause takes its key from entity.RID. The entity must carry
				// the RID of an existing row, or nothing is updated and false is returned.
				int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,SQL_UPDATE,parms);
				return rows > 0;
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}
        #endregion

        #region 获取记录是否存在
        /// <summary>
        /// 是否已存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] cust_parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, cust_parms);
                // Any returned row makes the result true.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否已存在该记录
        /// </summary>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;
            try
            {
                // The name is bound as a parameter rather than spliced into the SQL text.
                SqlParameter[] cust_parms = new SqlParameter[] { SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, cust_parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取指定记录的实体信息
        /// <summary>
        /// 获取指定记录的实体信息
        /// </summary>
        public DatabaseBackupOprLogInfo GetEntity(int rID)
        {
            // Created before the query, so a RID with no matching row returns this unfilled entity
            // rather than null. A caller can tell the two cases apart only by inspecting its
            // properties.
            DatabaseBackupOprLogInfo entity = new DatabaseBackupOprLogInfo();
            try
            {
                SqlParameter[] cust_parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, cust_parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 为实体类赋值
        /// </summary>
        private void FillEntity(DatabaseBackupOprLogInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32 and Convert.ToDateTime throw on DBNull, so a NULL RID or Opr_Date
            // fails here. ToString on a DBNull text column yields an empty string instead.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Opr_Desc = dr["Opr_Desc"].ToString();
            entity.Opr_IP = dr["Opr_IP"].ToString();
            entity.Opr_Date = Convert.ToDateTime(dr["Opr_Date"]);
        }
        #endregion

        #region 获取列表
        /// <summary>
        /// 数据列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //构建语句
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check runs on a trimmed, upper-cased copy, so " where x=1" and "And x=1" are
            // both refused. The original, untrimmed text is what gets appended.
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
                // The filter is appended as SQL text. For example, filter "Operator_Code='A01'"
                // with orderBy "Opr_Date DESC" gives "SELECT * FROM
                // <prefix>Database_Backup_OprLogs WHERE 1=1 AND Operator_Code='A01' ORDER BY
                // Opr_Date DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            // A null or empty orderBy adds no ORDER BY clause, so row order is left to the server.
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            //返回结果
            try
            {
                // Only the first table of the returned DataSet is used.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取记录列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //构建语句
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The same filter rules apply as in the unpaged overload. The prefixed table name,
            // filter, key column RID, orderBy, page index and page size go to the procedure as
            // parameters, and the paging itself is done there.
            SqlParameter[] cust_parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Database_Backup_OprLogs"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar,orderBy), 
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};
            //返回结果
            try
            {
                // Uses the ConnectionString member inherited from DAOBase, not the
                // DBConfig.ConnectionString used by the unpaged queries.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, cust_parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表总记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the filter checks sit inside the try, so their exceptions come back wrapped
            // with the CODE_PATH prefix. In GetDataList the same checks throw outside the try and
            // are not wrapped.
            try
            {
                //构建语句
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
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
                    // Only "WHERE " is prepended here, without 1=1 AND. For example, "RID>5"
                    // becomes "SELECT COUNT(*) FROM <prefix>Database_Backup_OprLogs WHERE RID>5".
                    // An empty filter leaves just a trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                //返回结果
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取TopX记录
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            //构建语句
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // topNum is formatted straight into the text, so 10 gives "SELECT TOP 10 *" and 0
            // returns no rows. SQL Server rejects a negative count, and that error surfaces
            // through the catch below.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            //返回结果
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取参数，为参数赋值
        /// <summary>
        /// 用信息实体类为参数赋值
        /// </summary>
        private SqlParameter[] GetParameters(DatabaseBackupOprLogInfo entity)
		{
			// Always builds all six parameters, including @RID, so one array serves both
			// SQL_INSERT and SQL_UPDATE. Each statement binds only the names it references.
			SqlParameter[] parms ={
									SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
									SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
									SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
									SQLHelper.MakeInParam("@Opr_Desc",SqlDbType.VarChar,entity.Opr_Desc),
									SQLHelper.MakeInParam("@Opr_IP",SqlDbType.VarChar,entity.Opr_IP),
									SQLHelper.MakeInParam("@Opr_Date",SqlDbType.DateTime,entity.Opr_Date)};
			return parms;
		}

        /// <summary>
        /// 主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] cust_parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
            return cust_parms;
        }
        #endregion 获取参数

        #region 将DataRow转换成实体类
        /// <summary>
        /// 将DataRow转换成实体类
        /// </summary>
        public DatabaseBackupOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            DatabaseBackupOprLogInfo entity = new DatabaseBackupOprLogInfo();
            // Each column is tested for DBNull and skipped when null, so that property keeps the
            // value the new entity was constructed with instead of throwing as FillEntity would.
            // The row must still contain every named column, or the DataRow indexer throws.
            if (row["RID"] != DBNull.Value) 
                entity.RID = Convert.ToInt32(row["RID"]);
            if (row["Operator_Code"] != DBNull.Value)
                entity.Operator_Code = row["Operator_Code"].ToString();
            if (row["Operator_Name"] != DBNull.Value)
                entity.Operator_Name = row["Operator_Name"].ToString();
            if (row["Opr_Desc"] != DBNull.Value)
                entity.Opr_Desc = row["Opr_Desc"].ToString();
            if (row["Opr_IP"] != DBNull.Value)
                entity.Opr_IP = row["Opr_IP"].ToString();
            if (row["Opr_Date"] != DBNull.Value) 
                entity.Opr_Date = Convert.ToDateTime(row["Opr_Date"]);
            return entity;
        }
        #endregion
    }
}
