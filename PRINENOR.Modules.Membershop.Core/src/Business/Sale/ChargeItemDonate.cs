/*
 * Records gifts of charge items to a customer and reverses them, keeping detail rows, device IDs,
 * stock-out bills and the member's item balances in step. Add checks that no donated item is
 * disabled, then in one transaction inserts the master row, the detail rows and their device rows.
 * It then issues split stock-out bills for auto-managed products, links them to the transaction
 * number, credits a member's items and donated total, and advances the number sequence. CXBill
 * checks the original record and the member's remaining balances, writes a negated copy, marks the
 * original canceled, issues negated bills and debits the member. The remaining methods pass
 * queries to the data-access objects and map rows to models.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.Member.Core;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;


namespace PRINENOR.Modules.Membershop.Core.Business.Sale {
    /// <summary>服务项目赠送业务</summary>
    public class ChargeItemDonate {

        //功能路径
        private const string CODE_PATH = "Core.Donate.";


        /// <summary>
        /// Data-access object for master donation rows, created once in the constructor and shared
        /// by Add, CXBill, Delete, Update and the query methods of this instance.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonate donateObj;
        /// <summary>
        /// Data-access object for donation detail rows; Add and CXBill insert through it, and the
        /// child query methods and the totals method read through it.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItem donateItemObj;


        /// <summary>
        /// Both data-access objects are built here, so every public method can use them without
        /// further setup.
        /// </summary>
        public ChargeItemDonate() {
            donateObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonate();
            donateItemObj = new DataAccess.Sale.ChargeItemDonateItem();
        }

        /// <summary>转义查询条件中的字符串值</summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value) {
            // Doubles each single quote so the value can sit inside a '...' literal in a filter
            // string; for example O'Neil becomes O''Neil. A null input returns null, and when null
            // is concatenated into a filter it adds nothing between the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

       /// <summary>添加服务项目赠送业务记录</summary>
        /// <param name="entity"></param>
        /// <param name="bizNo">交易流水号</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args) {
            // Both out values start as null so that every early return leaves them defined; bizNo
            // is set only after the master row is inserted.
            bizNo = null;
            errorMsg = null;

            //检查所赠送的项目是否都处于可赠送状态（在售）
            List<string> itemCodes = new List<string>();
            // Builds the list of quoted, escaped item codes for an IN filter; for example codes A1
            // and B'2 become 'A1' and 'B''2'.
            foreach (PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo childInfo in entity.DonateItems) {
                itemCodes.Add("'" + EscapeSqlValue(childInfo.Item_Code) + "'");
            }
            // Joined with commas, the two codes above give 'A1','B''2', so the filter reads
            // Item_Code IN ('A1','B''2').
            string commItemCodes = string.Join(",", itemCodes.ToArray());
            string itemCodeFilter = "Item_Code IN (" + commItemCodes + ")";
            // This table is read twice: here for the stop-sale check, and again inside the
            // transaction to find Is_Auto_StockManage for each donated item.
            DataTable itemDTB = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList(itemCodeFilter, "RID ASC");
            // Only codes that exist in the item table return rows. A code with no row raises no
            // error here, and later it is not treated as an auto stock-managed product.
            foreach (DataRow itemRow in itemDTB.Rows) {
                string itemName = itemRow["Item_Name"].ToString();
                string itemStatus = itemRow["Status"].ToString();
                // Status is compared as the decimal-digit text of the Disabled enum value. The
                // first disabled item found stops the whole donation before any number is
                // generated or any row is written.
                if (itemStatus == PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Disabled.ToString("d")) {
                    errorMsg = itemName + " 已停售！";
                    return false;
                }
            }

            // Any exception from number generation or from the transaction is caught at the end of
            // the method and rethrown as a plain Exception whose message is CODE_PATH plus the
            // method tag plus the inner message.
            try {
                //使用交易流水号生成器生成交易流水号
                entity.BizNo = PRINENOR.Modules.Membershop.Core.Business.BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.CHARGEITEM_DONATE, systemConfig);
                //创建事务包装器
                using (TransactionWrapper scopeWrapper = new TransactionWrapper()) {
                    // The inner catch rolls back and rethrows for every failure after BeginTrans.
                    // The outer catch then adds the code path to the message.
                    try {
                        //启动事务
                        scopeWrapper.BeginTrans();

                        #region 插入赠送主记录

                        // masterID receives the database id of the new master row. Both a false
                        // result and an id of 0 count as failure, because each detail row needs
                        // this id as its MasterID.
                        int masterID = 0;
                        if (!donateObj.Insert(entity, scopeWrapper.Transaction, out masterID)) {
                            throw new Exception("插入主记录失败！");
                        }
                        if (masterID == 0) {
                            throw new Exception("插入主记录失败！");
                        }

                        //赋值输出参数（此时已经不为空字符，可以安全返回）
                        bizNo = entity.BizNo;

                        #endregion

                        #region 遍历赠送明细记录，插入数据库

                        // Each detail row is linked to the new master id before it is inserted, so
                        // details and master share the same transaction.
                        foreach (PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo childInfo in entity.DonateItems) {
                            childInfo.MasterID = masterID;

                            #region 插入赠送明细

                            // The detail insert returns the new detail id. The device rows below
                            // store this id, so each device ID is tied to its own detail row.
                            int itemID = 0;
                            // Only itemID is used afterwards, to link the device rows, so a zero
                            // id is treated as a failed insert too.
                            if (!donateItemObj.Insert(childInfo, scopeWrapper.Transaction, out itemID) || itemID == 0) {
                                throw new Exception("插入明细记录失败！");
                            }
                            // Device rows are only written when the detail has at least one device
                            // ID. Each device object is changed in place to carry the new detail
                            // id before it is inserted.
                            if (childInfo.DeviceIDs.Count > 0) {
                                PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID childDeviceIDObj =
                                    new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID();

                                foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo deviceIDInfo in childInfo.DeviceIDs) {
                                    deviceIDInfo.ItemID = itemID;

                                    if (!childDeviceIDObj.Insert(deviceIDInfo, scopeWrapper.Transaction)) {
                                        throw new Exception("插入设备ID失败！");
                                    }
                                }
                            }

                            #endregion
                        }

                        #endregion

                        #region 如果是实物类商品，需要生成相应的商品出库单，并减少商店库存数量

                        // Collects stock-out lines only for donated items that are physical
                        // products under automatic stock management. All other items skip the
                        // stock-out bill.
                        List<BillItemInfo> billItems = new List<BillItemInfo>();
                        BillItemInfo newItem = null;

                        // The index loop reads each donated item's fields into locals, then copies
                        // them into a new BillItemInfo when the item qualifies.
                        for (int i = 0; i < entity.DonateItems.Count; i++) {
                            //先检查该项目是否需要自动出入库
                            string isAutoStockManage = string.Empty;
                            string commItem_Type = entity.DonateItems[i].Item_Type;
                            string commItem_Category = entity.DonateItems[i].Item_Category;
                            string commItem_Name = entity.DonateItems[i].Item_Name;
                            string commItem_Code = entity.DonateItems[i].Item_Code;
                            string commItem_SpecCode = entity.DonateItems[i].Item_SpecCode;
                            string commItem_Spec = entity.DonateItems[i].Item_Spec;
                            string commUnit = entity.DonateItems[i].Unit;
                            decimal commPrice = entity.DonateItems[i].Price;
                            decimal commQuantity = entity.DonateItems[i].Quantity;
                            decimal commAmount = entity.DonateItems[i].Amount;

                            // isAutoStockManage stays empty when the item table is empty or has no
                            // row for this code, and the stock test below then fails for that
                            // item.
                            if (itemDTB != null && itemDTB.Rows.Count > 0) {
                                // DataTable.Select uses the same doubled-quote rule as SQL, so the
                                // escaped code can be matched against the in-memory item table.
                                DataRow[] drs = itemDTB.Select("Item_Code='" + EscapeSqlValue(commItem_Code) + "'");
                                if (drs != null && drs.Length > 0) {
                                    isAutoStockManage = drs[0]["Is_Auto_StockManage"].ToString();
                                }
                            }
                            // Both sides are compared as decimal-digit strings: Item_Type must
                            // equal the Product value, and the item table's flag must equal
                            // IsAutoStockManage.Yes.
                            if (commItem_Type == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product).ToString("d")
                                && isAutoStockManage == ((int)IsAutoStockManage.Yes).ToString("d")) {
                                newItem = new BillItemInfo();
                                newItem.Item_Type = commItem_Type;
                                newItem.Item_Category = commItem_Category;
                                newItem.Item_Name = commItem_Name;
                                newItem.Item_Code = commItem_Code;
                                newItem.Item_SpecCode = commItem_SpecCode;
                                newItem.Item_Spec = commItem_Spec;
                                newItem.Unit = commUnit;
                                newItem.Price = commPrice;
                                newItem.Quantity = commQuantity;
                                // The bill line amount is recalculated from price and quantity and
                                // is not copied from the donation detail; for example a price of
                                // 12.5 and a quantity of 4 give 50.
                                newItem.Amount = newItem.Price * newItem.Quantity;

                                // Device IDs are copied into new objects with ItemID 0, so the
                                // bill does not reuse the device objects, which now carry donation
                                // detail ids.
                                if (entity.DonateItems[i].DeviceIDs != null && entity.DonateItems[i].DeviceIDs.Count > 0) {
                                    foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo sourceDevice in entity.DonateItems[i].DeviceIDs) {
                                        PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo newDevice = new Models.Goods.BillItemDeviceIDInfo();
                                        newDevice.DeviceID = sourceDevice.DeviceID;
                                        newDevice.ItemID = 0;

                                        newItem.DeviceIDs.Add(newDevice);
                                    }
                                }

                                billItems.Add(newItem);
                            }
                        }

                        // No stock-out bill is created when no donated item qualified. In that
                        // case no bill-to-transaction link is written either, and CXBill later
                        // finds no bills for this number.
                        if (billItems.Count > 0) {
                            #region 生成一张商品出库单

                            // This bill acts as a template: it holds the shared header values, and
                            // its Items list holds every qualifying line before the list is split
                            // into bills of limited size.
                            PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo oneBill = new Models.Goods.OutBillInfo();
                            oneBill.Bill_No = string.Empty;
                            oneBill.In_Bill_No = "";
                            oneBill.Storage_Code = "";
                            oneBill.Storage_Name = "";
                            // Each bill is classed as a donation stock-out. Register and check are
                            // both filled with the donating operator and date, and the status is
                            // set to Checked right away.
                            oneBill.Out_Class_Code = Enums.StockManage.Product.OutClass.赠送出库_Code;
                            oneBill.Out_Class_Name = "赠送出库";
                            oneBill.Receiver_Code = entity.MemberID;
                            oneBill.Receiver_Name = entity.Name;
                            oneBill.Receiver_Type = "2";
                            oneBill.Register_Code = entity.Operator_Code;
                            oneBill.Register_Name = entity.Operator_Name;
                            oneBill.Register_Date = entity.Operate_Date;
                            oneBill.Checker_Code = entity.Operator_Code;
                            oneBill.Checker_Name = entity.Operator_Name;
                            oneBill.Check_Date = entity.Operate_Date;
                            // The template's amount stays 0; each split bill gets the sum of its
                            // own lines further down.
                            oneBill.Bill_Amount = new decimal(0);
                            oneBill.Print_Count = 0;
                            oneBill.Last_Print_Date = DateHelper.NULL_DATE;
                            oneBill.Status = PRINENOR.Modules.Membershop.Core.Enums.StockManage.BillStatus.Checked.ToString("d");
                            // The remark holds the donation's transaction number, so each
                            // stock-out bill can be traced back to the donation by its text.
                            oneBill.Remark = "交易流水号：" + entity.BizNo;
                            oneBill.Shop_Code = entity.Shop_Code;
                            oneBill.Shop_Name = entity.Shop_Name;
                            oneBill.Items = billItems;

                            #region 对明细记录进行拆分，并插入数据库

                            //明细数量
                            int detailCount = systemConfig.BizConfigInfo.Item_Count_PerBill;

                            // Splits the lines into bills of at most Item_Count_PerBill lines
                            // each, because a single bill may hold only that many.
                            List<PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo> bills = new List<Models.Goods.OutBillInfo>();
                            // This is the ceiling of lines divided by bill size: for 7 lines and a
                            // size of 3, 7 % 3 is 1, so 7 / 3 + 1 gives 3 bills holding 3, 3 and 1
                            // lines. A size of 0 causes a division by zero, and the catch blocks
                            // rethrow it.
                            int billCount = oneBill.Items.Count % detailCount == 0 ? oneBill.Items.Count / detailCount : oneBill.Items.Count / detailCount + 1;
                            // indexCnt is the position in the template's item list and carries
                            // over between bills, so every line lands in exactly one bill.
                            int indexCnt = 0;
                            for (int i = 0; i < billCount; i++) {
                                // Each bill starts from a copy of the template made by
                                // Clone(false), and lines are then added to its Items list.
                                PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo oneBillInfo = oneBill.Clone(false);

                                decimal totalAmount = new decimal(0);
                                // The inner loop runs detailCount times, but the index guard stops
                                // it adding lines once all are used, so the last bill can hold
                                // fewer lines.
                                for (int j = 0; j < detailCount; j++) {
                                    if (indexCnt < oneBill.Items.Count) {
                                        // Each line is cloned, so every bill holds its own copy
                                        // and not a shared reference to the template's line.
                                        BillItemInfo childInfo = oneBill.Items[indexCnt].Clone();
                                        oneBillInfo.Items.Add(childInfo);

                                        totalAmount += childInfo.Amount;
                                        indexCnt++;
                                    }
                                }

                                // A bill's amount is the sum of its lines; with lines of 50, 30
                                // and 20 it is 100.
                                oneBillInfo.Bill_Amount = totalAmount;
                                bills.Add(oneBillInfo);
                            }

                            // One number helper and one bill business object serve all the split
                            // bills.
                            BillNoHelper billNoHelper = new BillNoHelper();
                            OutBill outBillObj = new OutBill();

                            foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo outBill in bills) {
                                //生成出库单据号
                                outBill.Bill_No = billNoHelper.GetNewBillNo(outBill.Shop_Code, "2", systemConfig, scopeWrapper.Transaction);

                                // When the stock-out fails, errorMsg holds the text reported by
                                // ChargeItemOut, the transaction is rolled back and false is
                                // returned without throwing.
                                if (!outBillObj.ChargeItemOut(outBill, scopeWrapper.Transaction, out errorMsg)) {
                                    scopeWrapper.Rollback();
                                    return false;
                                }
                            }

                            #endregion

                            //插入 商品赠送出库 对照表
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo outBill in bills) {
                                // Each bill number is linked to the donation's transaction number
                                // under type "1". CXBill later calls TryGetOutBillNos with the
                                // same type and number to find these bills and reverse them.
                                ChargeItemOutHelper chargeItemOutHelper = new ChargeItemOutHelper();
                                // A false result throws, which rolls back the whole donation
                                // including the bills already written.
                                if (!chargeItemOutHelper.InsertChargeItemOutBill("1", entity.BizNo, outBill.Bill_No, scopeWrapper.Transaction)) {
                                    throw new Exception("创建赠送业务与商品出库单的对照关系！");
                                }
                            }
                            #endregion
                        }
                        #endregion

                        #region 调用API，维护会员服务项目库存

                        //判断是否为会员
                        if (entity.Customer_Type == ((int)CustomerType.Member).ToString("d")) {
                            // Only member customers have their charge-item balances and their
                            // donated total updated. For other customers this block is skipped.
                            decimal totalAmount = new decimal(0.0);
                            // The business object for the member's charge items; the first call
                            // for each item adds the donated quantity with that item's expiry
                            // date.
                            MemberChargeItem memItemBiz = new MemberChargeItem();

                            //逐项更新会员的服务项目
                            PRINENOR.Modules.Membershop.Core.Models.MemberChargeItemInfo memCmInfo = null;
                            // Every donated item counts toward totalAmount, products included; for
                            // example amounts of 50 and 30 give 80.
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo childInfo in entity.DonateItems) {
                                totalAmount += childInfo.Amount;

                                // When UpdateDonateQuantity returns false, the code falls back to
                                // adding a new member item with the full quantity and nothing
                                // consumed yet.
                                if (!memItemBiz.UpdateDonateQuantity(entity.MemberID, childInfo.Item_Code, childInfo.Quantity, childInfo.Expire_Date, scopeWrapper.Transaction)) {
                                    memCmInfo = new PRINENOR.Modules.Membershop.Core.Models.MemberChargeItemInfo();
                                    memCmInfo.MemberID = entity.MemberID;
                                    memCmInfo.Item_Type = childInfo.Item_Type;
                                    memCmInfo.Item_Code = childInfo.Item_Code;
                                    memCmInfo.Item_Name = childInfo.Item_Name;
                                    memCmInfo.Unit = childInfo.Unit;
                                    memCmInfo.Quantity = childInfo.Quantity;
                                    memCmInfo.Consumed_Quantity = new decimal(0);
                                    memCmInfo.Expire_Date = childInfo.Expire_Date;

                                    // If adding the member item fails, the method returns false
                                    // with the message set by Add.
                                    if (!memItemBiz.Add(memCmInfo, scopeWrapper.Transaction, out errorMsg)) {
                                        return false;
                                    }
                                }
                            }

                            #region 更新会员累计受赠金额

                            // The summed amount of all donated items is passed to the member API
                            // inside the same transaction; a failure throws and rolls back.
                            if (!PRINENOR.BizComponents.Member.API.Member.UpdateTotalBeDonatedAmount(entity.MemberID, totalAmount, scopeWrapper.Transaction)) {
                                throw new Exception("更新会员累计受赠金额失败！");
                            }

                            #endregion
                        }
                        #endregion

                        #region 更新单据序号
                        // The transaction-number sequence is updated last, after every other write
                        // has succeeded inside the transaction.
                        if (!PRINENOR.Modules.Membershop.Core.Business.BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.CHARGEITEM_DONATE, scopeWrapper.Transaction)) {
                            throw new Exception("更新单据序号失败！");
                        }
                        #endregion

                        //提交事务
                        scopeWrapper.Complete();

                        // true is returned only after Complete, so a true result means the
                        // donation's rows are committed.
                        return true;
                    }
                    catch (Exception) {
                        //回滚事务
                        scopeWrapper.Rollback();
                        throw;
                    }
                    finally {
                        scopeWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.Add(...):" + ex.Message);
            }
        }

        /// <summary>赠送冲销（已作废）</summary>
        /// <param name="entity"></param>
        /// <param name="bizNo">交易流水号</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool DonateCX(PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args) {
            // Throws on every call, so its out parameters never reach the caller. Reversals in
            // this class are handled by CXBill.
            throw new Exception("该方法已作废！");
        }

        /// <summary>撤销某一记录</summary>
        /// <param name="key"></param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="proxyCode">代理人代码</param>
        /// <param name="proxyName">代理人姓名</param>
        /// <param name="shopCode">要添加红冲业务的门店代码</param>
        /// <param name="reason">撤销原因</param>
        /// <param name="cxBillNo">添加冲销业务后生成的冲销记录的交易流水号</param>
        /// <param name="errorMsg">出错信息</param>
        /// <param name="systemConfig">系统配置文件对象</param>
        /// <param name="actType">撤销操作的类型</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args) {
            // Both out values start as null; cxBillNo is set only after every check has passed and
            // the reversal number has been built.
            cxBillNo = null;
            errorMsg = null;

            // Failures before the transaction return false with errorMsg set. Exceptions are
            // rethrown by the outer catch with the code path added to the message.
            try {
                #region 基本的数据合法性校验

                // Loads the original donation by its id. A null result or an RID of 0 is treated
                // as a missing or deleted record.
                ChargeItemDonateInfo entity = GetEntity(key);
                if (entity == null || entity.RID == 0) {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }

                //判断交易记录的状态
                if (entity.Bill_Status == ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d")) {
                    // A record whose status is already Canceled cannot be reversed a second time.
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }

                //门店校验
                if (shopCode != entity.Shop_Code) {
                    // The shop code given must match the original record's shop code exactly, or
                    // the reversal is refused.
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }

                //当时收款的门店与现在撤销操作的门店可以不一样
                //但是操作员与原交易的操作员必须保持一致
                if (actType == "2") {
                    //员工操作校验
                    if (operatorCode != entity.Operator_Code) {
                        // Only when actType is "2" must the current operator's code match the
                        // original operator's code; for any other actType the operator is not
                        // compared.
                        errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                        return false;
                    }
                }
                #endregion

                #region 校验旧记录是否还需要恢复（会员）
                // One member-item business object serves both the balance check below and the
                // quantity updates inside the transaction.
                MemberChargeItem boMem = new MemberChargeItem();

                //判断是否为会员
                DataTable oldDT = null;
                // For members, loads their service-item rows that still have a positive quantity.
                // oldDT stays null for other customers, and it is read only under the same member
                // test.
                if (entity.Customer_Type == ((int)CustomerType.Member).ToString("d")) {
                    oldDT = boMem.GetDataList("MemberID='" + EscapeSqlValue(entity.MemberID) + "' AND Item_Type='" + ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d") + "' AND Quantity>0", "RID ASC");
                }

                //赠送明细
                List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo> donateItems = new List<ChargeItemDonateItemInfo>();

                //减少库存后不足的服务项目名称
                List<string> checkItemNames = new List<string>();

                // Reads the original detail rows by master id and rebuilds each row as a model,
                // together with its device IDs, for the negated copy.
                DataTable childsDTB = donateItemObj.GetDataList("MasterID=" + entity.RID.ToString(), "i.RID ASC");
                foreach (DataRow childsDR in childsDTB.Rows) {
                    int itemID = Convert.ToInt32(childsDR["RID"]);
                    string itemType = childsDR["Item_Type"].ToString();
                    string itemCode = childsDR["Item_Code"].ToString();
                    string itemName = childsDR["Item_Name"].ToString();
                    // itemQuantity is the donated quantity that the member must still have unused
                    // before this item can be reversed.
                    decimal itemQuantity = Convert.ToDecimal(childsDR["Quantity"]);

                    ChargeItemDonateItemInfo childInfo = new ChargeItemDonateItemInfo();
                    childInfo.MasterID = Convert.ToInt32(childsDR["MasterID"]);
                    childInfo.Item_Type = childsDR["Item_Type"].ToString();
                    childInfo.Item_Code = childsDR["Item_Code"].ToString();
                    childInfo.Item_Name = childsDR["Item_Name"].ToString();
                    childInfo.Item_SpecCode = childsDR["Item_SpecCode"].ToString();
                    childInfo.Item_Spec = childsDR["Item_Spec"].ToString();
                    childInfo.Unit = childsDR["Unit"].ToString();
                    childInfo.Price = Convert.ToDecimal(childsDR["Price"]);
                    childInfo.Quantity = Convert.ToDecimal(childsDR["Quantity"]);
                    childInfo.Amount = Convert.ToDecimal(childsDR["Amount"]);
                    childInfo.Expire_Date = Convert.ToDateTime(childsDR["Expire_Date"]);

                    //取设备ID表的记录
                    List<PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo> deviceIDs = new List<Models.Goods.BillItemDeviceIDInfo>();
                    PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo deviceIDInfo = null;
                    PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID deviceIDDao = new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID();
                    // Loads the device rows linked to this detail's id. The detail's DeviceIDs
                    // list is replaced only when at least one row is found.
                    DataTable deviceIDsDTB = deviceIDDao.GetDataList("ItemID=" + itemID, "RID ASC");
                    if (deviceIDsDTB != null && deviceIDsDTB.Rows.Count > 0) {
                        foreach (DataRow deviceIDDR in deviceIDsDTB.Rows) {
                            int childItemID = Convert.ToInt32(deviceIDDR["ItemID"]);
                            string childDeviceID = deviceIDDR["DeviceID"].ToString();

                            deviceIDInfo = new Models.Goods.BillItemDeviceIDInfo() {
                                ItemID = childItemID,
                                DeviceID = childDeviceID
                            };
                            deviceIDs.Add(deviceIDInfo);
                        }

                        childInfo.DeviceIDs = deviceIDs;
                    }

                    // Every detail row goes into the reversal, whatever its type. Only service
                    // items given to members are checked against the member's balance.
                    donateItems.Add(childInfo);

                    //会员的服务项目要求撤销时，需要首先检查会员是否还有足够的服务项目库存数量
                    if (entity.Customer_Type == ((int)CustomerType.Member).ToString("d") && itemType == ((int)PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.ServiceItem).ToString("d")) {
                        // A service item passes when a member row with the same code has an unused
                        // amount of at least the donated quantity. For example, a quantity of 10
                        // with 7 consumed leaves 3, so a donation of 4 fails and its name is
                        // recorded.
                        bool checkAble = false;
                        foreach (DataRow oldDR in oldDT.Rows) {
                            string oldItemCode = oldDR["Item_Code"].ToString();
                            decimal oldQuantity = Convert.ToDecimal(oldDR["Quantity"]);
                            decimal oldConsumedQuantity = Convert.ToDecimal(oldDR["Consumed_Quantity"]);

                            if (itemCode == oldItemCode && (oldQuantity - oldConsumedQuantity) >= itemQuantity) {
                                checkAble = true;
                                break;
                            }
                        }

                        // Items that fail are collected, so the message can list every short item
                        // at once instead of stopping at the first one.
                        if (!checkAble) {
                            checkItemNames.Add(itemName);
                        }
                    }
                }

                // The reversal is refused when any member service item is short, and the error
                // names them all, separated by commas.
                if (entity.Customer_Type == ((int)CustomerType.Member).ToString("d") && checkItemNames.Count > 0) {
                    string itemNames = string.Join(",", checkItemNames.ToArray());
                    errorMsg = "赠送给会员的服务项目（" + itemNames + "）已经消费，无法撤单！";
                    return false;
                }

                // The loaded entity is reused as the reversal record: it gets the rebuilt details,
                // status Normal, type CXBill, the current operator and date, and the reason as its
                // remark.
                entity.DonateItems = donateItems;
                //改变状态为“正常”
                entity.Bill_Status = ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)BillType.CXBill).ToString("d");
                entity.Operate_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // BCX_BizNo keeps the original transaction number. The stock-out lookup below uses
                // it to find the bills that Add created.
                entity.BCX_BizNo = entity.BizNo;
                // The new number is the reversal prefix plus the original number with the normal
                // prefix cut off. For example, with prefixes N and C, N0001 becomes C0001.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                //赋值输出参数
                cxBillNo = entity.BizNo;

                #endregion

                #region 执行撤销交易的业务逻辑

                // Every write below shares one transaction. Any exception rolls it back and is
                // rethrown, except a failed stock-out, which rolls back and returns false.
                using (TransactionWrapper scopeWrapper = new TransactionWrapper()) {
                    try {
                        //启动事务
                        scopeWrapper.BeginTrans();

                        #region （1）添加交易记录主记录和子记录

                        // The reversal master row is inserted first, then the original is marked
                        // Canceled and its CX_BizNo is set to the new number, which links the two
                        // records both ways.
                        int masterID = 0;
                        if (!donateObj.Insert(entity, scopeWrapper.Transaction, out masterID)) {
                            throw new Exception("插入主记录失败！");
                        }
                        if (masterID == 0) {
                            throw new Exception("插入主记录失败！");
                        }

                        //将原单据的状态改为已退单
                        if (!donateObj.UpdateBillStatus(key, ((int)PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled).ToString("d"), scopeWrapper.Transaction)) {
                            // The key here is the original record's id, not the new master id.
                            throw new Exception("更新原单据状态失败！");
                        }

                        //将原单的CX_BizNo设为红冲单的BizNo
                        if (!donateObj.UpdateCXBizNo(key, entity.BizNo, scopeWrapper.Transaction)) {
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }

                        // Each rebuilt detail is negated, linked to the new master and inserted
                        // again with its device IDs.
                        foreach (PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo childInfo in entity.DonateItems) {
                            //将出库数量和出库金额改为负数，相当于对之前的赠送进行冲销
                            childInfo.Quantity = childInfo.Quantity * (-1);
                            childInfo.Amount = childInfo.Amount * (-1);

                            childInfo.MasterID = masterID;

                            //插入明细表
                            int itemID = 0;
                            // The new detail id is written to each device row below, so the copied
                            // device IDs point at the reversal's detail row.
                            donateItemObj.Insert(childInfo, scopeWrapper.Transaction, out itemID);

                            #region 如果该项目有设备ID，则插入设备ID表

                            if (childInfo.DeviceIDs.Count > 0) {
                                PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID childDeviceIDObj =
                                    new PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID();

                                foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo deviceIDInfo in childInfo.DeviceIDs) {
                                    deviceIDInfo.ItemID = itemID;

                                    if (!childDeviceIDObj.Insert(deviceIDInfo, scopeWrapper.Transaction)) {
                                        throw new Exception("插入设备ID失败！");
                                    }
                                }
                            }

                            #endregion
                        }

                        #region 生成一张商品退货入库单（采用冲销参考的方式生成）

                        // Looks up the stock-out bills that Add linked to the original number
                        // under type "1". When none are found, no return bill is made.
                        List<string> outBillNos;
                        ChargeItemOutHelper outreQueryObj = new ChargeItemOutHelper();
                        if (outreQueryObj.TryGetOutBillNos("1", entity.BCX_BizNo, out outBillNos, scopeWrapper.Transaction)) {
                            List<PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo> bills = new List<Models.Goods.OutBillInfo>();
                            OutBill outBillObj = new OutBill();

                            //根据出库单单据号取出此前商品出库单，并以此为基础生成退货出库单
                            foreach (string outBillNo in outBillNos) {
                                // Each original bill is loaded inside the transaction and changed
                                // in place into a return bill. Its class, receiver and storage
                                // values are kept from the original bill.
                                Models.Goods.OutBillInfo oldBillInfo = outBillObj.GetEntityByBillNo(outBillNo, true, scopeWrapper.Transaction);

                                // The bill amount and every line's quantity and amount are
                                // negated; a line of 4 units worth 50 becomes -4 and -50.
                                oldBillInfo.Bill_Amount = oldBillInfo.Bill_Amount * (-1);

                                oldBillInfo.Register_Code = entity.Operator_Code;
                                oldBillInfo.Register_Name = entity.Operator_Name;
                                oldBillInfo.Register_Date = entity.Operate_Date;
                                oldBillInfo.Checker_Code = entity.Operator_Code;
                                oldBillInfo.Checker_Name = entity.Operator_Name;
                                oldBillInfo.Check_Date = entity.Operate_Date;
                                oldBillInfo.Remark = "交易流水号：" + entity.BizNo;
                                oldBillInfo.Shop_Code = entity.Shop_Code;
                                oldBillInfo.Shop_Name = entity.Shop_Name;

                                foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemInfo detailInfo in oldBillInfo.Items) {
                                    detailInfo.Quantity = detailInfo.Quantity * (-1);
                                    detailInfo.Amount = detailInfo.Amount * (-1);
                                }

                                // Only the header fields set above are replaced. The lines keep
                                // their other values from the original bill.
                                bills.Add(oldBillInfo);
                            }

                            // Each return bill gets a new number just before it is written. A
                            // failure rolls back, returns false and leaves errorMsg as reported by
                            // ChargeItemOut.
                            BillNoHelper billNoHelper = new BillNoHelper();

                            //生成商品出库单的单据号
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo outBill in bills) {
                                outBill.Bill_No = billNoHelper.GetNewBillNo(outBill.Shop_Code, "2", systemConfig, scopeWrapper.Transaction);
                                if (!outBillObj.ChargeItemOut(outBill, scopeWrapper.Transaction, out errorMsg)) {
                                    scopeWrapper.Rollback();
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #endregion

                        #region 调用API，维护会员服务项目库存
                        //判断是否为会员
                        if (entity.Customer_Type == ((int)CustomerType.Member).ToString("d")) {

                            // For members, totalAmount becomes the sum of the negated amounts, so
                            // it is negative; for example -50 and -30 give -80.
                            decimal totalAmount = new decimal(0.0000);

                            //更新所有的服务项目
                            foreach (PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo childInfo in entity.DonateItems) {
                                totalAmount += childInfo.Amount;

                                // The negated quantity goes through the same call that Add used. A
                                // false result here throws; there is no fallback to adding a
                                // member item.
                                if (!boMem.UpdateDonateQuantity(entity.MemberID, childInfo.Item_Code, childInfo.Quantity, childInfo.Expire_Date, scopeWrapper.Transaction)) {
                                    throw new Exception("更新" + childInfo.Item_Name + "的赠送数量失败！");
                                }
                            }

                            #region 更新会员累计受赠金额

                            // The negative total is passed to the same API Add used for the
                            // member's donated total, inside the same transaction.
                            if (!PRINENOR.BizComponents.Member.API.Member.UpdateTotalBeDonatedAmount(entity.MemberID, totalAmount, scopeWrapper.Transaction)) {
                                throw new Exception("更新会员累计受赠金额失败！");
                            }

                            #endregion
                        }
                        #endregion

                        //提交事务
                        scopeWrapper.Complete();

                        // true is returned only after Complete; cxBillNo already holds the
                        // reversal's transaction number.
                        return true;
                    }
                    catch (Exception) {
                        //回滚事务
                        scopeWrapper.Rollback();
                        throw;
                    }
                    finally {
                        scopeWrapper.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.Add(...):" + ex.Message);
            }
        }

        /// <summary>删除赠送记录</summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args) {
            // errorMsg is always null here; a failed delete shows up only as a false result or as
            // a wrapped exception.
            errorMsg = null;

            try {
                // Passes the id straight to the master data-access object; this method itself
                // changes no detail, stock or member data.
                return donateObj.Delete(rID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.Delete(...):" + ex.Message);
            }
        }
        /// <summary>更新赠送记录</summary>
        /// <param name="entity"></param>
        /// <param name="oldName"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo entity, string oldName, out string errorMsg, params object[] args) {
            // Like Delete, this method never fills errorMsg except when the name is already taken.
            errorMsg = null;

            try {
                // The name check runs only when Shop_Name differs from oldName, so an unchanged
                // name does not clash with its own record.
                if (entity.Shop_Name != oldName) {
                    if (ExistsByName(entity.Shop_Name)) {
                        errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的商品赠送！";
                        return false;
                    }
                }

                // The master data-access object performs the update; detail rows are not touched
                // here.
                return donateObj.Update(entity);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.Update(...):" + ex.Message);
            }
        }

        /// <summary>根据RID判断赠送记录是否存在</summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID) {
            try {
                // Passes the id straight to the data-access object; any exception is rethrown with
                // the code path added to the message.
                return donateObj.ExistsByID(rID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>根据名称判断赠送记录是否存在</summary>
        /// <param name="shop_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string shop_Name) {
            try {
                // Looks up the name through the master data-access object; Update relies on this
                // method to refuse duplicate names.
                return donateObj.ExistsByName(shop_Name);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>根据RID查询整条记录的值(返回RID=rID的头对象)</summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo GetEntity(int rID) {
            try {
                // Returns the master model only; its DonateItems are not filled here. CXBill uses
                // this method to load the record it reverses.
                return donateObj.GetEntity(rID);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>根据BizNo查询整条记录的值(返回编号=bizNo的头对象及其子对象)</summary>
        /// <param name="bizNo">交易流水号</param>
        /// <param name="loadItems">是否加载子对象</param>
        /// <returns></returns>
        public PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo GetEntity(string bizNo, bool loadItems) {
            try {
                // Loads the master by transaction number first. Its RID then selects the detail
                // rows when loadItems is true.
                ChargeItemDonateInfo chargeItemDonateInfo = donateObj.GetEntity(bizNo);

                if (loadItems) {
                    // An empty filter makes GetDonateChargeItems build the plain MasterID=<RID>
                    // condition.
                    System.Data.DataTable donateItemsDTB = GetDonateChargeItems(chargeItemDonateInfo.RID, "", "i.RID ASC");

                    List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo> donateItemInfos =
                        new List<ChargeItemDonateItemInfo>();

                    PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo itemInfo = null;
                    // Each detail row becomes a model. Columns holding DBNull are skipped, so
                    // those properties keep their default values, and device IDs are not loaded
                    // here.
                    foreach (DataRow dr in donateItemsDTB.Rows) {
                        itemInfo = new PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateItemInfo();
                        if (dr["RID"] != System.DBNull.Value) {
                            itemInfo.RID = Convert.ToInt32(dr["RID"]);
                        }
                        if (dr["MasterID"] != System.DBNull.Value) {
                            itemInfo.MasterID = Convert.ToInt32(dr["MasterID"]);
                        }
                        if (dr["Item_Type"] != System.DBNull.Value) {
                            itemInfo.Item_Type = dr["Item_Type"].ToString();
                        }
                        if (dr["Item_Category"] != System.DBNull.Value) {
                            itemInfo.Item_Category = dr["Item_Category"].ToString();
                        }
                        if (dr["Item_Code"] != System.DBNull.Value) {
                            itemInfo.Item_Code = dr["Item_Code"].ToString();
                        }
                        if (dr["Item_Name"] != System.DBNull.Value) {
                            itemInfo.Item_Name = dr["Item_Name"].ToString();
                        }
                        if (dr["Item_SpecCode"] != System.DBNull.Value) {
                            itemInfo.Item_SpecCode = dr["Item_SpecCode"].ToString();
                        }
                        if (dr["Item_Spec"] != System.DBNull.Value) {
                            itemInfo.Item_Spec = dr["Item_Spec"].ToString();
                        }
                        if (dr["Unit"] != System.DBNull.Value) {
                            itemInfo.Unit = dr["Unit"].ToString();
                        }
                        if (dr["Price"] != System.DBNull.Value) {
                            itemInfo.Price = Convert.ToDecimal(dr["Price"]);
                        }
                        if (dr["Quantity"] != System.DBNull.Value) {
                            itemInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        }
                        if (dr["Amount"] != System.DBNull.Value) {
                            itemInfo.Amount = Convert.ToDecimal(dr["Amount"]);
                        }
                        if (dr["Expire_Date"] != System.DBNull.Value) {
                            itemInfo.Expire_Date = Convert.ToDateTime(dr["Expire_Date"]);
                        }

                        donateItemInfos.Add(itemInfo);
                    }

                    // DonateItems is replaced only when details are requested; otherwise it keeps
                    // whatever value the data-access object returned.
                    chargeItemDonateInfo.DonateItems = donateItemInfos;
                }


                // Any exception from the lookup or the mapping is rethrown with the code path
                // added to the message.
                return chargeItemDonateInfo;
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>根据BizNo查询整条记录的值(返回编号=bizNo的头对象)</summary>
        /// <param name="bizNo">交易流水号</param>
        /// <returns></returns>
        public PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo GetEntityByBizNo(string bizNo) {
            try {
                // Same as GetEntity with loadItems false, so only the header is returned, wrapped
                // in a second layer of error message.
                return GetEntity(bizNo, false);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }


        #region 赠送服务项目（Master）相关方法
        /// <summary>不分页查询符合条件的列表</summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            try {
                // The filter and sort text go to the data-access object without change; callers
                // build any escaping themselves.
                return donateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>分页查询符合条件的列表</summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的记录个数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // The paged version passes the page number and page size straight through with the
                // filter and sort text.
                return donateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>查询符合条件的记录总数</summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter) {
            try {
                // Returns the count for the same kind of filter, so callers can work out how many
                // pages there are.
                return donateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>查询并返回对象列表</summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo> GetList(string sqlCondition, string orderBy) {
            try {
                // The row table is mapped to master models; detail lists are not filled for these
                // models.
                DataTable dtb = donateObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetList(...):" + ex.Message);
            }
        }


        /// <summary>查询并返回对象列表</summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示的记录个数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // Same mapping as the unpaged version, applied to a single page of rows.
                DataTable dtb = donateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>将DataTable转换为对象列表</summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo> ConvertDataTableToEntityList(DataTable dtb) {
            // Copies only the header columns listed below. Fields such as bill status and type
            // keep their defaults in the returned models.
            List<PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo> infos = new List<ChargeItemDonateInfo>();
            PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo info = null;

            // Each DBNull column is skipped, so the matching property keeps its default. The list
            // keeps the row order of the table.
            for (int i = 0; i < dtb.Rows.Count; i++) {
                info = new PRINENOR.Modules.Membershop.Core.Models.Sale.ChargeItemDonateInfo();
                DataRow dr = dtb.Rows[i];

                if (dr["RID"] != System.DBNull.Value) {
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != System.DBNull.Value) {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value) {
                    info.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Donate_Type"] != System.DBNull.Value) {
                    info.Donate_Type = dr["Donate_Type"].ToString();
                }
                if (dr["BizNo"] != System.DBNull.Value) {
                    info.BizNo = dr["BizNo"].ToString();
                }
                if (dr["CardNo"] != System.DBNull.Value) {
                    info.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != System.DBNull.Value) {
                    info.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != System.DBNull.Value) {
                    info.Name = dr["Name"].ToString();
                }
                if (dr["MobileNo"] != System.DBNull.Value) {
                    info.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["Customer_Type"] != System.DBNull.Value) {
                    info.Customer_Type = dr["Customer_Type"].ToString();
                }
                if (dr["Operate_Date"] != System.DBNull.Value) {
                    info.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value) {
                    info.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value) {
                    info.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value) {
                    info.Remark = dr["Remark"].ToString();
                }

                infos.Add(info);
            }


            // An empty table gives an empty list, never null.
            return infos;
        }
        #endregion



        #region 赠送服务项目（Child）相关方法
        /// <summary>根据主记录ID查询赠送服务项目子记录</summary>
        /// <param name="masterID">主记录ID</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns></returns>
        public DataTable GetDonateChargeItems(int masterID, string sqlFilter, string orderBy) {
            try {
                // With no filter the condition is MasterID=5; with the filter Item_Type='1' it
                // becomes Item_Type='1' AND MasterID='5', where the id is written as a quoted
                // literal.
                if (string.IsNullOrEmpty(sqlFilter)) {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else {
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";
                }

                // Sorting by i.RID, as callers do, relies on the data-access query using the alias
                // i.
                return donateItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetDonateChargeItems(...):" + ex.Message);
            }
        }


        /// <summary>分页查询符合条件的赠送明细记录</summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDonateItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // Paged detail query with the filter passed through unchanged; it is not limited
                // to one master record.
                return donateItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>查询符合条件的赠送明细总数</summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDonateItemDataListCnt(string sqlFilter) {
            try {
                // Counts detail rows for the same filter text as the paged detail query.
                return donateItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetDonateItemDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>分页查询符合条件的赠送明细设备ID记录</summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDonateItemItemDeviceIDDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // A new device-ID data-access object is created for each call; it is not kept in a
                // field like the master and detail objects.
                PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID device = new DataAccess.Sale.ChargeItemDonateItemDeviceID();
                return device.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "GetDonateItemItemDeviceIDDataList(...):" + ex.Message);
            }
        }

        /// <summary>查询符合条件的赠送明细设备ID总数</summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDonateItemItemDeviceIDDataListCnt(string sqlFilter) {
            try {
                // A new object again serves this count, which matches the paged device-ID query.
                PRINENOR.Modules.Membershop.Core.DataAccess.Sale.ChargeItemDonateItemDeviceID device = new DataAccess.Sale.ChargeItemDonateItemDeviceID();
                return device.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "GetDonateItemItemDeviceIDDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>根据条件查询赠送金额总额</summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalDonateAmount"></param>
        public void GetTotalDonateAmount(string sqlFilter, out decimal totalDonateAmount) {
            try {
                // The data-access object fills the total through the out parameter; on an
                // exception the value never reaches the caller, because the method throws.
                donateItemObj.GetTotalDonateAmount(sqlFilter, out totalDonateAmount);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Donate.GetTotalDonateAmount(...):" + ex.Message);
            }
        }
        #endregion

    }
}
