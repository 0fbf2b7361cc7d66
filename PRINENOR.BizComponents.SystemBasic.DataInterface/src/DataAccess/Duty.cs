/*
 * Reads the duty table in several ways: one row by code, a filtered and sorted list, one page
 * through a stored procedure, a row count and the first N rows. It also maps reader records or
 * DataRows to DutyInfo. Every table name is built from the configured table prefix. All the list
 * methods share one guard: the caller's filter must be a bare condition, and the method adds WHERE
 * itself, with 1=1 AND in the text queries. The paged method and the count method take the same
 * filter, so a caller can show a page together with its total. Database errors are rethrown as
 * plain Exceptions whose message starts with the class path and the method name.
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
	/// 数据库连接对象 Duties
	/// </summary> 
	public class Duty : DAOBase
	{
        /// <summary>
        /// Prefix for every rethrown error message; a failing GetEntity, for example, reports
        /// "DAL.Duty.GetEntity(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.Duty.";

		#region SQL命令
        /// <summary>
        /// These instance SQL strings can read Tb_Prefix even though it is declared below them,
        /// because static fields are initialized when the type is initialized, before any instance
        /// field initializer runs.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Duties WHERE Duty_Code=@Duty_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Duties";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Duties";
        /// <summary>
        /// {0} is replaced with the requested row count in GetTopXDataList.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Duties";
        /// <summary>
        /// Name of the shared paging stored procedure, also built with the prefix; the paged
        /// GetDataList sends it the table name, filter, key field, order and page values.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#endregion

        private SqlParameter[] parms;

        #region IDAO<DutyInfo> 成员

        /// <summary>
        /// Returns a freshly constructed DutyInfo even when no row matches, so callers never get
        /// null and must test a field such as Duty_Code to detect a miss; only the first row read
        /// is used.
        /// </summary>
        public DutyInfo GetEntity(string duty_Code)
        {
            //实体对象
            DutyInfo entity = new DutyInfo();
            try
            {
                // The code is bound as a parameter rather than written into the SQL text.
                SqlParameter[] parms = GetKeyParameter( duty_Code);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                // Only the message of the original exception is kept; its type and stack trace are
                // not passed on as an inner exception.
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Copies the five columns by name; a DBNull becomes an empty string through ToString,
        /// whereas ConvertDataRowToEntity leaves such fields untouched.
        /// </summary>
        private void FillEntity(DutyInfo entity, SqlDataReader dr)
        {
            entity.Duty_Code = dr["Duty_Code"].ToString();
            entity.Duty_Name = dr["Duty_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            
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
            // The check runs on a trimmed, upper-cased copy, so " where x=1" and "And x=1" are
            // both rejected, while the untrimmed original is what goes into the SQL.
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
            // Example: filter "Status='1'" and order "Duty_Name" give "SELECT * FROM
            // <prefix>Duties WHERE 1=1 AND Status='1' ORDER BY Duty_Name"; an empty filter leaves
            // out the WHERE entirely.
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
                // Only the first table of the returned DataSet is used.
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

            // The filter goes to the procedure without WHERE, Duty_Code is named as the key field,
            // and the page index and size are passed through with no range check here.
            SqlParameter[] parameters = {
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Duties"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Duty_Code"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};

            try
            {
                // Uses the inherited ConnectionString, while the text queries in this class use
                // DBConfig.ConnectionString.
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
            // Here the filter checks sit inside the try, so their exceptions come back with the
            // "DAL.Duty.GetDataListCnt(...):" prefix, unlike in the other list methods.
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
                    // No 1=1 is needed because the count query has no other condition; an empty
                    // filter gives "SELECT COUNT(*) FROM <prefix>Duties " and counts every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int in SQL Server, so the boxed scalar unboxes directly to
                // int.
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
            // strSQL already holds the TOP count at this point, e.g. topNum 10 gives "SELECT TOP
            // 10 * FROM <prefix>Duties"; because the filter and order are appended after it, TOP
            // picks the first rows of the filtered, sorted result.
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

        private SqlParameter[] GetKeyParameter(string duty_Code)
        {
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Duty_Code",SqlDbType.VarChar,duty_Code),					};
            return parms;
        }
        /// <summary>
        /// 将DataRow转换为实体
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>Duty实体</returns>
        public DutyInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is copied only when it is not DBNull, so a null column leaves the
            // property with whatever value DutyInfo's constructor gave it.
            DutyInfo entity = new DutyInfo();

            // The row must contain all five columns, because the DataRow indexer throws for a
            // column name it does not have.
            if (row["Duty_Code"] != DBNull.Value)
                entity.Duty_Code = row["Duty_Code"].ToString();

            if (row["Duty_Name"] != DBNull.Value)
                entity.Duty_Name = row["Duty_Name"].ToString();

            if (row["Input_Code"] != DBNull.Value)
                entity.Input_Code = row["Input_Code"].ToString();

            if (row["Status"] != DBNull.Value)
                entity.Status = row["Status"].ToString();

            if (row["Shop_Code"] != DBNull.Value)
                entity.Shop_Code = row["Shop_Code"].ToString();
           
          
            return entity;
        }
        #endregion
	}
}
