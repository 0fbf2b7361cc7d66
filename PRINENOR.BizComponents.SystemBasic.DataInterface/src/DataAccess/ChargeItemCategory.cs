/*
 * Reads the prefixed ChargeItemCategories table, whose rows are looked up by Category_Code.
 * GetEntity fetches one row through FillEntity. The two GetDataList overloads and GetTopXDataList
 * return DataTables built from an optional caller filter and ordering, and GetDataListCnt gives
 * the matching row count for paging. Filters are raw SQL fragments appended after the method's own
 * WHERE, so they must not begin with WHERE or AND. Rows of the returned tables can be mapped back
 * with ConvertDataRowToEntity.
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
	/// 数据库连接对象 va_ChargeItemCategories
	/// </summary> 
	public class ChargeItemCategory : DAOBase
	{
        /// <summary>
        /// Prefix for the messages of the exceptions rethrown in this class's catch blocks.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemCategoryDict.";

		#region SQL命令
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories WHERE Category_Code=@Category_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItemCategories";
        private string SQL_GETLIST_CNT ="SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItemCategories";
        /// <summary>
        /// string.Format in GetTopXDataList fills in {0}; for example, topNum 10 gives SELECT TOP
        /// 10 * FROM &lt;prefix&gt;ChargeItemCategories.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItemCategories";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Although this static field is declared after the SQL strings, static initializers run
        /// before any instance field initializer, so those strings see the configured prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#endregion

        private SqlParameter[] parms;

        #region IDAO<ChargeItemCategoryInfo> 成员

        public ChargeItemCategoryInfo GetEntity(string category_Code)
        {
            //实体对象
            ChargeItemCategoryInfo entity = new ChargeItemCategoryInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter( category_Code);
                // The reader is not wrapped in using; it is closed explicitly after the single
                // Read below.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                // When no row matches the code, a new, unfilled entity is returned rather than
                // null.
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        private void FillEntity(ChargeItemCategoryInfo entity, SqlDataReader dr)
        {
            // NULL text columns become empty strings through ToString. A NULL Category_Level or
            // Order_Index makes Convert.ToInt32 throw on DBNull, and GetEntity then wraps that
            // error.
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Category_Name = dr["Category_Name"].ToString();
            entity.Parent_Code = dr["Parent_Code"].ToString();
            entity.Category_Path = dr["Category_Path"].ToString();
            entity.Category_Level = Convert.ToInt32(dr["Category_Level"]);
            entity.IsLastNode = dr["IsLastNode"].ToString();
            entity.Order_Index = Convert.ToInt32(dr["Order_Index"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
            entity.Status = dr["Status"].ToString();
           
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
            // The filter is rejected if it starts with WHERE or AND, because " WHERE 1=1 AND " is
            // prepended below; the test runs on the trimmed, upper-cased text.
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
                // Example: the filter "Status='1'" with orderBy "Order_Index" gives SELECT * FROM
                // <prefix>ChargeItemCategories WHERE 1=1 AND Status='1' ORDER BY Order_Index.
                strSQL += " WHERE 1=1 AND " + sqlFilter;
            }
            //增加排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSQL += " ORDER BY " + orderBy;
            }

            // Validation errors are thrown before this try and reach the caller without the
            // CODE_PATH prefix.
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

            // The filter is passed without a leading WHERE, and Category_Code is named as the key
            // field the paging procedure works with.
            SqlParameter[] parameters = {
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_ChargeItemCategories"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Category_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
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
            // Validation sits inside the try here, so its exceptions are rethrown with the
            // GetDataListCnt prefix.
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
                    // Example: the filter "Item_Type='A'" gives SELECT COUNT(*) FROM
                    // <prefix>ChargeItemCategories WHERE Item_Type='A'. An empty filter counts
                    // every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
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
            // Filter and ordering follow the TOP clause; for example, GetTopXDataList(5,
            // "Status='1'", "Order_Index") gives SELECT TOP 5 * FROM <prefix>ChargeItemCategories
            // WHERE 1=1 AND Status='1' ORDER BY Order_Index.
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
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSQL, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetKeyParameter(string category_Code)
        {
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,category_Code),					};
            return parms;
        }
        /// <summary>
        /// 将DataRow转换为实体
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>ChargeItemCategory实体</returns>
        public ChargeItemCategoryInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is checked for DBNull, so NULL values keep the constructor defaults
            // instead of throwing as in FillEntity. Every named column must still exist in the
            // row.
            ChargeItemCategoryInfo entity = new ChargeItemCategoryInfo();

            if (row["Category_Code"] != DBNull.Value)
                entity.Category_Code = row["Category_Code"].ToString();

            if (row["Category_Name"] != DBNull.Value)
                entity.Category_Name = row["Category_Name"].ToString();

            if (row["Parent_Code"] != DBNull.Value)
                entity.Parent_Code = row["Parent_Code"].ToString();

            if (row["Category_Path"] != DBNull.Value)
                entity.Category_Path = row["Category_Path"].ToString();

            if (row["Category_Level"] != DBNull.Value)
                entity.Category_Level = Convert.ToInt32(row["Category_Level"]);

            if (row["IsLastNode"] != DBNull.Value)
                entity.IsLastNode = row["IsLastNode"].ToString();

            if (row["Order_Index"] != DBNull.Value)
                entity.Order_Index = Convert.ToInt32(row["Order_Index"]);

            if (row["Item_Type"] != DBNull.Value)
                entity.Item_Type = row["Item_Type"].ToString();

            if (row["Is_SysDefine"] != DBNull.Value)
                entity.Is_SysDefine = row["Is_SysDefine"].ToString();

            if (row["Status"] != DBNull.Value)
                entity.Status = row["Status"].ToString();
          
            return entity;
        }
        #endregion
	}
}
