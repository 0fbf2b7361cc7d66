/*
 * Reads and writes rows of the prefixed Gift_Supplier_Dict table keyed by the string Supplier_Code
 * and maps them to and from SupplierInfo entities through SQLHelper. Single-row commands take
 * their parameters from GetParameters (all four columns) or GetKeyParameter (the code only), and
 * each one opens its own connection from a connection string rather than joining a transaction.
 * UpdateStatus changes only the Status column. Lists come either from the filter and sort text
 * appended to a plain SELECT or from the paging stored procedure, and GetDataListCnt counts
 * matches for the same filter. Failures inside each try block are rethrown as a new Exception
 * prefixed with the method name.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
	/// <summary>
	/// 供应商基础数据字典(Gift_Supplier_Dict)
	/// </summary>
	public class Supplier:DAOBase
	{
		private const string CODE_PATH = "DAL.Supplier.";
		/// <summary>
		/// Read once when the type is initialized; the table name in every SQL text below and the
		/// procedure name are built from it.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		/// <summary>
		/// Supplier_Code is supplied by the caller, so two inserts with the same code both reach
		/// the database; ExistsByID can be checked first.
		/// </summary>
		private string SQL_INSERT = 
			"INSERT INTO " + Tb_Prefix + "Gift_Supplier_Dict(" +
			"Supplier_Code,Supplier_Name,Input_Code,Status)" +
			"VALUES(" +
			"@Supplier_Code,@Supplier_Name,@Input_Code,@Status)";

		private string SQL_DELETE = 
			"DELETE FROM " + Tb_Prefix + "Gift_Supplier_Dict " +
			"WHERE Supplier_Code=@Supplier_Code";

		/// <summary>
		/// Supplier_Code is both set and matched by the same parameter, so this can change the
		/// name, input code and status but never the code itself.
		/// </summary>
		private string SQL_UPDATE = 
			"UPDATE " + Tb_Prefix + "Gift_Supplier_Dict SET " +
			"Supplier_Code=@Supplier_Code,Supplier_Name=@Supplier_Name,Input_Code=@Input_Code,Status=@Status " +
			"WHERE Supplier_Code=@Supplier_Code";

		/// <summary>
		/// Used by UpdateStatus to change Status alone while leaving the other columns as they are.
		/// </summary>
		private string SQL_UPDATE_STATUS = 
			"UPDATE " + Tb_Prefix + "Gift_Supplier_Dict SET " +
			"Status=@Status " +
			"WHERE Supplier_Code=@Supplier_Code";

		private string SQL_GETENTITY = 
			"SELECT * FROM " + Tb_Prefix + "Gift_Supplier_Dict " +
			"WHERE Supplier_Code=@Supplier_Code";

		/// <summary>
		/// Same text as SQL_GETENTITY; only whether a row comes back is used.
		/// </summary>
		private string SQL_EXISTS_BY_ID =		
			"SELECT * FROM " + Tb_Prefix + "Gift_Supplier_Dict " +
			"WHERE Supplier_Code=@Supplier_Code";

		/// <summary>
		/// Matches on the name, so it can find a supplier with the same name under a different
		/// code.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = 
			"SELECT * FROM " + Tb_Prefix + "Gift_Supplier_Dict " +
			"WHERE Supplier_Name=@Supplier_Name";

		/// <summary>
		/// GetDataList appends its own " WHERE 1=1 AND " and ORDER BY text to this.
		/// </summary>
		private string SQL_GETLIST =		
			"SELECT * FROM " + Tb_Prefix + "Gift_Supplier_Dict";

		private string SQL_GETLIST_CNT =
			"SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Supplier_Dict";

		/// <summary>
		/// Paging procedure name, prefixed like the tables; only the paged GetDataList uses it.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";

		/// <summary>
		/// Instance field that Insert, Update and UpdateStatus overwrite, and that the unpaged
		/// GetDataList passes as its parameter list.
		/// </summary>
		SqlParameter[] parms;

		#region 创建与实体对象匹配的参数集合(private SqlParameter[] GetParameters())
		/// <summary>
		/// 创建与实体对象匹配的参数集合
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns>参数集合</returns>
		private SqlParameter[] GetParameters(Model.Gift.SupplierInfo entity)
		{
			// Every parameter is VarChar, including @Status. The same array serves INSERT and
			// UPDATE, where @Supplier_Code is both a value and the WHERE key.
			SqlParameter[] parameters = {
						SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, entity.Supplier_Code), 
						SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, entity.Supplier_Name), 
						SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code), 
						SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status) 
			};

			return parameters;
        }
        #endregion

		#region 创建主键的SQL参数集合(private SqlParameter[] GetKeyParameter(...))
		/// <summary>
		/// 创建与实体对象主键匹配的SQL参数集合
		/// </summary>
		/// <param name="supplier_Code">主键</param>
		/// <returns>SQL参数集合</returns>
		private SqlParameter[] GetKeyParameter(string supplier_Code)
		{
			// The single @Supplier_Code parameter used by Delete, ExistsByID and GetEntity.
			SqlParameter[] parameters = {
				SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, supplier_Code)
			};

			return parameters;
        }
        #endregion

		#region 插入(public bool Insert(...)
		/// <summary>
		/// 插入一条记录。
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>返回布尔值</returns>
		public bool Insert(Model.Gift.SupplierInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Opens its own connection from DBConfig.ConnectionString; there is no transaction
				// overload here, unlike the stock-book insert.
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// True when at least one row was inserted.
				return (rowsAffected>0)?true:false;
			}
			catch(Exception ext)
			{
                // The new exception holds only the original message text, not the caught exception
                // itself.
                throw new Exception("DAL.Supplier.Supplier.Insert(...):" + ext.Message);
            }
        }
        #endregion

		#region 删除(public bool Delete(...)
		/// <summary>
		/// 从持久体中删除一条记录。
		/// </summary>
		/// <param name="supplier_Code">键值</param>
		/// <returns>返回布尔值</returns>
		public bool Delete(string supplier_Code)
		{
			try
			{
				SqlParameter[] parameters = GetKeyParameter(supplier_Code);
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parameters);
				// False when no supplier had this code.
				if (rowsAffected>0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.Delete(...):" + ext.Message);
            }
        }
        #endregion

		#region 编辑(public bool Update(...))
		/// <summary>
		/// 编辑一条记录。
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>返回布尔值</returns>
		public bool Update(Model.Gift.SupplierInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Example: an entity with code "S01" and status changed rewrites name, input code
				// and status of row "S01"; an unknown code changes nothing and returns false.
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return (rowsAffected>0)?true:false;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.Update(...):" + ext.Message);
			}
        }
        #endregion

        #region 更新状态 ====================================
        /// <summary>
        /// key is the Supplier_Code and value the new Status text. It returns true when a matching
        /// row was updated and false when no supplier has that code.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // Parameter order does not matter here, because they are bound by name in
                // SQL_UPDATE_STATUS.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, value), 
				    SQLHelper.MakeInParam("@Supplier_Code", SqlDbType.VarChar, key) 
                };

                int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception ext)
            {
                throw new Exception("DAL.Supplier.Supplier.UpdateStatus(...):" + ext.Message);
            }
        }
        #endregion

		#region 判断记录是否存在(public bool ExistsByID(...)
		/// <summary>
		/// 判断记录是否存在。
		/// </summary>
		/// <param name="supplier_Code">键值</param>
		/// <returns>返回布尔值，存在返回true，否则返回false</returns>
		public bool ExistsByID(string supplier_Code)
		{
			bool result = false;

			try
			{
				SqlParameter[] parameters = GetKeyParameter(supplier_Code);
				// Only the result of the first Read is used; the selected columns are ignored.
				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parameters);
				if(sdr.Read())
				{
					result = true;
				}
				// The reader is closed before the result is returned.
				sdr.Close();
				return result;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.ExistsByID(...):" + ext.Message);
            }
        }
        #endregion

		#region 判断记录是否存在(public bool ExistsByName(...))
		/// <summary>
		/// 判断记录是否存在。
		/// </summary>
		/// <param name="supplier_Name">供应商名称</param>
		/// <returns>返回布尔值，存在返回true，否则返回false</returns>
		public bool ExistsByName(string supplier_Name)
		{
            bool result = false;

            try
            {
                // Built inline because the name is not the key handled by GetKeyParameter.
                SqlParameter[] parameters = {                            
                    SQLHelper.MakeInParam("@Supplier_Name", SqlDbType.VarChar, supplier_Name)
                };

				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parameters);
				if(sdr.Read())
				{
					result = true;
				}
				sdr.Close();
				return result;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.ExistsByName(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合中的一条记录(public Model.Gift.SupplierInfo GetEntity(...)
		/// <summary>
		/// 获取记录集合中的一条记录。
		/// </summary>
		/// <param name="supplier_Code">键值</param>
		/// <returns>返回一个实体类</returns>
		public Model.Gift.SupplierInfo GetEntity(string supplier_Code)
		{
            // Created before the query, so an unknown code returns an entity with default (null)
            // fields rather than null.
            Model.Gift.SupplierInfo entity = new Model.Gift.SupplierInfo();

			try
			{
				SqlParameter[] parameters = GetKeyParameter(supplier_Code);

				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameters);
				if (sdr.Read())
				{
					// ToString turns a DBNull column into an empty string, so NULL columns come
					// back as "" and never fail this mapping.
					entity.Supplier_Code = sdr["Supplier_Code"].ToString(); 
					entity.Supplier_Name = sdr["Supplier_Name"].ToString(); 
					entity.Input_Code = sdr["Input_Code"].ToString(); 
					entity.Status = sdr["Status"].ToString(); 
				}
				sdr.Close();
				return entity;
			}
			catch (Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.GetEntity(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合(public DataTable GetDataList(...)
		/// <summary>
		/// 获取记录集合
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序字段</param>
		/// <returns>返回DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{ 
			// A null filter means no WHERE clause.
			sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// The filter must be a bare condition such as "Status='1'"; after ToUpper and Trim,
			// text beginning with WHERE or AND is rejected, because the method writes those words
			// itself.
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			else if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string sql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: filter "Supplier_Name='X'" with orderBy "Supplier_Code" gives "SELECT *
				// FROM <prefix>Gift_Supplier_Dict WHERE 1=1 AND Supplier_Name='X' ORDER BY
				// Supplier_Code".
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}

			if (!string.IsNullOrEmpty(orderBy))
			{
				sql = sql + " ORDER BY " + orderBy;
            }

            try
			{
				DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
				// The single result set of the SELECT is returned as the first table.
				return ds.Tables[0];
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.GetDataList(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合(public DataTable GetDataList(int,int,...)
		/// <summary>
		/// 获取记录集合
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序字段</param>
		/// <returns>记录集合</returns>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
			// Same null handling and leading-keyword check as the unpaged overload, thrown before
			// the try block and so without the method prefix.
			sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			else if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// Supplier_Code is given as the key column, and the filter, sort text, page index and
			// page size are passed to the procedure unchanged.
			SqlParameter[] parameters = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,(Tb_Prefix + "Gift_Supplier_Dict")),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Supplier_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

			try
			{
				// Uses ConnectionString rather than DBConfig.ConnectionString, which the other
				// reads use.
				DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters);
				return ds.Tables[0];
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.GetDataList(...):" + ext.Message);
            }
        }
		#endregion

		#region 获取记录集合数量(public int GetDataListCnt(...)
		/// <summary>
		/// 获取记录集合数量
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <returns>记录集合数量</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// The checks here run inside the try block, so a rejected filter is re-wrapped
				// with the "GetDataListCnt(...):" prefix.
				sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if (sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				else if(sqlFilterUpper.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}

				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// No "1=1 AND" here. For example, "Status='1'" gives "SELECT COUNT(*) FROM
					// <prefix>Gift_Supplier_Dict WHERE Status='1'".
					sqlFilter = "WHERE " + sqlFilter;
				}

				string sql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) returns an int, so the cast unboxes it directly.
				return (int)(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql));
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.Supplier.Supplier.GetDataListCnt(...):" + ext.Message);
			}
        }
		#endregion
	}
}
