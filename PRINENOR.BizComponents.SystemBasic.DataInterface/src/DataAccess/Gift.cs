/*
 * Reads gift items: one by numeric RID or by Item_Code, filtered lists (one overload runs inside a
 * caller's transaction), pages through the shared paging procedure keyed on RID, a count, the
 * first N rows, and a first-N list joined with one shop's stock counts. Reader rows are mapped
 * through a shared FillEntity, so both single-row lookups return the same shape. Every list method
 * takes a bare SQL condition as its filter, rejects one beginning with WHERE or AND, and adds
 * WHERE itself, with 1=1 AND where other text precedes it. Failures are rethrown with
 * "DAL.GiftDict.GiftDict." and the method name before the original message.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 数据层：赠品信息表
    /// </summary>
    public class Gift : DAOBase
    {
        /// <summary>
        /// Error prefix; combined with the method strings, it produces messages such as
        /// "DAL.GiftDict.GiftDict.GetEntity(...):".
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDict.";

        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private SqlParameter[] parms;
        /// <summary>
        /// Lookup by the numeric RID, the same column the paged query uses as its key field.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE RID=@RID";
        /// <summary>
        /// Lookup by Item_Code; if several rows share a code, GetEntityByCode keeps only the first
        /// one the reader returns.
        /// </summary>
        private string SQL_GETENTITY_BY_CODE = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_CODE = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Name=@Item_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gifts";
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Gifts";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gifts";
        private string SQL_GETLIST_WITH_STOCK = @"SELECT TOP {0} * FROM (SELECT d.* from va_Gifts d WHERE {1}) AS dict
LEFT JOIN 
(SELECT s.Item_Code as Stock_Item_Code,s.Shop_Code as Stock_Shop_Code,ISNULL(s.Stock_Count,0) as Stock_Count FROM va_Gift_Stock s WHERE s.Shop_Code=@Shop_Code) as stock
ON dict.Item_Code=stock.Stock_Item_Code";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #region 实体
        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        public GiftInfo GetEntity(int rID)
        {
            // Left unfilled and returned when no gift has this RID.
            GiftInfo entity = new GiftInfo();
            try
            {

                SqlParameter[] sqlParams = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, sqlParams);
                if (dr.Read())
                {
                    // The column mapping is shared with GetEntityByCode.
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the original message text.
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Looks a gift up by its item code instead of RID and fills it exactly as GetEntity does.
        /// </summary>
        public GiftInfo GetEntityByCode(string itemCode)
        {
            GiftInfo entity = new GiftInfo();
            try
            {
                // The code is bound as @Item_Code instead of being written into the SQL text.
                SqlParameter[] sqlParams = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_CODE, sqlParams);
                if (dr.Read())
                {
                    FillEntity(entity, dr);                  
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntityByCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// RID, Purchase_Price, Create_Date and Cost_Points go through Convert, which throws on
        /// DBNull, so a null in any of those columns makes the lookup fail with a wrapped error;
        /// text columns turn DBNull into an empty string.
        /// </summary>
        private void FillEntity(GiftInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Item_Image = dr["Item_Image"].ToString();
            entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Item_Desc = dr["Item_Desc"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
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
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Example: filter "Category_Code='01'" and order "RID desc" give "SELECT * FROM
            // <prefix>Gifts WHERE 1=1 AND Category_Code='01' ORDER BY RID desc".
            string sql = SQL_GETLIST;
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
                // Runs on a connection built from DBConfig.ConnectionString, independent of any
                // caller transaction.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Builds the same SQL as the two-argument overload, but hands the caller's transaction to
        /// SQLHelper in place of a connection string, so the query runs as part of that
        /// transaction.
        /// </summary>
        public DataTable GetDataList(string sqlFilter,string orderBy,SqlTransaction trans)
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
            string sql = SQL_GETLIST;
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
                return SQLHelper.ExecuteDataset(trans, CommandType.Text, sql, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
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
            // RID is the key field given to the pager, and the filter travels without WHERE.
            parms = new SqlParameter[] {
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Gifts"),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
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
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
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
                // These checks are inside the try, so their exceptions come back with the
                // GiftDict.GetDataListCnt prefix.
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

                // Example: "Status='1'" becomes "SELECT COUNT(*) FROM <prefix>Gifts WHERE
                // Status='1'"; with no filter, every gift is counted.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// 从实体类中获取parameters
        /// </summary>
        private SqlParameter[] GetParameters(GiftInfo entity)
        {
            // Maps all eighteen GiftInfo fields to parameters named after their columns, with RID
            // and Cost_Points as Int, Purchase_Price as Decimal, Create_Date as DateTime and the
            // rest as VarChar.
            SqlParameter[] parms = new SqlParameter[]{
	                    SQLHelper.MakeInParam("@RID",  SqlDbType.Int,  entity.RID),
	                    SQLHelper.MakeInParam("@Item_Type",  SqlDbType.VarChar,  entity.Item_Type),
	                    SQLHelper.MakeInParam("@Item_Code",  SqlDbType.VarChar,  entity.Item_Code),
	                    SQLHelper.MakeInParam("@Item_Name",  SqlDbType.VarChar,  entity.Item_Name),
	                    SQLHelper.MakeInParam("@Input_Code",  SqlDbType.VarChar,  entity.Input_Code),
	                    SQLHelper.MakeInParam("@Unit",  SqlDbType.VarChar,  entity.Unit),
	                    SQLHelper.MakeInParam("@Purchase_Price",  SqlDbType.Decimal,  entity.Purchase_Price),
	                    SQLHelper.MakeInParam("@Create_Date",  SqlDbType.DateTime,  entity.Create_Date),
	                    SQLHelper.MakeInParam("@Operator_Code",  SqlDbType.VarChar,  entity.Operator_Code),
	                    SQLHelper.MakeInParam("@Operator_Name",  SqlDbType.VarChar,  entity.Operator_Name),
	                    SQLHelper.MakeInParam("@Category_Code",  SqlDbType.VarChar,  entity.Category_Code),
	                    SQLHelper.MakeInParam("@Cost_Points",  SqlDbType.Int,  entity.Cost_Points),
	                    SQLHelper.MakeInParam("@Item_Image",  SqlDbType.VarChar,  entity.Item_Image),
	                    SQLHelper.MakeInParam("@Is_Auto_StockManage",  SqlDbType.VarChar,  entity.Is_Auto_StockManage),
	                    SQLHelper.MakeInParam("@Remark",  SqlDbType.VarChar,  entity.Remark),
	                    SQLHelper.MakeInParam("@Status",  SqlDbType.VarChar,  entity.Status),
	                    SQLHelper.MakeInParam("@Item_Desc",  SqlDbType.VarChar,  entity.Item_Desc),
	                    SQLHelper.MakeInParam("@Shop_Code",  SqlDbType.VarChar,  entity.Shop_Code)
	            };
            return parms;
        }

        /// <summary>
        /// 设置一个SqlParameter的主键
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Builds a single @RID parameter, typed Int to match the key column used by
            // SQL_GETENTITY.
            SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",  SqlDbType.Int,   rID)    
            };
            return parms;
        }

        #endregion


        /// <summary>
        /// 取前N条数据列表
        /// </summary>
        /// <param name="topNumber">总条数</param>
        /// <param name="sqlFilter">sql过滤字符串，如:using like '%well%' and  name='test'</param>
        /// <param name="orderBy">排序字段，如: using desc, name asc</param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNumber,string sqlFilter, string orderBy)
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
            // Example: topNumber 5 gives "SELECT TOP 5 * FROM <prefix>Gifts"; because the filter
            // and order are appended afterwards, TOP keeps the first five rows of the filtered,
            // sorted result, and 0 returns none.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());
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
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
            }
        }



        /// <summary>
        /// The local shop code decides which shop's stock is joined and is the only bound
        /// parameter; the range limit, filter and order are placed into the SQL text.
        /// </summary>
        public DataTable GetDataList_With_Stock(
            int topNumber,
            string rangeLimitSQL,
            string localShopCode,
            string sqlFilter, 
            string orderBy)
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
            // Example: topNumber 20 and rangeLimitSQL "d.Status='1'" fill the template as "SELECT
            // TOP 20 * FROM (SELECT d.* from va_Gifts d WHERE d.Status='1') AS dict ...";
            // rangeLimitSQL must be a non-empty condition, because the template always writes
            // WHERE before it.
            string sql = string.Format(SQL_GETLIST_WITH_STOCK, topNumber.ToString(), rangeLimitSQL);
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // This WHERE follows the join, so the caller's filter can test Stock_Count or
                // Stock_Shop_Code as well as gift columns, and TOP takes the first rows after this
                // filter and the ordering.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            // A null shop code is sent as an empty string, so the parameter always carries a
            // value.
            SqlParameter[] stockParams = new SqlParameter[] {
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, localShopCode ?? String.Empty)
            };
            try
            {
                // Only the first result table is returned, with gift columns followed by the three
                // stock columns.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, stockParams).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Gift.GetDataList_With_Stock(...):" + ex.Message);
            }
        }
    }

}
