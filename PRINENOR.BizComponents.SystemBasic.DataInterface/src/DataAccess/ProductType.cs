/*
 * Reads product type rows from the prefixed ProductTypes table and returns them as ProductTypeInfo
 * entities or DataTables. The SQL texts are instance fields built from the static Tb_Prefix, and
 * each public method sends one statement through SQLHelper. The list, top-N and count methods
 * share one filter rule: sqlFilter is a bare condition and must not start with WHERE or AND,
 * because the method adds the keyword itself. GetEntity uses GetKeyParameter and FillEntity to
 * load one row. ConvertDataRowToEntity maps a row from a returned table back to an entity.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Data;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    public class ProductType : DAOBase
    {
        private const string CODE_PATH = "DAL.ProductType.";
        // 编号-获取实体
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ProductTypes WHERE Type_ID=@Type_ID";

        // 编号-获取数据列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ProductTypes";

        // 获取表里数据个数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ProductTypes";

        /// <summary>
        /// 默认：获取TOP X列表
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ProductTypes";

        /// <summary>
        /// Name of the paging stored procedure, with the same prefix in front; the paged
        /// GetDataList passes it the table, filter, key field, order, page index and page size.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// This is static, so it is set when the type is initialized, before any instance field
        /// initializer reads it; the SQL fields declared above it therefore still get the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;

        /// <summary>
        /// 获取类别实体
        /// </summary>
        /// <param name="type_ID"></param>
        /// <returns></returns>
        public ProductTypeInfo GetEntity(int type_ID)
        {
            // Created before the query, so an id with no matching row returns an entity with
            // default values rather than null.
            ProductTypeInfo entity = new ProductTypeInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(type_ID);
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
                // The new exception carries only the method tag and the message text, with no
                // inner exception.
                throw new Exception("DAL.ProductType.GetEntity(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 设置实体属性
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(ProductTypeInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32 throws InvalidCastException on DBNull, so a NULL Type_ID or
            // Order_Index fails GetEntity. ToString turns a NULL text column into an empty string.
            entity.Type_ID = Convert.ToInt32(dr["Type_ID"]);
            entity.Type_Name = dr["Type_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
            entity.Status = dr["Status"].ToString();
        }
        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter counts as no filter. The keyword checks use the trimmed uppercase
            // copy, and the original text is what gets appended.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // A filter such as " where Status='1'" trims and uppercases to WHERE STATUS='1' and is
            // refused here; this throw is outside the try, so it reaches the caller unwrapped.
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
                // For filter "Status='1'" and orderBy "Order_Index" the text becomes SELECT * FROM
                // (prefix)ProductTypes WHERE 1=1 AND Status='1' ORDER BY Order_Index. The 1=1 lets
                // the filter follow a fixed AND.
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
                throw new Exception("DAL.ProductType.GetDataList(...):" + exp.Message);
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
            // Table, filter, key field and order go to the stored procedure as values. Type_ID is
            // named as the key, and currPage and pageSize are passed as given, without range
            // checks.
            SqlParameter[] parms={
                                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ProductTypes"),
                                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Type_ID"),
                                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                 };
            try
            {
                // Unlike the unpaged overload, this call uses the unqualified ConnectionString
                // rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductType.GetDataList(...):" + exp.Message);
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
                // These checks sit inside the try, so a refused filter is rethrown with the
                // GetDataListCnt tag in front.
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
                    // The count adds a bare WHERE, not WHERE 1=1 AND. "Status='1'" gives SELECT
                    // COUNT(*) FROM (prefix)ProductTypes WHERE Status='1', and an empty filter
                    // leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // In SQL Server, COUNT(*) returns an int, so the boxed scalar unboxes to int
                // directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.ProductType.GetDataListCnt(...):" + exp.Message);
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
            // With topNum 10 and filter "Status='1'", the text is SELECT TOP 10 * FROM
            // (prefix)ProductTypes WHERE 1=1 AND Status='1'. With an ORDER BY added, the 10 rows
            // are the first 10 in that order.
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
                throw new Exception("DAL.ProductType.GetTopXDataList(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 设置参数列表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(ProductTypeInfo entity)
        {
            // Maps each of the five entity properties to an input parameter named after its
            // column. Type_ID and Order_Index are typed Int and the text fields VarChar.
            SqlParameter[] parameters ={
                SQLHelper.MakeInParam("@Type_ID",SqlDbType.Int,entity.Type_ID),
                SQLHelper.MakeInParam("@Type_Name",SqlDbType.VarChar,entity.Type_Name),
                SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
                SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status)
                };
            return parameters;
        }
        /// <summary>
        /// 设置传入键参数
        /// </summary>
        /// <param name="type_ID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int type_ID)
        {
            // Supplies @Type_ID, the one parameter SQL_GETENTITY declares.
            SqlParameter[] parameters ={
                SQLHelper.MakeInParam("@Type_ID",SqlDbType.Int,type_ID)
                };
            return parameters;
        }
        /// <summary>
        /// 把数据行转换成实体
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ProductTypeInfo ConvertDataRowToEntity(DataRow row)
        {
            ProductTypeInfo entity = new ProductTypeInfo();
            // A column is copied only when it is not DBNull, so a NULL leaves that property at its
            // default instead of throwing as FillEntity does. A column missing from the row's
            // table still throws.
            if (row["Type_ID"] != System.DBNull.Value)
            {
                entity.Type_ID = Convert.ToInt32(row["Type_ID"]);
            }
            if (row["Type_Name"] != System.DBNull.Value)
            {
                entity.Type_Name = row["Type_Name"].ToString();
            }
            if (row["Input_Code"] != System.DBNull.Value)
            {
                entity.Input_Code = row["Input_Code"].ToString();
            }
            if (row["Order_Index"] != System.DBNull.Value)
            {
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);
            }
            if (row["Status"] != System.DBNull.Value)
            {
                entity.Status = row["Status"].ToString();
            }
            return entity;
        }
    }
}
