/*
 * Records gift stock-in bills for a shop and raises that shop's stock counts. Add and
 * Add_AutoSplitBill open a transaction, take a new bill number and pass each bill to ChargeItemIn.
 * ChargeItemIn writes the header, its items, the per-item stock count and a stock-book entry, then
 * advances the bill-number sequence, all in that same transaction. Add_AutoSplitBill first splits
 * one bill's items into several bills, each holding at most the configured item count. The other
 * methods pass queries, updates and deletes to the header and item data-access objects and turn
 * result rows into InBillInfo objects. Every public method except the constructor rethrows
 * failures as a new Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Gift;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 礼品入库单业务类
    /// </summary>
    public class InBill
    {
        /// <summary>
        /// Prefix for the messages of rethrown exceptions. With nested calls the prefixes pile up:
        /// a failed item insert inside Add surfaces as
        /// "Core.InBill.InBill.Add(...):Core.InBill.InBill.ChargeItemIn(...):插入明细记录失败！".
        /// </summary>
        private const string CODE_PATH = "Core.InBill.";

        /// <summary>
        /// Data-access object for bill headers. It is created once in the constructor and shared by
        /// every call on this instance, including the transactional inserts in ChargeItemIn.
        /// </summary>
        DataAccess.Gift.InBill inBillObj = null;

        /// <summary>
        /// Data-access object for bill items. It is used for item inserts in ChargeItemIn and for
        /// the item list, count and total queries.
        /// </summary>
        DataAccess.Gift.InBillItem inBillItemObj = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public InBill()
        {
            // Every other method uses one of these two objects without a null check, so both must
            // be created here.
            inBillObj = new DataAccess.Gift.InBill();
            inBillItemObj = new DataAccess.Gift.InBillItem();
        }


        /// <summary>
        /// 自动分隔单据并生成多张入库单
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Add_AutoSplitBill(InBillInfo entity, SystemConfig systemConfig, out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // Both out values start as null. Each ChargeItemIn call then sets errorMsg to null
            // again.
            billNoList = null;
            errorMsg = null;

            List<InBillInfo> inBillInfoList = new List<InBillInfo>();//生成的入库单列表

            // Maximum number of items per generated bill, read from the business configuration.
            int itemsPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
            // Ceiling of item count divided by itemsPerBill. For example, 25 items with itemsPerBill 10 gives
            // 3 bills. With no items it gives 0 bills, so nothing is written, billNoList stays
            // null and the method still returns true.
            int billCount = entity.Items.Count % itemsPerBill == 0 ? entity.Items.Count / itemsPerBill : entity.Items.Count / itemsPerBill + 1;
            // Running position in entity.Items. It is not reset for each bill, so items are handed
            // out in their original order, one bill after another.
            int itemIndex = 0;
            for (int i = 0; i < billCount; i++)
            {
                // Each generated bill starts as a copy of the incoming header. Its items are added
                // below as separate clones of the source items.
                InBillInfo inBillInfo = entity.Clone(false);

                for (int j = 0; j < itemsPerBill; j++)
                {
                    // Stops the last bill from reading past the end of the list. With 25 items and
                    // itemsPerBill 10, the third bill gets only items 20 to 24.
                    if (itemIndex < entity.Items.Count)
                    {
                        BillItemInfo billItem = entity.Items[itemIndex].Clone();
                        inBillInfo.Items.Add(billItem);
                        itemIndex++;
                    }
                }

                inBillInfoList.Add(inBillInfo);
            }

            // All splitting is finished before the transaction starts, so the split itself touches
            // no database state.
            try
            {
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // One transaction covers every generated bill. If any bill fails, the
                        // exception reaches the catch below and Rollback is called for the whole
                        // set.
                        transWrapper.BeginTrans();

                        BillNoHelper billNoHelper = new BillNoHelper();
                        foreach (InBillInfo info in inBillInfoList)
                        {
                            // Numbers are requested one at a time. Each request comes after the
                            // previous bill's ChargeItemIn has run UpdateSequenceNo on the same
                            // transaction, so each request sees the sequence as the previous bill
                            // left it.
                            info.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, BillNoHelper.BillType.入库单, systemConfig, transWrapper.Transaction);//获取新单号
                            // Writes the header, items, stock and stock book for this bill. Any
                            // failure there is thrown, not returned.
                            this.ChargeItemIn(info, transWrapper.Transaction, out errorMsg);//生成新单据
                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }
                            billNoList.Add(info.Bill_No);
                        }
                        // Reached only once every generated bill has been written and its number
                        // added to billNoList.
                        transWrapper.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback runs before the exception is rethrown, so the outer catch adds
                        // its prefix only after the transaction has been rolled back.
                        transWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        transWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer catch also wraps exceptions raised by the TransactionWrapper
                // constructor and by Dispose.
                throw new Exception(CODE_PATH + "InBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 增加入库单
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Add(InBillInfo entity, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();
                        // The bill number is read inside the transaction. The sequence is advanced
                        // later, in the same transaction, by ChargeItemIn.
                        entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, BillNoHelper.BillType.入库单, systemConfig, transWrapper.Transaction);//获取新单号
                        // ChargeItemIn runs on the same transaction, so the header, items, stock
                        // changes and sequence update are completed or rolled back together with
                        // the bill number read above.
                        if (this.ChargeItemIn(entity, transWrapper.Transaction, out errorMsg))
                        {
                            transWrapper.Complete();
                            return true;
                        }
                        else
                        {
                            transWrapper.Rollback();
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        // Rolls back and then rethrows; the outer catch adds this method's prefix
                        // to the message.
                        transWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        transWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 增加入库单
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool ChargeItemIn(InBillInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // Preconditions: trans is an open transaction, and entity.Bill_No is already set,
            // since the number is copied into every stock-book row and its remark. Every path here
            // either returns true or throws, so errorMsg stays null.
            errorMsg = null;

            try
            {
                //##增加入库单
                int masterId = 0;
                //插入入库主记录
                if (!inBillObj.Insert(entity, trans, out masterId))
                {
                    throw new Exception("插入单据主记录失败！");
                }
                // The generated header ID is written back to the entity and then into each item's
                // MasterID, so callers see the new RID after the call.
                entity.RID = masterId;//获取新的入库单ID
                //插入入库子集记录
                foreach (BillItemInfo item in entity.Items)
                {
                    item.MasterID = masterId;
                    if (!inBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                //##更新库存
                DataAccess.Gift.Stock stockObj = new DataAccess.Gift.Stock();
                //##记载库存流水账
                DataAccess.Gift.StockBook stockBookObj = new DataAccess.Gift.StockBook();
                // A second pass over the items runs after all item rows are inserted. For each
                // item it adjusts the stock row and writes one stock-book entry.
                foreach (BillItemInfo item in entity.Items)
                {
                    //更新库存
                    int stockId = 0;
                    decimal preQuantity = 0;
                    decimal afterQuantity = 0;
                    // Stock is looked up by the bill's shop code and the item code, on the same
                    // transaction as the writes.
                    StockInfo stockEntity = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);
                    // A null result and a result with RID 0 are both treated as having no stock
                    // row for this shop and item.
                    if (stockEntity == null || stockEntity.RID == 0)//该分店该礼品不存在库存
                    {
                        stockId = 0;
                        preQuantity = 0;
                        // A new stock row starts from zero: with Quantity 12, Pre_Quantity is 0
                        // and After_Quantity is 12.
                        afterQuantity = item.Quantity;

                        if (stockEntity == null)
                        {
                            stockEntity = new StockInfo();
                        }
                        // Key fields come from the bill and the item, not from the lookup, and the
                        // count starts at this item's quantity. Insert returns the new row's ID
                        // through stockId, and the stock-book entry below uses it.
                        stockEntity.Shop_Code = entity.Shop_Code;
                        stockEntity.Item_Code = item.Item_Code;
                        stockEntity.Item_Name = item.Item_Name;
                        stockEntity.Stock_Count = item.Quantity;

                        //插入库存记录
                        if (!stockObj.Insert(stockEntity, trans, out stockId))
                        {
                            throw new Exception("添加\"" + item.Item_Name + "\"的库存记录失败！");
                        }
                    }
                    else
                    {
                        stockId = stockEntity.RID;
                        preQuantity = stockEntity.Stock_Count;
                        // Existing stock is raised by the item quantity. With Stock_Count 40 and
                        // Quantity 15, Pre_Quantity is 40, After_Quantity is 55, and 55 is written
                        // back by Update.
                        afterQuantity = stockEntity.Stock_Count + item.Quantity;
                        stockEntity.Stock_Count = afterQuantity;

                        //更新库存数量
                        if (!stockObj.Update(stockEntity, trans))
                        {
                            throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                        }
                    }

                    //记载流水账
                    StockBookInfo stockBookEntity = new StockBookInfo();
                    // The stock-book entry records the movement with the before and after counts
                    // computed above. Its operator and date come from the bill's checker fields
                    // and Check_Date, not from the register fields.
                    stockBookEntity.Stock_ID = stockId;
                    stockBookEntity.Storage_Code = entity.Storage_Code;
                    stockBookEntity.Storage_Name = entity.Storage_Name;
                    stockBookEntity.Item_Code = item.Item_Code;
                    stockBookEntity.Item_Name = item.Item_Name;
                    stockBookEntity.Unit = item.Unit;
                    stockBookEntity.Price = item.Price;
                    stockBookEntity.This_Quantity = item.Quantity;
                    stockBookEntity.Pre_Quantity = preQuantity;
                    stockBookEntity.After_Quantity = afterQuantity;
                    stockBookEntity.Amount = item.Amount;
                    stockBookEntity.Direction = "1";//流向：1表示入库
                    stockBookEntity.Class_Code = entity.In_Class_Code;
                    stockBookEntity.Class_Name = entity.In_Class_Name;
                    stockBookEntity.Biz_No = entity.Bill_No;
                    stockBookEntity.Operate_Date = entity.Check_Date;
                    stockBookEntity.Operator_Code = entity.Checker_Code;
                    stockBookEntity.Operator_Name = entity.Checker_Name;
                    stockBookEntity.Shop_Code = entity.Shop_Code;
                    stockBookEntity.Shop_Name = entity.Shop_Name;
                    // The remark joins the stock-in class name and the bill number.
                    stockBookEntity.Remark = entity.In_Class_Name + "，入库单号：" + entity.Bill_No;
                    //插入流水账
                    if (!stockBookObj.Insert(stockBookEntity, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }

                //##修改单据序号
                if (!new BillNoHelper().UpdateSequenceNo(entity.Shop_Code, BillNoHelper.BillType.入库单, trans))
                {
                    // The sequence advances once per bill, and only after every item and
                    // stock-book write has succeeded. Add and Add_AutoSplitBill read the number
                    // with GetNewBillNo before calling this method.
                    throw new Exception("更新单据序号失败！");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Every failure above, including the explicit throws, reaches this catch and is
                // rethrown with this method's prefix.
                throw new Exception(CODE_PATH + "InBill.ChargeItemIn(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除入库单
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The ID is passed straight to the header data-access object; no transaction is
                // opened here.
                return inBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改入库单
        /// </summary>
        /// <param name="errorMsg"></param>
        public bool Update(InBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when Storage_Name differs from oldName, so saving with
                // the name unchanged does not match the bill itself. When the new name already
                // exists, nothing is written, errorMsg is set and false is returned.
                if (entity.Storage_Name != oldName && this.ExistsByName(entity.Storage_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的入库单！";
                    return false;
                }
                // Otherwise the result of the data-access update is returned as is.
                return inBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键，判断入库单是否存在
        /// </summary>
        /// <param name="rID"></param>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Passes the ID through and returns the data-access answer unchanged.
                return inBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称，判断入库单是否存在
        /// </summary>
        /// <param name="storage_Name"></param>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // Passes the name through unchanged; matching rules are left to the data-access
                // layer.
                return inBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据单据主档ID，获取入库单实体类对象
        /// </summary>
        public InBillInfo GetEntity(int rID)
        {
            try
            {
                // Returns whatever the data-access layer gives for the ID; no null check is made
                // here.
                return inBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据sqlFilter条件，获取入库单数据列表，返回DataTable
        /// </summary>
        /// <param name="sqlFilter"></param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are handed on unchanged to the data-access layer.
                return inBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据当前页、每页条数、筛选条件和排序，获取入库单数据表，以分页方式显示
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed through unchanged. GetDataListCnt called with the same
                // filter gives the row total for the pager.
                return inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据筛选条件，获取入库单数据总条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts header rows matching the filter, without paging.
                return inBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据筛选条件及排序，获取入库单集合
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        public List<InBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(sqlCondition, orderBy);
                // Only header columns are mapped, so the returned bills have no items filled by
                // this conversion.
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据当前页、每页条数、筛选条件和排序，获取入库单集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        public List<InBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same conversion as the unpaged overload, applied to one page of header rows.
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为入库单集合对象，用于列表
        /// </summary>
        /// <param name="dtb"></param>
        private List<InBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with no rows gives an empty list, never null.
            List<InBillInfo> list = new List<InBillInfo>();
            InBillInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InBillInfo();
                DataRow dr = dtb.Rows[i];

                // Each column is copied only when it is not DBNull, so a null column leaves the
                // property at the value a new InBillInfo gives it. Columns are read by name, so
                // the table must contain every column named here or the DataRow indexer throws.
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
                    // Date and number columns go through Convert, which throws when a stored value
                    // cannot be turned into the target type.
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
        /// 根据单据主档ID及筛选条件，以分页获取入库单明细记录
        /// </summary>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Item rows are read through the item data-access object, not the header one,
                // using the given paging, filter and order.
                return inBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据筛选条件，获取入库单明细数据总条数
        /// </summary>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Used together with GetBillItemDataList; the same filter gives the item total for
                // paging.
                return inBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取入库单明细的总金额合计
        /// </summary>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both totals come back through out parameters from the item data-access object.
                // If that call throws, the wrapped exception is thrown and neither value reaches
                // the caller.
                inBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
    }
}
