/*
 * Posts outbound stock bills for a shop and passes reads of bills and bill lines through to the
 * data layer. Both Add and Add_AutoSplitBill open a TransactionWrapper, take a new bill number and
 * hand each bill to ChargeItemOut. ChargeItemOut does the work on the caller's SqlTransaction: it
 * writes the header and its lines, lowers each item's stock, writes one stock book row per line
 * and advances the bill number sequence. The caller commits only when every bill succeeds; a false
 * result or an exception rolls the whole run back. Every public method rethrows failures as a new
 * Exception whose message starts with CODE_PATH, so messages stack: a failure inside ChargeItemOut
 * called from Add reads
 * "Core.OutBill.OutBill.Add(...):Core.OutBill.OutBill.ChargeItemOut(...):<message>". Only the
 * message text is carried into the new exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 【业务处理】出库单
    /// </summary>
    public class OutBill
    {
        /// <summary>
        /// Prefix put in front of every rethrown exception message in this class, followed by the
        /// class and method name.
        /// </summary>
        const string CODE_PATH = "Core.OutBill.";

        /// <summary>
        /// Data access objects for bill headers and bill lines, created once in the constructor and
        /// shared by every method of this instance.
        /// </summary>
        DataAccess.Gift.OutBill outBillObj = null;
        DataAccess.Gift.OutBillItem outBillItemObj = null;

        public OutBill()
        {
            outBillObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.OutBill();
            outBillItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.OutBillItem();
        }

        /// <summary>
        /// 自动拆单出库
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        public bool Add_AutoSplitBill(Model.Gift.OutBillInfo entity, Config.SystemConfig systemConfig, 
            out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // The out values are set first because the compiler requires it on every path,
            // including the early returns and throws below.
            billNoList = null;
            errorMsg = null;
            
            //拆单数据处理
            List<Model.Gift.OutBillInfo> normalBillCol = new List<PRINENOR.Modules.ObneVel.Core.Model.Gift.OutBillInfo>();
            string tempBillNo = null;
            // Must be positive: a zero value makes the modulo on the next line throw
            // DivideByZeroException, outside the try block, so it reaches the caller unwrapped.
            int itemsPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;  //每张单据的商品数量
            // Ceiling division. With 7 lines and 3 per bill, 7 % 3 = 1, so 7 / 3 + 1 = 3 bills
            // holding 3, 3 and 1 lines; with 6 lines, 6 % 3 = 0 and 6 / 3 = 2 bills. With no lines
            // billCount is 0, the loop below runs no bill, the method commits an empty
            // transaction, returns true and leaves billNoList null.
            int billCount = entity.Items.Count % itemsPerBill == 0 ? entity.Items.Count / itemsPerBill : (entity.Items.Count / itemsPerBill) + 1;//分页处理所得页数
            // Runs across all bills rather than per bill, so each split bill continues where the
            // previous one stopped in entity.Items.
            int index = 0;
            for (int i = 0; i < billCount; i++)
            {
                // Each split bill starts from entity.Clone(false) and gets its share of the lines
                // added below; the headers are built before any database work starts.
                Model.Gift.OutBillInfo entity_Clone = entity.Clone(false);

                for (int j = 0; j < itemsPerBill; j++)
                {
                    // The last bill may hold fewer than itemsPerBill items. This guard stops the
                    // shared index from running past the source list.
                    if (index < entity.Items.Count)
                    {
                        // Lines are taken through Clone(), so ChargeItemOut changes (MasterID, the
                        // sign of Quantity) are made on those results rather than on the entries
                        // of entity.Items.
                        Model.Gift.BillItemInfo billItem = entity.Items[index].Clone();
                        entity_Clone.Items.Add(billItem);
                        index++;
                    }
                }

                normalBillCol.Add(entity_Clone);
            }

            //执行出库
            try
            {
                # region
                // The whole split is posted in one transaction, so either all bills are written or
                // none are.
                using (TransactionWrapper dbTrans = new TransactionWrapper())
                {
                    try
                    {
                        dbTrans.BeginTrans();

                        // Created once for the run. Each bill's ChargeItemOut advances the
                        // sequence with UpdateSequenceNo on this same transaction, so each
                        // GetNewBillNo call here comes after the previous bill's update and passes
                        // the transaction along.
                        BillNoHelper billNoHelper = new BillNoHelper();
                        foreach (Model.Gift.OutBillInfo item in normalBillCol)
                        {
                            // Every split bill takes the shop code of the source entity, so all
                            // bills of one run are numbered within the same shop.
                            tempBillNo = billNoHelper.GetNewBillNo(entity.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, dbTrans.Transaction);
                            item.Bill_No = tempBillNo;

                            // A false result means a shortage of stock; errorMsg already holds the
                            // message built in ChargeItemOut and is passed back as is.
                            if (!ChargeItemOut(item, dbTrans.Transaction, out errorMsg))
                            {
                                // Rolling back undoes every bill written earlier in this run, so
                                // billNoList is reset to null: a caller never gets numbers for
                                // bills that were not kept.
                                dbTrans.Rollback();
                                billNoList = null;
                                return false;
                            }
                            //记录成功执行出库的单号列表
                            if (billNoList == null)
                            {
                                // The list is created lazily, so it stays null unless at least one
                                // bill was posted.
                                billNoList = new List<string>();
                            }
                            billNoList.Add(item.Bill_No);
                        }
                        // Commit happens only after the loop has posted every split bill.
                        dbTrans.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from numbering or posting rolls the run back, then
                        // rethrows so the outer catch can add the method prefix.
                        dbTrans.Rollback();
                        throw;
                    }
                    finally
                    {
                        dbTrans.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Wraps both rethrown failures and errors before the transaction began, such as an
                // entity with null Items.
                throw new Exception(CODE_PATH + "OutBill.Add_AutoSplitBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 新增一个项目
        /// </summary>
        /// <param name="entity">要新增的项目对象</param>
        /// <returns>操作成功返回True,否则返回False</returns>
        public bool Add(Model.Gift.OutBillInfo entity, Config.SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // Stays null on success; it is filled only by ChargeItemOut on a stock shortage.
            errorMsg = null;
            // The number is taken before the transaction opens and without a transaction argument,
            // unlike the split path; the sequence advance for it happens later, inside
            // ChargeItemOut on the transaction.
            entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, BillNoHelper.BillType.出库单, systemConfig);
            try
            {
                # region
                using (TransactionWrapper dbTrans = new TransactionWrapper())
                {
                    try
                    {
                        dbTrans.BeginTrans();

                        // True commits the header, lines, stock changes and sequence advance
                        // together; false is a shortage and everything written is rolled back.
                        bool res = ChargeItemOut(entity, dbTrans.Transaction, out errorMsg);

                        if (res)
                        {
                            dbTrans.Complete();
                            return true;
                        }
                        else
                        {
                            dbTrans.Rollback();
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown by ChargeItemOut (missing stock record, failed insert
                        // or update) roll back here and are wrapped again below.
                        dbTrans.Rollback();
                        throw;
                    }
                    finally
                    {
                        dbTrans.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 销售出库
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="trans"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ChargeItemOut(Model.Gift.OutBillInfo entity, System.Data.SqlClient.SqlTransaction trans, out string errorMsg)
        {
            // Left null on success and on exceptions; set only when a line asks for more than the
            // current stock.
            errorMsg = null;

            try
            {
                //插入单据主记录
                int masterId = 0;
                // The header must be written first: its new identity comes back in masterId and is
                // needed for every line row.
                if (!outBillObj.Insert(entity, trans, out masterId))
                {
                    throw new Exception("插入单据主记录失败！");
                }

                // The new ID is written back onto the entity, so the caller can read it after the
                // call.
                entity.RID = masterId;
                //插入单据明细记录
                foreach (Model.Gift.BillItemInfo item in entity.Items)
                {
                    // Lines are inserted before the stock loop negates Quantity, so line rows keep
                    // the quantity as entered while stock book rows get the signed value.
                    item.MasterID = masterId;
                    if (!outBillItemObj.Insert(item, trans))
                    {
                        throw new Exception("插入明细记录失败！");
                    }
                }

                //更新相关库存信息，并记录库存流水账
                DataAccess.Gift.Stock stockObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.Stock();
                DataAccess.Gift.StockBook stockBookObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.StockBook();
                //遍历每一个出库的商品
                foreach (Model.Gift.BillItemInfo item in entity.Items)
                {
                    // Changes the entity's own lines in place: after this call each Quantity holds
                    // its negated value, so the same entity must not be passed here again
                    // unaltered. A line entered as 4 becomes -4.
                    item.Quantity = item.Quantity * -1;//数量转成负数
                    //查询该商品的库存记录，不存在则不能出库，库存不足则返回
                    int stockId = 0;
                    decimal preQuantity = 0;
                    decimal afterQuantity = 0;

                    //1.处理库存
                    Model.Gift.StockInfo stockInfoModel = stockObj.GetEntity(entity.Shop_Code, item.Item_Code, trans);
                    // A missing stock record throws rather than returning false, so it reaches the
                    // caller as an exception and rolls back through its catch.
                    if (stockInfoModel == null || stockInfoModel.RID == 0)
                    {
                        throw new Exception("系统中不存在商品“" + item.Item_Name + "”的库存记录，不能办理出库！");
                    }
                    else
                    {
                        // Items are checked and updated one at a time. Earlier items in the bill
                        // are already lowered when a later one runs short, so the caller has to
                        // roll back. A cancelling bill's line (positive here) puts stock back.
                        if (-item.Quantity > stockInfoModel.Stock_Count)
                        {
                            // F2 shows the stock with two decimals, e.g. a stock of 3.5 is shown
                            // as "3.50". The false return leaves the master and line rows already
                            // inserted on the transaction for the caller to roll back.
                            errorMsg = "“" + item.Item_Name + "”库存不足，当前库存为：" + stockInfoModel.Stock_Count.ToString("F2");
                            return false;
                        }
                        // These three values are kept for the stock book row written below.
                        stockId = stockInfoModel.RID;
                        preQuantity = stockInfoModel.Stock_Count;
                        // Adding the negated quantity lowers stock: 10 in stock and a line of 4
                        // give 10 + (-4) = 6.
                        afterQuantity = stockInfoModel.Stock_Count + item.Quantity;
                        stockInfoModel.Stock_Count = afterQuantity;
                        if (!stockObj.Update(stockInfoModel, trans))
                        {
                            throw new Exception("更新\"" + item.Item_Name + "\"的库存数量失败！");
                        }
                    }

                    //2.记录库存流水账
                    Model.Gift.StockBookInfo stockBookModel = new PRINENOR.Modules.ObneVel.Core.Model.Gift.StockBookInfo();
                    // Links the stock book row to the stock record just updated.
                    stockBookModel.Stock_ID = stockId;
                    stockBookModel.Storage_Code = entity.Storage_Code;
                    stockBookModel.Storage_Name = entity.Storage_Name;
                    stockBookModel.Item_Code = item.Item_Code;
                    stockBookModel.Item_Name = item.Item_Name;
                    stockBookModel.Unit = item.Unit;
                    stockBookModel.Price = item.Price;
                    // Signed value, negative for a normal outbound line, matching Pre_Quantity +
                    // This_Quantity = After_Quantity, e.g. 10 + (-4) = 6.
                    stockBookModel.This_Quantity = item.Quantity;
                    stockBookModel.Pre_Quantity = preQuantity;
                    stockBookModel.After_Quantity = afterQuantity;
                    stockBookModel.Amount = item.Amount;
                    // Fixed for every line written by this method, including lines whose quantity
                    // came in negative.
                    stockBookModel.Direction = "2";//出
                    stockBookModel.Class_Code = entity.Out_Class_Code;
                    stockBookModel.Class_Name = entity.Out_Class_Name;
                    // The bill number must already be set by the caller, since it ties each stock
                    // book row to this bill.
                    stockBookModel.Biz_No = entity.Bill_No;
                    // Date and operator come from the bill's checker fields rather than its
                    // register fields.
                    stockBookModel.Operate_Date = entity.Check_Date;
                    stockBookModel.Operator_Code = entity.Checker_Code;
                    stockBookModel.Operator_Name = entity.Checker_Name;
                    stockBookModel.Shop_Code = entity.Shop_Code;
                    stockBookModel.Shop_Name = entity.Shop_Name;
                    // Remark combines the out class name and the bill number.
                    stockBookModel.Remark = entity.Out_Class_Name + "，出库单号：" + entity.Bill_No;
                    if (!stockBookObj.Insert(stockBookModel, trans))
                    {
                        throw new Exception("记录\"" + item.Item_Name + "\"的库存流水账失败！");
                    }
                }

                //更新单据当前号
                if (!new BillNoHelper().UpdateSequenceNo(entity.Shop_Code, BillNoHelper.BillType.出库单, trans))
                {
                    throw new Exception("更新单据序号失败！");
                }
                // Reached only after the sequence for this shop and bill type was advanced once
                // for the whole bill, not once per line.
                return true;
            }
            catch (Exception ex)
            {
                // Wraps every failure above, so callers see the message prefixed with this
                // method's name; the transaction is left to the caller to roll back.
                throw new Exception(CODE_PATH + "OutBill.ChargeItemOut(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出库删除】使用单据ID
        /// </summary>
        /// <param name="rID">单据ID</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Always null here; failure shows up as a false return or a thrown exception.
            errorMsg = null;
            try
            {
                // Runs without a transaction argument, and this method makes no stock or stock
                // book change of its own.
                return outBillObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个项目
        /// </summary>
        /// <param name="entity">要更新的项目对象</param>
        /// <returns>操作成功返回True,否则返回False</returns>
        public bool Update(Model.Gift.OutBillInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            // Set only when the name check below finds a clash.
            errorMsg = null;
            try
            {
                // The duplicate check runs only when Storage_Name differs from oldName, so saving
                // a bill with its name unchanged does not match its own record.
                if (entity.Storage_Name != oldName)
                {
                    if (ExistsByName(entity.Storage_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的出库单！";
                        return false;
                    }
                }
                // Runs without a transaction argument; the result of the data layer update is
                // returned as is.
                return outBillObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 使用单据ID判断是否存在
        /// </summary>
        /// <param name="rID">单据ID</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Pass-through; failures come back wrapped with this method's prefix.
                return outBillObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【新增、编辑时判断】使用项目名称判断，名称存在返回True，不存在返回False
        /// </summary>
        /// <param name="storage_Name">项目名称</param>
        /// <returns></returns>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // Used by Update to find a clash on Storage_Name before saving.
                return outBillObj.ExistsByName(storage_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】使用项目ID获取相关数据
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public Model.Gift.OutBillInfo GetEntity(int rID)
        {
            try
            {
                // Pass-through; the header is returned as the data layer builds it.
                return outBillObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据单号获取单据实体对象
        /// </summary>
        /// <param name="billNo"></param>
        /// <returns></returns>
        public Model.Gift.OutBillInfo GetEntityByBillNo(string billNo, bool loadBillItems, System.Data.SqlClient.SqlTransaction trans)
        {
            # region

            try
            {
                // Runs on the caller's transaction, so a bill written earlier in that uncommitted
                // transaction can be read back.
                Model.Gift.OutBillInfo entity = outBillObj.GetEntityByBillNo(billNo, trans);

                // When loading lines the entity must not be null, since its RID builds the filter;
                // a bill with RID 15 gives "MasterID=15".
                if (loadBillItems)
                {
                    //将细表的数据加入
                    DataTable dtEntity = outBillItemObj.GetDataList("MasterID=" + entity.RID, "i.RID ASC", 
                        trans);
                    List<Model.Gift.BillItemInfo> list = new List<Model.Gift.BillItemInfo>();

                    Model.Gift.BillItemInfo tempEntity = null;
                    // Rows come back in ascending RID order; each line is mapped column by column.
                    for (int i = 0; i < dtEntity.Rows.Count; i++)
                    {
                        tempEntity = new PRINENOR.Modules.ObneVel.Core.Model.Gift.BillItemInfo();

                        DataRow dr = dtEntity.Rows[i];
                        // DBNull columns are skipped, so the matching property keeps the value the
                        // new BillItemInfo starts with.
                        if (dr["RID"] != System.DBNull.Value)
                        {
                            tempEntity.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != System.DBNull.Value)
                        {
                            tempEntity.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Code"] != System.DBNull.Value)
                        {
                            tempEntity.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != System.DBNull.Value)
                        {
                            tempEntity.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Input_Code"] != System.DBNull.Value)
                        {
                            tempEntity.Input_Code = dr["Input_Code"].ToString();
                        }
                        if (dr["Unit"] != System.DBNull.Value)
                        {
                            tempEntity.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != System.DBNull.Value)
                        {
                            tempEntity.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != System.DBNull.Value)
                        {
                            // Quantity is read as stored in the line row, which ChargeItemOut
                            // writes before it negates the value.
                            tempEntity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != System.DBNull.Value)
                        {
                            tempEntity.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        list.Add(tempEntity);
                    }

                    // Replaces whatever Items the data layer set on the entity; an empty table
                    // gives an empty list.
                    entity.Items = list;
                }

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetEntityByBillNo(...):" + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// 【出入库浏览】使用sqlCondition，orderBy获取DataTable
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order strings are passed through to the data layer without change.
                return outBillObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】使用currPage, pageSize, sqlFilter, orderBy获取DataTable
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments are passed through to the data layer without change.
                return outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】使用sqlFilter条件的字符串获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Returns the count for the same filter string used by the paged list, so callers
                // can work out the number of pages.
                return outBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】使用sqlCondition，orderBy获取返回对象列表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.OutBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable tbl = outBillObj.GetDataList(sqlCondition, orderBy);
                // Headers only: the entities built here have no lines loaded.
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】使用currPage, pageSize, sqlFilter, orderBy获取返回对象列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.OutBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable tbl = outBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same mapping as the unpaged overload, applied to one page of rows.
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换DataTable到EntityList
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Gift.OutBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, not null.
            List<Model.Gift.OutBillInfo> list = new List<PRINENOR.Modules.ObneVel.Core.Model.Gift.OutBillInfo>();
            Model.Gift.OutBillInfo tempEntity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                tempEntity = new PRINENOR.Modules.ObneVel.Core.Model.Gift.OutBillInfo();

                // Each named column must exist in the table, or the DataRow indexer throws; the
                // calling GetList catches it and rethrows it with its own prefix.
                DataRow dr = dtb.Rows[i];
                // DBNull columns are skipped, so the property keeps the default of a new
                // OutBillInfo.
                if (dr["RID"] != System.DBNull.Value)
                {
                    tempEntity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Bill_No"] != System.DBNull.Value)
                {
                    tempEntity.Bill_No = dr["Bill_No"].ToString();
                }
                if (dr["In_Bill_No"] != System.DBNull.Value)
                {
                    tempEntity.In_Bill_No = dr["In_Bill_No"].ToString();
                }
                if (dr["Storage_Code"] != System.DBNull.Value)
                {
                    tempEntity.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != System.DBNull.Value)
                {
                    tempEntity.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["Out_Class_Code"] != System.DBNull.Value)
                {
                    tempEntity.Out_Class_Code = dr["Out_Class_Code"].ToString();
                }
                if (dr["Out_Class_Name"] != System.DBNull.Value)
                {
                    tempEntity.Out_Class_Name = dr["Out_Class_Name"].ToString();
                }
                if (dr["Receiver_Code"] != System.DBNull.Value)
                {
                    tempEntity.Receiver_Code = dr["Receiver_Code"].ToString();
                }
                if (dr["Receiver_Name"] != System.DBNull.Value)
                {
                    tempEntity.Receiver_Name = dr["Receiver_Name"].ToString();
                }
                if (dr["Receiver_Type"] != System.DBNull.Value)
                {
                    tempEntity.Receiver_Type = dr["Receiver_Type"].ToString();
                }
                if (dr["Register_Code"] != System.DBNull.Value)
                {
                    tempEntity.Register_Code = dr["Register_Code"].ToString();
                }
                if (dr["Register_Name"] != System.DBNull.Value)
                {
                    tempEntity.Register_Name = dr["Register_Name"].ToString();
                }
                if (dr["Register_Date"] != System.DBNull.Value)
                {
                    tempEntity.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
                }
                if (dr["Checker_Code"] != System.DBNull.Value)
                {
                    tempEntity.Checker_Code = dr["Checker_Code"].ToString();
                }
                if (dr["Checker_Name"] != System.DBNull.Value)
                {
                    tempEntity.Checker_Name = dr["Checker_Name"].ToString();
                }
                if (dr["Check_Date"] != System.DBNull.Value)
                {
                    tempEntity.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
                }
                if (dr["Bill_Amount"] != System.DBNull.Value)
                {
                    tempEntity.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
                }
                if (dr["Print_Count"] != System.DBNull.Value)
                {
                    tempEntity.Print_Count = Convert.ToInt32(dr["Print_Count"]);
                }
                if (dr["Last_Print_Date"] != System.DBNull.Value)
                {
                    tempEntity.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    tempEntity.Status = dr["Status"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    tempEntity.Remark = dr["Remark"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    tempEntity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value)
                {
                    tempEntity.Shop_Name = dr["Shop_Name"].ToString();
                }

                // Rows keep the order the data layer returned them in.
                list.Add(tempEntity);
            }
            return list;
        }

        #region 单据明细部分
        /// <summary>
        /// 【出入库浏览】明细表使用currPage, pageSize, sqlFilter, orderBy获取DataTable
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Line rows are queried directly, across bills, using the filter and order given.
                return outBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】明细表使用sqlFilter条件的字符串获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Returns the line count for the same filter, for paging the line list.
                return outBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【出入库浏览】明细表使用sqlFilter条件的字符串获取总金额和总数量
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalAmount"></param>
        /// <param name="totalQuantity"></param>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both totals come from the data layer in one call; when it throws, the exception
                // is wrapped with this method's prefix.
                outBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutBill.GetBillItemTotalAmount(...):" + ex.Message);
            }
        }
        #endregion
    }
}
