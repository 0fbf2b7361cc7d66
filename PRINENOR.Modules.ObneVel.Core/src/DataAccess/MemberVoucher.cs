/*
 * Reads issued vouchers joined with their type definitions, one row per voucher instance carrying
 * its type's name, face value and usage limits. All three queries share one SELECT template that
 * wraps the join in a derived table T, so callers filter and sort on T's column names without
 * table aliases. The filter is a bare condition: it is refused if it starts with WHERE or AND. It
 * is then put after a WHERE built here, sent as a parameter to the Pager201301 procedure, or used
 * inside a COUNT over the same template.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// 会员代金券 数据实例信息表 （代金券:同一个类型代金券每一张都是不同的代金券）		
    /// </summary>
    public class MemberVoucher : DAOBase
    {
        /// <summary>
        /// Prefixed to error messages; with the method text added in each catch the message reads
        /// "DAL.MemberVoucher.MemberVoucher.GetDataList(...):" followed by the database message.
        /// </summary>
        private const string CODE_PATH = "DAL.MemberVoucher.";

        /// <summary>
        /// Static, so it already holds its value when the instance field initializers below format
        /// it into the table and procedure names.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        // 得到所有记录的SQL模板
        private string SQL_GETLIST = string.Format(
            @"SELECT * FROM (SELECT dict.Voucher_Name,dict.Face_Value,dict.Limit_MaxUseTimes_PerDay,dict.Limit_MinConsumeAmount_PerBill,instance.*  FROM {0}Voucher_Dict dict INNER JOIN {0}Voucher_Instances instance ON dict.Voucher_Code=instance.Voucher_Code) AS T"
            , Tb_Prefix);

        // 记录总数的SQL模板
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";

        //列表分页存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";


        private SqlParameter[] parms;
       
        #region 列表

        /// <summary>
        /// 载入DataTable[sqlFilter过滤条件]
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null means no filter. The prefix checks run on the trimmed upper-case text, so " and
            // x=1" or "Where x=1" are refused as well.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sqlStr = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // 1=1 lets the filter always follow an AND. The filter lands outside the inner
                // join, so it must use T's column names, for example Voucher_Name or any
                // Voucher_Instances column.
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // The sort text goes in verbatim after the WHERE, so it is also written against
                // T's columns.
                sqlStr = sqlStr + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                // Only the text of the caught exception is carried into the new one; the original
                // exception object is not attached.
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 载入DataTable[sqlFilter过滤条件][分页]
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The parentheses turn the template into a derived-table expression, which the paging
            // procedure receives in place of a table name.
            string sqlStrPrefix = "(" + SQL_GETLIST + ")";

            // This local array hides the field of the same name. The filter is passed without
            // WHERE, VoucherNo is named as the key field, and page index and size go through
            // unchanged.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,sqlStrPrefix),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),            
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "VoucherNo"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),            
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)  
            };

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST,
                    parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 记录总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks sit inside the try, so a WHERE or AND prefix comes back wrapped
                // with the code path, unlike in the list methods.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // The formatted count query is written back into the field. On the first call {0}
                // becomes "(template) as t". No placeholder is left after that, so later calls on
                // the same instance format the text unchanged.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT,"("+SQL_GETLIST+") as t");
                string sqlStr = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, which is why the result can be unboxed straight to int.
                int val = (int)SQLHelper.ExecuteScalar(
                    ConnectionString, CommandType.Text, sqlStr);

                return val;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberVoucher.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
