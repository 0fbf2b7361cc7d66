/*
 * Reads and writes rows of the prefixed Duties table through SQLHelper, mapping its five columns
 * one-to-one onto DutyInfo properties. Single-row writes and lookups bind values as VarChar
 * parameters built by GetParameters or GetKeyParameter. List and count queries instead append
 * caller-supplied filter and ordering text to fixed SELECT statements, after a shared guard that
 * refuses filters starting with WHERE or AND. Paging is handed to the Pager201301 stored procedure
 * under the same prefix. Every public method rethrows a failure as a new Exception that starts
 * with CODE_PATH and the method name and carries only the inner message.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
	public class Duty : DAOBase
	{
		private const string CODE_PATH = "DAL.Duty.";
		/// <summary>
		/// Static, so it is set from DBConfig before the instance SQL fields below are initialized;
		/// they concatenate it into every table and procedure name.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary>
		/// Holds the array last built by Insert, Update or UpdateStatus; the other methods declare
		/// local arrays of the same name instead.
		/// </summary>
		private SqlParameter[] parms;
		private string SQL_INSERT =
			"INSERT INTO " + Tb_Prefix + "Duties("
			+"Duty_Code,"
			+"Duty_Name,"
			+"Input_Code,"
			+"Status,"
			+"Shop_Code)"
			+"VALUES("
			+"@Duty_Code,"
			+"@Duty_Name,"
			+"@Input_Code,"
			+"@Status,"
			+"@Shop_Code)";
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Duties WHERE Duty_Code=@Duty_Code";
		/// <summary>
		/// The key appears in both SET and WHERE, so the code itself never changes, while Shop_Code
		/// is rewritten and an update can move a duty to another shop.
		/// </summary>
		private string SQL_UPDATE = 
			"UPDATE " + Tb_Prefix + "Duties SET "
			+"Duty_Code=@Duty_Code,"
			+"Duty_Name=@Duty_Name,"
			+"Input_Code=@Input_Code,"
			+"Status=@Status,"
			+"Shop_Code=@Shop_Code "
			+"WHERE Duty_Code=@Duty_Code";
		private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Duties SET Status=@Status WHERE Duty_Code=@Duty_Code";

		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Duties WHERE Duty_Code=@Duty_Code";
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Duties WHERE Duty_Code=@Duty_Code";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Duties WHERE Duty_Name=@Duty_Name AND Shop_Code=@Shop_Code";
		
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Duties";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Duties";
		/// <summary>
		/// The {0} placeholder is filled by string.Format in GetTopXDataList; for example, 10 gives
		/// SELECT TOP 10 * FROM &lt;prefix&gt;Duties.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Duties";
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";


		/// <summary>
		/// Returns true when at least one row was inserted; a statement that fails in the database
		/// surfaces as the wrapped exception, not as false.
		/// </summary>
		public bool Insert(DutyInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
		public bool Delete(string duty_Code)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(duty_Code);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}
		/// <summary>
		/// Returns false when no row has entity.Duty_Code, because the affected count is then 0.
		/// </summary>
		public bool Update(DutyInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}

        /// <summary>
        /// key is the Duty_Code and value the new Status; the array order does not matter because
        /// SqlClient binds parameters by name.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[] 
                {
                    SQLHelper.MakeInParam("@Status" , SqlDbType.VarChar , value),
                    SQLHelper.MakeInParam("@Duty_Code" , SqlDbType.VarChar , key)
                };
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return ret > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// True when at least one duty in the given shop has exactly this name; the same name under
        /// a different Shop_Code is not a match.
        /// </summary>
        public bool ExistsByName(string duty_Name, string shopCode)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Duty_Name" , SqlDbType.VarChar , duty_Name), SQLHelper.MakeInParam("@Shop_Code" , SqlDbType.VarChar , shopCode) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if( dr.Read() )
				{
					result = true;
				}
				dr.Close();
				return result;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// When no row matches, the freshly constructed DutyInfo is returned unfilled rather than
		/// null, so a caller has to inspect a property such as Duty_Code to detect a miss.
		/// </summary>
		public DutyInfo GetEntity(string duty_Code)
		{
			DutyInfo entity= new DutyInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(duty_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if (dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// DBNull.ToString() yields an empty string, so a NULL column becomes "" here, unlike
		/// ConvertDataRowToEntity, which leaves that property untouched.
		/// </summary>
		private void FillEntity(DutyInfo entity, SqlDataReader dr)
		{
			entity.Duty_Code = dr["Duty_Code"].ToString();
			entity.Duty_Name = dr["Duty_Name"].ToString();
			entity.Input_Code = dr["Input_Code"].ToString();
			entity.Status = dr["Status"].ToString();
			entity.Shop_Code = dr["Shop_Code"].ToString();
		}
		
		public DataTable GetDataList( string sqlFilter, string orderBy )
		{
			// Null means no filter. The guard tests a trimmed, upper-cased copy only, so the
			// appended text keeps its own case and spacing; "  and Status='1'" is refused, and so
			// is any filter whose first word merely begins with those letters.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string newSqlFilter = sqlFilter.ToUpper().Trim();
			if( newSqlFilter.StartsWith( "WHERE" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"where\"开头！" );
			}
			if( newSqlFilter.StartsWith( "AND" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"and\"开头！" );
			}		
			string strSql = SQL_GETLIST;
			if( !string.IsNullOrEmpty( sqlFilter ) )
			{
				// The 1=1 lets the filter be joined with AND unconditionally; for example,
				// "Status='1'" with orderBy "Duty_Name" gives SELECT * FROM <prefix>Duties WHERE
				// 1=1 AND Status='1' ORDER BY Duty_Name.
				strSql += " WHERE 1=1 AND " + sqlFilter;
			}	
			if( !string.IsNullOrEmpty( orderBy ) )
			{
				strSql += " ORDER BY " + orderBy;
			}
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}			
		
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string newSqlFilter = sqlFilter.ToUpper().Trim();
			if( newSqlFilter.StartsWith( "WHERE" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"where\"开头！" );
			}
			if( newSqlFilter.StartsWith( "AND" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"and\"开头！" );
			}	
			// The filter goes bare as a parameter value alongside the table and key column names,
			// so no WHERE is added here; page index and size are passed as Int.
			SqlParameter[] parms = new SqlParameter[]
			{						
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Duties"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Duty_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			try
			{					
				// Uses the ConnectionString member reached through DAOBase, not
				// DBConfig.ConnectionString as the other methods do, and returns the first result
				// table.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}	
		
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
				string newSqlFilter = sqlFilter.ToUpper().Trim();
				if( newSqlFilter.StartsWith( "WHERE" ) )
				{
					throw new Exception( "参数[sqlFilter]的值不能以\"where\"开头！" );
				}
				if( newSqlFilter.StartsWith( "AND" ) )
				{
					throw new Exception( "参数[sqlFilter]的值不能以\"and\"开头！" );
				}	
				if( !string.IsNullOrEmpty( sqlFilter ) )
				{
					// Unlike the list methods, WHERE is prefixed directly without 1=1; an empty
					// filter leaves SELECT COUNT(*) FROM <prefix>Duties plus a trailing space,
					// which counts every row.
					sqlFilter = "WHERE " + sqlFilter;
				}	
				string strSql = SQL_GETLIST_CNT + " " + sqlFilter;				
				// COUNT(*) comes back as a boxed int, so the direct cast unboxes it.
				return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text,strSql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}

		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string newSqlFilter = sqlFilter.ToUpper().Trim();
			if( newSqlFilter.StartsWith( "WHERE" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"where\"开头！" );
			}
			if( newSqlFilter.StartsWith( "AND" ) )
			{
				throw new Exception( "参数[sqlFilter]的值不能以\"and\"开头！" );
			}		
			// topNum is inserted as text before any filter or ordering is appended, so TOP applies
			// after WHERE and ORDER BY take effect.
			string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
			if( !string.IsNullOrEmpty( sqlFilter ) )
			{
				strSql += " WHERE 1=1 AND " + sqlFilter;
			}	
			if( !string.IsNullOrEmpty( orderBy ) )
			{
				strSql += " ORDER BY " + orderBy;
			}
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}	
		
		/// <summary>
		/// The parameter names match both SQL_INSERT and SQL_UPDATE, so one array serves both
		/// statements.
		/// </summary>
		private SqlParameter[] GetParameters(DutyInfo entity)
		{
			return new SqlParameter[] 
			{
				SQLHelper.MakeInParam("@Duty_Code" , SqlDbType.VarChar , entity.Duty_Code),
				SQLHelper.MakeInParam("@Duty_Name" , SqlDbType.VarChar , entity.Duty_Name),
				SQLHelper.MakeInParam("@Input_Code" , SqlDbType.VarChar , entity.Input_Code),
				SQLHelper.MakeInParam("@Status" , SqlDbType.VarChar , entity.Status),
				SQLHelper.MakeInParam("@Shop_Code" , SqlDbType.VarChar , entity.Shop_Code)
			};
		}
		
		private SqlParameter[] GetKeyParameter(string duty_Code)
		{
			return new SqlParameter[] 
			{
				SQLHelper.MakeInParam("@Duty_Code" , SqlDbType.VarChar , duty_Code)
			};
		}
		
		/// <summary>
		/// Columns holding DBNull are skipped, so those properties keep DutyInfo's defaults; the
		/// row must still contain all five columns, or the indexer throws.
		/// </summary>
		public DutyInfo ConvertDataRowToEntity( DataRow row )
		{
			DutyInfo entity = new DutyInfo();
			if( row[ "Duty_Code" ] != DBNull.Value )
			{
				entity.Duty_Code = row[ "Duty_Code" ].ToString();
			}
			if( row[ "Duty_Name" ] != DBNull.Value )
			{
				entity.Duty_Name = row[ "Duty_Name" ].ToString();
			}
			if( row[ "Input_Code" ] != DBNull.Value )
			{
				entity.Input_Code = row[ "Input_Code" ].ToString();
			}
			if( row[ "Status" ] != DBNull.Value )
			{
				entity.Status = row[ "Status" ].ToString();
			}
			if( row[ "Shop_Code" ] != DBNull.Value )
			{
				entity.Shop_Code = row[ "Shop_Code" ].ToString();
			}
			return entity;
		}
	}
}
