/*
 * Records member gift exchanges paid with points and reverses them, keeping the exchange tables,
 * the point book and gift stock in step. Add checks the gifts and the member. Then, in one
 * transaction, it writes the master row and its item rows, issues stock out-bills for gifts
 * flagged for automatic stock handling, links those bills to the exchange number, deducts points
 * and advances the bill sequence. CXBill writes a mirror-image reversal record with negated points
 * and quantities, marks the original as canceled, credits the points back and posts negated copies
 * of the linked out-bills. The other members pass queries and simple edits to the two data-access
 * objects held in fields. Each public method other than the constructor rethrows failures as a
 * plain Exception whose message starts with CODE_PATH.
 */
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale
{
    /// <summary>
    /// Business layer over the exchange master and item data-access objects; an instance holds no
    /// state beyond those two objects, so one instance can serve several calls in turn.
    /// </summary>
    public class GiftExchange
    {
        #region 成员变量
        /// <summary>
        /// Put before the method name in every wrapped exception message, so a message reads as
        /// CODE_PATH, then for example "GiftExchange.Add(...):", then the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.GiftExchange.";
        /// <summary>
        /// Data-access object for exchange master rows: inserts, status and reversal-number
        /// updates, lookups and list queries all go through it.
        /// </summary>
        private DataAccess.Sale.GiftExchange giftExchangeObj = null;
        /// <summary>
        /// Data-access object for exchange item rows, used both to insert items inside a
        /// transaction and for every item query filtered by MasterID.
        /// </summary>
        private DataAccess.Sale.GiftExchangeItem giftExchangeDetailObj = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftExchange()
        {
            // Both data-access objects are created once here and reused by every call on this
            // instance.
            this.giftExchangeObj = new DataAccess.Sale.GiftExchange();
            this.giftExchangeDetailObj = new DataAccess.Sale.GiftExchangeItem();
        }
        #endregion

        #region 增、删、改
        /// <summary>
        /// 添加实体信息
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="systemConfig">系统配置参数</param>
        /// <param name="bizNo">交易流水号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>操作是否成功</returns>
        public bool Add(GiftExchangeInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params Object[] args)
        {
            // The out parameters are cleared first so every early return leaves them defined.
            // bizNo is filled only after the master row is inserted, and it stays set even if a
            // later out-bill step returns false.
            bizNo = null;
            errorMsg = null;
            try
            {
                //1.0 检查数据合法性
                //1.1 获取商品明细的编码列表
                List<string> codes = new List<string>();
                // Validation in step 1 only reads data, and each refusal returns false with
                // errorMsg set rather than throwing.
                foreach (GiftExchangeItemInfo item in entity.Gifts)
                {
                    // Each code is wrapped in single quotes with any embedded quotes doubled, and
                    // a null code becomes an empty literal; the codes A1 and B'2 become 'A1' and
                    // 'B''2'.
                    codes.Add("'" + (item.Item_Code ?? string.Empty).Replace("'", "''") + "'");
                }
                //1.1 获取商品详细信息
                string condition = string.Join(",", codes.ToArray());
                // With those two codes the filter reads Item_Code IN ('A1','B''2'); a code that
                // appears twice is simply repeated inside the list.
                string sqlFilter = "Item_Code IN (" + condition + ")";
                // The gift rows fetched here are reused in step 5 to read the automatic stock
                // flag, so the query must return the Status, Item_Name and Is_Auto_StockManage
                // columns.
                DataTable gifts = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetDataList(sqlFilter, "RID ASC");
                //1.3 检查礼品商品的状态，是否已经停用！
                foreach (DataRow dr in gifts.Rows)
                {
                    string itemName = dr["Item_Name"].ToString();
                    string status = dr["Status"].ToString();
                    // One disabled gift rejects the whole exchange before anything is written.
                    // Codes with no matching gift row are not rejected here; later they count as
                    // not stock-managed.
                    if (status == DictDataStatus.Disabled.ToString("d"))
                    {
                        errorMsg = itemName + " 已停用！";
                        return false;
                    }
                }
                //1.4 获取会员的数据信息
                MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(entity.MemberID);
                // A returned entity with an empty MemberID is treated the same as a missing
                // member.
                if (null == member || string.IsNullOrEmpty(member.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }
                //1.4.2 检查会员的状态，是否可用？
                string memberStatus = member.Status;
                // Only the frozen status is blocked here; any other member status goes on to the
                // point checks.
                if (memberStatus == MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能进行礼品兑换！";
                    return false;
                }
                //1.5 检查会员账户积分的正确性
                if (!PRINENOR.BizComponents.Member.API.Member.CheckAccountPoints(entity.MemberID, member.Account_Points, member.AccountPoints_Verification_Code, systemConfig))
                {
                    // Reached when CheckAccountPoints finds that the stored balance does not agree
                    // with its verification code; the exchange is refused before the cost is
                    // compared with the balance.
                    errorMsg = "该会员账户积分异常，暂时不能进行礼品兑换！";
                    return false;
                }
                //1.6 检查会员余额是否足够
                if (entity.Cost_Points > member.Account_Points)
                {
                    // The comparison allows spending the whole balance: a cost of 500 against a
                    // balance of 500 passes, and 501 fails.
                    errorMsg = "该会员账户积分不足，暂时不能进行礼品兑换！";
                    return false;
                }
                //2.0 生成流水单号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.GIFT_EXCHANGE, systemConfig);
                // Every write from here on receives trans.Transaction, so the master row, item
                // rows, out-bills, links, point entry and sequence update are all bound to the
                // same transaction.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        //3.0 插入礼品兑换主记录
                        int masterID = 0;
                        // A new exchange is always a normal-status, normal-type bill with empty
                        // reversal numbers; CXBill later checks these values to decide whether the
                        // bill may be reversed.
                        entity.Bill_Status = ((int)Enums.Transaction.BillStatus.Normal).ToString("d");
                        entity.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        entity.BCX_BizNo = "";
                        entity.CX_BizNo = "";
                        // masterID receives the key of the new master row, which every item row
                        // must reference.
                        if (!this.giftExchangeObj.Insert(entity, trans.Transaction, out masterID))
                        {
                            // Throwing rather than returning false sends control to the catch
                            // below, which rolls back and rethrows.
                            throw new Exception("添加礼品兑换主记录失败！");
                        }
                        bizNo = entity.BizNo;
                        //4.0 插入礼品兑换明细记录
                        foreach (GiftExchangeItemInfo item in entity.Gifts)
                        {
                            // Each item is stamped with the new master key before its insert,
                            // which changes the caller's item objects.
                            item.MasterID = masterID;
                            if (!this.giftExchangeDetailObj.Insert(item, trans.Transaction))
                            {
                                throw new Exception("插入明细记录失败！");
                            }
                        }
                        //5.0 判断礼品兑换记录中的礼品是否需要生成库存盘点出库记录。
                        //  （如果需要才会执行此段代码，不需要的话则不执行。）
                        //5.1 第一步：先将需要生成库存盘点出库记录的礼品提取出来。
                        //提取步骤：1.明细表中的商品 2. 有礼品表对照礼品信息 3.没有删除的礼品记录 4.需要进行库存管理
                        List<BillItemInfo> billItems = new List<BillItemInfo>();
                        BillItemInfo billItem = null;
                        // Running total for the out-bill header; every line price below is fixed
                        // at zero, so this total stays zero.
                        decimal totalAmount = 0;
                        // Lines are walked by index in the same order as the items inserted above,
                        // so out-bill lines follow the exchange's item order.
                        for (int index = 0; index < entity.Gifts.Count; index++)
                        {
                            string isAutoStockManage = string.Empty;
                            //提取礼品兑换表中的某礼品的信息
                            string gift_Name = entity.Gifts[index].Item_Name;
                            string gift_Code = entity.Gifts[index].Item_Code;
                            string gift_Unit = entity.Gifts[index].Unit;
                            // Price is always zero here, so each out-bill line amount is zero as
                            // well; only the quantities affect stock.
                            decimal gift_Price = 0;
                            decimal gift_Quantity = entity.Gifts[index].Quantity;

                            //获取出库记录明细需要存放的礼品信息
                            if (null != gifts && gifts.Rows.Count > 0)
                            {
                                // DataTable.Select takes a filter expression, so the code is
                                // escaped the same way as in the SQL filter; if gift rows repeat a
                                // code, the first match supplies the flag.
                                DataRow[] findGifts = gifts.Select("Item_Code='" + (gift_Code ?? string.Empty).Replace("'", "''") + "'");
                                if (null != findGifts && findGifts.Length > 0)
                                {
                                    isAutoStockManage = findGifts[0]["Is_Auto_StockManage"].ToString();
                                }
                            }
                            // Only gifts whose row carries the Yes flag become out-bill lines; a
                            // gift with no matching row keeps the empty flag and is skipped.
                            if (isAutoStockManage == ((int)IsAutoStockManage.Yes).ToString("d"))
                            {
                                billItem = new BillItemInfo();
                                billItem.Item_Name = gift_Name;
                                billItem.Item_Code = gift_Code;
                                billItem.Unit = gift_Unit;
                                billItem.Price = gift_Price;
                                billItem.Quantity = gift_Quantity;
                                billItem.Amount = billItem.Price * billItem.Quantity;
                                totalAmount += billItem.Amount;
                                billItems.Add(billItem);
                            }
                        }
                        //5.2 如果判断需要生成出库记录的时候，则生成出库记录。
                        if (billItems.Count > 0)
                        {
                            // This header is only a template: it is cloned for each split bill
                            // below and is never saved itself.
                            OutBillInfo billInfo = new OutBillInfo();
                            //初始化出库单主记录属性
                            billInfo.Bill_No = string.Empty;
                            billInfo.In_Bill_No = "";
                            billInfo.Storage_Code = "";
                            billInfo.Storage_Name = "";
                            billInfo.Out_Class_Code = Enums.StockManage.Gift.OutClass.兑换出库_Code;
                            billInfo.Out_Class_Name = "兑换出库";
                            billInfo.Receiver_Code = entity.MemberID;
                            billInfo.Receiver_Name = entity.Name;
                            billInfo.Receiver_Type = "2";
                            billInfo.Register_Code = entity.Operator_Code;
                            billInfo.Register_Name = entity.Operator_Name;
                            billInfo.Register_Date = entity.Operate_Date;
                            billInfo.Checker_Code = entity.Operator_Code;
                            billInfo.Checker_Name = entity.Operator_Name;
                            billInfo.Check_Date = entity.Operate_Date;
                            billInfo.Bill_Amount = totalAmount;
                            billInfo.Print_Count = 0;
                            // Print tracking starts at zero prints, with DateHelper's null date as
                            // the last print date.
                            billInfo.Last_Print_Date = DateHelper.NULL_DATE;
                            // The out-bill is created already in checked status, with the exchange
                            // operator recorded as both registrant and checker.
                            billInfo.Status = ((int)Enums.StockManage.BillStatus.Checked).ToString("d");
                            // The remark carries the exchange number, giving a readable trail from
                            // the stock bill back to the exchange.
                            billInfo.Remark = "兑换单号：" + entity.BizNo;
                            billInfo.Shop_Code = entity.Shop_Code;
                            billInfo.Shop_Name = entity.Shop_Name;
                            billInfo.Items = billItems;

                            //按每张单据最大商品行数限制，将一张单据拆成多个单据
                            List<OutBillInfo> billInfos = new List<OutBillInfo>();
                            // Item_Count_PerBill must be positive because the next line divides by
                            // it.
                            int maxSize = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            // Ceiling division: 7 lines with a limit of 3 give 7 / 3 + 1 = 3
                            // bills, while 6 lines give exactly 2.
                            int billCnt = (billInfo.Items.Count % maxSize) == 0 ? (billInfo.Items.Count / maxSize) : (billInfo.Items.Count / maxSize + 1);
                            // pos moves through the template's lines once across all split bills,
                            // so no line is repeated or skipped.
                            int pos = 0;
                            for (int i = 0; i < billCnt; i++)
                            {
                                // Each split bill copies the template header, and its lines are
                                // added below as separate clones, so the bills share no line
                                // objects.
                                OutBillInfo newBill = billInfo.Clone(false);
                                for (int j = 0; j < maxSize; j++)
                                {
                                    // This guard leaves the last bill short: with 7 lines and a
                                    // limit of 3, the third bill gets one line.
                                    if (pos < billInfo.Items.Count)
                                    {
                                        BillItemInfo newItem = billInfo.Items[pos].Clone();
                                        newBill.Items.Add(newItem);
                                        pos++;
                                    }
                                }
                                billInfos.Add(newBill);
                            }

                            //生成出库单，并扣减库存
                            BillNoHelper billNoHelper = new BillNoHelper();
                            // A single OutBill instance charges every split bill in turn.
                            OutBill outBill = new OutBill();
                            foreach (OutBillInfo bill in billInfos)
                            {
                                // Each split bill gets its own number inside the transaction, just
                                // before it is charged.
                                bill.Bill_No = billNoHelper.GetNewBillNo(bill.Shop_Code, "2", systemConfig, trans.Transaction);
                                // ChargeItemOut writes the bill and deducts stock. On failure its
                                // errorMsg goes back to the caller, and the whole transaction is
                                // rolled back with a false return instead of an exception.
                                if (!outBill.ChargeItemOut(bill, trans.Transaction, out errorMsg))
                                {
                                    trans.Rollback();
                                    return false;
                                }
                            }
                            //创建会员兑换业务与礼品出库单的对照关系
                            foreach (OutBillInfo bill in billInfos)
                            {
                                // Links are written only after every bill has been charged, each
                                // pairing the exchange number with one out-bill number; CXBill
                                // reads them back to find the bills to reverse.
                                if (!new GiftOutHelper().InsertGiftOutBill("2", entity.BizNo, bill.Bill_No, trans.Transaction))
                                {
                                    throw new Exception("创建兑换业务与礼品出库单的对照关系！");
                                }
                            }
                        }

                        //6.0 维护兑换后的积分信息
                        string remark = "";
                        remark = "礼品兑换，交易流水号：" + entity.BizNo;
                        // Cost_Points is negated so the point book records a deduction; spending
                        // 500 points is written as -500.
                        PRINENOR.BizComponents.Member.API.Member.AddPointBookItem(entity.MemberID, entity.Cost_Points * -1, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, remark, systemConfig, trans.Transaction);

                        //7.0 更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.GIFT_EXCHANGE, trans.Transaction))
                        {
                            // A failed sequence update cancels the whole exchange through the
                            // catch below.
                            throw new Exception("更新单据序号失败！");
                        }
                        // Complete is called only after every step succeeds; each path that leaves
                        // without reaching it has already called Rollback.
                        trans.Complete();
                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // Rollback runs before the exception reaches the outer catch, which wraps
                        // it again with the CODE_PATH prefix.
                        trans.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Dispose runs here on every path, and the using block disposes the same
                        // wrapper again on exit.
                        trans.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Refusals return false, but any exception, including those raised inside the
                // transaction, reaches the caller as a new Exception that carries only the
                // prefixed message.
                throw new Exception(CODE_PATH + "GiftExchange.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据键撤销交易单据
        /// </summary>
        /// <param name="key">RID字段的映射值</param>
        /// <param name="operatorCode">操作人编码</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="shopCode">店铺编码</param>
        /// <param name="reason">撤消原因</param>
        /// <param name="cxBillNo">撤单的单据编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">其它参数</param>
        /// <returns>操作是否成功</returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params Object[] args)
        {
            // Both outs start as null. cxBillNo is set once the reversal number is built, before
            // the transaction opens, so it stays set even if a later step returns false.
            cxBillNo = null;
            errorMsg = null;
            try
            {
                //1.0 初始化数据
                //1.1 根据主键初始化交易记录的主实体和明细实体
                GiftExchangeInfo billInfo = GetEntity(key);
                // A record with RID zero is treated as missing, the same as null.
                if (null == billInfo || 0 == billInfo.RID)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }

                //2.0 验证数据合法性
                if (billInfo.Bill_Status == ((int)Enums.Transaction.BillStatus.Canceled).ToString("d") || billInfo.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                {
                    // An already-canceled original is refused, and so is a reversal bill itself,
                    // so a bill can be reversed at most once and a reversal is never reversed.
                    errorMsg = "该笔交易已撤销或为撤销交易，不能再次撤销！";
                    return false;
                }
                //2.1 检查撤单的店铺编号一致性
                if (shopCode != billInfo.Shop_Code)
                {
                    // The reversing shop code must exactly equal the original's shop code.
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }
                //2.2 检查撤单的操作员一致性
                if (actType == "2")
                {
                    // The operator must match only when actType is "2"; any other value skips this
                    // check.
                    if (operatorCode != billInfo.Operator_Code)
                    {
                        errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                        return false;
                    }
                }

                //3.0 准备数据
                //兑换积分取反
                billInfo.Cost_Points = billInfo.Cost_Points * -1;
                //3.1 设置冲正交易单据的相关属性: 反向交易流水号,冲账类型,单据类型
                billInfo.Bill_Status = ((int)Enums.Transaction.BillStatus.Normal).ToString("d");
                // From here the loaded entity is rewritten in place into the reversal record:
                // normal status, reversal type, and BCX_BizNo pointing back at the original
                // number.
                billInfo.Bill_Type = ((int)BillType.CXBill).ToString("d");
                billInfo.BCX_BizNo = billInfo.BizNo;
                billInfo.CX_BizNo = "";
                // The reversal is dated now, belongs to the reversing operator, and starts as not
                // yet settled in operator accounts.
                billInfo.Operate_Date = DateTime.Now;
                billInfo.Operator_Code = operatorCode;
                billInfo.Operator_Name = operatorName;
                billInfo.Remark = reason;
                billInfo.Settle_Account_Flag = ((int)Enums.OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                //3.2 生成撤单对应的冲账交易流水号。
                billInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + billInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                cxBillNo = billInfo.BizNo;
                //3.3 获取原交易的礼品明细，并将数量和金额取反
                List<GiftExchangeItemInfo> gifts = GetGifts(key);
                foreach (GiftExchangeItemInfo gift in gifts)
                {
                    gift.Quantity = gift.Quantity * (-1);
                    gift.Amount = gift.Amount * (-1);
                }
                billInfo.Gifts = gifts;

                //原交易记录的ID
                int rid = billInfo.RID;

                //4.0 事物处理
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        //插入冲销记录
                        int masterID = 0;
                        // The reversal is inserted as a new master row, and masterID is its key;
                        // the original keeps its own key in key and rid.
                        if (!this.giftExchangeObj.Insert(billInfo, trans.Transaction, out masterID))
                        {
                            throw new Exception("添加礼品兑换主记录失败！");
                        }
                        //4.0 插入礼品兑换明细记录
                        foreach (GiftExchangeItemInfo item in billInfo.Gifts)
                        {
                            // Reversal items reference the new reversal master, not the original.
                            item.MasterID = masterID;
                            if (!this.giftExchangeDetailObj.Insert(item, trans.Transaction))
                            {
                                throw new Exception("插入明细记录失败！");
                            }
                        }

                        //更新原交易记录状态
                        if (!this.giftExchangeObj.UpdateBillStatus(key, ((int)Enums.Transaction.BillStatus.Canceled).ToString("d"), trans.Transaction))
                        {
                            // The original row is marked canceled by key, which is what makes a
                            // second CXBill on it fail the status check.
                            throw new Exception("更新原单据状态失败！");
                        }

                        //更新原交易记录的CX_BizNo
                        if (!this.giftExchangeObj.UpdateCXBizNo(rid, billInfo.BizNo, trans.Transaction))
                        {
                            // The original now points forward to its reversal through CX_BizNo,
                            // while the reversal points back through BCX_BizNo.
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }

                        // 5.0 维护兑换后的积分信息
                        string remark = "";
                        remark = "礼品兑换撤单，交易流水号：" + billInfo.BizNo;
                        // Cost_Points was negated earlier, so negating it again gives the original
                        // positive cost: reversing a 500-point exchange credits +500 back to the
                        // member.
                        PRINENOR.BizComponents.Member.API.Member.AddPointBookItem(billInfo.MemberID, billInfo.Cost_Points * -1, billInfo.Operate_Date, billInfo.Operator_Code, billInfo.Operator_Name, billInfo.Shop_Code, billInfo.Shop_Name, remark, systemConfig, trans.Transaction);

                        //6.0 反做礼品兑换的出库记录
                        List<string> outBillNos = null;
                        // Links exist only for exchanges that produced out-bills; when none are
                        // found, no stock is touched and the reversal still commits.
                        if (new GiftOutHelper().TryGetOutBillNos("2", billInfo.BCX_BizNo, out outBillNos, trans.Transaction))
                        {
                            List<OutBillInfo> billInfos = new List<OutBillInfo>();
                            OutBill outBill = new OutBill();
                            foreach (string outBillNo in outBillNos)
                            {
                                //获取原兑换出库记录的实体
                                OutBillInfo billInfoNew = outBill.GetEntityByBillNo(outBillNo, true, trans.Transaction);

                                // The header amount and every line's quantity and amount are
                                // negated, so charging the bill returns the gifts to stock; a line
                                // quantity of 3 becomes -3.
                                billInfoNew.Bill_Amount = billInfoNew.Bill_Amount * (-1);
                                billInfoNew.Register_Code = billInfo.Operator_Code;
                                billInfoNew.Register_Name = billInfo.Operator_Name;
                                billInfoNew.Register_Date = billInfo.Operate_Date;
                                billInfoNew.Checker_Code = billInfo.Operator_Code;
                                billInfoNew.Checker_Name = billInfo.Operator_Name;
                                billInfoNew.Check_Date = billInfo.Operate_Date;
                                // The stamp fields are replaced with the reversing operator, date
                                // and shop, and the remark now carries the reversal number.
                                billInfoNew.Remark = "交易流水号：" + billInfo.BizNo;
                                billInfoNew.Shop_Code = billInfo.Shop_Code;
                                billInfoNew.Shop_Name = billInfo.Shop_Name;
                                foreach (BillItemInfo item in billInfoNew.Items)
                                {
                                    item.Quantity = item.Quantity * (-1);
                                    item.Amount = item.Amount * (-1);
                                }

                                billInfos.Add(billInfoNew);
                            }

                            //生成出库单，并扣减库存
                            BillNoHelper billNoHelper = new BillNoHelper();
                            OutBill chargeOutBill = new OutBill();
                            foreach (OutBillInfo bill in billInfos)
                            {
                                // A fresh bill number replaces the loaded one, so the reversing
                                // bill is written under its own number.
                                bill.Bill_No = billNoHelper.GetNewBillNo(bill.Shop_Code, "2", systemConfig, trans.Transaction);
                                // As in Add, a failed charge rolls back the whole reversal,
                                // including the canceled status and the point credit, and returns
                                // errorMsg from ChargeItemOut.
                                if (!chargeOutBill.ChargeItemOut(bill, trans.Transaction, out errorMsg))
                                {
                                    trans.Rollback();
                                    return false;
                                }
                            }
                        }

                        // Reaching this point means the reversal rows, the updates to the
                        // original, the point credit and any stock return all ran without error.
                        trans.Complete();
                        return true;
                    }
                    catch (System.Exception ex)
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
                // Refusals return false with errorMsg set; exceptions are wrapped again with the
                // CODE_PATH prefix.
                throw new Exception(CODE_PATH + "GiftExchange.CXBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">数组类型，用于参数扩展</param>
        /// <returns>操作是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // The delete goes straight to the data-access layer, with no status or reversal
                // check and no transaction; errorMsg is always left null.
                return this.giftExchangeObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新实体信息
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">老的记录名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">数组类型，用于参数扩展</param>
        /// <returns>操作是否成功</returns>
        public bool Update(GiftExchangeInfo entity, string oldName, out string errorMsg, params Object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check uses Shop_Name and runs only when it differs from oldName, so
                // saving under an unchanged name never collides with itself.
                if (entity.Shop_Name != oldName && ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的礼品兑换！";
                    return false;
                }
                else
                {
                    // No other validation runs before the whole entity is written.
                    return this.giftExchangeObj.Update(entity);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体模型 - GetEntity
        /// <summary>
        /// 检查指定实体是否存在
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns>操作是否成功</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return this.giftExchangeObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查指定实体是否存在
        /// </summary>
        /// <param name="shop_Name">店铺名称</param>
        /// <returns>操作是否成功</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // Looks up by shop name in the exchange data-access object, which is the check
                // Update relies on.
                return this.giftExchangeObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取一个实体对象
        /// </summary>
        /// <param name="rID">ID标识</param>
        /// <returns>实体对象</returns>
        public GiftExchangeInfo GetEntity(int rID)
        {
            try
            {
                // Used by CXBill, which then loads the items separately through GetGifts.
                return this.giftExchangeObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定的交易流水号获取一个实体对象
        /// </summary>
        /// <param name="bizNo">交易流水号</param>
        /// <param name="loadGifts">是否需要加载物品</param>
        /// <returns>对象实体</returns>
        public GiftExchangeInfo GetEntity(string bizNo, bool loadGifts)
        {
            try
            {
                // When loadGifts is true, a record must exist for bizNo, because its RID is read
                // to fetch the items by master key.
                GiftExchangeInfo info = this.giftExchangeObj.GetEntity(bizNo);
                if (loadGifts)
                {
                    info.Gifts = this.GetGifts(info.RID);
                }
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据业务流水号，获取礼品兑换实体对象
        /// </summary>
        /// <param name="bizNo">交易流水号</param>
        /// <returns>交易单实体</returns>
        public GiftExchangeInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Loads the master row only; callers who need the items use GetEntity(bizNo,
                // true).
                return GetEntity(bizNo, false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        #endregion

        #region 获取数据列表

        /// <summary>
        /// 根据指定条件，获取对象列表
        /// </summary>
        /// <param name="sqlFilter">Sql过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>满足条件的数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order are passed to the master data-access object unchanged.
                return this.giftExchangeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件，对象对象列表
        /// </summary>
        /// <param name="currPage">当前页号</param>
        /// <param name="pageSize">数据页大小</param>
        /// <param name="sqlFilter">Sql过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>满足条件的数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data-access layer; currPage and pageSize are
                // passed through unchanged.
                return this.giftExchangeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件，获取对象数据记录数
        /// </summary>
        /// <param name="sqlFilter">where查询条件</param>
        /// <returns>数据记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts with the same kind of filter as GetDataList, for use alongside the paged
                // query.
                return this.giftExchangeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">sql条件语句</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>满足条件的数据列表</returns>
        public List<GiftExchangeInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The table is mapped to entities without loading any items.
                DataTable dt = this.giftExchangeObj.GetDataList(sqlCondition, orderBy);

                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="currPage">当前页号</param>
        /// <param name="pageSize">数据页大小</param>
        /// <param name="sqlFilter">Sql过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>满足条件的数据列表</returns>
        public List<GiftExchangeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = this.giftExchangeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Copies the master columns row by row. A DBNull column leaves the property at its
        /// default, every listed column must exist in the table or the DataRow indexer throws, and
        /// items are not loaded.
        /// </summary>
        private List<GiftExchangeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<GiftExchangeInfo> list = new List<GiftExchangeInfo>();
            GiftExchangeInfo model = null;
            //遍历数据表，给模型对象赋值
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                model = new GiftExchangeInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    model.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    model.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    model.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["CardNo"] != DBNull.Value)
                {
                    model.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    model.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != DBNull.Value)
                {
                    model.Name = dr["Name"].ToString();
                }
                if (dr["MobileNo"] != DBNull.Value)
                {
                    model.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["BizNo"] != DBNull.Value)
                {
                    model.BizNo = dr["BizNo"].ToString();
                }
                if (dr["Cost_Points"] != DBNull.Value)
                {
                    // Cost_Points is read as an Int32, so Convert rounds a fractional stored value
                    // to the nearest integer, with ties going to even.
                    model.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                }
                if (dr["Bill_Status"] != DBNull.Value)
                {
                    model.Bill_Status = dr["Bill_Status"].ToString();
                }
                if (dr["Bill_Type"] != DBNull.Value)
                {
                    model.Bill_Type = dr["Bill_Type"].ToString();
                }
                if (dr["BCX_BizNo"] != DBNull.Value)
                {
                    model.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }
                if (dr["CX_BizNo"] != DBNull.Value)
                {
                    model.CX_BizNo = dr["CX_BizNo"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    model.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    model.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    model.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Settle_Account_Flag"] != DBNull.Value)
                {
                    model.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }

                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 获取指定兑换单的礼品明细记录
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<GiftExchangeItemInfo> GetGifts(int key)
        {
            try
            {
                // The master key is an int, so the filter is built without quotes; the order
                // string, which names the column with a d prefix, is passed through as is.
                DataTable dt = this.giftExchangeDetailObj.GetDataList("MasterID=" + key.ToString(), "d.RID ASC");
                List<GiftExchangeItemInfo> list = new List<GiftExchangeItemInfo>();
                GiftExchangeItemInfo model = null;
                //遍历数据表，给模型对象赋值
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    model = new GiftExchangeItemInfo();
                    DataRow dr = dt.Rows[i];
                    if (dr["RID"] != DBNull.Value)
                    {
                        model.RID = Convert.ToInt32(dr["RID"]);
                    }
                    if (dr["MasterID"] != DBNull.Value)
                    {
                        model.MasterID = Convert.ToInt32(dr["MasterID"]);
                    }
                    if (dr["Item_Type"] != DBNull.Value)
                    {
                        model.Item_Type = dr["Item_Type"].ToString();
                    }
                    if (dr["Item_Code"] != DBNull.Value)
                    {
                        model.Item_Code = dr["Item_Code"].ToString();
                    }
                    if (dr["Item_Name"] != DBNull.Value)
                    {
                        model.Item_Name = dr["Item_Name"].ToString();
                    }
                    if (dr["Unit"] != DBNull.Value)
                    {
                        model.Unit = dr["Unit"].ToString();
                    }
                    if (dr["Price"] != DBNull.Value)
                    {
                        // Price, quantity and amount are copied as stored; CXBill negates quantity
                        // and amount on the returned objects.
                        model.Price = Convert.ToDecimal(dr["Price"]);
                    }
                    if (dr["Quantity"] != DBNull.Value)
                    {
                        model.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    }
                    if (dr["Amount"] != DBNull.Value)
                    {
                        model.Amount = Convert.ToDecimal(dr["Amount"]);
                    }
                    list.Add(model);
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItems(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据所属兑换记录查询礼品明细
        /// </summary>
        /// <param name="masterID"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetGiftDataList(int masterID, string sqlFilter, string orderBy)
        {
            try
            {
                // An empty filter becomes the master condition alone; otherwise the condition is
                // joined with AND, so Item_Type='1' with master 5 gives Item_Type='1' AND
                // MasterID=5.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MasterID=" + masterID.ToString();
                }
                return this.giftExchangeDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetGiftDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 查询兑换记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataListForExchange(string sqlFilter, string orderBy)
        {
            try
            {
                // Passes the filter and order straight to the master data-access object's exchange
                // query.
                return giftExchangeObj.GetDataListForExchange(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataListForExchange(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取兑换记录
        /// </summary>
        /// <param name="masterID"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetExchangeDetailDataList(int masterID, string sqlFilter, string orderBy)
        {
            try
            {
                // Same as GetGiftDataList except that the appended condition quotes the key: a
                // filter plus master 5 gives ... AND MasterID='5', while an empty filter gives
                // MasterID=5 without quotes.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";
                }
                return this.giftExchangeDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetExchangeDetailDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取兑换记录列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetExchangeDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // No master condition is added here; sqlFilter alone selects the items, and the
                // data-access layer pages them.
                return this.giftExchangeDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetExchangeDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件，获取兑换记录数据记录数
        /// </summary>
        /// <param name="sqlFilter">where查询条件</param>
        /// <returns>数据记录数</returns>
        public int GetExchangeDetailDataListCnt(string sqlFilter)
        {
            try
            {
                // Count counterpart of the paged item query, taking the same filter.
                return this.giftExchangeDetailObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetExchangeDetailDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
