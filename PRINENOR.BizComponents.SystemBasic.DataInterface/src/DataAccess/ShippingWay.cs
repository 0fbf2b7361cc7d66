/*
 * Reads rows from the prefixed ShippingWays table, either one row by its integer key or as lists
 * joined with each way's fee template. GetEntity binds the key through GetKeyParameter and maps a
 * single reader row into a ShippingWayInfo. The plain list, the paged list and the count all start
 * from the same joined query in SQL_GETLIST, so filters and ordering may use template columns as
 * well as way columns. Callers pass a bare condition with no leading WHERE or AND, because the
 * methods add those words themselves. Failures are rethrown as a new Exception whose message
 * starts with CODE_PATH and the method name.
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
    /// 表[ShippingWay]的数据访问类
    /// </summary>
    public class ShippingWay : DAOBase
    {
        #region 变量定义

        /// <summary>
        /// Prefix for every rethrown message, e.g. "DAL.ShippingWay.ShippingWay.GetEntity(...):"
        /// followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.ShippingWay.";

        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "ShippingWays WHERE Way_ID=@Way_ID";

        /// <summary>
        /// The inner join leaves out any way whose Template_ID has no template row, so such a way
        /// is missing from lists and counts, though GetEntity still finds it in ShippingWays.
        /// </summary>
        private string SQL_GETLIST =
            "SELECT * FROM (" +
                "SELECT way.*,template.Template_Name,template.Weight,template.AddWeight,template.Price,template.AddPrice " +
                "FROM " + Tb_Prefix + "ShippingWays way INNER JOIN " +
                Tb_Prefix + "ShippingFeeTemplates template ON way.Template_ID=template.Template_ID"+
            ") AS T";

        /// <summary>
        /// {0} is filled in GetDataListCnt with the joined query wrapped as a derived table.
        /// </summary>
        private const string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// This paging procedure name is used as written, with no Tb_Prefix. It receives the table
        /// expression, filter, key column, order, page index and page size.
        /// </summary>
        private const string PRO_GETLIST = "va_Pager201301";

        /// <summary>
        /// Static, so it is set before any instance exists and therefore before the instance SQL
        /// strings above are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix; 

        private SqlParameter[] parms;

        #endregion

        #region 方法定义

        /// <summary>
        /// 获取实体对象
        /// </summary>
        public ShippingWayInfo GetEntity(int way_ID)
        {   
            // Created before the query, so an unknown key returns an empty ShippingWayInfo rather
            // than null, and callers cannot test for null.
            ShippingWayInfo entity = new ShippingWayInfo();          

            try
            {
                SqlParameter[] parms = this.GetKeyParameter(way_ID);

                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_GETENTITY, parms))
                {
                    // Only the first row is mapped.
                    if (dr.Read())
                    {
                       // Convert.ToInt32 throws on a DBNull value, while ToString on DBNull gives
                       // an empty string, so only the integer columns can fail here. That failure
                       // is caught and rewrapped below.
                       entity.Way_ID = Convert.ToInt32(dr["Way_ID"]);
                       entity.Way_Name = dr["Way_Name"].ToString();
                       entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
                       entity.Template_ID = Convert.ToInt32(dr["Template_ID"]);
                       entity.ExpressCompany_Code = dr["ExpressCompany_Code"].ToString();
                       entity.Way_Remark = dr["Way_Remark"].ToString();
                       entity.Status = dr["Status"].ToString();
                    }

                    dr.Close();
                }

                return entity;
            }
            catch (Exception exp)
            {
                // Only the message is kept; the original exception is not attached as the inner
                // exception.
                throw new Exception(CODE_PATH + "ShippingWay.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序字段名</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so that ToUpper cannot throw and the filter is treated as absent.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // This is a prefix test on a trimmed, upper-cased copy, so " where x" is refused too.
            // The untrimmed original is what gets appended.
            if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
            if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

            string tmpSqlStatement = SQL_GETLIST;

            // E.g. filter "Price>10" gives "SELECT * FROM (...) AS T WHERE 1=1 AND Price>10".
            if (!string.IsNullOrEmpty(sqlFilter)) { tmpSqlStatement = tmpSqlStatement + " WHERE 1=1 AND " + sqlFilter; }
            // orderBy is appended as given, so it may carry a direction such as "Order_Index
            // DESC".
            if (!string.IsNullOrEmpty(orderBy)) { tmpSqlStatement = tmpSqlStatement + " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, tmpSqlStatement);

                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + exp.Message);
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

            // The parentheses let the procedure use the joined query as a derived table in place
            // of a table name.
            string table = "(" + SQL_GETLIST + ")";

            // The names must match the procedure's parameters. The filter goes in without WHERE.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, table),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Way_ID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                // This uses the ConnectionString member rather than DBConfig.ConnectionString,
                // which the text queries use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + exp.Message);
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
                // The checks sit inside the try, so a refused filter comes back with the CODE_PATH
                // prefix added.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
                if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                // E.g. "Status='1'" gives "SELECT COUNT(*) FROM (SELECT * FROM (...) AS T) as t
                // WHERE Status='1'". With no filter, only a trailing space is added.
                string tmpSqlStatement = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                // COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString,
                    CommandType.Text, tmpSqlStatement);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int way_ID)
        {
            // Shared by GetEntity to bind @Way_ID as an Int parameter.
            SqlParameter[] parms = new SqlParameter[]{
				 SQLHelper.MakeInParam("@Way_ID", SqlDbType.Int, way_ID),
			 };

            return parms;
        }

        #endregion
    }
}
