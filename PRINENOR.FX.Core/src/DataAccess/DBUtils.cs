/*
 * Thin static wrappers that run SQL text built by the caller through SQLHelper, either on a fresh
 * connection from DBConfig.ConnectionString or on the connection of a caller's SqlTransaction. The
 * transaction overloads let several statements commit or roll back together; the others each stand
 * alone. GetMaxValue turns a MAX query into a sequence number, mapping an empty table or an
 * all-null column to 0, or to 1 when the next value is asked for.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core.DataAccess
{
	/// <summary>
	/// 数据库操作公共类。
	/// </summary>
	public class DBUtils
    {
        #region Count for Scalar

        /// <summary>
        /// Unboxes the scalar straight to int, so the query must yield a SQL int, as COUNT(*) does.
        /// No rows gives null and a NullReferenceException; a NULL value, or a bigint such as
        /// COUNT_BIG, gives an InvalidCastException.
        /// </summary>
        public static int ExecuteCount(string cmdText)
        {
            return (int)SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        /// <summary>
        /// Runs on trans's connection inside that transaction, so it sees the transaction's
        /// uncommitted writes; the caller commits or rolls back.
        /// </summary>
        public static int ExecuteCount(string cmdText, SqlTransaction trans)
        {
            return (int)SQLHelper.ExecuteScalar(trans, CommandType.Text, cmdText);
        }

        #endregion Count for Scalar

        #region DataSet Methods

        public static DataSet ExecuteDataSet(string cmdText)
        {
            return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

        public static DataSet ExecuteDataSet(string cmdText, SqlTransaction trans)
        {
            return SQLHelper.ExecuteDataset(trans, CommandType.Text, cmdText);
        }

        #endregion DataSet Methods

        #region Non Query Methods
        public static int ExecuteNonQuery(string cmdText)
        {
            return SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, cmdText);
        }

		public static int ExecuteNonQuery(string cmdText,SqlTransaction trans)
		{
			return SQLHelper.ExecuteNonQuery(trans, CommandType.Text, cmdText);
		}
        #endregion Non Query Methods

        #region Helper Methods
        /// <summary>
        /// 获取目标表中某一列的最大值。
        /// 如果没有找到相应的记录，或者记录的列值为空，则返回0（autoGetNextValue为true时返回1）。
        /// 注意，记录列的值，必须是有意义的数值，且必须能够转换成Integer型。
        /// 比如说：
        ///     目标表中，有一个列是序列号列（假设该列加名为Seqno)，当添加一条
        ///     新记录时，为了方便起见，需要计算下一个序列号。
        ///     这时候，可以用本方法直接获取。
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, bool autoGetNextValue)
        {
            int maxValue = 0;
            // colName and tableName go into the text as written, so they must be valid
            // identifiers. CAST to INT makes SQL Server fail the whole query when a value in the
            // column cannot convert.
            string cmdText = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;

            object rtnValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
            // MAX over no rows, or over only NULLs, returns DBNull, which leaves maxValue at 0.
            // Example: stored values 3 and 7 give 8 when autoGetNextValue is true and 7 when it is
            // false.
            if (rtnValue != null && rtnValue != DBNull.Value)
            {
                if (autoGetNextValue)
                    maxValue = (int)rtnValue + 1;
                else
                    maxValue = (int)rtnValue;
            }
            // Also catches a real maximum of -1 with autoGetNextValue, which became 0 above and
            // now becomes 1; with autoGetNextValue false, a 0 is returned unchanged.
            if (maxValue == 0)
            {
                if (autoGetNextValue)
                    maxValue = 1;
            }
            return maxValue;
        }

        /// <summary>
        /// 获取目标表中符合条件的记录某一列的最大值。
        /// 如果没有找到相应的记录，或者记录的列值为空，则返回0（autoGetNextValue为true时返回1）。
        /// 注意，记录列的值，必须是有意义的数值，且必须能够转换成Integer型。
        /// 比如说：
        ///     目标表中，有一个列是序列号列（假设该列加名为Seqno)，当添加一条
        ///     新记录时，为了方便起见，需要计算当前这类别下的下一个序列号。
        ///     这时候，可以用本方法直接获取。
        /// </summary>
        public static int GetMaxValue(string tableName, string colName, string sqlFilter, bool autoGetNextValue)
        {
            int maxValue = 0;
            string cmdText = "SELECT MAX(CAST(" + colName + " as INT)) FROM " + tableName;
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // sqlFilter must be a bare condition without its own WHERE, e.g. Category='A'; a
                // null or empty filter searches the whole table.
                cmdText = cmdText + " WHERE " + sqlFilter;
            }

            object rtnValue = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, cmdText);
            if (rtnValue != null && rtnValue != DBNull.Value)
            {
                if (autoGetNextValue)
                    maxValue = (int)rtnValue + 1;
                else
                    maxValue = (int)rtnValue;
            }
            if (maxValue == 0)
            {
                if (autoGetNextValue)
                    maxValue = 1;
            }
            return maxValue;
        }

        #endregion Helper Methods
    }
}
