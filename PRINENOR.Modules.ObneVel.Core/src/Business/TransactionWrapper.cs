/*
 * Thin adapter that binds PRINENOR.Utils.TransactionWrapper to the Core connection string from
 * Config.DBConfig, so Core business code can open transactions without naming a connection. Both
 * constructors build the one inner wrapper, with ReadCommitted as the default isolation level.
 * Every property and method forwards to that wrapper, and Dispose disposes it. With no access
 * modifier, the class is internal to its assembly.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 基于VA.Utils.TransactionWrapper，为Core指定数据库
    /// </summary>
    class TransactionWrapper : IDisposable
    {
        /// <summary>
        /// Set by each constructor and never replaced, so Connection, Transaction, BeginTrans,
        /// Complete, Rollback and Dispose all act on the same inner instance.
        /// </summary>
        private PRINENOR.Utils.TransactionWrapper wrapper = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransactionWrapper()
        {
            this.wrapper = new PRINENOR.Utils.TransactionWrapper(Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isolationLevel">隔离级别</param>
        public TransactionWrapper(IsolationLevel isolationLevel)
        {
            this.wrapper = new PRINENOR.Utils.TransactionWrapper(Config.DBConfig.ConnectionString, isolationLevel);
        }

        /// <summary>
        /// 数据库连接对象
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return this.wrapper.Connection; 
            }
        }

        /// <summary>
        /// 事务对象
        /// </summary>
        public SqlTransaction Transaction
        {
            get 
            { 
                return this.wrapper.Transaction;
            }
        }

        /// <summary>
        /// 开始事务
        /// </summary>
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
        /// 数据回滚
        /// </summary>
        public void Rollback()
        {
            this.wrapper.Rollback();
        }

        /// <summary>
        /// 销毁对象
        /// </summary>
        public void Dispose()
        {
            this.wrapper.Dispose();
        }
    }
}
