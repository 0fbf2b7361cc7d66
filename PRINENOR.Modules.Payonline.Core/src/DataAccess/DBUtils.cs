/*
 * Static helpers that run raw SQL text through SQLHelper, either on a connection built from
 * DBConfig.ConnectionString or inside a transaction the caller supplies. Each pair of overloads
 * differs only in where the connection comes from; with a transaction, the caller owns commit,
 * rollback and disposal. GetMaxValue reads the highest numeric value of a zero-padded string
 * serial column and can return the next value for new keys.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
    /// <summary>
    /// 数据库专用工具类
    /// </summary>
    public class DBUtils
    {
        /// <summary>
        /// 执行SQL语句，返回第一行第一列的值
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static int ExecuteCount(string cmdText)
        {
            // The first cell of the first row must be a boxed int, as with COUNT(*). A null result
            // or another numeric type such as bigint makes this unboxing cast throw.
            return (int)SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
            
        }

        /// <summary>
        /// 执行SQL语句，返回第一行第一列的值
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {
            // Same cast rule as the other overload, but it runs on the transaction's connection,
            // so it sees that transaction's uncommitted changes.
            return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, cmdText);
            
        }

        /// <summary>
        /// 执行SQL语句，返回DataSet结果集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 执行SQL语句，返回DataSet结果集
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(string cmdText,SqlTransaction trans)
        {
            return SQLHelper.ExecuteDataset(trans, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数
        /// </summary>
        /// <param name="cmdText"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText)
        {
            // Returns SQLHelper's affected-row count. For a batch of statements, SQL Server
            // reports the total for the whole batch.
            return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 执行SQL语句，返回受影响的行数
        /// </summary>
        /// <param name="cmdText"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string cmdText, SqlTransaction trans)
        {
            return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText);
        }

        /// <summary>
        /// 功能：获取某表当前流水号键值的最大值
        /// 说明：流水号键值字段格式必须给定格式，如下：
        /// 0000000001  0000000002  0000000003  ... 00000000N(字符串)
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="colName">列名</param>
        /// <param name="autoGetNextValue">是否获取下一个键值</param>
        /// <returns>流水号最大值</returns>
        public static int GetMaxValue(string tableName, string colName,bool autoGetNextValue)
        {
            
            int i = 0;
            // CAST to INT makes "0000000010" compare as 10 instead of sorting as text. Any
            // non-numeric value in the column makes the query fail. tableName and colName are
            // inserted verbatim.
            string strSql = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            object maxValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, strSql);
			// An empty table, or a column that is all NULL, yields DBNull, so i stays 0.
			if (maxValue != null && maxValue != System.DBNull.Value)
			{
				if(autoGetNextValue)
				{
					i = int.Parse(maxValue.ToString()) + 1; 
				}
				else
				{
					i = int.Parse(maxValue.ToString());
				}
			}
			// A worked case: max "0000000007" gives 8 with autoGetNextValue and 7 without. An
			// empty table gives 1 with it and 0 without.
			if (i == 0)
			{
				if(autoGetNextValue)
				{
					//当前记录为空
					i = 1;
				}
			}
			return i;			
        }

        /// <summary>
        /// 功能：获取某表当前流水号键值的最大值
        /// 获取条件范围内的
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="colName">列名</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="autoGetNextValue">是否获取下一个键值</param>
        /// <returns>流水号最大值</returns>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            int i = 0;
            string strSql = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is appended verbatim after WHERE. A null or empty filter gives the
                // unfiltered maximum over the whole table, the same as the other overload.
                strSql += " WHERE " + sqlFilter;
            }

            object maxValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, strSql);
            if (maxValue != null && maxValue != System.DBNull.Value)
            {
                if (autoGetNextValue)
                {
                    i = int.Parse(maxValue.ToString()) + 1;
                }
                else
                {
                    i = int.Parse(maxValue.ToString());
                }
            }
            // The same empty-result rule applies within the filtered range: the first key is 1
            // when asking for the next value, otherwise 0.
            if (i == 0)
            {
                if (autoGetNextValue)
                {
                    //当前记录为空
                    i = 1;
                }
            }
            return i;
        }
    }
}
