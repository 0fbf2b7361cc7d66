/*
 * Lists rows of the prefixed Payment_Interfaces table as a DataTable, the only operation here. The
 * caller's filter must be bare condition text that does not start with WHERE or AND. It is
 * appended after WHERE 1=1 AND, followed by an optional ORDER BY. A null or empty filter returns
 * every row, and database errors are rethrown with the method path in front of the message.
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
    public class PaymentInterface : DAOBase
    {
        private const string CODE_PATH = "DAL.PaymentInterface.";
        private SqlParameter[] parms;
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQL语句定义
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Payment_Interfaces";
        #endregion
        /// <summary>
        /// 获取记录列表的数据表(SqlFilter、OrderBy)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on the trimmed, upper-case text, so leading spaces or lower case do
            // not get past it.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PaymentInterface.GetDataList(...):" + ex.Message);
            }
        }
    }
}
