using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public class DBUtils
    {
        /// <summary>
        /// Execute Count
        /// </summary> 
        /// <param name="cmdText">命令</param>
        /// <returns>结果</returns>
        public static int ExecuteCount(string cmdText)
        {
			return (int)SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// Execute Count
        /// </summary> 
        /// <param name="cmdText">命令</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {			
			return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, cmdText);
        }

        /// <summary>
        /// Execute DataSet
        /// </summary>
        /// <param name="cmdText">命令</param>
        /// <returns>结果</returns>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// Execute DataSet
        /// </summary>
        /// <param name="cmdText">命令</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public static DataSet ExecuteDataSet(string cmdText, SqlTransaction trans)
        {
            return SQLHelper.ExecuteDataset(trans, CommandType.Text, cmdText);
        }

        /// <summary>
        /// Execute NonQuery
        /// </summary>
        /// <param name="cmdText">命令</param>
        /// <returns>结果</returns>
        public static int ExecuteNonQuery(string cmdText)
        {
            return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }
        /// <summary>
        /// Execute NonQuery
        /// </summary>
        /// <param name="cmdText">命令</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public static int ExecuteNonQuery(string cmdText, SqlTransaction trans)
        {
            return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText);
        }
        /// <summary>
        /// Get the max value of the specify table's column
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="colName">列名</param>
        /// <param name="autoGetNextValue">true:get next value and db's data not change</param>
        /// <returns>结果</returns>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            int result = 0;
            string cmdText = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            object maxValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
            if (maxValue != null && maxValue != DBNull.Value)
            {
                if (autoGetNextValue)
                {
                    result = ((int)maxValue) + 1;
                }
                else
                {
                    result = (int)maxValue;
                }
            }
            if(result==0)
            {
                if (autoGetNextValue) 
                {
                    result = 1;
                }
            }
            return result;
        }
        /// <summary>
        /// Get the max value of the specify table's column
        /// </summary>
        ///<param name="tableName">表名</param>
        ///<param name="colName">列名</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="autoGetNextValue">true:get next value and db's data not change</param>
        /// <returns>结果</returns>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            int result = 0;
            string cmdText = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                cmdText += " WHERE " + sqlFilter;
            }
            object maxValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
            if (maxValue != null && maxValue != DBNull.Value)
            {
                if (autoGetNextValue)
                {
                    result = ((int)maxValue) + 1;
                }
                else
                {
                    result = (int)maxValue;
                }
            }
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
