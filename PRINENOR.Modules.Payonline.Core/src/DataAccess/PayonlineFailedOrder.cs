/*
 * Reads and writes rows of the Payonline_Failed_Orders table, whose name is prefixed with
 * DBConfig.Tb_Prefix, through SQLHelper. Insert, DeleteByOrderNo, UpdateLastPayInfo and
 * ExistsByOrderNo run inside a SqlTransaction the caller supplies, so a check, an insert or retry
 * update and a delete can share one unit of work. The single-row reads and list queries open their
 * own connection from a connection string. FillEntity and GetParameters map between the table's
 * columns and PayonlineFailedOrderInfo. The instance field parms is overwritten by Insert and
 * UpdateLastPayInfo and is sent unchanged by the unpaged GetDataList, and every failure is
 * rethrown as a plain Exception whose message starts with an operation label.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
    /// <summary>
    /// Data access for failed online payment orders; it inherits ConnectionString from DAOBase,
    /// which the count and paged queries use instead of DBConfig.ConnectionString.
    /// </summary>
    public class PayonlineFailedOrder : DAOBase
    {
        private const string CODE_PATH = "DAL.PayonlineFailedOrder.";
        /// <summary>
        /// Read once when the type is initialised; every SQL text below is concatenated from it
        /// when an instance is constructed, so a later change to DBConfig.Tb_Prefix does not reach
        /// the texts.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Kept per instance: Insert and UpdateLastPayInfo store their parameters here and the
        /// unpaged GetDataList sends whatever it holds, so calls on one instance from several
        /// threads overwrite each other's value.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入一条数据
        /// </summary>
        /// <returns></returns>        
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Payonline_Failed_Orders(Order_No,Payment_Interface_ID,Payment_Interface_Name,Seller_ID,PaymentPlat_Trade_No,Biz_Type,Biz_No,CardNo,MemberID,Member_Name,MobileNo,Order_Charges,Order_Create_Date,Last_Pay_Date,Pay_Try_Times,Failed_Reason)VALUES(@Order_No,@Payment_Interface_ID,@Payment_Interface_Name,@Seller_ID,@PaymentPlat_Trade_No,@Biz_Type,@Biz_No,@CardNo,@MemberID,@Member_Name,@MobileNo,@Order_Charges,@Order_Create_Date,@Last_Pay_Date,@Pay_Try_Times,@Failed_Reason)";
        /// <summary>
        /// Returns true when a row was inserted; nothing here prevents two rows with the same
        /// Order_No, and ExistsByOrderNo in the same transaction can check first.
        /// </summary>
        public bool Insert(PayonlineFailedOrderInfo entity, SqlTransaction trans)
        {

            try
            {
                parms = this.GetParameters(entity);
                // ExecuteNonQuery returns the affected row count, and an INSERT with one VALUES
                // row gives 1 on success, so the result is true.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                // The original exception is not attached as an inner exception; only its message
                // survives, after the operation label.
                throw new Exception("DAL.PayonlineFailedOrder.Insert(...):" + e.Message);
            }
        }

       /// <summary>
        /// 根据订单号删除一条数据
       /// </summary>
       /// <param name="orderNo"></param>
       /// <returns></returns>
        private string SQL_DELETE_BY_ORDERNO = @"DELETE FROM " + Tb_Prefix + "Payonline_Failed_Orders WHERE Order_No=@Order_No";
        /// <summary>
        /// Removes every row with this order number, so duplicates all go at once; returns false
        /// when none matched, which is not treated as an error.
        /// </summary>
        public bool DeleteByOrderNo(string orderNo, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,orderNo)};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_ORDERNO, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.DeleteByOrderNo(...):" + e.Message);
            }
        }

       /// <summary>
       /// 更新最后一次的支付信息
       /// </summary>
       /// <param name="orderNo"></param>
       /// <param name="lastPayDate"></param>
       /// <param name="failedReason"></param>
       /// <param name="trans"></param>
       /// <returns></returns>
        private string SQL_UPDATE_LASTPAYINFO = @"UPDATE " + Tb_Prefix + "Payonline_Failed_Orders SET Last_Pay_Date=@Last_Pay_Date,Pay_Try_Times=Pay_Try_Times + 1,Failed_Reason=@Failed_Reason WHERE Order_No=@Order_No";
        /// <summary>
        /// The database adds one to Pay_Try_Times in the same statement, so a row at 2 tries
        /// becomes 3 without a prior read; when no row has this order number it returns false and
        /// inserts nothing.
        /// </summary>
        public bool UpdateLastPayInfo(string orderNo,DateTime lastPayDate,string failedReason, SqlTransaction trans)
        {
            try
            {
                // Assigns the shared parms field, not a local, so after this call the unpaged
                // GetDataList sends these three parameters.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,orderNo),
                    SQLHelper.MakeInParam("@Last_Pay_Date",SqlDbType.DateTime,lastPayDate),
                    SQLHelper.MakeInParam("@Failed_Reason",SqlDbType.VarChar,failedReason)
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_LASTPAYINFO, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.UpdateLastPayInfo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 订单号是否存在
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        private string SQL_EXISTS_BY_ORDERNO = @"SELECT * FROM " + Tb_Prefix + "Payonline_Failed_Orders WHERE Order_No=@Order_No";
        /// <summary>
        /// Reads through the caller's transaction, so a row inserted earlier in the same
        /// uncommitted transaction is seen; true as soon as one row comes back, whatever it holds.
        /// </summary>
        public bool ExistsByOrderNo(string orderNo, SqlTransaction trans)
        {
            bool retVal = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,orderNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_EXISTS_BY_ORDERNO, parms);
                if (dr.Read())
                {
                    retVal = true;
                }
                // The reader has to be closed before another command runs on the transaction's
                // connection; unless that connection allows multiple active result sets, an open
                // reader makes the next command fail.
                dr.Close();
                return retVal;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.ExistsByOrderNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据ID查询一条数据
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Payonline_Failed_Orders WHERE RID=@RID";
        /// <summary>
        /// Looks up by RID on a fresh connection outside any transaction; when no row matches, the
        /// entity is returned just as it was constructed, never null.
        /// </summary>
        public PayonlineFailedOrderInfo GetEntity(int rID)
        {
            PayonlineFailedOrderInfo entity = new PayonlineFailedOrderInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                    FillEntity(entity, dr);
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据订单号查询一条数据
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        private string SQL_GETENTITY_BYORDERNO = @"SELECT * FROM " + Tb_Prefix + "Payonline_Failed_Orders WHERE Order_No=@Order_No";
        /// <summary>
        /// When several rows share the order number only the first row the reader returns is
        /// mapped, and with no ORDER BY which one that is isn't fixed; no match gives the freshly
        /// constructed entity, as in GetEntity.
        /// </summary>
        public PayonlineFailedOrderInfo GetEntityByOrderNo(string orderNo)
        {
            PayonlineFailedOrderInfo entity = new PayonlineFailedOrderInfo();

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,orderNo)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BYORDERNO, parms);

                if (dr.Read())
                    FillEntity(entity, dr);

                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetEntityByLogSeqNo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 把DataReader中的值赋给实体
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(PayonlineFailedOrderInfo entity, SqlDataReader dr)
        {
            // Text columns holding NULL come back as DBNull, whose ToString gives an empty string,
            // but Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull, so a NULL in RID,
            // Order_Charges, either date or Pay_Try_Times makes the read fail.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Order_No = dr["Order_No"].ToString();
            entity.Payment_Interface_ID = dr["Payment_Interface_ID"].ToString();
            entity.Payment_Interface_Name = dr["Payment_Interface_Name"].ToString();
            entity.Seller_ID = dr["Seller_ID"].ToString();
            entity.PaymentPlat_Trade_No = dr["PaymentPlat_Trade_No"].ToString();
            entity.Biz_Type = dr["Biz_Type"].ToString();
            entity.Biz_No = dr["Biz_No"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Member_Name = dr["Member_Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Order_Charges = Convert.ToDecimal(dr["Order_Charges"]);
            entity.Order_Create_Date = Convert.ToDateTime(dr["Order_Create_Date"]);
            entity.Last_Pay_Date = Convert.ToDateTime(dr["Last_Pay_Date"]);
            entity.Pay_Try_Times =Convert.ToInt32( dr["Pay_Try_Times"]);
            entity.Failed_Reason = dr["Failed_Reason"].ToString();
        }

        

        /// <summary>
        /// 根据查询条件及排序条件查询数据列表
        /// </summary>
        /// <param name="sqlFilter">sql语句条件（自动拼接where条件关键字）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Payonline_Failed_Orders";
        /// <summary>
        /// Concatenates sqlFilter and orderBy as raw SQL; for example filter "Biz_Type='A'" with
        /// orderBy "RID DESC" gives SELECT * FROM &lt;prefix&gt;Payonline_Failed_Orders WHERE 1=1
        /// AND Biz_Type='A' ORDER BY RID DESC.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Uppercasing and trimming serve only the prefix check, so " where x=1" is rejected;
            // the check looks at leading letters, so a filter that opens with a column name
            // starting with AND, such as "And_Flag=1", is rejected too.
            string sqlFilter_Upper = sqlFilter.ToUpper().Trim();
            if (sqlFilter_Upper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilter_Upper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sql = this.SQL_GETLIST;
            // The 1=1 term lets the caller's filter always be joined with AND; a null or empty
            // filter adds no WHERE clause at all.
            if (!string.IsNullOrEmpty(sqlFilter))
                sql += " WHERE 1=1 AND " + sqlFilter;
            if (!string.IsNullOrEmpty(orderBy))
                sql += " ORDER BY " + orderBy;
            try
            {
                // Returns only the first table of the DataSet; the parameters sent are the ones
                // left in the shared parms field, not any built in this method.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, this.parms).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据查询条件及排序条件查询数据列表（分页）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql语句条件（自动拼接where条件关键字）</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Paging happens in the stored procedure named by PRO_GETLIST, which receives the table
        /// name, RID as key field, the raw filter with no WHERE added, the order text, and the page
        /// index and size.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilter_Upper = sqlFilter.ToUpper().Trim();
            if (sqlFilter_Upper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilter_Upper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            SqlParameter[] parms ={
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Payonline_Failed_Orders"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};

            try
            {
                // Uses the inherited connection string, while the unpaged overload uses
                // DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(base.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据查询条件得到列表行数
        /// </summary>
        /// <param name="sqlFilter">sql语句条件（自动拼接where条件关键字）</param>
        /// <returns></returns>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + "Payonline_Failed_Orders";
        /// <summary>
        /// Builds SELECT COUNT(*) FROM &lt;prefix&gt;Payonline_Failed_Orders WHERE &lt;filter&gt;;
        /// with no filter the text ends in a space and counts every row. The prefix checks throw
        /// inside the try, so they reach the caller wrapped with this method's label.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilter_Upper = sqlFilter.ToUpper().Trim();
                if (sqlFilter_Upper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilter_Upper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) yields an int in SQL Server, so ExecuteScalar's boxed result unboxes
                // straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetDataListCnt(...):" + e.Message);
            }
        }


         /// <summary>
        /// 根据查询条件总的订单金额
        /// </summary>
        /// <param name="sqlFilter">sql语句条件（自动拼接where条件关键字）</param>
        /// <returns></returns>
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Order_Charges) as TotalCharges FROM " + Tb_Prefix + "Payonline_Failed_Orders";
        /// <summary>
        /// The total is passed out rather than returned and starts at 0; SUM over no matching rows
        /// yields NULL, read as DBNull, so a filter that matches nothing leaves totalCharges at 0
        /// instead of failing in Convert.ToDecimal.
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            totalCharges = 0.0m;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilter_Upper = sqlFilter.ToUpper().Trim();
                if (sqlFilter_Upper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilter_Upper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                    sqlFilter = "WHERE " + sqlFilter;
                string sql = this.SQL_GET_TOTALCHARGES + " " + sqlFilter;
                // Runs on its own connection from DBConfig.ConnectionString, not on the inherited
                // ConnectionString that GetDataListCnt uses.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    if (dr["TotalCharges"] != null && dr["TotalCharges"] != DBNull.Value)
                    {
                        totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                    }
                }
                dr.Close();
            }
            catch (Exception e)
            {
                throw new Exception("DAL.PayonlineFailedOrder.GetTotalCharges(...):" + e.Message);
            }
        }


        /// <summary>
        /// Maps every entity property to a parameter named after its column, so SQL_INSERT's
        /// placeholders and these names must stay in step; a placeholder with no matching parameter
        /// here fails when the statement runs.
        /// </summary>
        private SqlParameter[] GetParameters(PayonlineFailedOrderInfo entity)
        {
            SqlParameter[] parms = {
                  SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID)
                , SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,entity.Order_No)
                , SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID)
                , SQLHelper.MakeInParam("@Payment_Interface_Name",SqlDbType.VarChar,entity.Payment_Interface_Name)
                , SQLHelper.MakeInParam("@Seller_ID",SqlDbType.VarChar,entity.Seller_ID)
                , SQLHelper.MakeInParam("@PaymentPlat_Trade_No",SqlDbType.VarChar,entity.PaymentPlat_Trade_No)
                , SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type)
                , SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,entity.Biz_No)
                , SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo)
                , SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID)
                , SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name)
                , SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo)
                , SQLHelper.MakeInParam("@Order_Charges",SqlDbType.Decimal,entity.Order_Charges)
                , SQLHelper.MakeInParam("@Order_Create_Date",SqlDbType.DateTime,entity.Order_Create_Date)
                , SQLHelper.MakeInParam("@Last_Pay_Date",SqlDbType.DateTime,entity.Last_Pay_Date)
                , SQLHelper.MakeInParam("@Pay_Try_Times",SqlDbType.Int, entity.Pay_Try_Times)
                , SQLHelper.MakeInParam("@Failed_Reason",SqlDbType.VarChar,entity.Failed_Reason)
            };
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
            return parms;
        }
    }
}
