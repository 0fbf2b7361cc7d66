/*
 * Reads the prefixed PayOccasions table page by page through the shared paging procedure and as a
 * filtered count, and lists the payment types linked to occasions by joining the ThePayments table
 * to Payments. Each method checks the caller's filter and rejects text beginning with WHERE or AND
 * before adding its own WHERE. Insert and delete statements for ThePayments links, bound by named
 * parameters, are declared beside the queries. Errors are rethrown as plain exceptions whose
 * message names the class and method.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using System.Data;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    public class PayOccasion : DAOBase
    {
        private const string CODE_PATH = "DAL.PayOccasion.";
        // 编号-获取数据列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "PayOccasions";

        // 获取表里数据个数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "PayOccasions";

        /// <summary>
        /// The join is wrapped in derived table T so an appended WHERE and ORDER BY can use output
        /// names such as PayOccasion_Code or RID without aliases; the inner join leaves out links
        /// whose PayType_Code has no Payments row.
        /// </summary>
        private string SQL_GET_PAYMENTS_LIST = "SELECT * FROM(SELECT thePayments.RID,thePayments.PayOccasion_Code,payments.* FROM " + Tb_Prefix + "ThePayments thePayments INNER JOIN " + Tb_Prefix + "Payments payments on thePayments.PayType_Code=payments.PayType_Code) AS T";

        // 编号-增加
        private string SQL_ADD_PAYMENT = "INSERT INTO " + Tb_Prefix + "ThePayments(PayOccasion_Code,PayType_Code)VALUES(@PayOccasion_Code,@PayType_Code)";

        // 默认，编号-删除
        private string SQL_DELETE_PAYMENT = "DELETE FROM " + Tb_Prefix + "ThePayments WHERE RID=@RID";


        /// <summary>
        /// Paging procedure shared with the other access classes; GetDataList passes it the table
        /// name and key field.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Declared after the fields that use it; that still works, since static fields are
        /// initialized before any instance field initializer runs.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// GetDataList declares a local array of the same name that shadows this field.
        /// </summary>
        private SqlParameter[] parms;


        /// <summary>
        /// 获取类别列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
            // The filter is passed as given, with no WHERE added; the key field is
            // PayOccasion_Code, and the call uses the inherited ConnectionString.
            SqlParameter[] parms={
                                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"PayOccasions"),
                                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"PayOccasion_Code"),
                                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                                 };
            try
            {
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception exp)
            {
                // The literal prefix is the same text as CODE_PATH.
                throw new Exception("DAL.PayOccasion.GetDataList(...):" + exp.Message);
            }
        }
        /// <summary>
        /// 获取数据列表表里数据个数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Validation runs inside the try, so its messages are rewrapped with the
            // DAL.PayOccasion prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as an int, which the cast unboxes; an empty filter leaves
                // only a trailing space after the table name.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.PayOccasion.GetDataListCnt(...):" + exp.Message);
            }

        }

        /// <summary>
        /// Filter PayOccasion_Code='A' with orderBy RID yields the derived-table query followed by
        /// WHERE 1=1 AND PayOccasion_Code='A' ORDER BY RID; a null filter lists every link.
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

            string sql = SQL_GET_PAYMENTS_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception exp)
            {
                throw new Exception("DAL.PayOccasion.GetPaymentsDataList(...):" + exp.Message);
            }
        }
    }
}
