/*
 * Reads rows of the prefixed Merchants table for callers: one merchant by code through a
 * parameterized query, and row sets through SQL text built from a caller's filter and sort clause,
 * through a shared paging stored procedure, as a count, or limited to the first N rows. Every list
 * method checks the filter the same way first and rejects text beginning with WHERE or AND,
 * because each method adds its own WHERE. GetEntity fills a MerchantInfo from a data reader
 * through FillEntity, while ConvertDataRowToEntity builds one from a row of a returned DataTable.
 * Database errors are rethrown as plain exceptions whose message starts with CODE_PATH and the
 * method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// The paged and count queries take the ConnectionString member from DAOBase; the other queries
    /// read DBConfig.ConnectionString directly.
    /// </summary>
    public class Merchant : DAOBase
    {

        #region 附加属性
        /// <summary>
        /// Read from DBConfig once, when the type is first used; every table and procedure name
        /// below is this prefix plus a fixed name.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion  ---附加属性


        #region 定义
        /// <summary>
        /// Start of every rethrown error message, followed by the method name, e.g.
        /// "DAL.Merchant.GetEntity(...):" and then the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.Merchant.";
        /// <summary>
        /// GetEntity and the paged GetDataList declare local arrays with this name that shadow this
        /// field.
        /// </summary>
        private SqlParameter[] parms;


        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Merchants WHERE Merchant_Code=@Merchant_Code";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Merchants";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Merchants";

        /// <summary>
        /// GetTopXDataList fills {0} with string.Format, e.g. a count of 5 gives SELECT TOP 5 *
        /// FROM {prefix}Merchants.
        /// </summary>
        private string SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM " + Tb_Prefix + "Merchants";
 
        /// <summary>
        /// Name of the paging procedure; it is also given the table name and key field on each
        /// call, and the other access classes use the same procedure.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion



        #region 方法

        /// <summary>
        /// 取得一个实体对象
        /// </summary>
        /// <param name="merchant_Code">商户代码</param>
        /// <returns>商户表实体对象</returns>
        public MerchantInfo GetEntity(string merchant_Code)
        {
            // Created before the query, so a code with no matching row returns this empty entity
            // rather than null.
            MerchantInfo entity = new MerchantInfo();
            try
            {
                //取得参数
                SqlParameter[] parms = GetKeyParameter(merchant_Code);
                //执行
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                //取得数据
                if (dr.Read())
                {
                    // Only the first row is read; any further matching rows are ignored.
                    FillEntity(entity, dr);
                }
                //关闭
                dr.Close();
                //返回
                return entity;
            }
            catch (Exception ex)
            {
                // Rewraps with only the message text, so the original exception type and stack
                // trace are not carried along.
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Copies each column by name from the reader's current row; DBNull.ToString gives an empty
        /// string, so a NULL column becomes "" here, whereas ConvertDataRowToEntity skips it.
        /// </summary>
        private void FillEntity(MerchantInfo entity, SqlDataReader dr)
        {
            entity.Merchant_Code = dr["Merchant_Code"].ToString();
            entity.Merchant_Name = dr["Merchant_Name"].ToString();
            entity.Merchant_Manager = dr["Merchant_Manager"].ToString();
            entity.Merchant_Address = dr["Merchant_Address"].ToString();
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
        /// 取得 商户 数据行
        /// </summary>
        /// <remarks>
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as no filter, so the checks below and the IsNullOrEmpty test later
            // both see an empty string.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // This upper-cased, trimmed copy is used only for the prefix checks, and the original
            // text is what gets appended; for "  and Merchant_Status='1'" the copy begins with
            // AND, so the call throws.
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                // Thrown outside the try block below, so this message reaches the caller without
                // the CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //SQL语句
            string strSql = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 gives the filter an AND to follow; filter Merchant_Status='1' with
                // orderBy Merchant_Name yields SELECT * FROM {prefix}Merchants WHERE 1=1 AND
                // Merchant_Status='1' ORDER BY Merchant_Name.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }

            //整理 sql 语句将排序字符串添加到其后
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            //执行并返回
            try
            {
                // Only the first table of the returned DataSet is handed back.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 取得 商户 数据集
        /// </summary>
        /// <remarks>
        /// 如果不需要过滤器， sqlFilter 参数请传递 String.Empty 或 NULL.
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="currPage">当前页的页号</param>
        /// <param name="pageSize">每页的大小</param>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>商户 数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //取得参数
            SqlParameter[] parms = new SqlParameter[]{
                   SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Merchants"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Merchant_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                   SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                   SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            // The filter goes to the procedure as given, with no WHERE added, and the key field is
            // Merchant_Code; this call uses the inherited ConnectionString rather than
            // DBConfig.ConnectionString.
            try
            {
                //执行
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

       


        /// <summary>
        /// 取得数据集计数结果
        /// </summary>
        /// <remarks>
        /// 如果不需要过滤器， sqlFilter 参数请传递 String.Empty 或 NULL.
        /// </remarks>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <returns>数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the validation runs inside the try, so the WHERE and AND messages reach the
            // caller wrapped with the CODE_PATH prefix, unlike in the list methods.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string trimSqlFilter = sqlFilter.ToUpper().Trim();
                if (trimSqlFilter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (trimSqlFilter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // Unlike the list queries, no 1=1 is used; an empty filter leaves a trailing space
                // after the table name, which SQL ignores, and COUNT(*) comes back as an int for
                // the (int) cast below.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                //SQL语句
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                //执行
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 查询前N条记录
        /// </summary>
        /// <param name="topNum">记录条数</param>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (trimSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //SQL语句
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());

            // topNum is an int, so the TOP value is always a formatted number; 0 gives an empty
            // table, and a negative value makes the server fail the query, which the catch
            // rewraps.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }

            //整理 sql 语句将排序字符串添加到其后
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            //执行并返回
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }


        #endregion


        #region 内部函数
        /// <summary>
        /// 取得 SqlParameter 数组
        /// </summary>
        /// <param name="merchant_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string merchant_Code)
        {
            // Builds a new one-element array on each call, binding the code as VarChar to the
            // @Merchant_Code placeholder in SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Merchant_Code",SqlDbType.VarChar,merchant_Code)
            };
            return parms;
        }
        #endregion

        /// <summary>
        /// 根据数据行构建商户实体
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns>商户实体</returns>
        public MerchantInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is copied only when it is not DBNull, so a NULL leaves the property as a
            // new MerchantInfo has it; the row must contain every named column, because the
            // DataRow indexer throws ArgumentException for a missing one.
            MerchantInfo entity = new MerchantInfo();
            if (row["Merchant_Code"] != DBNull.Value)
            {
                entity.Merchant_Code = row["Merchant_Code"].ToString();
            }
            if (row["Merchant_Name"] != DBNull.Value)
            {
                entity.Merchant_Name = row["Merchant_Name"].ToString();
            }
            if (row["Merchant_Address"] != DBNull.Value)
            {
                entity.Merchant_Address = row["Merchant_Address"].ToString();
            }
            if (row["Merchant_Manager"] != DBNull.Value)
            {
                entity.Merchant_Manager = row["Merchant_Manager"].ToString();
            }
            if (row["Merchant_Phone"] != DBNull.Value)
            {
                entity.Merchant_Phone = row["Merchant_Phone"].ToString();
            }
            if (row["Input_Code"] != DBNull.Value)
            {
                entity.Input_Code = row["Input_Code"].ToString();
            }
            if (row["Shop_Photo"] != DBNull.Value)
            {
                entity.Shop_Photo = row["Shop_Photo"].ToString();
            }
            if (row["BusinessHours"] != DBNull.Value)
            {
                entity.BusinessHours = row["BusinessHours"].ToString();
            }
            if (row["Category_Code"] != DBNull.Value)
            {
                entity.Category_Code = row["Category_Code"].ToString();
            }
            if (row["Merchant_Status"] != DBNull.Value)
            {
                entity.Merchant_Status = row["Merchant_Status"].ToString();
            }
            if (row["API_Key"] != DBNull.Value)
            {
                entity.API_Key = row["API_Key"].ToString();
            }
            if (row["API_Privs"] != DBNull.Value)
            {
                entity.API_Privs = row["API_Privs"].ToString();
            }
            if (row["API_Status"] != DBNull.Value)
            {
                entity.API_Status = row["API_Status"].ToString();
            }
            if (row["Remark"] != DBNull.Value)
            {
                entity.Remark = row["Remark"].ToString();
            }
            return entity;
        }
    }
}
