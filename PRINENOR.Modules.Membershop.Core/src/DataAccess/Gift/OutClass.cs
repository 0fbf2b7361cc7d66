/*
 * Reads and writes rows of the prefixed Gift_Out_Class table, keyed by Class_Code, through
 * SQLHelper. The SQL text is built once per instance from the configured table prefix. Insert,
 * Update and Delete turn an OutClassInfo or a key into parameters through the two private
 * builders, and report whether at least one row changed. The Exists methods and GetEntity open a
 * reader and look only at its first row. The two GetDataList overloads and GetDataListCnt share
 * one rule for caller-supplied filter text: it is appended after a WHERE and may not itself start
 * with WHERE or AND. Database errors are rethrown as a plain Exception whose message starts with
 * the class code path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
	public class OutClass : DAOBase
	{
		#region 属性字段
		
		/// <summary>
		/// Static, so it already holds the configured prefix when the instance SQL strings below
		/// are built from it; every statement targets the same prefixed table.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
					   
		/// <summary>
		/// Prefix for the messages of rethrown exceptions, giving for example
		/// "DAL.OutClass.OutClass.Insert(...):" followed by the original error text.
		/// </summary>
		private const string CODE_PATH = "DAL.OutClass."; 
		private string SQL_INSERT = string.Concat("INSERT INTO ",Tb_Prefix,"Gift_Out_Class"
			,"(Class_Code,Class_Name,Is_SysDefine,Is_Show,Input_Code)"
			,"VALUES"
			,"(@Class_Code,@Class_Name,@Is_SysDefine,@Is_Show,@Input_Code)");
		private string SQL_DELETE = string.Concat("DELETE FROM ",Tb_Prefix,"Gift_Out_Class WHERE Class_Code=@Class_Code");
		/// <summary>
		/// Class_Code is both set and matched, so the key is written back to itself; the code of an
		/// existing row cannot be changed through Update.
		/// </summary>
		private string SQL_UPDATE = string.Concat("UPDATE ",Tb_Prefix,"Gift_Out_Class SET "
			,"Class_Code=@Class_Code,Class_Name=@Class_Name,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Input_Code=@Input_Code"
			," WHERE Class_Code=@Class_Code");
		private string SQL_GETENTITY = string.Concat("SELECT * FROM ",Tb_Prefix,"Gift_Out_Class WHERE Class_Code=@Class_Code");
		/// <summary>
		/// Same query as SQL_GETENTITY; ExistsByID only checks whether the reader yields a row.
		/// </summary>
		private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ",Tb_Prefix,"Gift_Out_Class WHERE Class_Code=@Class_Code");
		private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ",Tb_Prefix,"Gift_Out_Class WHERE Class_Name=@Class_Name");
		private string SQL_GETLIST = string.Concat("SELECT * FROM ",Tb_Prefix,"Gift_Out_Class");
		private string SQL_GETLIST_CNT = string.Concat("SELECT COUNT(*) FROM ",Tb_Prefix,"Gift_Out_Class");
		/// <summary>
		/// Paging stored procedure carrying the same table prefix, called by the paged GetDataList
		/// with table, filter, key, order and page arguments.
		/// </summary>
		private string PRO_GETLIST = string.Concat(Tb_Prefix,"Pager201301");


		#endregion

		#region 构造函数
		
		public OutClass()
        { }
		#endregion

		#region 添加、编辑、删除，{方法}
		
		//参数定义
		private SqlParameter[] parms;

		/// <summary>
		/// 添加
		/// </summary>
		public bool Insert(OutClassInfo entity)
		{
			try
			{
                // Overwrites the parms field on each call; the same five parameters serve both
                // INSERT and UPDATE because their names match the placeholders of both statements.
                parms = GetParameters(entity);
                int effect = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// ExecuteNonQuery returns the affected row count; a database error surfaces as the
				// wrapped exception rather than as false.
				return effect > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.Insert(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 删除
		/// </summary>
		public bool Delete(string class_Code)
		{
			try
			{
                SqlParameter[] parms_key = GetKeyParameter(class_Code);
                int effect = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms_key);
				// False when no row had the given code.
				return effect > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		public bool Update(OutClassInfo entity)
		{
			try
			{
                parms = GetParameters(entity);
                int effect = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// False when no row matched entity.Class_Code, so Update never creates a row.
				return effect > 0;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 判断是否存在
		/// </summary>
		public bool ExistsByID(string class_Code)
		{
			bool exists = false;
			try
			{
                SqlParameter[] parms_key = GetKeyParameter(class_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms_key);
				// Only the presence of a first row matters; no column is read.
				if(reader.Read())
				{
					exists = true;
				}
				reader.Close();
				return exists;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 判断是否存在
		/// </summary>
		public bool ExistsByName(string class_Name)
		{
			bool exists = false;
			try
			{
                SqlParameter[] parms_key = new SqlParameter[]{        
                    SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,class_Name)
				};
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms_key);
				// Any row carrying this name counts, whatever its Class_Code.
				if(reader.Read())
				{
					exists = true;
				}
				reader.Close();
				return exists;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.ExistsByName(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取实体
		/// </summary>
		public OutClassInfo GetEntity(string class_Code)
		{
			// Created before the query so that an unknown code yields an empty OutClassInfo rather
			// than null; callers must inspect a field such as Class_Code to tell the two cases
			// apart.
			OutClassInfo entity = new OutClassInfo();
			try
			{
                SqlParameter[] parms_key = GetKeyParameter(class_Code);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms_key);
				if(reader.Read())
				{
					// ToString turns a database NULL into an empty string, so absent column values
					// never appear as null on the entity.
					entity.Class_Code = reader["Class_Code"].ToString();
					entity.Class_Name = reader["Class_Name"].ToString();
					entity.Is_SysDefine = reader["Is_SysDefine"].ToString();
					entity.Is_Show = reader["Is_Show"].ToString();
					entity.Input_Code = reader["Input_Code"].ToString();
				}
				reader.Close();
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
			// A null filter is treated as no filter.
			sqlFilter = sqlFilter == null?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// The test runs on a trimmed upper-case copy, so "  where x=1" is rejected as well;
			// the method adds its own WHERE.
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}	
			string sql_list = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// The 1=1 lets the filter follow an AND. Example: sqlFilter "Is_Show='1'" and
				// orderBy "Class_Code" give SELECT * FROM <prefix>Gift_Out_Class WHERE 1=1 AND
				// Is_Show='1' ORDER BY Class_Code.
				sql_list += " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				sql_list += " ORDER BY " + orderBy;
			}
			// The filter checks above sit outside this try, so their messages reach the caller
			// without the code path prefix, unlike those in GetDataListCnt.
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql_list);
				// The first result table holds the rows; no match gives an empty table.
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
			}


		}

		/// <summary>
		/// 翻页获取列表
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = sqlFilter == null?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// The filter goes to the procedure without the WHERE keyword, and Class_Code is named
			// as the key column; currPage and pageSize are passed through as given.
			SqlParameter[] parms_list = new SqlParameter[]{
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Gift_Out_Class"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Class_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
			try
			{
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString, which
                // the non-paged methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms_list);
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取数据条目数
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try{
				sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if(sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if(sqlFilterUpper.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if(!string.IsNullOrEmpty(sqlFilter))
				{
					// Only WHERE is added here, without 1=1. For example, "Is_Show='1'" gives
					// SELECT COUNT(*) FROM <prefix>Gift_Out_Class WHERE Is_Show='1', while an
					// empty filter counts every row.
					sqlFilter = "WHERE " + sqlFilter;
				}
                string produre_sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back boxed as an int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, produre_sql);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "OutClass.GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 对象参数定义
		/// </summary>
		private SqlParameter[] GetParameters(OutClassInfo entity)
		{
			// Names match the placeholders of SQL_INSERT and SQL_UPDATE; every field, the two
			// flags included, is sent as a VarChar string.
			SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Class_Code",SqlDbType.VarChar,entity.Class_Code),
                    SQLHelper.MakeInParam("@Class_Name",SqlDbType.VarChar,entity.Class_Name),
                    SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
                    SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
                    SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code)
			};
			return parms;
		}

		/// <summary>
		/// 字段参数定义
		/// </summary>
		private SqlParameter[] GetKeyParameter(string class_Code)
		{
			// Shared by Delete, ExistsByID and GetEntity, whose statements all filter on
			// @Class_Code.
			SqlParameter[] parms = new SqlParameter[] { 
				  SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar,class_Code)};
			return parms;
		}
		#endregion
	}
}
