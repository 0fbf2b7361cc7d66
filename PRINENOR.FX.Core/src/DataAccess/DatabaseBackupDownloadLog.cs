/*
 * Reads and writes rows of the prefixed Database_Backup_DownloadLogs table, each recording that an
 * operator downloaded a backup (Backup_ID, operator code and name, IP, date). Writes bind an
 * entity's values through GetParameters, or the key through GetKeyParameter, and run a text
 * command on their own connection from DBConfig.ConnectionString; none of them takes a
 * transaction. A single row comes back as a DatabaseBackupDownloadLogInfo via FillEntity, and
 * lists come back as DataTables from filtered, top-N or paged queries. ConvertDataRowToEntity
 * turns a list row back into an entity. Database failures are rethrown as a plain Exception
 * prefixed with CODE_PATH and the method name.
 */
#region System
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
#endregion

#region Open Source
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model;
#endregion

namespace PRINENOR.FX.Core.DataAccess
{
    /// <summary>
    /// Description：[Tb_Database_Backup_DownloadLog]
    /// WritenDate：2012-07-06 10:13:14
    /// </summary>
    public class DatabaseBackupDownloadLog : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown messages. For example, a failing Delete reports
        /// "DAL.DatabaseBackupDownloadLog.Delete(...):" followed by the original message text.
        /// </summary>
        private const string CODE_PATH = "DAL.DatabaseBackupDownloadLog.";

        #region Sql语句以及参数
        /// <summary>
        /// Read once when the type is initialized, before the instance field initializers below
        /// run, so every SQL string carries the prefix current at that moment.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string
            SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Database_Backup_DownloadLogs(Backup_ID,Operator_Code,Operator_Name,Download_IP,Download_Date)VALUES(@Backup_ID,@Operator_Code,@Operator_Name,@Download_IP,@Download_Date)",
            SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Database_Backup_DownloadLogs WHERE RID=@RID",
            SQL_UPDATE = "UPDATE " + Tb_Prefix + "Database_Backup_DownloadLogs SET Backup_ID=@Backup_ID,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Download_IP=@Download_IP,Download_Date=@Download_Date WHERE RID=@RID",
            SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Database_Backup_DownloadLogs WHERE RID=@RID",
            SQL_EXISTS_BY_ID= "SELECT * FROM " + Tb_Prefix + "Database_Backup_DownloadLogs WHERE RID=@RID",
            SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Database_Backup_DownloadLogs WHERE Operator_Name=@Operator_Name",
            SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Database_Backup_DownloadLogs",
            SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Database_Backup_DownloadLogs",
            SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Database_Backup_DownloadLogs",
            PRO_GETLIST = Tb_Prefix + "Pager201301"; //存储过程名

        /// <summary>
        /// Shared array that Insert and Update overwrite on each call; the other methods use local
        /// arrays.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        /// <summary>
        /// 增加一条记录
        /// </summary>
        public bool Insert(DatabaseBackupDownloadLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Runs outside any transaction on its own connection. Backup_ID is written as
                // given, and no check against the backups table is made in this method.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // True when at least one row was written; errors go to the catch instead.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                // False means no row had that RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        public bool Update(DatabaseBackupDownloadLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // The row is chosen by entity.RID, and every other column is overwritten with the
                // entity's current values. The entity should therefore be fully loaded first, for
                // example through GetEntity.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms);
                // Any returned row counts as existing; no column is read.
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
        /// True when at least one download is logged under that Operator_Name.
        /// </summary>
        public bool ExistsByName(string operator_Name)
        {
            bool result = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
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


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public DatabaseBackupDownloadLogInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID yields an entity with default values, not
            // null.
            DatabaseBackupDownloadLogInfo entity = new DatabaseBackupDownloadLogInfo();

            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, keyParms);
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
        /// 给实体对象赋值
        /// </summary>
        private void FillEntity(DatabaseBackupDownloadLogInfo entity, SqlDataReader dr)
        {
            // No DBNull checks here. A DBNull RID, Backup_ID or Download_Date makes Convert throw
            // InvalidCastException, which GetEntity wraps, while a DBNull text column becomes an
            // empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Backup_ID = Convert.ToInt32(dr["Backup_ID"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Download_IP = dr["Download_IP"].ToString();
            entity.Download_Date = Convert.ToDateTime(dr["Download_Date"]);
        }

        /// <summary>
        /// 得到数据表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes no filter. The uppercase-and-trim checks reject filters that begin with
            // WHERE or AND in any case, and these throws are outside the try, so they reach the
            // caller unwrapped.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))   { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string strSql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
				// For example, filter "Backup_ID=3" with orderBy "Download_Date DESC" gives
				// "SELECT * FROM <prefix>Database_Backup_DownloadLogs WHERE 1=1 AND Backup_ID=3
				// ORDER BY Download_Date DESC".
				strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
				strSql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据表.(带分页功能)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // Same paging procedure as the backups table, pointed at this table through @TableName
            // with RID as the key column. The filter has no WHERE keyword, and currPage goes
            // through unchanged as @PageIndex.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Database_Backup_DownloadLogs"),
                SQLHelper.MakeInParam("@SqlFilter",  SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy",  SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",    SqlDbType.Int, pageSize)
            };

            try
            {
                // Uses the ConnectionString inherited from DAOBase and returns the first table of
                // the DataSet.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到行数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // These checks are inside the try, so a rejected filter surfaces wrapped with the
                // GetDataListCnt prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND"))   { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // An empty filter gives "SELECT COUNT(*) FROM <prefix>Database_Backup_DownloadLogs
                // " with a trailing space. "Backup_ID=3" gives "... DownloadLogs WHERE
                // Backup_ID=3".
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as int from SQL Server, so the direct cast holds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据表：获取前几行的数据.(带条件过滤用)
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // topNum is formatted into the TOP clause, e.g. 10 gives "SELECT TOP 10 * FROM
            // <prefix>Database_Backup_DownloadLogs", and 0 gives an empty table. The filter and
            // order are then appended as in GetDataList.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        //过程方法
        private SqlParameter[] GetParameters(DatabaseBackupDownloadLogInfo entity)
        {
            // One array serves both SQL_INSERT and SQL_UPDATE, so the names must match the
            // placeholders in both strings. Backup_ID and RID are bound as Int.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Backup_ID", SqlDbType.Int, entity.Backup_ID),
                SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
                SQLHelper.MakeInParam("@Download_IP", SqlDbType.VarChar, entity.Download_IP),
                SQLHelper.MakeInParam("@Download_Date", SqlDbType.DateTime, entity.Download_Date)
            };

            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] keyParms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",   SqlDbType.Int, rID)
            };

            return keyParms;
        }

        /// <summary>
        /// Maps one row from a list query to an entity, skipping DBNull columns so that those
        /// properties keep the values a new DatabaseBackupDownloadLogInfo starts with. This differs
        /// from FillEntity, where some DBNull columns throw.
        /// </summary>
        public DatabaseBackupDownloadLogInfo ConvertDataRowToEntity(DataRow row)
        {
            DatabaseBackupDownloadLogInfo entity = new DatabaseBackupDownloadLogInfo();
			if(row["RID"] != DBNull.Value)
			{
				entity.RID = Convert.ToInt32(row["RID"]);
			}
			if(row["Backup_ID"] != DBNull.Value)
			{
				entity.Backup_ID = Convert.ToInt32(row["Backup_ID"]);
			}
			if(row["Operator_Code"] != DBNull.Value)
			{
				entity.Operator_Code = row["Operator_Code"].ToString();
			}
			if(row["Operator_Name"] != DBNull.Value)
			{
				entity.Operator_Name = row["Operator_Name"].ToString();
			}
			if(row["Download_IP"] != DBNull.Value)
			{
				entity.Download_IP = row["Download_IP"].ToString();
			}
			if(row["Download_Date"] != DBNull.Value)
			{
				entity.Download_Date = Convert.ToDateTime(row["Download_Date"]);
			}
			 return entity;
        }
    }
}
