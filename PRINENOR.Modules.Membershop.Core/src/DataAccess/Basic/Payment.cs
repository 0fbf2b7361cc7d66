/*
 * Maps PaymentInfo objects to and from rows of the prefixed Payments table, keyed by PayType_Code.
 * Insert and Update share one parameter builder that binds all six columns, while Delete,
 * ExistsByID and GetEntity share a builder for the single key. The write methods return whether
 * any row changed. The list methods either add a bare caller filter and ORDER BY to text SQL or
 * pass them to the Pager201301 stored procedure for paging, and GetDataListCnt counts with the
 * same filter rule. FillEntity and ConvertDataRowToEntity turn a reader row or a DataRow back into
 * a PaymentInfo, and they handle database nulls differently.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
	/// <summary>
	/// 数据访问类:Payment
	/// </summary>
    public  class Payment:DAOBase
	{
		

		#region 变量声明区
		
		/// <summary>
		/// This is static, so it is read from DBConfig once, and every SQL string in this class is
		/// built from it when an instance is created.
		/// </summary>
		private static string Tb_Prefix= DBConfig.Tb_Prefix;

	
		private const string CODE_PATH="DAL.Payment.";

		#region 保存或修改时的变量声明区
		
		/// <summary>
		/// Insert, Update and UpdateStatus write this field, and each call replaces the array left
		/// by the one before. Delete, ExistsByID and GetEntity use local arrays of the same name
		/// instead.
		/// </summary>
		private SqlParameter[] parms;
		
		#endregion

		#endregion

		#region 数据添加方法
        
		/// <summary>
		/// The placeholder names must match those that GetParameters creates. All six columns are
		/// supplied, including the key PayType_Code.
		/// </summary>
		private string SQL_INSERT=@"INSERT INTO "+ Tb_Prefix +@"Payments(PayType_Code,PayType_Name,Payment_Interface_ID,Is_SysDefine,Is_Show,Status)VALUES(@PayType_Code,@PayType_Name,@Payment_Interface_ID,@Is_SysDefine,@Is_Show,@Status)";
        /// <summary>
		/// 添加
		/// </summary> 
		public bool Insert(PaymentInfo entity)
		{
			try
			{
				this.parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// Returns true when a row was inserted. A database error, such as a constraint
				// violation, comes out as the wrapped exception rather than as false.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				// Only the message is carried over; the original exception is not attached as an
				// inner exception.
				throw new Exception(CODE_PATH+"Insert(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 数据删除方法

        /// <summary>
        /// This statement removes only the Payments row. It does not touch ThePayments link rows
        /// that refer to the same PayType_Code.
        /// </summary>
        private string SQL_DELETE=@"DELETE FROM "+ Tb_Prefix +@"Payments WHERE PayType_Code=@PayType_Code";
        /// <summary>
		/// 根据主键ID删除
		/// </summary> 
		public bool Delete(string payType_Code)
		{
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( payType_Code);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				// Returns false when no row has that code.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"Delete(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 数据修改方法
		
        /// <summary>
        /// The SET writes PayType_Code to the same value used in the WHERE, so Update cannot change
        /// a code. The entity's PayType_Code picks the row, and the other five columns are
        /// overwritten with the entity's values.
        /// </summary>
        private string SQL_UPDATE=@"UPDATE "+ Tb_Prefix +@"Payments SET PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Payment_Interface_ID=@Payment_Interface_ID,Is_SysDefine=@Is_SysDefine,Is_Show=@Is_Show,Status=@Status WHERE PayType_Code=@PayType_Code";
        /// <summary>
		/// 修改
		/// </summary>
		public bool Update(PaymentInfo entity)
		{
			try
			{
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// Returns false when no row matches entity.PayType_Code; Update never inserts a
				// missing row.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"Update(...):"+ex.Message);
			}
		}
		#endregion
		
		#region 单表状态更新
        private string SQL_UPDATE_STATUS = @"UPDATE " + Tb_Prefix + @"Payments SET Status=@Status WHERE PayType_Code=@PayType_Code";

        /// <summary>
		/// 修改状态
		/// </summary>
		public bool UpdateStatus(string key, string value)
		{
			try
			{
                // The key is a PayType_Code and the value is the new Status. Both are bound by
                // name as VarChar, so the order of the two parameters does not matter.
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
					SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, key)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"Payment.UpdateStatus(...):"+ex.Message);
			}
		}

		#endregion

		#region 检查是否已经存在
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Payments WHERE PayType_Code=@PayType_Code";
        /// <summary>
		/// 根据主键检查是否已经存在
		/// </summary> 
		public bool ExistsByID(string payType_Code)
		{
			bool isExists = false;
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( payType_Code);

                // The query selects whole rows, but only whether a first row can be read decides
                // the result. The reader is closed before returning.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				if(dr.Read()) 
				{
					isExists=true;
				}
				dr.Close();
				return isExists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ExistsByID(...):"+ex.Message);
			}
		}

        /// <summary>
        /// This matches on PayType_Name. Several rows with the same name still give true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Payments WHERE PayType_Name=@PayType_Name";
        /// <summary>
        /// 根据唯一性的字段检查是否已经存在
        /// </summary>
        public bool ExistsByName(string payType_Name)
        {
            bool isExists = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,payType_Name)};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    isExists = true;
                }
                dr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

		#endregion
		
		

		#region 查询单个，并以特定对象类型返回

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Payments WHERE PayType_Code=@PayType_Code";
        /// <summary>
		/// 根据主键ID，获取一个对象
		/// </summary>
		public PaymentInfo GetEntity(string payType_Code)
		{
            // The entity is created before the query and returned even when no row matches, so
            // GetEntity never returns null. Callers get an object that was not filled from the
            // database and can use ExistsByID to tell the cases apart.
            PaymentInfo entity = new PaymentInfo();
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( payType_Code);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read()) 
				{
					FillEntity(entity, dr);
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GetEntity(...):"+ex.Message);
			}
		}
		
		/// <summary>
		/// Copies the current reader row by column name, so the caller must already have called
		/// Read and got true. DBNull.ToString gives an empty string, so null columns become ""
		/// here.
		/// </summary>
		private void FillEntity(PaymentInfo entity,SqlDataReader dr)
		{
			entity.PayType_Code =dr["PayType_Code"].ToString();
			
			entity.PayType_Name =dr["PayType_Name"].ToString();
			
			entity.Payment_Interface_ID =dr["Payment_Interface_ID"].ToString();
			
			entity.Is_SysDefine =dr["Is_SysDefine"].ToString();
			
			entity.Is_Show =dr["Is_Show"].ToString();
			
			entity.Status =dr["Status"].ToString();
			
			
			
		}
		#endregion

		#region 查询列表

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Payments";
        /// <summary>
		/// 获取列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sql=sqlFilter.ToUpper().Trim();
		    if(sql.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sql.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string strSql=SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                 // For example, the filter "Is_Show='1'" with orderBy "PayType_Code" gives "SELECT
                 // * FROM <prefix>Payments WHERE 1=1 AND Is_Show='1' ORDER BY PayType_Code". A
                 // null or empty filter returns all rows.
                 strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GetDataList(...):"+ex.Message);
			}
		}

        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// 获取列表(分页)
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

            // The procedure receives the Payments table and PayType_Code as its key column. The
            // filter goes without WHERE, and orderBy is passed on unchanged.
            SqlParameter[] pras = {
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Payments"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "PayType_Code"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};

            try
            {
                // This uses the inherited ConnectionString, not DBConfig.ConnectionString as the
                // text queries do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pras);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }


        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Payments";

        /// <summary>
        /// 获取列表数量
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // For example, "Status='1'" becomes "WHERE Status='1'", which is added after
                    // the COUNT(*) statement. An empty filter counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which matches the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// GetTopXDataList fills the {0} placeholder with the row limit.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Payments";
        /// <summary>
		/// 获取列表
		/// </summary>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			string sql=sqlFilter.ToUpper().Trim();
		    if(sql.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(sql.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// For example, topNum 5 gives "SELECT TOP 5 * FROM <prefix>Payments". When an ORDER BY
			// is added below, SQL Server takes the first 5 rows in that order. A topNum of 0
			// returns an empty table.
			string strSql= string.Format(SQL_GET_TOPX_LIST,topNum.ToString());

			if(!string.IsNullOrEmpty(sqlFilter))
            {
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"GetTopXDataList(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 生成SqlParameter组
		/// <summary>
		/// All six values are bound as VarChar, including the flag and status fields. The names
		/// must match the placeholders in SQL_INSERT and SQL_UPDATE.
		/// </summary>
		private SqlParameter[] GetParameters(PaymentInfo entity)
		{
			SqlParameter[] parms=new SqlParameter[] {
				
SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID),
SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
SQLHelper.MakeInParam("@Is_Show",SqlDbType.VarChar,entity.Is_Show),
SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)};
			return parms;
		}

		/// <summary>
		/// This builds the single key parameter used by Delete, ExistsByID and GetEntity.
		/// </summary>
		private SqlParameter[] GetKeyParameter(string payType_Code)
		{

			SqlParameter[] parms=new SqlParameter[] {
					
				SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,payType_Code)};

			return parms;
		}
		#endregion
		
		
		#region 数据转换
		
		/// <summary>
		/// 将源数据行转换成对象
		/// </summary>
		/// <param name="row">数据行</param>
		public PaymentInfo ConvertDataRowToEntity(DataRow row)
		{
            // Unlike FillEntity, this skips DBNull columns, so those properties keep whatever the
            // new PaymentInfo holds. The row must contain all six columns, or the DataRow indexer
            // throws.
            PaymentInfo entity = new PaymentInfo();

			if(row["PayType_Code"] != DBNull.Value)
			{ 
				entity.PayType_Code=row["PayType_Code"].ToString();
			}
			
			if(row["PayType_Name"] != DBNull.Value)
			{ 
				entity.PayType_Name=row["PayType_Name"].ToString();
			}
			
			if(row["Payment_Interface_ID"] != DBNull.Value)
			{ 
				entity.Payment_Interface_ID=row["Payment_Interface_ID"].ToString();
			}
			
			if(row["Is_SysDefine"] != DBNull.Value)
			{ 
				entity.Is_SysDefine=row["Is_SysDefine"].ToString();
			}
			
			if(row["Is_Show"] != DBNull.Value)
			{ 
				entity.Is_Show=row["Is_Show"].ToString();
			}
			
			if(row["Status"] != DBNull.Value)
			{ 
				entity.Status=row["Status"].ToString();
			}
			
			return entity;
		}
		#endregion
	}
}
