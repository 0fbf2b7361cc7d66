/*
 * Reads and writes rows of the prefixed Database_Backups table, which records database backups
 * (database name, backup name, path, length, date, operator), through SQLHelper. Write methods
 * turn an entity into parameters with GetParameters, or a key with GetKeyParameter, and run a text
 * command. Insert and Delete run on the caller's SqlTransaction, while Update and every read run
 * through a connection string. Reads return either a DatabaseBackupInfo filled by FillEntity or a
 * DataTable, whose rows ConvertDataRowToEntity maps back to entities. Each public database method
 * wraps database failures into a plain Exception whose message starts with CODE_PATH and the
 * method name.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core.DataAccess
{
	/// <summary>
	/// 数据库备份记录数据访问类
	/// </summary>
	public class DatabaseBackup : DAOBase
	{
		#region 提升性能，避免在方法中反复申明局部变量
        /// <summary>
        /// Prefix for rethrown error messages. For example, a failing Insert reports
        /// "DAL.DatabaseBackup.Insert(...):" followed by the original message, and only that
        /// message text is carried over.
        /// </summary>
        private const string CODE_PATH = "DAL.DatabaseBackup.";

		/// <summary>
		/// Shared parameter array that Insert and Update overwrite on each call; the other methods
		/// build their own local arrays instead.
		/// </summary>
		private SqlParameter[] parms;
		#endregion

		#region 通用SQL语句
		/// <summary>
		/// Read once from DBConfig when the type is initialized. Static initialization finishes
		/// before any instance field initializer below runs, so every SQL string sees the prefix,
		/// and a later change to DBConfig.Tb_Prefix does not reach these strings.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Database_Backups(Backup_Database_Name,Backup_Name,Backup_Path,Backup_Length,Backup_Date,Operator_Code,Operator_Name)" +
											"VALUES(@Backup_Database_Name,@Backup_Name,@Backup_Path,@Backup_Length,@Backup_Date,@Operator_Code,@Operator_Name)";
		private string SQL_DELETE = "DELETE FROM "+ Tb_Prefix + "Database_Backups WHERE RID=@RID";
		private string SQL_UPDATE = "UPDATE "+ Tb_Prefix + "Database_Backups SET Backup_Database_Name=@Backup_Database_Name,Backup_Name=@Backup_Name,Backup_Path=@Backup_Path,Backup_Length=@Backup_Length,Backup_Date=@Backup_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name WHERE RID=@RID";

		/// <summary>
		/// Same text as SQL_EXISTS_BY_ID. GetEntity reads the columns of the first row, while
		/// ExistsByID only tests whether any row comes back.
		/// </summary>
		private string SQL_GETENTITY = "SELECT * FROM "+ Tb_Prefix + "Database_Backups WHERE RID=@RID";
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Database_Backups WHERE RID=@RID";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Database_Backups WHERE Backup_Database_Name=@Backup_Database_Name";
		private string SQL_GETLIST = "SELECT * FROM "+ Tb_Prefix + "Database_Backups";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+ Tb_Prefix + "Database_Backups";
		/// <summary>
		/// GetTopXDataList fills the {0} placeholder with the row count, e.g. 5 gives "SELECT TOP 5
		/// * FROM &lt;prefix&gt;Database_Backups".
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Database_Backups";
        /// <summary>
        /// Name of the paging stored procedure, also built with the table prefix. The paged
        /// GetDataList passes it the table name, filter, key column, order and page values as
        /// parameters.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion

		#region Constructors
		public DatabaseBackup()
		{
		}
		#endregion

		#region 插删改数据相关方法
		/// <summary>
		/// 插入一条记录到表中
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
        public bool Insert(DatabaseBackupInfo entity, SqlTransaction trans)
        {
			try
			{
				// Every column in the INSERT is bound from the entity. Because the command runs on
				// trans, the row becomes permanent only when the caller commits that transaction.
				parms = GetParameters(entity);
                // Returns true when at least one row was written; a database error ends in the
                // catch below rather than returning false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                // return value
                return (rowsAffected > 0);
            }
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 从数据库中删除一条记录
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
        public bool Delete(int rID, SqlTransaction trans)
        {
			try
			{
				// Deletes by primary key. False means no row had that RID, for example one already
				// deleted earlier in the same transaction.
				SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE, parms);

                // return value
                return (rowsAffected > 0);
            }
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 更新数据库中一条记录
		/// </summary>
		/// <param name="entity"></param>
		/// <returns></returns>
		public bool Update(DatabaseBackupInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Takes no transaction and runs by itself on DBConfig.ConnectionString, so it is
				// not rolled back with work done through the trans of Insert or Delete. entity.RID
				// picks the row, and false means no row has that RID.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// return value
				return (rowsAffected > 0);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}
		#endregion

		#region 获取实体相关方法

		/// <summary>
		/// 根据rID判断记录是否存在
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public bool ExistsByID(int rID)
		{
			bool rtnflag = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				// Any returned row counts as a match; no column is read.
				if(dr.Read())
				{
					rtnflag = true;
				}
				dr.Close();
				// return value
				return rtnflag;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 根据Backup_Database_Name判断记录是否存在
		/// </summary>
		/// <param name="backup_Database_Name"></param>
		/// <returns></returns>
		public bool ExistsByName(string backup_Database_Name)
		{
			bool rtnflag = false;
			try
			{
				// Matches on Backup_Database_Name, not Backup_Name, so true means at least one
				// backup is recorded for that database.
				SqlParameter[] parms = { SQLHelper.MakeInParam("@Backup_Database_Name", SqlDbType.VarChar, backup_Database_Name) };
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if(dr.Read())
				{
					rtnflag = true;
				}
				dr.Close();
				// return value
				return rtnflag;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 根据rID获取实体
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public DatabaseBackupInfo GetEntity(int rID)
		{
			// Created before the query, so when no row has that RID the caller gets an entity with
			// default values rather than null.
			DatabaseBackupInfo entity = new DatabaseBackupInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID);
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read())
				{
					FillEntity(entity, dr);
				}
				dr.Close();
				// return value
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 返回实体共用方法
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="dr"></param>
        private void FillEntity(DatabaseBackupInfo entity, SqlDataReader dr)
        {
            // Reads by column name, so the column order of SELECT * does not matter. A DBNull RID
            // or Backup_Date makes Convert throw InvalidCastException, which GetEntity wraps; a
            // DBNull text column becomes an empty string through DBNull.ToString.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Backup_Database_Name = dr["Backup_Database_Name"].ToString();
            entity.Backup_Name = dr["Backup_Name"].ToString();
            entity.Backup_Path = dr["Backup_Path"].ToString();
            // Backup_Length is kept as text here and in GetParameters, which binds it as VarChar.
            entity.Backup_Length = dr["Backup_Length"].ToString();
            entity.Backup_Date = Convert.ToDateTime(dr["Backup_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
        }
		
		#endregion
		
		#region 获取列表及分页列表方法

		/// <summary>
		/// 查询所有数据
		/// 示例：GetDataList("","New_Category_Code,Sort_Value DESC")
		/// </summary>
		/// <param name="sqlFilter">过滤条件，不能以where或and开头</param>
		/// <param name="orderBy">排序字段，不含order by</param>
		/// <returns>DataTable记录集</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// Null is treated as no filter. The checks below uppercase and trim the filter, so
			// both " where x=1" and "And x=1" are rejected. These throws happen outside the try
			// and reach the caller unwrapped.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpCase = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpCase.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpCase.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string sqlExc = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// The filter is appended as SQL text after "WHERE 1=1 AND". For example, filter
				// "Operator_Code='01'" with orderBy "Backup_Date DESC" gives "SELECT * FROM
				// <prefix>Database_Backups WHERE 1=1 AND Operator_Code='01' ORDER BY Backup_Date
				// DESC".
				sqlExc += " WHERE 1=1" + " AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sqlExc += " ORDER BY " + orderBy;
			}
			try
			{
				// The rows are in the first table of the returned DataSet.
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlExc).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 分页查询数据
		/// </summary>
		/// <param name="currPage">当前页码索引值</param>
		/// <param name="pageSize">分页大小</param>
		/// <param name="sqlFilter">过滤条件，不能以where或and开头</param>
		/// <param name="orderBy">排序字段，不含order by</param>
		/// <returns>DataTable记录集</returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpCase = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpCase.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpCase.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// The filter goes to the procedure without the WHERE keyword, and RID is named as the
			// key column. currPage is passed unchanged as @PageIndex.
			SqlParameter[] parms = {
						SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Database_Backups"),
						SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
						SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
						SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
						SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
						SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				   };
			try
			{
				// Uses the ConnectionString inherited from DAOBase rather than
				// DBConfig.ConnectionString; GetDataListCnt does the same.
				return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 统计数据总数
		/// </summary>
		/// <param name="sqlFilter">过滤条件，不能以where或and开头</param>
		/// <returns>记录数</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// Here the checks sit inside the try, so a rejected filter reaches the caller
				// wrapped, with "DAL.DatabaseBackup.GetDataListCnt(...):" in front of the message.
				sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
				string sqlFilterUpCase = sqlFilter.ToUpper().Trim();
				if (sqlFilterUpCase.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if (sqlFilterUpCase.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if (!string.IsNullOrEmpty(sqlFilter))
				{
					sqlFilter = "WHERE " + sqlFilter;
				}
				
				// With an empty filter this is "SELECT COUNT(*) FROM <prefix>Database_Backups "
				// with a trailing space. With "Backup_Name='a'" it becomes "... Database_Backups
				// WHERE Backup_Name='a'".
				string sqlExc = SQL_GETLIST_CNT + " " + sqlFilter;
				// SQL Server returns COUNT(*) as int, which is what makes the direct cast succeed.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlExc);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 查询前topNum条数据
		/// </summary>
		/// <param name="topNum">top个数</param>
		/// <param name="sqlFilter">过滤条件，不能以where或and开头</param>
		/// <param name="orderBy">排序字段，不含order by</param>
		/// <returns>DataTable记录集</returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sqlFilterUpCase = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpCase.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpCase.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// topNum is formatted straight into the TOP clause, so 0 yields an empty table. The
			// filter and order are then appended as in GetDataList.
			string sqlExc = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				sqlExc += " WHERE 1=1" + " AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sqlExc += " ORDER BY " + orderBy;
			}
			try
			{
				return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlExc).Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}
		
		#endregion
		
		#region 数据转换相关方法
		
		/// <summary>
        /// Get SqlParameters
		/// </summary>
		/// <param name="entity"></param>
        private SqlParameter[] GetParameters(DatabaseBackupInfo entity)
        {
			// Binds every column of the entity, RID included, so the same array serves both
			// SQL_INSERT and SQL_UPDATE. Parameter names must match the placeholders in those
			// strings.
			SqlParameter[] parms ={
                     SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                     SQLHelper.MakeInParam("@Backup_Database_Name", SqlDbType.VarChar, entity.Backup_Database_Name),
                     SQLHelper.MakeInParam("@Backup_Name", SqlDbType.VarChar, entity.Backup_Name),
                     SQLHelper.MakeInParam("@Backup_Path", SqlDbType.VarChar, entity.Backup_Path),
                     SQLHelper.MakeInParam("@Backup_Length", SqlDbType.VarChar, entity.Backup_Length),
                     SQLHelper.MakeInParam("@Backup_Date", SqlDbType.DateTime, entity.Backup_Date),
                     SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
                     SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name)
                     };
            return parms;
      }

        /// <summary>
        /// Get Key SqlParameter.
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
            return parms;
        }

        /// <summary>
        /// Maps one row from a DataTable returned by the list methods to an entity. Unlike
        /// FillEntity, it skips DBNull columns, leaving those properties at the values a new
        /// DatabaseBackupInfo starts with.
        /// </summary>
        public DatabaseBackupInfo ConvertDataRowToEntity(DataRow row)
        {
            DatabaseBackupInfo entity = new DatabaseBackupInfo();
            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Backup_Database_Name"] != DBNull.Value)
            {
                entity.Backup_Database_Name = row["Backup_Database_Name"].ToString();
            }
            if (row["Backup_Name"] != DBNull.Value)
            {
                entity.Backup_Name = row["Backup_Name"].ToString();
            }
            if (row["Backup_Path"] != DBNull.Value)
            {
                entity.Backup_Path = row["Backup_Path"].ToString();
            }
            if (row["Backup_Length"] != DBNull.Value)
            {
                entity.Backup_Length = row["Backup_Length"].ToString();
            }
            if (row["Backup_Date"] != DBNull.Value)
            {
                entity.Backup_Date = Convert.ToDateTime(row["Backup_Date"]);
            }
            if (row["Operator_Code"] != DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }
            return entity;
        }
		#endregion
	}
}
