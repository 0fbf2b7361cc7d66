/*
 * Reads and updates the shop's order tables. It looks up an order's ID by order number, marks an
 * order paid, and writes payment and operation log rows inside a transaction the caller supplies.
 * It also lists orders and order items from filter and sort text. Every table name is built from
 * DBConfig.Tb_Prefix when an instance is created. The three write methods have no try/catch and
 * return true only when at least one row was affected; the read methods wrap any error in a new
 * Exception whose message starts with the method's name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Core.DataAccess.Sale
{
    /// <summary>
    /// 商城订单 数据访问
    /// </summary>
    public partial class Order
    {
        /// <summary>
        /// Static, so it already holds the prefix when the instance SQL fields below concatenate
        /// it; for example a prefix X_ gives the table X_Shop_Orders.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_GETENTITY_BY_ORDERNO = "SELECT * FROM " + Tb_Prefix + "Shop_Orders WHERE Order_No=@Order_No";

        // 只有未支付的订单才置为已支付
        private string SQL_PAY = "UPDATE " + Tb_Prefix + "Shop_Orders SET Is_Payed='1',Payed_Date=@Pay_Date,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Payment_Interface_ID=@Payment_Interface_ID"
            + " WHERE Order_ID=@Order_ID AND Is_Payed='0'";

        // 支付记录：金额为订单的应付金额
        private string SQL_INSERT_PAYLOG = "INSERT INTO " + Tb_Prefix + "Shop_Order_PayLogs(Order_ID,PayType_Code,PayType_Name,Pay_Amount,Pay_Date)"
            + " SELECT Order_ID,@PayType_Code,@PayType_Name,Order_Charges,@Pay_Date FROM " + Tb_Prefix + "Shop_Orders WHERE Order_ID=@Order_ID";

        private string SQL_INSERT_OPRLOG = "INSERT INTO " + Tb_Prefix + "Shop_OrderOprLogs(Order_ID,Operator_Type,Operator_Code,Operator_Name,Opr_Date,Opr_Desc)"
            + "VALUES(@Order_ID,@Operator_Type,@Operator_Code,@Operator_Name,@Opr_Date,@Opr_Desc)";

        /// <summary>
        /// Only Order_ID is copied, and only from the first matching row; when no order has that
        /// number a new OrderInfo is still returned, so callers check Order_ID rather than null.
        /// </summary>
        public OrderInfo GetEntity(string orderNo)
        {
            try
            {
                DataTable dt = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_ORDERNO,
                    SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo)).Tables[0];
                OrderInfo entity = new OrderInfo();
                if (dt.Rows.Count > 0)
                    entity.Order_ID = Convert.ToInt32(dt.Rows[0]["Order_ID"]);
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception("DAL.Sale.Order.GetEntity(...):" + e.Message);
            }
        }

        public bool Pay(int orderID, DateTime payDate, string payTypeCode, string payTypeName, string paymentInterfaceID, SqlTransaction trans)
        {
            // The UPDATE also requires Is_Payed='0', so a second call for the same order, or an
            // unknown orderID, changes no rows and returns false; the change commits or rolls back
            // with trans, which the caller owns.
            return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_PAY,
                SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID),
                SQLHelper.MakeInParam("@Pay_Date", SqlDbType.DateTime, payDate),
                SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, payTypeCode),
                SQLHelper.MakeInParam("@PayType_Name", SqlDbType.VarChar, payTypeName),
                SQLHelper.MakeInParam("@Payment_Interface_ID", SqlDbType.VarChar, paymentInterfaceID)) > 0;
        }

        public bool InsertPayLog(int orderID, DateTime payDate, string payTypeCode, string payTypeName, SqlTransaction trans)
        {
            // The amount is not passed in: INSERT ... SELECT copies the order's Order_Charges; if
            // orderID matches no order nothing is inserted and the result is false.
            return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_PAYLOG,
                SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID),
                SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar, payTypeCode),
                SQLHelper.MakeInParam("@PayType_Name", SqlDbType.VarChar, payTypeName),
                SQLHelper.MakeInParam("@Pay_Date", SqlDbType.DateTime, payDate)) > 0;
        }

        public bool InsertOprLog(int orderID, string operatorType, string operatorCode, string operatorName, DateTime oprDate, string oprDesc, SqlTransaction trans)
        {
            // Inserts one operation-log row inside trans and returns true when a row was written.
            return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT_OPRLOG,
                SQLHelper.MakeInParam("@Order_ID", SqlDbType.Int, orderID),
                SQLHelper.MakeInParam("@Operator_Type", SqlDbType.VarChar, operatorType),
                SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, operatorCode),
                SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operatorName),
                SQLHelper.MakeInParam("@Opr_Date", SqlDbType.DateTime, oprDate),
                SQLHelper.MakeInParam("@Opr_Desc", SqlDbType.VarChar, oprDesc)) > 0;
        }

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Shop_Orders";
        private string SQL_GET_ITEMLIST = "SELECT * FROM " + Tb_Prefix + "Shop_Order_Items";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // sqlFilter goes after WHERE as raw SQL text, so it must be a complete condition
                // with its own quoting; a null or empty filter counts every order.
                string sql = SQL_GETLIST_CNT + (string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter);
                return Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql));
            }
            catch (Exception e)
            {
                throw new Exception("DAL.Sale.Order.GetDataListCnt(...):" + e.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is left to the stored procedure named by PRO_GETLIST, given the table,
                // Order_ID as key field, the filter (null sent as empty) and the sort text; only
                // the first result table is returned.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST,
                    SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Shop_Orders"),
                    SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter ?? string.Empty),
                    SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Order_ID"),
                    SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                    SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                    SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.Sale.Order.GetDataList(...):" + e.Message);
            }
        }

        public DataTable GetOrderItemDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Each clause is added only when its text is non-empty; filter Order_ID=5 with
                // order Order_ID DESC gives SELECT * FROM ...Shop_Order_Items WHERE Order_ID=5
                // ORDER BY Order_ID DESC.
                string sql = SQL_GET_ITEMLIST + (string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter)
                    + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception("DAL.Sale.Order.GetOrderItemDataList(...):" + e.Message);
            }
        }
    }
}
