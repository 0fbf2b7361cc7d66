/*
 * Lists rows of the prefixed Payment_Interfaces table through one method. It appends a
 * caller-supplied filter and sort to a fixed SELECT and returns the first DataTable. Failures come
 * back as a plain Exception prefixed with "DAL.PaymentInterface.GetDataList(...):".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    ///数据库访问类:PaymentInterface
    /// </summary>
    public class PaymentInterface:DAOBase
    {
        #region 常数变量定义
        /// <summary>
        /// 数据表前缀
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 数据存取代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.PaymentInterface.";

        #region 定义SQL语句常数

        string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Payment_Interfaces";

        #endregion

        private SqlParameter[] parms;
        #endregion

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的列表数据集
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The upper-cased, trimmed copy serves only the check, so "  Where ..." is rejected
            // too; the untouched filter is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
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
                // For example, filter "X=1" with orderBy "Y" gives "SELECT * FROM
                // <prefix>Payment_Interfaces WHERE 1=1 AND X=1 ORDER BY Y".
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
    }
}
