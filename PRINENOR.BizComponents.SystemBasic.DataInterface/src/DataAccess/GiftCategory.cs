/*
 * Reads gift category rows from the prefixed GiftCategories table in four ways: one row by its
 * code into a GiftCategoryInfo, a filtered and optionally sorted DataTable, one page of rows
 * through a stored pager procedure, or a filtered row count. The table prefix is read once from
 * DBConfig into a static field, and the instance SQL strings are built from it when an object is
 * constructed. The list and count methods take a raw SQL filter fragment, reject one that begins
 * with WHERE or AND, and add the keyword themselves. Each public method rethrows a failure as a
 * plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    public class GiftCategory : DAOBase
    {

        #region 附加属性
        /// <summary>
        /// Static initializers run before instance field initializers, so this prefix is already
        /// set when the SQL strings below are concatenated for each new instance.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion  ---附加属性


        #region 定义
        /// <summary>
        /// Placed in front of each wrapped exception message, followed by the method name, e.g.
        /// "DAL.GiftCategoryDict.GiftCategoryDict.GetEntity(...):" and then the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftCategoryDict.";
        private SqlParameter[] parms;


        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "GiftCategories WHERE Category_Code=@Category_Code";

        /// <summary>
        /// Base query that the unpaged GetDataList extends with a WHERE clause and an ORDER BY
        /// clause.
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "GiftCategories";

        /// <summary>
        /// GetDataListCnt appends one space and then its WHERE clause to this count query.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "GiftCategories";
 
        /// <summary>
        /// Name of the stored procedure that the paged GetDataList calls, prefixed the same way as
        /// the table names.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion



        #region 方法

        /// <summary>
        /// 取得一个实体对象
        /// </summary>
        /// <param name="category_Code">物品类目代码</param>
        /// <returns>物品类目字典实体对象</returns>
        public GiftCategoryInfo GetEntity(string category_Code)
        {
            // Created before the query runs, so when no row has the given code the caller gets
            // this instance with its properties untouched rather than null.
            GiftCategoryInfo entity = new GiftCategoryInfo();
            try
            {
                //取得参数
                SqlParameter[] parms = GetKeyParameter(category_Code);
                //执行
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                //取得数据
                if (dr.Read())
                {
                    // Only the first row is read, and columns are taken by name; ToString turns a
                    // database NULL into an empty string.
                    entity.Category_Code = dr["Category_Code"].ToString();
                    entity.Category_Name = dr["Category_Name"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                //关闭
                dr.Close();
                //返回
                return entity;
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept, so its type and stack trace
                // do not reach the caller.
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetEntity(...):" + ex.Message);
            }
        }

        

        /// <summary>
        /// 取得 物品类目字典 数据行
        /// </summary>
        /// <remarks>
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so no WHERE clause is added below.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check uses an upper-cased, trimmed copy, so " where Status='1'" and "And x=1"
            // are rejected too, while the original text is what gets appended.
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                // These checks run before the try block, so this message reaches the caller
                // without the CODE_PATH prefix.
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
                // The filter is added only when it is non-empty, and the 1=1 term lets it follow a
                // fixed AND.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }

            //整理 sql 语句将排序字符串添加到其后
            if (!string.IsNullOrEmpty(orderBy))
            {
                // Example: filter "Status='1'" and orderBy "Category_Name" give SELECT * FROM
                // <prefix>GiftCategories WHERE 1=1 AND Status='1' ORDER BY Category_Name.
                strSql += " ORDER BY " + orderBy;
            }
            //执行并返回
            try
            {
                // Only the first table of the returned DataSet is used.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
            }
        }

        
        /// <summary>
        /// 取得 物品类目字典 数据集
        /// </summary>
        /// <remarks>
        /// 如果不需要过滤器， sqlFilter 参数请传递 String.Empty 或 NULL.
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="currPage">当前页的页号</param>
        /// <param name="pageSize">每页的大小</param>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>物品类目字典 数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null and WHERE/AND rules as the unpaged overload, but here the filter goes to
            // the stored procedure as a parameter instead of being concatenated into SQL.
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
                   SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "GiftCategories"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                   SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                   SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            // The procedure in PRO_GETLIST receives the table name, Category_Code as key field,
            // the filter, orderBy, page index and page size; this call uses the ConnectionString
            // member, not DBConfig.ConnectionString.
            try
            {
                //执行
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataList(...):" + ex.Message);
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
            // The validation sits inside the try, so a rejected filter comes back with the
            // CODE_PATH prefix, unlike in the GetDataList overloads.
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

                // COUNT(*) yields an int, which the cast on the scalar result unboxes.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: filter "Status='1'" gives SELECT COUNT(*) FROM
                    // <prefix>GiftCategories WHERE Status='1'; an empty filter leaves only a
                    // trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                //SQL语句
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                //执行
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftCategoryDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion




        #region 内部函数
        /// <summary>
        /// 取得 SqlParameter 数组
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(GiftCategoryInfo entity)
        {
            // Builds @Category_Code, @Category_Name and @Status from the entity's properties, all
            // as VarChar; a null entity throws NullReferenceException while the array is built.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
                SQLHelper.MakeInParam("@Category_Name",SqlDbType.VarChar,entity.Category_Name),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
            };
            return parms;
        }
        /// <summary>
        /// 取得 SqlParameter 数组
        /// </summary>
        /// <param name="category_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // A single-element array whose @Category_Code name matches the placeholder in
            // SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code)
            };
            return parms;
        }
        #endregion
    }
}
