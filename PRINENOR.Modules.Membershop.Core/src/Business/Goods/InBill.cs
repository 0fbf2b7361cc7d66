/*
 * Handles goods inbound bills in the business layer. For each bill it writes a header, its item
 * lines and their device IDs, then raises stock counts, per-spec stock details and one stock
 * ledger row per line, all on a SqlTransaction opened by Add or Add_AutoSplitBill.
 * Add_AutoSplitBill first slices one large bill into several bills sized by the system
 * configuration, then runs the same ChargeItemIn path once per slice under a single transaction
 * and collects the new bill numbers. The other public methods are thin wrappers over the bill,
 * item and device-ID data access objects for reading, paging, counting and summing, plus mapping
 * DataTable rows into entities. Most methods catch any exception and rethrow a new one whose
 * message is prefixed with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using PRINENOR.FX.Core;          //引用系统公共常量和转换Helper
using PRINENOR.FX.Core.Config;    //引用链接系统数据库配置文件，初始化数据库连接

using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;


using InBillDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.InBill;
using InBillItemDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.InBillItem;
using InBillItemDeviceIDDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.InBillItemDeviceID;
using StockDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.Stock;
using StockDetailDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockDetail;
using StockBookDAO = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockBook;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 商品入库单(InBill)-业务逻辑类
    /// </summary>
	public class InBill
	{
        /// <summary>
        /// 代码块路径
        /// </summary>
         private const string CODE_PATH = "Core.InBill.";

        /// <summary>
        /// 商品入库单数据访问对象
        /// </summary>
        InBillDAO inBillObj;
        /// <summary>
        /// 商品入库单明细项数据访问对象
        /// </summary>
        InBillItemDAO inBillItemObj;

		///<summary>
		///构造函数。
		///</summary>
        public InBill()
		{
            // Both DAOs are built once per business object and shared by the methods below. The
            // device-ID, stock, stock detail and ledger DAOs are instead created inside the
            // methods that need them.
            inBillObj = new InBillDAO();
            inBillItemObj = new InBillItemDAO();
		}

        /// <summary>
        /// 根据明细数量提前计算好入库单笔数，累计明细的金额并自动拆入库单保存【不需要开启事物】
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig">系统配置(包含单养类配置参数，如：系统安装后，每张单据要求明细商品数量)</param>
        /// <param name="billNoList">返回所有入库单号</param>
        /// <param name="errorMsg">操作失败的原因</param>
        /// <param name="args"></param>
        /// <returns>操作是否成功</returns>
        public bool Add_AutoSplitBill(InBillInfo entity, SystemConfig systemConfig, out List<string> billNoList, out string errorMsg, params object[] args)
        {
            // Both out values are assigned up front so every return path has them set. billNoList
            // stays null until the first bill is charged, so a caller gets null rather than an
            // empty list when nothing was charged.
            billNoList = null;
            errorMsg = null;

            #region 根据明细数量提前计算好入库单笔数，累计明细的金额

            // Splitting happens entirely in memory. The database is touched only in the second
            // region, after all slices are built.
            List<InBillInfo> billList = new List<InBillInfo>();
            //每张单包含明细数量
            int billItems_Count = systemConfig.BizConfigInfo.Item_Count_PerBill;

            //总共的入库单数量
            int totalBill_Count = entity.Items.Count % billItems_Count == 0 ? (entity.Items.Count / billItems_Count) : (entity.Items.Count / billItems_Count + 1);

            //已拆分的明细数量
            int totalItem_Count = 0;

            // totalBill_Count is a ceiling division. With 23 items and Item_Count_PerBill of 10,
            // 23 % 10 is 3, so the count is 23 / 10 + 1 = 3 bills, while 20 items give exactly 2.
            // An empty Items list gives 0 bills, so the transaction below opens and completes with
            // nothing written and billNoList left null. The per-bill count is used as a divisor
            // and must be positive.
            for (int billIdx = 0; billIdx < totalBill_Count; billIdx++)
            {
                //拆单后的入库单
                InBillInfo billInfo = entity.Clone(false);

                // The running total covers this slice only and becomes its Bill_Amount. Each split
                // bill's amount therefore comes from its own lines, not from the original header's
                // Bill_Amount.
                decimal totalAmount = 0.0m;

                // totalItem_Count carries over between slices, so each bill resumes where the
                // previous one stopped. With 23 items and 10 per bill, the slices take indexes 0
                // to 9, 10 to 19 and 20 to 22.
                for (int itemIdx = 0; itemIdx < billItems_Count; itemIdx++)
                {
                    //只能取范围内的合法数
                    if (totalItem_Count < entity.Items.Count)
                    {
                        //拆单后的一张入库单的明细
                        BillItemInfo itemInfo = entity.Items[totalItem_Count].Clone();
                        billInfo.Items.Add(itemInfo);

                        // Example: lines with Amount 12.50 and 7.50 give this slice a totalAmount
                        // of 20.00.
                        totalAmount = totalAmount + itemInfo.Amount;

                        totalItem_Count++;

                    }
                    else
                    {
                        // This is reached only on the last slice, when fewer than
                        // Item_Count_PerBill lines remain, and it ends that bill early.
                        break;
                    }
                }//for: for循环离开，一张拆单的入库单构建完毕

                //该入库单总金额
                billInfo.Bill_Amount = totalAmount;

                // Slices are kept in input order, which is also the order in which they are
                // numbered and charged below.
                billList.Add(billInfo);

            }//for:当所有入库单都构建完毕

            #endregion


            #region 依次构建入库单
            // The outer catch only rewraps. The inner catch has already rolled back and rethrown,
            // so any failure surfaces as one Exception whose message starts with the
            // Add_AutoSplitBill path and keeps only the original message text.
            try
            {
                // One transaction covers every slice, so a failure on a later bill also undoes the
                // earlier bills charged in this call.
                using (TransactionWrapper transObj = new TransactionWrapper())
                {
                    try
                    {
                        transObj.BeginTrans();

                        // One helper instance serves every slice. Each bill number is requested on
                        // the shared transaction after the previous slice's ChargeItemIn has
                        // advanced the sequence for this shop and bill type "1" on that same
                        // transaction.
                        BillNoHelper billNoHelper = new BillNoHelper();

                        // The number is assigned before ChargeItemIn because the header insert,
                        // the ledger rows' Biz_No and Remark, and the device remarks all read
                        // Bill_No.
                        foreach (InBillInfo entity_bill in billList)
                        {

                            //--1、填写入库单号(入库业务类型为1)
                            entity_bill.Bill_No = billNoHelper.GetNewBillNo(entity.Shop_Code, "1", systemConfig, transObj.Transaction);

                            //--2、更新数据库表，办理入库业务
                            if (!this.ChargeItemIn(entity_bill, transObj.Transaction, out errorMsg))
                            {
                                // A false result (locked stock or a refused device-ID step)
                                // returns without calling Complete. By the wrapper's rule, the
                                // bills charged so far in this call are then not committed, even
                                // though billNoList may already hold their numbers.
                                return false;
                            }
                            // The list is created lazily, so it remains null if no slice gets this
                            // far.
                            if (billNoList == null)
                            {
                                billNoList = new List<string>();
                            }
                            billNoList.Add(entity_bill.Bill_No);
                        }//for:遍历结束

                        //当一切顺利的时候，用户务必要执行框架类实例对象的Complete方法
                        //如果未执行的话，类会自动执行DTC的Rollback，断开与数据库的连接，事务中的操作未提交,数据库用Rollback回滚
                        transObj.Complete();

                        // Complete is reached only after every slice was numbered and charged
                        // without a false result or exception.
                        return true;

                    }
                    catch (Exception)
                    {
                        // Any exception from numbering or charging rolls back every slice of this
                        // call before being rethrown to the outer catch.
                        transObj.Rollback();

                        //让上层调用的Catch捕获这个异常
                        throw;
                    }
                    finally
                    {
                        // This runs on every exit from the try, including the return statements,
                        // so the wrapper is released whether or not Complete was called.
                        transObj.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Each layer prefixes its own path. A failed line insert therefore surfaces as
                // "Core.InBill.InBill.Add_AutoSplitBill(...):Core.InBill.InBill.ChargeItemIn(...):"
                // followed by the step's text. The original exception is not attached as
                // InnerException.
                throw new Exception(CODE_PATH + "InBill.Add_AutoSplitBill(...):" + e.Message);
            }

            #endregion
        }

        /// <summary>
        /// 插入入库单
        /// </summary>
        /// <param name="entity">商品入库单实体对象</param>
        /// <param name="systemConfig">系统配置(包含单养类配置参数，如：系统安装后，最大报损值)</param>
        /// <param name="errorMsg">操作失败的原因</param>
        /// <param name="args"></param>
        /// <returns>操作是否成功</returns>
        public bool Add(InBillInfo entity, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg is assigned here first. On a false return it carries ChargeItemIn's reason,
            // such as the locked-stock message naming the item and lock description.
            errorMsg = null;

            try
            {
                using (TransactionWrapper transObj = new TransactionWrapper())
                {
                    try
                    {
                        // The bill number is drawn on the transaction before charging, because
                        // ChargeItemIn writes Bill_No into the header, ledger rows and device
                        // remarks. The entity passed in is modified in place: Bill_No, RID, and
                        // each line's MasterID and possibly spec code.
                        transObj.BeginTrans();

                        //1、填写入库单号(入库业务类型为1)
                        entity.Bill_No = new BillNoHelper().GetNewBillNo(entity.Shop_Code, "1", systemConfig, transObj.Transaction);

                        //2、更新数据库表，办理入库业务
                        if (this.ChargeItemIn(entity, transObj.Transaction, out errorMsg))
                        {
                            //当一切顺利的时候，用户务必要执行框架类实例对象的Complete方法
                            //如果未执行的话，类会自动执行DTC的Rollback，断开与数据库的连接，事务中的操作未提交,数据库用Rollback回滚
                            transObj.Complete();
                            return true;
                        }
                        else
                        {
                            // Unlike Add_AutoSplitBill, a false result here rolls back explicitly
                            // before returning. The header and any lines or stock changes written
                            // before the refusal are discarded.
                            transObj.Rollback();
                            return false;
                        }

                    }
                    catch (Exception)
                    {
                        // Exceptions roll back and rethrow, and the outer catch then prefixes
                        // "Core.InBill.InBill.Add(...):" to the message.
                        transObj.Rollback();

                        //让上层调用的Catch捕获这个异常
                        throw;
                    }
                    finally
                    {
                        transObj.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.Add(...):" + e.Message);
            }
        }

        /// <summary>
        /// 办理入库,更新数据库表(前提：被办理的数据不为空且数据合法性由外部进行检查)
        /// </summary>
        /// <param name="entity">商品入库单实体对象</param>
        /// <param name="trans">数据库事务对象</param>
        /// <param name="errorMsg">操作失败的原因</param>
        /// <returns>操作是否成功</returns>
        public bool ChargeItemIn(InBillInfo entity, SqlTransaction trans, out string errorMsg)
        {
            // The caller owns trans: this method never begins, commits or rolls it back. On a
            // false return or an exception, everything written so far stays pending in the
            // caller's transaction for it to discard. As the summary says, entity is expected to
            // be validated already, and Items must be non-null for the loops below.
            errorMsg = null;

            try
            {
                //调规则：必须整张单办理才会推进入出库流水账，规则：必须循环出流水账！

                //--1、生成入库单(先生成单据主表记录)
                int master_RID = 0;
                // The header goes first because its generated RID becomes every line's MasterID. A
                // false result from the DAO is turned into an exception rather than a false
                // return.
                if (!inBillObj.Insert(entity, trans, out master_RID))
                {
                    throw new Exception("插入单据主记录失败！");
                }

                //回填主表ID
                entity.RID = master_RID;

                //--2、生成入库单明细
                foreach (BillItemInfo itemEntity in entity.Items)
                {
                    // Lines are changed in place. MasterID is set, and blank spec codes are
                    // replaced, which the stock pass below relies on when it reads Item_SpecCode.
                    itemEntity.MasterID = master_RID;
                    //如果没有指定商品规范编码，默认取一个 
                    if (string.IsNullOrEmpty(itemEntity.Item_SpecCode))
                    {
                        // A line without a spec code takes the item's default spec code from
                        // GlobalVariables and the placeholder spec text "---". The line row, the
                        // stock detail and the ledger row then all carry that spec.
                        itemEntity.Item_SpecCode = GlobalVariables.GetDefaultItemSpecCode(itemEntity.Item_Code);
                        itemEntity.Item_Spec = "---";
                    }

                    //添加子记录
                    int detailItem_RID = 0;
                    // detailItem_RID is the new line's id. It is used only as ItemID for this
                    // line's device rows.
                    if (!inBillItemObj.Insert(itemEntity, trans, out detailItem_RID))
                    {
                        throw new Exception("插入明细记录失败！");
                    }

                    //插入设备ID
                    if (itemEntity.DeviceIDs.Count > 0)
                    {
                        // A device-ID DAO is created for each line that has device IDs. DeviceIDs
                        // is read here without a null check, so it must be non-null for every
                        // line.
                        InBillItemDeviceIDDAO deviceObj = new InBillItemDeviceIDDAO();

                        foreach (BillItemDeviceIDInfo deviceInfo in itemEntity.DeviceIDs)
                        {
                            deviceInfo.ItemID = detailItem_RID;

                            if (!deviceObj.Insert(deviceInfo, trans))
                            {
                                throw new Exception("插入设备ID失败！");
                            }
                        }
                    }
                }

                #region 更新库存账面库存，需要改造的话在这里改了
                //--3、更新每个商品的库存账面库存（这一步操作RPG陆续了应该也要参考如下逻辑处理）
                StockDAO stockObj = new StockDAO();
                StockDetailDAO stockDetailObj = new StockDetailDAO();
                StockBookDAO stockBookObj = new StockBookDAO();
                // stockEntity is declared outside the loop because the device-ID step reads its
                // Item_Code and Stock_Count after the current line's stock insert or update.
                StockInfo stockEntity = null;

                // This is a second pass over the same lines, now with MasterID and spec codes
                // filled. For each line it adjusts the stock row for the bill's shop and the
                // line's item, looked up on trans.
                foreach (BillItemInfo itemEntity in entity.Items)
                {
                    int id = 0;

                    // preQuantity and afterQuantity hold the balance before and after this line.
                    // They are written only into the ledger row.
                    decimal preQuantity = 0;
                    decimal afterQuantity = 0;

                    //不管后面是新增还是更新商品库存都需要进行初始化
                    stockEntity = stockObj.GetEntity(entity.Shop_Code, itemEntity.Item_Code, trans);

                    //如果对应的库存记录不存在，也应该添加一条库存记录
                    if (stockEntity == null || stockEntity.RID == 0)
                    {
                        //添加库存：新增主表（前库存余额为0）
                        id = 0;
                        // No stock row yet (null or RID 0): the balance starts at 0 and becomes
                        // the line quantity, so receiving 5 gives pre 0 and after 5. An entity
                        // returned with RID 0 is reused and its fields are overwritten rather than
                        // replaced.
                        preQuantity = 0;
                        afterQuantity = itemEntity.Quantity;
                        
                        if (stockEntity == null)
                        {
                            stockEntity = new StockInfo();
                        }
                        stockEntity.Shop_Code = entity.Shop_Code;
                        stockEntity.Item_Code = itemEntity.Item_Code;
                        stockEntity.Item_Name = itemEntity.Item_Name;
                        stockEntity.Stock_Count = itemEntity.Quantity;
                        // Status is stored as the enum's numeric value in string form, the same
                        // form the Locked comparison below uses.
                        stockEntity.Stock_Status = ((int)StockStatus.Normal).ToString("d");
                        stockEntity.Lock_Desc = string.Empty;
                        // A new stock row starts with Stock_Amount 0, the helper's null date and
                        // empty refresh-operator fields. This method maintains only Stock_Count.
                        stockEntity.Stock_Amount = 0.0m;
                        stockEntity.Stock_Amount_Refresh_Date = PRINENOR.Utils.DateHelper.NULL_DATE;
                        stockEntity.Stock_Amount_Refresh_Operator_Code = string.Empty;
                        stockEntity.Stock_Amount_Refresh_Operator_Name = string.Empty;

                        // The generated id is kept both in stockEntity.RID and in id. id becomes
                        // the ledger's Stock_ID and the device rows' StockID.
                        if (!stockObj.Insert(stockEntity, trans, out id))
                        {
                            throw new Exception("添加\"" + itemEntity.Item_Name + "\"的库存记录失败！");
                        }
                        //回填库存ID
                        stockEntity.RID = id;

                        //添加库存：商品规格代码不为空，则也需要为库存明细里添加一条记录
                        if (!string.IsNullOrEmpty(itemEntity.Item_SpecCode))
                        {
                            // For a brand-new stock row, the spec detail starts at the line
                            // quantity, matching the master count.
                            StockDetailInfo stockDetailEntity = new StockDetailInfo();
                            stockDetailEntity.Master_StockID = id;
                            stockDetailEntity.Item_SpecCode = itemEntity.Item_SpecCode;
                            stockDetailEntity.Item_Spec = itemEntity.Item_Spec;
                            stockDetailEntity.Stock_Count = itemEntity.Quantity;

                            if (!stockDetailObj.Insert(stockDetailEntity, trans))
                            {
                                throw new Exception("添加\"" + itemEntity.Item_Name + "\"的库存明细记录失败！");
                            }
                        }
                    }
                    else
                    {
                        //2012-10-31 新增库存禁选功能,如果有禁选则不允许入库,只能作废
                        if (stockEntity.Stock_Status == ((int)StockStatus.Locked).ToString("d")) 
                        {
                            // A locked stock row stops the whole bill with a false result and a
                            // message naming the item and Lock_Desc. Rows already written in this
                            // call, including stock changes for earlier lines, remain in trans for
                            // the caller to discard.
                            errorMsg = itemEntity.Item_Name + " 的库存已被锁定(锁定原因为：" + stockEntity.Lock_Desc + ")，暂时不能办理入出库！";
                            return false;//退出当前函数;                        
                        }

                        //更新库存：更新主表
                        id = stockEntity.RID;
                        // Example: a current Stock_Count of 8 and a line quantity of 5 give pre 8
                        // and after 13, and 13 is written back. A negative quantity lowers the
                        // count through the same addition.
                        preQuantity = stockEntity.Stock_Count;
                        afterQuantity = stockEntity.Stock_Count + itemEntity.Quantity;

                        stockEntity.Stock_Count = afterQuantity;

                        if (!stockObj.Update(stockEntity, trans))
                        {
                            throw new Exception("更新\"" + itemEntity.Item_Name + "\"的库存数量失败！");
                        }

                            // Spec details are looked up by the stock row id and the spec code. A
                            // spec seen for the first time gets its own detail row starting at the
                            // line quantity; otherwise its count is raised like the master.
                            if (!string.IsNullOrEmpty(itemEntity.Item_SpecCode))
                            {
                                StockDetailInfo stockDetailEntity = stockDetailObj.GetEntity(id, itemEntity.Item_SpecCode, trans);

                                //如果商品的某种规格的库存明细记录不存在，则也需要添加一条记录
                                if (stockDetailEntity == null || stockDetailEntity.RID == 0)
                                {
                                    if (stockDetailEntity == null)
                                    {
                                        stockDetailEntity = new StockDetailInfo();
                                    }
                                    stockDetailEntity.Master_StockID = id;
                                    stockDetailEntity.Item_SpecCode = itemEntity.Item_SpecCode;
                                    stockDetailEntity.Item_Spec = itemEntity.Item_Spec;
                                    stockDetailEntity.Stock_Count = itemEntity.Quantity;

                                    if (!stockDetailObj.Insert(stockDetailEntity, trans))
                                    {
                                        throw new Exception("添加\"" + itemEntity.Item_Name + "\"的库存明细记录失败！");
                                    }
                                }
                                else
                                {
                                    //更新商品某种规格的库存明则数量
                                    stockDetailEntity.Stock_Count = stockDetailEntity.Stock_Count + itemEntity.Quantity;

                                    // The detail count is raised by the same quantity as the
                                    // master, so the master and spec totals move together for this
                                    // line.
                                    if (!stockDetailObj.Update(stockDetailEntity, trans))
                                    {
                                        throw new Exception("更新\"" + itemEntity.Item_Name + "\"的库存明细数量失败！");
                                    }
                                }
                            }

                    }


                    //--4、生成账本记录
                    StockBookInfo stockBook = new StockBookInfo();
                    // Each line gets one ledger row with Direction "1", the bill's warehouse, the
                    // supplier as trading object, and the checker's date and identity as the
                    // operation. The bill's Check_Date and checker fields are therefore expected
                    // to be set before charging.
                    stockBook.Stock_ID = id;
                    stockBook.Storage_Code = entity.Storage_Code;
                    stockBook.Storage_Name = entity.Storage_Name;
                    stockBook.Item_Code = itemEntity.Item_Code;
                    stockBook.Item_Name = itemEntity.Item_Name;
                    stockBook.Item_SpecCode = itemEntity.Item_SpecCode;
                    stockBook.Item_Spec = itemEntity.Item_Spec;
                    stockBook.Unit = itemEntity.Unit;
                    stockBook.Price = itemEntity.Price;
                    stockBook.This_Quantity = itemEntity.Quantity;

                    stockBook.Pre_Quantity = preQuantity;
                    stockBook.After_Quantity = afterQuantity;
                    stockBook.Amount = itemEntity.Amount;
                    stockBook.Direction = "1";
                    stockBook.Class_Code = entity.In_Class_Code;
                    stockBook.Class_Name = entity.In_Class_Name;
                    // Biz_No and Remark carry the number drawn by the caller. The remark is
                    // In_Class_Name, then a label, then Bill_No, which is why Bill_No must be
                    // filled before this method runs.
                    stockBook.Biz_No = entity.Bill_No;
                    stockBook.TradingObject_Code = entity.Supplier_Code;
                    stockBook.TradingObject_Name = entity.Supplier_Name;

                    stockBook.Operate_Date = entity.Check_Date;
                    stockBook.Operator_Code = entity.Checker_Code;
                    stockBook.Operator_Name = entity.Checker_Name;
                    stockBook.Shop_Code = entity.Shop_Code;
                    stockBook.Shop_Name = entity.Shop_Name;
                    stockBook.Remark = entity.In_Class_Name + "，入库单号：" + entity.Bill_No;

                    // A failed ledger insert aborts the bill with an exception naming the item,
                    // like the other insert steps.
                    if (!stockBookObj.Insert(stockBook, trans))
                    {
                        throw new Exception("记录\"" + itemEntity.Item_Name + "\"的库存流水账失败！");
                    }

                    //库存详细--增加设备ID
                    if (itemEntity.DeviceIDs != null && itemEntity.DeviceIDs.Count > 0)
                    {
                        // Device rows are recorded against stock with the checker as operator, the
                        // client IP from Net.GetClientIP and the current time. All devices of one
                        // line share oper_Date and the bill-number remark.
                        string oper_Code = entity.Checker_Code;
                        string oper_Name = entity.Checker_Name;
                        string oper_Client = PRINENOR.Utils.Net.GetClientIP();
                        DateTime oper_Date = System.DateTime.Now;

                        string deviceIDRemark = "入库单号：" + entity.Bill_No;

                        // Both values are read after the stock insert or update, so stock_Count is
                        // the new balance: 13 in the 8 plus 5 example, or the line quantity for a
                        // new row.
                        string item_Code = stockEntity.Item_Code;
                        decimal stock_Count = stockEntity.Stock_Count;

                        StockDeviceID stockDevice = new StockDeviceID();

                        StockDeviceIDInfo deviceInfo = null;

                        // A zero or positive line quantity adds each device ID to the stock row
                        // with Create_Type "1". A negative quantity instead removes those device
                        // IDs from the stock row id.
                        foreach (BillItemDeviceIDInfo deviceItem in itemEntity.DeviceIDs)
                        {

                            //添加库存变化记录
                            if (itemEntity.Quantity >= 0)
                            {

                                deviceInfo = new StockDeviceIDInfo() { StockID = id, DeviceID = deviceItem.DeviceID, Create_Type = "1", Create_Date = System.DateTime.Now, Remark = deviceIDRemark };
                                // A false result from StockDeviceID ends the bill with its
                                // errorMsg, leaving earlier writes in trans for the caller.
                                if (!stockDevice.Add(deviceInfo, item_Code, stock_Count, oper_Code, oper_Name, oper_Client, oper_Date, deviceIDRemark, trans, out errorMsg))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if (!stockDevice.Delete(id, deviceItem.DeviceID, oper_Code, oper_Name, oper_Client, oper_Date, deviceIDRemark, trans, out errorMsg))
                                {
                                    return false;
                                }
                            }

                        }
                    }
                }//foreach明细循环结束 
                #endregion

                //--6、更新单据序号
                if (!new BillNoHelper().UpdateSequenceNo(entity.Shop_Code, "1", trans))
                {
                    throw new Exception("更新单据序号失败！");
                }

                // True is returned only after every line's stock, ledger and device steps
                // succeeded and the sequence for this shop and bill type "1" has been advanced
                // once for this bill.
                return true;

            }
            catch (Exception e)
            {
                // Any failure, including the step exceptions above, is wrapped with this method's
                // path; callers such as Add add their own prefix on top.
                throw new Exception(CODE_PATH + "InBill.ChargeItemIn(...):" + e.Message);
            }
        }//办理入库结束

		///<summary>
        /// 根据关键字删除入库单
		///</summary>
        /// <param name="rID">记录ID</param>
        /// <param name="errorMsg">操作失败的原因</param>
        /// <param name="args"></param>
        /// <returns>操作是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
		{
            // Only the header id is passed to the DAO. This method itself touches no lines, device
            // IDs, stock counts or ledger rows, and errorMsg stays null.
            errorMsg = null;
			try 
		    {
                return inBillObj.Delete(rID);
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.Delete(...):" + e.Message);
			}
		}

        /// <summary>
        /// 更新入库单
        /// </summary>
        /// <param name="entity">商品入库单实体对象</param>
        /// <param name="oldName">原名称</param>
        /// <param name="errorMsg">操作失败的原因</param>
        /// <param name="args"></param>
        /// <returns>操作是否成功</returns>
        public bool Update(InBillInfo entity, string oldName, out string errorMsg, params object[] args)
		{
            errorMsg = null;
			try 
		    {
                // The duplicate check runs only when Storage_Name differs from oldName, so saving
                // without renaming never matches the bill's own name. The check goes through
                // ExistsByName on that same field.
                if (entity.Storage_Name != oldName && this.ExistsByName(entity.Storage_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Storage_Name + "]的入库单！";
                    return false;
                }

                return inBillObj.Update(entity);
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.Update(...):" + e.Message);
			}
		}

        /// <summary>
        /// 更新入库单打印信息
        /// </summary>
        /// <param name="billNo">单据编号</param>
        /// <param name="printDate">打印日期</param>
        /// <param name="printOperator">打印操作员代码</param>
        /// <returns></returns>
        public bool UpdatePrintInfo(string billNo, DateTime printDate, string printOperator)
        {
            try
            {
                // The bill is addressed by bill number rather than RID, and the boolean result is
                // the DAO's.
                return inBillObj.UpdatePrintInfo(billNo, printDate, printOperator);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "UpdatePrintInfo(...):" + e.Message);
            }
        }

        /// <summary>
        /// 根据关键字判断商品入库单记录是否存在
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>商品入库单记录是否存在</returns>
        public bool ExistsByID(int rID)
		{
			try 
		    {
                return inBillObj.ExistsByID(rID);
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByID(...):" + e.Message);
			}
        }

        /// <summary>
        /// 根据关键字判断商品入库单记录是否存在
        /// </summary>
        /// <param name="storage_Name"></param>
        /// <returns>商品入库单记录是否存在</returns>
        public bool ExistsByName(string storage_Name)
        {
            try
            {
                // This matches on storage name, the field Update uses for its duplicate check.
                return inBillObj.ExistsByName(storage_Name);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.ExistsByName(...):" + e.Message);
            }
        }

		///<summary>
		///根据ID取得一条商品入库单实体对象记录
		///</summary>
        /// <param name="rID"></param>
        /// <returns>商品入库单实体对象</returns>
        public InBillInfo GetEntity(int rID)
		{
			try 
		    {
                // Header lookup by RID. To get lines with their device IDs, use the bill-number
                // overload with loadBillItems set to true.
                return inBillObj.GetEntity(rID);
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + e.Message);
			}
		}

        /// <summary>
        /// 根据入库单号取入库单实体对象
        /// </summary>
        /// <param name="billNo">单号</param>
        /// <param name="loadBillItems">加载明细</param>
        /// <returns></returns>
        public InBillInfo GetEntity(string billNo, bool loadBillItems)
		{
            try 
		    {
                // The header is fetched first because its RID is the MasterID filter for the
                // lines.
                InBillInfo entity = inBillObj.GetEntity(billNo);

                if (loadBillItems)
                {
                    // The line filter is built by concatenating the integer RID, and lines are
                    // returned ordered by RID ascending.
                    DataTable dtb = inBillItemObj.GetDataList("MasterID=" + entity.RID, "RID ASC");
                    List<BillItemInfo> details = new List<BillItemInfo>();
                    BillItemInfo billItemEntity = null;
                    //析出商品明细项设备ID
                    InBillItemDeviceIDDAO deviceIdObj = new InBillItemDeviceIDDAO();
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        billItemEntity = new BillItemInfo();
                        DataRow dr = dtb.Rows[i];

                        // Each column is copied only when it is not DBNull, so null columns keep
                        // the BillItemInfo defaults.
                        if (dr["RID"] != System.DBNull.Value)
                        {
                            billItemEntity.RID = Convert.ToInt32(dr["RID"]);
                        }
                      
                        if (dr["MasterID"] != System.DBNull.Value)
                        {
                            billItemEntity.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }

                        if (dr["Item_Type"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_Type = dr["Item_Type"].ToString();
                        }
                      
                        if (dr["Item_Category"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_Category = dr["Item_Category"].ToString();
                        }
                      
                        if (dr["Item_Code"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_Code = dr["Item_Code"].ToString();
                        }
                      
                        if (dr["Item_Name"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_Name = dr["Item_Name"].ToString();
                        }
                      
                        if (dr["Item_SpecCode"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                        }
                        if (dr["Item_Spec"] != System.DBNull.Value)
                        {
                            billItemEntity.Item_Spec = dr["Item_Spec"].ToString();
                        }
                      
                        if (dr["Input_Code"] != System.DBNull.Value)
                        {
                            billItemEntity.Input_Code = dr["Input_Code"].ToString();
                        }
                      
                        if (dr["Unit"] != System.DBNull.Value)
                        {
                            billItemEntity.Unit = dr["Unit"].ToString();
                        }
                       
                        if (dr["Price"] != System.DBNull.Value)
                        {
                            billItemEntity.Price = Convert.ToDecimal(dr["Price"]);
                        }
                       
                        if (dr["Quantity"] != System.DBNull.Value)
                        {
                            billItemEntity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                       
                        if (dr["Amount"] != System.DBNull.Value)
                        {
                            billItemEntity.Amount = Convert.ToDecimal(dr["Amount"]);
                        }

                        //通过itemID 取出设备ID
                        DataTable dtbIDs = deviceIdObj.GetDataList("ItemID=" + billItemEntity.RID, "RID ASC");
                        if (dtbIDs != null && dtb.Rows.Count > 0)
                        {
                            // Each device row becomes a BillItemDeviceIDInfo appended to the
                            // line's DeviceIDs, in device RID order.
                            foreach (DataRow dris in dtbIDs.Rows)
                            {
                                BillItemDeviceIDInfo deviceIDInfo = new BillItemDeviceIDInfo();
                                deviceIDInfo.DeviceID = dris["DeviceID"].ToString();
                                deviceIDInfo.ItemID = Convert.ToInt32(dris["ItemID"]);
                                billItemEntity.DeviceIDs.Add(deviceIDInfo);

                            }

                        }

                        details.Add(billItemEntity);

                    }
                    // The loaded lines replace whatever Items the header entity held.
                    entity.Items = details;
                }

                return entity;
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetEntity(...):" + e.Message);
			}
		}

		///<summary>
		///得到一个对象实体
		///</summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try 
		    {
                // sqlFilter and orderBy are handed to the DAO unchanged.
                return inBillObj.GetDataList(sqlFilter, orderBy);
			}
			catch(Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + e.Message);
			}
		}

        /// <summary>
        /// 获取入库单数据列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // currPage and pageSize go straight to the DAO, where the paging happens.
            try
            {
                //添加分页功能，规避因数据量过大内存耗尽的问题
                return inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataList(...):" + e.Message);
            }
        }

        ///<summary>
        ///得到所有入库单数量
        ///</summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Use the same sqlFilter as the paged GetDataList so the count matches the pages.
                return inBillObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 在加载客户端时调用，获取单据实体列表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<InBillInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Rows are mapped by ConvertDataTableToEntityList, so the entities carry header
                // fields only and their Items are not filled.
                DataTable dtb = inBillObj.GetDataList(sqlCondition, orderBy);

                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取单据列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<InBillInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged counterpart of GetList: one call maps one page of rows.
                DataTable dtb = inBillObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 在加载客户端时调用，单据表结构转换成单据实体对象
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<InBillInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // There is no try block here, so a failure surfaces inside the caller's catch. Every
            // column read below must exist in dtb, because DataRow's string indexer throws
            // ArgumentException for an unknown column. DBNull values are skipped and leave the
            // InBillInfo defaults.
            List<InBillInfo> entityList = new List<InBillInfo>();

            //遍历数据表，绑定对象实体列表
            InBillInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new InBillInfo();
                DataRow dr = dtb.Rows[i];

                if (dr["RID"] != System.DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Bill_No"] != System.DBNull.Value)
                {
                    entity.Bill_No = dr["Bill_No"].ToString();
                }
                if (dr["Out_Bill_No"] != System.DBNull.Value)
                {
                    entity.Out_Bill_No = dr["Out_Bill_No"].ToString();
                }
                if (dr["Invoice_No"] != System.DBNull.Value)
                {
                    entity.Invoice_No = dr["Invoice_No"].ToString();
                }
                if (dr["Storage_Code"] != System.DBNull.Value)
                {
                    entity.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != System.DBNull.Value)
                {
                    entity.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["In_Class_Code"] != System.DBNull.Value)
                {
                    entity.In_Class_Code = dr["In_Class_Code"].ToString();
                }
                if (dr["In_Class_Name"] != System.DBNull.Value)
                {
                    entity.In_Class_Name = dr["In_Class_Name"].ToString();
                }
                if (dr["Supplier_Code"] != System.DBNull.Value)
                {
                    entity.Supplier_Code = dr["Supplier_Code"].ToString();
                }
                if (dr["Supplier_Name"] != System.DBNull.Value)
                {
                    entity.Supplier_Name = dr["Supplier_Name"].ToString();
                }
                if (dr["Supplier_Type"] != System.DBNull.Value)
                {
                    entity.Supplier_Type = dr["Supplier_Type"].ToString();
                }

                if (dr["Register_Code"] != System.DBNull.Value)
                {
                    entity.Register_Code = dr["Register_Code"].ToString();
                }
                if (dr["Register_Name"] != System.DBNull.Value)
                {
                    entity.Register_Name = dr["Register_Name"].ToString();
                }
                if (dr["Register_Date"] != System.DBNull.Value)
                {
                    // Register_Date, Check_Date and Last_Print_Date go through Convert.ToDateTime,
                    // so a non-null value must be a date or a parseable date string.
                    entity.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
                }

                if (dr["Checker_Code"] != System.DBNull.Value)
                {
                    entity.Checker_Code = dr["Checker_Code"].ToString();
                }
                if (dr["Checker_Name"] != System.DBNull.Value)
                {
                    entity.Checker_Name = dr["Checker_Name"].ToString();
                }
                if (dr["Check_Date"] != System.DBNull.Value)
                {
                    entity.Check_Date = Convert.ToDateTime(dr["Check_Date"]);
                }
                if (dr["Bill_Amount"] != System.DBNull.Value)
                {
                    entity.Bill_Amount = Convert.ToDecimal(dr["Bill_Amount"]);
                }

                if (dr["Print_Count"] != System.DBNull.Value)
                {
                    entity.Print_Count = Convert.ToInt32(dr["Print_Count"]);
                }
                if (dr["Last_Print_Date"] != System.DBNull.Value)
                {
                    entity.Last_Print_Date = Convert.ToDateTime(dr["Last_Print_Date"]);
                }

                if (dr["Status"] != System.DBNull.Value)
                {
                    entity.Status = dr["Status"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }

                //实体对象集合添加项
                entityList.Add(entity);
            }

            return entityList;
        }

        /// <summary>
        /// 获取商品入库单明细项数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">SQL条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetBillItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Line-level paging mirrors the header paging and goes through the shared item
                // DAO.
                return inBillItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取商品入库单明细项数据列表记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <returns></returns>
        public int GetBillItemDataListCnt(string sqlFilter)
        {
            try
            {
                return inBillItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取商品入库单明细项的设备ID数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">SQL条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetBillItemDeviceIDDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The device-ID DAO is created per call rather than held as a field, as is also
                // done in ChargeItemIn and GetEntity.
                InBillItemDeviceIDDAO inBillItemDeviceIDObj = new InBillItemDeviceIDDAO();
                return inBillItemDeviceIDObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDeviceIDDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取商品入库单明细项设备ID记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <returns></returns>
        public int GetBillItemDeviceIDDataListCnt(string sqlFilter)
        {
            try
            {
                InBillItemDeviceIDDAO inBillItemDeviceIDObj = new InBillItemDeviceIDDAO();
                return inBillItemDeviceIDObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemDeviceIDDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// 汇总符合指定查询对象的入库单明细项集合的金额和数量
        /// </summary>
        /// <param name="sqlFilter">【入参】SQL条件过滤条件</param>
        /// <param name="totalAmount">【出参】总金额</param>
        /// <param name="totalQuantity">【出参】总数量</param>
        /// <returns></returns>
        public void GetBillItemTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            try
            {
                // Both totals are filled by the DAO for lines matching sqlFilter. Because the
                // catch always throws, no path returns with them unassigned.
                inBillItemObj.GetTotalAmount(sqlFilter, out totalAmount, out totalQuantity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "InBill.GetBillItemTotalAmount(...):" + e.Message);
            }
        }
	}//InBill_End
}
