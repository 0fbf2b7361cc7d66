/*
 * Records outgoing stock bills. It writes a bill header and its item lines, deducts each item from
 * the shop's stock and from its spec-level detail, logs one stock-book entry per item and adjusts
 * per-device stock records, all inside one SQL transaction. Add and Add_AutoSplitBill assign bill
 * numbers and open the transaction, then hand the writing and the stock checks to ChargeItemOut;
 * they roll back when it returns false or throws. Add_AutoSplitBill first splits one bill into
 * several, using a configured limit on items per bill. The remaining methods are thin reads and
 * updates over the two data-access objects created in the constructor, plus mapping from rows to
 * header and item entities.
 */
using System;
using System.Transactions;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

//模块命名空间
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// A business-layer class for outgoing bills. Each instance holds its own header and item
    /// data-access objects. The write path and the read helpers both use them, so one instance
    /// serves either kind of call.
    /// </summary>
    public class OutBill
    {
        //模块路径
        private const string CODE_PATH = "Core.OutBill.";

        //数据访问对象
        private PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBill outBillObj;
        /// <summary>
        /// The header access object above and this item access object are created once per instance
        /// in the constructor and reused by every method. The device-ID, stock, stock-detail and
        /// stock-book access objects are instead created fresh inside the calls that need them.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItem outBillItemObj;

        //构造函数
        public OutBill()
        {
            // Both objects must exist before any method runs, since no method checks them for null
            // before use.
            outBillObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBill();
            outBillItemObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItem();
        }

        /// <summary>
        /// 自动拆分单据
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="billNoList">存储拆分的单据编号</param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="System.Exception">System.Exception</exception>
        /// <exception cref="TransactionException">System.Exception</exception>
        /// <exception cref="Exception">Exception</exception>
        public bool Add_AutoSplitBill(OutBillInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // The outputs are set first so that every return path leaves them defined. billNoList
            // stays null until the first bill is written, so an empty item list gives zero bills,
            // completes the transaction and returns true with billNoList still null.
            billNoList = null;
            errorMsg = null;
            List<OutBillInfo> entityList = new List<OutBillInfo>();
            // quantityPerBill must be positive, because a value of zero makes the modulo on the
            // next line throw DivideByZeroException before any transaction is opened.
            int quantityPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
            // This is ceiling division of the item count by the per-bill limit. For example, 7
            // items with a limit of 3 give 7 % 3 = 1, so 7 / 3 + 1 = 3 bills holding 3, 3 and 1
            // items. With 6 items, 6 % 3 = 0 and the result is exactly 2 bills.
            int count = (entity.Items.Count % quantityPerBill == 0 ? entity.Items.Count / quantityPerBill : entity.Items.Count / quantityPerBill + 1);
            // itemIndex runs across all bills rather than restarting for each one. Items therefore
            // keep their original order, and each is copied exactly once into exactly one split
            // bill.
            int itemIndex = 0;
            for (int i = 0; i < count; i++)
            {
                // Each split bill starts as a copy of the original header. The inner loop then
                // adds clones of that bill's share of the items, so later changes made while
                // writing one bill do not reach the original item objects.
                OutBillInfo newEntity = entity.Clone(false);
                decimal newTotalAmount = 0.0m;
                for (int j = 0; j < quantityPerBill; j++)
                {
                    // This guards the last bill, whose loop still runs quantityPerBill times but
                    // finds fewer items left. In the 7-item example, the third bill's loop finds
                    // one item and skips two passes.
                    if (itemIndex < entity.Items.Count)
                    {
                        BillItemInfo newItem = entity.Items[itemIndex].Clone();
                        newEntity.Items.Add(newItem);
                        newTotalAmount += newItem.Amount;
                        itemIndex++;
                    }
                }
                // The bill total is recomputed as the sum of its own items' Amount values, so the
                // split totals together equal the sum of all item amounts, whatever the original
                // header's Bill_Amount held.
                newEntity.Bill_Amount = newTotalAmount;
                entityList.Add(newEntity);
            }
            try
            {
                // All split bills share one transaction, so a failure on any bill rolls back the
                // bills already written earlier in this loop as well.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        BillNoHelper billNoHelper = new BillNoHelper();
                        foreach (OutBillInfo newEntity in entityList)
                        {
                            // Each number is requested with the open transaction. For every bill
                            // after the first, the request comes after the previous bill's
                            // ChargeItemOut has called UpdateSequenceNo in that same transaction.
                            // All split bills use the original entity's Shop_Code and the same
                            // type code that Add and ChargeItemOut use.
                            newEntity.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, "2", systemConfig, tw.Transaction);

                            // A false return means a stock rule failed, and errorMsg carries the
                            // message describing it. The header and item rows that ChargeItemOut
                            // had already inserted for this bill are undone together with
                            // everything else by the rollback.
                            if (!ChargeItemOut(newEntity, tw.Transaction, out errorMsg))
                            {
                                tw.Rollback();
                                return false;
                            }

                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }
                            billNoList.Add(newEntity.Bill_No);
                        }

                        // This line is reached only after every split bill has been written,
                        // numbered and added to billNoList.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception, including those ChargeItemOut throws for failed inserts
                        // or updates, rolls the transaction back. It is then rethrown to the outer
                        // handler, which rewraps it.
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
                // Only the message survives the rewrap: callers receive a plain System.Exception
                // whose message is CODE_PATH, then "OutBill.Add_AutoSplitBill(...):", then the
                // inner message. The inner exception's type and stack are not attached.
                throw new System.Exception(CODE_PATH + "OutBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 出库单号由系统默认生成
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="System.Exception">System.Exception</exception>
        /// <exception cref="TransactionException">System.Exception</exception>
        /// <exception cref="Exception">Exception</exception>
        public bool Add(OutBillInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            // The number is taken before the transaction opens and without a transaction argument,
            // unlike Add_AutoSplitBill. The shop's sequence is advanced later, inside
            // ChargeItemOut, under the transaction.
            entity.Bill_No = new PRINENOR.Modules.Membershop.Core.Business.Goods.BillNoHelper().GetNewBillNo(entity.Shop_Code, "2", systemConfig);
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // ChargeItemOut reports a broken stock rule by returning false with
                        // errorMsg set, and a failed insert or update by throwing. Both paths end
                        // in Rollback: the first in the else branch, the second in the catch.
                        bool result = ChargeItemOut(entity, tw.Transaction, out errorMsg);
                        if (result)
                        {
                            tw.Complete();
                            return true;
                        }
                        else
                        {
                            tw.Rollback();
                            return false;
                        }
                    }
                    catch (Exception)
                    {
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
                // The message is formed as in Add_AutoSplitBill, with "OutBill.Add(...):" in place
                // of that method's name.
                throw new System.Exception(CODE_PATH + "OutBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 出库单的主记录和明细记录入库，并产生相应的库存记录
        /// </summary>
        /// <param name="entity">要添加的出库单详细信息（包括主记录和明细记录）</param>
        /// <param name="trans"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        /// <exception cref="System.Exception">System.Exception</exception>
        /// <exception cref="SqlException">System.Exception</exception>
        /// <exception cref="Exception">Exception</exception>
        public bool ChargeItemOut(OutBillInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // The caller must pass an open transaction and owns its commit and rollback. This
            // method inserts rows before it checks stock, so a false return or an exception leaves
            // inserted header, item and device rows behind that only the caller's rollback
            // removes. The outcome: true when all items pass, false with errorMsg for a broken
            // stock rule, an exception for a failed write.
            errorMsg = null;
            try
            {
                int insertedID = 0;

                // The header is inserted first because its new RID is the MasterID that every item
                // row needs.
                if (!outBillObj.Insert(entity, trans, out insertedID))
                {
                    throw new System.Exception("插入单据主记录失败！");
                }

                // The RID is written back to the caller's entity, so after the call the entity
                // holds its database key even if a later step fails.
                entity.RID = insertedID;

                foreach (BillItemInfo e in entity.Items)
                {
                    e.MasterID = insertedID;

                    // Items without a spec code receive the item's default spec code and the
                    // placeholder spec "---" before the item row is stored. The stored row and the
                    // later stock-detail lookup therefore use the same code.
                    if (string.IsNullOrEmpty(e.Item_SpecCode))
                    {
                        e.Item_SpecCode = PRINENOR.Modules.Membershop.Core.Enums.GlobalVariables.GetDefaultItemSpecCode(e.Item_Code);
                        e.Item_Spec = "---";
                    }

                    int insertedItemID = 0;
                    // The new item RID returned here links this item's device-ID rows inserted
                    // just below.
                    if (!outBillItemObj.Insert(e, trans, out insertedItemID))
                    {
                        throw new System.Exception("插入明细记录失败！");
                    }

                    // Device IDs are stored under their item's RID. A failed insert throws and
                    // aborts the whole bill through the caller's rollback.
                    if (e.DeviceIDs.Count > 0)
                    {
                        PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItemDeviceID deviceIDObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItemDeviceID();
                        foreach (BillItemDeviceIDInfo deviceIDInfo in e.DeviceIDs)
                        {
                            deviceIDInfo.ItemID = insertedItemID;
                            if (!deviceIDObj.Insert(deviceIDInfo, trans))
                            {
                                throw new System.Exception("插入设备ID失败！");
                            }
                        }
                    }
                }

                // Stock work begins only after all header, item and device rows are written. It
                // runs as a second pass over the same items, and every read and update uses the
                // caller's transaction.
                PRINENOR.Modules.Membershop.Core.DataAccess.Goods.Stock stockObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.Stock();
                PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockDetail stockDetailObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockDetail();
                PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockBook stockBookObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockBook();

                //循环产生相应的库存流水账记录，并更新库存主记录的相应数量
                foreach (BillItemInfo e in entity.Items)
                {
                    int stockID = 0;
                    decimal itemPreCount = 0.0m;
                    decimal itemCurCount = 0.0m;
                    // Stock is looked up by shop code and item code. A null result and a record
                    // with RID 0 are treated the same way: the bill is refused with a message
                    // naming the item.
                    StockInfo stockInfo = stockObj.GetEntity(entity.Shop_Code, e.Item_Code, trans);
                    if (stockInfo == null || stockInfo.RID == 0)
                    {
                        errorMsg = "系统中不存在商品“" + e.Item_Name + "”的库存记录，不能办理出库！";
                        return false;
                    }
                    // Stock_Status is a string compared against the Locked enum's integer value
                    // formatted with "d". Locked stock refuses the item whatever its quantity, and
                    // the lock reason is included in errorMsg.
                    if (stockInfo.Stock_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.StockManage.StockStatus.Locked).ToString("d"))
                    {
                        errorMsg = e.Item_Name + " 的库存已被锁定(锁定原因为：" + stockInfo.Lock_Desc + ")，暂时不能办理入出库！";
                        return false;
                    }
                    // A quantity equal to the stock is allowed and leaves zero; only a larger
                    // quantity is refused. The current stock is reported with two decimal places
                    // in errorMsg.
                    if (e.Quantity > stockInfo.Stock_Count)
                    {
                        errorMsg = "“" + e.Item_Name + "”库存不足，当前库存为：" + stockInfo.Stock_Count.ToString("F2");
                        return false;
                    }

                    // The outgoing quantity is negated and then added. Example: a stock of 10 and
                    // a quantity of 3 give quantity -3, itemPreCount 10 and itemCurCount 7.
                    decimal quantity = e.Quantity * -1.0m;
                    stockID = stockInfo.RID;
                    itemPreCount = stockInfo.Stock_Count;
                    itemCurCount = stockInfo.Stock_Count + quantity;
                    //更新库存明细记录的数量字段
                    if (!string.IsNullOrEmpty(e.Item_SpecCode))
                    {
                        // The spec-level detail must exist and must also hold enough stock for
                        // this item. It is checked and decremented before the main stock record
                        // changes.
                        StockDetailInfo stockDetailInfo = stockDetailObj.GetEntity(stockID, e.Item_SpecCode, trans);
                        if (stockDetailInfo == null || stockDetailInfo.RID == 0)
                        {
                            errorMsg = "系统中不存在商品\"" + e.Item_Name + "\"（规格：" + e.Item_Spec + "）的库存明细记录，不能办理出库！";
                            return false;
                        }
                        if (e.Quantity > stockDetailInfo.Stock_Count)
                        {
                            errorMsg = "“" + e.Item_Name + "”（规格：" + e.Item_Spec + "）库存不足，该规格的库存为：" + stockDetailInfo.Stock_Count.ToString("F2");
                            return false;
                        }
                        // Example: a detail stock of 4 and a quantity of 3 give 1. The main and
                        // detail counts are each decremented from their own current values, not
                        // derived from each other.
                        stockDetailInfo.Stock_Count = stockDetailInfo.Stock_Count + quantity;
                        // A failed detail update returns false with a message instead of throwing.
                        // The caller still rolls back, but it sees errorMsg rather than an
                        // exception.
                        if (!stockDetailObj.Update(stockDetailInfo, trans))
                        {
                            errorMsg = "更新\"" + e.Item_Name + "\"的库存明细数量失败！";
                            return false;
                        }
                    }

                    //更新库存主记录的数量字段
                    stockInfo.Stock_Count = itemCurCount;
                    // A failed main stock update throws instead. The outer catch rewraps it, and
                    // the caller's catch rolls back.
                    if (!stockObj.Update(stockInfo, trans))
                    {
                        throw new System.Exception("更新\"" + e.Item_Name + "\"的库存数量失败！");
                    }
                    //产生库存流水账记录
                    StockBookInfo stockBook = new StockBookInfo();
                    // The stock-book row records the movement with a negative This_Quantity and
                    // the before and after counts computed above. In the example these are -3, 10
                    // and 7. Direction is always written as "2" by this method.
                    stockBook.Stock_ID = stockID;
                    stockBook.Storage_Code = entity.Storage_Code;
                    stockBook.Storage_Name = entity.Storage_Name;
                    stockBook.Item_Code = e.Item_Code;
                    stockBook.Item_Name = e.Item_Name;
                    stockBook.Item_SpecCode = e.Item_SpecCode;
                    stockBook.Item_Spec = e.Item_Spec;
                    stockBook.Unit = e.Unit;
                    stockBook.Price = e.Price;
                    stockBook.This_Quantity = e.Quantity * -1.0m;
                    stockBook.Pre_Quantity = itemPreCount;
                    stockBook.After_Quantity = itemCurCount;
                    stockBook.Amount = e.Amount;
                    stockBook.Direction = "2";
                    stockBook.Class_Code = entity.Out_Class_Code;
                    stockBook.Class_Name = entity.Out_Class_Name;
                    stockBook.Biz_No = entity.Bill_No;
                    stockBook.TradingObject_Code = entity.Receiver_Code;
                    stockBook.TradingObject_Name = entity.Receiver_Name;
                    // The entry is stamped with the bill's checker and check date, not with the
                    // current time or the current user.
                    stockBook.Operate_Date = entity.Check_Date;
                    stockBook.Operator_Code = entity.Checker_Code;
                    stockBook.Operator_Name = entity.Checker_Name;
                    stockBook.Shop_Code = entity.Shop_Code;
                    stockBook.Shop_Name = entity.Shop_Name;
                    // The remark joins the out class name with the bill number, so each entry
                    // names the bill it came from, alongside Biz_No.
                    stockBook.Remark = entity.Out_Class_Name + "，出库单号：" + entity.Bill_No;
                    if (!stockBookObj.Insert(stockBook, trans))
                    {
                        throw new System.Exception("记录\"" + e.Item_Name + "\"的库存流水账失败！");
                    }

                    //批量更新串号
                    if (e.DeviceIDs != null && e.DeviceIDs.Count > 0)
                    {
                        // Device-level stock records are stamped with the bill's checker, the
                        // client IP and the current time, and carry the bill number in their
                        // remark.
                        string operatorCode = entity.Checker_Code;
                        string operatorName = entity.Checker_Name;
                        string clientIP = PRINENOR.Utils.Net.GetClientIP();
                        DateTime operateTime = DateTime.Now;
                        string remark = "出库单号：" + entity.Bill_No;
                        string stockItemCode = stockInfo.Item_Code;
                        // This is read after stockInfo.Stock_Count was set to itemCurCount, so it
                        // holds the count after the deduction (7 in the example above).
                        decimal currStockCount = stockInfo.Stock_Count;

                        StockDeviceID stockDeviceIDObj = new StockDeviceID();
                        StockDeviceIDInfo stockDeviceIDInfo = null;
                        foreach (BillItemDeviceIDInfo deviceIDInfo in e.DeviceIDs)
                        {
                            // A non-negative quantity removes each device ID from the stock's
                            // device records. A negative quantity passes the stock check and, once
                            // negated, raises the stock; in that case each device ID is added back
                            // with Create_Type "1".
                            if (e.Quantity >= 0)
                            {
                                // These calls report failure through errorMsg and a false return,
                                // which this method passes straight up without adding its own
                                // message.
                                if (!stockDeviceIDObj.Delete(stockID, deviceIDInfo.DeviceID, operatorCode, operatorName, clientIP, operateTime, remark, trans, out errorMsg))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                stockDeviceIDInfo = new StockDeviceIDInfo() { StockID = stockID, DeviceID = deviceIDInfo.DeviceID, Create_Type = "1", Create_Date = DateTime.Now, Remark = "" };
                                if (!stockDeviceIDObj.Add(stockDeviceIDInfo, stockItemCode, currStockCount, operatorCode, operatorName, clientIP, operateTime, remark, trans, out errorMsg))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                //更新单据处理序号
                if (!new PRINENOR.Modules.Membershop.Core.Business.Goods.BillNoHelper().UpdateSequenceNo(entity.Shop_Code, "2", trans))
                {
                    // Reached when the shop's sequence update fails. The sequence is advanced once
                    // per bill and only after every item has passed, since any earlier false
                    // return skips this step.
                    throw new System.Exception("更新单据序号失败！");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown above are rewrapped here, and Add or Add_AutoSplitBill wrap
                // them again. A failed header insert under Add therefore reads
                // "Core.OutBill.OutBill.Add(...):Core.OutBill.OutBill.ChargeItemOut(...):"
                // followed by the original text.
                throw new System.Exception(CODE_PATH + "OutBill.ChargeItemOut(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除出库单记录，因为与stock_book有关联，删除了出库记录将导致库存与流水账不一致，因此慎删
        /// </summary>
        /// <param name="rID">出库单RID</param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Only the header row is deleted. Items, device IDs, stock and the stock book are
                // left as they are, and no transaction is used.
                return outBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改出库单主记录信息
        /// </summary>
        /// <param name="entity">要修改的出库单主记录信息</param>
        /// <param name="oldName">要修改的出库单原先名</param>
        /// <param name="args"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public bool Update(OutBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A name is looked up only when Storage_Name differs from oldName. An unchanged
                // name is saved without a lookup, so the record does not clash with itself.
                if (entity.Storage_Name != oldName && ExistsByName(entity.Storage_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的出库单！";
                    return false;
                }

                // Only the header is saved; items and stock counts are not touched here.
                return outBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新打印记录
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="printDate"></param>
        /// <param name="printOperator"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // The bill is identified by its number rather than its RID. This method's error
                // prefix has no "OutBill." segment, so messages start with
                // "Core.OutBill.UpdatePrintInfo(...):".
                return outBillObj.UpdatePrintInfo(billNo, printDate, printOperator);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "UpdatePrintInfo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 记录是否存在
        /// </summary>
        /// <param name="rID">出库单RID</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public bool ExistsByID(int rID)
        {
            try
            {
                // A direct pass-through. A failed query surfaces as a rewrapped exception rather
                // than as false.
                return outBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 记录是否存在
        /// </summary>
        /// <param name="storage_Name">出库单名称</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // Update calls this to keep Storage_Name values distinct. The match uses exactly
                // the value passed in.
                return outBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据出库单号返回相应的对象（本方法不返回出库单对应的明细记录列表）
        /// </summary>
        /// <param name="rID">出库单RID</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public OutBillInfo GetEntity(int rID)
        {
            try
            {
                // Returns the header only. Items is left as the data-access object returned it.
                return outBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据出库单号返回相应的对象
        /// </summary>
        /// <param name="billNo">出库单号</param>
        /// <param name="loadBillItems">是否同时装载明细记录</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public OutBillInfo GetEntity(string billNo, bool loadBillItems)
        {
            try
            {
                // Reads outside any transaction. GetEntityByBillNo is the variant for callers that
                // hold one.
                OutBillInfo outBillInfo = outBillObj.GetEntity(billNo);
                if (loadBillItems)
                {
                    // Items are fetched with a filter built from the header's integer RID and
                    // ordered by item RID.
                    DataTable dtb = outBillItemObj.GetDataList("MasterID=" + outBillInfo.RID.ToString(), "RID ASC");
                    List<BillItemInfo> billItems = new List<BillItemInfo>();
                    BillItemInfo entity = null;
                    PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItemDeviceID deviceIDObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItemDeviceID();
                    DataTable deviceIDTbl = null;
                    BillItemDeviceIDInfo deviceIDInfo = null;
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        entity = new BillItemInfo();
                        DataRow dr = dtb.Rows[i];
                        // Each column is copied only when it is not DBNull, so null columns leave
                        // BillItemInfo's defaults. Every column named here must exist in the
                        // table, or the DataRow indexer throws.
                        if (dr["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != DBNull.Value)
                        {
                            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Type"] != DBNull.Value)
                        {
                            entity.Item_Type = dr["Item_Type"].ToString();
                        }
                        if (dr["Item_Category"] != DBNull.Value)
                        {
                            entity.Item_Category = dr["Item_Category"].ToString();
                        }
                        if (dr["Item_Code"] != DBNull.Value)
                        {
                            entity.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != DBNull.Value)
                        {
                            entity.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Item_SpecCode"] != DBNull.Value)
                        {
                            entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                        }
                        if (dr["Item_Spec"] != DBNull.Value)
                        {
                            entity.Item_Spec = dr["Item_Spec"].ToString();
                        }
                        if (dr["Input_Code"] != DBNull.Value)
                        {
                            entity.Input_Code = dr["Input_Code"].ToString();
                        }
                        if (dr["Unit"] != DBNull.Value)
                        {
                            entity.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != DBNull.Value)
                        {
                            entity.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != DBNull.Value)
                        {
                            entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != DBNull.Value)
                        {
                            entity.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        // One query per item loads its device IDs. A null or empty table leaves
                        // entity.DeviceIDs as BillItemInfo created it.
                        deviceIDTbl = deviceIDObj.GetDataList("ItemID=" + entity.RID, "RID ASC");
                        if (deviceIDTbl != null && deviceIDTbl.Rows.Count > 0)
                        {
                            foreach (DataRow deviceIDRow in deviceIDTbl.Rows)
                            {
                                deviceIDInfo = new BillItemDeviceIDInfo();
                                deviceIDInfo.DeviceID = deviceIDRow["DeviceID"].ToString();
                                deviceIDInfo.ItemID = Convert.ToInt32(deviceIDRow["ItemID"]);
                                entity.DeviceIDs.Add(deviceIDInfo);
                            }
                        }

                        billItems.Add(entity);
                    }

                    // The loaded list replaces any Items the header came with. When loadBillItems
                    // is false, Items is left as the data-access object returned it.
                    outBillInfo.Items = billItems;
                }

                return outBillInfo;
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据出库单号返回相应的对象
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="loadBillItems"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public OutBillInfo GetEntityByBillNo(string billNo, bool loadBillItems, SqlTransaction trans)
        {
            try
            {
                // Uses the same mapping as GetEntity(string, bool), but every read takes the
                // caller's transaction. The reads therefore see rows that transaction wrote and
                // has not yet committed.
                OutBillInfo outBillInfo = outBillObj.GetEntityByBillNo(billNo, trans);
                if (loadBillItems)
                {
                    // The item filter and column mapping repeat those in GetEntity(string, bool),
                    // so a change to either must be made in both places.
                    DataTable dtb = outBillItemObj.GetDataList("MasterID=" + outBillInfo.RID.ToString(), "RID ASC", trans);
                    List<BillItemInfo> billItems = new List<BillItemInfo>();
                    BillItemInfo entity = null;
                    PRINENOR.Modules.Membershop.Core.DataAccess.Goods.OutBillItemDeviceID deviceIDObj = new OutBillItemDeviceID();
                    DataTable deviceIDTbl = null;
                    BillItemDeviceIDInfo deviceIDInfo = null;
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        entity = new BillItemInfo();
                        DataRow dr = dtb.Rows[i];
                        if (dr["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != DBNull.Value)
                        {
                            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Type"] != DBNull.Value)
                        {
                            entity.Item_Type = dr["Item_Type"].ToString();
                        }
                        if (dr["Item_Category"] != DBNull.Value)
                        {
                            entity.Item_Category = dr["Item_Category"].ToString();
                        }
                        if (dr["Item_Code"] != DBNull.Value)
                        {
                            entity.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != DBNull.Value)
                        {
                            entity.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Item_SpecCode"] != DBNull.Value)
                        {
                            entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                        }
                        if (dr["Item_Spec"] != DBNull.Value)
                        {
                            entity.Item_Spec = dr["Item_Spec"].ToString();
                        }
                        if (dr["Input_Code"] != DBNull.Value)
                        {
                            entity.Input_Code = dr["Input_Code"].ToString();
                        }
                        if (dr["Unit"] != DBNull.Value)
                        {
                            entity.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != DBNull.Value)
                        {
                            entity.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != DBNull.Value)
                        {
                            entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != DBNull.Value)
                        {
                            entity.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        // The device-ID read joins the caller's transaction too, as the two reads above it.
                        deviceIDTbl = deviceIDObj.GetDataList("ItemID=" + entity.RID, "RID ASC", trans);
                        if (deviceIDTbl != null && deviceIDTbl.Rows.Count > 0)
                        {
                            foreach (DataRow deviceIDRow in deviceIDTbl.Rows)
                            {
                                deviceIDInfo = new BillItemDeviceIDInfo();
                                deviceIDInfo.DeviceID = deviceIDRow["DeviceID"].ToString();
                                deviceIDInfo.ItemID = Convert.ToInt32(deviceIDRow["ItemID"]);
                                entity.DeviceIDs.Add(deviceIDInfo);
                            }
                        }

                        billItems.Add(entity);
                    }

                    outBillInfo.Items = billItems;
                }

                return outBillInfo;
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetEntityByBillNo(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 返回数据集（用于绑定数据列表控件）
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>数据集</returns>
        /// <exception cref="Exception">Exception</exception>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order strings go straight to the data-access object as SQL
                // fragments.
                return outBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回数据集（用于绑定数据列表控件）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>数据集</returns>
        /// <exception cref="Exception">Exception</exception>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The paging arguments pass through unchanged; whether pages count from zero or
                // one depends on the data-access object.
                return outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows for the same filter form that GetDataList takes, so it can be paired
                // with the paged lists.
                return outBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回实体类的集合
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>实体类的集合</returns>
        /// <exception cref="Exception">Exception</exception>
        public List<OutBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = outBillObj.GetDataList(sqlCondition, orderBy);
                // Converts the unpaged table into header entities; items are not loaded.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回实体类的集合
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>实体类的集合</returns>
        /// <exception cref="Exception">Exception</exception>
        public List<OutBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The same conversion applied to a single page of rows.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把数据表转换为实体类的集合
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>实体类的集合</returns>
        private List<OutBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one header per row, in row order. Columns are copied only when not DBNull, so
            // missing values keep the OutBillInfo defaults. The table must contain every column
            // read below, or the DataRow indexer throws; Items is never filled here.
            List<OutBillInfo> list = new List<OutBillInfo>();
            OutBillInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new OutBillInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Bill_No"] != DBNull.Value)
                {
                    entity.Bill_No = dr["Bill_No"].ToString();
                }
                if (dr["In_Bill_No"] != DBNull.Value)
                {
                    entity.In_Bill_No = dr["In_Bill_No"].ToString();
                }
                if (dr["Storage_Code"] != DBNull.Value)
                {
                    entity.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != DBNull.Value)
                {
                    entity.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["Out_Class_Code"] != DBNull.Value)
                {
                    entity.Out_Class_Code = dr["Out_Class_Code"].ToString();
                }
                if (dr["Out_Class_Name"] != DBNull.Value)
                {
                    entity.Out_Class_Name = dr["Out_Class_Name"].ToString();
                }
                if (dr["Receiver_Code"] != DBNull.Value)
                {
                    entity.Receiver_Code = dr["Receiver_Code"].ToString();
                }
                if (dr["Receiver_Name"] != DBNull.Value)
                {
                    entity.Receiver_Name = dr["Receiver_Name"].ToString();
                }
                if (dr["Receiver_Type"] != DBNull.Value)
                {
                    entity.Receiver_Type = dr["Receiver_Type"].ToString();
                }
                if (dr["Register_Code"] != DBNull.Value)
                {
                    entity.Register_Code = dr["Register_Code"].ToString();
                }
                if (dr["Register_Name"] != DBNull.Value)
                {
                    entity.Register_Name = dr["Register_Name"].ToString();
                }
                if (dr["Register_Date"] != DBNull.Value)
                {
                    // The date columns go through Convert.ToDateTime, so a value that is not a
                    // date throws, and GetList rewraps the error.
                    entity.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
                }
                if (dr["Checker_Code"] != DBNull.Value)
                {
                    entity.Checker_Code = dr["Checker_Code"].ToString();
                }
                if (dr["Checker_Name"] != DBNull.Value)
                {
                    entity.Checker_Name = dr["Checker_Name"].ToString();
                }
                if (dr["Check_Date"] != DBNull.Value)
                {
                    entity.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
                }
                if (dr["Bill_Amount"] != DBNull.Value)
                {
                    entity.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
                }
                if (dr["Print_Count"] != DBNull.Value)
                {
                    entity.Print_Count = Convert.ToInt32(dr["Print_Count"]);
                }
                if (dr["Last_Print_Date"] != DBNull.Value)
                {
                    entity.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
                }
                if (dr["Status"] != DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 返回数据集（用于绑定数据列表控件）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>数据集</returns>
        /// <exception cref="Exception">Exception</exception>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Returns item rows across bills, filtered by the caller's SQL fragment, as raw
                // table rows rather than BillItemInfo objects.
                return outBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // The count that pairs with GetBillItemDataList for the same filter.
                return outBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回数据集（用于绑定数据列表控件）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>数据集</returns>
        /// <exception cref="Exception">Exception</exception>
        public DataTable GetBillItemDeviceIDDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Device-ID access objects are created for each call, unlike the header and item
                // objects held in fields.
                var outBillItemDeviceIDObj = new OutBillItemDeviceID();
                return outBillItemDeviceIDObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetBillItemDeviceIDDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取记录条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception</exception>
        public int GetBillItemDeviceIDDataListCnt(string sqlFilter)
        {
            try
            {
                var outBillItemDeviceIDObj = new OutBillItemDeviceID();
                // The count that pairs with GetBillItemDeviceIDDataList for the same filter.
                return outBillItemDeviceIDObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetBillItemDeviceIDDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取明细表的汇总数据
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalAmount"></param>
        /// <param name="totalQuantity"></param>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both totals are set by the data-access call. totalQuantity is an int here, while
                // item Quantity is a decimal elsewhere in this class.
                outBillItemObj.GetTotalAmount(sqlFilter, out  totalAmount, out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new System.Exception(CODE_PATH + "OutBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
    }
}
