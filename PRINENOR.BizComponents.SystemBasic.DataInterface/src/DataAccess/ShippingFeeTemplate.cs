/*
 * Reads shipping fee templates, each with a name, Weight, Price, AddWeight, AddPrice and an order
 * index, from the prefixed ShippingFeeTemplates table. GetEntity loads one template by its int
 * Template_ID through GetKeyParameter. The two GetDataList overloads and GetDataListCnt return all
 * matching rows, one page through a stored procedure, or a count. Each of them takes sqlFilter as
 * a bare condition and refuses one that starts with WHERE or AND before any query runs. Database
 * failures are rethrown as plain Exceptions tagged with CODE_PATH and the method name.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Data.SqlClient;
using System.Data;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 表[ShippingFeeTemplate]的数据访问类
    /// </summary>
    public class ShippingFeeTemplate : DAOBase
    {
        #region 变量定义

        private const string CODE_PATH = "DAL.ShippingFeeTemplate.";

        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates WHERE Template_ID=@Template_ID";

        private string SQL_GETLIST =
            "SELECT * FROM " + Tb_Prefix + "ShippingFeeTemplates";

        private string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM " + Tb_Prefix + "ShippingFeeTemplates";

        /// <summary>
        /// A fixed procedure name, not built from Tb_Prefix as the table names are.
        /// </summary>
        private const string PRO_GETLIST = "va_Pager201301";

        /// <summary>
        /// This is static, so it is set at type initialization, before the instance SQL fields
        /// above concatenate it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix; 

        private SqlParameter[] parms;

        #endregion

        #region 方法定义

        /// <summary>
        /// 获取实体对象
        /// </summary>
        public ShippingFeeTemplateInfo GetEntity(int template_ID)
        {   
            // Returned as is when no row matches, so a missing id yields default values rather
            // than null.
            ShippingFeeTemplateInfo entity = new ShippingFeeTemplateInfo();          

            try
            {
                SqlParameter[] parms = this.GetKeyParameter(template_ID);

                // The using block disposes the reader even when a conversion throws; the Close
                // inside it only ends the reader earlier on the success path.
                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (dr.Read())
                    {
                       // Convert.ToInt32 and Convert.ToDecimal throw InvalidCastException on
                       // DBNull, so any NULL numeric column fails the whole call and surfaces as
                       // the wrapped exception below.
                       entity.Template_ID = Convert.ToInt32(dr["Template_ID"]);
                       entity.Template_Name = dr["Template_Name"].ToString();
                       entity.Weight = Convert.ToInt32(dr["Weight"]);
                       entity.Price = Convert.ToDecimal(dr["Price"]);
                       entity.AddWeight = Convert.ToInt32(dr["AddWeight"]);
                       entity.AddPrice = Convert.ToDecimal(dr["AddPrice"]);
                       entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
                    }

                    dr.Close();
                }

                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序字段名</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter counts as none. The checks use the trimmed uppercase copy and throw
            // outside the try, so the caller gets them unwrapped.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
            if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

            string tmpSqlStatement = SQL_GETLIST;

            // "Price>10" with orderBy "Order_Index" gives SELECT * FROM
            // (prefix)ShippingFeeTemplates WHERE 1=1 AND Price>10 ORDER BY Order_Index.
            if (!string.IsNullOrEmpty(sqlFilter)) { tmpSqlStatement = tmpSqlStatement + " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { tmpSqlStatement = tmpSqlStatement + " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, tmpSqlStatement);

                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 使用分页获取数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序字段名</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
            if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

            // Template_ID is passed as the key field; filter, order and page values go through as
            // given, without range checks.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ShippingFeeTemplates"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Template_ID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                // Uses the unqualified ConnectionString, not DBConfig.ConnectionString as
                // GetEntity and the unpaged list do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取记录数
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try here, so a refused filter is rethrown with the
                // GetDataListCnt tag.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
                if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

                // Only a bare WHERE is added. "Price>10" gives SELECT COUNT(*) FROM
                // (prefix)ShippingFeeTemplates WHERE Price>10, and an empty filter leaves the
                // statement ending in a space.
                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                string tmpSqlStatement = SQL_GETLIST_CNT + " " + sqlFilter;

                // In SQL Server, COUNT(*) is an int, so the boxed scalar unboxes to int directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString,
                    CommandType.Text, tmpSqlStatement);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int template_ID)
        {
            // Builds the one Int parameter, @Template_ID, that SQL_GETENTITY declares.
            SqlParameter[] parms = new SqlParameter[]{
				 SQLHelper.MakeInParam("@Template_ID", SqlDbType.Int, template_ID),
			 };

            return parms;
        }

        #endregion
    }
}
