/*
 * Wraps the shared PRINENOR.Utils.TransactionWrapper so business code can open a transaction
 * against DBConfig.ConnectionString without supplying a connection string. Every member forwards
 * to one inner wrapper, which the constructor creates. The SqlTransaction it exposes fits the
 * DBUtils overloads that take a transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    class TransactionWrapper:IDisposable
    {
        /// <summary>
        /// Created once per instance and never replaced, so Dispose here disposes this same object.
        /// </summary>
        PRINENOR.Utils.TransactionWrapper wrapper;

        /// <summary>
        /// The parameterless constructor uses ReadCommitted isolation.
        /// </summary>
        public TransactionWrapper()
        {
            wrapper = new PRINENOR.Utils.TransactionWrapper(DBConfig.ConnectionString,IsolationLevel.ReadCommitted);
        }


        public TransactionWrapper(IsolationLevel isolationLevel)
        {
            wrapper = new PRINENOR.Utils.TransactionWrapper(DBConfig.ConnectionString, isolationLevel);
        }
         

        #region Connection和Transaction属性不对外公开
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
        #endregion

        public void Complete()
        {
            wrapper.Complete();
        }

        public void Rollback()
        {
            wrapper.Rollback();
        }

        public void Dispose()
        {
            wrapper.Dispose();
        }
    }

}
