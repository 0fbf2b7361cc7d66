/*
 * Reads the express company table: one company by its code, a filtered and sorted list, one page
 * through the shared paging procedure, and a row count for the same filter. All SQL targets the
 * configured table prefix plus ExpressCompanies, and every list method accepts only a bare
 * condition as its filter, adding WHERE itself. Errors are rethrown with
 * "DAL.ExpressCompanyDict.ExpressCompanyDict." and the method name in front of the original
 * message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 数据层：快递公司字典表
    /// </summary>
    public class ExpressCompany : DAOBase
    {
        /// <summary>
        /// This prefix is combined with method strings that repeat "ExpressCompanyDict", so
        /// messages read "DAL.ExpressCompanyDict.ExpressCompanyDict.GetEntity(...):" and so on.
        /// </summary>
        private const string CODE_PATH = "DAL.ExpressCompanyDict.";

        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;
        /// <summary>
        /// Selects by Company_Code, the same column the paged query names as its key field.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies WHERE Company_Code=@Company_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ExpressCompanies";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ExpressCompanies";
        /// <summary>
        /// The shared paging procedure, named with the same table prefix as the tables.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 实体
        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        public ExpressCompanyInfo GetEntity(string company_Code)
        {
            // A company code with no matching row yields this empty entity rather than null.
            ExpressCompanyInfo entity = new ExpressCompanyInfo();
            try
            {

                SqlParameter[] sqlParams = GetKeyParameter(company_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, sqlParams);
                if (dr.Read())
                {
                    // Four columns are copied; a DBNull in any of them becomes an empty string
                    // through ToString.
                    entity.Company_Code = dr["Company_Code"].ToString();
                    entity.Company_Name = dr["Company_Name"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();
                    entity.Status = dr["Status"].ToString();
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region 数据列表
        /// <summary>
        /// 取数据列表
        /// </summary>
        /// <param name="sqlFilter">sql过滤字符串，如:using like '%well%' and  name='test'</param>
        /// <param name="orderBy">排序字段，如: using desc, name asc</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Rejected after trimming and upper-casing, so neither leading spaces nor lower case
            // let a WHERE or AND prefix past this check.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            // The 1=1 lets the caller's condition follow AND with no special case; e.g.
            // "Status='1'" gives "... ExpressCompanies WHERE 1=1 AND Status='1'".
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据列表，支持分页
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sql过滤字符串，如: using = '1' and recordnum like '%2%'</param>
        /// <param name="orderBy">排序字段，如: using desc, sex asc, age</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            SqlParameter[] parms;
            DataSet ds;
            // Company_Code is passed as the key field, the filter without WHERE, and the page
            // number and size unchanged.
            parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ExpressCompanies"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Company_Code"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
				};

            try
            {
                ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据列表数
        /// </summary>
        /// <param name="sqlFilter">sql过滤字符串，如: using = '1' and recordnum like '%2%'</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
                String sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // These checks are inside the try, so a rejection surfaces with the GetDataListCnt
                // message prefix.
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // With no filter this is the bare count plus a trailing space, which counts every
                // company.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // The COUNT(*) scalar is an int, so the unboxing cast holds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion


        #region 私有函数

        /// <summary>
        /// 设置一个SqlParameter的主键
        /// </summary>
        private SqlParameter[] GetKeyParameter(string company_Code)
        {
            // Builds the single @Company_Code parameter for SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Company_Code",  SqlDbType.VarChar,   company_Code)    
            };
            return parms;
        }

        #endregion

    }

}
