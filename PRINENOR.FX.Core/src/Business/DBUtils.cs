using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using System.Data.SqlClient;
using System.Data;

namespace PRINENOR.FX.Core.Business
{
    /// <summary>
    /// Static pass-through to the data-access DBUtils; unlike the other business classes it does
    /// not wrap exceptions, so callers see them unchanged.
    /// </summary>
    public class DBUtils
    {
        /// <summary>
        /// 代码路径，应用于跟踪系统错误
        /// </summary>
        private const string CODE_PATH = "Core.DBUtils.";

        /// <summary>
        /// 执行数据库Count() SQL
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        public static int ExecuteCount(string cmdText)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteCount(cmdText);
        }

        /// <summary>
        /// 执行数据库Count() SQL
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="trans">事务对象</param>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteCount(cmdText, trans);
        }

        /// <summary>
        /// 执行数据库查询语句，返回DataSet
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText);
        }

        /// <summary>
        /// 执行数据库查询语句，返回DataSet
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="trans">事务对象</param>
        public static DataSet ExecuteDataSet(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText, trans);
        }

        /// <summary>
        /// 执行数据库操作语句
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        public static int ExecuteNonQuery(string cmdText)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// 执行数据库操作语句
        /// </summary>
        /// <param name="cmdText">SQL语句</param>
        /// <param name="trans">事务对象</param>
        public static int ExecuteNonQuery(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText, trans);
        }

        /// <summary>
        /// 获取数据库某表某列最大值(字段类型为整数型)
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="colName">字段名</param>
        /// <param name="autoGetNextValue">是否自动获取下一个值</param>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, autoGetNextValue);
        }

        /// <summary>
        /// 获取数据库某表某列最大值(字段类型为整数型)
        /// </summary>
        /// <param name="tableName">数据表名</param>
        /// <param name="colName">字段名</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="autoGetNextValue">是否自动获取下一个值</param>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            return PRINENOR.FX.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, sqlFilter, autoGetNextValue);
        }

    }
}
