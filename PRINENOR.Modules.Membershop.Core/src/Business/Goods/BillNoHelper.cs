/*
 * Builds bill numbers for goods documents from a counter kept per shop and bill type through
 * DataAccess.Goods.BillNoHelper. The four-argument GetNewBillNo reads the current counter,
 * creating it at 0 if it is absent, and formats shop code, a nine-digit counter and a type prefix
 * from SystemConfig. The three-argument overload runs the same steps inside a TransactionWrapper
 * it opens itself. Nothing in GetNewBillNo writes the incremented value back; UpdateSequenceNo is
 * the separate call, documented to add 1, and it takes the caller's transaction.
 */
using System;
using System.Data.SqlClient;

using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 单据号辅助类
    /// </summary>
    public class BillNoHelper
    {
        #region 变量

        /// <summary>
        /// Prefix for wrapped error messages. The three-argument overload wraps what the
        /// four-argument one already wrapped, so a failure there carries this prefix twice.
        /// </summary>
        private const string CODE_PATH = "Core.BillNoHelper.";

        //数据引用
        private DataAccess.Goods.BillNoHelper billNoHelperObj = null;

        #endregion

        #region 构造函数
        public BillNoHelper()
        {
            this.billNoHelperObj = new DataAccess.Goods.BillNoHelper();
        }
        #endregion

        #region 获取新单号

        /// <summary>
        /// 获取新的单号
        /// </summary>
        /// <param name="shopCode">门店号</param>
        /// <param name="bizType">单据类型，取值为<see cref="BillNoHelper.BillType"/></param>
        /// <param name="systemConfig">系统配置对象，参考<see cref="PRINENOR.FX.Core.Config.SystemConfig"/></param>
        /// <returns>新单号，失败时抛出异常</returns>
        public string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig)
        {
            try
            {
                using (TransactionWrapper TW = new TransactionWrapper())
                {
                    try
                    {
                        // The own transaction covers the possible InitSequenceNo insert and the
                        // reread. If anything throws, Rollback undoes that insert before the
                        // exception is rethrown.
                        TW.BeginTrans();
                        string result = this.GetNewBillNo(shopCode, bizType, systemConfig, TW.Transaction);
                        // Reached only when the inner overload returned without throwing.
                        TW.Complete();

                        return result;
                    }
                    catch (Exception)
                    {
                        TW.Rollback();
                        throw;
                    }
                    finally
                    {
                        TW.Dispose();
                    }

                }
                
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取新的单号
        /// </summary>
        /// <param name="shopCode">门店号</param>
        /// <param name="billType">单据类型，取值为<see cref="BillNoHelper.BillType"/></param>
        /// <param name="systemConfig">系统配置对象，参考<see cref="PRINENOR.FX.Core.Config.SystemConfig"/></param>
        /// <param name="trans">Sql事务，需要和外层操作使用同一个事务</param>
        /// <returns>新单号，失败时抛出异常</returns>
        public String GetNewBillNo(String shopCode, String billType, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                //获取当前序列号
                int currSequenceNo = 0;
                // A false result is handled by creating the row with 0 and reading it again, so
                // the first number issued uses 1. If the second read also returns false, the
                // method throws.
                if (!this.billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSequenceNo, trans))
                {
                    //如果未找到 先初始化
                    this.billNoHelperObj.InitSequenceNo(shopCode, billType, 0, trans);
                    if (!this.billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSequenceNo, trans))
                    {
                        throw new Exception("获取新单号序列失败！");
                    }
                }

                //将序列号转换为对应名称
                string result = (currSequenceNo + 1).ToString();
                // Example: a stored 41 gives "42", padded to "000000042", and shop "S01" makes
                // "S01000000042" before the prefix. PadLeft never truncates, so a counter past
                // nine digits gives a longer number.
                result = shopCode + result.PadLeft(9, '0');

                //根据bizType设置前缀
                if (billType == BillType.入库单)
                {
                    // Each known type takes its own prefix from BizConfigInfo, placed in front of
                    // shop code and counter. Matching is by string value against the BillType
                    // constants.
                    result = systemConfig.BizConfigInfo.ChargeItemInBillNo_Prefix + result;
                }
                else if (billType == BillType.出库单)
                {
                    result = systemConfig.BizConfigInfo.ChargeItemOutBillNo_Prefix + result;

                }
                else if (billType == BillType.盘点单)
                {
                    result = systemConfig.BizConfigInfo.ChargeItemStocktakingBillNo_Prefix + result;
                }
                else
                {
                    // Any other type throws, possibly after InitSequenceNo has already run.
                    // Whether that row is kept depends on how the transaction is ended: here, or
                    // by the caller's rollback.
                    throw new Exception("未知的单据类型：" + billType);
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.GetNewBillNo(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新序列号

        /// <summary>
        /// 将某单据类型对应序列号+1
        /// </summary>
        /// <param name="shopCode">门店号</param>
        /// <param name="billType">单据类型，取值为<see cref="BillNoHelper.BillType"/></param>
        /// <param name="trans">Sql事务，需要和外层操作使用同一个事务</param>
        /// <returns>操作是否成功</returns>
        public bool UpdateSequenceNo(String shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                // The caller's transaction is passed through, so the increment commits or rolls
                // back together with the caller's other work in that transaction.
                return this.billNoHelperObj.UpdateSequenceNo(shopCode, billType,trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "BillNoHelper.UpdateSequenceNo(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 单据类型，用于提高可读性
        /// </summary>
        public class BillType
        {
            /// <summary>
            /// These strings are what GetNewBillNo compares against and what is passed to the data
            /// layer as the bill type.
            /// </summary>
            public const string 入库单     = "1";
            public const string 出库单     = "2";
            public const string 盘点单     = "3";
        }
    }
}
