/*
 * Wraps PRINENOR.Utils.TransactionWrapper so that business classes can open transactions on the
 * connection string in DBConfig without passing it themselves; every member forwards to the inner
 * wrapper. Callers follow a fixed order: construct, call BeginTrans, pass Transaction to
 * data-access calls, then call Complete or Rollback, then Dispose. Add and Delete in
 * DatabaseBackup follow this order inside a using block. The class is internal, so it is visible
 * only within this assembly.
 */
using System;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core.Business
{
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.FX.Core.Config;

    /// <summary>
    /// 事务包装类
    /// </summary>
    internal class TransactionWrapper : IDisposable
    {
        /// <summary>
        /// 事务操作
        /// </summary>
        PRINENOR.Utils.TransactionWrapper wrapper;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransactionWrapper()
        {
            // The parameterless constructor fixes the isolation level at ReadCommitted; use the
            // other constructor for any other level.
            wrapper = new PRINENOR.Utils.TransactionWrapper(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isolationLevel">隔离级别</param>
        public TransactionWrapper(IsolationLevel isolationLevel)
        {
            wrapper = new PRINENOR.Utils.TransactionWrapper(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, isolationLevel);
        }

        /// <summary>
        /// 连接对象
        /// </summary>
        public SqlConnection Connection
        {
            get 
            {
                return wrapper.Connection;
            }
        }

        #region 事务操作

        /// <summary>
        /// 事务对象
        /// </summary>
        public SqlTransaction Transaction
        {
            get
            {
                return wrapper.Transaction;
            }
        }

        /// <summary>
        /// 开始事务
        /// </summary>
        public void BeginTrans()
        {
            wrapper.BeginTrans();
        }

        /// <summary>
        /// 提交
        /// </summary>
        public void Complete()
        {
            wrapper.Complete();
        }

        /// <summary>
        /// 回滚
        /// </summary>
        public void Rollback()
        {
            wrapper.Rollback();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            wrapper.Dispose();
        }

        #endregion
    }
}
