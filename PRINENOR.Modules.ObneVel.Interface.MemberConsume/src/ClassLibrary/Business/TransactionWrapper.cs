/*
 * Thin internal wrapper around PRINENOR.Utils.TransactionWrapper, bound to the connection string
 * from DBConfig. The business classes create it, call BeginTrans, pass Transaction to data-access
 * inserts, and then call Complete or Rollback. Every member simply delegates to the inner wrapper.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business
{
    /// <summary>
    /// Transaction Wrapper
    /// TransactionWrapper 的摘要说明
    /// 自动生成类:请勿在此修改代码
    /// </summary>
    internal class TransactionWrapper : IDisposable
    {
        /// <summary>
        /// Built in either constructor, so it is never null after construction.
        /// </summary>
        PRINENOR.Utils.TransactionWrapper wrapper;

        /// <summary>
        /// DB设置事务隔离级别为ReadCommitted
        /// </summary>
        public TransactionWrapper()
        {
            // Uses the configured connection string and the ReadCommitted isolation level.
            this.wrapper = new PRINENOR.Utils.TransactionWrapper(Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 自定义DB设置事务隔离级别
        /// </summary>
        /// <param name="isolationLevel"></param>
        public TransactionWrapper(IsolationLevel isolationLevel)
        {
            // Same connection string, but the caller chooses the isolation level.
            this.wrapper = new PRINENOR.Utils.TransactionWrapper(Config.DBConfig.ConnectionString, isolationLevel);
        }

        public SqlConnection Connection
        {
            get
            {
                return wrapper.Connection;
            }
        }

        /// <summary>
        /// Business code passes this value to data-access Insert calls after BeginTrans, so that
        /// the inserts join this transaction.
        /// </summary>
        public SqlTransaction Transaction
        {
            get
            {
                return wrapper.Transaction;
            }
        }

        public void BeginTrans()
        {
            this.wrapper.BeginTrans();
        }

        /// <summary>
        /// 提交事务
        /// </summary>
        public void Complete()
        {
            this.wrapper.Complete();
        }

        /// <summary>
        /// 回滚事务
        /// </summary>
        public void Rollback()
        {
            this.wrapper.Rollback();
        }

        /// <summary>
        /// Disposal is delegated to the inner wrapper.
        /// </summary>
        public void Dispose()
        {
            this.wrapper.Dispose();
        }
    }
}
