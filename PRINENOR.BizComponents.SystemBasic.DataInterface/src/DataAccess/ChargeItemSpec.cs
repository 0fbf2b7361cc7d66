/*
 * Reads rows of the prefixed ChargeItem_Specs table, where each row ties a spec code, value, price
 * and order index to an item. Single-row reads, by RID or by Spec_Code, use a data reader and map
 * the row field by field. The list queries build SQL text from the caller's filter and sort
 * strings and return the first DataTable of the result. The paged list hands the same filter and
 * sort to a stored procedure, and the count query lets a caller work out page totals for it. Every
 * public method rethrows failures as a plain Exception whose message starts with the class path
 * and the method name.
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
	/// 数据库连接对象 va_ChargeItem_Specs
	/// </summary> 
	public class ChargeItemSpec : DAOBase
	{
        /// <summary>
        /// Prefix for every rethrown message, so a failed GetEntity reports
        /// "DAL.ChargeItemSpec.GetEntity(...):" followed by the underlying message.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemSpec.";

		#region SQL命令
        /// <summary>
        /// These SQL strings are instance fields and are built at construction. Tb_Prefix is
        /// static, so it is already set from DBConfig by then, even though it is declared below
        /// them.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE RID=@RID";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs";
        private string SQL_GETLIST_CNT ="SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Specs";
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Specs";
        private string SQL_GETITEMPRICE = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Specs WHERE Spec_Code=@Spec_Code";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#endregion

        private SqlParameter[] parms;

        #region IDAO<ChargeItemSpecInfo> 成员

        /// <summary>
        /// A newly constructed entity is returned whether or not a row matched; when no RID
        /// matches, no field is filled and the caller gets default values rather than null.
        /// </summary>
        public ChargeItemSpecInfo GetEntity(int rID)
        {
            //实体对象
            ChargeItemSpecInfo entity = new ChargeItemSpecInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter( rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                // The reader is closed only after FillEntity has read from it.
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps the current reader row without DBNull checks. A NULL in a numeric column makes
        /// Convert throw, and GetEntity rewraps that exception; a NULL Spec_Code or Spec_Value
        /// becomes an empty string.
        /// </summary>
        private void FillEntity(ChargeItemSpecInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.ItemID = Convert.ToInt32(dr["ItemID"]);
            entity.Spec_Code = dr["Spec_Code"].ToString();
            entity.Spec_Value = dr["Spec_Value"].ToString();
            entity.Spec_Price = Convert.ToDecimal(dr["Spec_Price"]);
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
        }

        /// <summary>
        /// 获取数据列表,SQL查询条件
        /// </summary>
        /// <returns>DataTable数据集</returns>
        /// <example>GetDataList("Name='XXX' and Id>5","Id Desc")</example>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //SQL查询条件处理
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The upper-cased, trimmed copy is used only for this check, so " where RID=1" and
            // "And RID=1" are rejected as well. The original filter text is what goes into the
            // SQL.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //获取查询SQL
            string strSQL = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows a fixed "WHERE 1=1 AND", which is why it must not start with
                // WHERE or AND. For example, filter "ItemID=5" with orderBy "Order_Index" gives
                // "SELECT * FROM <prefix>ChargeItem_Specs WHERE 1=1 AND ItemID=5 ORDER BY
                // Order_Index".
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            //增加排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取数据列表（利用存储过程）
        /// </summary>
        /// <returns>DataTable数据集</returns>
        /// <example>GetDataList(1,10,"Name='XXX' and Id>5","Id Desc")</example>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //SQL查询条件处理
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter and sort go to the stored procedure as varchar parameters, together with
            // the table name, "RID" as the key column, and currPage and pageSize unchanged. How
            // pages are cut is up to the procedure.
            SqlParameter[] parameters = {
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Specs"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
                // ConnectionString here is the member inherited from DAOBase, whereas the text
                // queries use DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取查询记录总数（用于实现分页）
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks run inside this try, so their messages come back prefixed with
            // "DAL.ChargeItemSpec.GetDataListCnt(...):".
            try
            {
                //SQL查询条件处理
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                //获取查询SQL
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // This query has no "1=1 AND": filter "ItemID=5" gives "SELECT COUNT(*) FROM
                    // <prefix>ChargeItem_Specs WHERE ItemID=5". An empty filter leaves only a
                    // trailing space and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, so the boxed scalar unboxes with a direct
                // (int) cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取前TopNum条记录（组合自定义SQL查询条件）
        /// </summary>
        /// <param name="topNum">获取行数（TOP）</param>
        /// <param name="sqlFilter">为空时则将全部取出</param>
        /// <param name="orderBy">排序语句（不含“ORDER BY”）</param>
        /// <returns>DataTable数据集</returns>
        /// <example>GetTopXList(10,"Name='XXX' and Id>5","Id Desc")</example>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            //SQL查询条件处理
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //获取查询SQL
            string strSQL = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            //增加排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one typed input parameter per column, each named after its column with an @
        /// prefix, for statements that bind a whole ChargeItemSpecInfo.
        /// </summary>
        private SqlParameter[] GetParameters(ChargeItemSpecInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@ItemID",SqlDbType.Int,entity.ItemID),
					SQLHelper.MakeInParam("@Spec_Code",SqlDbType.VarChar,entity.Spec_Code),
					SQLHelper.MakeInParam("@Spec_Value",SqlDbType.VarChar,entity.Spec_Value),
					SQLHelper.MakeInParam("@Spec_Price",SqlDbType.Decimal,entity.Spec_Price),
					SQLHelper.MakeInParam("@Order_Index",SqlDbType.Int,entity.Order_Index)};
            return parms;
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID),					};
            return parms;
        }
        /// <summary>
        /// 将DataRow转换为实体
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>ChargeItemSpec实体</returns>
        public ChargeItemSpecInfo ConvertDataRowToEntity(DataRow row)
        {
            // A column is copied only when it is not DBNull, so a NULL leaves the default value
            // instead of throwing as it would in FillEntity. A row that lacks one of these columns
            // still throws from the DataRow indexer.
            ChargeItemSpecInfo entity = new ChargeItemSpecInfo();

            if (row["RID"] != DBNull.Value)
                entity.RID = Convert.ToInt32(row["RID"]);

            if (row["ItemID"] != DBNull.Value)
                entity.ItemID = Convert.ToInt32(row["ItemID"]);

            if (row["Spec_Code"] != DBNull.Value)
                entity.Spec_Code = row["Spec_Code"].ToString();

            if (row["Spec_Value"] != DBNull.Value)
                entity.Spec_Value = row["Spec_Value"].ToString();

            if (row["Spec_Price"] != DBNull.Value)
                entity.Spec_Price = Convert.ToDecimal(row["Spec_Price"]);

            if (row["Order_Index"] != DBNull.Value)
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);

            return entity;
        }
        /// <summary>
        /// 获取对应规格的价格
        /// </summary>
        public decimal GetItemPrice(string itemSpecCode)
        {
            // Returns the Spec_Price of the first row whose Spec_Code matches, or 0.00m when none
            // does, so a missing code and a zero price look alike. When several rows share a code,
            // no ORDER BY decides which one is read.
            try
            {
                decimal result = 0.00m;
                SqlParameter[] parameters = {
					SQLHelper.MakeInParam("@Spec_Code",SqlDbType.VarChar,itemSpecCode)};

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETITEMPRICE, parameters);
                if (dr.Read())
                {
                    // A NULL Spec_Price makes Convert.ToDecimal throw, and the exception surfaces
                    // with the "DAL.ChargeItemSpec.GetItemPrice(...):" prefix.
                    result = Convert.ToDecimal(dr["Spec_Price"]);
                }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetItemPrice(...):" + ex.Message);
            }
        }
        #endregion
	}
}
