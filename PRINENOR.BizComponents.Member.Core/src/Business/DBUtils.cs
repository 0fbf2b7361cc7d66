/*
 * Gives business code count, data-set, non-query and max-value database calls by forwarding each
 * one, with its arguments unchanged, to the same-named static method of the data-access DBUtils
 * class and returning that result. The class keeps no state, so connection handling, SQL execution
 * and error behaviour all come from the data-access layer. Callers that want several statements in
 * one unit of work pass the same SqlTransaction to the two-argument overloads.
 */
using System.Data.SqlClient;
using System.Data;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    public class DBUtils
    {
        const string CODE_PATH = "Core.DBUtils.";

        /// <summary>
        /// 执行count类型的查询
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static int ExecuteCount(string cmdText)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteCount(cmdText);
        }

        /// <summary>
        /// This overload only passes the transaction on, so committing or rolling it back stays
        /// with the caller that opened it.
        /// </summary>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteCount(cmdText, trans);
        }

        /// <summary>
        /// 执行查询，返回结果集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText);
        }
        public static DataSet ExecuteDataSet(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText, trans);
        }

        /// <summary>
        /// 执行非查询型的语句
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText);
        }
        public static int ExecuteNonQuery(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText, trans);
        }

        /// <summary>
        /// The table and column names and the flag are forwarded as given, so the data-access
        /// method decides what number comes back.
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, autoGetNextValue);
        }
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            return PRINENOR.BizComponents.Member.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, sqlFilter, autoGetNextValue);
        }
    }
}
