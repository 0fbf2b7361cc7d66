/*
 * Builds document numbers for gift stock bills. The current counter for a shop and bill type is
 * read, and if it cannot be read the counter is initialised at 0 and read again. The number is
 * then advanced by one, zero-padded to nine digits and prefixed with the shop code and a per-type
 * prefix from SystemConfig. One GetNewBillNo overload opens its own transaction, while the other
 * runs inside a caller's transaction. GetNewBillNo does not call UpdateSequenceNo; that is a
 * separate call that takes the caller's transaction.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 单据编码帮助器
    /// </summary>
    public class BillNoHelper
    {
        /// <summary>
        /// Prefix for rewrapped exception messages. Because the transaction-opening overload calls
        /// the other one, its errors carry this prefix twice.
        /// </summary>
        private const string CODE_PATH = "Core.BillNoHelper.";

        /// <summary>
        /// Data object holding the sequence counters, created once in the constructor.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.BillNoHelper billNoHelperObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BillNoHelper()
        {
            billNoHelperObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.BillNoHelper();
        }

        /// <summary>
        /// 获取新单号
        /// </summary>
        public string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig)
        {
            try
            {
                // Gives the number lookup, and any counter initialisation it triggers, a
                // transaction of its own for callers that have none.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        // The actual work is done by the overload that takes a transaction, so
                        // both paths share one numbering rule.
                        string newNo = GetNewBillNo(shopCode, bizType, systemConfig, tw.Transaction);
                        tw.Complete();
                        return newNo;
                    }
                    catch (Exception)
                    {
                        // Rolls back a counter initialisation that did not complete before
                        // rethrowing.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取新的单据编号
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <param name="billType">单据类型</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="trans">数据库事务</param>
        /// <returns>单据编号</returns>
        public string GetNewBillNo(string shopCode, string billType,SystemConfig systemConfig,SqlTransaction trans)
        {
            try
            {
                int currSqNo = 0;
                // A false result is taken to mean no counter exists yet for this shop and type. It
                // is initialised at 0 and read once more, and a second false throws.
                if (!billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSqNo,trans))
                {//如果获取不成功，应该就是该门店或者单据类型——初始化单据编号序列未进行
                    //执行初始化序列操作，然后再获取一次
                    billNoHelperObj.InitSequenceNo(shopCode, billType,0,trans);
                    //再获取当前编号
                    if (!billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSqNo,trans))
                    {
                        throw new Exception("获取新单号序列失败！");
                    }
                }

                // Example: currSqNo 41 with shop code S01 gives "42", padded to "000000042", so
                // newNo is "S01000000042". PadLeft never truncates, so a tenth digit simply
                // lengthens the number.
                string newNo = (currSqNo + 1).ToString();//自增长编号
                newNo = shopCode + newNo.PadLeft(9, '0');//不够9位的前面用0补齐

                //返回拼装后的单据编号
                if (billType == BillType.入库单)
                {
                    // Each bill type takes its own prefix from BizConfigInfo, which goes in front
                    // of the shop code.
                    newNo = systemConfig.BizConfigInfo.GiftInBillNo_Prefix + newNo;
                }
                else if (billType == BillType.出库单)
                {
                    newNo = systemConfig.BizConfigInfo.GiftOutBillNo_Prefix + newNo;
                }
                else if (billType == BillType.盘点单)
                {
                    newNo = systemConfig.BizConfigInfo.GiftStocktakingBillNo_Prefix + newNo;
                }
                else
                {
                    // Any billType other than the three BillType constants throws instead of
                    // returning an unprefixed number.
                    throw new Exception("未知的单据类型：" + billType);
                }

                // The full number is the configured prefix, then the shop code, then the
                // nine-digit counter.
                return newNo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据序列号
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <param name="billType">单据类型</param>
        /// <returns>成功状态</returns>
        public bool UpdateSequenceNo(string shopCode, string billType,SqlTransaction trans)
        {
            try
            {
                // Runs in the caller's transaction, so advancing the counter can commit or roll
                // back together with the bill that uses the number.
                return billNoHelperObj.UpdateSequenceNo(shopCode, billType,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        public class BillType
        {
            /// <summary>
            /// '入库单'
            /// </summary>
            public const string 入库单 = "1";

            /// <summary>
            /// '出库单'
            /// </summary>
            public const string 出库单 = "2";

            /// <summary>
            /// '盘点单'
            /// </summary>
            public const string 盘点单 = "3";
        }
    }
}
