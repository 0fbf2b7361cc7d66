/*
 * Records outbound goods bills in the database inside a SQL transaction and reads them back as
 * entities or tables. Add and Add_AutoSplitBill each open a TransactionWrapper, assign bill
 * numbers and pass every bill to ChargeItemOut. ChargeItemOut writes the master row and its item
 * rows, subtracts each line from the shop's stock, writes one stock ledger row per line and
 * advances the bill sequence, all on the caller's transaction. A missing stock record or a
 * shortage comes back as false with errorMsg set, and the callers then roll back; any other
 * failure surfaces as an exception. The remaining members pass queries to the two data access
 * objects and map DataTable rows to OutBillInfo and BillItemInfo objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;



namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    /// <summary>
    /// OutBill
    /// </summary>
    public class OutBill
    {
        #region 成员变量
        /// <summary>
        /// Prefixed to every rethrown message, so a failure in Add reads
        /// "Core.OutBill.OutBill.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.OutBill.";
        /// <summary>
        /// Created once in the constructor and shared by every method of this instance for
        /// master-row inserts, updates and queries.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutBill outBillObj;
        /// <summary>
        /// Item-row data access, shared the same way; it is used for line inserts, line queries and
        /// line totals.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutBillItem outBillItemObj;
        #endregion

        #region 构造方法
        public OutBill()
        {
            this.outBillObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutBill();
            this.outBillItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.OutBillItem();
        }
        #endregion

        #region Add
        /// <summary>
        /// 增加出库单，明细超出每张单据行数最大限制，则自动拆单
        /// </summary>
        public bool Add_AutoSplitBill(OutBillInfo entity, SystemConfig systemConfig,out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // Both out values start null so that every return path leaves them defined; billNoList
            // stays null until the first bill has been charged.
            billNoList = null;
            errorMsg = null;

            List<OutBillInfo> newOutBillList = new List<OutBillInfo>();
            // The line limit per bill comes from the business config; the split below assumes it
            // is a positive count.
            int item_Count_PerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
            // Ceiling division of the line count by the limit; for example, 25 lines with a limit
            // of 10 give 25 % 10 = 5, so 25 / 10 + 1 = 3 bills, while 20 lines give exactly 2.
            int bill_Count = entity.Items.Count % item_Count_PerBill == 0 ? entity.Items.Count / item_Count_PerBill : entity.Items.Count / item_Count_PerBill + 1;
            // Runs across all bills rather than restarting per bill, so each source line is copied
            // exactly once and in its original order.
            int totalIndex = 0; ;

            for (int i = 0; i < bill_Count; i++)
            {
                // Each new bill starts as a copy of the incoming header, and its lines are
                // appended from the source list in the inner loop.
                OutBillInfo outBill_New = entity.Clone(false);
                for (int j = 0; j < item_Count_PerBill; j++)
                {
                    if (totalIndex < entity.Items.Count)
                    {
                        BillItemInfo _new_billItem = entity.Items[totalIndex].Clone();
                        outBill_New.Items.Add(_new_billItem);
                        totalIndex++;
                    }
                }

                // Every bill is built in memory before any database work starts, so a split never
                // leaves a half-built bill list.
                newOutBillList.Add(outBill_New);
            }

            try
            {
                using (TransactionWrapper enterpriseTranWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // The transaction begins before any number is drawn, so numbering,
                        // inserts, stock changes and sequence updates for all split bills commit
                        // or roll back together.
                        enterpriseTranWrapper.BeginTrans();

                        BillNoHelper billNoHelperObj = new BillNoHelper();

                        foreach (OutBillInfo bill in newOutBillList)
                        {
                            // Each number is drawn on the open transaction, and ChargeItemOut
                            // advances the sequence at its end before the next bill in this loop
                            // asks for a number.
                            bill.Bill_No = billNoHelperObj.GetNewBillNo(entity.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, enterpriseTranWrapper.Transaction);
                            // A false result from a missing stock record or a shortage undoes
                            // every bill already written in this call, and billNoList is reset so
                            // the caller never gets a partial list; errorMsg carries the reason.
                            if (!this.ChargeItemOut(bill, enterpriseTranWrapper.Transaction, out errorMsg))
                            {
                                enterpriseTranWrapper.Rollback();
                                billNoList = null;
                                return false;
                            }

                            // The list is created only once a bill has been charged, so an entity
                            // with no lines yields zero bills, an empty commit, a true result and
                            // a null billNoList.
                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }

                            billNoList.Add(bill.Bill_No);                          
                        }

                        // Completion is reached only after every split bill has passed
                        // ChargeItemOut.
                        enterpriseTranWrapper.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Exceptions roll back the whole set and are rethrown to the outer catch,
                        // which adds this method's prefix.
                        enterpriseTranWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        enterpriseTranWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages nest, so a failed line insert reads with both the Add_AutoSplitBill
                // prefix and the ChargeItemOut prefix ahead of the original text.
                throw new Exception(CODE_PATH + "OutBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 增加出库单
        /// </summary>
        public bool Add(OutBillInfo entity, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on success and on exceptions, and it is set only when
            // ChargeItemOut returns false.
            errorMsg = null;
            string billType = BillNoHelper.BillType.出库单;
            // Unlike the split path, the number is drawn before the transaction begins and without
            // a transaction argument.
            entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, billType, systemConfig);

            try
            {
                using (TransactionWrapper enterpriseTranWrapper = new TransactionWrapper())
                {
                    try
                    {
                        enterpriseTranWrapper.BeginTrans();
                        // The entity itself is charged, so after this call its RID is set and its
                        // line quantities hold their negated values, whatever the outcome.
                        bool result = this.ChargeItemOut(entity, enterpriseTranWrapper.Transaction, out errorMsg);

                        if (result)
                        {
                            enterpriseTranWrapper.Complete();
                            return true;
                        }
                        else
                        {
                            // A false result means nothing of this bill is kept; errorMsg already
                            // holds the stock message from ChargeItemOut.
                            enterpriseTranWrapper.Rollback();
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        enterpriseTranWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        enterpriseTranWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 出库单出库
        /// </summary>
        public bool ChargeItemOut(OutBillInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // Requires an open transaction from the caller; every read and write below runs on it,
            // and this method neither commits nor rolls back.
            errorMsg = null;

            try
            {
                int RID = 0;

                //插入单据主表记录
                if (!outBillObj.Insert(entity, trans, out RID))
                {
                    // Throws raised here are caught by this method's own catch and rewrapped with
                    // its prefix before they reach the caller.
                    throw new Exception("插入单据主记录失败！");
                }

                // The new master ID is stored on the entity and copied to each line as MasterID,
                // which ties the item rows to this bill.
                entity.RID = RID;

                foreach (BillItemInfo item in entity.Items)
                {
                    item.MasterID = RID;

                    //插入单据明细记录
                    if (!outBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                // Stock and ledger access objects are created for each call rather than kept as
                // fields.
                PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.Stock stockObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.Stock();
                PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.StockBook stockBookObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.StockBook();

                //更新库存数量,添加库存流水账
                foreach (BillItemInfo item in entity.Items)
                {
                    // Negation happens in place on the entity's line, and both the stock
                    // arithmetic and the ledger row use the signed value; for example, stock 8
                    // with a line of 3 gives Quantity -3 and an after count of 5.
                    item.Quantity = item.Quantity * -1;

                    int stockID = 0;
                    decimal preCount = 0;
                    decimal afterCount = 0;

                    // Stock is looked up by shop code and item code, so lines of the same item in
                    // one bill each read the count left by the previous line.
                    StockInfo stockInfo = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);

                    // Returns false instead of throwing, and the master and item rows already
                    // written stay in the transaction until the caller rolls back.
                    if (stockInfo == null || stockInfo.RID == 0)
                    {
                        errorMsg =  "系统中不存在商品“"+ item.Item_Name+"”的库存记录，不能办理出库！";
                        return false;
                    }

                    // Issuing exactly the stock on hand is allowed and leaves 0. For example, a
                    // stock of 5 with a line of 5 passes, but a line of 5.5 fails. A cancelling
                    // bill's line (positive here) puts stock back.
                    if (-item.Quantity > stockInfo.Stock_Count)
                    {
                        // The current stock is shown with two decimals, for example 4.50.
                        errorMsg = "“" + item.Item_Name + "”库存不足，当前库存为：" + stockInfo.Stock_Count.ToString("F2");
                        return false;
                    }

                    stockID = stockInfo.RID;
                    preCount = stockInfo.Stock_Count;
                    // The after count is the stock read in this transaction plus the signed
                    // quantity, and it is written back to the same StockInfo before the update.
                    afterCount = stockInfo.Stock_Count + item.Quantity;
                    stockInfo.Stock_Count = afterCount;

                    // A failed stock update throws, which sends the callers to their rollback
                    // path.
                    if (!stockObj.Update(stockInfo, trans))
                    {
                        throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                    }

                    // One ledger row is written per line; it records the before and after counts
                    // and uses the bill's checker and check date as its operator and operate date.
                    StockBookInfo stockBookInfo = new StockBookInfo();
                    stockBookInfo.Stock_ID = stockID;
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
                    // The same fixed direction value is written for every ledger row made by this
                    // method.
                    stockBookInfo.Direction = "2";
                    stockBookInfo.Class_Code = entity.Out_Class_Code;
                    stockBookInfo.Class_Name = entity.Out_Class_Name;
                    stockBookInfo.Biz_No = entity.Bill_No;
                    stockBookInfo.Operate_Date = entity.Check_Date;
                    stockBookInfo.Operator_Code = entity.Checker_Code;
                    stockBookInfo.Operator_Name = entity.Checker_Name;
                    stockBookInfo.Shop_Code = entity.Shop_Code;
                    stockBookInfo.Shop_Name = entity.Shop_Name;
                    // The remark joins the out class name with the bill number, so the ledger row
                    // can be traced back to its bill.
                    stockBookInfo.Remark = entity.Out_Class_Name + "，出库单号：" + entity.Bill_No;

                    if (!stockBookObj.Insert(stockBookInfo, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }

                //更新单据序号
                 BillNoHelper billNoHelperObj = new BillNoHelper();

                // The sequence is advanced once per bill, after all of its lines, for the outbound
                // bill type of this shop.
                if (!billNoHelperObj.UpdateSequenceNo(entity.Shop_Code, BillNoHelper.BillType.出库单, trans))
                {
                    throw new Exception("更新单据序号失败！");
                }

                // True means all rows are written, but they remain uncommitted until the caller
                // completes the transaction.
                return true;
            }
            catch (Exception ex)
            {
                // Every exception, including the ones thrown above, leaves this method wrapped
                // with its prefix.
                throw new Exception(CODE_PATH + "OutBill.ChargeItemOut(...):" + ex.Message);
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// 删除出库单
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // errorMsg is never set here; success or failure comes only from the return value or
            // an exception.
            errorMsg = null;

            try
            {
                // Only the data access delete is called, without a transaction, and this method
                // itself changes no stock or ledger rows.
                return this.outBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新出库单
        /// </summary>
        public bool Update(OutBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The uniqueness check runs only when the name differs from oldName, so saving a
                // bill under its current name never conflicts with itself.
                if (entity.Storage_Name != oldName && ExistsByName(entity.Storage_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的出库单！";
                    return false;
                }
                else
                {
                    return this.outBillObj.Update(entity);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region ExistsByID
        /// <summary>
        /// 按ID是出库单是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Delegates the check to the master data access object and wraps any failure with
                // this method's prefix.
                return this.outBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion
        #region ExistsByName
        /// <summary>
        /// 按名称判断出库单是否存在
        /// </summary>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // Same delegation for the name check that Update relies on.
                return this.outBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 查询语句(单条记录)
        /// <summary>
        /// 根据单据ID查询单据信息
        /// </summary>		
        public OutBillInfo GetEntity(int rID)
        {
            try
            {
                // The returned entity comes straight from the data access layer; this method does
                // not load lines.
                return this.outBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 根据单据号查询单据信息
        /// </summary>	
        /// <param name="loadBillItems">是否加载明细项</param>
        /// <param name="trans">事务</param>
        public OutBillInfo GetEntityByBillNo(string billNo, bool loadBillItems ,SqlTransaction trans)
        {
            try
            {
               // Runs on the given transaction, so it can read a bill written earlier in that
               // transaction before commit.
               OutBillInfo outBillInfo = this.outBillObj.GetEntityByBillNo(billNo, trans);

               // Items is replaced only when requested; otherwise the entity keeps whatever the
               // data access layer set.
               if (loadBillItems)
               {
                   // Lines are selected by the bill's RID and sorted by line RID ascending, on the
                   // same transaction as the header.
                   DataTable billItemDataTable = this.outBillItemObj.GetDataList("MasterID=" + outBillInfo.RID, "i.RID ASC", trans);

                   List<BillItemInfo> itemList = new List<BillItemInfo>();

                   BillItemInfo billItem = null;

                   // Each row becomes a new BillItemInfo, and the list keeps the row order of the
                   // query.
                   for (int i = 0; i < billItemDataTable.Rows.Count; i++)
                   {
                       billItem = new BillItemInfo();
                       DataRow row = billItemDataTable.Rows[i];

                       // Every column is copied only when not DBNull; a null column leaves that
                       // property at its BillItemInfo default.
                       if (row["RID"] != DBNull.Value)
                       {
                           billItem.RID = Convert.ToInt32(row["RID"]);
                       }
                       if (row["MasterID"] != DBNull.Value)
                       {
                           billItem.MasterID = Convert.ToInt32(row["MasterID"]);
                       }
                       if (row["Item_Type"] != DBNull.Value)
                       {
                           billItem.Item_Type = row["Item_Type"].ToString();
                       }
                       if (row["Item_Category"] != DBNull.Value)
                       {
                           billItem.Item_Category = row["Item_Category"].ToString();
                       }
                       if (row["Item_Code"] != DBNull.Value)
                       {
                           billItem.Item_Code = row["Item_Code"].ToString();
                       }
                       if (row["Item_Name"] != DBNull.Value)
                       {
                           billItem.Item_Name = row["Item_Name"].ToString();
                       }
                       if (row["Input_Code"] != DBNull.Value)
                       {
                           billItem.Input_Code = row["Input_Code"].ToString();
                       }
                       if (row["Unit"] != DBNull.Value)
                       {
                           billItem.Unit = row["Unit"].ToString();
                       }
                       if (row["Price"] != DBNull.Value)
                       {
                           billItem.Price = Convert.ToDecimal(row["Price"]);
                       }
                       if (row["Quantity"] != DBNull.Value)
                       {
                           billItem.Quantity = Convert.ToDecimal(row["Quantity"]);
                       }
                       if (row["Amount"] != DBNull.Value)
                       {
                           billItem.Amount = Convert.ToDecimal(row["Amount"]);
                       }


                       itemList.Add(billItem);
                   }

                   // The whole Items list is replaced with the freshly read rows rather than
                   // merged with existing lines.
                   outBillInfo.Items = itemList;
               }

               return outBillInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntityByBillNo(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 获得出库单数据列表(根据条件)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort strings go unchanged to the data access layer.
                return this.outBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得出库单数据列表(根据条件)
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant; currPage and pageSize go unchanged to the data access layer.
                return this.outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得查询结果数量(根据检索条件)
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts the rows matching the filter, for use alongside the paged list.
                return this.outBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        #endregion
        #region 查询OutBill实体
        /// <summary>
        /// 获得出库单列表(根据条件)
        /// </summary>
        public List<OutBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Same query as GetDataList, followed by mapping each row to an entity.
                DataTable dataTable = outBillObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获得出库单列表(根据条件)
        /// </summary>
        public List<OutBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged query, mapped the same way as the unpaged GetList.
                DataTable dataTable = outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Maps header columns only, so entities returned here carry no lines; a column missing
        /// from the table makes the DataRow indexer throw, and the caller wraps that exception.
        /// </summary>
        private List<OutBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            ///构建返回列表
            List<OutBillInfo> list = new List<OutBillInfo>();
            OutBillInfo outBillInfo = null;

            // One entity per row, in the order the query returned.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                outBillInfo = new OutBillInfo();
                DataRow row = dtb.Rows[i];

                // As with lines, each column is copied only when not DBNull, and null columns keep
                // the OutBillInfo default.
                if (row["RID"] != DBNull.Value)
                {
                    outBillInfo.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Bill_No"] != DBNull.Value)
                {
                    outBillInfo.Bill_No = row["Bill_No"].ToString();
                }
                if (row["In_Bill_No"] != DBNull.Value)
                {
                    outBillInfo.In_Bill_No = row["In_Bill_No"].ToString();
                }
                if (row["Storage_Code"] != DBNull.Value)
                {
                    outBillInfo.Storage_Code = row["Storage_Code"].ToString();
                }
                if (row["Storage_Name"] != DBNull.Value)
                {
                    outBillInfo.Storage_Name = row["Storage_Name"].ToString();
                }
                if (row["Out_Class_Code"] != DBNull.Value)
                {
                    outBillInfo.Out_Class_Code = row["Out_Class_Code"].ToString();
                }
                if (row["Out_Class_Name"] != DBNull.Value)
                {
                    outBillInfo.Out_Class_Name = row["Out_Class_Name"].ToString();
                }
                if (row["Receiver_Code"] != DBNull.Value)
                {
                    outBillInfo.Receiver_Code = row["Receiver_Code"].ToString();
                }
                if (row["Receiver_Name"] != DBNull.Value)
                {
                    outBillInfo.Receiver_Name = row["Receiver_Name"].ToString();
                }
                if (row["Receiver_Type"] != DBNull.Value)
                {
                    outBillInfo.Receiver_Type = row["Receiver_Type"].ToString();
                }
                if (row["Register_Code"] != DBNull.Value)
                {
                    outBillInfo.Register_Code = row["Register_Code"].ToString();
                }
                if (row["Register_Name"] != DBNull.Value)
                {
                    outBillInfo.Register_Name = row["Register_Name"].ToString();
                }
                if (row["Register_Date"] != DBNull.Value)
                {
                    outBillInfo.Register_Date = Convert.ToDateTime(row["Register_Date"]);
                }
                if (row["Checker_Code"] != DBNull.Value)
                {
                    outBillInfo.Checker_Code = row["Checker_Code"].ToString();
                }
                if (row["Checker_Name"] != DBNull.Value)
                {
                    outBillInfo.Checker_Name = row["Checker_Name"].ToString();
                }
                if (row["Check_Date"] != DBNull.Value)
                {
                    outBillInfo.Check_Date = Convert.ToDateTime(row["Check_Date"]);
                }
                if (row["Bill_Amount"] != DBNull.Value)
                {
                    outBillInfo.Bill_Amount = Convert.ToDecimal(row["Bill_Amount"]);
                }
                if (row["Print_Count"] != DBNull.Value)
                {
                    outBillInfo.Print_Count = Convert.ToInt32(row["Print_Count"]);
                }
                if (row["Last_Print_Date"] != DBNull.Value)
                {
                    outBillInfo.Last_Print_Date = Convert.ToDateTime(row["Last_Print_Date"]);
                }
                if (row["Status"] != DBNull.Value)
                {
                    outBillInfo.Status = row["Status"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    outBillInfo.Remark = row["Remark"].ToString();
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    outBillInfo.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    outBillInfo.Shop_Name = row["Shop_Name"].ToString();
                }


                // Each entity is added after all of its columns have been copied.
                list.Add(outBillInfo);
            }

            return list;
        }

        #endregion

        #region 出库单明细
        /// <summary>
        /// 获得出库单明细的数据列表(根据条件)
        /// </summary>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Queries item rows instead of bill headers, with the same paging parameters.
                return this.outBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得出库单明细的查询结果数量(根据检索条件)
        /// </summary>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for the item query, matching the filter passed to GetBillItemDataList.
                return this.outBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单据明细数量金额合计
        /// </summary>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both totals come back through out parameters from the item data access object;
                // on failure the exception is wrapped and no totals are returned.
                this.outBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }

        #endregion
    }
}
