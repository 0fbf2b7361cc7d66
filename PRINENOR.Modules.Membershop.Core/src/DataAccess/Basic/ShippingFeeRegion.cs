/*
 * Reads and writes rows of the prefixed ShippingFeeRegions table. Each row is identified by the
 * pair Template_ID and Region_ID and carries AddWight and AddPrice. Insert and Update turn a
 * ShippingFeeRegionInfo into parameters through GetParameters, while Delete, ExistsByID and
 * GetEntity bind the two-column key through GetKeyParameter; all of them run parameterized text
 * through SQLHelper. The list and count methods instead build their SQL, or the paging procedure's
 * arguments, from a caller-supplied filter fragment that must not start with WHERE or AND. Every
 * database failure is rethrown as a new Exception whose message is CODE_PATH, the method name and
 * the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;


using PRINENOR.Modules.Membershop.Core.Config;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
	/// <summary>
	/// 数据访问类:ShippingFeeRegion
	/// </summary>
    public  class ShippingFeeRegion:DAOBase
	{
		
		#region 变量声明区
		
		/// <summary>
		/// Static and read once; every SQL field below is built from it when an instance is
		/// created, so all statements of an instance target the same prefixed table name.
		/// </summary>
		private static string Tb_Prefix= DBConfig.Tb_Prefix;

	
		/// <summary>
		/// Put in front of every rethrown error message so the failing data-access method can be
		/// told from the message text alone.
		/// </summary>
		private const string CODE_PATH="DAL.ShippingFeeRegion.";
		#region 保存或修改时的变量声明区
		
		/// <summary>
		/// Holds the parameters of the latest Insert or Update call; the key-based methods build
		/// their own local arrays instead.
		/// </summary>
		private SqlParameter[] parms;
		
		#endregion

		#endregion

		#region 数据添加方法
        
		/// <summary>
		/// The four placeholders are filled by name from GetParameters, so a column added here
		/// needs a matching parameter there.
		/// </summary>
		private string SQL_INSERT=@"INSERT INTO "+ Tb_Prefix +@"ShippingFeeRegions(Template_ID,Region_ID,AddWight,AddPrice)VALUES(@Template_ID,@Region_ID,@AddWight,@AddPrice)";
        /// <summary>
		/// 添加
		/// </summary> 
		public bool Insert(PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo entity)
		{
			try
			{
				this.parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				// Any positive row count counts as success; a failed insert reaches the catch
				// rather than returning false.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				// Only the message of the caught exception is carried over; its type and stack
				// trace are not attached as an inner exception.
				throw new Exception(CODE_PATH+"ShippingFeeRegion.Insert(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 数据删除方法

        /// <summary>
        /// Matches on both key columns, so only that one region of the template is removed and the
        /// template's other regions stay.
        /// </summary>
        private string SQL_DELETE=@"DELETE FROM "+ Tb_Prefix +@"ShippingFeeRegions WHERE Template_ID=@Template_ID AND Region_ID=@Region_ID";
        /// <summary>
		/// 根据主键ID删除
		/// </summary> 
		public bool Delete(int template_ID,int region_ID)
		{
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( template_ID, region_ID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				// False means no row had that key pair; a missing row throws nothing.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShippingFeeRegion.Delete(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 数据修改方法
		
        /// <summary>
        /// Template_ID and Region_ID are set to the same values the WHERE clause matches, so the
        /// key pair cannot change through Update; only AddWight and AddPrice change on the matched
        /// row.
        /// </summary>
        private string SQL_UPDATE=@"UPDATE "+ Tb_Prefix +@"ShippingFeeRegions SET Template_ID=@Template_ID,Region_ID=@Region_ID,AddWight=@AddWight,AddPrice=@AddPrice WHERE Template_ID=@Template_ID AND Region_ID=@Region_ID";
        /// <summary>
		/// 修改
		/// </summary>
		public bool Update(PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				// Returns false when the entity's key pair matches no row, leaving the table
				// untouched.
				return rowsAffected > 0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShippingFeeRegion.Update(...):"+ex.Message);
			}
		}
		#endregion
		

		#region 检查是否已经存在
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"ShippingFeeRegions WHERE Template_ID=@Template_ID AND Region_ID=@Region_ID";
        /// <summary>
		/// 根据主键检查是否已经存在
		/// </summary> 
		public bool ExistsByID(int template_ID,int region_ID)
		{
			bool isExists = false;
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( template_ID, region_ID);

                // Only whether a first row exists matters; the columns fetched by SELECT * are
                // never read.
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
				throw new Exception(CODE_PATH+"ShippingFeeRegion.ExistsByID(...):"+ex.Message);
			}
		}

        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"ShippingFeeRegions WHERE ";
		#endregion
		
		

		#region 查询单个，并以特定对象类型返回

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"ShippingFeeRegions WHERE Template_ID=@Template_ID AND Region_ID=@Region_ID";
        /// <summary>
		/// 根据主键ID，获取一个对象
		/// </summary>
		public PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo GetEntity(int template_ID,int region_ID)
		{
            // Created before the query, so a key with no row returns this freshly constructed,
            // unfilled object, never null.
            PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo();
			
			try
			{
				SqlParameter[] parms=GetKeyParameter( template_ID, region_ID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read()) 
				{
					// Convert.ToInt32 and Convert.ToDecimal throw on a NULL column value, and the
					// catch rewraps that error.
					entity.Template_ID =Convert.ToInt32(dr["Template_ID"]);
					entity.Region_ID =Convert.ToInt32(dr["Region_ID"]);
					entity.AddWight =Convert.ToInt32(dr["AddWight"]);
					entity.AddPrice =Convert.ToDecimal(dr["AddPrice"]);
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShippingFeeRegion.GetEntity(...):"+ex.Message);
			}
		}
		#endregion

		#region 查询列表

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"ShippingFeeRegions";
        /// <summary>
		/// 获取列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
            // A null filter is treated as empty so the checks and concatenation below work; an
            // empty filter means no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			// The prefix tests run on a trimmed, upper-cased copy, so both " where x=1" and "And
			// x=1" are refused, while the original text is what gets appended.
			string sql=sqlFilter.ToUpper().Trim();
		    // These checks sit outside the try, so their exceptions reach the caller without the
		    // CODE_PATH prefix.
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
                 // The fixed "1=1 AND" lets the fragment follow an AND. For example, filter
                 // "Region_ID=5" with orderBy "AddPrice DESC" gives SELECT * FROM
                 // <prefix>ShippingFeeRegions WHERE 1=1 AND Region_ID=5 ORDER BY AddPrice DESC.
                 strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql = strSql + " ORDER BY " + orderBy;
            }
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				// Only the first table of the returned DataSet is used.
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShippingFeeRegion.GetDataList(...):"+ex.Message);
			}
		}

        /// <summary>
        /// Name of the paging stored procedure, used as written without Tb_Prefix.
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";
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

            // The filter goes to the procedure without any WHERE keyword, Region_ID is named as
            // the key column, and the page number and size pass through as given.
            SqlParameter[] pras = {
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ShippingFeeRegions"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Region_ID"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};

            try
            {
                // Uses the ConnectionString inherited from DAOBase, not the
                // DBConfig.ConnectionString used by the non-paged methods.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, pras);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeRegion.GetDataList(...):" + ex.Message);
            }
        }


        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"ShippingFeeRegions";

        /// <summary>
        /// 获取列表数量
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks are inside the try here, so unlike in GetDataList a refused filter
            // is rethrown with the CODE_PATH prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // The fragment follows WHERE directly, without "1=1 AND". For example, filter
                // "Template_ID=3" gives SELECT COUNT(*) FROM <prefix>ShippingFeeRegions WHERE
                // Template_ID=3, and an empty filter leaves only a trailing space.
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeRegion.GetDataListCnt(...):" + ex.Message);
            }
        }

		#endregion
		

		#region 生成SqlParameter组
		/// <summary>
		/// Builds the four parameters for Insert and Update from the entity; the names must match
		/// the placeholders in SQL_INSERT and SQL_UPDATE.
		/// </summary>
		private SqlParameter[] GetParameters(PRINENOR.BizComponents.SystemBasic.Entities.Models.ShippingFeeRegionInfo entity)
		{
			SqlParameter[] parms=new SqlParameter[] {
				
SQLHelper.MakeInParam("@Template_ID",SqlDbType.Int,entity.Template_ID),
SQLHelper.MakeInParam("@Region_ID",SqlDbType.Int,entity.Region_ID),
SQLHelper.MakeInParam("@AddWight",SqlDbType.Int,entity.AddWight),
SQLHelper.MakeInParam("@AddPrice",SqlDbType.Decimal,entity.AddPrice)};
			return parms;
		}

		/// <summary>
		/// Builds the two key parameters shared by Delete, ExistsByID and GetEntity.
		/// </summary>
		private SqlParameter[] GetKeyParameter(int template_ID,int region_ID)
		{

			SqlParameter[] parms=new SqlParameter[] {
					
				SQLHelper.MakeInParam("@Template_ID",SqlDbType.Int,template_ID),
				SQLHelper.MakeInParam("@Region_ID",SqlDbType.Int,region_ID)};

			return parms;
		}
		#endregion
		
		
	}
}
