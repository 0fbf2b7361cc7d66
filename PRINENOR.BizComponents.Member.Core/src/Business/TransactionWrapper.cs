/*
 * Wraps the shared PRINENOR.Utils.TransactionWrapper so member business code opens transactions
 * against the configured connection string. Every member forwards straight to that inner wrapper.
 */
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Core.Config;
using System;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// 实体业务的数据库事务封装类
    /// </summary>
    internal class TransactionWrapper : IDisposable
    {
        private PRINENOR.Utils.TransactionWrapper wrapper;

        /// <summary>
        /// Uses ReadCommitted isolation when no level is given.
        /// </summary>
        public TransactionWrapper()
        {
            wrapper = new Utils.TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
        }
        public TransactionWrapper(IsolationLevel isolationLevel)
        {
            wrapper = new Utils.TransactionWrapper(DBConfig.ConnectionString, isolationLevel);
        }

        /// <summary>
        /// Exposes the inner wrapper's connection, and the Transaction property below exposes its
        /// transaction, so callers can attach SqlCommands to both.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return wrapper.Connection;
            }
        }

        public SqlTransaction Transaction
        {
            get
            {
                return wrapper.Transaction;
            }
        }

        public void BeginTrans()
        {
            wrapper.BeginTrans();
        }

        public void Complete()
        {
            wrapper.Complete();
        }

        public void Rollback()
        {
            wrapper.Rollback();
        }

        /// <summary>
        /// Forwards disposal, so a using block releases the inner wrapper.
        /// </summary>
        public void Dispose()
        {
            wrapper.Dispose();
        }
    }
}
