/*
 * Reads and writes rows of the prefixed GiftShop_Order_PayLogs table for OrderPayLogInfo entities
 * through SQLHelper. Single-row commands are parameterized, while list and count queries append
 * the caller's filter and order text to fixed SQL, and the paged list calls a stored procedure.
 * Insert and Update build their parameters with GetParameters and keep them in the shared parms
 * field, while key lookups use GetKeyParameter. Insert runs on a transaction the caller supplies,
 * and every other method uses a connection string. A database failure comes back as a new
 * Exception whose message is CODE_PATH, the method name and the original message, with no inner
 * exception attached.
 */
using System;
// Must added
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 数据库访问层:支付记录
    /// </summary>
    public class OrderPayLog : DAOBase
    {
        #region 构造函数，变量的声明
        /// <summary>
        /// Static, so it is set from DBConfig.Tb_Prefix before the instance SQL strings below are
        /// built from it; every table name and the paging procedure name carry this prefix.
        /// </summary>
        private static readonly string Tb_Prefix = DBConfig.Tb_Prefix;

        private readonly string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"GiftShop_Order_PayLogs(Order_ID,MemberID,Pay_Amount,Remark,Pay_IP,Pay_Date,PayType_Code,PayType_Name,Pay_Item)VALUES(@Order_ID,@MemberID,@Pay_Amount,@Remark,@Pay_IP,@Pay_Date,@PayType_Code,@PayType_Name,@Pay_Item)";
        private readonly string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs WHERE RID=@RID";
        private readonly string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"GiftShop_Order_PayLogs SET RID=@RID,Order_ID=@Order_ID,MemberID=@MemberID,Pay_Amount=@Pay_Amount,Remark=@Remark,Pay_IP=@Pay_IP,Pay_Date=@Pay_Date,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Pay_Item=@Pay_Item WHERE RID=@RID";
        private readonly string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private readonly string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs WHERE RID=@RID";
        /// <summary>
        /// Matches on PayType_Name, so ExistsByName answers whether any payment with that pay type
        /// name exists, however many there are.
        /// </summary>
        private readonly string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs WHERE PayType_Name=@PayType_Name";
        private readonly string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs";
        private readonly string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"GiftShop_Order_PayLogs";
        /// <summary>
        /// Name of the paging stored procedure that the paged GetDataList calls, prefixed like the
        /// tables.
        /// </summary>
        private readonly string PRO_GETLIST = Tb_Prefix + @"Pager201301";
        /// <summary>
        /// Start of every wrapped error message; for example, a failed Insert reports
        /// DAL.OrderPayLog.OrderPayLog.Insert(...): followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.OrderPayLog.";
        /// <summary>
        /// Holds the parameters last built by Insert or Update; the other methods declare a local
        /// array of the same name instead.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region  实现接口方法
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool Insert(OrderPayLogInfo entity, SqlTransaction trans)
        {
            try
            {
                this.parms = GetParameters(entity);
                // The command runs on trans, so it joins the caller's transaction and is neither
                // committed nor rolled back here; the result is true when at least one row was
                // inserted.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderPayLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                // Deletes by RID alone on its own connection; false means no row had that RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderPayLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns></returns>
        public bool Update(OrderPayLogInfo entity)
        {
            try
            {
                // GetParameters supplies every column, including RID, which both selects the row
                // and is rewritten; false means no row had entity.RID.
                this.parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查记录存在性（编号）
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                // Any returned row counts as existing; its columns are never read.
                if(read.Read())
                {
                    exists = true;
                }
              read.Close();
              return exists;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查记录存在性（名称）
        /// </summary>
        /// <param name="payType_Name">名称</param>
        /// <returns></returns>
        public bool ExistsByName(string payType_Name)
        {
            bool exists = false;
            try
            {
                // The parameter is built inline rather than through GetKeyParameter because this
                // lookup is by PayType_Name, not RID.
                SqlParameter[] parms = { 
                    SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,payType_Name)
               };
              SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
              if (read.Read())
              {
                  exists = true;
              }
              read.Close();
              return exists;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        public OrderPayLogInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns this entity with
            // OrderPayLogInfo's defaults rather than null; callers must inspect its fields to
            // detect a miss.
            OrderPayLogInfo pModel = new OrderPayLogInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, parms);
                if (read.Read())
                {
                    // Convert.ToInt32, ToDecimal and ToDateTime throw on a DBNull column, which
                    // surfaces as the wrapped exception, while ToString turns a DBNull text column
                    // into an empty string.
                    pModel.RID = Convert.ToInt32(read["RID"]);
                    pModel.Order_ID = Convert.ToInt32(read["Order_ID"]);
                    pModel.MemberID = read["MemberID"].ToString();
                    pModel.Pay_Amount = Convert.ToDecimal(read["Pay_Amount"]);
                    pModel.Remark = read["Remark"].ToString();
                    pModel.Pay_IP = read["Pay_IP"].ToString();
                    pModel.Pay_Date = Convert.ToDateTime(read["Pay_Date"]);
                    pModel.PayType_Code = read["PayType_Code"].ToString();
                    pModel.PayType_Name = read["PayType_Name"].ToString();
                    pModel.Pay_Item = read["Pay_Item"].ToString();
                }
              read.Close(); 
              return pModel;
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, so no WHERE clause is added and all rows are
            // returned.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The checks run on the trimmed, upper-cased text, so " where X=1" is rejected too, as
            // is any filter whose first word merely begins with those letters, such as AndFlag=1.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
              // These validation exceptions are thrown before the try block, so they reach the
              // caller without the CODE_PATH prefix.
              throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }


            string sql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
              // The filter and order text are appended as SQL as given; for example, sqlFilter
              // Order_ID=5 and orderBy Pay_Date DESC produce SELECT * FROM
              // <prefix>GiftShop_Order_PayLogs WHERE 1=1 AND Order_ID=5 ORDER BY Pay_Date DESC.
              sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
              sql += " ORDER BY " + orderBy;
            }

            try
            {
              DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);
              // Only the first table of the DataSet is returned, and this single SELECT produces
              // exactly one.
              return ds.Tables[0];
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
              throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Unlike the unpaged overload, the filter goes to the procedure as a parameter without
            // any WHERE prefix, with RID as the key field and orderBy passed through as given,
            // even when null.
            SqlParameter[] parms = {
                      SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"GiftShop_Order_PayLogs"),
                      SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                      SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                      SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                      SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                      SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                  };

            try
            {
              // Uses the inherited ConnectionString rather than DBConfig.ConnectionString, which
              // the other methods read.
              DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
              return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderPayLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录数目
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
              // Here the validation sits inside the try, so its exceptions come back wrapped with
              // the CODE_PATH prefix.
              sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
              string sqlFilterUpper = sqlFilter.ToUpper().Trim();
              if (sqlFilterUpper.StartsWith("WHERE"))
              {
                  throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
              }
              else if (sqlFilterUpper.StartsWith("AND"))
              {
                  throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
              }

              if (!string.IsNullOrEmpty(sqlFilter))
              {
                  // No 1=1 AND is used here: Order_ID=5 becomes SELECT COUNT(*) FROM
                  // <prefix>GiftShop_Order_PayLogs WHERE Order_ID=5, while an empty filter leaves
                  // only a trailing space and counts every row.
                  sqlFilter = "WHERE " + sqlFilter;
              }

              string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
              // SQL Server returns COUNT(*) as int, which the unboxing cast requires.
              return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
              throw new Exception(CODE_PATH + "OrderPayLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 添加和更新时输入参数
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(OrderPayLogInfo entity)
        {
            // One array serves both INSERT and UPDATE, in column order; @RID matters only to the
            // UPDATE's SET and WHERE.
            SqlParameter[] parms = { 
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID), 
                    SQLHelper.MakeInParam("@Order_ID",SqlDbType.Int,entity.Order_ID), 
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID), 
                    SQLHelper.MakeInParam("@Pay_Amount",SqlDbType.Decimal,entity.Pay_Amount), 
                    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark), 
                    SQLHelper.MakeInParam("@Pay_IP",SqlDbType.VarChar,entity.Pay_IP), 
                    SQLHelper.MakeInParam("@Pay_Date",SqlDbType.DateTime,entity.Pay_Date), 
                    SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar,entity.PayType_Code), 
                    SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar,entity.PayType_Name), 
                    SQLHelper.MakeInParam("@Pay_Item",SqlDbType.VarChar,entity.Pay_Item)
               };

            return parms;
        }

        /// <summary>
        /// 根据主键查询时的输入参数
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
          // A new array is built on each call, because a SqlParameter can belong to only one
          // command's parameter collection at a time.
          SqlParameter[] parms = { 
                  SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
             };

            return parms;
        }
        #endregion

    }
}
