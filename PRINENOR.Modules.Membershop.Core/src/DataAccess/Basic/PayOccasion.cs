/*
 * Reads and writes SQL Server data for pay occasions and for the link rows in ThePayments, which
 * tie an occasion code to a payment type code. GetDataList gets one page through the Pager201301
 * stored procedure. The count and the joined payment list are built as text SQL by adding a bare
 * filter condition and, for the list, an ORDER BY. Every table and procedure name carries the
 * configured prefix. AddPayment and DeletePayment use parameterised statements and report whether
 * a row changed. Database errors are rethrown as an Exception whose message starts with the
 * method's name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    public class PayOccasion : DAOBase
    {
        private const string CODE_PATH = "DAL.PayOccasion.";
        /// <summary>
        /// AddPayment and DeletePayment both store their parameter array in this one field, so each
        /// call replaces the array the previous call left here.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// This is static, so it is read from DBConfig once, and every SQL string below is built
        /// from it when an instance is created.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL语句定义

        /// <summary>
        /// 查询记录列表SQL
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "PayOccasions";
        /// <summary>
        /// 查询记录列表记录数SQL
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "PayOccasions";
        /// <summary>
        /// This is the paging stored procedure. GetDataList passes it the table name, the key
        /// column, the filter, the order and the page values.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// 查询支付列表SQL
        /// </summary>
        private string SQL_GET_PAYMENTS_LIST = "SELECT * FROM(SELECT thePayments.RID,thePayments.PayOccasion_Code,payments.* FROM " + Tb_Prefix + "ThePayments thePayments INNER JOIN " + Tb_Prefix + "Payments payments on thePayments.PayType_Code=payments.PayType_Code) AS T";
        /// <summary>
        /// 插入支付表一列SQL
        /// </summary>
        private string SQL_ADD_PAYMENT = "INSERT INTO " + Tb_Prefix + "ThePayments(PayOccasion_Code,PayType_Code)VALUES(@PayOccasion_Code,@PayType_Code)";

        /// <summary>
        /// 删除支付表一列SQL
        /// </summary>
        private string SQL_DELETE_PAYMENT = "DELETE FROM " + Tb_Prefix + "ThePayments WHERE RID=@RID";
        #endregion
        #region 辅助方法
        /// <summary>
        /// 获取记录列表的数据表:用存储过程实现
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no filter at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Callers pass a bare condition such as "Status='1'". The text is upper-cased and
            // trimmed before the check, so " where ..." or "And ..." is rejected in any case.
            // These throws sit outside the try, so they reach the caller without the method
            // prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The filter goes to the procedure without a WHERE keyword. PayOccasion_Code is named
            // as the key column, and orderBy is passed on unchanged, even when it is null.
            SqlParameter[] parms = new SqlParameter[] 
            {
                            SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "PayOccasions")
                            , SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter)
                            , SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "PayOccasion_Code")
                            , SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy)
                            , SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage)
                            , SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
             };
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                // Only the first result table of the procedure is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception; the original exception is
                // not attached as an inner exception.
                throw new Exception("DAL.PayOccasion.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取记录列表的记录数量(SqlFilter)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the filter checks run inside the try, so their exceptions come out prefixed
            // with "DAL.PayOccasion.GetDataListCnt(...):".
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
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
                    // For example, the filter "Status='1'" gives "SELECT COUNT(*) FROM
                    // <prefix>PayOccasions WHERE Status='1'". An empty filter leaves only a
                    // trailing space after the table name.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, which matches the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayOccasion.GetDataListCnt(...):" + ex.Message);
            }
        }
       

        /// <summary>
        /// 获取记录列表的数据表(SqlFilter、OrderBy)
        /// </summary>
        public DataTable GetPaymentsDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The base query joins each ThePayments link to its Payments row by PayType_Code and
            // wraps the result as the derived table T. This lets the appended filter and order
            // name T's columns (RID, PayOccasion_Code and the Payments columns) without table
            // aliases.
            string strSql = SQL_GET_PAYMENTS_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The constant 1=1 lets the caller's condition follow an AND. For example, the
                // filter "PayOccasion_Code='A'" with orderBy "RID" gives "... AS T WHERE 1=1 AND
                // PayOccasion_Code='A' ORDER BY RID".
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                // This uses DBConfig.ConnectionString directly, while GetDataList and
                // GetDataListCnt use the inherited ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayOccasion.GetPaymentsDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 插入支付表一列
        /// </summary>
        public bool AddPayment(string payOccasion_Code,string payType_Code)
        {
            try
            {
                parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@PayOccasion_Code", SqlDbType.VarChar,payOccasion_Code),
                SQLHelper.MakeInParam("@PayType_Code", SqlDbType.VarChar,payType_Code)  
                  };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_ADD_PAYMENT, parms);
                // Returns true when the insert changed at least one row. A database error does not
                // return false; it comes out as the wrapped exception.
                return (result > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayOccasion.AddPayment(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除支付记录
        /// </summary>
        public bool DeletePayment(int RID)
        {
            try
            {
                parms = new SqlParameter[]{ 
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID)
                 };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE_PAYMENT, parms);
                // Returns false when no link row has that RID.
                return (result > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayOccasion.DeletePayment(...):" + ex.Message);
            }
        }
        #endregion 辅助方法
    }
}
