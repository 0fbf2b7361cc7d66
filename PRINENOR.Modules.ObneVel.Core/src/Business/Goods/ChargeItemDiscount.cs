/*
 * Maintains per-shop, per-item member-level discount settings for charge items inside a
 * transaction. Update replaces all settings for one shop and item, first deleting the existing
 * rows and then inserting each supplied row. Clear only deletes them. Both commit by calling
 * Complete only when every step reports success, roll back on an exception, and rethrow errors
 * with the CODE_PATH prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    /// <summary>
    /// 收费项目折扣设置
    /// </summary>
    public class ChargeItemDiscount
    {
        #region 变量以及构造器

        /// <summary>
        /// Prefix for rethrown messages, such as "Core.ChargeItemDiscount.Update(...):" followed by
        /// the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.ChargeItemDiscount.";

        /// <summary>
        /// The data-access object whose delete and insert calls take the wrapper's transaction.
        /// </summary>
        DataAccess.Goods.ChargeItemDiscount chargeItemDiscountObj;

        public ChargeItemDiscount()
        {
            chargeItemDiscountObj = new DataAccess.Goods.ChargeItemDiscount();
        }
        #endregion

        /// <summary>
        /// 更新会员收费项目折扣信息，包括新增、更新、删除
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public bool Update(List<ChargeItemDiscountInfo> items, params object[] args)
        {
            try
            {
                using (TransactionWrapper wrapper = new TransactionWrapper())
                {
                    try
                    {
                        // Both the delete and the inserts must run after BeginTrans so that they
                        // share one transaction.
                        wrapper.BeginTrans();
                        bool action = true;

                        // The delete uses only the first item's shop and item codes. Every item is
                        // expected to share them, since rows for other codes would be inserted
                        // without their old rows being removed. An empty list throws at this
                        // index, and the outer catch wraps the error.
                        string itemCode = items[0].Item_Code;
                        string shopCode = items[0].Shop_Code;
                        //删除价格设置
                        chargeItemDiscountObj.DeleteByItemCode(shopCode, itemCode, wrapper.Transaction);
                        foreach (ChargeItemDiscountInfo item in items)
                        {
                            // Each insert carries its own level code, discount and member price.
                            // The first insert that reports false stops the loop.
                            if (!chargeItemDiscountObj.Insert(item.Shop_Code, item.Item_Code, item.Level_Code, item.Member_Discount, item.Member_Price, wrapper.Transaction))
                            {
                                action = false;
                                break;
                            }
                        }

                        // Complete is reached only if every insert succeeded, so a partial
                        // replacement is never completed. The false result goes back to the
                        // caller.
                        if (action)
                        {
                            wrapper.Complete();
                        }

                        return action;
                    }
                    catch (Exception)
                    {
                        // Any exception during the delete or the inserts is rolled back here
                        // before being rethrown to the outer wrapper.
                        wrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 清除收费项目的折扣信息
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Clear(string shopCode, string itemCode, params object[] args)
        {
            try
            {
                using (TransactionWrapper wrapper = new TransactionWrapper())
                {
                    try
                    {
                        wrapper.BeginTrans();
                        bool action = true;

                        // Removes every discount row for this shop and item within the
                        // transaction.
                        action = chargeItemDiscountObj.DeleteByItemCode(shopCode, itemCode, wrapper.Transaction);

                        // The transaction is completed only when the delete reports success.
                        if (action)
                        {
                            wrapper.Complete();
                        }

                        return true;
                    }
                    catch (Exception)
                    {
                        wrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Clear(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order strings go to the data-access layer unchanged, and the call
                // runs outside any transaction.
                return chargeItemDiscountObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
    }
}
