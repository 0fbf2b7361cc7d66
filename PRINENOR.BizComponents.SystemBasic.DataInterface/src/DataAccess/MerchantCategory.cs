/*
 * Reads the prefixed MerchantCategories table: one category by code through a parameterized query,
 * and row sets through SQL text built from a caller's filter and sort clause, through the shared
 * paging procedure, as a count, or limited to the first N rows. Filters are checked before use and
 * must not begin with WHERE or AND, since each method adds its own WHERE. GetEntity fills a
 * MerchantCategoryInfo from a data reader via FillEntity, and ConvertDataRowToEntity builds one
 * from a DataTable row; both convert Category_Level and Order_Index to int. Errors are rethrown as
 * plain exceptions prefixed with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    ///数据库访问类:MerchantCategory
    /// </summary>
    public class MerchantCategory:DAOBase
    {
        #region 常数变量定义
        /// <summary>
        /// 数据表前缀
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 数据存取代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.MerchantCategory.";

        #region 定义SQL语句常数

        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "MerchantCategories WHERE Category_Code=@Category_Code";
        string SQL_GETLIST   = "SELECT * FROM " + Tb_Prefix + "MerchantCategories";
        string SQL_GETLIST_CNT   = "SELECT COUNT(*) FROM "+ Tb_Prefix + "MerchantCategories";
        /// <summary>
        /// GetTopXDataList fills {0} with the count, e.g. 3 gives SELECT TOP 3 * FROM
        /// {prefix}MerchantCategories.
        /// </summary>
        string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "MerchantCategories";
        /// <summary>
        /// The same paging procedure the other access classes call, told the table name and key
        /// field on each call.
        /// </summary>
        string PRO_GETLIST = Tb_Prefix+"Pager201301";

        #endregion

        /// <summary>
        /// GetEntity and the paged GetDataList declare local arrays that shadow this field;
        /// GetTopXDataList declares none and passes this field to ExecuteDataset.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        /// <summary>
        /// 根据提供的Id(category_Code)返回一个实体对象
        /// </summary>
        /// <param name="category_Code">数据记录Id</param>
        /// <returns>作为一个Entity的数据实体</returns>
        public Entities.Models.MerchantCategoryInfo GetEntity(string category_Code)
        {
                // Returned empty rather than null when no row has the code.
                Entities.Models.MerchantCategoryInfo entity = new Entities.Models.MerchantCategoryInfo();
                try
                {
                    SqlParameter[] parms = GetKeyParameter(category_Code);

                    SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                    if (dr.Read())
                    {
                        // Only the first matching row is copied; later rows are ignored.
                        FillEntity(entity, dr);
                    }

                    dr.Close();

                    return entity;
                }
                catch (Exception ex)
                {
                    // Only the inner message text is kept in the new exception, after the class
                    // and method prefix.
                    throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
                }
        }

        /// <summary>
        /// Text columns go through ToString, so NULL becomes ""; the two int columns go through
        /// Convert.ToInt32, which throws InvalidCastException on DBNull, and GetEntity then rewraps
        /// that error.
        /// </summary>
        private void FillEntity(Entities.Models.MerchantCategoryInfo entity, SqlDataReader dr)
        {
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Category_Name = dr["Category_Name"].ToString();
            entity.Parent_Code = dr["Parent_Code"].ToString();
            entity.Category_Path = dr["Category_Path"].ToString();
            entity.Category_Level = Convert.ToInt32(dr["Category_Level"]);
            entity.IsLastNode = dr["IsLastNode"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
            entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
            entity.Status = dr["Status"].ToString();
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的列表数据集
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-cased, trimmed copy used only for the checks; "where Status='1'" is rejected,
            // while "Status='1' and Category_Level=1" passes unchanged.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so the caller gets this message without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With filter Parent_Code='01' and orderBy Order_Index the text becomes SELECT *
                // FROM {prefix}MerchantCategories WHERE 1=1 AND Parent_Code='01' ORDER BY
                // Order_Index.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的列表数据集
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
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

            // Six named inputs for the paging procedure: the filter goes without WHERE and the key
            // field is Category_Code, and the call below uses the inherited ConnectionString.
            SqlParameter[] parms =
            	{ 
                    SQLHelper.MakeInParam("@TableName" , SqlDbType.VarChar , Tb_Prefix + "MerchantCategories" ) ,
                    SQLHelper.MakeInParam("@SqlFilter" , SqlDbType.VarChar , sqlFilter ) ,
                    SQLHelper.MakeInParam("@KeyFieldName" , SqlDbType.VarChar , "Category_Code" ) ,
                    SQLHelper.MakeInParam("@OrderBy" , SqlDbType.VarChar , orderBy) ,
                    SQLHelper.MakeInParam("@PageIndex" , SqlDbType.Int ,currPage),
                    SQLHelper.MakeInParam("@PageSize" , SqlDbType.Int ,pageSize)
                };

            try
            {
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的总记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Validation sits inside the try here, so its messages come back wrapped with the
            // CODE_PATH prefix.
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
                    // No 1=1 in the count query; an empty filter leaves SELECT COUNT(*) FROM
                    // {prefix}MerchantCategories followed by a space.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个排序前几条记录的集合
        /// </summary>
        /// <param name="topNum">前几条记录</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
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

            // topNum is an int, so only a number is formatted into TOP; e.g. 10 gives SELECT TOP
            // 10 *.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                // Passes the parms field as the parameter list; the text built above has no
                // placeholders.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }

        }

        #region 私有和保护方法

        #region 关于一些重复SQL参数的快速构造方法

        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            // A new array on each call, binding the code as VarChar to @Category_Code.
            SqlParameter[] parms =
            {	
                SQLHelper.MakeInParam("@Category_Code" , SqlDbType.VarChar , category_Code)
            };
            return parms;
        }
        #endregion

        #endregion

        /// <summary>
        /// 将一个符合实体对象的数据行记录转换为一个实体
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns></returns>
        public Entities.Models.MerchantCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            // Only non-DBNull columns are copied, so NULLs leave the new entity's values as they
            // are; each named column must exist in the row, or the indexer throws.
            Entities.Models.MerchantCategoryInfo entity = new Entities.Models.MerchantCategoryInfo();

            if (row["Category_Code"] != System.DBNull.Value)
            {
                entity.Category_Code = row["Category_Code"].ToString();
            }

            if (row["Category_Name"] != System.DBNull.Value)
            {
                entity.Category_Name = row["Category_Name"].ToString();
            }

            if (row["Parent_Code"] != System.DBNull.Value)
            {
                entity.Parent_Code = row["Parent_Code"].ToString();
            }

            if (row["Category_Path"] != System.DBNull.Value)
            {
                entity.Category_Path = row["Category_Path"].ToString();
            }

            if (row["Category_Level"] != System.DBNull.Value)
            {
                // Reached only when the value is not DBNull, so unlike in FillEntity a NULL level
                // does not throw here.
                entity.Category_Level = Convert.ToInt32(row["Category_Level"]);
            }

            if (row["IsLastNode"] != System.DBNull.Value)
            {
                entity.IsLastNode = row["IsLastNode"].ToString();
            }

            if (row["Order_Index"] != System.DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }

            if (row["Is_SysDefine"] != System.DBNull.Value)
            {
                entity.Is_SysDefine = row["Is_SysDefine"].ToString();
            }

            if (row["Status"] != System.DBNull.Value)
            {
                entity.Status = row["Status"].ToString();
            }
            return entity;
        }
    }
}
