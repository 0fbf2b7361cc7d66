using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] 通用SQL执行
    /// </summary>
    public class DBUtils
    {
        public static int ExecuteCount(string cmdText)
        {
            return Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText));
        }

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        public static int ExecuteNonQuery(string cmdText)
        {
            return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            return GetMaxValue(tableName, colName, null, autoGetNextValue);
        }

        /// <summary>取某列按整数的最大值（无记录为0）；autoGetNextValue为true时返回最大值+1</summary>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            string sql = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName + (string.IsNullOrEmpty(sqlFilter) ? "" : " WHERE " + sqlFilter);
            object obj = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
            int max = obj == null || obj == DBNull.Value ? 0 : Convert.ToInt32(obj);
            return autoGetNextValue ? max + 1 : max;
        }
    }
}
