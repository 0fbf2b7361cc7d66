/*
 * Stores and fetches rows of SS_Discount_Rate_Rules, where each row pairs a strategy code and a
 * Charges value with a Discount_Rate, through SQLHelper using SQL text assembled per instance with
 * the configured table prefix. Unlike the amount-rule counterpart, Insert here opens its own
 * connection instead of joining a caller's transaction, and there is no delete by strategy code.
 * Update, delete, existence checks and single fetches all key on RID, and insert and update draw
 * the same four parameters from GetParameters. Listing and counting append a caller filter, and
 * any failure is rethrown as a new Exception whose message opens with CODE_PATH and the method
 * name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Config;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.Strategy
{
    public class SSDiscountRateRule : DAOBase
	{
		#region Const Define
		/// <summary>
		/// Forms error messages such as "DAL.SSDiscountRateRule.SSDiscountRateRule.Update(...):"
		/// plus the inner message.
		/// </summary>
		private const string CODE_PATH = "DAL.SSDiscountRateRule.";
		#endregion

		#region SQL Define数据层Sql定义

        private string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"SS_Discount_Rate_Rules(Strategy_Code,Charges,Discount_Rate)"+
                                                                    "VALUES(@Strategy_Code,@Charges,@Discount_Rate)";
        private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"SS_Discount_Rate_Rules WHERE RID=@RID";
        private string SQL_UPDATE = "UPDATE "+Tb_Prefix+"SS_Discount_Rate_Rules SET Strategy_Code=@Strategy_Code,Charges=@Charges,Discount_Rate=@Discount_Rate"+
                                                                    " WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"SS_Discount_Rate_Rules WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"SS_Discount_Rate_Rules WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"SS_Discount_Rate_Rules WHERE ";
        private string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"SS_Discount_Rate_Rules";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"SS_Discount_Rate_Rules";

        /// <summary>
        /// Paging procedure name, prefixed with Tb_Prefix like the table names.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion
		/// <summary>
		/// Set by Insert and Update and handed to the unpaged GetDataList; the other query methods
		/// use a local array of the same name instead.
		/// </summary>
		private SqlParameter[] parms;
		/// <summary>
		/// Static initialization finishes before the instance field initializers above run, which
		/// is why those strings can use it.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#region Create Method 创建数据

		#region Insert 插入数据

		/// <summary>
		/// Each call commits on its own connection; true means a row was written.
		/// </summary>
		public bool Insert(SSDiscountRateRuleInfo entity)
		{
			try
			{
                parms = GetParameters(entity);

				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

				return (rowsAffected > 0) ? true : false;
			}
			catch (System.Exception ex)
			{
				// The wrapping keeps just ex.Message; the original exception type and object are
				// dropped.
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.Insert(...):"+ex.Message);
			}
		}


		#endregion

		#endregion


		#region Delete Method 删除数据

		#region Delete By ID 删除数据

		/// <summary>
		/// False when no row carries the given RID.
		/// </summary>
		public bool Delete(int rID)
		{
			try
			{
                SqlParameter[] parms = GetKeyParameter(rID);

				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

				return (rowsAffected > 0) ? true : false;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.Delete(...):"+ex.Message);
			}
		}
		#endregion

		#endregion

		#region Update Method 修改数据

		#region Update 修改数据

		/// <summary>
		/// Finds the row by entity.RID and rewrites Strategy_Code, Charges and Discount_Rate; false
		/// when nothing matched.
		/// </summary>
		public bool Update(SSDiscountRateRuleInfo entity)
		{
			try
			{

                parms = GetParameters(entity);

				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

				return (rowsAffected > 0) ? true : false;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.Update(...):"+ex.Message);
			}
		}

		#endregion
		#endregion

		
		#region Exists Method 是否存在

		/// <summary>
		/// Only whether the reader yields a first row matters; its columns are never read.
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool exists = false;

			try
			{
                SqlParameter[] parms = GetKeyParameter(rID);

				SqlDataReader retVal = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

				if (retVal.Read())
				{
						exists = true;
				}
				retVal.Close();

				return exists;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.ExistsByID(...):"+ex.Message);
			}
		}


		#endregion

        #region GetEntity 获取对象实体
        /// <summary>
        /// With no matching row the default-valued entity is returned, never null.
        /// </summary>
        public SSDiscountRateRuleInfo GetEntity(int rID)
		{
            SSDiscountRateRuleInfo entity = new SSDiscountRateRuleInfo();
			try
			{
                SqlParameter[] parms = GetKeyParameter(rID);

				SqlDataReader retVal = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

				if (retVal.Read())
				{
						entity.RID=Convert.ToInt32(retVal["RID"]);
						// DBNull turns into an empty string here, while a NULL in Charges or
						// Discount_Rate makes Convert.ToDecimal throw, and the catch then wraps
						// it.
						entity.Strategy_Code=retVal["Strategy_Code"].ToString();
						entity.Charges=Convert.ToDecimal(retVal["Charges"]);
						entity.Discount_Rate=Convert.ToDecimal(retVal["Discount_Rate"]);
				}
				retVal.Close();

				return entity;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.GetEntity(...):"+ex.Message);
			}
        }
		#endregion

		#region GetDataList 获取一个数据实体的集合
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            #region
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // Upper-casing and trimming first means " Where x" or "and x" are caught too; raised
            // before the try, these reach the caller without the CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");

            if (sqlFilterUpper.StartsWith("AND"))
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");

		    string strSQL = SQL_GETLIST;

            // With filter "Discount_Rate < 1" and orderBy "Charges" the text becomes "SELECT *
            // FROM <prefix>SS_Discount_Rate_Rules WHERE 1=1 AND Discount_Rate < 1 ORDER BY
            // Charges".
            if (!string.IsNullOrEmpty(sqlFilter))
			    strSQL += " WHERE 1=1 AND " + sqlFilter;

            if(!string.IsNullOrEmpty(orderBy) )
                strSQL += " ORDER BY " + orderBy;

            #endregion

			try
			{
				DataSet retVal = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, parms);

				return retVal.Tables[0];
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.GetDataList(...):"+ex.Message);
			}
		}
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region 参数校验
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");

            if (sqlFilterUpper.StartsWith("AND"))
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // Passes the name "va_SS_Discount_Rate_Rules" with no prefix and the key field "RID";
            // the procedure applies the filter and paging, with no bounds checked here.
            SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, "va_SS_Discount_Rate_Rules"), 
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy), 
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),  
                    SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize) };
            #endregion

            try
            {
       
                // Opens its connection from ConnectionString, not DBConfig.ConnectionString, and
                // hands back the first result table.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(CODE_PATH + "SSDiscountRateRule.GetDataList(...):" + ex.Message);
            }
        }
        public int GetDataListCnt(string sqlFilter)
        {
			try
			{
                #region
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();

                // These checks run inside try, so rejections come back wrapped with CODE_PATH.
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");

                if (sqlFilterUpper.StartsWith("AND"))
                    throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                // "Discount_Rate < 1" becomes "SELECT COUNT(*) FROM <prefix>SS_Discount_Rate_Rules
                // WHERE Discount_Rate < 1"; an empty filter counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;

                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;

                #endregion

				// SQL Server returns COUNT(*) as int, which the cast expects.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(CODE_PATH+"SSDiscountRateRule.GetDataListCnt(...):"+ex.Message);
			}
		}
		#endregion
        #region 参数
        /// <summary>
        /// Binding is by parameter name, so the same array serves both Insert and Update.
        /// </summary>
        private SqlParameter[] GetParameters(SSDiscountRateRuleInfo entity)
        {
            return new SqlParameter[] {
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
                SQLHelper.MakeInParam("@Strategy_Code", SqlDbType.VarChar, entity.Strategy_Code),
                SQLHelper.MakeInParam("@Charges", SqlDbType.Decimal, entity.Charges),
                SQLHelper.MakeInParam("@Discount_Rate", SqlDbType.Decimal, entity.Discount_Rate)
            };
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
        }
        #endregion
	}
}
