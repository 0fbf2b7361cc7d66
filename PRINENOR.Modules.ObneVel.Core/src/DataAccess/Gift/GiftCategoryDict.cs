/*
 * Reads and writes the Gift_Category_Dict table, keyed by Category_Code, through SQLHelper, with
 * each call on its own connection and no transaction. The SQL texts are instance fields built from
 * the static table prefix. Writes bind parameters from the entity or the key, and reads return a
 * bool, an entity or a DataTable. Exceptions caught in the try blocks are rethrown as a plain
 * Exception carrying only CODE_PATH, a method label and the original message, so the original type
 * and stack trace are lost. The list and count methods take a raw condition without WHERE.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// 数据层：GiftCategoryDict 的摘要说明。
    /// </summary>
    public class GiftCategoryDict:DAOBase
	{
		#region 常量定义
		/// <summary>
		/// Message prefix; with the method label a rethrown error reads
		/// 'DAL.GiftCategoryDict.GiftCategoryDict.Insert(...):' followed by the cause.
		/// </summary>
		private  const string CODE_PATH = "DAL.GiftCategoryDict.";
		#endregion

		#region 构造函数
		public GiftCategoryDict()
		{
		}
		#endregion

		#region 数据库操作

		#region 插入数据

		#region DML
		/// <summary>
		/// Static so the instance SQL field initializers below may read it. It is read from
		/// DBConfig once, when the type is first initialised, so a later prefix change is not seen.
		/// </summary>
		static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary>
		/// Column list and parameter names must stay in step with GetParameters. Status is stored
		/// exactly as the entity holds it; no default is applied here.
		/// </summary>
		private string SQL_INSERT=@"INSERT INTO "+Tb_Prefix+"Gift_Category_Dict"
			+"(Category_Code,Category_Name,Status)"
			+"VALUES(@Category_Code,@Category_Name,@Status)";
		#endregion

		#region 插入数据:Insert(GiftCategoryDictInfo entity)
		/// <summary>
		/// Instance field overwritten by Insert, Update and UpdateStatus. Delete, ExistsByID and
		/// GetEntity declare a local array of the same name instead.
		/// </summary>
		private SqlParameter[] parms;
		/// <summary>
		/// 添加记录
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns></returns>
		public bool Insert(GiftCategoryDictInfo entity)
		{
			// Returns false only if the INSERT reports zero rows. Insert does no existence check
			// of its own, so a database error such as a key violation surfaces as the wrapped
			// Exception.
			try
			{
				parms=GetParameters(entity);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				return rowsAffected>0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.Insert(...):"+ex.Message);
			}
		}
		#endregion

		#endregion

		#region 删除数据

		#region DML
		private string SQL_DELETE=@"DELETE FROM "+Tb_Prefix+"Gift_Category_Dict"
			+" WHERE Category_Code=@Category_Code";
		#endregion

		#region 删除数据:Delete(string category_Code)
		/// <summary>
		/// 删除记录
		/// </summary>
		/// <param name="category_Code">字段:Category_Code</param>
		/// <returns>无动作返回false</returns>
		public bool Delete(string category_Code)
		{
			// Returns false when no row has that code, so deleting a missing code is not an error.
			try
			{
				SqlParameter[] parms=GetKeyParameter(category_Code);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_DELETE,parms);
				return rowsAffected>0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.Delete(...):"+ex.Message);
			}
		
		}
		#endregion

		#endregion

		#region 更新数据

		#region DML
		/// <summary>
		/// Category_Code is both set and matched, so this cannot change the key: the row is found
		/// by the entity's code and the code is rewritten with the same value.
		/// </summary>
		private string SQL_UPDATE=@"UPDATE "+Tb_Prefix+"Gift_Category_Dict SET"
			+" Category_Code=@Category_Code,Category_Name=@Category_Name,Status=@Status WHERE Category_Code=@Category_Code";
		#endregion

		#region 更新数据:Update(GiftCategoryDictInfo entity)
		
		/// <summary>
		/// 更新：更新数据表中的一条记录(全部字段)
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns></returns>
		public bool Update(GiftCategoryDictInfo entity)
		{
			// Returns false when no row has the entity's code; no row is inserted in that case.
			try
			{
				parms=GetParameters(entity);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE,parms);
				return rowsAffected>0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.Update(...):"+ex.Message);
			}
		
		}
		#endregion

		#region 更新n个字段

		private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + "Gift_Category_Dict SET"
            + " Status=@Status WHERE Category_Code=@Category_Code";

		#region 更新数据:UpdateStatus(string key, string value)
	

		/// <summary>
		/// 设置 Status字段的值
		/// </summary>
		/// <param name="value">字段值:Status</param>
		/// <param name="key">主键:Category_Code</param>
		/// <returns></returns>
		public bool UpdateStatus(string key,string value)
		{
			try
			{
				// Parameters are listed in a different order from the SQL text, but SqlClient
				// binds text-command parameters by name, so the order does not matter.
				parms = new SqlParameter[]{
				       SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value)
					,SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,key)
				};
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE_STATUS,parms);
				return rowsAffected>0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.UpdateStatus(...):"+ex.Message);
			}
		
		}
		#endregion

		#endregion

		#endregion

		#region 判断记录是否存在
		#region DML
		/// <summary>
		/// These queries select whole rows but are only tested for a first row. Equality follows
		/// the database collation, so case sensitivity is decided there.
		/// </summary>
		private string SQL_EXISTS_BY_ID=@"SELECT * FROM "+Tb_Prefix+"Gift_Category_Dict WHERE Category_Code=@Category_Code";
		private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Gift_Category_Dict WHERE Category_Name=@Category_Name";
		#endregion

		#region ExistsByID(string category_Code)

		/// <summary>
		/// 是否存在指定ID的记录
		/// </summary>
		/// <param name="category_Code"> category_Code</param>
		/// <returns></returns>
		public bool ExistsByID(string category_Code)
		{
			// An unknown code reads no row and leaves result false. The reader is closed before
			// returning on the normal path.
			bool result=false;
			try
			{
				SqlParameter[] parms=GetKeyParameter(category_Code);
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_ID,parms);
				if(dr.Read())
				{
					result=true;
				}
				dr.Close();
				return result;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.ExistsByID(...):"+ex.Message);
			}
		
		}
		#endregion

		#region ExistsByName(string category_Name)
		/// <summary>
		/// 是否存在指定Name的记录
		/// </summary>
		/// <param name="category_Name">category_Name</param>
		/// <returns></returns>
		public bool ExistsByName(string category_Name)
		{
			// Only the first row matters, so a name held by several categories still gives true.
			bool result=false;
			try
			{
				SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,category_Name)
				};
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_NAME,parms);
				if(dr.Read())
				{
					result=true;
				}
				dr.Close();
				return result;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.ExistsByName(...):"+ex.Message);
			}
		
		}
		#endregion
		#endregion

		#region 获取实体

		private string SQL_GETENTITY=@"SELECT * FROM "+Tb_Prefix+"Gift_Category_Dict WHERE Category_Code=@Category_Code";


		#region 获取指定ID的实体:GetEntity(string category_Code)

		/// <summary>
		/// 获取指定ID的实体
		/// </summary>
		/// <param name="category_Code">category_Code</param>
		/// <returns></returns>
		public GiftCategoryDictInfo GetEntity(string category_Code)
		{
			// The entity is created before the query, so an unknown code returns an entity with no
			// fields filled from the database rather than null. NULL columns become empty strings
			// through DBNull.ToString().
			GiftCategoryDictInfo entity=new GiftCategoryDictInfo();
			try
			{
				SqlParameter[] parms=GetKeyParameter(category_Code);
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,parms);
				if(dr.Read())
				{
					entity.Category_Code = dr["Category_Code"].ToString();
					entity.Category_Name = dr["Category_Name"].ToString();
					entity.Status = dr["Status"].ToString();
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.GetEntity(...):"+ex.Message);
			}
		}
		#endregion
		#endregion

		#region 获取数据引用列表

		#region DQL语句定义
		private string SQL_GETLIST=@"SELECT * FROM "+Tb_Prefix+"Gift_Category_Dict";
		#endregion

		#region 指定Where条件和排序的数据列表:GetDataList(string sqlFilter,string orderBy)
		
		/// <summary>
		/// 按指定where条件和排序查询数据列表
		/// </summary>
		/// <param name="sqlFilter">where条件，如："xh='a' and xm='b'"</param>
		/// <param name="orderBy">排序，如："id ASC";</param>
		/// <returns></returns>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
			// Null is treated as an empty filter. The checks upper-case and trim first, so ' and
			// x=1' is refused. The test is on leading letters, not whole words, so a condition
			// starting with a column such as 'Wherefrom' is refused too.
			sqlFilter = sqlFilter==null?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// The filter is appended after 'WHERE 1=1 AND'; e.g. "Status='1'" with orderBy
			// "Category_Code" gives SELECT * FROM <prefix>Gift_Category_Dict WHERE 1=1 AND
			// Status='1' ORDER BY Category_Code. An empty filter lists every row, and an empty
			// orderBy adds no ORDER BY.
			string sql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				sql += " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				sql += " ORDER BY "+orderBy;
			}
			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,sql,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.GetDataList(...):"+ex.Message);
			}
		}
		#endregion
		
		#region DQL语句定义
		/// <summary>
		/// Paging procedure name, prefixed like the tables. The paged GetDataList passes it the
		/// table name, the filter, Category_Code as key field, the order, and the page index and
		/// size.
		/// </summary>
		private string PRO_GETLIST=Tb_Prefix+"Pager201301";
		#endregion

		#region GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		/// <summary>
		/// 数据列表：分页
		/// </summary>
		/// <returns></returns>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
			// Same leading WHERE/AND check, but here the filter is sent as the @SqlFilter value
			// instead of being concatenated. currPage and pageSize are passed unchecked, so their
			// ranges are the procedure's concern.
			sqlFilter = sqlFilter==null?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Gift_Category_Dict")
				,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter)
				,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code")
				,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
				,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
				,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			try
			{
				// Uses the inherited ConnectionString, not DBConfig.ConnectionString as the other
				// methods do.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.GetDataList(...):"+ex.Message);
			}
		}
		#endregion

		#endregion

		#region 获取记录数

		#region DQL语句定义
		private string SQL_GETLIST_CNT=@"SELECT COUNT(*) FROM "+Tb_Prefix+"Gift_Category_Dict";
		#endregion

		#region 获取指定sqlFilter条件的记录数:GetDataListCnt(string sqlFilter)
		/// <summary>
		/// 获取指定sqlFilter条件的记录数
		/// </summary>
		/// <param name="sqlFilter">条件，可以用万能筛选器生成</param>
		/// <returns></returns>
		public int GetDataListCnt(string sqlFilter)
		{
			// Validation sits inside the try here, so a rejected filter comes back wrapped with
			// CODE_PATH. A filter gets a plain 'WHERE ' prefix; e.g. "Status='1'" gives SELECT
			// COUNT(*) FROM <prefix>Gift_Category_Dict WHERE Status='1'.
			try
			{
				sqlFilter = sqlFilter==null?string.Empty:sqlFilter;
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
					sqlFilter = "WHERE " + sqlFilter;
				}
				string sql = SQL_GETLIST_CNT +" "+sqlFilter;
				// The (int) cast works because COUNT(*) returns an int in SQL Server.
				return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text,sql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GiftCategoryDict.GetDataListCnt(...):"+ex.Message);
			}
		
		}
		#endregion
		#endregion

		#region 由实体获取参数集

		/// <summary>
		/// 根据实体获取参数集
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns></returns>
		private SqlParameter[] GetParameters(GiftCategoryDictInfo entity)
		{
			// Names must match the @ placeholders in SQL_INSERT and SQL_UPDATE, and all three
			// values go as VarChar.
			return new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code)
				,SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name)
				,SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
			};
		}

		/// <summary>
		/// 根据key获取参数集
		/// </summary>
		/// <param name="category_Code">category_Code</param>
		/// <returns></returns>
		private SqlParameter[] GetKeyParameter(string category_Code)
		{
			// Single-key parameter shared by Delete, ExistsByID and GetEntity.
			return new SqlParameter[]{
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
			};
		}
		#endregion
		#endregion
	}
}
