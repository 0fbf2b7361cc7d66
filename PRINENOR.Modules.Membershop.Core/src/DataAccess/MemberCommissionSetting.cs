/*
 * Stores the commission percentage for each member level in the Member_Commission_Settings table,
 * with Level as the row key. Insert, Update, Delete, ExistsByID and GetEntity each run one
 * parameterized statement on DBConfig.ConnectionString, taking their parameters from GetParameters
 * or GetKeyParameter. The list methods add a filter and a sort, both written by the caller, to
 * fixed SELECT text; one overload runs this on the caller's transaction, and the paged overload
 * passes the pieces to a shared paging stored procedure. Errors are rethrown as plain Exceptions
 * that keep only the original message, prefixed with a class and method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    /// <summary>
    /// Holds no connection or transaction between calls; each method passes either a connection
    /// string or the caller's transaction to SQLHelper.
    /// </summary>
    public class MemberCommissionSetting:DAOBase
    {
        //此类的编码路径前缀
        private const string CODE_PATH = "DAL.MembìrCommissionSetting.";
		/// <summary>
		/// Static, so it is set from DBConfig before the instance SQL strings below are built from
		/// it.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		
        //用于缓存输入参数的实例
        private SqlParameter[] parms;

        /// <summary>
        /// Level is written from the entity, so the caller chooses the key value rather than the
        /// database.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"Member_Commission_Settings(Level,Percentage)VALUES(@Level,@Percentage)";

		/// <summary>
		/// Removes every row whose Level matches, so Delete reports success for one match or
		/// several.
		/// </summary>
		private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"Member_Commission_Settings WHERE Level=@Level";

		/// <summary>
		/// Level is both the WHERE key and a SET target, so Update can only change the Percentage
		/// of a level that already exists.
		/// </summary>
		private string SQL_UPDATE = "UPDATE "+Tb_Prefix+"Member_Commission_Settings SET Level=@Level,Percentage=@Percentage WHERE Level=@Level";

		/// <summary>
		/// Shares its text with SQL_EXISTS_BY_ID, since both GetEntity and ExistsByID look up one
		/// level.
		/// </summary>
		private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"Member_Commission_Settings WHERE Level=@Level";

		private string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"Member_Commission_Settings WHERE Level=@Level";


		private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"Member_Commission_Settings WHERE ";

        private string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"Member_Commission_Settings";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"Member_Commission_Settings";

        /// <summary>
        /// GetTopXDataList fills {0} with topNum.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM "+Tb_Prefix+"Member_Commission_Settings";

        //此处的分页存储过程在数据库脚本中提供，请及时同步更新
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

		//构造函数
		public MemberCommissionSetting()
		{
		}



        /// <summary>
        /// 根据对象的关键字，删除一条数据
        /// 删除MemberCommissionSettingInfo.
        /// </summary>
        public bool Delete(int level)
        {
            try
            {
                // This local parms hides the instance field of the same name, which is left
                // untouched.
                SqlParameter[] parms = GetKeyParameter(level);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row had that level, rather than an exception.
                return rowsAffected>0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定关键字的数据库记录是否存在.
        /// </summary>
        public bool ExistsByID(int level)
        {

            Boolean exist = false;
            try
            {
                //生成输入参数的实例
                SqlParameter[] parms = GetKeyParameter(level);
                //执行查询语句
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                //处理结果集
                if (dr.Read()){exist = true;}
                dr.Close();
                return exist;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一个实体
        /// 查询MemberCommissionSettingInfo.
        /// </summary>
        public MemberCommissionSettingInfo GetEntity(int level)
        {
            // Created before the query, so a level that is not found returns an entity with
            // default Level and Percentage rather than null.
            MemberCommissionSettingInfo entity = new MemberCommissionSettingInfo();
            try
            {
                //生成输入参数的实例
                SqlParameter[] parms = GetKeyParameter(level);
                //执行查询语句
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                //处理结果集
                if ( dr.Read())
                {
                   FillEntity( entity,dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.GetEntity(...):" + ex.Message);
            }
        }

        private void FillEntity(MemberCommissionSettingInfo entity,SqlDataReader dr)
        {
         	// There is no DBNull check: a NULL Level or Percentage makes Convert throw
         	// InvalidCastException, which GetEntity then rewraps.
         	entity.Level = Convert.ToInt32(dr["Level"]);
         	entity.Percentage = Convert.ToDecimal(dr["Percentage"]);
        }

        /// <summary>
        /// 获取查询数据集GetDataList.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //处理参数
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The guard tests an uppercase, trimmed copy, so " and x" is rejected, while the
            // original filter text is the one appended below.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            string sqlCommand = SQL_GETLIST ;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
            // Filter "Percentage>5" with orderBy "Level ASC" gives SELECT * FROM
            // <prefix>Member_Commission_Settings WHERE 1=1 AND Percentage>5 ORDER BY Level ASC; an
            // empty filter or orderBy drops its clause.
            sqlCommand += " WHERE 1=1 AND " + sqlFilter ;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlCommand += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCommand);
                // Only the first result table is returned.
                return ds.Tables[0];
            }

            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.GetDataList(...):" + ex.Message);
            }
		  }

        /// <summary>
        /// 获取查询数据集GetDataList.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            //处理参数
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            string sqlCommand = SQL_GETLIST ;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
            sqlCommand += " WHERE 1=1 AND " + sqlFilter ;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlCommand += " ORDER BY " + orderBy;
            }
            try
            {
                // Running on the caller's transaction lets the query see rows that statements
                // earlier in the same transaction changed but have not yet committed.
                DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, sqlCommand);
                return ds.Tables[0];
            }

            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.GetDataList(...):" + ex.Message);
            }
		  }

        /// <summary>
        /// 写列表数据
        /// </summary>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter, string orderBy) 
		{
			//处理参数
			sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
			if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

				
			//生成输入参数的实例
			SqlParameter[] parms = new SqlParameter[]
         				    	{
            				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Member_Commission_Settings"),
            				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
            				SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,  "Level"),
				            SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				            SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				            SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
         							};
			try
			{
				// The procedure gets the prefixed table name, the filter without WHERE, Level as
				// the key column, the sort, the page index and the page size, and runs on the
				// ConnectionString inherited from DAOBase.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST, parms);
				return ds.Tables[0];	
			}
			
			catch (Exception ex)
			{
				throw new Exception("DAL.MemberCommissionSetting.GetDataList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 获取查询数据集记录数GetDataListCnt.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //处理参数
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                // The guard sits inside the try, so a rejected filter is rethrown with the
                // GetDataListCnt prefix added.
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only a bare WHERE is added, so filter "Level>1" gives SELECT COUNT(*) FROM
                    // <prefix>Member_Commission_Settings WHERE Level>1; an empty filter leaves
                    // just a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string commandText = SQL_GETLIST_CNT + " " + sqlFilter ;
                // SQL Server returns COUNT(*) as an int, so the scalar object casts directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }

            catch (Exception ex)
            {
                throw new Exception("DAL.MemberCommissionSetting.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取TOPx数据集
        /// </summary>
		public System.Data.DataTable GetTopXDataList(int topNum,string sqlFilter, string orderBy) 
		{
			//处理参数
			sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
			if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
						
					
			// topNum 3 gives SELECT TOP 3 * FROM <prefix>Member_Commission_Settings, and the
			// filter and ORDER BY are then appended as in GetDataList.
			string commandText=string.Format(SQL_GET_TOPX_LIST,topNum.ToString());
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				commandText+=" WHERE 1=1 AND " + sqlFilter ;
			}
			
			if (!string.IsNullOrEmpty(orderBy))
			{
				commandText += " ORDER BY " + orderBy;
			}
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text, commandText);
				return ds.Tables[0];
			}

			catch (Exception ex)
			{
				throw new Exception("DAL.MemberCommissionSetting.GetTopXDataList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 新增一条记录
        /// </summary>
        public bool Insert(MemberCommissionSettingInfo entity)
        {
            try
            {
                // Parameters are built inline for this call and not stored in the parms field.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, GetParameters(entity));
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改一条记录
        /// </summary>
        public bool Update(MemberCommissionSettingInfo entity)
        {
            try
            {
                // Returns false, not an exception, when no row has the entity's Level, because
                // Level is also the WHERE key.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, GetParameters(entity));
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetParameters(MemberCommissionSettingInfo entity)
        {
            return new SqlParameter[] {
                SQLHelper.MakeInParam("@Level",SqlDbType.Int,entity.Level),
                SQLHelper.MakeInParam("@Percentage",SqlDbType.Decimal,entity.Percentage)
            };
        }

        /// <summary>
        /// 生成由关键字构成的参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int level)
        {
            // Single-parameter array used by Delete, ExistsByID and GetEntity, all of which filter
            // on Level=@Level.
            SqlParameter[] parms =
            { 
				SQLHelper.MakeInParam("@Level",SqlDbType.Int,level)
            };
            return parms;
        }

        /// <summary>
        /// 此方法将dataset中的某行数据转换为一个对象
        /// </summary>
        public MemberCommissionSettingInfo ConvertDataRowToEntity(DataRow row)
        {
            MemberCommissionSettingInfo entity = new MemberCommissionSettingInfo();
   			// Copies each column only when it is not DBNull, so NULLs leave defaults instead of
   			// throwing; a row without these columns makes the indexer throw ArgumentException.
   			if (row["Level"] != System.DBNull.Value) 
			{ 
				entity.Level = Convert.ToInt32(row["Level"]);
			}
   			if (row["Percentage"] != System.DBNull.Value) 
			{ 
				entity.Percentage = Convert.ToDecimal(row["Percentage"]);
			}
            return entity;
        }		
    }
}
