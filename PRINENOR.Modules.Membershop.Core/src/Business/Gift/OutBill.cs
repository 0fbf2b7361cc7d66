/*
 * Posts and queries gift stock-out bills through the data-access OutBill and OutBillItem objects
 * held in the two fields. Add and Add_AutoSplitBill each open a TransactionWrapper, take bill
 * numbers from BillNoHelper and pass each bill to ChargeItemOut. ChargeItemOut inserts the header
 * and its items, lowers each gift's Stock row, writes a StockBook flow entry and advances the
 * shop's bill sequence, all on the caller's transaction. When ChargeItemOut returns false the
 * caller rolls back. Exceptions are rolled back and then rethrown as a new Exception whose message
 * starts with CODE_PATH and the method name. The other methods pass lookups, updates and list
 * queries to data access, and some convert the returned DataTable rows into entities.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using System.Data;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 出库管理相关业务逻辑类
    /// </summary>
    public class OutBill
    {
        #region 常量
        /// <summary>
        /// 代码路径常量
        /// </summary>
        private const string CODE_PATH = "Core.OutBill.";

        #endregion

        #region 实例属性
        /// <summary>
        /// 数据实体对象
        /// </summary>
        PRINENOR.Modules.Membershop.Core.DataAccess.Gift.OutBill outBillObj;

        /// <summary>
        /// 明细数据实体对象
        /// </summary>
        PRINENOR.Modules.Membershop.Core.DataAccess.Gift.OutBillItem outBillItemObj;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public OutBill()
        {
            // Both data-access objects are created once per instance and are shared by every
            // method, including the transactional posting path.
            outBillObj = new DataAccess.Gift.OutBill();
            outBillItemObj = new DataAccess.Gift.OutBillItem();
        }

        #endregion

        #region 成员函数

        /// <summary>
        /// 添加出库单信息（自动拆单，每张单据容纳的积分礼品种数由系统配置决定）
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="billNoList">拆分后的单据编号</param>
        /// <param name="errorMsg">操作失败时的错误信息</param>
        /// <returns></returns>
        public bool Add_AutoSplitBill(OutBillInfo entity, SystemConfig systemConfig, out List<string> billNoList, out string errorMsg, params object[] args)
        {
            //初始化
            billNoList = null;
            // Both out values start as null. billNoList stays null until a bill is posted, so an
            // empty item list gives zero pages, commits an empty transaction and returns true with
            // a null list.
            errorMsg = null;

            List<OutBillInfo> billList = new List<OutBillInfo>();
            // The configured item count per bill is the page size for splitting. It must be
            // positive because it is used as a divisor on the next line.
            int pagesize = systemConfig.BizConfigInfo.Item_Count_PerBill;
            // This is ceiling division: 7 items with 3 per bill gives 7 % 3 = 1, so 7 / 3 + 1 = 3
            // bills, while 6 items gives exactly 2 bills.
            int pageCnt = (entity.Items.Count % pagesize == 0) ? (entity.Items.Count / pagesize) : (entity.Items.Count / pagesize + 1);
            int itemIndex = 0;
            for (int idxPage = 0; idxPage < pageCnt; idxPage++)
            {
                // Each page gets its own bill object from entity.Clone(false), and that page's
                // cloned items are appended to it.
                OutBillInfo newBill = entity.Clone(false);
                for (int idxItem = 0; idxItem < pagesize; idxItem++)
                {
                    // itemIndex keeps counting across pages, so this guard only matters on the
                    // last page. With 7 items and 3 per bill, the third bill's inner loop runs
                    // three times but receives only item 6.
                    if (itemIndex < entity.Items.Count)
                    {
                        BillItemInfo newItem = entity.Items[itemIndex].Clone();
                        newBill.Items.Add(newItem);
                        itemIndex++;
                    }
                }
                billList.Add(newBill);
            }

            //依次提交单据
            try
            {
                // A single transaction covers every split bill. If any bill fails its stock check
                // or throws, the bills already posted in this loop are rolled back too, so the
                // split is saved in full or not at all.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        //启动事务
                        tw.BeginTrans();

                        //依次提交单据
                        BillNoHelper billNoHelper = new BillNoHelper();
                        // Bills are posted strictly in page order. For each bill, the number is
                        // fetched first and then the stock posting runs.
                        foreach (OutBillInfo bill in billList)
                        {
                            //获取新的单据编码
                            bill.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, "2", systemConfig, tw.Transaction);

                            //调用扣帐方法
                            if (!ChargeItemOut(bill, tw.Transaction, out errorMsg))
                            {
                                // ChargeItemOut has already set errorMsg to the reason, such as a
                                // missing stock record, locked stock or insufficient stock. That
                                // message is returned to the caller unchanged.
                                tw.Rollback();
                                return false;
                            }
                            // The list is created only when the first bill has posted
                            // successfully.
                            if (null == billNoList)
                            {
                                billNoList = new List<string>();
                            }
                            // Numbers are collected in posting order. On a false return, the list
                            // still holds the numbers of bills posted before the failing one, even
                            // though their work was rolled back.
                            billNoList.Add(bill.Bill_No);
                        }

                        //提交事务
                        tw.Complete();
                        // Complete commits the header, items, stock changes and flow entries of
                        // all split bills together.
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception is rolled back here before being rethrown to the outer
                        // handler, including one that ChargeItemOut has already wrapped.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch(Exception ex)
            {
                // This outer handler adds this method's prefix, so a failure raised in
                // ChargeItemOut reaches the caller with both prefixes in its message. The new
                // Exception carries only the message text, not the original exception.
                throw new Exception(CODE_PATH + "OutBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="entity">出库单信息实体</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Add(OutBillInfo entity, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            //获取单据编号（单据序列号+机构代码）
            entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, "2", systemConfig);

            // The bill number is fetched through the overload without a transaction, before the
            // transaction starts. ChargeItemOut still advances the sequence inside the
            // transaction.
            try
            {
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        //启动事务
                        tw.BeginTrans();
                
                        //调用扣帐方法
                        bool isOK = ChargeItemOut(entity, tw.Transaction, out errorMsg);

                        //交易成功，则提交事务；否则回退
                        if (isOK)
                        {
                            // Commit only when the whole posting has succeeded, including every
                            // item's stock check.
                            tw.Complete();
                            return true;
                        }
                        else
                        {
                            // A false result means a stock check failed partway through the items.
                            // Rolling back removes the header, the items and any stock or flow
                            // rows already written for earlier items.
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
            catch(Exception ex)
            {
                // The error is wrapped a second time, on top of the prefix that ChargeItemOut may
                // already have added.
                throw new Exception(CODE_PATH + "OutBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 出库账务处理（添加单据、单据项、减库存账户、记流水账）
        /// </summary>
        /// <param name="entity">出库单信息</param>
        /// <param name="trans">事务</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool ChargeItemOut(OutBillInfo entity, System.Data.SqlClient.SqlTransaction trans, out string errorMsg)
        {
            //初始化
            errorMsg = null;

            // This method never commits or rolls back; the caller decides based on the return
            // value or the exception. Failed writes throw, while a failed stock check returns
            // false with errorMsg set, and the caller must roll back in both cases.
            try
            {
                //向数据库中插入一条出库单记录
                int insertedBillRID = 0;
                // The header is inserted first because the RID returned through the out value
                // becomes every item's MasterID. It is also written back to entity.RID.
                if (!outBillObj.Insert(entity, trans, out insertedBillRID))
                {
                    throw new Exception("插入单据主记录失败！");
                }
                entity.RID = insertedBillRID;

                //向数据库中插入出库明细记录
                foreach (BillItemInfo item in entity.Items)
                {
                    // Each item is linked to this header before it is inserted. An empty Items
                    // list leaves a header with no items, no stock changes and only the sequence
                    // update.
                    item.MasterID = insertedBillRID;
                    if (!outBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                //用于:
                //1，减库存账；
                //2，记流水帐
                DataAccess.Gift.Stock stockObj = new DataAccess.Gift.Stock();
                DataAccess.Gift.StockBook stockBookObj = new DataAccess.Gift.StockBook();

                //遍历依次完成账务处理（减库存账，记流水账）
                foreach (BillItemInfo item in entity.Items)
                {
                    //用于记账
                    int stock_ID = 0;
                    // perQty and afterQty are the balances before and after this item. They are
                    // written both to the stock row and to the flow entry.
                    decimal perQty = 0;
                    decimal afterQty = 0;

                    //检查积分礼品当前是否可供出库
                    StockInfo stockInfo = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);
                    // If no stock row exists, or the row has RID 0, the gift has no stock record
                    // for this shop and nothing may be issued.
                    if (null == stockInfo || 0 == stockInfo.RID)
                    {
                        errorMsg = "系统中不存在礼品“" + item.Item_Name + "”的库存记录，不能办理出库！";
                        return false;
                    }
                    // Stock_Status is held as a string, so the Locked enum value is formatted as
                    // its decimal number for the comparison.
                    if (((int)StockStatus.Locked).ToString("d") == stockInfo.Stock_Status)     //如果库存被锁定,则不允许操作
                    {
                        errorMsg = item.Item_Name + " 的库存已被锁定(锁定原因为：" + stockInfo.Lock_Desc + ")，暂时不能办理入出库！";
                        return false;
                    }
                    // Issuing exactly the available count is allowed; only a quantity above
                    // Stock_Count is refused. The message shows the current stock with two
                    // decimals.
                    if (item.Quantity > stockInfo.Stock_Count)
                    {
                        errorMsg = "“" + item.Item_Name + "”库存不足，当前库存为：" + stockInfo.Stock_Count.ToString("F2");
                        return false;
                    }

                    //计算
                    decimal quantityChange = item.Quantity * (-1);
                    // Worked example: with Stock_Count 10 and Quantity 4, quantityChange is -4,
                    // perQty is 10 and afterQty is 6. The stock entity is set to 6 before the
                    // update.
                    stock_ID = stockInfo.RID;
                    perQty = stockInfo.Stock_Count;
                    afterQty = stockInfo.Stock_Count + quantityChange;
                    stockInfo.Stock_Count = afterQty;

                    //账务处理(减库存)
                    if (!stockObj.Update(stockInfo, trans))
                    {
                        throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                    }

                    //记流水账
                    StockBookInfo newFlowInfo = new StockBookInfo();
                    // The flow entry links to the stock row through its RID and copies the item's
                    // code, name, unit, price and amount.
                    newFlowInfo.Stock_ID = stock_ID;
                    newFlowInfo.Storage_Code = entity.Storage_Code;
                    newFlowInfo.Storage_Name = entity.Storage_Name;
                    newFlowInfo.Item_Code = item.Item_Code;
                    newFlowInfo.Item_Name = item.Item_Name;
                    newFlowInfo.Unit = item.Unit;
                    newFlowInfo.Price = item.Price;
                    // Outgoing movement is recorded as a negative quantity. In the example above
                    // the entry holds -4, 10 and 6, so Pre_Quantity plus This_Quantity equals
                    // After_Quantity.
                    newFlowInfo.This_Quantity = item.Quantity * (-1);	//库存，流出
                    newFlowInfo.Pre_Quantity = perQty;
                    newFlowInfo.After_Quantity = afterQty;
                    newFlowInfo.Amount = item.Amount;
                    // The same code "2" is passed to BillNoHelper for these bills.
                    newFlowInfo.Direction = "2";                        //出库
                    newFlowInfo.Class_Code = entity.Out_Class_Code;
                    newFlowInfo.Class_Name = entity.Out_Class_Name;
                    newFlowInfo.Biz_No = entity.Bill_No;
                    newFlowInfo.TradingObject_Code = entity.Receiver_Code;
                    newFlowInfo.TradingObject_Name = entity.Receiver_Name;
                    // The check date and checker are recorded as the operation time and operator;
                    // the register fields are not used here.
                    newFlowInfo.Operate_Date = entity.Check_Date;
                    newFlowInfo.Operator_Code = entity.Checker_Code;
                    newFlowInfo.Operator_Name = entity.Checker_Name;
                    newFlowInfo.Shop_Code = entity.Shop_Code;
                    newFlowInfo.Shop_Name = entity.Shop_Name;
                    // The remark joins the stock-out class name with the bill number so the flow
                    // entry can be traced back to this bill.
                    newFlowInfo.Remark = entity.Out_Class_Name + "，出库单号：" + entity.Bill_No;                                      
                    if (!stockBookObj.Insert(newFlowInfo, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }

                //更新出库单编号使用的序列号池
                if (!new BillNoHelper().UpdateSequenceNo(entity.Shop_Code, "2", trans))
                {
                    // The sequence is advanced once per bill, after every item has posted, on the
                    // same transaction. A rollback therefore also undoes the increment.
                    throw new Exception("更新单据序号失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every write failure above reaches the caller as one Exception carrying this
                // method's prefix.
                throw new Exception(CODE_PATH + "OutBill.ChargeItemOut(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="rID">记录ID（数据库中的主键）</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            try
            {
                // No stock or flow entries are reversed here. The result is what the data-access
                // Delete reports, and it runs without a transaction.
                return outBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="entity">出库单信息实体</param>
        /// <param name="oldName">修改前的名称，为null时表示无需进行重名校验，内部程序调用时可进行此类设置</param>
        /// <param name="errorMsg">操作失败时返回的错误信息</param>
        /// <param name="args">重载参数</param>
        /// <returns>true:操作成功；false:操作失败</returns>
        public bool Update(OutBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            //初始化
            errorMsg = null;

            try
            {
                // The duplicate check is skipped when oldName is null or the name is unchanged.
                if (oldName != null && entity.Storage_Name != oldName && ExistsByName(entity.Storage_Name))
                {
                    // The uniqueness rule is checked against Storage_Name through ExistsByName,
                    // and the message reports that name.
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的出库单！";
                    return false;
                }
                // The header is saved without a transaction, and no items, stock or flow entries
                // are changed.
                return outBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据打印信息
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="printDate"></param>
        /// <param name="printOperator"></param>
        /// <returns></returns>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // The bill is identified by its number, and the date and operator are passed
                // through unchanged.
                return outBillObj.UpdatePrintInfo(billNo, printDate, printOperator);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePrintInfo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测数据是否已存在
        /// </summary>
        /// <param name="rID">记录ID（数据库中的主键）</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // The lookup uses the numeric RID primary key.
                return outBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 指定名称的数据已存在（指定数据库名称的出库单）
        /// </summary>
        /// <param name="storage_Name">出库单名称</param>
        /// <returns></returns>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // This is the name check that Update uses for its duplicate test.
                return outBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据实体
        /// </summary>
        /// <param name="rID">记录ID（数据库中的主键）</param>
        /// <returns></returns>
        public OutBillInfo GetEntity(int rID)
        {
            try
            {
                // This looks up the header by RID only and does not load items.
                return outBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定单据编码的单据信息实体
        /// </summary>
        /// <param name="billNo"></param>
        /// <param name="loadBillItems"></param>
        /// <returns></returns>
        public OutBillInfo GetEntity(string billNo, bool loadBillItems)
        {
            try
            {
                // The header is looked up by bill number. Items are fetched only when requested,
                // using a filter that matches MasterID to the header's RID.
                OutBillInfo info = outBillObj.GetEntity(billNo);
                if (loadBillItems)
                {
                    // The filter is built from the integer RID, and the rows are ordered by RID
                    // ascending.
                    DataTable dt = outBillItemObj.GetDataList("MasterID=" + info.RID.ToString(), "RID ASC");
                    List<BillItemInfo> billItems = new List<BillItemInfo>();
                    BillItemInfo item = null;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        #region 数据类型转换

                        item = new BillItemInfo();
                        DataRow dr = dt.Rows[i];
                        // A column holding DBNull is skipped, so the new item keeps its default
                        // value for that property.
                        if (dr["RID"] != System.DBNull.Value)
                        {
                            item.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != System.DBNull.Value)
                        {
                            item.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Code"] != System.DBNull.Value)
                        {
                            item.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != System.DBNull.Value)
                        {
                            item.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Input_Code"] != System.DBNull.Value)
                        {
                            item.Input_Code = dr["Input_Code"].ToString();
                        }
                        if (dr["Unit"] != System.DBNull.Value)
                        {
                            item.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != System.DBNull.Value)
                        {
                            item.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != System.DBNull.Value)
                        {
                            item.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != System.DBNull.Value)
                        {
                            item.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        #endregion

                        billItems.Add(item);
                    }

                    // Items is replaced with the loaded list, not appended to.
                    info.Items = billItems;
                }
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定单据编码的出库单信息实体
        /// </summary>
        /// <param name="billNo">单据编码</param>
        /// <param name="loadBillItems">如果为true则加载出库单信息实体的所有出库项</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public OutBillInfo GetEntityByBillNo(string billNo, bool loadBillItems, SqlTransaction trans)
        {
            try
            {
                // This is the same mapping as GetEntity(billNo, loadBillItems), but both the
                // header and item queries receive the caller's transaction.
                OutBillInfo info = outBillObj.GetEntityByBillNo(billNo, trans);
                if (loadBillItems)
                {
                    // The item query also runs on the given transaction and is filtered by the
                    // header's RID.
                    DataTable dt = outBillItemObj.GetDataList("MasterID=" + info.RID.ToString(), "RID ASC", trans);
                    List<BillItemInfo> billItems = new List<BillItemInfo>();
                    BillItemInfo item = null;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        #region 数据类型转换

                        item = new BillItemInfo();
                        DataRow dr = dt.Rows[i];
                        if (dr["RID"] != System.DBNull.Value)
                        {
                            item.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != System.DBNull.Value)
                        {
                            item.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Code"] != System.DBNull.Value)
                        {
                            item.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != System.DBNull.Value)
                        {
                            item.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Input_Code"] != System.DBNull.Value)
                        {
                            item.Input_Code = dr["Input_Code"].ToString();
                        }
                        if (dr["Unit"] != System.DBNull.Value)
                        {
                            item.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != System.DBNull.Value)
                        {
                            item.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != System.DBNull.Value)
                        {
                            item.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != System.DBNull.Value)
                        {
                            item.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        #endregion

                        billItems.Add(item);
                    }

                    // The loaded items replace any Items list the header had.
                    info.Items = billItems;
                }
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntityByBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <param name="orderBy">SQL排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort strings are passed through as given.
                return outBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据
        /// </summary>
        /// <param name="currPage">当前页码,起始页码为1</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <param name="orderBy">SQL排序，如“RID DESC”</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Pages start at 1, and pageSize rows are requested for currPage.
                return outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取返回记录数
        /// </summary>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return outBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取实体列表
        /// </summary>
        /// <param name="sqlCondition">SQL条件</param>
        /// <param name="orderBy">SQL排序（如，“RID DESC”）</param>
        /// <returns></returns>
        public List<OutBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                /* 说明：
                 *    该函数多在CS示例或特殊情况中才被使用，BS应用中尽量不要用到该函数；
                 *    BS应用，多采用DataTable对象绑定到前台表格控件(GridView) 
                 */

                DataTable dt = outBillObj.GetDataList(sqlCondition, orderBy);
                // The whole result is converted to entities without items.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件过滤数据，并返回实体对象列表
        /// </summary>
        /// <param name="currPage">当前页码,起始页码为1</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL条件，如“StrWhere”</param>
        /// <param name="orderBy">SQL排序，如“RID DESC”</param>
        /// <returns></returns>
        public List<OutBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the requested page of rows is converted to entities.
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据表对象装换为实体对象列表
        /// </summary>
        /// <param name="dtb">数据表对象</param>
        /// <returns></returns>
        private List<OutBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Each row becomes a new OutBillInfo, and an empty table gives an empty list. Every
            // named column must exist in the table, because the DataRow string indexer throws for
            // an unknown column. Items are not loaded.
            List<OutBillInfo> list = new List<OutBillInfo>();
            OutBillInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new OutBillInfo();
                DataRow dr = dtb.Rows[i];

                #region 数据类型转换

                // DBNull columns are skipped and keep the entity's default values.
                if (dr["RID"] != System.DBNull.Value)
                {
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Bill_No"] != System.DBNull.Value)
                {
                    info.Bill_No = dr["Bill_No"].ToString();
                }
                if (dr["In_Bill_No"] != System.DBNull.Value)
                {
                    info.In_Bill_No = dr["In_Bill_No"].ToString();
                }
                if (dr["Storage_Code"] != System.DBNull.Value)
                {
                    info.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != System.DBNull.Value)
                {
                    info.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["Out_Class_Code"] != System.DBNull.Value)
                {
                    info.Out_Class_Code = dr["Out_Class_Code"].ToString();
                }
                if (dr["Out_Class_Name"] != System.DBNull.Value)
                {
                    info.Out_Class_Name = dr["Out_Class_Name"].ToString();
                }
                if (dr["Receiver_Code"] != System.DBNull.Value)
                {
                    info.Receiver_Code = dr["Receiver_Code"].ToString();
                }
                if (dr["Receiver_Name"] != System.DBNull.Value)
                {
                    info.Receiver_Name = dr["Receiver_Name"].ToString();
                }
                if (dr["Receiver_Type"] != System.DBNull.Value)
                {
                    info.Receiver_Type = dr["Receiver_Type"].ToString();
                }
                if (dr["Register_Code"] != System.DBNull.Value)
                {
                    info.Register_Code = dr["Register_Code"].ToString();
                }
                if (dr["Register_Name"] != System.DBNull.Value)
                {
                    info.Register_Name = dr["Register_Name"].ToString();
                }
                if (dr["Register_Date"] != System.DBNull.Value)
                {
                    info.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
                }
                if (dr["Checker_Code"] != System.DBNull.Value)
                {
                    info.Checker_Code = dr["Checker_Code"].ToString();
                }
                if (dr["Checker_Name"] != System.DBNull.Value)
                {
                    info.Checker_Name = dr["Checker_Name"].ToString();
                }
                if (dr["Check_Date"] != System.DBNull.Value)
                {
                    info.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
                }
                if (dr["Bill_Amount"] != System.DBNull.Value)
                {
                    info.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
                }
                if (dr["Print_Count"] != System.DBNull.Value)
                {
                    info.Print_Count = Convert.ToInt32(dr["Print_Count"]);
                }
                if (dr["Last_Print_Date"] != System.DBNull.Value)
                {
                    info.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    info.Status = dr["Status"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    info.Remark = dr["Remark"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value)
                {
                    info.Shop_Name = dr["Shop_Name"].ToString();
                }

                #endregion

                list.Add(info);
            }

            return list;
        }

        /// <summary>
        /// （按页）获取出库单明细项
        /// </summary>
        /// <param name="currPage">当前页码，首页为第1页</param>
        /// <param name="pageSize">每页显示的记录数</param>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">SQL排序表达式</param>
        /// <returns></returns>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The row query is sent to the item table, not the header table, and pages start
                // at 1.
                return outBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy); ;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取出库单明细项
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns></returns>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // The row count uses the same filter format as GetBillItemDataList, so the two can
                // be used together for paging.
                return outBillItemObj.GetDataListCnt(sqlFilter); ;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取出库单明细项合计数(SQL中需要附带表的别名，目前只支持ci)
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="totalAmount">合计金额</param>
        /// <param name="totalQuantity">合计数量</param>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // The filter must use the ci table alias. The total amount and quantity come back
                // through the out parameters.
                outBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity); ;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
        #endregion
    }
}
