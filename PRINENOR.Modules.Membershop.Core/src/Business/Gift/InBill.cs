/*
 * Business layer for stock-in bills: it wraps the data-access objects for bill headers and bill
 * items, and adds the write path that turns a bill into stock. Add and Add_AutoSplitBill open a
 * TransactionWrapper, draw a bill number from BillNoHelper inside it, and pass each bill to
 * ChargeItemIn. ChargeItemIn inserts the header, then the item rows tied to the new RID, then
 * adjusts each item's stock record and writes a ledger line, and last advances the number
 * sequence. Each public method other than the constructor wraps any exception in a new Exception
 * whose message starts with CODE_PATH. The read methods map DataTable rows to InBillInfo and
 * BillItemInfo, leaving a property at its default when its column is DBNull.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using System.Collections.Generic;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 入库单核心逻辑。
    /// </summary>
    public class InBill
    {
        //代码文件根路径
        private const string CODE_PATH = "Core.InBill.";

        //对象定义
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InBill inBillObj;
        /// <summary>
        /// Item data-access object, used by ChargeItemIn to insert rows, by GetEntity(string, bool)
        /// to load them, and by the GetBillItem methods.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InBillItem inBillItemObj;

        /// <summary>
        /// Both data-access objects are built once here and shared by every method call on this
        /// instance.
        /// </summary>
        public InBill()
        {
            inBillObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InBill();
            inBillItemObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.InBillItem();
        }

        #region InBill表管理函数...

        /// <summary>
        /// 新增入库单，自动根据系统配置文件拆分并生成入库单。
        /// </summary>
        public bool Add_AutoSplitBill(InBillInfo entity, SystemConfig systemConfig, out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // Both out values are set first so they are assigned on every return path. billNoList
            // stays null until the first bill is stored, so zero items, or a failure on the first
            // bill, leaves it null. After a false return the list may still hold the numbers of
            // earlier bills whose inserts were rolled back, so the return value decides success,
            // not the list.
            billNoList = null;
            errorMsg = null;

            //开始拆单，把一张大的提货单拆分为n张固定明细的提货单
            List<InBillInfo> inBillInfoList = new List<InBillInfo>();

            //每张提货单规定的提货行数
            int itemCount_PerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;

            //提货单单位明细个数
            int billCount = 0;
            // Ceiling division of the item count by the per-bill limit. With 23 items and 10 per
            // bill, 23 % 10 = 3, so billCount = 2 + 1 = 3; with 20 items it is exactly 2. With no
            // items billCount is 0, no bill is built, and the method returns true with billNoList
            // still null. A limit of 0 raises DivideByZeroException here, before the try block, so
            // that exception is not wrapped with CODE_PATH.
            if (entity.Items.Count % itemCount_PerBill == 0)
            {
                billCount = entity.Items.Count / itemCount_PerBill;
            }
            else
            {
                billCount = (entity.Items.Count / itemCount_PerBill) + 1;
            }

            //生成N个提货单
            int itemIndex = 0;
            // Each pass starts a new bill from entity.Clone(false) and fills it with up to
            // itemCount_PerBill items in their original order. itemIndex carries on across passes,
            // so with 23 items and 10 per bill the bills get items 0–9, 10–19 and 20–22.
            for (int i = 0; i < billCount; i++)
            {
                //创建新提货单
                InBillInfo newPickUpBill = entity.Clone(false);
                //根据每张提货单约定的条目数，给新生成的提货单填充提货明细
                for (int j = 0; j < itemCount_PerBill; j++)
                {
                    // This guard keeps the last bill from reading past the end of entity.Items
                    // when the count is not a multiple of the limit. In the 23-item case the third
                    // bill's inner loop runs 7 more times without adding anything.
                    if (itemIndex < entity.Items.Count)
                    {
                        BillItemInfo clonItem = entity.Items[itemIndex].Clone();
                        newPickUpBill.Items.Add(clonItem);
                        itemIndex++;
                    }
                }
                inBillInfoList.Add(newPickUpBill);
            }

            //=====================================================
            //创建一个事务
            try
            {
                // All the split bills are written in one transaction, in list order. A false
                // result or an exception for any bill rolls back the bills already written in this
                // loop.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        //开启事务
                        trans.BeginTrans();

                        //逐张插入数据库
                        BillNoHelper billNoHelper = new BillNoHelper();
                        // The number is drawn with the shop code, the literal type "1" and the
                        // open transaction. ChargeItemIn advances the sequence for the same shop
                        // and type before it returns true, so the sequence moves on after each
                        // bill, before the next number is drawn.
                        foreach (InBillInfo bill in inBillInfoList)
                        {
                            //取得一个新的单据号
                            bill.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, "1", systemConfig, trans.Transaction);

                            //插入一张入库单
                            if (!this.ChargeItemIn(bill, trans.Transaction, out errorMsg))
                            {
                                // ChargeItemIn returns false only when an item's stock record is
                                // locked, and it reports that in errorMsg. Its other failures are
                                // thrown and reach the catch below.
                                trans.Rollback();
                                return false;
                            }

                            //返回插入成功的单据行列表
                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }
                            billNoList.Add(bill.Bill_No);
                        }

                        //提交事务
                        trans.Complete();

                        //返回成功
                        return true;
                    }
                    catch (Exception)
                    {
                        //回滚事务并重新抛出异常
                        trans.Rollback();
                        // The outer catch receives this rethrown exception and wraps it again.
                        // Only ex.Message is kept; the new exception carries no inner exception.
                        throw;
                    }
                    finally
                    {
                        //释放事务资源
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages nest. A failure inside ChargeItemIn reaches the caller as
                // "Core.InBill.InBill.Add_AutoSplitBill(...):Core.InBill.InBill.ChargeItemIn(...):"
                // followed by the original text.
                throw new Exception(CODE_PATH + "InBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 新增入库单信息
        /// </summary>
        /// <param name="entity">入库单，单据号按规则自动生成</param>
        public bool Add(InBillInfo entity, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // Single-bill version of Add_AutoSplitBill: the whole entity, with all its items,
            // becomes one bill whose number is drawn inside the same transaction that stores it.
            errorMsg = null;

            try
            {
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        //自动生成单据号
                        entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, "1", systemConfig, trans.Transaction);

                        //缓存单据
                        if (ChargeItemIn(entity, trans.Transaction, out errorMsg))
                        {
                            // Complete is reached only when ChargeItemIn returned true. A false
                            // result means a locked stock record: everything is rolled back and
                            // ChargeItemIn's errorMsg is passed to the caller.
                            trans.Complete();
                            return true;
                        }
                        else
                        {
                            trans.Rollback();
                            return false;
                        }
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
                throw new Exception(CODE_PATH + "InBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 入库单入库。
        /// </summary>
        public bool ChargeItemIn(InBillInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // Uses the caller's transaction and writes in a fixed order: the header row, the item
            // rows, then stock and ledger for each item, and last the number sequence. Every
            // failure except a locked stock record is thrown. A locked record returns false after
            // earlier rows of this bill are already written in the transaction, so the caller must
            // roll back in both cases, as Add and Add_AutoSplitBill do.
            errorMsg = null;

            try
            {
                int rid = 0;
                if (!inBillObj.Insert(entity, trans, out rid))
                {
                    throw new Exception("插入单据主记录失败！");
                }
                // The new header RID is kept on the entity and copied into every item's MasterID
                // below. GetEntity(string, bool) later finds the items through this MasterID.
                entity.RID = rid;

                foreach (BillItemInfo item in entity.Items)
                {
                    item.MasterID = rid;
                    if (!inBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                //登记账本
                PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Stock stockObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Stock();
                PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StockBook stockBookObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StockBook();
                // Items are applied one at a time. If two items in one bill share an Item_Code,
                // the second lookup runs on the same transaction after the first item has inserted
                // or updated that stock record.
                foreach (BillItemInfo item in entity.Items)
                {
                    int stockRID = 0;
                    decimal preCount = 0;
                    decimal afterCount = 0;

                    //获取组织当前的库存记录
                    StockInfo stockInfo = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);
                    // A null result and a record with RID 0 are treated the same: a new stock row
                    // is created with the item's quantity and Normal status. For a quantity of 5,
                    // the ledger line shows 0 before and 5 after.
                    if (stockInfo == null || stockInfo.RID == 0)//检查当前库存，如果库存没有这种物品，则新增一条库存记录
                    {
                        if (stockInfo == null)
                        {
                            stockInfo = new StockInfo();
                        }
                        //构造库存记录
                        stockRID = 0;
                        preCount = 0;
                        afterCount = item.Quantity;
                        stockInfo.Shop_Code = entity.Shop_Code;
                        stockInfo.Item_Code = item.Item_Code;
                        stockInfo.Item_Name = item.Item_Name;
                        stockInfo.Stock_Count = item.Quantity;
                        stockInfo.Stock_Status = ((int)StockStatus.Normal).ToString();
                        stockInfo.Lock_Desc = "";

                        // Insert returns the new stock record's RID in stockRID, and the ledger
                        // line below stores it as Stock_ID.
                        if (!stockObj.Insert(stockInfo, trans, out stockRID))
                        {
                            throw new Exception("添加\"" + item.Item_Name + "\"的库存记录失败！");
                        }
                    }
                    else
                    {
                        // A locked record stops the whole bill with a message that includes
                        // Lock_Desc. Items before this one have already changed stock inside the
                        // open transaction, and the callers roll that back when false is returned.
                        if (stockInfo.Stock_Status == ((int)StockStatus.Locked).ToString())
                        {
                            errorMsg = item.Item_Name + " 的库存已被锁定(锁定原因为：" + stockInfo.Lock_Desc + ")，暂时不能办理入出库！";
                            return false;
                        }
                        //否则更新
                        stockRID = stockInfo.RID;
                        // Example: a stock count of 12 and an item quantity of 5 give Pre_Quantity
                        // 12 and After_Quantity 17. The record is then updated in place with
                        // Stock_Count 17.
                        preCount = stockInfo.Stock_Count;
                        afterCount = stockInfo.Stock_Count + item.Quantity;

                        stockInfo.Stock_Count = afterCount;
                        if (!stockObj.Update(stockInfo, trans))
                        {
                            throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                        }
                    }
                    //登记库存进出明细
                    StockBookInfo stockBookInfo = new StockBookInfo();
                    stockBookInfo.Stock_ID = stockRID;
                    stockBookInfo.Storage_Code = entity.Storage_Code;
                    stockBookInfo.Storage_Name = entity.Storage_Name;
                    stockBookInfo.Item_Code = item.Item_Code;
                    stockBookInfo.Item_Name = item.Item_Name;
                    stockBookInfo.Unit = item.Unit;
                    stockBookInfo.Price = item.Price;
                    stockBookInfo.This_Quantity = item.Quantity;
                    stockBookInfo.Pre_Quantity = preCount;
                    stockBookInfo.After_Quantity = afterCount;
                    stockBookInfo.Amount = item.Amount;
                    stockBookInfo.Direction = "1";
                    stockBookInfo.Class_Code = entity.In_Class_Code;
                    stockBookInfo.Class_Name = entity.In_Class_Name;
                    stockBookInfo.Biz_No = entity.Bill_No;
                    stockBookInfo.TradingObject_Code = entity.Supplier_Code;
                    stockBookInfo.TradingObject_Name = entity.Supplier_Name;
                    stockBookInfo.Operate_Date = entity.Check_Date;
                    stockBookInfo.Operator_Code = entity.Checker_Code;
                    stockBookInfo.Operator_Name = entity.Checker_Name;
                    stockBookInfo.Shop_Code = entity.Shop_Code;
                    stockBookInfo.Shop_Name = entity.Shop_Name;
                    stockBookInfo.Remark = entity.In_Class_Name + "，入库单号：" + entity.Bill_No;
                    if (!stockBookObj.Insert(stockBookInfo, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }
                //更新单据号
                BillNoHelper billNoHelper = new BillNoHelper();
                // The sequence is advanced once per bill, after every stock and ledger row, for
                // the same shop and type "1" that GetNewBillNo used to draw this bill's number. If
                // the update fails, an exception is thrown and the caller rolls back the whole
                // bill.
                if (!billNoHelper.UpdateSequenceNo(entity.Shop_Code, "1", trans))
                {
                    throw new Exception("更新单据序号失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ChargeItemIn(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条入库单。
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Deletes through the header data-access object only, with no transaction. No item,
            // stock or ledger rows are touched here, and errorMsg is always null.
            errorMsg = null;
            try
            {
                return inBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条入库单。
        /// </summary>
        public bool Update(InBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // A bill is named by its bill number (oldName is the number before the change); a
                // warehouse name is shared by many bills. The check is skipped when the number is unchanged.
                if (entity.Bill_No != oldName && inBillObj.GetEntity(entity.Bill_No).RID != 0)
                {
                    errorMsg = "系统中已经存在单号为[" + entity.Bill_No + "]的入库单！";
                    return false;
                }
                // Only the header row is updated; items, stock counts and ledger lines stay as
                // they were.
                return inBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新打印信息
        /// </summary>
        /// <param name="printDate">打印日期</param>
        /// <param name="printOperator">打印操作员姓名</param>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // The error prefix here is CODE_PATH + "UpdatePrintInfo", without the "InBill."
                // part the other methods add.
                return inBillObj.UpdatePrintInfo(billNo, printDate, printOperator);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePrintInfo(...):" + ex.Message);
            }
        }

        //========================================================================================

        /// <summary>
        /// 检查是否存在指定RID的入库单。
        /// </summary>
        /// <param name="rID">记录标识</param>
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

        /// <summary>
        /// 检查是否存在指定名称的入库单。
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // The argument is passed to the data-access ExistsByName as it is.
                return inBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取入库单实体对象。
        /// </summary>
        /// <param name="rID">记录标识</param>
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
        /// 取得一张单据的详细信息
        /// </summary>
        public InBillInfo GetEntity(string billNo, bool loadBillItems)
        {
            // With loadBillItems false, the bill is returned just as the header lookup gave it.
            // With true, Items is replaced by a new list holding the rows whose MasterID equals
            // the header RID, in ascending item RID order. That list is empty when no rows match.
            try
            {
                //主单信息
                InBillInfo bill = inBillObj.GetEntity(billNo);
                if (loadBillItems)
                {
                    //明细信息
                    DataTable dt = inBillItemObj.GetDataList("MasterID=" + bill.RID.ToString(), "RID ASC");
                    // convert data to entity
                    List<BillItemInfo> itemList = new List<BillItemInfo>();
                    BillItemInfo entity = null;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        entity = new BillItemInfo();
                        DataRow dr = dt.Rows[i];
                        // Each column is copied only when it is not DBNull, so a null Price or
                        // Quantity leaves the BillItemInfo default in place.
                        if (dr["RID"] != DBNull.Value)
                        {
                            entity.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != DBNull.Value)
                        {
                            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Code"] != DBNull.Value)
                        {
                            entity.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != DBNull.Value)
                        {
                            entity.Item_Name = dr["Item_Name"].ToString();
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
                        itemList.Add(entity);
                    }
                    bill.Items = itemList;
                }
                return bill;

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取入库单记录的DataTable。
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
        /// <param name="orderBy">排序(注意SQL注入)</param>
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
        /// 获取入库单记录的DataTable。
        /// </summary>
        /// <param name="currpage">当前页</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
        /// <param name="orderBy">排序(注意SQL注入)</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
        /// 根据过滤条件获取相应的入库单记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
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
        /// 取得入库单列表。
        /// </summary>
        public List<InBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(sqlCondition, orderBy);
                // Runs the same query as GetDataList(sqlFilter, orderBy), then maps each row with
                // ConvertDataTableToEntityList. Items are not loaded.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得入库单列表。
        /// </summary>
        /// <param name="currpage">当前页</param>
        /// <param name="pagesize">每页记录数</param>
        public List<InBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The paged query is mapped the same way. Which rows a page holds is decided by
                // the data-access GetDataList.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Maps rows to InBillInfo in table order. Every column named below must exist in the
        /// table, because the DataRow indexer throws ArgumentException for an unknown column, and
        /// the calling GetList wraps that exception. A DBNull value leaves the property at its
        /// default, for example Last_Print_Date on a bill that was never printed.
        /// </summary>
        private List<InBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<InBillInfo> list = new List<InBillInfo>();
            InBillInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InBillInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Bill_No"] != DBNull.Value)
                {
                    entity.Bill_No = dr["Bill_No"].ToString();
                }
                if (dr["Out_Bill_No"] != DBNull.Value)
                {
                    entity.Out_Bill_No = dr["Out_Bill_No"].ToString();
                }
                if (dr["Invoice_No"] != DBNull.Value)
                {
                    entity.Invoice_No = dr["Invoice_No"].ToString();
                }
                if (dr["Storage_Code"] != DBNull.Value)
                {
                    entity.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != DBNull.Value)
                {
                    entity.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["In_Class_Code"] != DBNull.Value)
                {
                    entity.In_Class_Code = dr["In_Class_Code"].ToString();
                }
                if (dr["In_Class_Name"] != DBNull.Value)
                {
                    entity.In_Class_Name = dr["In_Class_Name"].ToString();
                }
                if (dr["Supplier_Code"] != DBNull.Value)
                {
                    entity.Supplier_Code = dr["Supplier_Code"].ToString();
                }
                if (dr["Supplier_Name"] != DBNull.Value)
                {
                    entity.Supplier_Name = dr["Supplier_Name"].ToString();
                }
                if (dr["Supplier_Type"] != DBNull.Value)
                {
                    entity.Supplier_Type = dr["Supplier_Type"].ToString();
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

        //关联明细函数
        #region System.Data.DataTable GetBillItemDataList()
        /// <summary>
        /// 获取InBillItem记录的DataTable。
        /// </summary>
        /// <param name="currpage">当前页</param>
        /// <param name="pagesize">每页记录数</param>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
        /// <param name="orderBy">排序(注意SQL注入)</param>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Queries the item table, not the header table, so the filter and orderBy must use
                // item columns such as MasterID.
                return inBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据过滤条件获取相关的InBillItem记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件(注意SQL注入)</param>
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
        /// 取得一张单据的总数量和总金额
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="totalAmount">单据的总金额</param>
        /// <param name="totalQuantity">单据的总数量</param>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both outputs come straight from the data-access GetTotalAmount. totalQuantity is
                // an int here, while each item's Quantity is a decimal.
                inBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
        #endregion
    }
}
