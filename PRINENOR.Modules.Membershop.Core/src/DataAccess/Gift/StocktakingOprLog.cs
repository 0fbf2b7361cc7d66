/*
 * Reads and writes rows of the prefixed Gift_Stocktaking_OprLogs table; each row holds an
 * operator's code, name, description, IP and date against a Stocktaking_BillID. Insert comes in
 * two forms: one runs on its own connection, the other inside a transaction the caller supplies.
 * Update, Delete and the lookups run on DBConfig.ConnectionString, while the paged list and the
 * count use the inherited ConnectionString. List reads add caller-supplied filter and order text
 * to fixed SELECT strings. ConvertDataRowToEntity turns the returned rows into
 * StocktakingOprLogInfo objects. Every failure is rethrown as a plain Exception prefixed with
 * CODE_PATH and the method name.
 */
using System;
using System.Web;
using System.Data;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{   
	/// <summary>
	/// StocktakingOprLog数据访问层
	/// </summary>
	public class StocktakingOprLog : DAOBase
    {
        #region Private Fileds
        /// <summary>
        /// Start of every rethrown message, e.g. "DAL.StocktakingOprLog.Insert(...):" then the
        /// inner message. Both Insert overloads use the same text, so the message does not show
        /// which overload failed.
        /// </summary>
        private const string CODE_PATH = "DAL.StocktakingOprLog.";
        /// <summary>
        /// Captured once at type initialisation; every SQL string and the paged table name below
        /// depend on it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Written by both Insert overloads and by Update, and each call replaces it; the read and
        /// delete methods use locals instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region SQL
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Stocktaking_OprLogs(Stocktaking_BillID,Operator_Code,Operator_Name,Opr_Desc,Opr_IP,Opr_Date)VALUES(@Stocktaking_BillID,@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Rewrites every column of the row whose RID matches, Opr_Date included.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Stocktaking_OprLogs SET Stocktaking_BillID=@Stocktaking_BillID,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Identical to SQL_GETENTITY; ExistsByID only checks whether a first row appears.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs WHERE RID=@RID";
        /// <summary>
        /// Looks up by Operator_Name, so ExistsByName tells whether that operator has any log row
        /// at all.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs WHERE Operator_Name=@Operator_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs";
        /// <summary>
        /// GetTopXDataList puts the row count into {0} with String.Format.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Gift_Stocktaking_OprLogs";

        /// <summary>
        /// The table is passed to this procedure as a parameter, together with the filter, key
        /// field, order and page values.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
		/// 无事务
		/// </summary>
		public bool Insert(StocktakingOprLogInfo entity)
        {
            try
            {
                // Runs on its own connection from DBConfig.ConnectionString, outside any
                // transaction. The other overload ties the log row to the caller's other writes.
                parms = GetParameters(entity);
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 带事务
		/// </summary>
		public bool Insert(StocktakingOprLogInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Joins the caller's transaction, so the log row is kept only if the caller
                // commits.
                int retVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; otherwise false, with no exception.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The inner exception's type and stack are dropped; only its message survives
                // behind the prefix.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that RID.
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 无事务
		/// </summary>
		public bool Update(StocktakingOprLogInfo entity)
        {
            try
            {
                // An entity with an unknown RID updates nothing and gives false instead of
                // throwing.
                parms = GetParameters(entity);
                int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return retVal > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 判断记录是否存在
		/// </summary>
		public bool ExistsByID(int rID)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // The reader is closed after the first Read; the row's content is never looked at.
                if (dr.Read())
                {
                    isExists = true;
                }
                dr.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string operator_Name)
        {
            bool isExists = false;
            try
            {
                // Exact match on Operator_Name. More than one matching row still yields true.
                SqlParameter[] parms ={
                                          SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)				                            
									     };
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

        /// <summary>
        /// 功能：返回实体类
        /// 日期：2008-05-04
        /// </summary>
        public StocktakingOprLogInfo GetEntity(int rID)
        {
            // Returned even when no row matches, holding only constructor defaults, so the result
            // is never null.
            StocktakingOprLogInfo entity = new StocktakingOprLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：填充实体类
        /// 日期：2008-05-04
        /// </summary>
        private void FillEntity(StocktakingOprLogInfo entity, SqlDataReader dr)
        {
            // Every non-text column must be non-null: Convert.ToInt32 or Convert.ToDateTime on
            // DBNull throws, and GetEntity rethrows with its prefix. NULL text columns become
            // empty strings.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Stocktaking_BillID = Convert.ToInt32(dr["Stocktaking_BillID"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Opr_Desc = dr["Opr_Desc"].ToString();
            entity.Opr_IP = dr["Opr_IP"].ToString();
            entity.Opr_Date = Convert.ToDateTime(dr["Opr_Date"]);
        }

        /// <summary>
        /// 功能：返回全部记录
        /// 日期：2008-06-02
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // null becomes empty, which later leaves the WHERE clause out.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            // Upper-casing and trimming serve only the prefix checks; the untouched sqlFilter is
            // what gets appended.
            string filter = sqlFilter.ToUpper().Trim();
            // Rejected because "WHERE 1=1 AND" is prepended below; e.g. "and Operator_Code='A1'"
            // throws, while "Operator_Code='A1'" passes.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string SQL_TEMP = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "Stocktaking_BillID=7" and orderBy "Opr_Date DESC" give "SELECT
                // * FROM <prefix>Gift_Stocktaking_OprLogs WHERE 1=1 AND Stocktaking_BillID=7 ORDER
                // BY Opr_Date DESC".
                SQL_TEMP += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_TEMP += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_TEMP);
                // Only the DataSet's first table is handed back; ConvertDataRowToEntity turns its
                // rows into entities.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：返回分页记录
        /// 日期：2008-06-02
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            // Validation happens before the try, so these two messages reach the caller without
            // the prefix.
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter goes to the procedure without the "WHERE 1=1 AND" used by the text
            // queries, and RID is named as the key field.
            SqlParameter[] parms ={
                                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix+"Gift_Stocktaking_OprLogs"),
			                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
			                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
			                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
			                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)					                            
			                };
            try
            {
                // Uses the inherited ConnectionString, while the unpaged queries use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录行数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

                string filter = sqlFilter.ToUpper().Trim();
                // These checks are inside the try, so a rejected filter comes back with the
                // "GetDataListCnt(...):" prefix added.
                if (filter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Plain WHERE, with no 1=1 AND. With no filter, the text is just the COUNT
                    // query plus a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string SQL_TEMP = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, which matches the cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQL_TEMP);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 功能：返回指定条数的列表
        /// 日期：2008-08-27
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;

            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // topNum goes straight into TOP; e.g. 50 gives "SELECT TOP 50 *", and 0 gives an empty
            // table.
            string SQL_TEMP = String.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                SQL_TEMP += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // ORDER BY shares the statement with TOP, so the rows kept are the first ones in
                // that order.
                SQL_TEMP += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_TEMP);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #region Private Methods
        private SqlParameter[] GetParameters(StocktakingOprLogInfo entity)
        {
            // Shared by both Insert overloads and by Update; the INSERT text leaves @RID unused.
            SqlParameter[] parms ={
                                          SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                          SQLHelper.MakeInParam("@Stocktaking_BillID",SqlDbType.Int,entity.Stocktaking_BillID),
                                          SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                                          SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                                          SQLHelper.MakeInParam("@Opr_Desc",SqlDbType.VarChar,entity.Opr_Desc),
                                          SQLHelper.MakeInParam("@Opr_IP",SqlDbType.VarChar,entity.Opr_IP),
                                          SQLHelper.MakeInParam("@Opr_Date",SqlDbType.DateTime,entity.Opr_Date)
									 };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single @RID parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms ={SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
            return parms;
        }
        #endregion

        #region 用于从DataRow初始化实体类
        /// <summary>
        /// 从DataRow初始实体类
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>实体类</returns>
        public StocktakingOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            // Intended for rows from GetDataList or GetTopXDataList. Each column is copied only if
            // it is not DBNull, so NULLs keep the entity's defaults instead of throwing as
            // FillEntity would. A row without one of these columns makes the indexer throw.
            StocktakingOprLogInfo entity = new StocktakingOprLogInfo();

            if (row["RID"] != System.DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Stocktaking_BillID"] != System.DBNull.Value)
            {
                entity.Stocktaking_BillID = Convert.ToInt32(row["Stocktaking_BillID"]);
            }
            if (row["Operator_Code"] != System.DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != System.DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }
            if (row["Opr_Desc"] != System.DBNull.Value)
            {
                entity.Opr_Desc = row["Opr_Desc"].ToString();
            }
            if (row["Opr_IP"] != System.DBNull.Value)
            {
                entity.Opr_IP = row["Opr_IP"].ToString();
            }
            if (row["Opr_Date"] != System.DBNull.Value)
            {
                entity.Opr_Date = Convert.ToDateTime(row["Opr_Date"]);
            }

            return entity;
        }
        #endregion
    }
}
