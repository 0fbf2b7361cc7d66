/*
 * Reads and writes rows of the prefixed ChargeItem_Stocktaking_AdjustedBills table, each of which
 * ties a MasterID to a bill number and bill type. SQL text is built per instance from a static
 * prefix. Writes bind entity fields through GetParameters, and lookups bind only RID. The list,
 * count and top-N queries append a caller-supplied condition, and Insert joins the caller's
 * transaction while every other method opens its own connection. Rows come back either as an
 * entity filled by FillEntity or as DataTables whose rows ConvertDataRowToEntity turns into
 * entities.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
	 
	/// <summary>
	/// 库存盘点调整单数据访问层
	/// </summary>
	public class StocktakingAdjustedBill : DAOBase
	{
	    #region SQL/存储过程命令文本
	
		/// <summary>
		/// This prefix starts every rethrown message, followed by the method name.
		/// </summary>
		private const string CODE_PATH = "DAL.StocktakingAdjustedBill."; 
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]插入操作
		/// </summary>
		private string SQL_INSERT=
			
			"INSERT INTO " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills(" +
			"MasterID,Bill_No,Bill_Type" +
			")VALUES(" +
			"@MasterID,@Bill_No,@Bill_Type" +
			")";
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]删除操作
		/// </summary>
		private string SQL_DELETE=
			
			"DELETE FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills WHERE " +
			"RID=@RID";
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]更新操作
		/// </summary>
		private string SQL_UPDATE=
			
			"UPDATE " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills SET " +
			"MasterID=@MasterID,Bill_No=@Bill_No,Bill_Type=@Bill_Type " +
			"WHERE " +
			"RID=@RID";
		
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]获取一行记录信息
		/// </summary>
		private string SQL_GETENTITY=
			
			"SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills WHERE " +
			"RID=@RID";
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]判断一行记录是否存在(使用主键)
		/// </summary>
		private string SQL_EXISTS_BY_ID=
			
			"SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills WHERE " +
			"RID=@RID";

		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]判断一行记录是否存在(Name)
		/// </summary>
		private string SQL_EXISTS_BY_NAME=
			
			"SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills WHERE " +
			"" +
            "";
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]获取数据列表
		/// </summary>
		private string SQL_GETLIST=
			
			"SELECT * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills";		
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]获取数据记录数
		/// </summary>
		private string SQL_GETLIST_CNT=
			
			"SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills";		
		
		/// <summary>
		/// 对象名称：表[U_ChargeItem_Stocktaking_AdjustedBills]获取前几名的数据列表
		/// </summary>
		private string SQL_GET_TOPX_LIST=
			
			"SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills";		

		/// <summary>
		/// This is the shared paging procedure, named with the same table prefix.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
	 

        /// <summary>
        /// Static fields are initialized before any instance field initializer runs, so the SQL
        /// strings declared above this line still receive the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

	    #endregion
	     
	    /// <summary>
	    /// Insert and Update assign this field; the other methods use locals instead.
	    /// </summary>
	    private SqlParameter[] parms;
	    
	    #region 新增
	
		/// <summary>
		/// 新增
		/// </summary>
		public bool Insert(StocktakingAdjustedBillInfo entity,SqlTransaction trans)
		{
			try
			{
				// GetParameters already returns SqlParameter[], so the as-cast never yields null
				// here.
				parms = GetParameters(entity) as SqlParameter[];
				// The statement runs on the caller's transaction and no identity is read back, so
				// the caller does not learn the new RID. The INSERT text ignores @RID.
				int rows = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return rows > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
	
		#endregion
     
		#region 删除
        
		/// <summary>
		/// 删除
		/// </summary>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
				// This runs on its own connection. An RID with no matching row affects zero rows
				// and gives false.
				int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return  rows > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}
	
		#endregion
		
		#region 更新
	
		/// <summary>
		/// 更新
		/// </summary>
		public bool Update(StocktakingAdjustedBillInfo entity)
		{
			try
			{
				parms = GetParameters(entity) as SqlParameter[];
				// The UPDATE matches on entity.RID and overwrites MasterID, Bill_No and Bill_Type
				// together.
				int rows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return rows > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}
	
		#endregion
     
		#region 判断是否已经存在(ID)
		/// <summary>
		/// 判断是否已经存在(ID)
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool exists = false;
			
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				// Any returned row counts as existing; only the first one is read.
				if(dr.Read()) exists = true;
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
		}
		#endregion
	
		#region 根据主键,返回数据实体
	
		/// <summary>
		/// 根据主键,返回数据实体
		/// </summary>
		public StocktakingAdjustedBillInfo GetEntity(int rID)
		{
			// If no row matches RID, this freshly constructed entity is returned unchanged rather
			// than null.
			StocktakingAdjustedBillInfo entity = new StocktakingAdjustedBillInfo();
			try
			{
				SqlParameter[] parms = GetKeyParameter(rID) as SqlParameter[];
				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read())
				{
		  			FillEntity(entity,dr);
		  		}
			    dr.Close();
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			}
		}
	
		#endregion
	
		#region FillEntity
	
		/// <summary>
		/// Convert.ToInt32 throws on DBNull, so RID and MasterID must not be NULL. DBNull text
		/// columns become empty strings.
		/// </summary>
		private void FillEntity(StocktakingAdjustedBillInfo entity, SqlDataReader dr)
		{
			entity.RID=Convert.ToInt32(dr["RID"]);
			entity.MasterID=Convert.ToInt32(dr["MasterID"]);
			entity.Bill_No=dr["Bill_No"].ToString();
			entity.Bill_Type=dr["Bill_Type"].ToString();
		}
		
		#endregion
	
		#region 获取数据列表
	
		/// <summary>
		/// 获取数据列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
			// A null filter means no filter.
			sqlFilter = sqlFilter==null?string.Empty:sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
   
			// The keyword check uses the trimmed, upper-cased copy, so a leading "And" or " where"
			// is rejected in any case.
			if(sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); 
			}
			if( sqlFilterUpper.StartsWith("AND") )
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); 
			}
			 
			string sqlText = SQL_GETLIST;
			if( !string.IsNullOrEmpty(sqlFilter) )
			{
				// For example, MasterID=3 with orderBy RID gives "SELECT * FROM
				// <prefix>ChargeItem_Stocktaking_AdjustedBills WHERE 1=1 AND MasterID=3 ORDER BY
				// RID".
				sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				sqlText = sqlText + " ORDER BY " + orderBy;
			}
			try
			{
		        DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
		        return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}
			
		#endregion

        #region 获取分页数据列表

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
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
            // Here @TableName is the bare table name, so the filter and the order may only use
            // this table's columns. RID is the paging key.
            SqlParameter[] parms = new SqlParameter[] { 
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_Stocktaking_AdjustedBills"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                // This uses the base class's ConnectionString property instead of
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取数据记录数
	
		/// <summary>
		/// 获取数据记录数
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// These checks sit inside the try, so their messages reach the caller prefixed
				// with CODE_PATH.
				sqlFilter = sqlFilter==null?string.Empty:sqlFilter;
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
   
				if(sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); 
				}
				if( sqlFilterUpper.StartsWith("AND") )
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); 
				}
				if( !string.IsNullOrEmpty(sqlFilter) )
				{
					sqlFilter = "WHERE " + sqlFilter;
				}
				// For example, MasterID=3 gives "SELECT COUNT(*) FROM
				// <prefix>ChargeItem_Stocktaking_AdjustedBills WHERE MasterID=3".
				string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}
			
		#endregion

        #region 获取前X的数据列表

        /// <summary>
        /// 获取前X的数据列表
        /// </summary>
        public DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy)
        {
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

            // topNum fills the TOP placeholder. For example, 5 gives "SELECT TOP 5 * FROM ...",
            // and 0 returns only the column layout with no rows.
            string sqlText = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText = sqlText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // TOP is applied after WHERE and ORDER BY, so the result is the first N rows in
                // the requested order. Without orderBy, which rows come back is not fixed.
                sqlText = sqlText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion
		 
		#region 构造数据库参数（insert,update)
		
		/// <summary>
		/// 构造数据库参数(insert,update)
		/// </summary>
		private SqlParameter[] GetParameters(StocktakingAdjustedBillInfo entity)
		{			
			// @RID is included even though the INSERT text does not use it, so the same array
			// serves both Insert and Update.
			SqlParameter[] param = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int ,entity.RID),                        
                        SQLHelper.MakeInParam("@MasterID",SqlDbType.Int ,entity.MasterID),
                        SQLHelper.MakeInParam("@Bill_No",SqlDbType.VarChar ,entity.Bill_No),
                        SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar ,entity.Bill_Type)
              };
              return param;
		}
		#endregion
		
		#region 构造数据库参数(用于判断存在/删除)
		
		/// <summary>
		/// 构造数据库参数(用于判断存在/删除)
		/// </summary>
		private SqlParameter[] GetKeyParameter(int rID)
		{			
            SqlParameter[] parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int ,rID),                        
                };
			return parms;
		}
		#endregion
		 
		#region 实体赋值

        /// <summary>
        /// This converts a row of a DataTable from GetDataList or GetTopXDataList into an entity.
        /// Each DBNull column is skipped and keeps the entity's constructed value. For example, a
        /// NULL Bill_Type leaves Bill_Type untouched, where FillEntity would turn it into an empty
        /// string.
        /// </summary>
        public StocktakingAdjustedBillInfo ConvertDataRowToEntity(DataRow row)
        {
            StocktakingAdjustedBillInfo entity = new StocktakingAdjustedBillInfo();
             
            if( row["RID"]!=DBNull.Value)
            entity.RID=Convert.ToInt32(row["RID"]);
            if (row["MasterID"] != DBNull.Value)
            entity.MasterID=Convert.ToInt32(row["MasterID"]);
             if( row["Bill_No"]!=DBNull.Value)
            entity.Bill_No=row["Bill_No"].ToString();
             if( row["Bill_Type"]!=DBNull.Value)
            entity.Bill_Type=row["Bill_Type"].ToString();
             return entity;
        }

		#endregion
	}
}
