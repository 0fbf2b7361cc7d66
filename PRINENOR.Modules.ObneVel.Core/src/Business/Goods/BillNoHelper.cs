/*
 * Builds document numbers for goods stock-in and stock-out bills from a counter stored in the
 * database for each shop and bill type, and passes counter updates on to the data-access class of
 * the same name. The counter is read inside a SQL transaction. If no row exists for the shop and
 * type, a row is created at zero and read again. The next number is the counter plus one, padded
 * with zeros to nine digits after the shop code, and preceded by a configured prefix chosen by
 * bill type. Reading a number never writes the incremented value back; UpdateSequenceNo is the
 * separate call that changes the stored record, and it takes the same transaction.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class BillNoHelper
    {
        /// <summary>
        /// Prefix for every error message thrown here. It is joined with GetType().Name and the
        /// method name, giving for example "Core.BillNoHelper.BillNoHelper.GetNewBillNo(...):"
        /// before the original message.
        /// </summary>
        private const string CODE_PATH = "Core.BillNoHelper.";
        private DataAccess.Goods.BillNoHelper billNoHelperObj;

        /// <summary>
        /// BillNoHelper构造函数
        /// </summary>
        public BillNoHelper()
        {
            billNoHelperObj = new DataAccess.Goods.BillNoHelper();
        }

        /// <summary>
        /// 获取商品（入库单，出库单）下一个单号(不在单据事务中时调用)
        /// </summary>
        public string GetNewBillNo(string shopCode, string bizType, SystemConfig systemConfig)
        {
            TransactionWrapper trans = null;
            try
            {
                // This overload serves callers with no open transaction. It opens its own, so a
                // counter-row initialisation and the read that follows commit or roll back
                // together.
                using (trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        // The inner overload already wraps its errors, so a failure reaches the
                        // caller with the path prefix twice before the original message.
                        string returnStr = this.GetNewBillNo(shopCode, bizType, systemConfig, trans.Transaction);

                        trans.Complete();
                        return returnStr;
                    }
                    catch (Exception)
                    {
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
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品（入库单，出库单）下一个单号(在单据事务中时调用)
        /// </summary>
        public string GetNewBillNo(string shopCode, string billType, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                int currSeqNo = 0;
                
                // 获取表中一条记录
                if (!billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSeqNo, trans))
                {
                    // 若某类型的单号不存在，则在表中初始化该类型的一条单号，初始化序列号为0
                    billNoHelperObj.InitSequenceNo(shopCode, billType, 0, trans);

                    // 再次获取单号类型对应的记录
                    if (!billNoHelperObj.GetCurrentSequenceNo(shopCode, billType, out currSeqNo, trans))
                    {
                        throw new Exception("获取新单号序列失败！");
                    }
                }
                
                // Example: shopCode "S01" and counter 41 give "42", then "000000042", then
                // "S01000000042". PadLeft never shortens, so a counter longer than nine digits
                // gives a longer number.
                string newSeqNo = (currSeqNo + 1).ToString();
                newSeqNo = shopCode + newSeqNo.PadLeft(9, '0');
                if (billType == BillNoHelper.BillType.入库单)
                {
                    newSeqNo = systemConfig.BizConfigInfo.ChargeItemInBillNo_Prefix + newSeqNo;
                }
                else if (billType == BillNoHelper.BillType.出库单)
                {
                    newSeqNo = systemConfig.BizConfigInfo.ChargeItemOutBillNo_Prefix + newSeqNo;
                }
                else
                {
                    // Any bill type other than "1" or "2" throws here, after the counter row may
                    // already have been initialised in the given transaction.
                    throw new Exception("未知的单据类型：" + billType);
                }

                return newSeqNo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetNewBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 自动修改ID_Sequence表中的记录
        /// </summary>
        public bool UpdateSequenceNo(string shopCode, string billType, SqlTransaction trans)
        {
            try
            {
                return billNoHelperObj.UpdateSequenceNo(shopCode, billType, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".UpdateSequenceNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 单据类型
        /// </summary>
        public class BillType
        {
            public const string 入库单 = "1";
            public const string 出库单 = "2";
        }
    }
}
