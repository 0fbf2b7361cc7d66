/*
 * Builds business bill numbers from a sequence kept per shop and per business type. The
 * three-argument GetNewBillNo opens its own transaction around the four-argument version. That
 * version reads the current sequence, creating it at 0 when absent, and formats the next value
 * without recording it. UpdateSequenceNo is a separate call the caller makes inside its own
 * transaction once the number has been used, as WalletWithdraw.Add does after inserting its
 * record.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    public class BizTransactionBillNoCreator
    {
		#region 属性字段...
		
        private const String CODE_PATH = "Core.BizTransactionBillNoCreator.";
		
		#endregion

        #region 流程控制...

        /// <summary>
        /// 读取当前的序列编号
        /// </summary>
        /// <param name="bizType"></param>
        /// <returns></returns>
        public static string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig)
        {
            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // The read, and a possible sequence initialization, run inside this
                        // transaction and are committed by Complete.
                        trans.BeginTrans();
                        string newBillNo = GetNewBillNo(shopCode, bizType, systemConfig, trans.Transaction);
                        trans.Complete();
                        return newBillNo;
                    }
                    catch (Exception)
                    {
                        // On any failure the transaction is rolled back and the exception rethrown
                        // to the outer catch, which wraps it again, so a failure from the inner
                        // overload carries both prefixes.
                        trans.Rollback();
                        throw;                        
                    }
                    finally
                    {
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 读取当前的序列编号
        /// </summary>
        /// <param name="bizType"></param>
        /// <returns></returns>
        public static string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                PRINENOR.Modules.ObneVel.Core.DataAccess.BizTransactionBillNoCreator billNoCreator = new PRINENOR.Modules.ObneVel.Core.DataAccess.BizTransactionBillNoCreator();

                int currentSeqID = 0;
                // When no sequence row exists yet, one is initialized at 0 and read again; a
                // second failed read throws.
                if (!billNoCreator.GetCurrentSequenceNo(shopCode, bizType, out currentSeqID, trans))
                {
                    billNoCreator.InitSequenceNo(shopCode, bizType, 0, trans);
                    if (!billNoCreator.GetCurrentSequenceNo(shopCode, bizType, out currentSeqID, trans))
                        throw new Exception("获取新单号序列失败！");
                }

                // The number is one past the current value, e.g. a current value of 41 gives "42".
                string orderNo = (currentSeqID + 1).ToString();

                // Layout is the configured prefix, shop code, business type, then the number
                // left-padded with zeros to 7 digits, e.g. shop "S01", type "WD", 42 gives prefix
                // + "S01WD0000042"; values longer than 7 digits are not truncated.
                orderNo = systemConfig.BizConfigInfo.NormalBillNo_Prefix + shopCode + bizType + orderNo.PadLeft(7, '0');

                return orderNo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据序号
        /// </summary>
        /// <param name="bizType"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public static bool UpdateSequenceNo(string shopCode, string bizType, SqlTransaction trans)
        {
            try
            {
                PRINENOR.Modules.ObneVel.Core.DataAccess.BizTransactionBillNoCreator billNoCreator = new PRINENOR.Modules.ObneVel.Core.DataAccess.BizTransactionBillNoCreator();
                // Returns the data layer's result; WalletWithdraw.Add treats false as a failure
                // and rolls back.
                return billNoCreator.UpdateSequenceNo(shopCode, bizType, trans);                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BizTransactionBillNoCreator.UpdateSequenceNo(...):" + ex.Message);
            }
        }

		#endregion
    }
}
