/*
 * Reads and writes rows of the prefixed Suppliers table through SQLHelper, mapping columns onto
 * SupplierInfo and taking DBConfig from PRINENOR.FX.Core.Config. Inserts, deletes and lookups bind
 * VarChar parameters from GetParameters or GetKeyParameter. List and count queries append the
 * caller's filter and ordering text after a guard that refuses a leading WHERE or AND, and paging
 * goes through the prefixed Pager201301 procedure. Failures are rethrown as a new Exception whose
 * text is CODE_PATH plus "Supplier." plus the method, for example
 * "DAL.Supplier.Supplier.Insert(...):" followed by the inner message.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
	public class Supplier : DAOBase
	{
		private const string CODE_PATH = "DAL.Supplier.";
		/// <summary>
		/// Static, so it is assigned before the instance SQL strings below concatenate it into
		/// table and procedure names.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary>
		/// Set by Insert, Update and UpdateStatus; the other methods build local arrays.
		/// </summary>
		private SqlParameter[] parms;

		private string SQL_INSERT =
			"INSERT INTO " + Tb_Prefix + "Suppliers("
			+"Supplier_Code,"
			+"Supplier_Name,"
			+"Input_Code,"
			+"Status,"
			+"Shop_Code)"
			+"VALUES("
			+"@Supplier_Code,"
			+"@Supplier_Name,"
			+"@Input_Code,"
			+"@Status,"
			+"@Shop_Code)";
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Suppliers WHERE Supplier_Code=@Supplier_Code";
		/// <summary>
		/// The row is matched on both Supplier_Code and Shop_Code, and Shop_Code is not in SET, so
		/// an update never moves a supplier between shops and finds nothing when entity.Shop_Code
		/// differs from the stored one.
		/// </summary>
		private string SQL_UPDATE = 
			"UPDATE " + Tb_Prefix + "Suppliers SET "
			+"Supplier_Code=@Supplier_Code,"
			+"Supplier_Name=@Supplier_Name,"
			+"Input_Code=@Input_Code,"
			+"Status=@Status "
			+"WHERE Supplier_Code=@Supplier_Code AND Shop_Code=@Shop_Code";
		private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Suppliers SET Status=@Status WHERE Supplier_Code=@Supplier_Code";
		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Suppliers WHERE Supplier_Code=@Supplier_Code";
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Suppliers WHERE Supplier_Code=@Supplier_Code";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Suppliers WHERE Supplier_Name=@Supplier_Name AND Shop_Code=@Shop_Code";
		
		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Suppliers";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Suppliers";
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";


		/// <summary>
		/// True when at least one row was inserted; database failures arrive as the wrapped
		/// exception.
		/// </summary>
		public bool Insert(SupplierInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.Insert(...):" + ex.Message);
			}
		}

		public bool Delete(string supplier_Code)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(supplier_Code);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Returns false when no row matches the code and shop pair, since the affected count is
		/// then 0.
		/// </summary>
		public bool Update(SupplierInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return ret > 0 ? true : false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.Update(...):" + ex.Message);
			}
		}

        /// <summary>
        /// key is the Supplier_Code and value the new Status; unlike Update, the shop is not
        /// checked here.
        /// </summary>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[] 
                {
                    SQLHelper.MakeInParam("@Status" , SqlDbType.VarChar , value),
                    SQLHelper.MakeInParam("@Supplier_Code" , SqlDbType.VarChar , key)
                };
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return ret > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier" + ".UpdateStatus(...):" + ex.Message);
            }
        }

		/// <summary>
		/// Any row with this code counts, whatever its shop; the reader is read once and closed
		/// before returning.
		/// </summary>
		public bool ExistsByID(string supplier_Code)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				if( dr.Read() )
				{
					result = true;
				}
				dr.Close();
				return result;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// The name check is scoped to one shop, so the same name under another Shop_Code returns
		/// false.
		/// </summary>
		public bool ExistsByName(string supplier_Name,string shop_Code)
		{
			bool result = false;
			try
			{
				SqlParameter[] parms = new SqlParameter[] 
                { 
                    SQLHelper.MakeInParam("@Supplier_Name" , SqlDbType.VarChar , supplier_Name),
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shop_Code)
                };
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
				throw new Exception(CODE_PATH + "Supplier.ExistsByName(...):" + ex.Message);
			}
		}

		/// <summary>
		/// On a miss the new, unfilled SupplierInfo is returned instead of null; a NULL column
		/// becomes "" because DBNull.ToString() is empty.
		/// </summary>
		public SupplierInfo GetEntity(string supplier_Code)
		{
			SupplierInfo entity= new SupplierInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(supplier_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if( dr.Read() )
				{
					entity.Supplier_Code = dr["Supplier_Code"].ToString();
					entity.Supplier_Name = dr["Supplier_Name"].ToString();
					entity.Input_Code = dr["Input_Code"].ToString();
					entity.Status = dr["Status"].ToString();
					entity.Shop_Code = dr["Shop_Code"].ToString();
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
			}
		}

		public DataTable GetDataList( string sqlFilter, string orderBy )
		{
			// Null is treated as no filter; only a trimmed, upper-cased copy is tested, so the
			// appended text keeps its original form.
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
				// For example, "Status='1'" with orderBy "Supplier_Name" gives SELECT * FROM
				// <prefix>Suppliers WHERE 1=1 AND Status='1' ORDER BY Supplier_Name.
				strSql += " WHERE 1=1 AND " + sqlFilter;
			}	
			if( !string.IsNullOrEmpty( orderBy ) )
			{
				strSql += " ORDER BY " + orderBy;
			}
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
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
			// The filter is sent bare, with the table and Supplier_Code as key column, so no WHERE
			// is built here.
			SqlParameter[] parms = new SqlParameter[]
			{						
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Suppliers"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Supplier_Code"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			try
			{					
				// Uses the ConnectionString member reached through DAOBase rather than
				// DBConfig.ConnectionString, and returns the first result table.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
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
					// WHERE is prefixed directly here; an empty filter leaves a trailing space
					// after the table name and counts every row.
					sqlFilter = "WHERE " + sqlFilter;
				}	
				string strSql = SQL_GETLIST_CNT + " " + sqlFilter;				
				// The boxed int from COUNT(*) is unboxed by the direct cast.
				return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text,strSql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
			}
		}
		
		private SqlParameter[] GetParameters(SupplierInfo entity)
		{
			return new SqlParameter[] 
			{
				SQLHelper.MakeInParam("@Supplier_Code" , SqlDbType.VarChar , entity.Supplier_Code),
				SQLHelper.MakeInParam("@Supplier_Name" , SqlDbType.VarChar , entity.Supplier_Name),
				SQLHelper.MakeInParam("@Input_Code" , SqlDbType.VarChar , entity.Input_Code),
				SQLHelper.MakeInParam("@Status" , SqlDbType.VarChar , entity.Status),
				SQLHelper.MakeInParam("@Shop_Code" , SqlDbType.VarChar , entity.Shop_Code)
			};
		}
		
		private SqlParameter[] GetKeyParameter(string supplier_Code)
		{
			return new SqlParameter[] 
			{
				SQLHelper.MakeInParam("@Supplier_Code" , SqlDbType.VarChar , supplier_Code)
			};
		}
	}
}
