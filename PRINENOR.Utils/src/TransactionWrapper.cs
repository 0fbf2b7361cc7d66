/*
 * Owns one SqlConnection and one transaction on it, for use in a using block. BeginTrans opens the
 * connection and starts the transaction, commands run on Transaction, and Complete commits.
 * Dispose rolls back unless Complete or Rollback has run, then disposes the transaction and the
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 事务包装：持有一个连接与其上的事务；未提交即释放时回滚。
    /// </summary>
    public class TransactionWrapper : IDisposable
    {
        private readonly IsolationLevel _isolationLevel;
        /// <summary>
        /// Tells Dispose whether a rollback is still owed; BeginTrans resets it.
        /// </summary>
        private bool _completed;

        public TransactionWrapper(string connectionString, IsolationLevel isolationLevel)
        {
            _isolationLevel = isolationLevel;
            Connection = new SqlConnection(connectionString);
        }

        public SqlConnection Connection { get; private set; }

        public SqlTransaction Transaction { get; private set; }

        /// <summary>
        /// 打开连接并开始事务。
        /// </summary>
        public void BeginTrans()
        {
            // An already open connection is reused, so BeginTrans after Complete starts a new
            // transaction on the same connection.
            if (Connection.State != ConnectionState.Open)
                Connection.Open();
            Transaction = Connection.BeginTransaction(_isolationLevel);
            _completed = false;
        }

        /// <summary>
        /// 提交事务。
        /// </summary>
        public void Complete()
        {
            // BeginTrans must have run first, or Transaction is null.
            Transaction.Commit();
            _completed = true;
        }

        /// <summary>
        /// 回滚事务。
        /// </summary>
        public void Rollback()
        {
            // SqlTransaction.Connection is null once the transaction has been committed or rolled
            // back, so a finished transaction is not rolled back again.
            if (Transaction != null && Transaction.Connection != null)
                Transaction.Rollback();
            _completed = true;
        }

        public void Dispose()
        {
            if (Transaction != null && !_completed && Transaction.Connection != null)
                Transaction.Rollback();
            if (Transaction != null)
                Transaction.Dispose();
            Connection.Dispose();
        }
    }
}
