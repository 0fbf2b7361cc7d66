/*
 * Reads shop rows from the prefixed Shops table, one by its string Shop_Code or as filtered,
 * ordered or paged lists and counts. GetEntity binds the code through GetKeyParameter and copies
 * every column of the first matching row as text into a ShopInfo. The list and count methods query
 * the table directly and append the caller's bare condition after adding WHERE themselves.
 * Exceptions are rewrapped with a "DAL.ShopDict." message prefix.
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
    /// 表[Shops]的数据访问类
    /// </summary>
    public class Shop : DAOBase
    {
        #region 变量定义

        /// <summary>
        /// Combined with the method label, a message reads e.g.
        /// "DAL.ShopDict.ShopDict.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.ShopDict.";

        private string SQL_GETENTITY =
            "SELECT * FROM " + Tb_Prefix + "Shops WHERE Shop_Code=@Shop_Code";

        private string SQL_GETLIST =
            "SELECT * FROM " + Tb_Prefix + "Shops";

        /// <summary>
        /// The count runs on the plain table, so a filter here uses the same Shops columns as the
        /// list methods.
        /// </summary>
        private string SQL_GETLIST_CNT =
            "SELECT COUNT(*) FROM " + Tb_Prefix + "Shops";

        /// <summary>
        /// An instance field built from the static prefix. Static initialization finishes before
        /// the constructor sets this.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Static, so it is ready before the instance SQL strings above read it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix; 

        private SqlParameter[] parms;

        #endregion

        #region 方法定义

        /// <summary>
        /// 获取实体对象
        /// </summary>
        public ShopInfo GetEntity(string shop_Code)
        {   
            // A missing Shop_Code yields this empty ShopInfo, not null.
            ShopInfo entity = new ShopInfo();          

            try
            {
                // The code is bound as a VarChar parameter, not spliced into the SQL.
                SqlParameter[] parms = this.GetKeyParameter(shop_Code);

                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,
                    CommandType.Text, SQL_GETENTITY, parms))
                {
                    if (dr.Read())
                    {
                       // Every column is read with ToString, so DBNull becomes an empty string. A
                       // column name absent from the result makes the reader indexer throw
                       // IndexOutOfRangeException, which is then rewrapped.
                       entity.Shop_Code = dr["Shop_Code"].ToString();
                       entity.Shop_Name = dr["Shop_Name"].ToString();
                       entity.Shop_Phone = dr["Shop_Phone"].ToString();
                       entity.Province_Code = dr["Province_Code"].ToString();
                       entity.Province_Name = dr["Province_Name"].ToString();
                       entity.City_Code = dr["City_Code"].ToString();
                       entity.City_Name = dr["City_Name"].ToString();
                       entity.District_Code = dr["District_Code"].ToString();
                       entity.District_Name = dr["District_Name"].ToString();
                       entity.City_InputCode = dr["City_InputCode"].ToString();
                       entity.Shop_Address = dr["Shop_Address"].ToString();
                       entity.Shop_Photo = dr["Shop_Photo"].ToString();
                       entity.BusinessHours = dr["BusinessHours"].ToString();
                       entity.Verification_Code = dr["Verification_Code"].ToString();
                       entity.Status = dr["Status"].ToString();
                    }

                    // Closed explicitly inside the using block, which also disposes the reader on
                    // exit.
                    dr.Close();
                }

                return entity;
            }
            catch (Exception exp)
            {
                // Only the inner message survives the rewrap.
                throw new Exception(CODE_PATH + "ShopDict.GetEntity(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL筛选条件</param>
        /// <param name="orderBy">排序字段名</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as no filter, which avoids a NullReferenceException in ToUpper.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // This is a case-insensitive prefix test on the trimmed copy. It must stay because "
            // WHERE 1=1 AND " is added below.
            if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
            if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

            string tmpSqlStatement = SQL_GETLIST;

            // E.g. "City_Code='01'" with orderBy "Shop_Name" gives "SELECT * FROM {prefix}Shops
            // WHERE 1=1 AND City_Code='01' ORDER BY Shop_Name".
            if (!string.IsNullOrEmpty(sqlFilter)) { tmpSqlStatement = tmpSqlStatement + " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { tmpSqlStatement = tmpSqlStatement + " ORDER BY " + orderBy; }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString,
                    CommandType.Text, tmpSqlStatement);

                // Returns the first table of the returned DataSet.
                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + exp.Message);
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

            // The parameter names must match the paging procedure. Here the table parameter is the
            // bare prefixed table name.
            SqlParameter[] parms = new SqlParameter[]
            {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Shops"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Shop_Code"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                // This uses ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,
                    CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataList(...):" + exp.Message);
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
                // The validation is inside the try, so its message is rewrapped with the CODE_PATH
                // prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw (new Exception("参数[sqlFilter]的值不能以\"where\"开头！")); }
                if (sqlFilterUpper.StartsWith("AND")) { throw (new Exception("参数[sqlFilter]的值不能以\"and\"开头！")); }

                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                // E.g. "Status='1'" gives "SELECT COUNT(*) FROM {prefix}Shops WHERE Status='1'".
                // An empty filter leaves only a trailing space.
                string tmpSqlStatement = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) is an int, so the cast unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString,
                    CommandType.Text, tmpSqlStatement);
            }
            catch (Exception exp)
            {
                throw new Exception(CODE_PATH + "ShopDict.GetDataListCnt(...):" + exp.Message);
            }
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(string shop_Code)
        {
            // Used by GetEntity to bind @Shop_Code as VarChar.
            SqlParameter[] parms = new SqlParameter[]{
				 SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shop_Code),
			 };

            return parms;
        }

        #endregion
    }
}
