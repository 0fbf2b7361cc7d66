/*
 * Moves refund records between the refunds table and PayonlineRefundInfo objects through SQL text
 * and one paging stored procedure, all run by SQLHelper. Single-row writes fill one SqlParameter
 * per column from the entity with GetParameters, or only the RID key with GetKeyParameter, and
 * count success as at least one affected row. Reads return a filled entity from a data reader, a
 * DataTable for list, paged and top-N queries, or a scalar count or sum; ConvertDataRowToEntity
 * turns a list row back into an entity. RefundFinish is a narrower update that marks one refund,
 * found by its refund trade number, as complete. Every public method rethrows failures as a new
 * Exception whose message starts with the class and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
    /// <summary>
    /// 类PayonlineRefund 的摘要说明　
    /// </summary>
    public class PayonlineRefund : DAOBase
    {
        private const string CODE_PATH = "DAL.PayonlineRefund.";

        #region 类初始化时

        /// <summary>
        /// Static, so it is read once when the type is first used, and every SQL string below puts
        /// this same prefix in front of the table name for the life of the process.
        /// </summary>
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;

        #endregion

        #region 自定义SQL语句

        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Payonline_Refunds(Refund_Trade_No,Order_No,Factory_Code,Factory_Name,Payment_Interface_ID,Payment_Interface_Name,Seller_ID,Seller_Account_No,PaymentPlat_Trade_No,Biz_Type,Biz_No,CardNo,MemberID,Member_Name,MobileNo,Buyer_ID,Buyer_Account_No,Buyer_Account_Name,Certificate_Type,Certificate_No,Bank_Code,Bank_Name,Bank_Card_Type,Pay_Type_Desc,Product_Desc,Request_Refund_Date,Request_Refund_Amount,Request_Refund_Reason,Notify_ID,Notify_Time,Notify_Type,Refund_Status,Refund_Result,Refund_Date,Refund_Amount,Biz_ProcessResult,BizTransaction_Type,Shop_Code,Shop_Name,Operator_Code,Operator_Name)VALUES(@Refund_Trade_No,@Order_No,@Factory_Code,@Factory_Name,@Payment_Interface_ID,@Payment_Interface_Name,@Seller_ID,@Seller_Account_No,@PaymentPlat_Trade_No,@Biz_Type,@Biz_No,@CardNo,@MemberID,@Member_Name,@MobileNo,@Buyer_ID,@Buyer_Account_No,@Buyer_Account_Name,@Certificate_Type,@Certificate_No,@Bank_Code,@Bank_Name,@Bank_Card_Type,@Pay_Type_Desc,@Product_Desc,@Request_Refund_Date,@Request_Refund_Amount,@Request_Refund_Reason,@Notify_ID,@Notify_Time,@Notify_Type,@Refund_Status,@Refund_Result,@Refund_Date,@Refund_Amount,@Biz_ProcessResult,@BizTransaction_Type,@Shop_Code,@Shop_Name,@Operator_Code,@Operator_Name)";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Payonline_Refunds WHERE RID=@RID";
        /// <summary>
        /// Every column except RID and Refund_Amount is overwritten, so the entity passed to Update
        /// must carry all current values and not only the changed ones; Refund_Amount is changed
        /// only by RefundFinish.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Payonline_Refunds SET Refund_Trade_No=@Refund_Trade_No,Order_No=@Order_No,Factory_Code=@Factory_Code,Factory_Name=@Factory_Name,Payment_Interface_ID=@Payment_Interface_ID,Payment_Interface_Name=@Payment_Interface_Name,Seller_ID=@Seller_ID,Seller_Account_No=@Seller_Account_No,PaymentPlat_Trade_No=@PaymentPlat_Trade_No,Biz_Type=@Biz_Type,Biz_No=@Biz_No,CardNo=@CardNo,MemberID=@MemberID,Member_Name=@Member_Name,MobileNo=@MobileNo,Buyer_ID=@Buyer_ID,Buyer_Account_No=@Buyer_Account_No,Buyer_Account_Name=@Buyer_Account_Name,Certificate_Type=@Certificate_Type,Certificate_No=@Certificate_No,Bank_Code=@Bank_Code,Bank_Name=@Bank_Name,Bank_Card_Type=@Bank_Card_Type,Pay_Type_Desc=@Pay_Type_Desc,Product_Desc=@Product_Desc,Request_Refund_Date=@Request_Refund_Date,Request_Refund_Amount=@Request_Refund_Amount,Request_Refund_Reason=@Request_Refund_Reason,Notify_ID=@Notify_ID,Notify_Time=@Notify_Time,Notify_Type=@Notify_Type,Refund_Status=@Refund_Status,Refund_Result=@Refund_Result,Refund_Date=@Refund_Date,Biz_ProcessResult=@Biz_ProcessResult,BizTransaction_Type=@BizTransaction_Type,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name WHERE RID=@RID";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Refunds WHERE RID=@RID";
        /// <summary>
        /// Refund_Trade_No is not the key, so this query can return several rows;
        /// GetEntityByRefundTradeNo keeps only the first one it reads.
        /// </summary>
        private string SQL_GETENTITY_BY_REFUNDTRADENO = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Refunds WHERE Refund_Trade_No=@Refund_Trade_No";
        /// <summary>
        /// Existence is decided only by whether a row comes back; the selected columns are never
        /// read.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Refunds WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Refunds WHERE Factory_Name=@Factory_Name";
        /// <summary>
        /// Callers append their own WHERE and ORDER BY text to this base query.
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Payonline_Refunds";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Payonline_Refunds";
        /// <summary>
        /// The {0} placeholder receives the row limit through string.Format; for example, topNum 10
        /// gives SELECT TOP 10 * FROM &lt;prefix&gt;Payonline_Refunds.
        /// </summary>
        private string SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM " + Tb_Prefix + @"Payonline_Refunds";
        /// <summary>
        /// The sum is aliased TotalCharges because GetTotalCharges reads the column by that name.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Request_Refund_Amount) as TotalCharges FROM " + Tb_Prefix + @"Payonline_Refunds";

        /// <summary>
        /// Name of the stored procedure that does the paging, built from the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Holds the parameter array of the latest Insert, Update or RefundFinish call; the other
        /// methods build local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        #region 增,删,改
        /// <summary>
        /// Builds a parameter for every column from entity, runs SQL_INSERT and returns true when
        /// at least one row was inserted.
        /// </summary>
        public bool Insert(Models.PayonlineRefundInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_INSERT, this.parms);
                return (rows > 0) ? true : false;
            }
            catch (Exception ex)
            {
                // The new Exception carries the original message text but not the original
                // exception object, so its type and stack trace do not reach the caller.
                throw new Exception("DAL.PayonlineRefund.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false when no row has the given RID; for example, Delete(0) on a table with no
        /// RID 0 returns false and does not throw.
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int rows = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, parms);
                return (rows > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The row is matched by entity.RID, so an entity whose RID is not in the table changes
        /// nothing and returns false.
        /// </summary>
        public bool Update(Models.PayonlineRefundInfo entity)
        {
            try
            {
                this.parms = this.GetParameters(entity);
                int rows = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, this.parms);
                return (rows > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 检查记录是否存在

        /// <summary>
        /// True as soon as the reader gives a first row; the reader is closed before the result is
        /// returned.
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Matches on Factory_Name, so one matching refund row or many give the same true.
        /// </summary>
        public bool ExistsByName(String factory_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,factory_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体对象

        /// <summary>
        /// The result is never null: when no row matches, the new PayonlineRefundInfo comes back
        /// with only what its constructor set. A caller must test a field such as RID to tell a
        /// real row from an empty entity.
        /// </summary>
        public Models.PayonlineRefundInfo GetEntityByRefundTradeNo(string refundTradeNo)
        {
            Models.PayonlineRefundInfo entity = new Models.PayonlineRefundInfo();
            try
            {
                SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@Refund_Trade_No",SqlDbType.VarChar,refundTradeNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY_BY_REFUNDTRADENO, parms);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetEntityByRefundTradeNo(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Copies the current reader row into entity column by column, with no DBNull tests. A NULL
        /// string column becomes an empty string through DBNull.ToString. A NULL in RID, either
        /// date or either amount makes Convert throw InvalidCastException, which
        /// GetEntityByRefundTradeNo then wraps.
        /// </summary>
        private void FillEntity(PRINENOR.Modules.Payonline.Core.Models.PayonlineRefundInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Refund_Trade_No = dr["Refund_Trade_No"].ToString();
            entity.Order_No = dr["Order_No"].ToString();
            entity.Factory_Code = dr["Factory_Code"].ToString();
            entity.Factory_Name = dr["Factory_Name"].ToString();
            entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
            entity.Payment_Interface_Name = dr["Payment_Interface_Name"].ToString();
            entity.Seller_ID = dr["Seller_ID"].ToString();
            entity.Seller_Account_No = dr["Seller_Account_No"].ToString();
            entity.PaymentPlat_Trade_No = dr["PaymentPlat_Trade_No"].ToString();
            entity.Biz_Type = dr["Biz_Type"].ToString();
            entity.Biz_No = dr["Biz_No"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Member_Name = dr["Member_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Buyer_ID = dr["Buyer_ID"].ToString();
            entity.Buyer_Account_No = dr["Buyer_Account_No"].ToString();
            entity.Buyer_Account_Name = dr["Buyer_Account_Name"].ToString();
            entity.Certificate_Type = dr["Certificate_Type"].ToString();
            entity.Certificate_No = dr["Certificate_No"].ToString();
            entity.Bank_Code = dr["Bank_Code"].ToString();
            entity.Bank_Name = dr["Bank_Name"].ToString();
            entity.Bank_Card_Type = dr["Bank_Card_Type"].ToString();
            entity.Pay_Type_Desc = dr["Pay_Type_Desc"].ToString();
            entity.Product_Desc = dr["Product_Desc"].ToString();
            entity.Request_Refund_Date = Convert.ToDateTime(dr["Request_Refund_Date"]);
            entity.Request_Refund_Amount = Convert.ToDecimal(dr["Request_Refund_Amount"]);
            entity.Request_Refund_Reason = dr["Request_Refund_Reason"].ToString();
            entity.Notify_ID = dr["Notify_ID"].ToString();
            entity.Notify_Time = dr["Notify_Time"].ToString();
            entity.Notify_Type = dr["Notify_Type"].ToString();
            entity.Refund_Status = dr["Refund_Status"].ToString();
            entity.Refund_Result = dr["Refund_Result"].ToString();
            entity.Refund_Date = Convert.ToDateTime(dr["Refund_Date"]);
            entity.Refund_Amount = Convert.ToDecimal(dr["Refund_Amount"]);
            entity.Biz_ProcessResult = dr["Biz_ProcessResult"].ToString();
            entity.BizTransaction_Type = dr["BizTransaction_Type"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
        }


        
        #endregion

        #region 获取列表数据

        /// <summary>
        /// Returns all matching rows in a single DataTable. sqlFilter is SQL condition text
        /// appended as given, and orderBy is appended after ORDER BY as given. A null or empty
        /// filter and order return the whole table in whatever order the database yields.
        /// </summary>
        public DataTable GetDataList(String sqlFilter, String orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The value is upper-cased and trimmed only for the prefix tests; the original text is
            // what gets appended. For example, "  where RID=1" becomes "WHERE RID=1" here and is
            // rejected.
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 lets the filter always follow AND; for example, the filter
                // "Order_No='A1'" gives SELECT * FROM <prefix>Payonline_Refunds WHERE 1=1 AND
                // Order_No='A1'.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                // ExecuteDataset with this single SELECT returns one table, so Tables[0] holds all
                // the rows.
                return SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetDataList(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// Leaves paging to the stored procedure named by PRO_GETLIST. It passes the table name,
        /// the filter without a WHERE, RID as the key field, the order clause, the page index and
        /// the page size, and the procedure decides how they combine and how pages are numbered.
        /// This overload connects through this.ConnectionString from DAOBase, while the other
        /// methods use Config.DBConfig.ConnectionString.
        /// </summary>
        public DataTable GetDataList(Int32 currPage, Int32 pageSize, String sqlFilter, String orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Payonline_Refunds"),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize) };
            try
            {
                return SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Applies the same filter rules as GetDataList, but the tests run inside the try, so a
        /// rejected filter also comes back with the DAL prefix on its message.
        /// </summary>
        public int GetDataListCnt(String sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                String sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                // For example, "Order_No='A1'" gives SELECT COUNT(*) FROM
                // <prefix>Payonline_Refunds WHERE Order_No='A1'; an empty filter leaves only a
                // trailing space and counts every row.
                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL COUNT(*) returns int, which arrives as a boxed Int32, so the unboxing cast
                // matches.
                return (Int32)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same filter and order handling as GetDataList but returns at most topNum rows.
        /// Without orderBy, the database decides which rows come first. topNum 0 gives TOP 0 and an
        /// empty table.
        /// </summary>
        public DataTable GetTopXDataList(int topNum, String sqlFilter, String orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            String sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The limit is written into the SQL text from an int, so only digits and a possible
            // minus sign can appear there.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetTopXDataList(...):" + ex.Message);
            }

        }
        #endregion

        #region DataRow转化为实体
        private SqlParameter[] GetParameters(PRINENOR.Modules.Payonline.Core.Models.PayonlineRefundInfo entity)
        {
            SqlParameter[] parms ={
				
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Refund_Trade_No",SqlDbType.VarChar,entity.Refund_Trade_No),
				SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,entity.Order_No),
				SQLHelper.MakeInParam("@Factory_Code",SqlDbType.VarChar,entity.Factory_Code),
				SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,entity.Factory_Name),
				SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID),
				SQLHelper.MakeInParam("@Payment_Interface_Name",SqlDbType.VarChar,entity.Payment_Interface_Name),
				SQLHelper.MakeInParam("@Seller_ID",SqlDbType.VarChar,entity.Seller_ID),
				SQLHelper.MakeInParam("@Seller_Account_No",SqlDbType.VarChar,entity.Seller_Account_No),
				SQLHelper.MakeInParam("@PaymentPlat_Trade_No",SqlDbType.VarChar,entity.PaymentPlat_Trade_No),
				SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type),
				SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,entity.Biz_No),
				SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
				SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name),
				SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
				SQLHelper.MakeInParam("@Buyer_ID",SqlDbType.VarChar,entity.Buyer_ID),
				SQLHelper.MakeInParam("@Buyer_Account_No",SqlDbType.VarChar,entity.Buyer_Account_No),
				SQLHelper.MakeInParam("@Buyer_Account_Name",SqlDbType.VarChar,entity.Buyer_Account_Name),
				SQLHelper.MakeInParam("@Certificate_Type",SqlDbType.VarChar,entity.Certificate_Type),
				SQLHelper.MakeInParam("@Certificate_No",SqlDbType.VarChar,entity.Certificate_No),
				SQLHelper.MakeInParam("@Bank_Code",SqlDbType.VarChar,entity.Bank_Code),
				SQLHelper.MakeInParam("@Bank_Name",SqlDbType.VarChar,entity.Bank_Name),
				SQLHelper.MakeInParam("@Bank_Card_Type",SqlDbType.VarChar,entity.Bank_Card_Type),
				SQLHelper.MakeInParam("@Pay_Type_Desc",SqlDbType.VarChar,entity.Pay_Type_Desc),
				SQLHelper.MakeInParam("@Product_Desc",SqlDbType.VarChar,entity.Product_Desc),
				SQLHelper.MakeInParam("@Request_Refund_Date",SqlDbType.DateTime,entity.Request_Refund_Date),
				SQLHelper.MakeInParam("@Request_Refund_Amount",SqlDbType.Decimal,entity.Request_Refund_Amount),
				SQLHelper.MakeInParam("@Request_Refund_Reason",SqlDbType.VarChar,entity.Request_Refund_Reason),
				SQLHelper.MakeInParam("@Notify_ID",SqlDbType.VarChar,entity.Notify_ID),
				SQLHelper.MakeInParam("@Notify_Time",SqlDbType.VarChar,entity.Notify_Time),
				SQLHelper.MakeInParam("@Notify_Type",SqlDbType.VarChar,entity.Notify_Type),
				SQLHelper.MakeInParam("@Refund_Status",SqlDbType.VarChar,entity.Refund_Status),
				SQLHelper.MakeInParam("@Refund_Result",SqlDbType.VarChar,entity.Refund_Result),
				SQLHelper.MakeInParam("@Refund_Date",SqlDbType.DateTime,entity.Refund_Date),
				SQLHelper.MakeInParam("@Refund_Amount",SqlDbType.Decimal,entity.Refund_Amount),
				SQLHelper.MakeInParam("@Biz_ProcessResult",SqlDbType.VarChar,entity.Biz_ProcessResult),
				SQLHelper.MakeInParam("@BizTransaction_Type",SqlDbType.VarChar,entity.BizTransaction_Type),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
				SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)
			};
            return parms;
        }
        /// <summary>
        /// A new single-parameter array on each call, used by Delete and ExistsByID.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms ={
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			};
            return parms;
        }
        /// <summary>
        /// Turns a row from one of the DataTable methods into an entity and copies only columns
        /// that are not DBNull. A NULL column therefore keeps the entity's initial value and does
        /// not throw as it would in FillEntity. Every listed column must exist in the row's table,
        /// because a missing column name makes the DataRow indexer throw ArgumentException.
        /// </summary>
        public Models.PayonlineRefundInfo ConvertDataRowToEntity(DataRow row)
        {
            Models.PayonlineRefundInfo entity = new Models.PayonlineRefundInfo();
            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Refund_Trade_No"] != DBNull.Value)
            {
                entity.Refund_Trade_No = row["Refund_Trade_No"].ToString();
            }
            if (row["Order_No"] != DBNull.Value)
            {
                entity.Order_No = row["Order_No"].ToString();
            }
            if (row["Factory_Code"] != DBNull.Value)
            {
                entity.Factory_Code = row["Factory_Code"].ToString();
            }
            if (row["Factory_Name"] != DBNull.Value)
            {
                entity.Factory_Name = row["Factory_Name"].ToString();
            }
            if (row["Payment_Interface_ID"] != DBNull.Value)
            {
                entity.Payment_Interface_ID = row["Payment_Interface_ID"].ToString();
            }
            if (row["Payment_Interface_Name"] != DBNull.Value)
            {
                entity.Payment_Interface_Name = row["Payment_Interface_Name"].ToString();
            }
            if (row["Seller_ID"] != DBNull.Value)
            {
                entity.Seller_ID = row["Seller_ID"].ToString();
            }
            if (row["Seller_Account_No"] != DBNull.Value)
            {
                entity.Seller_Account_No = row["Seller_Account_No"].ToString();
            }
            if (row["PaymentPlat_Trade_No"] != DBNull.Value)
            {
                entity.PaymentPlat_Trade_No = row["PaymentPlat_Trade_No"].ToString();
            }
            if (row["Biz_Type"] != DBNull.Value)
            {
                entity.Biz_Type = row["Biz_Type"].ToString();
            }
            if (row["Biz_No"] != DBNull.Value)
            {
                entity.Biz_No = row["Biz_No"].ToString();
            }
            if (row["CardNo"] != DBNull.Value)
            {
                entity.CardNo = row["CardNo"].ToString();
            }
            if (row["MemberID"] != DBNull.Value)
            {
                entity.MemberID = row["MemberID"].ToString();
            }
            if (row["Member_Name"] != DBNull.Value)
            {
                entity.Member_Name = row["Member_Name"].ToString();
            }
            if (row["MobileNo"] != DBNull.Value)
            {
                entity.MobileNo = row["MobileNo"].ToString();
            }
            if (row["Buyer_ID"] != DBNull.Value)
            {
                entity.Buyer_ID = row["Buyer_ID"].ToString();
            }
            if (row["Buyer_Account_No"] != DBNull.Value)
            {
                entity.Buyer_Account_No = row["Buyer_Account_No"].ToString();
            }
            if (row["Buyer_Account_Name"] != DBNull.Value)
            {
                entity.Buyer_Account_Name = row["Buyer_Account_Name"].ToString();
            }
            if (row["Certificate_Type"] != DBNull.Value)
            {
                entity.Certificate_Type = row["Certificate_Type"].ToString();
            }
            if (row["Certificate_No"] != DBNull.Value)
            {
                entity.Certificate_No = row["Certificate_No"].ToString();
            }
            if (row["Bank_Code"] != DBNull.Value)
            {
                entity.Bank_Code = row["Bank_Code"].ToString();
            }
            if (row["Bank_Name"] != DBNull.Value)
            {
                entity.Bank_Name = row["Bank_Name"].ToString();
            }
            if (row["Bank_Card_Type"] != DBNull.Value)
            {
                entity.Bank_Card_Type = row["Bank_Card_Type"].ToString();
            }
            if (row["Pay_Type_Desc"] != DBNull.Value)
            {
                entity.Pay_Type_Desc = row["Pay_Type_Desc"].ToString();
            }
            if (row["Product_Desc"] != DBNull.Value)
            {
                entity.Product_Desc = row["Product_Desc"].ToString();
            }
            // The date and amount conversions run only after the DBNull test; for example, a NULL
            // Refund_Date leaves entity.Refund_Date at its initial value.
            if (row["Request_Refund_Date"] != DBNull.Value)
            {
                entity.Request_Refund_Date = Convert.ToDateTime(row["Request_Refund_Date"]);
            }
            if (row["Request_Refund_Amount"] != DBNull.Value)
            {
                entity.Request_Refund_Amount = Convert.ToDecimal(row["Request_Refund_Amount"]);
            }
            if (row["Request_Refund_Reason"] != DBNull.Value)
            {
                entity.Request_Refund_Reason = row["Request_Refund_Reason"].ToString();
            }
            if (row["Notify_ID"] != DBNull.Value)
            {
                entity.Notify_ID = row["Notify_ID"].ToString();
            }
            if (row["Notify_Time"] != DBNull.Value)
            {
                entity.Notify_Time = row["Notify_Time"].ToString();
            }
            if (row["Notify_Type"] != DBNull.Value)
            {
                entity.Notify_Type = row["Notify_Type"].ToString();
            }
            if (row["Refund_Status"] != DBNull.Value)
            {
                entity.Refund_Status = row["Refund_Status"].ToString();
            }
            if (row["Refund_Result"] != DBNull.Value)
            {
                entity.Refund_Result = row["Refund_Result"].ToString();
            }
            if (row["Refund_Date"] != DBNull.Value)
            {
                entity.Refund_Date = Convert.ToDateTime(row["Refund_Date"]);
            }
            if (row["Refund_Amount"] != DBNull.Value)
            {
                entity.Refund_Amount = Convert.ToDecimal(row["Refund_Amount"]);
            }
            if (row["Biz_ProcessResult"] != DBNull.Value)
            {
                entity.Biz_ProcessResult = row["Biz_ProcessResult"].ToString();
            }
            if (row["BizTransaction_Type"] != DBNull.Value)
            {
                entity.BizTransaction_Type = row["BizTransaction_Type"].ToString();
            }
            if (row["Shop_Code"] != DBNull.Value)
            {
                entity.Shop_Code = row["Shop_Code"].ToString();
            }
            if (row["Shop_Name"] != DBNull.Value)
            {
                entity.Shop_Name = row["Shop_Name"].ToString();
            }
            if (row["Operator_Code"] != DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }

            return entity;
        }
        #endregion

        #region ADD: 得到退款金额合计数
        /// <summary>
        /// Sums Request_Refund_Amount, not Refund_Amount, over rows matching sqlFilter, using the
        /// same filter rules and WHERE handling as GetDataListCnt. The total is returned through
        /// the out parameter. For example, two matching rows requesting 12.50 and 7.50 give 20.00.
        /// </summary>
        public void GetTotalCharges(String sqlFilter, out decimal totalCharges)
        {
            // Set before the try so the out parameter already holds 0 when no row or a NULL sum
            // comes back.
            totalCharges = 0.0M;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                String sqlFilterUpper = sqlFilter.ToUpper().Trim();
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
                string sql = SQL_GET_TOTALCHARGES + " " + sqlFilter;

                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, sql);
                // SUM over no matching rows still returns one row, holding NULL, which arrives as
                // DBNull; that case leaves totalCharges at 0.
                if (dr.Read() && dr["TotalCharges"] != null && dr["TotalCharges"] != DBNull.Value)
                {
                    totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion

        #region ADD: 退款完成
        ///<summary>
        /// 退款完成
        ///</summary>
        ///<param name="refundTradeNo">退款交易号</param>
        ///<param name="platformTradeNo">支付平台交易号</param>
        ///<param name="refundDate">退款日期</param>
        ///<param name="refundResult">退款结果描述</param>
        ///<param name="refundAmount">退款金额</param>
        ///<param name="notifyID">通知ID</param>
        ///<param name="notifyTime">通知时间</param>
        ///<param name="notifyType">通知类型</param>
        public bool RefundFinish(string refundTradeNo, string platformTradeNo, DateTime refundDate, string refundResult, decimal refundAmount, string notifyID, string notifyTime, string notifyType)
        {
            try
            {
                // Marks the refund found by refundTradeNo as complete. Refund_Status is always set
                // to RefundComplete in its numeric "d" form, along with the platform trade number,
                // notify fields, result text, refund date and refunded amount, and no other column
                // changes. Returns false when no row has that refund trade number; if several rows
                // share it, all of them are updated.
                this.parms = new SqlParameter[]{
                     SQLHelper.MakeInParam("@Refund_Trade_No",SqlDbType.VarChar,refundTradeNo),
                     SQLHelper.MakeInParam("@PaymentPlat_Trade_No",SqlDbType.VarChar,platformTradeNo),
                     SQLHelper.MakeInParam("@Notify_ID",SqlDbType.VarChar,notifyID),
				     SQLHelper.MakeInParam("@Notify_Time",SqlDbType.VarChar,notifyTime),
				     SQLHelper.MakeInParam("@Notify_Type",SqlDbType.VarChar,notifyType),
				     SQLHelper.MakeInParam("@Refund_Status",SqlDbType.VarChar, PRINENOR.Modules.Payonline.Core.Enums.PayonlineRefund.RefundStatus.RefundComplete.ToString("d")),
				     SQLHelper.MakeInParam("@Refund_Result",SqlDbType.VarChar,refundResult),
				     SQLHelper.MakeInParam("@Refund_Date",SqlDbType.DateTime,refundDate),
				     SQLHelper.MakeInParam("@Refund_Amount",SqlDbType.Decimal,refundAmount)
                };
                // SQL_REFUND_FINISH is declared below this method, but all field initializers run
                // when the object is constructed, so the string is set before any call.
                int rows = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_REFUND_FINISH, parms);
                return (rows > 0) ? true : false;

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefund.RefundFinish(...):" + ex.Message);
            }
        }

        private string SQL_REFUND_FINISH = @"UPDATE " + Tb_Prefix + @"Payonline_Refunds SET PaymentPlat_Trade_No=@PaymentPlat_Trade_No,Notify_ID=@Notify_ID,Notify_Time=@Notify_Time,Notify_Type=@Notify_Type,Refund_Status=@Refund_Status,Refund_Result=@Refund_Result,Refund_Date=@Refund_Date,Refund_Amount=@Refund_Amount WHERE Refund_Trade_No=@Refund_Trade_No";

        #endregion
    }
}
