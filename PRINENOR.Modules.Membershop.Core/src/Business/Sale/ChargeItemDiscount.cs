/*
 * Keeps the per-level member discount and member price settings of one item in one shop, using a
 * single data-access object for every database call. Update deletes the item's existing rows and
 * then inserts the new list, and Clear only deletes them. Both run inside one TransactionWrapper
 * and commit through Complete. Any exception is rethrown as a plain Exception whose message starts
 * with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale
{
    /// <summary>
    /// 商品会员折扣信息处理类
    /// </summary>
    public class ChargeItemDiscount
    {
        /// <summary>
        /// Prefix for the messages of the wrapped exceptions, so a caller can tell which method
        /// failed.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemDiscount.";

        /// <summary>
        /// Created once in the constructor and shared by every method. Each write is given the
        /// current tw.Transaction, so the delete and the inserts happen in the same transaction.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDiscount chargeItemDiscountObj;

        /// <summary>
        /// 商品会员折扣信息处理类构造函数
        /// </summary>
        public ChargeItemDiscount()
        {
            chargeItemDiscountObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDiscount();
        }

        #region 更新记录
        /// <summary>
        /// 更新记录
        /// </summary>
        public bool Update(List<ChargeItemDiscountInfo> items, params object[] args)
        {
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        bool allInserted = true;

                        // The delete uses the first entry's shop and item code only. An empty list
                        // makes items[0] throw, and the caller sees that as the wrapped Exception.
                        string itemCode=items[0].Item_Code;
                        string shopCode=items[0].Shop_Code;

                        //清除指定商品编码的折扣设置
                        chargeItemDiscountObj.DeleteByItemCode(shopCode, itemCode, tw.Transaction);

                        //插入全部
                        foreach (ChargeItemDiscountInfo item in items)
                        {
                            // Stops at the first insert that returns false. Complete is then not
                            // called, and the method returns false.
                            if (!chargeItemDiscountObj.Insert(item.Shop_Code, item.Item_Code, item.Level_Code, item.Member_Discount, item.Member_Price, tw.Transaction))
                            {
                                allInserted = false;
                                break;
                            }
                        }

                        if (allInserted)
                        {
                            tw.Complete();
                        }

                        return allInserted;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the inner message is kept; the original exception type and stack are not
                // attached.
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        public bool Clear(string shopCode, string itemCode, params object[] args)
        {
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();
                        bool isDeleted = true;

                        //清除指定商品编码的折扣设置
                        isDeleted = chargeItemDiscountObj.DeleteByItemCode(shopCode, itemCode, tw.Transaction);

                        // Complete is called only when the delete reports success. The method
                        // still returns true either way.
                        if (isDeleted)
                        {
                            tw.Complete();
                        }

                        return true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Clear(...):" + ex.Message);
            }
        }

        #endregion

        #region 查询数据集
        /// <summary>
        /// 根据条件取得数据列表
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort strings go to the data-access layer as written.
                return chargeItemDiscountObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
        #endregion
    }
}
