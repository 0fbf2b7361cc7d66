//CreateTime:2009/6/29 17:00:13
using System.Data;
using System.Data.SqlClient;
 
namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 定义数据库操作：查询、执行和事务等方法
    /// </summary>
    public class DBUtils
    {
        private const string CODE_PATH = "Core.DBUtils.";  //代码路径常量

        #region 附加方法

        /// <summary>
        /// Passes the SQL text unchanged to the data-access DBUtils.ExecuteCount and returns its
        /// integer result; this layer adds no checking or handling of its own.
        /// </summary>
        public static int ExecuteCount(string cmdText)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteCount(cmdText);
        }

        /// <summary>
        /// This overload also hands over the caller's SqlTransaction, so the count can run inside
        /// work already begun, for example through TransactionWrapper.Transaction.
        /// </summary>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteCount(cmdText, trans);
        }
        #endregion 附加方法

   
        #region 方法

        /// <summary>
        /// Returns whatever DataSet the data-access layer produces for the SQL text, with no
        /// change.
        /// </summary>
        public static DataSet ExecuteDataSet(string cmdText)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText);
        }

        public static DataSet ExecuteDataSet(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText, trans);
        }

        /// <summary>
        /// Returns the data-access layer's integer result for the statement.
        /// </summary>
        public static int ExecuteNonQuery(string cmdText)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText);
        }

        public static int ExecuteNonQuery(string cmdText, SqlTransaction trans)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText, trans);
        }

        /// <summary>
        /// Table and column names go through as plain strings, and the autoGetNextValue flag is
        /// passed along untouched.
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, autoGetNextValue);
        }

        /// <summary>
        /// Adds sqlFilter, which is forwarded in the same position, before the flag.
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            return PRINENOR.Modules.Membershop.Core.DataAccess.DBUtils.GetMaxValue(tableName, colName, sqlFilter, autoGetNextValue);
        }
        #endregion


    }    

}
