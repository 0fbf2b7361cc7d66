/*
 * Reads and writes rows of the prefixed Shop_Dict table, with Shop_Code as the key, by calling the
 * static SQLHelper methods with SQL text and SqlParameter arrays. The write methods get their
 * parameters from a ShopDictInfo through GetParameters, or from a code through GetKeyParameter.
 * Each write reports success when at least one row was affected. The list queries put a filter and
 * ordering written by the caller into the SQL text, and the paged variant passes them to a stored
 * procedure instead. A failure inside any try block is rethrown as a plain Exception whose message
 * begins with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Basic
{
	/// <summary>
	/// 数据访问层
	/// </summary>
	public class ShopDict : DAOBase
	{	
		#region Constructor
		/// <summary>
		/// 构造函数
		/// </summary>
		public ShopDict(){ }
		#endregion

		#region Private Variablies
		/// <summary>
		/// Prefix for every rethrown message, so a caught failure reads like
		/// "DAL.ShopDict.ShopDict.Insert(...):" followed by the original message.
		/// </summary>
		private const string CODE_PATH = "DAL.ShopDict.";
		/// <summary>
		/// 数据路由前缀
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		/// <summary> 
		/// insert sql.
		/// </summary> 
		private string SQL_INSERT = "INSERT INTO "+ Tb_Prefix +"Shop_Dict(Shop_Code,Shop_Name,Shop_Phone,Shop_Address,Status)"+
			"VALUES(@Shop_Code,@Shop_Name,@Shop_Phone,@Shop_Address,@Status)";
		
		/// <summary> 
		/// delete sql.
		/// </summary> 
		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Shop_Dict WHERE Shop_Code=@Shop_Code";
		
		/// <summary> 
		/// update sql.
		/// </summary> 
		private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Shop_Dict SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Shop_Phone=@Shop_Phone,Shop_Address=@Shop_Address,Status=@Status"+
			" WHERE Shop_Code=@Shop_Code";
		
		/// <summary> 
		/// updateStatus sql.
		/// </summary> 
		private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Shop_Dict SET Status=@Status WHERE Shop_Code=@Shop_Code";
		
		/// <summary> 
		/// getEntity sql.
		/// </summary> 
		private string SQL_GETENTITY = "SELECT * FROM "+ Tb_Prefix +"Shop_Dict WHERE Shop_Code=@Shop_Code";
			
		/// <summary> 
		/// existsByID sql.
		/// </summary> 
		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Shop_Dict WHERE Shop_Code=@Shop_Code";
		
		/// <summary> 
		/// existsByName sql.
		/// </summary> 
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Shop_Dict WHERE Shop_Name=@Shop_Name";
		
		/// <summary> 
		/// getList sql.
		/// </summary>
		private string SQL_GETLIST ="SELECT * FROM " + Tb_Prefix + "Shop_Dict";
		
		/// <summary> 
		/// getListCnt sql.
		/// </summary>
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Shop_Dict";
		

		/// <summary> 
		/// getDataList sp.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		/// <summary>
		/// 数据库参数
		/// </summary>
		private  SqlParameter[] parms;
        #endregion

        #region Insert, Delete, Update, UpdateStatus...
        /// <summary>
		/// 添加一条"商场表"表记录
		/// </summary>
		/// <param name="entity">商场</param>
		/// <returns>true|false</returns>
		public bool Insert(ShopDictInfo entity)
		{
			try
			{
				// GetParameters supplies all five columns, so every field of the entity goes into
				// the row, including a null Status or Phone.
				parms = GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// A statement that matched no row returns false instead of throwing.
				return (rowsAffected > 0) ? true : false;
			}
			catch (Exception e)
			{
				// Only the message of the caught exception is carried into the new one.
				throw new Exception(CODE_PATH + "ShopDict.Insert(...):" + e.Message);
			}
		}
		/// <summary>
		/// 删除一条"商场表"表记录
		/// </summary>
		/// <param name="shop_Code">商场</param>
		/// <returns>true|false</returns>
		public bool Delete(string shop_Code)
		{
			try
			{    
                // This local array hides the shared parms field, so a delete leaves that field as
                // it was.
                SqlParameter[] parms = GetKeyParameter(shop_Code);
                int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				// Deleting a code that is not in the table affects 0 rows and returns false.
				return (rowsAffected>0) ? true : false;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.Delete(...):" + e.Message);
			}
		}
		/// <summary>
		/// 修改一条"商场表"表中的记录
		/// </summary>
		/// <param name="entity">商场</param>
		/// <returns>true|false</returns>
		public bool Update(ShopDictInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// The statement sets Shop_Code from the same parameter that its WHERE clause
				// matches on, so Update cannot change a shop's code. With an unknown code it
				// affects 0 rows and returns false.
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return (rowsAffected > 0) ? true : false;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.Update(...):" + e.Message);
			}
		}
		/// <summary>
		/// 修改状态
		/// </summary>
		/// <param name="key">键</param>
		/// <param name="value">值</param>
		/// <returns>true|false</returns>
		public bool UpdateStatus(string key,string value)
		{
			try
			{
			  	// The key goes into @Shop_Code and the value goes into @Status, so the call looks
			  	// like UpdateStatus("S001", "0") and touches only the Status column of that shop.
			  	parms = new SqlParameter[]{ 
					 SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value)
					,SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,key)
                };	
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
				return (rowsAffected > 0) ? true : false;
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.UpdateStatus(...):" + e.Message);
			}
		}
        #endregion

		#region ExistsByID,ExistsByName
		/// <summary>
		///是否存在该记录	
		///</summary>
		/// <param name="shop_Code">商场ID</param>
		/// <returns>true|false</returns>
		public bool ExistsByID(string shop_Code) 
		{
			bool result=false;
			try
			{            
                SqlParameter[] parms =GetKeyParameter(shop_Code);
                // The query selects whole rows, but only whether a first row exists is checked.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

				// One matching row is enough for true. A missing code leaves result false.
				if (rdr.Read())
				{
				  result=true;
				}
				rdr.Close();
				return result; 
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.ExistsByID(...):" + e.Message);
			}
		}
		/// <summary>
		///是否存在该记录	
		///</summary>
		/// <param name="shop_Name">商场名称</param>
		/// <returns>true|false</returns>
		public bool ExistsByName(string shop_Name) 
		{
			bool result=false;
			try
			{            
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name)
					};    
				SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				
				if (rdr.Read())
				{
				  result=true;
				}
				rdr.Close();
				return result; 
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.ExistsByName(...):" + e.Message);
			}
		}
		#endregion
        
        #region GetEntity
        /// <summary>
        /// 得到数据实体
        /// </summary>
        /// <param name="shop_Code">商场</param>
        /// <returns>数据实体</returns>
        public ShopDictInfo GetEntity(string shop_Code)
        {
            // The entity is created before the query, so an unknown code returns an empty
            // ShopDictInfo rather than null.
            ShopDictInfo entity = new ShopDictInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(shop_Code);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (rdr.Read())
                {
                    // Each column goes through ToString, so a database NULL becomes an empty
                    // string in the entity.
                    entity.Shop_Code = rdr["Shop_Code"].ToString();
                    entity.Shop_Name = rdr["Shop_Name"].ToString();
                    entity.Shop_Phone = rdr["Shop_Phone"].ToString();
                    entity.Shop_Address = rdr["Shop_Address"].ToString();
                    entity.Status = rdr["Status"].ToString();
                }
                rdr.Close(); return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetEntity(...):" + e.Message);
            }
        }
        #endregion
       
        #region GetList(...)...
        /// <summary>
		///获取数据列表 
		///</summary>
		///<param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
		///<param name="orderBy">排序(例如：Age Desc,Name Asc)</param>
		/// <returns>所有实体</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter is treated as empty, so the later checks and the IsNullOrEmpty test
			// run on a string.
			sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			// The check runs on the upper-cased, trimmed text, so " where Status='1'" is also
			// refused. It is a plain prefix test, so a filter whose first column name starts with
			// those letters is refused as well.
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
				// The filter is spliced in as text, so Status='1' with order Shop_Name gives
				// "SELECT * FROM <prefix>Shop_Dict WHERE 1=1 AND Status='1' ORDER BY Shop_Name".
				sql += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				sql += " ORDER BY " + orderBy;
			}

			try
			{
				// Only the first table of the returned DataSet is handed back.
				DataSet dataSet = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
				return dataSet.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + e.Message);
			}
		}

		/// <summary>
		///获取数据列表(分页) 
		///</summary>
		///<param name="currPage">当前页码</param>
		///<param name="pageSize">页面大小</param>
		///<param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
		///<param name="orderBy">排序(例如：Age Desc,Name Asc)</param>
		/// <returns>所有实体</returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			// The null handling and prefix checks run here before the stored procedure is called.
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

			// The paging work is left to the stored procedure, which gets the prefixed table name,
			// the raw filter, Shop_Code as the key column, the ordering and the page numbers.
			SqlParameter[] parms = new SqlParameter[]{ 
				 SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar ,Tb_Prefix + "Shop_Dict")
				,SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter)
				,SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Shop_Code")
				,SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy)
				,SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage)
				,SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
			try
			{
				// The inherited ConnectionString is used here, not DBConfig.ConnectionString as in
				// the single-row methods.
				DataSet dataSet = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return dataSet.Tables[0];
			}
			catch (Exception e)
			{
				throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + e.Message);
			}
		}

		/// <summary>
		///获取所有数据的统总数
		///</summary>
		///<param name="sqlFilter">条件(例如：Name='Jack' and Age=18)</param>
		/// <returns>总数</returns>
		public int GetDataListCnt(string sqlFilter)
		{
            try
            {
                // The checks sit inside the try block, so their exceptions come back wrapped with
                // the CODE_PATH prefix, unlike in GetDataList.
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
                    // Here the filter gets a bare WHERE without "1=1 AND", so Status='1' gives
                    // "SELECT COUNT(*) FROM <prefix>Shop_Dict WHERE Status='1'".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, so the boxed scalar can be
                // unboxed with this cast.
                return (int)(SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql));
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataListCnt(...):" + e.Message);
            }
        }
        #endregion

        #region GetParameters, GetKeyParameter...
        /// <summary>
        /// SqlParameter[] 数据库参数.
        /// </summary>
        /// <param name="entity">商场</param>
        /// <returns>数据库参数</returns>
        private SqlParameter[] GetParameters(ShopDictInfo entity)
        {
            // The parameter names must match the placeholders in SQL_INSERT and SQL_UPDATE. All
            // five values are sent as VarChar.
            return new SqlParameter[]{ 
					 SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar ,entity.Shop_Code)
					,SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar ,entity.Shop_Name)
					,SQLHelper.MakeInParam("@Shop_Phone",SqlDbType.VarChar ,entity.Shop_Phone)
					,SQLHelper.MakeInParam("@Shop_Address",SqlDbType.VarChar ,entity.Shop_Address)
					,SQLHelper.MakeInParam("@Status",SqlDbType.VarChar ,entity.Status)};
        }

        /// <summary>
        /// Key的SqlParameter[] 数据库参数.
        /// </summary>
        /// <param name="shop_Code">商场ID</param>
        /// <returns>数据库参数</returns>
        private SqlParameter[] GetKeyParameter(string shop_Code)
        {
            // A new one-element array is built on each call, so callers never share a parameter
            // instance.
            return new SqlParameter[]{ 
					SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar ,shop_Code)
                     };
        }
        #endregion
	}
}
