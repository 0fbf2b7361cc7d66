/*
 * Thin SqlClient wrappers for text or stored-procedure commands. Each Execute method has two
 * overloads. One opens and closes its own connection from a connection string; the other runs on
 * an existing transaction's connection and leaves that connection open. Every command is built by
 * PrepareCommand. Parameters are cleared after execution so the same SqlParameter objects can be
 * added to another command. A SqlParameter cannot belong to two parameter collections at once.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Utils
{
    /// <summary>
    /// SQL Server 数据访问帮助类。
    /// </summary>
    public static class SQLHelper
    {
        /// <summary>
        /// 生成输入参数；值为 null 时传 DBNull。
        /// </summary>
        public static SqlParameter MakeInParam(string paramName, SqlDbType dbType, object value)
        {
            SqlParameter param = new SqlParameter(paramName, dbType);
            param.Direction = ParameterDirection.Input;
            // Turns a C# null into SQL NULL.
            param.Value = value ?? DBNull.Value;
            return param;
        }

        /// <summary>
        /// 生成指定长度的输入参数。
        /// </summary>
        public static SqlParameter MakeInParam(string paramName, SqlDbType dbType, int size, object value)
        {
            SqlParameter param = MakeInParam(paramName, dbType, value);
            // Size is the declared length for variable-length types such as NVarChar.
            param.Size = size;
            return param;
        }

        /// <summary>
        /// A null transaction means none. A null array and null entries are skipped. Null values on
        /// input and InputOutput parameters are turned into DBNull here as well, so parameters not
        /// made by MakeInParam also work. Output parameters are left as they are.
        /// </summary>
        private static SqlCommand PrepareCommand(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection, transaction);
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                foreach (SqlParameter p in commandParameters)
                {
                    if (p == null) continue;
                    if (p.Value == null && (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput))
                        p.Value = DBNull.Value;
                    command.Parameters.Add(p);
                }
            }
            return command;
        }

        /// <summary>
        /// 执行命令，返回受影响的行数。
        /// </summary>
        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                // The using block closes the connection even when the command throws.
                connection.Open();
                using (SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters))
                {
                    int rows = command.ExecuteNonQuery();
                    // Output parameter values can still be read from the caller's SqlParameter
                    // objects after Clear.
                    command.Parameters.Clear();
                    return rows;
                }
            }
        }

        /// <summary>
        /// 在事务中执行命令，返回受影响的行数。
        /// </summary>
        public static int ExecuteNonQuery(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // The transaction must still be active: SqlTransaction.Connection is null after a
            // commit or rollback.
            using (SqlCommand command = PrepareCommand(transaction.Connection, transaction, commandType, commandText, commandParameters))
            {
                int rows = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// 执行查询，返回读取器；读取器关闭时连接随之关闭。
        /// </summary>
        public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            // Not in a using block: the connection has to outlive this method for the reader.
            // CommandBehavior.CloseConnection closes it when the caller closes the reader. The
            // catch closes it if opening or executing fails.
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters);
                SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                command.Parameters.Clear();
                return reader;
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 在事务中执行查询，返回读取器。
        /// </summary>
        public static SqlDataReader ExecuteReader(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            SqlCommand command = PrepareCommand(transaction.Connection, transaction, commandType, commandText, commandParameters);
            // No CloseConnection here, because the connection belongs to the transaction. Without
            // MARS, the caller must close this reader before running another command on that
            // connection.
            SqlDataReader reader = command.ExecuteReader();
            command.Parameters.Clear();
            return reader;
        }

        /// <summary>
        /// 执行查询，返回第一行第一列。
        /// </summary>
        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = PrepareCommand(connection, null, commandType, commandText, commandParameters))
                {
                    // Null when the query returns no rows; DBNull.Value when the first column
                    // holds NULL.
                    object value = command.ExecuteScalar();
                    command.Parameters.Clear();
                    return value;
                }
            }
        }

        /// <summary>
        /// 在事务中执行查询，返回第一行第一列。
        /// </summary>
        public static object ExecuteScalar(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlCommand command = PrepareCommand(transaction.Connection, transaction, commandType, commandText, commandParameters))
            {
                object value = command.ExecuteScalar();
                command.Parameters.Clear();
                return value;
            }
        }

        /// <summary>
        /// 执行查询，返回数据集。
        /// </summary>
        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                // Fill disposes the command. The DataSet is filled while the connection is still
                // open, before the using block closes it.
                return Fill(PrepareCommand(connection, null, commandType, commandText, commandParameters));
            }
        }

        /// <summary>
        /// 在事务中执行查询，返回数据集。
        /// </summary>
        public static DataSet ExecuteDataset(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            return Fill(PrepareCommand(transaction.Connection, transaction, commandType, commandText, commandParameters));
        }

        /// <summary>
        /// Each result set becomes one table of the DataSet (Table, Table1, ...). A connection that
        /// is already open is left open by Fill.
        /// </summary>
        private static DataSet Fill(SqlCommand command)
        {
            using (command)
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                command.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 在事务中给表添加一列。
        /// </summary>
        public static bool AddColumns(SqlTransaction transaction, string tableName, string columnName, string columnType)
        {
            // The names are wrapped in brackets. columnType is put into the SQL as written, for
            // example "nvarchar(50) NULL". The result is always true; a failure surfaces as a
            // SqlException.
            ExecuteNonQuery(transaction, CommandType.Text, "ALTER TABLE [" + tableName + "] ADD [" + columnName + "] " + columnType);
            return true;
        }

        /// <summary>
        /// 在事务中删除表的一列。
        /// </summary>
        public static bool DropColumns(SqlTransaction transaction, string tableName, string columnName)
        {
            // SQL Server refuses to drop a column that a constraint such as a default still
            // references, and this shows up as a SqlException.
            ExecuteNonQuery(transaction, CommandType.Text, "ALTER TABLE [" + tableName + "] DROP COLUMN [" + columnName + "]");
            return true;
        }
    }
}
