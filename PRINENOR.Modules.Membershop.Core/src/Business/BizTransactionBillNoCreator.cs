/*
 * Builds business bill numbers from a sequence the data layer keeps per shop and business type.
 * The overload without a transaction opens its own TransactionWrapper, calls the overload that
 * takes a SqlTransaction, and completes or rolls back around it. That overload reads the current
 * sequence, creating it at 0 when the read fails, and returns the next value without storing it.
 * UpdateSequenceNo is the separate step that advances the stored value.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business
{
    /// <summary>
    /// 业务单据号产生类：前缀 + 门店号 + 业务类型 + 7位序号；取号不推进序号，UpdateSequenceNo 在调用方事务中推进。
    /// </summary>
    public class BizTransactionBillNoCreator
    {
        private const String CODE_PATH = "Core.BizTransactionBillNoCreator.";

        /// <summary>
        /// 读取新单号（自开事务）
        /// </summary>
        public static string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig)
        {
            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        string newBillNo = GetNewBillNo(shopCode, bizType, systemConfig, trans.Transaction);
                        trans.Complete();
                        return newBillNo;
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        // The rollback also undoes any InitSequenceNo run inside. The outer catch
                        // then adds CODE_PATH again, so a failure in the inner overload carries
                        // the "Core.BizTransactionBillNoCreator.GetNewBillNo(...):" prefix twice.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 读取新单号（使用调用方事务）
        /// </summary>
        public static string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                DataAccess.BizTransactionBillNoCreator billNoCreator = new DataAccess.BizTransactionBillNoCreator();
                int currentSeqID = 0;
                if (!billNoCreator.GetCurrentSequenceNo(shopCode, bizType, out currentSeqID, trans))
                {
                    // A missing sequence is created at 0 and read again; if the second read still
                    // fails the method throws rather than number from an unknown value.
                    billNoCreator.InitSequenceNo(shopCode, bizType, 0, trans);
                    if (!billNoCreator.GetCurrentSequenceNo(shopCode, bizType, out currentSeqID, trans))
                        throw new Exception("获取新单号序列失败！");
                }
                // The number uses the current value plus one, padded on the left to 7 digits: 41
                // gives "0000042". PadLeft never truncates, so 9999999 gives the 8-digit
                // "10000000".
                return systemConfig.BizConfigInfo.NormalBillNo_Prefix + shopCode + bizType + (currentSeqID + 1).ToString().PadLeft(7, '0');
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 单据序号+1
        /// </summary>
        public static bool UpdateSequenceNo(string shopCode, string bizType, SqlTransaction trans)
        {
            try
            {
                // Passing the caller's transaction ties the advance to the same unit of work that
                // saves the bill, so it persists only if that transaction does.
                return new DataAccess.BizTransactionBillNoCreator().UpdateSequenceNo(shopCode, bizType, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateSequenceNo(...):" + ex.Message);
            }
        }
    }
}
