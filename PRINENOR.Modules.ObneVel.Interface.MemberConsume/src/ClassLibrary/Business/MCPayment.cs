/*
 * Business-layer wrapper for the payment rows of a member-consume record. AddBatchlly inserts a
 * list of payments inside one TransactionWrapper: it commits only if every insert succeeds, and it
 * rolls back and rethrows otherwise. Delete and query methods pass through to the data-access
 * MCPayment object, and the GetList overloads convert the returned rows to MCPaymentInfo objects.
 * Errors are always rethrown as a new Exception prefixed with CODE_PATH and a method tag, and
 * errorMsg is only ever set to null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business
{
    /// <summary>
    /// ObneVelFY.MCPayment 的摘要说明
    /// 自动生成类:请勿在此修改代码
    /// </summary>
    public class MCPayment
    {
        /// <summary>
        /// 错误码父路径
        /// </summary>
        private const string CODE_PATH = "Core.MCPayment.";

        /// <summary>
        /// Created per instance in the constructor and shared by every method.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCPayment mCPaymentObj = null;
        public MCPayment()
        {
            mCPaymentObj = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCPayment();
        }
        /// <param name="paymentList">MCPaymentInfo实体List集合</param>
        /// <param name="errorMsg">输出：错误信息</param>
        /// <param name="args">可能需要的参数</param>
        /// <returns></returns>
        public bool AddBatchlly(List<MCPaymentInfo> paymentList, out string errorMsg, params object[] args)
        {
            // Never filled; errors come back only as exceptions.
            errorMsg = null;
            try
            {
                using (TransactionWrapper wraper = new TransactionWrapper())
                {
                    try
                    {
                        // The transaction is started before its Transaction is passed to each
                        // Insert.
                        wraper.BeginTrans();

                        // All payments share one transaction, so any failed insert rolls back the
                        // ones before it. An empty list commits nothing and returns true, and a
                        // null list throws, is rolled back and is wrapped.
                        foreach (var item in paymentList)
                        {
                            // A false result becomes an exception so that it reaches the rollback
                            // in the catch.
                            if (mCPaymentObj.Insert(item, wraper.Transaction) == false)
                            {
                                throw new Exception("添加失败！");
                            }
                        }
                        // Commit; true is returned only after this succeeds.
                        wraper.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Roll back, then rethrow for the outer catch to prefix the message.
                        wraper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wraper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message survives, for example
                // "Core.MCPayment.MCPayment.AddBatchlly(...):添加失败！".
                throw new Exception(CODE_PATH + "MCPayment.AddBatchlly(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据 sql 语句删除相关记录
        /// </summary>
        /// <params name="bizNo">流水号(唯一索引)</params>
        /// <returns></returns>
        public bool DeleteByBizNo(string bizNo, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Runs outside any transaction, separately from the batch insert.
                return mCPaymentObj.DeleteByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.DeleteByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Arguments are passed unchanged to the data layer.
                return mCPaymentObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取分页数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed through unchecked.
                return mCPaymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据集数量
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for the filter, to pair with the paged query.
                return mCPaymentObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetDataListCnt(...):" + ex.Message);
            }
        }

        // 取数据集

        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="sqlCondition">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCPaymentInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the unpaged query, then converts the rows.
                System.Data.DataTable dataTable = mCPaymentObj.GetDataList(sqlCondition, orderBy);

                List<MCPaymentInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取分页数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCPaymentInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Runs the paged query, so the result is at most one page.
                System.Data.DataTable dataTable = mCPaymentObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                List<MCPaymentInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCPayment.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one MCPaymentInfo per row, in row order. Each named column must exist in the
        /// table, DBNull values leave properties at their defaults, and an empty table yields an
        /// empty list.
        /// </summary>
        private List<MCPaymentInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MCPaymentInfo> infoList = new List<MCPaymentInfo>();
            MCPaymentInfo info = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new MCPaymentInfo();

                System.Data.DataRow row = dtb.Rows[i];
                if (row["RID"] != System.DBNull.Value)
                {
                    info.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["BizNo"] != System.DBNull.Value)
                {
                    info.BizNo = row["BizNo"].ToString();
                }
                if (row["PayType_Code"] != System.DBNull.Value)
                {
                    info.PayType_Code = row["PayType_Code"].ToString();
                }
                if (row["PayType_Name"] != System.DBNull.Value)
                {
                    info.PayType_Name = row["PayType_Name"].ToString();
                }
                if (row["PayAmount"] != System.DBNull.Value)
                {
                    // Converted with Convert.ToDecimal; a value that cannot be converted throws
                    // and fails the whole list.
                    info.PayAmount = Convert.ToDecimal(row["PayAmount"]);
                }
                if (row["Certificate_No"] != System.DBNull.Value)
                {
                    info.Certificate_No = row["Certificate_No"].ToString();
                }
                infoList.Add(info);
            }

            return infoList;
        }
        
    }
}
