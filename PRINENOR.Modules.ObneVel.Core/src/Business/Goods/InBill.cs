/*
 * Posts goods-receipt bills and reads them back. Add posts one bill; Add_AutoSplitBill first
 * splits an oversized bill into several. Both open a TransactionWrapper, draw a bill number, then
 * hand the bill to ChargeItemIn, which writes the header, its items, the stock counts, a
 * stock-ledger row per item and the bill-number sequence inside the caller's transaction. The
 * remaining members pass straight through to the data-access InBill and InBillItem objects. Every
 * public method rethrows failures as a plain Exception whose message is prefixed with CODE_PATH
 * and the method name.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class InBill
    {
        #region 字段定义
        /// <summary>
        /// Prefix for every rethrown message, so a failure in Add reads
        /// "Core.InBill.InBill.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.InBill.";

        /// <summary>
        /// Created once in the constructor and shared by every call on this instance; it handles
        /// bill header rows.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InBill inBillObj;
        /// <summary>
        /// Handles bill item rows; used by ChargeItemIn for inserts and by the GetBillItem*
        /// queries.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InBillItem inBillItemObj;
        #endregion

        #region 构造函数
        public InBill()
        {
            inBillObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InBill();
            inBillItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.InBillItem();
        }
        #endregion

        #region 添加、删除、编辑处理
        /// <summary>
        /// 根据单据中商品的数量要求，自动更拆为多张单据入库
        /// </summary>
        /// <param name="billNoList">返回的多张单据</param>
        public bool Add_AutoSplitBill(InBillInfo entity, 
                                      SystemConfig systemConfig,
                                      out List<string> billNoList, 
                                      out string errorMsg, 
                                      params object[] args)
        {
            // Out parameters must be assigned before any return. billNoList stays null until the
            // first bill is numbered, so an entity with no items returns true with a null list and
            // touches no tables.
            billNoList = null;
            errorMsg = null;

            List<InBillInfo> billList = new List<InBillInfo>();
            // Must be positive. A zero here throws DivideByZeroException on the next line, before
            // the try block, so that error is not wrapped with CODE_PATH.
            int itemCntMax = systemConfig.BizConfigInfo.Item_Count_PerBill;
            // Ceiling division. For example, 25 items with a limit of 10 gives 25 % 10 = 5, which
            // is not zero, so 25 / 10 + 1 = 3 bills.
            int billCnt = entity.Items.Count % itemCntMax == 0
                              ? entity.Items.Count / itemCntMax
                              : entity.Items.Count / itemCntMax + 1;
            // Running index into entity.Items, shared across all bills so that each item is handed
            // out exactly once, in order.
            int dItemCnt = 0;

            for (int i = 0; i < billCnt; i++ )
            {
                // Each split bill starts from entity.Clone(false) and is filled only with the item
                // clones added below.
                InBillInfo bill = entity.Clone(false);

                // Runs itemCntMax times per bill. The guard below stops adding once the items run
                // out, so with 25 items and a limit of 10 the bills get 10, 10 and 5.
                for (int j = 0; j < itemCntMax; j++ )
                {
                    if (dItemCnt < entity.Items.Count)
                    {
                        BillItemInfo billItem = entity.Items[dItemCnt].Clone();
                        bill.Items.Add(billItem);

                        dItemCnt++;
                    }
                }

                billList.Add(bill);
            }

            try
            {
                // All split bills share one transaction, so either every bill is posted or, on an
                // exception, none is.
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();

                        BillNoHelper helper = new BillNoHelper();
                        foreach (InBillInfo bill in billList)
                        {
                            // A number is drawn per bill inside the loop, after the previous
                            // bill's ChargeItemIn has already run UpdateSequenceNo in this same
                            // transaction. The order of these two calls must stay as it is.
                            bill.Bill_No = helper.GetNewBillNo(
                                    entity.Shop_Code,
                                    BillNoHelper.BillType.入库单,
                                    systemConfig,
                                    tran.Transaction);

                            // The errorMsg out value is overwritten on each pass. Only the outcome
                            // for the last bill remains when the method returns.
                            ChargeItemIn(bill, tran.Transaction, out errorMsg);

                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }

                            billNoList.Add(bill.Bill_No);
                        }
                        
                        // Completed only after every bill has been numbered and charged.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rolls back all bills charged so far in this transaction, then rethrows
                        // to the outer catch for wrapping.
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive only the prefixed message text, as a plain Exception.
                throw new Exception(CODE_PATH + "InBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Posts one bill as-is, with no item-count splitting, in its own transaction.
        /// </summary>
        public bool Add(InBillInfo entity,
                        SystemConfig systemConfig,
                        out string errorMsg,
                        params object[] args)
        {
            errorMsg = null;

            try
            {
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();

                        // The number is drawn inside the same transaction that later advances the
                        // sequence in ChargeItemIn.
                        entity.Bill_No = new BillNoHelper().GetNewBillNo(
                                    entity.Shop_Code,
                                    BillNoHelper.BillType.入库单,
                                    systemConfig,
                                    tran.Transaction);

                        // On true the transaction is completed. On false it is rolled back and
                        // false is returned, with whatever errorMsg ChargeItemIn set.
                        if (ChargeItemIn(entity, tran.Transaction, out errorMsg))
                        {
                            tran.Complete();
                            return true;
                        }
                        else
                        {
                            tran.Rollback();
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Same wrapping as Add_AutoSplitBill, so messages from ChargeItemIn arrive here
                // already carrying their own prefix.
                throw new Exception(CODE_PATH + "InBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Does not begin, commit or roll back anything itself. The caller supplies the open
        /// transaction and decides the outcome. entity.Bill_No must already be set, because it is
        /// copied into every ledger row. Each failed step throws, so a normal return is always
        /// true.
        /// </summary>
        public bool ChargeItemIn(InBillInfo entity,
                                 SqlTransaction trans,
                                 out string errorMsg)
        {
            errorMsg = null;

            int rID;
            try
            {
                rID = 0;
                // The header insert hands back the new row id. That id becomes the link for every
                // item row below.
                if (!inBillObj.Insert(entity, trans, out rID))
                {
                    throw new Exception("插入单据主记录失败！");
                }

                // Written back so the caller's entity carries the database id after posting.
                entity.RID = rID;

                foreach (BillItemInfo item in entity.Items)
                {
                    // Sets the header link before each item insert. Items are written in list
                    // order, and the first failure aborts the whole call.
                    item.MasterID = rID;

                    if (!inBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                //更新库存
                DataAccess.Goods.Stock stockObj = new DataAccess.Goods.Stock();
                DataAccess.Goods.StockBook stockBookObj = new DataAccess.Goods.StockBook();
                // Second pass over the same items. Stock and ledger are touched only after every
                // item row has been inserted.
                foreach (BillItemInfo item in entity.Items)
                {
                    int stockInfo_RID = 0;
                    decimal pre_quantity = 0, after_quantity = 0;

                    // Stock is looked up by shop code and item code only. The bill's storage code
                    // is not part of the key, so all storages of a shop share one count per item.
                    StockInfo stockInfo = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);
                    // A null result and a record with RID 0 are both treated as "no stock yet".
                    // Both lead to an insert instead of an update.
                    if (stockInfo == null
                        || stockInfo.RID == 0)
                    {
                        if (stockInfo == null)
                        {
                            stockInfo = new StockInfo();
                        }

                        stockInfo_RID = 0;
                        pre_quantity = 0;
                        // New stock starts at the received quantity. For example, receiving 5
                        // gives pre 0 and after 5, and the insert's out id becomes the ledger's
                        // Stock_ID.
                        after_quantity = item.Quantity;

                        stockInfo.Shop_Code = entity.Shop_Code;
                        stockInfo.Item_Code = item.Item_Code;
                        stockInfo.Item_Name = item.Item_Name;
                        stockInfo.Stock_Count = item.Quantity;
                        if (!stockObj.Insert(stockInfo, trans, out stockInfo_RID))
                        {
                            throw new Exception("添加\"" + item.Item_Name + "\"的库存记录失败！");
                        }
                    }
                    else
                    {
                        stockInfo_RID = stockInfo.RID;
                        pre_quantity = stockInfo.Stock_Count;
                        // For example, existing stock of 8 plus 5 received gives pre 8 and after
                        // 13, and the stock row is updated to 13.
                        after_quantity = stockInfo.Stock_Count + item.Quantity;
                        
                        stockInfo.Stock_Count = after_quantity;
                        if (!stockObj.Update(stockInfo, trans))
                        {
                            throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                        }
                    }

                    // One ledger row per item, recording the quantity before and after this
                    // receipt, together with the bill's class, number and checker.
                    StockBookInfo stockBook = new StockBookInfo();
                    stockBook.Stock_ID = stockInfo_RID;
                    stockBook.Storage_Code = entity.Storage_Code;
                    stockBook.Storage_Name = entity.Storage_Name;
                    stockBook.Item_Code = item.Item_Code;
                    stockBook.Item_Name = item.Item_Name;
                    stockBook.Unit = item.Unit;
                    stockBook.Price = item.Price;
                    stockBook.This_Quantity = item.Quantity;
                    stockBook.Pre_Quantity = pre_quantity;
                    stockBook.After_Quantity = after_quantity;
                    stockBook.Amount = item.Amount;
                    // The same direction value is written for every ledger row from this method.
                    stockBook.Direction = "1";
                    stockBook.Class_Code = entity.In_Class_Code;
                    stockBook.Class_Name = entity.In_Class_Name;
                    stockBook.Biz_No = entity.Bill_No;
                    // The ledger's operator and date come from the checker fields, not the
                    // register fields, so they must be filled before posting.
                    stockBook.Operate_Date = entity.Check_Date;
                    stockBook.Operator_Code = entity.Checker_Code;
                    stockBook.Operator_Name = entity.Checker_Name;
                    stockBook.Shop_Code = entity.Shop_Code;
                    stockBook.Shop_Name = entity.Shop_Name;
                    stockBook.Remark = entity.In_Class_Name + "，入库单号：" + entity.Bill_No;
                    if (!stockBookObj.Insert(stockBook, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }

                //更新序列号
                BillNoHelper billNoObj = new BillNoHelper();
                // Runs once per bill, after all of its items, so a bill advances the sequence by
                // one call regardless of its item count.
                if (!billNoObj.UpdateSequenceNo(entity.Shop_Code, BillNoHelper.BillType.入库单, trans))
                {
                    throw new Exception("更新单据序号失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every step above throws its own message, and this wraps it once more with the
                // method prefix.
                throw new Exception(CODE_PATH + "InBill.ChargeItemIn(...):" + ex.Message);
            }
        }

        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // errorMsg is never set here; a failure surfaces only as an exception.
            errorMsg = null;
            try
            {
                // Delegates entirely to the data-access Delete by header id. No transaction or
                // stock change is made in this class.
                return inBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + ex.Message);
            }
        }

        public bool Update(InBillInfo entity,
                           string oldName,
                           out string errorMsg,
                           params object[] args)
        {
            errorMsg = null;
            try
            {
                // The uniqueness check compares Storage_Name, and runs only when it differs from
                // oldName. An unchanged name skips the lookup and goes straight to the update.
                if (entity.Storage_Name != oldName
                    && ExistsByName(entity.Storage_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的入库单！";
                    return false;
                }

                // Writes the header only. Items and stock are not touched.
                return inBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询处理
        public bool ExistsByID(int rID)
        {
            try
            {
                return inBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string storage_Name)
        {
            try
            {
                return inBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + ex.Message);
            }
        }

        public InBillInfo GetEntity(int rID)
        {
            try
            {
                return inBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// The filter and sort strings are passed through unchanged to the data-access layer.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return inBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paging values are forwarded as given. This class does no range checking on currPage or
        /// pageSize.
        /// </summary>
        public DataTable GetDataList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                return inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Pair with the paged GetDataList using the same filter to get the total row count.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return inBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Same query as the unpaged GetDataList, mapped into InBillInfo objects.
        /// </summary>
        public List<InBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged query mapped into entities. The paging values are passed on untouched.
        /// </summary>
        public List<InBillInfo> GetList(int currPage,
                                     int pageSize,
                                     string sqlFilter,
                                     string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps rows in table order. An empty table gives an empty list, not null. A column missing
        /// from the table makes the DataRow indexer throw, which the calling GetList wraps.
        /// </summary>
        private List<InBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<InBillInfo> list = new List<InBillInfo>();
            InBillInfo item = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new InBillInfo();
                DataRow row = dtb.Rows[i];

                // Each column is copied only when it is not DBNull, so a null column leaves that
                // property at whatever InBillInfo's constructor sets.
                if (row["RID"] != DBNull.Value)
                {
                    item.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Bill_No"] != DBNull.Value)
                {
                    item.Bill_No = row["Bill_No"].ToString();
                }
                if (row["Out_Bill_No"] != DBNull.Value)
                {
                    item.Out_Bill_No = row["Out_Bill_No"].ToString();
                }
                if (row["Invoice_No"] != DBNull.Value)
                {
                    item.Invoice_No = row["Invoice_No"].ToString();
                }
                if (row["Storage_Code"] != DBNull.Value)
                {
                    item.Storage_Code = row["Storage_Code"].ToString();
                }
                if (row["Storage_Name"] != DBNull.Value)
                {
                    item.Storage_Name = row["Storage_Name"].ToString();
                }

                if (row["In_Class_Code"] != DBNull.Value)
                {
                    item.In_Class_Code = row["In_Class_Code"].ToString();
                }
                if (row["In_Class_Name"] != DBNull.Value)
                {
                    item.In_Class_Name = row["In_Class_Name"].ToString();
                }
                if (row["Supplier_Code"] != DBNull.Value)
                {
                    item.Supplier_Code = row["Supplier_Code"].ToString();
                }
                if (row["Supplier_Name"] != DBNull.Value)
                {
                    item.Supplier_Name = row["Supplier_Name"].ToString();
                }
                if (row["Supplier_Type"] != DBNull.Value)
                {
                    item.Supplier_Type = row["Supplier_Type"].ToString();
                }

                if (row["Register_Code"] != DBNull.Value)
                {
                    item.Register_Code = row["Register_Code"].ToString();
                }
                if (row["Register_Name"] != DBNull.Value)
                {
                    item.Register_Name = row["Register_Name"].ToString();
                }
                if (row["Register_Date"] != DBNull.Value)
                {
                    // The date columns and the numeric columns go through Convert, so the stored
                    // value must be convertible to the target type or the whole list fails.
                    item.Register_Date = Convert.ToDateTime(row["Register_Date"]);
                }
                if (row["Checker_Code"] != DBNull.Value)
                {
                    item.Checker_Code = row["Checker_Code"].ToString();
                }
                if (row["Checker_Name"] != DBNull.Value)
                {
                    item.Checker_Name = row["Checker_Name"].ToString();
                }
                if (row["Check_Date"] != DBNull.Value)
                {
                    item.Check_Date = Convert.ToDateTime(row["Check_Date"]);
                }

                if (row["Bill_Amount"] != DBNull.Value)
                {
                    item.Bill_Amount = Convert.ToDecimal(row["Bill_Amount"]);
                }
                if (row["Print_Count"] != DBNull.Value)
                {
                    item.Print_Count = Convert.ToInt32(row["Print_Count"]);
                }
                if (row["Last_Print_Date"] != DBNull.Value)
                {
                    item.Last_Print_Date = Convert.ToDateTime(row["Last_Print_Date"]);
                }
                if (row["Status"] != DBNull.Value)
                {
                    item.Status = row["Status"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    item.Remark = row["Remark"].ToString();
                }

                if (row["Shop_Code"] != DBNull.Value)
                {
                    item.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    item.Shop_Name = row["Shop_Name"].ToString();
                }

                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Queries item rows rather than headers, through the item data-access object.
        /// </summary>
        public DataTable GetBillItemDataList(int currPage,
                                             int pageSize,
                                             string sqlFilter,
                                             string orderBy)
        {
            try
            {
                return inBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                return inBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Both totals come back through out parameters. When the query throws, the wrapped
        /// exception replaces any result.
        /// </summary>
        public void GetBillItemTotalAmount(string sqlFilter,
                                           out decimal totalAmount,
                                           out int totalQuantity)
        {
            try
            {
                inBillItemObj.GetTotalAmount(sqlFilter,
                                             out totalAmount,
                                             out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
        #endregion  
    }
}
