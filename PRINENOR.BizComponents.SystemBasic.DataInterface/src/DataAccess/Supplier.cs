/*
 * Reads supplier rows from the prefixed Suppliers table, by Supplier_Code or as lists, pages and
 * counts. GetEntity binds the code through GetKeyParameter, reads the first row into a
 * SupplierInfo and closes the reader. The list and count methods take a bare filter condition,
 * reject one that starts with WHERE or AND, and add the keyword themselves. The paged list hands
 * the table name, filter, key column, order and page values to the prefixed paging procedure.
 * Errors are rethrown with a full-namespace message prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// Demo 项目
    /// </summary>
    public class Supplier : DAOBase
    {
        /// <summary>
        /// Messages read e.g. "...DataAccess.Supplier.Supplier.GetEntity(...):" followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess.Supplier.";

        /// <summary>
        /// Static, so it is set before the instance strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Suppliers WHERE Supplier_Code=@Supplier_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Suppliers";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Suppliers";

        /// <summary>
        /// The paging procedure's name carries the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        private SqlParameter[] parms;
        #region IDAO 成员

        /// <summary>
        /// 获取业务实体
        /// </summary>
        /// <param name="supplier_Code"></param>
        /// <returns></returns>
        public SupplierInfo GetEntity(string supplier_Code)
        {
            // Returned as is when no row matches, so callers get an empty SupplierInfo, never
            // null.
            SupplierInfo Entity = new SupplierInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(supplier_Code);
                // The reader is held in a plain local and closed by the Close call below.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first matching row is mapped.
                if (reader.Read())
                {
                    // ToString turns DBNull into an empty string, so null columns do not throw
                    // here.
                    Entity.Supplier_Code = reader["Supplier_Code"].ToString();
                    Entity.Supplier_Name = reader["Supplier_Name"].ToString();
                    Entity.Input_Code = reader["Input_Code"].ToString();
                    Entity.Status = reader["Status"].ToString();
                    Entity.Shop_Code = reader["Shop_Code"].ToString();
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
            }
            // Reached only when the try completes, with the entity filled or left empty.
            return Entity;
        }

        /// <summary>
        /// sql条件改造表示获取所有记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter counts as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The test uses the trimmed, upper-cased copy, so any case and any leading spaces are
            // caught.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // E.g. "Shop_Code='S1'" gives "SELECT * FROM {prefix}Suppliers WHERE 1=1 AND
                // Shop_Code='S1'".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim, direction included.
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                // The first table of the DataSet holds the rows.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页取记录
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Each name must match a parameter of the paging procedure. The filter is passed
            // without WHERE.
            SqlParameter[] parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Suppliers"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Supplier_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
                // This uses ConnectionString rather than DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// sql条件改造表示获取所有记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Because this runs inside the try, a refused filter is rewrapped with the
                // CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“where”开头；
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    //对不起，参数[sqlFilter]的值格式不对啦！任何时候都不允许有“and”开头；
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // E.g. "Status='1'" gives "SELECT COUNT(*) FROM {prefix}Suppliers WHERE
                // Status='1'".
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, matching the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Binds the code as VarChar for GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(string supplier_Code)
        {
            SqlParameter[] parameters = { 
            					SQLHelper.MakeInParam("@Supplier_Code",SqlDbType.VarChar,supplier_Code)			
            				};
            return parameters;
        }
        #endregion

    }
}
