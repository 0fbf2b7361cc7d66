/*
 * Static helpers that run caller-built SQL text, plus GetMaxValue for finding the next integer
 * key. Each runner comes in two overloads: one uses the member database's configured connection
 * string and one runs on the caller's transaction. GetMaxValue always uses the configured
 * connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Core.Config;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    public class DBUtils
    {
        /// <summary>
        /// 执行记录个数统计
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        public static int ExecuteCount(string cmdText)
        {
            // The command must return a single int such as COUNT(*). A bigint or a null result
            // fails the unboxing cast.
            return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 执行记录个数统计
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        /// <param name="trans">SQL事务</param>
        public static int ExecuteCount(string cmdText, System.Data.SqlClient.SqlTransaction trans)
        {
            return (int)PRINENOR.Utils.SQLHelper.ExecuteScalar(trans, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        /// <param name="trans">SQL事务</param>
        public static DataSet ExecuteDataSet(string cmdText, System.Data.SqlClient.SqlTransaction trans)
        {
            return PRINENOR.Utils.SQLHelper.ExecuteDataset(trans, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 执行非查询
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        public static int ExecuteNonQuery(string cmdText)
        {
            // Returns the number of rows affected, as reported by the helper.
            return PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 执行非查询
        /// </summary>
        /// <param name="cmdText">SQL命令字符串</param>
        /// <param name="trans">SQL事务</param>
        public static int ExecuteNonQuery(string cmdText, System.Data.SqlClient.SqlTransaction trans)
        {
            return PRINENOR.Utils.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText);
        }
        /// <summary>
        /// 获取整型且是自增序列字段的当前最大值
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="colName">字段名</param>
        /// <param name="autoGetNextValue">是否自动取下一个整数值（ true：自动取下一个整数值， false：取当前的值 ）</param>
        /// <returns>当前最大值</returns>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            int result = 0;
            // CAST lets a character column that holds digits be compared as numbers. MAX ignores
            // NULL values and returns NULL on an empty table.
            string sql = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            // This read runs outside any transaction.
            object maxValue = PRINENOR.Utils.SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
            // DBNull means no rows matched, and result then stays 0.
            if (maxValue != null && maxValue != DBNull.Value)
            {
                if (autoGetNextValue)
                {
                    // For example, a maximum of 41 gives 42 here, or 41 when autoGetNextValue is
                    // false.
                    result = (int)maxValue + 1;
                }
                else
                {
                    result = (int)maxValue;
                }
            }
            // With autoGetNextValue, an empty table (or a maximum of -1) gives 1. Without it, an
            // empty table gives 0.
            if (result == 0)
            {
                if (autoGetNextValue)
                {
                    result = 1;
                }
            }
            return result;
        }
        /// <summary>
        /// 获取整型且是自增序列字段的当前最大值
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="colName">字段名</param>
        /// <param name="sqlFilter">条件查询语句</param>
        /// <param name="autoGetNextValue">是否自动取下一个整数值（ true：自动取下一个整数值， false：取当前的值 ）</param>
        /// <returns>当前最大值</returns>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            int result = 0;
            string sql = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // sqlFilter is a bare condition such as "Shop_Code='01'", with no WHERE.
                sql += " WHERE " + sqlFilter;
            }
            object maxValue = PRINENOR.Utils.SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
            if (maxValue != null && maxValue != DBNull.Value)
            {
                if (autoGetNextValue)
                {
                    result = (int)maxValue + 1;
                }
                else
                {
                    result = (int)maxValue;
                }
            }
            // This is the same fallback as in the first overload: an empty result becomes 1 when
            // the next value is requested.
            if (result == 0)
            {
                if (autoGetNextValue)
                {
                    result = 1;
                }
            }
            return result;
        }
    }
}
