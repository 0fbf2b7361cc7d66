/*
 * Stores and reads renewal log rows for member product services through SQLHelper. Writes (insert,
 * delete, status change) run inside a SqlTransaction supplied by the caller, while reads open
 * their own connection. Table names come from the static Tb_Prefix, except in the joined list
 * query, which names its views directly. The two list methods and the count share that joined
 * query. They take a caller filter and sort as raw SQL fragments: the plain list and the count
 * append them to the query text, and the paged list passes them to a stored procedure. Every
 * database failure is rethrown as a new Exception that begins with CODE_PATH and the method name.
 */
#region using...
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;

#endregion

namespace PRINENOR.Modules.Membershop.Core.DataAccess.MemberService
{
    /// <summary>
	/// 容器会员卡续费日志数据保存
	/// </summary>
    public class ProductServiceRenewLog : DAOBase
    {
        /// <summary>
        /// Start of every wrapped error message. For example, Insert produces
        /// "DAL.ProductServiceRenewLog.ProductServiceRenewLog.Insert(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "DAL.ProductServiceRenewLog.";

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ProductService_RenewLogs(" +
            "[ProductService_ID],[Consume_ID],[Renew_Amount],[PayType_Code],[PayType_Name],[Salesman_Code],[Salesman_Name],[Old_Service_EndDate],[Service_BeginDate],[Service_EndDate],[Renew_Number],[Renew_Unit],[Renew_Date],[Operator_Code],[Operator_Name],[Shop_Code],[Shop_Name],[Remark],[Status],[Payonline_OrderNo])" +
            "VALUES(" +
            "@ProductService_ID,@Consume_ID,@Renew_Amount,@PayType_Code,@PayType_Name,@Salesman_Code,@Salesman_Name,@Old_Service_EndDate,@Service_BeginDate,@Service_EndDate,@Renew_Number,@Renew_Unit,@Renew_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark,@Status,@Payonline_OrderNo)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "WHERE [RID]=@RID";

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "SET [RID]=@RID,[ProductService_ID]=@ProductService_ID,[Renew_Amount]=@Renew_Amount,[Salesman_Code]=@Salesman_Code," +
            "[Salesman_Name]=@Salesman_Name,[Old_Service_EndDate]=@Old_Service_EndDate,[Service_BeginDate]=@Service_BeginDate," +
            "[Service_EndDate]=@Service_EndDate,[Renew_Number]=@Renew_Number,[Renew_Unit]=@Renew_Unit,[Renew_Date]=@Renew_Date," +
            "[Operator_Code]=@Operator_Code,[Operator_Name]=@Operator_Name,[Shop_Code]=@Shop_Code,[Shop_Name]=@Shop_Name," +
            "[Remark]=@Remark,[Status]=@Status WHERE [RID]=@RID";

        private string SQL_UPDATESTATUS = "UPDATE " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "SET [Status]=@Status WHERE [RID]=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether any row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "WHERE [RID]=@RID";

        /// <summary>
        /// Exact match on the stored Salesman_Name; used by ExistsByName.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_ProductService_RenewLogs  " +
            "WHERE [Salesman_Name]=@Salesman_Name";

        /// <summary>
        /// The inner join keeps only logs whose ProductService_ID matches a service RID. The
        /// service key is renamed ServiceCardID, so RID in the derived table t is the log's own
        /// key. Filters and sorts passed to the list methods must name t's columns. The view names
        /// here are written out and do not use Tb_Prefix.
        /// </summary>
        private string SQL_GETLIST =
@"SELECT * FROM 
(
    SELECT service.RID as ServiceCardID,service.MemberID,service.[Name],service.MobileNo,service.CardNo,service.Item_Name,service.Item_Code,service.Charges,renewLog.*
    FROM va_Member_ProductService service INNER JOIN va_Member_ProductService_RenewLogs renewLog on service.RID=renewLog.ProductService_ID
) as t";

        /// <summary>
        /// {0} receives the parenthesized list query, with its alias, in GetDataListCnt.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// Paging stored procedure, named with the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Written by Insert and UpdateStatus, which replace it on each call; the other methods
        /// build local arrays instead.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static fields are initialized with the type, before any instance field initializer runs,
        /// so the SQL texts above already see the prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region 方法...

        #region 增
        /// <summary>
		/// 写入一条新的容器会员卡续费日志记录
		/// </summary>
		/// <returns>不含任何含义的返回值</returns>
        public bool Insert(ProductServiceRenewLogInfo entity, SqlTransaction trans)
        {
            try
            {
                // Builds the full parameter set from the entity.
                this.parms = this.GetParameters(entity);
                // Runs on the caller's transaction, so this row commits or rolls back with the
                // caller's other work; the caller owns commit and rollback.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, this.parms);
                // True when at least one row was written.
                return result > 0;
            }
            catch (Exception ex)
            {
                // Only the original message is carried over; the original exception type and stack
                // trace are replaced by a plain Exception.
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.Insert(...):" + ex.Message);
            }
        }
        #endregion
        #region 删
        /// <summary>
		/// 删除现存的一条容器会员卡续费日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>不含任何含义的返回值</returns>
        public bool Delete(int rID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // Deletes by primary key within the caller's transaction. An RID with no row
                // affects zero rows and returns false rather than throwing.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.Delete(...):" + ex.Message);
            }
        }
        #endregion
        #region 改
        /// <summary>
		/// 更新现存的一条容器会员卡续费日志记录
		/// </summary>
		/// <returns>不含任何含义的返回值</returns>
        public bool Update(ProductServiceRenewLogInfo entity)
        {
            // Always throws, whatever the entity; UpdateStatus is the only update path this class
            // runs.
            throw new Exception("该方法已经作废！");
        }

        public bool UpdateStatus(int rID, string status, SqlTransaction trans)
        {
            try
            {
                // Changes only Status, sent as VarChar, for the given RID; all other columns stay
                // as they are.
                parms = new[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID),
                    SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, status) };
                // Runs within the caller's transaction; returns false when no row has that RID.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATESTATUS, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.UpdateStatus(...):" + ex.Message);
            }
        }
        #endregion
        #region 判断是否存在
        /// <summary>
		/// 判断是否存在主键编号为rID容器会员卡续费日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>存在返回True，不存在返回False</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // Reads on its own connection from DBConfig.ConnectionString, outside any caller
                // transaction.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // One row is enough; no column of it is read.
                if (rdr.Read())
                {
                    result = true;
                }
                // Closes the reader before returning the flag.
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 判断是否存在业务员名称为waiter_Name的容器会员卡续费日志记录
		/// </summary>
		/// <returns>存在返回True，不存在返回False</returns>
        public bool ExistsByName(string waiter_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new[]{
					SQLHelper.MakeInParam("@Salesman_Name", SqlDbType.VarChar, waiter_Name) };
                // True as soon as one log carries exactly this salesman name.
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (rdr.Read())
                {
                    result = true;
                }
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion
        #region 查
        /// <summary>
		/// 获取主键编号为rID的容器会员卡续费日志记录
		/// </summary>
		/// <param name="rID">主键编号</param>
		/// <returns>记录的实例</returns>
        public ProductServiceRenewLogInfo GetEntity(int rID)
        {
            // Created before the query, so an RID with no row returns this unfilled instance and
            // never null.
            ProductServiceRenewLogInfo result = new ProductServiceRenewLogInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader rdr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (rdr.Read())
                {
                    // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull, so a NULL in any
                    // numeric or date column fails the call through the catch below. String
                    // columns use ToString, which turns NULL into an empty string.
                    result.RID = Convert.ToInt32(rdr["RID"]);
                    result.ProductService_ID = Convert.ToInt32(rdr["ProductService_ID"]);
                    result.Consume_ID = Convert.ToInt32(rdr["Consume_ID"]);
                    result.Renew_Amount = Convert.ToDecimal(rdr["Renew_Amount"]);
                    result.PayType_Code = rdr["PayType_Code"].ToString();
                    result.PayType_Name = rdr["PayType_Name"].ToString();
                    result.Salesman_Code = rdr["Salesman_Code"].ToString();
                    result.Salesman_Name = rdr["Salesman_Name"].ToString();
                    result.Old_Service_EndDate = Convert.ToDateTime(rdr["Old_Service_EndDate"]);
                    result.Service_BeginDate = Convert.ToDateTime(rdr["Service_BeginDate"]);
                    result.Service_EndDate = Convert.ToDateTime(rdr["Service_EndDate"]);
                    result.Renew_Number = Convert.ToInt32(rdr["Renew_Number"]);
                    result.Renew_Unit = rdr["Renew_Unit"].ToString();
                    result.Renew_Date = Convert.ToDateTime(rdr["Renew_Date"]);
                    result.Operator_Code = rdr["Operator_Code"].ToString();
                    result.Operator_Name = rdr["Operator_Name"].ToString();
                    result.Shop_Code = rdr["Shop_Code"].ToString();
                    result.Shop_Name = rdr["Shop_Name"].ToString();
                    result.Remark = rdr["Remark"].ToString();
                    result.Status = rdr["Status"].ToString();
                    result.Payonline_OrderNo = rdr["Payonline_OrderNo"].ToString();
                }
                rdr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 获取容器会员卡续费日志数据列表DataTable
		/// </summary>
		/// <param name="sqlFilter">GetDataList()查询过滤条件，SQL语法的Where部份但不含Where关键字</param>
		/// <param name="orderBy">GetDataList()查询结果排序，SQL语句的Order By部份但不含Order By关健字</param>
		/// <returns>所有容器会员卡续费日志数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // Upper-cased and trimmed, so the check below ignores case and leading spaces.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The method adds "WHERE 1=1 AND" itself, so " where Status='1'" is rejected. Any
            // filter whose first letters are WHERE or AND, such as a column name starting with
            // them, is rejected as well. These throws are outside the try, so they are not
            // wrapped.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string myGetListSQL = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter Status='1' with orderBy Renew_Date DESC gives SQL_GETLIST + "
                // WHERE 1=1 AND Status='1' ORDER BY Renew_Date DESC". The filter is inserted
                // verbatim as SQL text.
                myGetListSQL = myGetListSQL + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                myGetListSQL = myGetListSQL + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet myData = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, myGetListSQL);
                // The rows are in the first result table; no match gives a table with zero rows.
                return myData.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 获取容器会员卡续费日志数据列表DataTable
		/// </summary>
		/// <param name="currPage">In.当前分页页码</param>
		/// <param name="pageSize">In.分页单元 </param>
		/// <param name="sqlFilter">In.GetDataList()查询过滤条件，SQL语法的Where部份但不含Where关键字</param>
		/// <param name="orderBy">In.GetDataList()查询结果排序，SQL语句的Order By部份但不含Order By关健字</param>
		/// <returns>容器会员卡续费日志数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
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

            // The joined query is handed over as parenthesized text in place of a table name; it
            // already ends in the alias t.
            string tableName = "(" + this.SQL_GETLIST + ")";

            // The filter goes in without the WHERE keyword, and RID, the log's key in t, is named
            // as the key column.
            SqlParameter[] myParams = new[] {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses the base class ConnectionString rather than DBConfig.ConnectionString.
                DataSet myData = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, myParams);
                return myData.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 获取容器会员卡续费日志记录数量
		/// </summary>
		/// <param name="sqlFilter">Where部份但不含Where关键字</param>
		/// <returns>记录数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                // The validation runs inside the try here, so its exceptions come out wrapped with
                // CODE_PATH, unlike in the GetDataList overloads.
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
                    // An empty filter stays empty, so no WHERE is added.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string tableName = "(" + this.SQL_GETLIST + ") as t";

                // Example: filter Status='1' gives "SELECT COUNT(*) FROM (SQL_GETLIST) as t WHERE
                // Status='1'". The outer alias lets the filter name the same columns as
                // GetDataList.
                string myGetListCntSQL = string.Format(this.SQL_GETLIST_CNT, tableName) + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, myGetListCntSQL);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法...
        private SqlParameter[] GetParameters(ProductServiceRenewLogInfo entity)
        {
            // Twenty-one parameters, including @RID, whose names must match the placeholders in
            // SQL_INSERT.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@ProductService_ID",SqlDbType.Int,entity.ProductService_ID),
                SQLHelper.MakeInParam("@Consume_ID",SqlDbType.Int,entity.Consume_ID),
                SQLHelper.MakeInParam("@Renew_Amount",SqlDbType.Decimal,entity.Renew_Amount),
                SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code),
                SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name),
                SQLHelper.MakeInParam("@Salesman_Code",SqlDbType.VarChar,entity.Salesman_Code),
                SQLHelper.MakeInParam("@Salesman_Name",SqlDbType.VarChar,entity.Salesman_Name),
                SQLHelper.MakeInParam("@Old_Service_EndDate",SqlDbType.DateTime,entity.Old_Service_EndDate),
                SQLHelper.MakeInParam("@Service_BeginDate",SqlDbType.DateTime,entity.Service_BeginDate),
                SQLHelper.MakeInParam("@Service_EndDate",SqlDbType.DateTime,entity.Service_EndDate),
                SQLHelper.MakeInParam("@Renew_Number",SqlDbType.Int,entity.Renew_Number),
                SQLHelper.MakeInParam("@Renew_Unit",SqlDbType.VarChar,entity.Renew_Unit),
                SQLHelper.MakeInParam("@Renew_Date",SqlDbType.DateTime,entity.Renew_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
                SQLHelper.MakeInParam("@Payonline_OrderNo",SqlDbType.VarChar,entity.Payonline_OrderNo)
            };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            // The single key parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
            return parms;
        }
        #endregion
        #endregion
    }
}
