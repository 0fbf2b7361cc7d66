/*
 * Static pass-throughs that send SQL text and table or column lookups to DataAccess.DBUtils and
 * return its results unchanged. Unlike the entity business classes beside it, nothing here catches
 * or rewraps exceptions.
 */
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    public class DBUtils
    {
        #region 成员变量
        private const string CODE_PATH = "Core.DBUtils."; 
        #endregion

        #region 业务方法
        public static int ExecuteCount(string cmdText)
        {
            return DataAccess.DBUtils.ExecuteCount(cmdText);
        }

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return DataAccess.DBUtils.ExecuteDataSet(cmdText);
        }

        public static int ExecuteNonQuery(string cmdText)
        {
            return DataAccess.DBUtils.ExecuteNonQuery(cmdText);
        }

        /// <summary>
        /// FavMenu.Add calls this overload with autoGetNextValue true to choose a new SortIndex.
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            return DataAccess.DBUtils.GetMaxValue(tableName, colName, autoGetNextValue);
        }

        /// <summary>
        /// Same as above, with sqlFilter passed through to limit the rows the data layer considers.
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            return DataAccess.DBUtils.GetMaxValue(tableName, colName, sqlFilter, autoGetNextValue);
        } 
        #endregion
    }
}
