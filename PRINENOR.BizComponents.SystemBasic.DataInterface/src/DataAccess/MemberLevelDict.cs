/*
 * Reads member level dictionary rows from the prefixed Member_Level_Dict table in four ways: one
 * level by its code into a MemberLevelDictInfo, a filtered and optionally sorted DataTable, one
 * page through a stored pager procedure, or a filtered row count. Level_Code is the key column for
 * both the single-row lookup and the paged call. Filters are raw SQL fragments that must not start
 * with WHERE or AND, because each method inserts that keyword itself. Failures are rethrown as
 * plain Exceptions whose message begins with CODE_PATH and the method name.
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
    /// 会员等级字典数据访问类
    /// </summary>
    public class MemberLevelDict : DAOBase
    {
        #region 附加属性
        /// <summary>
        /// Read once when the type is first used; the instance SQL strings below are built from it
        /// each time an object is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion  ---附加属性

        #region 定义
        /// <summary>
        /// Prefix for wrapped error messages, e.g.
        /// "DAL.MemberLevelDict.MemberLevelDict.GetDataListCnt(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberLevelDict.";
        private SqlParameter[] parms;


        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict WHERE Level_Code=@Level_Code";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + "Member_Level_Dict";

        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Member_Level_Dict";
 
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion



        #region 方法

        /// <summary>
        /// 取得一个实体对象
        /// </summary>
        /// <param name="level_Code">会员等级代码</param>
        /// <returns>会员等级字典实体对象</returns>
        public MemberLevelDictInfo GetEntity(string level_Code)
        {
            // Returned as is when no row matches, so a missing level yields an object with unset
            // properties instead of null.
            MemberLevelDictInfo entity = new MemberLevelDictInfo();
            try
            {
                //取得参数
                SqlParameter[] parms = GetKeyParameter(level_Code);
                //执行
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                //取得数据
                if (dr.Read())
                {
                    entity.Level_Code = dr["Level_Code"].ToString();
                    entity.Level_Name = dr["Level_Name"].ToString();
                    // Convert.ToByte throws on a database NULL or on a value outside 0 to 255, and
                    // that failure is caught below and rethrown with the CODE_PATH prefix; the
                    // string columns become empty strings on NULL.
                    entity.Level_Value = Convert.ToByte(dr["Level_Value"]);
                    entity.Is_Default = dr["Is_Default"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                //关闭
                dr.Close();
                //返回
                return entity;
            }
            catch (Exception ex)
            {
                // The original exception is not attached, so only its message survives.
                throw new Exception(CODE_PATH + "MemberLevelDict.GetEntity(...):" + ex.Message);
            }
        }

        

        /// <summary>
        /// 取得 会员等级字典 数据行
        /// </summary>
        /// <remarks>
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-casing and trimming mean that leading spaces or lower case do not get past the
            // keyword checks.
            string trimSqlFilter = sqlFilter.ToUpper().Trim();
            if (trimSqlFilter.StartsWith("WHERE"))
            {
                // Thrown outside the try block, so this message has no CODE_PATH prefix.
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
                // Example: filter "Status='1'" and orderBy "Level_Value" produce SELECT * FROM
                // <prefix>Member_Level_Dict WHERE 1=1 AND Status='1' ORDER BY Level_Value.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }

            //整理 sql 语句将排序字符串添加到其后
            if (!string.IsNullOrEmpty(orderBy))
            {
                // When orderBy is null or empty, no ORDER BY is added and the database decides the
                // row order.
                strSql += " ORDER BY " + orderBy;
            }
            //执行并返回
            try
            {
                // Uses DBConfig.ConnectionString and returns only the first table of the DataSet.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得 会员等级字典 数据集
        /// </summary>
        /// <remarks>
        /// 如果不需要过滤器， sqlFilter 参数请传递 String.Empty 或 NULL.
        /// 如果不需要排序， orderBy 参数请传递NULL
        /// </remarks>
        /// <param name="currPage">当前页的页号</param>
        /// <param name="pageSize">每页的大小</param>
        /// <param name="sqlFilter">SQL过滤条件（注意：不允许以 "WHERE" 或 "AND" 开头！）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员等级字典 数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Null becomes empty so the checks below can run, and the empty string is then passed
            // as @SqlFilter.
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
                   SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_Level_Dict"),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Level_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                   SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                   SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
            };
            // The procedure in PRO_GETLIST receives the table name, Level_Code as key field, the
            // raw filter, orderBy, page index and page size; this call uses the ConnectionString
            // member rather than DBConfig.ConnectionString.
            try
            {
                //执行
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataList(...):" + ex.Message);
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
            // The keyword checks are inside the try, so their messages come back wrapped with the
            // CODE_PATH prefix.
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

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Is_Default='1'" becomes SELECT COUNT(*) FROM
                    // <prefix>Member_Level_Dict WHERE Is_Default='1'; with no filter, all rows are
                    // counted, and the int from COUNT(*) is unboxed by the cast.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                //SQL语句
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                //执行
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLevelDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion






        /// <summary>
        /// 取得 SqlParameter 数组
        /// </summary>
        /// <param name="level_Code"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(string level_Code)
        {
            // Its single @Level_Code entry must match the placeholder in SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Level_Code",SqlDbType.VarChar,level_Code)
            };
            return parms;
        }
    }
}
