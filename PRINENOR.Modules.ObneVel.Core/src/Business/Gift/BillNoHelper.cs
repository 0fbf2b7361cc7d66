/*
 * Builds new gift bill numbers for a shop from a sequence kept per shop and per bill type by the
 * data-access BillNoHelper. The GetNewBillNo without a transaction opens its own
 * TransactionWrapper and hands it to the overload that takes a SqlTransaction. Callers that
 * already hold a transaction call that overload directly, so the sequence read joins their
 * transaction. The number is the next sequence value padded to nine digits, with the shop code and
 * an inbound or outbound prefix from SystemConfig in front. Every method rewraps errors with the
 * CODE_PATH prefix.
 */
using System;
using System.Data.SqlClient;

using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Config;


namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    public class BillNoHelper
    {
        /// <summary>
        /// Goes before the method name in each rewrapped message, for example
        /// "Core.BillNoHelper.BillNoHelper.GetNewBillNo(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.BillNoHelper.";

        private DataAccess.Gift.BillNoHelper billNoHelperObj = null;


        /// <summary>
        /// 构造函数
        /// </summary>
        public BillNoHelper()
        {
            billNoHelperObj = new DataAccess.Gift.BillNoHelper();
        }


        public string GetNewBillNo(string shopCode, string bizType, PRINENOR.Modules.ObneVel.Core.Config.SystemConfig systemConfig)
        {
            try
            {
                using (TransactionWrapper transactionWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transactionWrapper.BeginTrans();

                        string returnValue = GetNewBillNo(shopCode, bizType, systemConfig, transactionWrapper.Transaction);

                        transactionWrapper.Complete();

                        return returnValue;
                    }
                    catch (Exception)
                    {
                        // Any failure rolls back, including an unknown bill type that is only
                        // found after the sequence was read. This also undoes work InitSequenceNo
                        // did on this transaction.
                        transactionWrapper.Rollback();

                        throw;
                    }
                    finally
                    {
                        transactionWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the inner overload are already prefixed, so the message here carries
                // the prefix twice. Only the message text is kept, not the original exception
                // object.
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单据表的主键：纸质单据号
        /// 原则：单号序列表中的从0001开始
        /// </summary>
        public string GetNewBillNo(string shopCode, string billType, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                //从单号表中查询当前最大的序列号
                int maxId = 0;
                // False means no sequence record exists yet for this shop and bill type. The
                // record is initialised with 0 and read again, and a second false throws. Nothing
                // in this method writes maxId + 1 back.
                bool isOK = billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out maxId, trans);
                if (!isOK)
                {
                    //如果查询时，没有找到序列号，则说明该门店的该业务，还没有序列记录，需要初始化一下序列记录
                    billNoHelperObj.InitSequenceNo(shopCode, billType, 0, trans);
                    //初始化之后，再重新核对一下，如果还没有，则抛出异常
                    isOK = billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out maxId, trans);
                    if (!isOK)
                    {
                        throw new Exception("获取新单号序列失败！");
                    }
                }

                //默认处理：
                string billNo = (maxId + 1).ToString();
                // Example: maxId 41 and shopCode "S01" give "S01000000042". PadLeft never
                // truncates, so a value above 999999999 makes the digit part longer than nine.
                billNo = shopCode + billNo.PadLeft(9, '0');

                // Only the two BillType codes are accepted, and the prefix for each comes from
                // BizConfigInfo. Any other code throws.
                if (billType == BillType.入库单)
                {
                    billNo = systemConfig.BizConfigInfo.GiftInBillNo_Prefix + billNo;
                }
                else if (billType == BillType.出库单)
                {
                    billNo = systemConfig.BizConfigInfo.GiftOutBillNo_Prefix + billNo;
                }
                else
                {
                    throw new Exception("未知的单据类型：" + billType);
                }

                return billNo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单号序列
        /// </summary>
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                return billNoHelperObj.UpdateSequenceNo(shopCode, billType, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + ex.Message);
            }
        }




        /// <summary>
        /// Plain string codes compared with billType by value: "1" selects the inbound prefix and
        /// "2" the outbound one.
        /// </summary>
        public class BillType
        {
            /// <summary>
            /// 入库单
            /// </summary>
            public const string 入库单 = "1";
            /// <summary>
            /// 出库单
            /// </summary>
            public const string 出库单 = "2";
        }
        
    }
}
