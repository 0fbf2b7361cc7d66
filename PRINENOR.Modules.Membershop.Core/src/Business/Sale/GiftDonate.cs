/*
 * Records gift donations and their cancellations, keeping each one in step with stock-out bills.
 * The class sits between callers and two data-access objects, one for donation master rows and one
 * for their item rows, both created once in the constructor and shared by every method. Add checks
 * the gift dictionary and then, in one transaction, writes the master row, the item rows, split
 * stock-out bills for auto-stock gifts, their links to the donation, and the bill sequence update.
 * CXBill turns an existing donation into a reversal record with negated items and negated copies
 * of its linked stock-out bills. The remaining methods are lookups and list reads, and every
 * failure is rethrown as a plain Exception whose message is prefixed with CODE_PATH and the method
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Gift;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale
{
    /// <summary>
    /// 业务类：赠送
    /// </summary>
    public class GiftDonate
    {
        #region 私有变量

        /// <summary>
        /// Prefix put in front of every rethrown error message; only the message text of the caught
        /// exception is carried over, so its type and stack trace are not kept.
        /// </summary>
        private const string CODE_PATH = "Core.GiftDonate.";

        /// <summary>
        /// 赠送
        /// </summary>
        private DataAccess.Sale.GiftDonate giftDonateObj;

        /// <summary>
        /// 赠送明细项
        /// </summary>
        private DataAccess.Sale.GiftDonateItem giftDonateDetailObj;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public GiftDonate()
        {
            // Both data-access objects live as long as this instance and are reused by every call,
            // so one GiftDonate can serve many Add, CXBill and query calls in a row.
            giftDonateObj = new DataAccess.Sale.GiftDonate();
            giftDonateDetailObj = new DataAccess.Sale.GiftDonateItem();
        }

        #endregion

        #region 业务处理

        #region 赠送

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="systemConfig"></param>
        /// <param name="errorMsg">返回的错误信息,若无错误信息则返回null</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功true/失败false</returns>
        public bool Add(GiftDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Out values start as null so a caller sees null bizNo and errorMsg whenever the
            // method returns early or throws.
            bizNo = null;
            errorMsg = null;          
            //通过所有礼品Code获得这些礼品的相关信息（主要用于判断礼品是否为自动更新库存的礼品）
            List<string> lstGiftCode = new List<string>();
            foreach (GiftDonateItemInfo item in entity.DonateItems)
            {
                // Each code is wrapped in single quotes with inner apostrophes doubled, and a null
                // code becomes an empty string; for example a code O'K becomes 'O''K' inside the
                // IN list.
                lstGiftCode.Add("'" + (item.Item_Code ?? String.Empty).Replace("'", "''") + "'");
            }
            //SQL IN中不能使用参数，只能用变量相加的形式实现
            string strCodeList = String.Join(",", lstGiftCode.ToArray());
            // With codes A1 and B2 the filter reads Item_Code IN ('A1','B2'); the same table is
            // used later to decide which items are stock-managed.
            string strFilter = "Item_Code IN (" + strCodeList + ")";   //用于从字典获得礼品信息的过滤条件
            // One query returns the dictionary rows for all donated gifts; an item whose code has
            // no row here passes the disabled check and is later treated as not stock-managed.
            DataTable dtbGiftInfo = PRINENOR.BizComponents.SystemBasic.DataInterface.Gift.GetDataList(strFilter, "RID ASC");
            string giftName, giftStatus;
            foreach (DataRow giftRow in dtbGiftInfo.Rows)
            {
                giftName = giftRow["Item_Name"].ToString();
                giftStatus = giftRow["Status"].ToString();
                // Status is read as text and compared with the Disabled enum value written as
                // decimal digits; the first disabled gift found stops the whole donation before
                // any number is issued or data written.
                if (giftStatus == ((int)DictDataStatus.Disabled).ToString("d"))
                {
                    errorMsg = giftName + " 已停用！";
                    return false;
                }
       
            }
            // Anything thrown from here on, including errors raised inside the transaction,
            // reaches the outer catch and is rethrown with the Add prefix.
            try
            {

                #region 更新所有礼品赠送业务的库存（若系统参数设置为先于单据的库存控制，则此处为增加，若为后于单据的库存控制，则此处为减少）
                //确认本次赠送业务的相关信息
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.GIFT_DONATE, systemConfig);
                //获得事务处理相关的对象
                using (TransactionWrapper transacWrap = new TransactionWrapper())
                {
                    //开始事务
                    try
                    {
                        // Every write below shares this transaction, so a throw from any step
                        // undoes the master row, the item rows, the stock-out bills and the links
                        // together.
                        transacWrap.BeginTrans();
                        //创建、插入单据主体记录
                        int key = 0;
                        // Insert reports failure by its return value and hands back the new master
                        // key; a false result or a zero key is turned into an exception so the
                        // catch rolls back.
                        if (!giftDonateObj.Insert(entity, transacWrap.Transaction, out key))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        if (key == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // bizNo is handed out only once the master row exists, so an early failure
                        // leaves it null.
                        bizNo = entity.BizNo;

                        //遍历礼品项，插入并更新库存
                        foreach (GiftDonateItemInfo item in entity.DonateItems)
                        {
                            // Each item row is tied to the new master key before insert, which is
                            // how the item queries in this class later find them by MasterID.
                            item.MasterID = key;
                            giftDonateDetailObj.Insert(item, transacWrap.Transaction);
                        }
                        //insert gift Out
                        List<BillItemInfo> lstItem = new List<BillItemInfo>();
                        BillItemInfo i = null;
                        decimal totalAmount = 0;
                        string isAutoStockManage;
                        // Walks the same items again to pick those whose gift is set for automatic
                        // stock handling; only these appear on stock-out bills.
                        for (int j = 0; j < entity.DonateItems.Count ; j++)
                        {
                            isAutoStockManage = String.Empty;
                            string itemName = entity.DonateItems[j].Item_Name;
                            string itemCode = entity.DonateItems[j].Item_Code;
                            string unit = entity.DonateItems[j].Unit;
                            decimal price = entity.DonateItems[j].Price;
                            decimal qty = entity.DonateItems[j].Quantity;
                            decimal amount = entity.DonateItems[j].Amount;

                            // The dictionary row is found by code with apostrophes doubled for the
                            // filter expression; when no row matches, isAutoStockManage stays
                            // empty and the item is skipped.
                            if (dtbGiftInfo != null && dtbGiftInfo.Rows.Count > 0)
                            {
                                DataRow[] drArr = dtbGiftInfo.Select("Item_Code='" + (itemCode ?? String.Empty).Replace("'", "''") + "'");
                                if (drArr != null && drArr.Length > 0)
                                {
                                    isAutoStockManage = drArr[0]["Is_Auto_StockManage"].ToString();
                                }
                            }

                            // The flag is compared as text against the Yes enum value written as
                            // decimal digits.
                            if (isAutoStockManage == ((int)IsAutoStockManage.Yes).ToString("d"))
                            {
                                i = new BillItemInfo();
                                i.Item_Name = itemName;
                                i.Item_Code = itemCode;
                                i.Unit = unit;
                                i.Price = price;
                                i.Quantity = qty;
                                // The bill amount is recomputed as price times quantity rather
                                // than copied from the donated item; for example price 12.5 and
                                // quantity 4 give 50, which is also added to totalAmount.
                                i.Amount = i.Price * i.Quantity;
                                totalAmount += i.Amount;
                                lstItem.Add(i);
                            }
                        }


                        //inser gift outbill
                        if (lstItem.Count > 0)
                        {
                            // This bill acts as a template that holds every stock-managed item; it
                            // is never saved itself, only split into the bills below.
                            OutBillInfo outBillInfo = new OutBillInfo();
                            outBillInfo.Bill_No = string.Empty;
                            outBillInfo.In_Bill_No = "";
                            outBillInfo.Storage_Code = "";
                            outBillInfo.Storage_Name = "";
                            outBillInfo.Out_Class_Code = Enums.StockManage.Gift.OutClass.赠送出库_Code;
                            outBillInfo.Out_Class_Name = "赠送出库";
                            outBillInfo.Receiver_Code = entity.MemberID;
                            outBillInfo.Receiver_Name = entity.Name;
                            outBillInfo.Receiver_Type = "2";//自动确定接受人代码类型
                            outBillInfo.Register_Code = entity.Operator_Code;
                            outBillInfo.Register_Name = entity.Operator_Name;
                            // Register and check fields both take the donation's operator and
                            // date, and the status below is Checked, so the bills are written
                            // already approved.
                            outBillInfo.Register_Date = entity.Operate_Date;
                            outBillInfo.Checker_Code = entity.Operator_Code;
                            outBillInfo.Checker_Name = entity.Operator_Name;
                            outBillInfo.Check_Date = entity.Operate_Date;
                            outBillInfo.Bill_Amount = totalAmount;
                            outBillInfo.Print_Count = 0;//默认
                            // The print date is set to the helper's null date since the bill has
                            // not been printed.
                            outBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                            outBillInfo.Status = ((int)Enums.StockManage.BillStatus.Checked).ToString("d");
                            // The remark carries the donation's BizNo, which lets a reader trace
                            // the bill back to its donation.
                            outBillInfo.Remark = "交易流水号：" + entity.BizNo;
                            outBillInfo.Shop_Code = entity.Shop_Code;
                            outBillInfo.Shop_Name = entity.Shop_Name;
                            outBillInfo.Items = lstItem;
                            //拆单处理
                            List<OutBillInfo> lstOutBill = new List<OutBillInfo>();
                            // The number of bills is the item count divided by the per-bill limit,
                            // rounded up; with 7 items and a limit of 3, 7 % 3 is 1, so 7 / 3 + 1
                            // gives 3 bills holding 3, 3 and 1 items; a limit of zero throws a
                            // divide-by-zero, which rolls back and surfaces as an Add error.
                            int itmePerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            //需拆单张数
                            int billCount = outBillInfo.Items.Count % itmePerBill == 0 ? outBillInfo.Items.Count / itmePerBill : outBillInfo.Items.Count / itmePerBill + 1;
                            //明细项总数
                            int currentItemTotalCount = 0;
                            // Items are dealt out in order, with currentItemTotalCount tracking
                            // how many have been placed across all bills so far.
                            for (int z = 0; z < billCount; z++)
                            {
                                // Each bill starts from the template's header via Clone(false) and
                                // then receives its own share of items in the loop below.
                                OutBillInfo newOutBill = outBillInfo.Clone(false);

                                for (int y = 0; y < itmePerBill; y++)
                                {
                                    // This guard stops the last bill from reading past the end of
                                    // the list when the items do not fill it.
                                    if (currentItemTotalCount < outBillInfo.Items.Count)
                                    {
                                        // Each item is cloned so the split bills do not share item
                                        // objects with the template.
                                        BillItemInfo currentItem = outBillInfo.Items[currentItemTotalCount].Clone();
                                        newOutBill.Items.Add(currentItem);
                                        currentItemTotalCount += 1;
                                    }
                                }
                                lstOutBill.Add(newOutBill);
                            }

                            // Bill numbers are drawn within the same transaction, one per split
                            // bill, just before that bill is charged.
                            BillNoHelper helper = new BillNoHelper();
                            //礼品赠送业务出库
                            OutBill outBillObj = new OutBill();
                            foreach (OutBillInfo item in lstOutBill)
                            {
                                item.Bill_No = helper.GetNewBillNo(item.Shop_Code, "2", systemConfig, transacWrap.Transaction);
                                // When ChargeItemOut reports failure, its error message is already
                                // in errorMsg; the transaction is rolled back and false is
                                // returned without an exception.
                                if (!outBillObj.ChargeItemOut(item, transacWrap.Transaction, out errorMsg))
                                {
                                    transacWrap.Rollback();
                                    return false;
                                }
                            }
                            foreach (OutBillInfo item in lstOutBill)
                            {
                                // Each stock-out bill number is linked to the donation's BizNo
                                // with type "1"; CXBill reads these links back with the same type
                                // to find the bills to reverse.
                                if (!new GiftOutHelper().InsertGiftOutBill("1", entity.BizNo, item.Bill_No, transacWrap.Transaction))
                                {
                                    throw new Exception("创建赠送业务与礼品出库单的对照关系！");
                                }
                            }

                        }

                        //更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.GIFT_DONATE, transacWrap.Transaction))
                        {
                            // The GIFT_DONATE sequence for the shop is advanced inside the same
                            // transaction, so a rollback at any earlier or later step leaves the
                            // sequence where it was; the number itself was taken before the
                            // transaction began.
                            throw new Exception("更新单据序号失败！");
                        }
                        //事务提交
                        transacWrap.Complete();
                        // Complete commits all the writes; returning true here means the donation,
                        // its items, its bills and the sequence are saved together.
                        return true;
                    }
                    catch (Exception)
                    {
                        //事务回滚
                        transacWrap.Rollback();
                        // The rollback happens before rethrowing so no partial writes survive, and
                        // the outer catch then adds the Add prefix.
                        throw;
                    }
                    finally
                    {
                        transacWrap.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The caller receives only the combined message text, for example a failed master
                // insert is reported as the CODE_PATH prefix, then GiftDonate.Add(...):, then that
                // insert message.
                throw new Exception(CODE_PATH + "GiftDonate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 赠送：订单撤销（只需要原订单的BillNo，即使此方法的其他参数均为null，相当于原地在撤销一次）
        /// 说明：
        /// 1、当actType=1时，为自己在[赠送查询]窗体界面中撤销订单的情况，此时，需要判断操作员是否已经结班和日结
        /// 2、当actType=2时，为在Pos机的界面上撤销的情况，且只能限定在同一个操作员身上（可解决系统允许两个窗口登陆同一个操作员的问题）
        /// </summary>
        /// <param name="key">原订单记录的主键</param>
        /// <param name="operatorCode">操作人的编码</param>
        /// <param name="operatorName">操作人的姓名</param>
        /// <param name="proxyCode">替他人操作的操作人编码</param>
        /// <param name="proxyName">替他人操作的操作人编码</param>
        /// <param name="shopCode">商店编码</param>
        /// <param name="reason">操作原因说明</param>
        /// <param name="actType">操作类型</param>
        /// <param name="systemConfig"></param>
        /// <param name="cxBillNo">返回的撤销后的订单编号</param>
        /// <param name="errorMsg">返回的错误信息,若无错误信息则返回null</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功true/失败false</returns>
        public bool CXBill(
            int key, string operatorCode, string operatorName, string proxyCode, string proxyName,
            string shopCode, string reason, string actType, SystemConfig systemConfig,
            out string cxBillNo, out string errorMsg, params object[] args)
        {
            // Both out values are null on every early return except where errorMsg is set by a
            // failed check.
            cxBillNo = null;
            errorMsg = null;
            try
            {
                //检查原交易是否已经撤销
                GiftDonateInfo origItem = GetEntity(key);
                // A missing record, or one whose RID is 0, is refused before anything else is
                // checked.
                if (origItem == null || origItem.RID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }
                // A record already marked Canceled cannot be reversed again, which keeps one
                // donation from being undone twice.
                if (origItem.Bill_Status == ((int)Enums.Transaction.BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }
                // A reversal record itself cannot be reversed.
                if (origItem.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                {
                    errorMsg = "撤销单不能进行撤销！";
                    return false;
                }
                // The shop passed in must match the original donation's shop exactly, as a string
                // comparison.
                if (shopCode != origItem.Shop_Code)
                {
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }
                // Only for actType "2" must the operator match the original operator; other
                // actType values skip this check.
                if (actType == "2" && operatorCode != origItem.Operator_Code)
                {
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }

                //构造新的撤销单据
                #region get OutBill items
                List<GiftDonateItemInfo> donateItemsTemp = new List<GiftDonateItemInfo>();
                // The original item rows are loaded by the original RID, in RID order, because the
                // entity from GetEntity(int) is used here only after its items are filled from
                // this table.
                DataTable giftDonateTempTable = giftDonateDetailObj.GetDataList("MasterID=" + origItem.RID.ToString(), "i.RID ASC");
                GiftDonateItemInfo donateItemInfoTemp;
                foreach (DataRow dr in giftDonateTempTable.Rows)
                {
                    donateItemInfoTemp = new GiftDonateItemInfo();

                    donateItemInfoTemp.MasterID = Convert.ToInt32(dr["MasterID"]);
                    donateItemInfoTemp.Item_Type = dr["Item_Type"].ToString();
                    donateItemInfoTemp.Item_Code = dr["Item_Code"].ToString();
                    donateItemInfoTemp.Item_Name = dr["Item_Name"].ToString();
                    donateItemInfoTemp.Unit = dr["Unit"].ToString();
                    donateItemInfoTemp.Price = Convert.ToDecimal(dr["Price"]);
                    donateItemInfoTemp.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    donateItemInfoTemp.Amount = Convert.ToDecimal(dr["Amount"]);

                    donateItemsTemp.Add(donateItemInfoTemp);
                }
                // The original entity is reused as the reversal: from here on its fields describe
                // the new record, not the old one.
                origItem.DonateItems = donateItemsTemp;

                #endregion


                //主体
                origItem.Bill_Status = ((int)Enums.Transaction.BillStatus.Normal).ToString("d");
                // The new record is a normal-status record of type CXBill, dated now, carrying the
                // cancelling operator and the reason as its remark.
                origItem.Bill_Type = ((int)BillType.CXBill).ToString("d");
                origItem.Operate_Date = DateTime.Now;
                origItem.Operator_Code = operatorCode;
                origItem.Operator_Name = operatorName;
                origItem.Remark = reason;
                origItem.BCX_BizNo = origItem.BizNo;
                // The reversal number replaces the normal prefix with the reversal prefix; for
                // example with normal prefix N and reversal prefix C, N0012 becomes C0012; an
                // original number shorter than the normal prefix makes Remove throw, which is
                // reported as a CXBill error.
                origItem.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + origItem.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                // cxBillNo is set before the transaction runs, so a caller that gets an exception
                // or a false result may still find a value here.
                cxBillNo = origItem.BizNo;

                //获得事务处理相关的对象
                using (TransactionWrapper transacWrap = new TransactionWrapper())
                {
                    //开始事务
                    try
                    {
                        // Inserting the reversal, marking the original canceled, writing its
                        // reversal number and reversing the stock-out bills all share this
                        // transaction.
                        transacWrap.BeginTrans();
                        //对撤销单据进行数据库插入操作
                        int newKey = 0;
                        // The reversal is inserted as a new master row; as in Add, a false result
                        // or zero key is turned into an exception so the catch rolls back.
                        if (!giftDonateObj.Insert(origItem, transacWrap.Transaction, out newKey))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        if (newKey == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }

                        //修改原交易的状态
                        if (!giftDonateObj.UpdateBillStatus(key, ((int)Enums.Transaction.BillStatus.Canceled).ToString("d"), transacWrap.Transaction))
                        {
                            // The original row is marked Canceled within the transaction, which is
                            // what later blocks a second reversal of the same donation.
                            throw new Exception("更新原单据状态失败！");
                        }

                        //更新CX_BizNo
                        if (!giftDonateObj.UpdateCXBizNo(key, origItem.BizNo, transacWrap.Transaction))
                        {
                            // The original row also records the reversal's BizNo, linking the pair
                            // in both directions with BCX_BizNo on the new row.
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }
                        //变更库存
                        //遍历礼品项，插入并更新库存
                        foreach (GiftDonateItemInfo item in origItem.DonateItems)
                        {
                            // Item quantity and amount are negated in place and saved under the
                            // new key; for example quantity 3 and amount 30 become -3 and -30.
                            item.Quantity = item.Quantity * -1;
                            item.Amount = item.Amount * -1;

                            item.MasterID = newKey;
                            giftDonateDetailObj.Insert(item, transacWrap.Transaction);


                        }
                        //insert gift out bill -to cancel
                        //获得该订单对应的Out单据
                        List<string> lstBillNoTemp = null;
                        // Looks up stock-out bills linked to the original BizNo with type "1", the
                        // same type Add writes; when none are found nothing more is done for stock
                        // and the reversal still commits.
                        if (new GiftOutHelper().TryGetOutBillNos("1", origItem.BCX_BizNo, out lstBillNoTemp, transacWrap.Transaction))
                        {
                            List<OutBillInfo> cxOutList = new List<OutBillInfo>();
                            OutBill outBillObj = new OutBill();
                            foreach (string billNo in lstBillNoTemp)
                            {
                                // Each linked bill is loaded with its items within the transaction
                                // and then rewritten in memory as its own reversal.
                                OutBillInfo newOut = outBillObj.GetEntityByBillNo(billNo, true, transacWrap.Transaction);
                                // The bill total is negated so the reversal bill offsets the
                                // original one.
                                newOut.Bill_Amount = newOut.Bill_Amount * -1;

                                newOut.Register_Code = origItem.Operator_Code;
                                newOut.Register_Name = origItem.Operator_Name;
                                newOut.Register_Date = origItem.Operate_Date;
                                newOut.Checker_Code = origItem.Operator_Code;
                                newOut.Checker_Name = origItem.Operator_Name;
                                newOut.Check_Date = origItem.Operate_Date;
                                newOut.Remark = "交易流水号：" + origItem.BizNo;
                                newOut.Shop_Code = origItem.Shop_Code;
                                newOut.Shop_Name = origItem.Shop_Name;

                                // Item quantities and amounts are negated so that charging this
                                // bill offsets the stock movement of the original one.
                                foreach (BillItemInfo item in newOut.Items)
                                {
                                    item.Quantity = item.Quantity * -1;
                                    item.Amount = item.Amount * -1;
                                }
                                cxOutList.Add(newOut);
                            }
                            //插入新的出库单及其礼品赠送业务的数据库操作对象
                            BillNoHelper helper = new BillNoHelper();
                            OutBill outBill = new OutBill();
                            foreach (OutBillInfo item in cxOutList)
                            {
                                // Each reversal bill gets a fresh number and is charged in the
                                // same way as in Add; a false result puts its message in errorMsg,
                                // rolls back and returns false.
                                item.Bill_No = helper.GetNewBillNo(item.Shop_Code, "2", systemConfig, transacWrap.Transaction);
                                if (!outBill.ChargeItemOut(item, transacWrap.Transaction, out errorMsg))
                                {
                                    transacWrap.Rollback();
                                    return false;
                                }
                            }
                        }
                        //事务提交
                        transacWrap.Complete();
                        // Committing here keeps the new record, the canceled original and the
                        // reversal bills together.
                        return true;
                    }
                    catch (Exception)
                    {
                        //事务回滚
                        transacWrap.Rollback();
                        // Rolling back before rethrow undoes all writes, and the outer catch adds
                        // the CXBill prefix.
                        throw;
                    }
                    finally
                    {
                        transacWrap.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Early checks and lookups outside the transaction also land here, so every CXBill
                // exception reaches the caller with this prefix.
                throw new Exception(CODE_PATH + "GiftDonate.CXBill(...):" + ex.Message);
            }

        }
        #endregion

        #region 礼品赠送

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <param name="errorMsg">返回的错误信息,若无错误信息则返回null</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功true/失败false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Removes only the master row through the data layer; the result comes straight
                // from it.
                return giftDonateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="oldName">原名称</param>
        /// <param name="errorMsg">返回的错误信息,若无错误信息则返回null</param>
        /// <param name="args">参数列表</param>
        /// <returns>成功true/失败false</returns>
        public bool Update(GiftDonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when Shop_Name differs from oldName, so saving a record
                // with its own unchanged name does not fail against itself.
                if (entity.Shop_Name != oldName)    //当要更新为新的名称时
                {
                    // If another record already has the new Shop_Name, the update is refused with
                    // a message and no write takes place.
                    if (ExistsByName(entity.Shop_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的礼品赠送！";
                        return false;
                    }
                }

                // The return value of the data layer's update is passed straight back.
                return giftDonateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 指定的对象是否存在(通过RID值判断)
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <returns>存在true/不存在false</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Thin wrapper whose only added behavior is the prefixed error message.
                return giftDonateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 指定的对象是否存在(通过Name判断)
        /// </summary>
        /// <param name="shop_Name">名称</param>
        /// <returns>存在true/不存在false</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                // Checked by Update before a rename; the match is done by the data layer on
                // Shop_Name.
                return giftDonateObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据主键RID值获取指定的实体对象
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <returns>实体对象</returns>
        public GiftDonateInfo GetEntity(int rID)
        {
            try
            {
                // Returns the master record only; CXBill loads its items separately.
                return giftDonateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据业务编号获取实体对象,包含/不包含明细项
        /// </summary>
        /// <param name="bizNo">业务编码</param>
        /// <param name="loadItems">包含/不包含明细项</param>
        /// <returns>实体对象</returns>
        public GiftDonateInfo GetEntity(string bizNo, bool loadItems)
        {
            try
            {
                // Looks up the master record by BizNo first; the items are read only when
                // loadItems is true.
                GiftDonateInfo entity = giftDonateObj.GetEntity(bizNo);
                if (loadItems)
                {
                    List<GiftDonateItemInfo> listDetail = new List<GiftDonateItemInfo>();
                    // Item rows are found by the master's RID, so if the lookup yields null,
                    // reading RID throws and the error comes back with the GetEntity prefix.
                    DataTable dtbDetail = giftDonateDetailObj.GetDataList("MasterID=" + entity.RID.ToString(), "i.RID ASC");
                    GiftDonateItemInfo donateItemInfo;
                    foreach (DataRow dr in dtbDetail.Rows)
                    {
                        donateItemInfo = new GiftDonateItemInfo();

                        donateItemInfo.MasterID = Convert.ToInt32(dr["MasterID"]);
                        donateItemInfo.Item_Type = dr["Item_Type"].ToString();
                        donateItemInfo.Item_Code = dr["Item_Code"].ToString();
                        donateItemInfo.Item_Name = dr["Item_Name"].ToString();
                        donateItemInfo.Unit = dr["Unit"].ToString();
                        donateItemInfo.Price = Convert.ToDecimal(dr["Price"]);
                        donateItemInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
                        donateItemInfo.Amount = Convert.ToDecimal(dr["Amount"]);

                        // Items are added in RID order, the order in which they were inserted.
                        listDetail.Add(donateItemInfo);
                    }
                    entity.DonateItems = listDetail;

                }
                // Without loadItems the returned entity's items are whatever the data layer set.
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据业务编码获取实体对象
        /// </summary>
        /// <param name="bizNo">业务编码</param>
        /// <returns>对象实体</returns>
        public GiftDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Always skips loading items; an error from GetEntity is wrapped twice, so its
                // message carries both prefixes.
                return GetEntity(bizNo, false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的GiftDonateInfo数据列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order are passed as raw SQL fragments without WHERE or ORDER BY.
                return giftDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的GiftDonateInfo数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">显示行数</param>
        /// <param name="sqlFilter">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is left to the data layer, with the same filter and order fragments as
                // the unpaged call.
                return giftDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts master rows that match the filter, which suits the paged list above.
                return giftDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的礼品赠送数据列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public List<GiftDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = giftDonateObj.GetDataList(sqlCondition, orderBy);
                // Rows are mapped to entities by ConvertDataTableToEntityList, so only the columns
                // it knows are filled and items are never loaded.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的礼品赠送数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">显示行数</param>
        /// <param name="sqlFilter">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public List<GiftDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = giftDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same mapping as the unpaged GetList, applied to one page of rows.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable数据结果集转换为实体对象列表
        /// </summary>
        /// <param name="dtb">DataTable数据结果集</param>
        /// <returns>实体对象</returns>
        private List<GiftDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null.
            List<GiftDonateInfo> entityList = new List<GiftDonateInfo>();
            GiftDonateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftDonateInfo();
                DataRow dr = dtb.Rows[i];
                // Each column is copied only when it is not DBNull, so a null column leaves that
                // property at the default GiftDonateInfo gives it; every column named here must
                // exist in the table or the indexer throws.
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
                if (dr["Donate_Type"] != DBNull.Value)
                {
                    entity.Donate_Type = dr["Donate_Type"].ToString();
                }
                if (dr["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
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
                if (dr["Customer_Type"] != DBNull.Value)
                {
                    entity.Customer_Type = dr["Customer_Type"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    // Operate_Date is the only value parsed as a date and RID the only one parsed
                    // as an integer; the rest are copied as strings.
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
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }

                // DonateItems is not filled here; callers needing items read them with
                // GetDonateGiftItems or GetEntity with loadItems.
                entityList.Add(entity);
            }
            // Rows keep the order the query returned.
            return entityList;
        }
        

        /// <param name="masterID">GiftDonate主键RID的值</param>
        /// <param name="sqlFilter">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public DataTable GetDonateGiftItems(int masterID, string sqlFilter, string orderBy)
        {
            try
            {
                // With no filter, the query is limited to the master alone; for example masterID 5
                // gives MasterID=5.
                if (String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    // A given filter is kept and joined with the master condition; for example
                    // Item_Type='1' with masterID 5 becomes Item_Type='1' AND MasterID='5'.
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";

                }

                // Item rows come from the item data-access object rather than the master one.
                return giftDonateDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDonateGiftItems(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取单笔订单详细项信息
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">显示行数</param>
        /// <param name="sqlFilter">过滤条件，不需要where</param>
        /// <param name="orderBy">排序方式，不需要order by</param>
        /// <returns>查询结果集</returns>
        public DataTable GetDonateItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged read over the item rows, with raw SQL fragments for filter and order.
                return giftDonateDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Counts item rows that match the filter, paired with the paged item query above.
        /// </summary>
        public int GetDonateItemDataListCnt(string sqlFilter)
        {
            try
            {
                // The count comes straight from the item data layer; errors get the same prefix
                // style as the paged item query.
                return giftDonateDetailObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
    }


}
