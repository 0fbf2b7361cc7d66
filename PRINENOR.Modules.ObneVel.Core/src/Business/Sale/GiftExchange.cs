/*
 * Records gift exchanges that members pay for with points, and voids them. Add checks the member
 * (present, not frozen, points verified, balance large enough) and takes a business number. Then,
 * in one transaction, it writes the master and detail rows, posts out bills for gifts under
 * automatic stock management (split by a per-bill item limit), links those bills to the exchange,
 * deducts the points and advances the number sequence. CXBill reverses an exchange in one
 * transaction: it writes a negated copy under a number with a swapped prefix, marks the original
 * Canceled, credits the points back and posts negated copies of the linked out bills. The other
 * methods pass calls to the two data-access objects created in the constructor and wrap any
 * exception with CODE_PATH, or turn DataTable rows into entities.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;

using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;

using GiftExchangeDataAccess = PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.GiftExchange;
using GiftExchangeItemDataAccess = PRINENOR.Modules.ObneVel.Core.DataAccess.Sale.GiftExchangeItem;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale
{
    /// <summary>
    /// 礼品兑换
    /// 可以进行添加、修改、删除操作、查找实体
    /// 创建时间：2010-05-24
    /// </summary>
    public class GiftExchange
    {
        #region Private Members
        /// <summary>
        /// Prefix for every rethrown message. It is joined with a per-method label, so a failure in
        /// Add reads "Core.GiftExchange.GiftExchange.Add(...):" followed by the inner message. The
        /// labels are written by hand in each catch and are not all the same.
        /// </summary>
        private const string CODE_PATH = "Core.GiftExchange.";

        /// <summary>
        /// Data access for the exchange master table, used for inserts, status and link updates,
        /// and all master queries.
        /// </summary>
        private GiftExchangeDataAccess giftExchangeObj = null;
        /// <summary>
        /// Data access for exchange detail rows, which point at their master through MasterID.
        /// </summary>
        private GiftExchangeItemDataAccess giftExchangeDetailObj = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Each instance builds its own pair of data-access objects, and every method uses them.
        /// The constructor takes no arguments and does no I/O of its own.
        /// </summary>
        public GiftExchange()
        {
            //dict数据访问实例对象化
            giftExchangeObj = new GiftExchangeDataAccess();
            giftExchangeDetailObj = new GiftExchangeItemDataAccess();
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">实体数据</param>
        /// <param name="systemConfig"></param>
        /// <param name="bizNo"></param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns>布尔值</returns>
        public bool Add(GiftExchangeInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Both out values start as null so that every early return and throw leaves them
            // assigned. On success errorMsg stays null.
            bizNo = null;
            errorMsg = null;

            try
            {

                // The member is loaded by the entity's MemberID. A null result and an entity with
                // an empty MemberID are both treated as a missing member.
                MemberBasicInfo member = new Member().GetEntity(entity.MemberID);
                if (member == null || string.IsNullOrEmpty(member.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    // Validation failures return false with a message in errorMsg. Only failures
                    // during the database work below surface as exceptions.
                    return false;
                }
                // Status is kept as a string. Enum values are compared through ToString("d"),
                // which yields the enum's underlying integer as text.
                string memberStatus = member.Status;
                // A member whose status is Freezed cannot exchange gifts.
                if (memberStatus == MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能进行礼品兑换！";
                    return false;
                }

                //检查账户积分是否正常
                if (!new MemberAccountGuard().CheckAccountPoints(entity.MemberID, member.Account_Points, member.AccountPoints_Verification_Code, systemConfig))
                {
                    // CheckAccountPoints gets the balance together with its verification code. A
                    // false result stops the exchange before anything is written.
                    errorMsg = "该会员账户积分异常，暂时不能进行礼品兑换！";
                    return false;
                }

                // An exchange may use the whole balance, but not more.
                if (entity.Cost_Points > member.Account_Points)
                {
                    // Reaching this means Cost_Points is greater than Account_Points. For example,
                    // 120 points against a balance of 100 fails here, while exactly 100 passes.
                    errorMsg = "该会员账户积分不足，暂时不能进行礼品兑换！";
                    return false;
                }

                // The number is only read here. The shop's "09" sequence is advanced inside the
                // transaction further down, so a rollback leaves it unchanged.
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.GIFT_EXCHANGE, systemConfig);

                // All writes below share transaction.Transaction, so the master, details, out
                // bills, links, point book and sequence update succeed or fail together.
                using (TransactionWrapper transaction = new TransactionWrapper())
                {
                    // Insert returns the new master RID through this variable, and each detail row
                    // uses it as its MasterID.
                    int lastInsertID = 0;
                    try
                    {
                        // BeginTrans has to run before transaction.Transaction is passed to any
                        // data-access call.
                        transaction.BeginTrans();

                        // A new exchange is a normal, active bill with empty void links. CXBill
                        // later fills CX_BizNo on the original and BCX_BizNo on the void row.
                        entity.Bill_Status = BillStatus.Normal.ToString("d");
                        entity.Bill_Type = BillType.NormalBill.ToString("d");
                        entity.BCX_BizNo = "";
                        entity.CX_BizNo = "";
                        if (!giftExchangeObj.Insert(entity, transaction.Transaction, out lastInsertID))
                        {
                            throw new Exception("添加礼品兑换主记录失败！");
                        }
                        // The caller's bizNo is filled only after the master row has been inserted
                        // inside the transaction.
                        bizNo = entity.BizNo;

                        // Every detail row is tied to the new master. A failed insert throws, the
                        // catch below rolls back, and no partial exchange remains.
                        foreach (GiftExchangeItemInfo _item in entity.Gifts)
                        {
                            _item.MasterID = lastInsertID;
                            if (!giftExchangeDetailObj.Insert(_item, transaction.Transaction))
                            {
                                throw new Exception("插入明细记录失败！");
                            }
                        }

                        #region Create Enter Bill


                        // Each gift code is quoted so the list can form an SQL IN clause for one
                        // dictionary lookup.
                        List<string> codes = new List<string>();
                        foreach (GiftExchangeItemInfo _gift in entity.Gifts)
                        {
                            // Single quotes are doubled so codes can sit inside SQL string
                            // literals, and a null code is treated as empty.
                            codes.Add("'" + (_gift.Item_Code ?? "").Replace("'", "''") + "'");
                        }
                        // For example, codes A and B'X produce 'A','B''X', and the filter becomes
                        // Item_Code IN ('A','B''X').
                        string goods = string.Join(",", codes.ToArray());
                        string filter = "Item_Code IN (" + goods + ")";

                        // The dictionary is read through the open transaction and ordered by RID.
                        // It supplies the automatic stock flag for each gift.
                        DataTable dictDetail = new GiftDict().GetDataList(filter, "RID ASC", transaction.Transaction);

                        // Collects only the lines that will be posted as stock out. Gifts not
                        // under automatic stock management never reach this list.
                        List<BillItemInfo> outItems = new List<BillItemInfo>();
                        BillItemInfo outItem = null;

                        // Running total of the recomputed amounts of every stock-managed line. It
                        // becomes Bill_Amount on the header that the split bills copy.
                        decimal outAmount = 0;
                        //生成出库单
                        for (int i = 0; i < entity.Gifts.Count; i++)
                        {
                            // An empty flag never equals the Yes value, so it marks a gift to skip
                            // unless the dictionary sets it.
                            string sAutoStockManage = string.Empty;
                            string sName = entity.Gifts[i].Item_Name;
                            string sCode = entity.Gifts[i].Item_Code;
                            string sUnit = entity.Gifts[i].Unit;
                            decimal sPrice = entity.Gifts[i].Price;
                            decimal sQuantity = entity.Gifts[i].Quantity;
                            decimal sAmount = entity.Gifts[i].Amount;

                            // A null or empty dictionary table leaves every flag empty, and no out
                            // bill is produced.
                            if (dictDetail != null && dictDetail.Rows.Count > 0)
                            {
                                // DataTable.Select uses the same quoting rule as the SQL filter
                                // above. Only the first matching row is used.
                                DataRow[] dictDetailRows = dictDetail.Select("Item_Code='" + (sCode ?? "").Replace("'", "''") + "'");
                                if (dictDetailRows != null && dictDetailRows.Length > 0)
                                {
                                    // The flag column is read as text so it can be compared with
                                    // the enum's numeric string.
                                    sAutoStockManage = dictDetailRows[0]["Is_Auto_StockManage"].ToString();
                                }
                            }

                            // Only gifts whose dictionary row is flagged for automatic stock
                            // management go on an out bill. A gift with no dictionary row keeps an
                            // empty flag and is skipped.
                            if (sAutoStockManage == GiftAutoStockManage.Yes.ToString("d"))
                            {
                                // A new bill line is made for each stock-managed gift. Only name,
                                // code, unit, price and quantity are carried over from the gift.
                                outItem = new BillItemInfo();
                                outItem.Item_Name = sName;
                                outItem.Item_Code = sCode;
                                outItem.Unit = sUnit;
                                outItem.Price = sPrice;
                                outItem.Quantity = sQuantity;
                                // The bill amount is recomputed as price times quantity rather
                                // than copied from the item's Amount.
                                outItem.Amount = outItem.Price * outItem.Quantity;

                                // For example, a price of 5 and a quantity of 3 give a line amount
                                // of 15, which is added to the running total.
                                outAmount += outItem.Amount;
                                outItems.Add(outItem);
                            }
                        }

                        // When no gift is under automatic stock management, no out bill or link
                        // row is written, and the exchange still completes.
                        if (outItems.Count > 0)
                        {
                            // This bill is the shared header. It is never posted itself; only the
                            // split copies made below are posted.
                            OutBillInfo bill = new OutBillInfo();
                            bill.Bill_No = string.Empty;//自动生成

                            bill.In_Bill_No = "";
                            bill.Storage_Code = "";
                            bill.Storage_Name = "";

                            // The out class marks the stock movement as an exchange issue.
                            bill.Out_Class_Code = GiftOutClass.兑换出库_Code;//兑换出库
                            bill.Out_Class_Name = "兑换出库";

                            // The receiver is the exchanging member, identified by MemberID and
                            // name.
                            bill.Receiver_Code = entity.MemberID ;
                            bill.Receiver_Name = entity.Name ;
                            bill.Receiver_Type = "2";//会员

                            // The operator is recorded as both registrar and checker, and the bill
                            // is created already Checked, so no separate approval step follows.
                            bill.Register_Code = entity.Operator_Code;
                            bill.Register_Name = entity.Operator_Name;
                            bill.Register_Date = entity.Operate_Date;

                            bill.Checker_Code = entity.Operator_Code;
                            bill.Checker_Name = entity.Operator_Name;
                            bill.Check_Date = entity.Operate_Date;

                            bill.Bill_Amount = outAmount;
                            bill.Print_Count = 0;
                            // NULL_DATE together with a zero Print_Count marks the bill as never
                            // printed.
                            bill.Last_Print_Date = DateHelper.NULL_DATE;
                            bill.Status = ChargeItemBillStatus.Checked.ToString("d");//已审核
                            // The remark carries the exchange number so the out bill can be traced
                            // to it.
                            bill.Remark = "兑换单号：" + entity.BizNo;
                            bill.Shop_Code = entity.Shop_Code;
                            bill.Shop_Name = entity.Shop_Name;
                            // The collected lines are the source list that the split below draws
                            // from.
                            bill.Items = outItems;


                            // Receives the split copies. These are the only bills posted and
                            // linked.
                            List<OutBillInfo> bills = new List<OutBillInfo>();
                            // The per-bill item limit comes from the business configuration.
                            int iMaxItems = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            // This is ceiling division of the stock-managed items into bills of at
                            // most Item_Count_PerBill items. For example, 7 items with a limit of
                            // 3 give 3 bills holding 3, 3 and 1 items. Item_Count_PerBill must be
                            // positive.
                            int iBillCount = bill.Items.Count % iMaxItems == 0 ? bill.Items.Count / iMaxItems : (bill.Items.Count / iMaxItems) + 1;//预先计算要生成几张单据 
                            // A single cursor across all bills, so each stock-managed line lands
                            // in exactly one bill, in order.
                            int iSeq = 0;
                            for (int i = 0; i < iBillCount; i++)
                            {
                                // Each bill copies the shared header, and items are appended in
                                // their original order until the limit is reached.
                                OutBillInfo currentBill = bill.Clone(false);
                                for (int j = 0; j < iMaxItems; j++)
                                {
                                    if (iSeq < bill.Items.Count)
                                    {
                                        // Lines are cloned, so each split bill owns its own line
                                        // objects rather than sharing those of the header.
                                        BillItemInfo billItem = bill.Items[iSeq].Clone();
                                        currentBill.Items.Add(billItem);
                                        iSeq++;
                                    }
                                }
                                // Each copy is kept even after filling. With the ceiling count
                                // there is no empty bill.
                                bills.Add(currentBill);
                            }

                            // Created once and reused for every split bill.
                            BillNoHelper operBill = new BillNoHelper();
                            OutBill outBill = new OutBill();
                            foreach (OutBillInfo currentBill in bills)
                            {
                                // Each split bill gets its own "2" bill number within the
                                // transaction.
                                currentBill.Bill_No = operBill.GetNewBillNo(currentBill.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, transaction.Transaction);
                                // ChargeItemOut fills errorMsg on failure, and the whole exchange
                                // is then rolled back, including the records already inserted.
                                if (!outBill.ChargeItemOut(currentBill, transaction.Transaction, out errorMsg))
                                {
                                    // On a posting failure, errorMsg holds the text from
                                    // ChargeItemOut. The method rolls back and returns false
                                    // instead of throwing, and the finally block still runs
                                    // Dispose.
                                    transaction.Rollback();
                                    return false;
                                }
                            }

                            // Links are written only after every split bill has been posted, so
                            // each one has its final Bill_No.
                            foreach (OutBillInfo currentBill in bills)
                            {
                                // This records which out bills belong to this exchange under type
                                // "2". CXBill reads the mapping back to reverse them.
                                if (!new GiftOutHelper().InsertGiftOutBill("2", entity.BizNo, currentBill.Bill_No, transaction.Transaction))
                                {
                                    // A failed link insert throws, and the catch rolls back
                                    // everything, including bills already posted.
                                    throw (new Exception("创建兑换业务与礼品出库单的对照关系！"));
                                }
                            }
                        }



                        #endregion


                        //写会员账本
                        string remark = "";
                        // The remark stored in the point book names the exchange number.
                        remark = "礼品兑换，兑换单号：" + entity.BizNo;
                        // Cost_Points is negated so the point book records a deduction.
                        new MemberPointBook().Add(entity.MemberID, entity.Cost_Points * -1, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, remark, systemConfig, transaction.Transaction);

                        // The sequence is advanced in the same transaction, so a failed exchange
                        // never consumes a number.
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.GIFT_EXCHANGE, transaction.Transaction))
                        {
                            throw (new Exception("更新单据序号失败！"));
                        }

                        // Complete is reached only after every write above has succeeded, so it
                        // must remain the last step before returning true.
                        transaction.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception from inside the transaction rolls back first and then
                        // propagates to the outer catch, which wraps the message.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Runs on every path out of the try, including the early return after a
                        // failed out bill.
                        transaction.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the class path prefixed. The inner exception is
                // not kept, only its message.
                throw new Exception(CODE_PATH + "GiftExchange.Add(...):" + ex.Message);
            }
        }
                /// <summary>
        /// 打废单
        /// </summary>
        /// <param name="key"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="shopCode"></param>
        /// <param name="reason"></param>
        /// <param name="systemConfig"></param>
        /// <param name="cxBillNo"></param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns>布尔值</returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            // Both out values start as null. cxBillNo is filled before the transaction starts.
            cxBillNo = null;
            errorMsg = null;

            try
            {
                // GetEntity wraps its own failures, so an error here arrives with two prefixes
                // once the outer catch wraps it again.
                GiftExchangeInfo origEntity = GetEntity(key);

                // An RID of 0 is treated as not found.
                if (origEntity == null || origEntity.RID == 0)
                {
                    // A missing record is a validation failure reported through errorMsg, not an
                    // exception.
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }

                // A canceled exchange or a void bill cannot be voided again.
                if (origEntity.Bill_Status == BillStatus.Canceled.ToString("d") || origEntity.Bill_Type == BillType.CXBill.ToString("d"))
                {
                    errorMsg = "该单据已撤单或为撤单单据，不能再次撤单！";
                    return false;
                }

                // An exchange can only be voided from the shop that made it.
                if (shopCode != origEntity.Shop_Code)
                {
                    // The shop codes are compared with exact string equality, so codes that differ
                    // only in case do not match.
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                //准备红冲单
                GiftExchangeInfo entity = origEntity;
                // entity aliases origEntity, so every assignment below also changes origEntity.
                // RID is kept and is read into origRID later.
                entity.Cost_Points = entity.Cost_Points * -1;
                // The void row is itself Normal with type CXBill. The type check above keeps it
                // from being voided in turn.
                entity.Bill_Status = BillStatus.Normal.ToString("d");
                entity.Bill_Type = BillType.CXBill.ToString("d");
                entity.BCX_BizNo = origEntity.BizNo;
                entity.CX_BizNo = "";
                // The current time becomes the operate date of the void, the point book entry and
                // the reversing out bills.
                entity.Operate_Date = System.DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // The void starts as not yet settled, whatever the original's flag was.
                entity.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");

                // The void number reuses the original number with its prefix swapped. If
                // NormalBillNo_Prefix were "N" and CXBillNo_Prefix "C", then N0001 would become
                // C0001. The original number is assumed to start with a prefix of
                // NormalBillNo_Prefix's length.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);//跟原单号相同


                //准备红冲明细
                List<GiftExchangeItemInfo> items = GetGifts(key);
                // GetGifts reads fresh detail rows of the original. Price keeps its sign, and only
                // quantity and amount are negated.
                foreach (GiftExchangeItemInfo item in items)
                {
                    // Detail lines are negated so the void mirrors the original item by item.
                    item.Quantity = item.Quantity * -1;
                    item.Amount = item.Amount * -1;
                }

                // The negated lines replace the item list on the shared entity and become the
                // void's details.
                entity.Gifts = items;

                // The number is known before any write, so it stays set even if the method later
                // returns false after a failed posting.
                cxBillNo = entity.BizNo;
                // The original RID is captured before the void master is inserted, to update the
                // original row afterwards.
                int origRID = origEntity.RID;
                using (TransactionWrapper transaction = new TransactionWrapper())
                {
                    int lastInsertID;
                    try
                    {
                        transaction.BeginTrans();
                        // lastInsertID receives the void master's RID, which its detail rows use
                        // as MasterID.
                        lastInsertID = 0;
                        if (!giftExchangeObj.Insert(entity, transaction.Transaction, out lastInsertID))
                        {
                            throw new Exception("添加礼品兑换主记录失败！");
                        }

                        //写明细
                        foreach (GiftExchangeItemInfo _item in entity.Gifts)
                        {
                            // MasterID is overwritten, so the copied details belong to the void
                            // master and not the original.
                            _item.MasterID = lastInsertID;
                            if (!giftExchangeDetailObj.Insert(_item, transaction.Transaction))
                            {
                                throw new Exception("插入明细记录失败！");
                            }
                        }

                        // key and origRID both refer to the original record. It is marked Canceled
                        // and linked to the void number.
                        if (!giftExchangeObj.UpdateBillStatus(key, BillStatus.Canceled.ToString("d"), transaction.Transaction))
                        {

                            // Failing to mark the original Canceled aborts the whole void, so it
                            // cannot stay active next to its void.
                            throw new Exception("更新原单据状态失败！");
                        }
                        // Together with BCX_BizNo on the void row, this makes the original and the
                        // void point at each other.
                        if (!giftExchangeObj.UpdateCXBizNo(origRID, entity.BizNo, transaction.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }
                        //写会员账本
                        string remark = "";
                        // The point book remark names the void number rather than the original.
                        remark = "礼品兑换撤单，兑换单号：" + entity.BizNo;
                        // Cost_Points was negated above, so negating again credits the points
                        // back. For example, a 100-point exchange is stored here as -100, and the
                        // point book receives +100.
                        new MemberPointBook().Add(entity.MemberID, entity.Cost_Points * -1, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, remark, systemConfig, transaction.Transaction);
                        //原始出库单
                        List<string> outBillNos = null;
                        // entity and origEntity are the same instance, so by this point BCX_BizNo
                        // holds the BizNo of the exchange being voided. This finds the out bills
                        // recorded against it by Add.
                        bool hasOutBill = new GiftOutHelper().TryGetOutBillNos("2", origEntity.BCX_BizNo, out outBillNos, transaction.Transaction);
                        // Exchanges posted without out bills have no link rows, and the stock
                        // reversal is skipped.
                        if (hasOutBill)
                        {
                            //做反冲
                            List<OutBillInfo> bills = new List<OutBillInfo>();
                            OutBill outBill = new OutBill();
                            foreach (string outBillNo in outBillNos)
                            {
                                // Each linked out bill is reloaded through the open transaction
                                // before it is turned into its reversal.
                                OutBillInfo bill = outBill.GetEntityByBillNo(outBillNo, true, transaction.Transaction);

                                // The original out bills are reloaded and negated, then registered
                                // under new numbers as reversing bills.
                                bill.Bill_Amount = bill.Bill_Amount * -1;

                                // As in Add, the voiding operator both registers and checks the
                                // reversing bill.
                                bill.Register_Code = entity.Operator_Code;
                                bill.Register_Name = entity.Operator_Name;
                                bill.Register_Date = entity.Operate_Date;

                                bill.Checker_Code = entity.Operator_Code;
                                bill.Checker_Name = entity.Operator_Name;
                                bill.Check_Date = entity.Operate_Date;


                                // The reversing bill's remark carries the void number, while the
                                // original out bill carries the exchange number.
                                bill.Remark = "兑换单号：" + entity.BizNo;
                                bill.Shop_Code = entity.Shop_Code;
                                bill.Shop_Name = entity.Shop_Name;

                                foreach (BillItemInfo _item in bill.Items)
                                {
                                    // Line prices keep their sign, and quantity and amount are
                                    // negated, matching the header amount negated above.
                                    _item.Quantity = _item.Quantity * -1;
                                    _item.Amount = _item.Amount * -1;
                                }
                                bills.Add(bill);
                            }
                            
                            // A second set of helpers is used for numbering and posting the
                            // reversals.
                            BillNoHelper billNoHelper = new BillNoHelper();
                            OutBill billOut = new OutBill();
                            foreach (OutBillInfo bill in bills)
                            {
                                // Reversing bills get fresh "2" numbers and do not reuse the
                                // original ones.
                                bill.Bill_No = billNoHelper.GetNewBillNo(bill.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, transaction.Transaction);
                                // As in Add, a posting failure rolls back the whole void, the
                                // original record, and the void links and point credit, then
                                // returns false with the poster's message.
                                if (!billOut.ChargeItemOut(bill, transaction.Transaction, out errorMsg))
                                {
                                    transaction.Rollback();
                                    return false;
                                }
                            }
                        }

                        // Reached only when every reversal step has succeeded.
                        transaction.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rolls back before the outer catch wraps and rethrows.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Runs on every exit path from the try, including the early return.
                        transaction.Dispose();
                    }
                }

            }
            catch (Exception ex)
            {
                // The wrapped message keeps only the inner text, not its stack or type.
                throw new Exception(CODE_PATH + "GiftExchange.CXBill(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID">记录标识</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns>布尔值</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // errorMsg is always null here, because this method has no validation branch.
            errorMsg = null;
            try
            {

                // Only the master data access is called, by RID, without any status or shop check
                // at this level.
                return giftExchangeObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="entity">实体数据</param>
        /// <param name="oldName">积分礼品名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns>布尔值</returns>
        public bool Update(GiftExchangeInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //检查名称是否已经存在
                if (entity.Shop_Name != oldName && ExistsByName(entity.Shop_Name))
                {
                    // The uniqueness check runs only when Shop_Name differs from oldName, so
                    // saving without renaming never trips it.
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的礼品兑换！";
                    return false;
                }

                // The update goes through without a transaction, and the detail rows are not
                // touched here.
                return giftExchangeObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查记录是否存在
        /// </summary>
        /// <param name="rID">记录的唯一标识</param>
        /// <returns>布尔值</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Returns whatever the data access reports for this RID. Failures are wrapped with
                // the method label.
                return giftExchangeObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查是否存在
        /// </summary>
        /// <param name="shop_Name">记录名称</param>
        /// <returns>布尔值</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // The name checked is a Shop_Name value, and Update relies on it for its duplicate
                // test.
                return giftExchangeObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 查找数据实体
        /// </summary>
        /// <param name="rID">实体唯一性编号</param>
        /// <returns>返回对应的礼品兑换实体</returns>
        public GiftExchangeInfo GetEntity(int rID)
        {
            try
            {
                // CXBill depends on this lookup and treats a null entity or an RID of 0 as not
                // found.
                return giftExchangeObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Finds an exchange by its business number instead of its RID. A failure is rethrown with
        /// a GiftExchangeMaster label.
        /// </summary>
        public GiftExchangeInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return giftExchangeObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得list
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>返回数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and sort are passed through unchanged to the master data access.
                return giftExchangeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>返回数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // A paged variant of the same query, with page number and size handed to the data
                // access.
                return giftExchangeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 获取分页查询记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for the same filter, used to size the paged lists.
                return giftExchangeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得list
        /// </summary>
        /// <param name="sqlCondition">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>返回实体数据集</returns>
        public List<GiftExchangeInfo> GetList(string sqlCondition, string orderBy)
        {

            try
            {
                // The master rows are read first and then mapped to entities.
                DataTable dtb = giftExchangeObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }

            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页查询数据
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>返回实体数据集</returns>
        public List<GiftExchangeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = giftExchangeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The paged rows are mapped the same way as the unpaged list.
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Columns that hold DBNull leave the entity's default value.
        /// </summary>
        private List<GiftExchangeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {

            // An empty table gives an empty list. Gifts are not filled by this mapping; GetGifts
            // loads them separately.
            List<GiftExchangeInfo> list = new List<GiftExchangeInfo>();
            GiftExchangeInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftExchangeInfo();
                DataRow dr = dtb.Rows[i];
                // A column missing from the table would throw from the DataRow indexer, so the
                // query must return each of these columns.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }

                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }

                if (dr["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }

                if (dr["Name"] != DBNull.Value)
                {
                    entity.Name = dr["Name"].ToString();
                }

                if (dr["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
                }


                if (dr["Cost_Points"] != DBNull.Value)
                {
                    // Convert.ToInt32 rounds a fractional value to the nearest integer, with
                    // halves going to the even one: 2.5 becomes 2 and 3.5 becomes 4.
                    entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                }

                if (dr["Bill_Status"] != DBNull.Value)
                {
                    entity.Bill_Status = dr["Bill_Status"].ToString();
                }

                if (dr["Bill_Type"] != DBNull.Value)
                {
                    entity.Bill_Type = dr["Bill_Type"].ToString();
                }

                if (dr["BCX_BizNo"] != DBNull.Value)
                {
                    entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }

                if (dr["CX_BizNo"] != DBNull.Value)
                {
                    entity.CX_BizNo = dr["CX_BizNo"].ToString();
                }

                if (dr["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }

                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Settle_Account_Flag"] != DBNull.Value)
                {
                    entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }

                // Rows keep the order the data access returned them in.
                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// Loads the detail lines of one master as entities. CXBill uses this to build the negated
        /// lines of a void.
        /// </summary>
        public List<GiftExchangeItemInfo> GetGifts(int key)
        {
            try
            {
                // Items are ordered by detail RID, which keeps them in insertion order.
                DataTable dtb = giftExchangeDetailObj.GetDataList("MasterID=" + key.ToString(), "d.RID ASC");
                List<GiftExchangeItemInfo> items = new List<GiftExchangeItemInfo>();
                GiftExchangeItemInfo item = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    item = new GiftExchangeItemInfo();
                    DataRow dr = dtb.Rows[i];
                    if (dr["RID"] != DBNull.Value)
                    {
                        // The RID and MasterID read here are those of the original rows, and
                        // CXBill overwrites MasterID before inserting.
                        item.RID = Convert.ToInt32(dr["RID"]);
                    }

                    if (dr["MasterID"] != DBNull.Value)
                    {
                        item.MasterID = Convert.ToInt32(dr["MasterID"]);
                    }
                    if (dr["Item_Type"] != DBNull.Value)
                    {
                        item.Item_Type = dr["Item_Type"].ToString();
                    }
                    if (dr["Item_Code"] != DBNull.Value)
                    {
                        item.Item_Code = dr["Item_Code"].ToString();
                    }
                    if (dr["Item_Name"] != DBNull.Value)
                    {
                        item.Item_Name = dr["Item_Name"].ToString();
                    }
                    if (dr["Unit"] != DBNull.Value)
                    {
                        item.Unit = dr["Unit"].ToString();
                    }
                    if (dr["Price"] != DBNull.Value)
                    {
                        // Price, Quantity and Amount go through Convert.ToDecimal, which keeps
                        // fractional values as stored.
                        item.Price = Convert.ToDecimal(dr["Price"]);
                    }
                    if (dr["Quantity"] != DBNull.Value)
                    {
                        item.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    }
                    if (dr["Amount"] != DBNull.Value)
                    {
                        item.Amount = Convert.ToDecimal(dr["Amount"]);
                    }
                    items.Add(item);
                }
                return items;
            }
            catch (Exception ex)
            {
                // Wrapped under a label that differs from this method's name.
                throw new Exception(CODE_PATH + "ChargekMaster.GetChargeItems(...):" + ex.Message);
            }
        }



        /// <summary>
        /// 获取明细元数据
        /// </summary>
        /// <param name="masterID">单据标识</param>
        /// <param name="sqlFilter">查询过滤条件</param>
        /// <param name="orderBy">排序SQL子句</param>
        /// <returns></returns>
        public DataTable GetGiftDataList(int masterID, string sqlFilter, string orderBy)
        {

            try
            {
                // With no caller filter, the query restricts by the master only, for example
                // MasterID=12.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    // The caller's filter is combined with the master restriction by AND.
                    sqlFilter = sqlFilter + " AND MasterID=" + masterID.ToString();
                }
                // The caller's orderBy is passed through unchanged.
                return giftExchangeDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchange.GetGiftDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单据列表，在界面上可以查看生成的全部礼品入库单对应的单号
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataListForExchange(string sqlFilter, string orderBy)
        {
            try
            {
                // Passes through to a data-access query separate from GetDataList.
                return giftExchangeObj.GetDataListForExchange(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataListForExchange(...):" + ex.Message);
            }
        }

        #region 礼品领用明细
        /// <summary>
        /// Same shape as GetGiftDataList. When a filter is given, masterID 12 is appended as AND
        /// MasterID='12' in quotes; with no filter it is written bare as MasterID=12.
        /// </summary>
        public DataTable GetExchangeDetailDataList(int masterID, string sqlFilter, string orderBy)
        {

            try
            {
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";
                }
                return giftExchangeDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetExchangeDetailDataList(...):" + ex.Message);
            }
        }
        public DataTable GetExchangeDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // A paged detail query across masters, using only the caller's filter.
                return giftExchangeDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetExchangeDetailDataList(...):" + ex.Message);
            }

        }
        public int GetExchangeDetailDataListCnt(string sqlFilter)
        {
            try
            {
                // Detail row count for the same filter, to pair with the paged detail list.
                return giftExchangeDetailObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetExchangeDetailDataListCnt(...):" + ex.Message);
            }
        }

        #endregion

        #endregion
    }
}
