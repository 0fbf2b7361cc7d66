/*
 * Reads the prefixed ProductType_Specs table, whose rows tie a spec name and its values to a
 * product type and are keyed by Spec_ID. GetEntity maps one row through a data reader. The list
 * methods build SQL text from a caller's filter and sort, the paged list passes them to a stored
 * procedure, and the count method supports page totals. Rows from any returned DataTable can be
 * turned into entities with ConvertDataRowToEntity. Failures are rethrown as plain Exceptions
 * whose message starts with "DAL.ProductTypeSpec." and the method name.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Data;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    public class ProductTypeSpec : DAOBase
    {
        private const string CODE_PATH = "DAL.ProductTypeSpec.";
        // 编号-获取实体
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ProductType_Specs WHERE Spec_ID=@Spec_ID";

        // 编号-获取数据列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ProductType_Specs";

        // 获取表里数据个数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ProductType_Specs";

        /// <summary>
        /// 默认：获取TOP X列表
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ProductType_Specs";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// This field is static, so it is set from DBConfig before any instance field above is
        /// initialized; that is what lets the SQL strings carry the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;

        /// <summary>
        /// 获取类别实体
        /// </summary>
        /// <param name="spec_ID"></param>
        /// <returns></returns>
        public ProductTypeSpecInfo GetEntity(int spec_ID)
        {
            // When no row has the given Spec_ID, the entity comes back unfilled with default
            // values, not null.
            ProductTypeSpecInfo entity = new ProductTypeSpecInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(spec_ID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductTypeSpec.GetEntity(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 设置实体属性
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(ProductTypeSpecInfo entity, SqlDataReader dr)
        {
            // There are no DBNull checks here. A NULL in an integer column makes Convert.ToInt32
            // throw, and GetEntity rewraps that exception; a NULL Spec_Name or Spec_Values becomes
            // an empty string.
            entity.Spec_ID = Convert.ToInt32(dr["Spec_ID"]);
            entity.ProductType_ID = Convert.ToInt32(dr["ProductType_ID"]);
            entity.Spec_Name = dr["Spec_Name"].ToString();
            entity.Spec_Values = dr["Spec_Values"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
        }
        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The check ignores case and leading spaces, so "and ProductType_ID=3" is rejected,
            // but the original text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // With filter "ProductType_ID=3" and orderBy "Order_Index", the SQL is "SELECT *
                // FROM <prefix>ProductType_Specs WHERE 1=1 AND ProductType_ID=3 ORDER BY
                // Order_Index".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataList(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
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
            // Passes the same parameter set as the other paged lists, with Spec_ID as the key
            // column. currPage and pageSize go to the procedure unchanged, and the procedure does
            // the paging.
            SqlParameter[] parms={
                                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ProductType_Specs"),
                                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Spec_ID"),
                                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                 };
            try
            {
                // ConnectionString here is the member inherited from DAOBase, not the
                // DBConfig.ConnectionString used by the text queries.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataList(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 获取数据列表表里数据个数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Validation sits inside the try, so its messages come back prefixed with
                // "DAL.ProductTypeSpec.GetDataListCnt(...):".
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
                    // The count query gets a bare WHERE without "1=1 AND". An empty filter counts
                    // every row, as in "SELECT COUNT(*) FROM <prefix>ProductType_Specs ".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which the direct (int) unboxing relies
                // on.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductTypeSpec.GetDataListCnt(...):" + exp.Message);
            }

        }
        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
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
            // topNum 5 gives "SELECT TOP 5 * FROM <prefix>ProductType_Specs"; which five rows come
            // back is fixed only when an orderBy is given.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductTypeSpec.GetTopXDataList(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 设置参数列表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(ProductTypeSpecInfo entity)
        {
            // One typed input parameter per entity property, each named after its column, for
            // statements that bind a whole ProductTypeSpecInfo.
            SqlParameter[] parameters ={
                SQLHelper.MakeInParam("@Spec_ID",SqlDbType.Int,entity.Spec_ID),
                SQLHelper.MakeInParam("@ProductType_ID",SqlDbType.Int,entity.ProductType_ID),
                SQLHelper.MakeInParam("@Spec_Name",SqlDbType.VarChar,entity.Spec_Name),
                SQLHelper.MakeInParam("@Spec_Values",SqlDbType.VarChar,entity.Spec_Values),
                SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index)
                };
            return parameters;
        }
        /// <summary>
        /// 设置传入键参数
        /// </summary>
        /// <param name="spec_ID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int spec_ID)
        {
            // Binds the @Spec_ID placeholder used by SQL_GETENTITY.
            SqlParameter[] parameters ={
                SQLHelper.MakeInParam("@Spec_ID",SqlDbType.Int,spec_ID)
                };
            return parameters;
        }
        /// <summary>
        /// 把数据行转换成实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ProductTypeSpecInfo ConvertDataRowToEntity(DataRow row)
        {
            // Columns holding DBNull are skipped and keep their defaults, where FillEntity would
            // throw on a NULL integer. A missing column still throws from the DataRow indexer.
            ProductTypeSpecInfo entity = new ProductTypeSpecInfo();
            if (row["Spec_ID"] != System.DBNull.Value)
            {
                entity.Spec_ID = Convert.ToInt32(row["Spec_ID"]);
            }
            if (row["ProductType_ID"] != System.DBNull.Value)
            {
                entity.ProductType_ID = Convert.ToInt32(row["ProductType_ID"]);
            }
            if (row["Spec_Name"] != System.DBNull.Value)
            {
                entity.Spec_Name = row["Spec_Name"].ToString();
            }
            if (row["Spec_Values"] != System.DBNull.Value)
            {
                entity.Spec_Values = row["Spec_Values"].ToString();
            }
            if (row["Order_Index"] != System.DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            return entity;
        }
    }
}
