/*
 * Reads and writes rows of the prefixed Merchants table through SQLHelper, mapping each column to
 * the MerchantInfo property of the same name. Write calls bind every value as a VarChar parameter:
 * Insert and Update take all fourteen from GetParameters, single-key calls take one from
 * GetKeyParameter, and the status and photo updates build their own pair. List queries append the
 * caller's filter and order text to fixed SELECT strings, after rejecting filters that begin with
 * WHERE or AND, or they hand that text to a paging stored procedure. Public methods rethrow
 * failures as a plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// Merchant数据访问类
    /// </summary>
    public class Merchant : DAOBase
    {
        /// <summary>
        /// Read once, when the type is first used, and then copied into every SQL string below each
        /// time an instance is built. With a prefix of "t_", for example, the table becomes
        /// t_Merchants. A later change to DBConfig.Tb_Prefix does not reach this cached copy.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Start of each rethrown message: an insert failure, for example, reads
        /// "DAL.Merchant.Insert(...):" followed by the original message text.
        /// </summary>
        private const string CODE_PATH = "DAL.Merchant.";
        /// <summary>
        /// The column list and the @ names must stay in step with GetParameters, which supplies all
        /// fourteen values. A name used here but not built there makes the command fail at
        /// execution.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Merchants(Merchant_Code,Merchant_Name,Merchant_Address,Merchant_Manager,Merchant_Phone,Input_Code,Shop_Photo,BusinessHours,Category_Code,Merchant_Status,API_Key,API_Privs,API_Status,Remark)VALUES(@Merchant_Code,@Merchant_Name,@Merchant_Address,@Merchant_Manager,@Merchant_Phone,@Input_Code,@Shop_Photo,@BusinessHours,@Category_Code,@Merchant_Status,@API_Key,@API_Privs,@API_Status,@Remark)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Merchants WHERE Merchant_Code=@Merchant_Code";
        /// <summary>
        /// Merchant_Code is both set and matched from the same parameter, so this statement can
        /// rewrite every other column but never change the code itself. The row is found by
        /// entity.Merchant_Code.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Merchants SET Merchant_Code=@Merchant_Code,Merchant_Name=@Merchant_Name,Merchant_Address=@Merchant_Address,Merchant_Manager=@Merchant_Manager,Merchant_Phone=@Merchant_Phone,Input_Code=@Input_Code,Shop_Photo=@Shop_Photo,BusinessHours=@BusinessHours,Category_Code=@Category_Code,Merchant_Status=@Merchant_Status,API_Key=@API_Key,API_Privs=@API_Privs,API_Status=@API_Status,Remark=@Remark WHERE Merchant_Code=@Merchant_Code";
        /// <summary>
        /// This and the next two statements change one column each, so the other columns keep their
        /// stored values.
        /// </summary>
        private string SQL_UPDATE_MERCHANT_STATUS = "UPDATE " + Tb_Prefix + "Merchants SET " + "Merchant_Status=@Merchant_Status WHERE Merchant_Code=@Merchant_Code";
        private string SQL_UPDATE_API_STATUS = "UPDATE " + Tb_Prefix + "Merchants SET " + "API_Status=@API_Status WHERE Merchant_Code=@Merchant_Code";
        private string SQL_UPDATE_IMAGE = "UPDATE " + Tb_Prefix + "Merchants SET " + "Shop_Photo=@Shop_Photo WHERE Merchant_Code=@Merchant_Code";
        /// <summary>
        /// Same text as SQL_EXISTS_BY_ID. The exists check only looks at whether a first row comes
        /// back, while GetEntity maps that row.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Merchants WHERE Merchant_Code=@Merchant_Code";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Merchants WHERE Merchant_Code=@Merchant_Code";
        /// <summary>
        /// Compares names for equality under the database collation. Several rows with one name
        /// still give a single true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Merchants WHERE Merchant_Name=@Merchant_Name";
        /// <summary>
        /// Base of the unpaged list query. GetDataList appends " WHERE 1=1 AND " plus the filter,
        /// then " ORDER BY " plus the order text.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Merchants";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Merchants";
        /// <summary>
        /// GetTopXDataList fills {0} through string.Format: 5 gives "SELECT TOP 5 * FROM " followed
        /// by the prefixed table name.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Merchants";
        /// <summary>
        /// Paging stored procedure used by the four-argument GetDataList. Its name is built from
        /// the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301"; 
        /// <summary>
        /// Insert, Update and the three single-column updates overwrite this array before they
        /// execute. The key and lookup methods declare a local array instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Merchant()
        {
        }

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        public bool Insert(MerchantInfo entity)
        {
            // Returns true when at least one row was written and false when none was. Any database
            // error surfaces through the catch below.
            try
            {
                parms = GetParameters( entity);
                // ExecuteNonQuery returns the number of rows affected, so the > 0 test on the next
                // line is the whole success rule.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_INSERT, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                // Only the message of the caught exception is carried into the new one, which is
                // not set as its InnerException. Callers therefore see a plain Exception such as
                // "DAL.Merchant.Insert(...):" plus that text.
                throw new Exception(CODE_PATH + "Insert(...):" + error.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="merchant_Code"></param>
        /// <returns></returns>
        public bool Delete(string merchant_Code)
        {
            // Deletes by code alone. False means no row carried that code.
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(merchant_Code);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + error.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        public bool Update(MerchantInfo entity)
        {
            // All fourteen entity values are sent, so every column is rewritten from the entity,
            // including columns the caller did not mean to change. False means no row matched
            // entity.Merchant_Code.
            try
            {
                parms = this.GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "Update(...):" + error.Message);
            }
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateMerchantStatus(string key, string value)
        {
            // key is the Merchant_Code and value is the new Merchant_Status. The order of the two
            // parameters does not matter, because SqlClient binds text-command parameters by their
            // @ names.
            try
            {
                parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@Merchant_Status", SqlDbType.VarChar,  value),
                        SQLHelper.MakeInParam("@Merchant_Code", SqlDbType.VarChar,  key)
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE_MERCHANT_STATUS, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                // Because CODE_PATH already contains the class name, this message reads
                // "DAL.Merchant.Merchant.UpdateMerchantStatus(...):" plus the original text.
                throw new Exception(CODE_PATH + "Merchant.UpdateMerchantStatus(...):" + error.Message);
            }
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateAPIStatus(string key, string value)
        {
            // Same pattern as UpdateMerchantStatus, but it writes API_Status. False when no row
            // has the code given in key.
            try
            {
                parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@API_Status", SqlDbType.VarChar,  value),
                        SQLHelper.MakeInParam("@Merchant_Code", SqlDbType.VarChar,  key)
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE_API_STATUS, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "Merchant.UpdateAPIStatus(...):" + error.Message);
            }
        }

        /// <summary>
        /// 更新 Image
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateImage(string key, string value)
        {
            // Replaces only Shop_Photo with value, which is stored as whatever string the caller
            // passes. No check on it is made here.
            try
            {
                parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@Shop_Photo", SqlDbType.VarChar,  value),
                        SQLHelper.MakeInParam("@Merchant_Code", SqlDbType.VarChar,  key)
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE_IMAGE, parms);
                return result > 0;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "Merchant.UpdateImage(...):" + error.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="merchant_Code"></param>
        /// <returns></returns>
        public bool ExistsByID(string merchant_Code)
        {
            // Starts as false so that an empty result set leaves it false. The first successful
            // Read is enough, and the row's columns are never read.
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(merchant_Code);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (dr.Read())
                {
                    result = true;
                }
                // Closed after the single Read and before returning, so the reader is not left
                // open on the success path.
                dr.Close();
                return result;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + error.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="merchant_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string merchant_Name)
        {
            // Same flow as ExistsByID, but the condition is Merchant_Name bound as VarChar.
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@Merchant_Name",SqlDbType.VarChar, merchant_Name)
				};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + error.Message);
            }
        }
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="merchant_Code"></param>
        /// <returns></returns>
        public MerchantInfo GetEntity(string merchant_Code)
        {
            // Created before the query, so an unknown code returns a fresh MerchantInfo with
            // nothing filled in, never null. Callers must inspect its properties to tell that a
            // record was not found.
            MerchantInfo entity = new MerchantInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(merchant_Code);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Only the first row is mapped, and the WHERE clause on Merchant_Code picks
                    // the rows.
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + error.Message);
            }
        }
        /// <summary>
        /// 从DataReader中填充一个实体对象
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(MerchantInfo entity, SqlDataReader dr)
        {
            // Each column is read by name and passed through ToString. A NULL column therefore
            // becomes an empty string, because DBNull.ToString returns empty. An unknown column
            // name makes the indexer throw IndexOutOfRangeException, which GetEntity wraps.
            entity.Merchant_Code = dr["Merchant_Code"].ToString();
            entity.Merchant_Name = dr["Merchant_Name"].ToString();
            entity.Merchant_Address = dr["Merchant_Address"].ToString();
            entity.Merchant_Manager = dr["Merchant_Manager"].ToString();
            entity.Merchant_Phone = dr["Merchant_Phone"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Shop_Photo = dr["Shop_Photo"].ToString();
            entity.BusinessHours = dr["BusinessHours"].ToString();
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Merchant_Status = dr["Merchant_Status"].ToString();
            entity.API_Key = dr["API_Key"].ToString();
            entity.API_Privs = dr["API_Privs"].ToString();
            entity.API_Status = dr["API_Status"].ToString();
            entity.Remark = dr["Remark"].ToString();
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy"></param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes an empty string so the checks below can run. An empty filter then adds
            // no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter; //trim white space
            // The checks run on an upper-cased, trimmed copy, so " where x=1" and "And x=1" are
            // both rejected. The original text, not this copy, is what gets appended to the query.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // A leading WHERE or AND would produce "WHERE 1=1 AND WHERE ..." or "... AND AND ..."
            // further down. The filter must therefore be a bare condition.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // This local shadows the field of the same name, so the clauses appended below never
            // change the field that later calls read.
            string SQL_GETLIST = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // 1=1 lets the filter always follow AND. For the filter "Merchant_Status='1'" and
                // orderBy "Merchant_Name", the text becomes "SELECT * FROM <prefix>Merchants WHERE
                // 1=1 AND Merchant_Status='1' ORDER BY Merchant_Name".
                SQL_GETLIST = SQL_GETLIST + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                SQL_GETLIST = SQL_GETLIST + " ORDER BY " + orderBy;
            }
            try
            {
                // No parameters are bound: the filter and order text reach the server as written.
                // The rows come back in the first table of the DataSet.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETLIST);
                return ds.Tables[0];
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + error.Message);
            }
        }

        /// <summary>
        /// 通过存储过程获取数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy"></param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and WHERE/AND rejection as the unpaged overload, but here the
            // filter is passed on as a parameter value instead of being appended.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter; //trim white space
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The table name, the filter, the key column, the order text and both page numbers go
            // to PRO_GETLIST as they are. How pages are counted, and what an empty orderBy means,
            // is up to that procedure.
            SqlParameter[] parms = new SqlParameter[]
				{
			        SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, Tb_Prefix + "Merchants"),
			        SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "Merchant_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
				};
            try
            {
                // Uses the inherited ConnectionString, while the unpaged overload reads
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + error.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns>DataTable</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the filter checks sit inside the try block, so a rejected filter is rethrown
            // with the "DAL.Merchant.GetDataListCnt(...):" prefix. The other list methods throw
            // their check errors directly.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                //trim white space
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
                    // No 1=1 is needed, because the filter is the whole condition: "x=1" gives
                    // "SELECT COUNT(*) FROM <prefix>Merchants WHERE x=1". An empty filter leaves
                    // only a trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from ExecuteScalar as a boxed int, so the direct cast
                // unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, System.Data.CommandType.Text, sql);
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + error.Message);
            }
        }

        /// <summary>
        /// 获取前N条数据列表
        /// </summary>
        /// <param name="topNum">记录数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns>DataTable</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // Same null handling and WHERE/AND rejection as GetDataList.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter; //trim white space
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // topNum is formatted into the SQL text: 10 gives "SELECT TOP 10 * FROM
            // <prefix>Merchants". 0 returns an empty table. A negative value is refused by SQL
            // Server, and the catch below rewraps that error.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Clauses are appended as in GetDataList. TOP then takes the first topNum rows
                // after the filter and the ORDER BY are applied.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception error)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + error.Message);
            }
        }

        /// <summary>
        /// 组建参数
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(MerchantInfo entity)
        {
            // Binds every value as VarChar. The fourteen names match both SQL_INSERT and
            // SQL_UPDATE, so one builder serves both Insert and Update.
            return new SqlParameter[]
            {
                        SQLHelper.MakeInParam("@Merchant_Code", SqlDbType.VarChar, entity.Merchant_Code),
                        SQLHelper.MakeInParam("@Merchant_Name", SqlDbType.VarChar, entity.Merchant_Name),
                        SQLHelper.MakeInParam("@Merchant_Address", SqlDbType.VarChar, entity.Merchant_Address),
                        SQLHelper.MakeInParam("@Merchant_Manager", SqlDbType.VarChar, entity.Merchant_Manager),
                        SQLHelper.MakeInParam("@Merchant_Phone", SqlDbType.VarChar, entity.Merchant_Phone),
                        SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
                        SQLHelper.MakeInParam("@Shop_Photo", SqlDbType.VarChar, entity.Shop_Photo),
                        SQLHelper.MakeInParam("@BusinessHours", SqlDbType.VarChar, entity.BusinessHours),
                        SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
                        SQLHelper.MakeInParam("@Merchant_Status", SqlDbType.VarChar, entity.Merchant_Status),
                        SQLHelper.MakeInParam("@API_Key", SqlDbType.VarChar, entity.API_Key),
                        SQLHelper.MakeInParam("@API_Privs", SqlDbType.VarChar, entity.API_Privs),
                        SQLHelper.MakeInParam("@API_Status", SqlDbType.VarChar, entity.API_Status),
                        SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark)
            };
        }

        /// <summary>
        /// 获取参数KEY
        /// </summary>
        /// <param name="merchant_Code"></param>
        private SqlParameter[] GetKeyParameter(string merchant_Code)
        {
            // Builds a new one-element array on each call. A SqlParameter can belong to only one
            // command's parameter collection at a time, so Delete, ExistsByID and GetEntity never
            // share parameter objects.
            return new SqlParameter[]
			{
				SQLHelper.MakeInParam("@Merchant_Code", SqlDbType.VarChar,  merchant_Code)
			};
        }
        #region 辅助方法

        /// <summary>
        /// Data Access Entity的相关辅助方法。将DataRow转换为Entity
        /// </summary>
        /// <param name="row">DataRow</param>
        public MerchantInfo ConvertDataRowToEntity(DataRow row)
        {
            // Unlike FillEntity, each column is checked for DBNull first. A NULL therefore leaves
            // the property as the new MerchantInfo holds it, instead of setting an empty string.
            // The row must still contain every column named below, or the DataRow indexer throws.
            MerchantInfo entity = new MerchantInfo();
            //Merchant_Code
            if (row["Merchant_Code"] != DBNull.Value)
            {
                entity.Merchant_Code = row["Merchant_Code"].ToString();
            }
            //Merchant_Name
            if (row["Merchant_Name"] != DBNull.Value)
            {
                entity.Merchant_Name = row["Merchant_Name"].ToString();
            }
            //Merchant_Address
            if (row["Merchant_Address"] != DBNull.Value)
            {
                entity.Merchant_Address = row["Merchant_Address"].ToString();
            }
            //Merchant_Manager
            if (row["Merchant_Manager"] != DBNull.Value)
            {
                entity.Merchant_Manager = row["Merchant_Manager"].ToString();
            }
            //Merchant_Phone
            if (row["Merchant_Phone"] != DBNull.Value)
            {
                entity.Merchant_Phone = row["Merchant_Phone"].ToString();
            }

            //Input_Code
            if (row["Input_Code"] != DBNull.Value)
            {
                entity.Input_Code = row["Input_Code"].ToString();
            }
            //Shop_Photo
            if (row["Shop_Photo"] != DBNull.Value)
            {
                entity.Shop_Photo = row["Shop_Photo"].ToString();
            }
            //BusinessHours
            if (row["BusinessHours"] != DBNull.Value)
            {
                entity.BusinessHours = row["BusinessHours"].ToString();
            }
            //Category_Code
            if (row["Category_Code"] != DBNull.Value)
            {
                entity.Category_Code = row["Category_Code"].ToString();
            }
            //Merchant_Status
            if (row["Merchant_Status"] != DBNull.Value)
            {
                entity.Merchant_Status = row["Merchant_Status"].ToString();
            }
            //API_Key
            if (row["API_Key"] != DBNull.Value)
            {
                entity.API_Key = row["API_Key"].ToString();
            }
            //API_Privs
            if (row["API_Privs"] != DBNull.Value)
            {
                entity.API_Privs = row["API_Privs"].ToString();
            }

            //API_Status
            if (row["API_Status"] != DBNull.Value)
            {
                entity.API_Status = row["API_Status"].ToString();
            }
            //Remark
            if (row["Remark"] != DBNull.Value)
            {
                entity.Remark = row["Remark"].ToString();
            }

            // Columns of the row that are not named above are ignored.
            return entity;
        }

        #endregion
    }
}
