/*
 * Records goods donations, reverses them with counter-bills, and reads donation masters and their
 * items. Add and CXBill each work inside one TransactionWrapper: the master row goes through
 * donateObj, item rows go through donateItemObj, out bills are issued for auto stock-managed
 * products, and, when the customer type is Member, the member's charge-item quantities and total
 * received amount are adjusted. CXBill finds the out bills that Add linked under the original
 * business number and issues negated copies of them. The remaining public methods pass straight to
 * the two data-access objects and rewrap any exception message with CODE_PATH.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    /// <summary>
    /// 商品赠送业务类
    /// </summary>
    public class Donate
    {
        /// <summary>
        /// Put at the front of every rethrown message, followed by a class and method label, so
        /// callers can see which wrapper a wrapped error passed through.
        /// </summary>
        private const string CODE_PATH = "Core.Donate.";
        /// <summary>
        /// Data access for donation master rows: inserts, status and reversal-number updates, and
        /// master queries.
        /// </summary>
        private DataAccess.Goods.Donate donateObj;
        /// <summary>
        /// Data access for donation item rows, which point to their master row through MasterID.
        /// </summary>
        private DataAccess.Goods.DonateItem donateItemObj;

        public Donate()
        {
            // Both objects are created once here and reused by every call on this instance. Add
            // and CXBill pass them the open transaction, and the query methods call them without
            // one.
            donateObj = new DataAccess.Goods.Donate();
            donateItemObj = new DataAccess.Goods.DonateItem();
        }

        #region 商品赠送业务 ++ Add(...)
        /// <summary>
        /// 商品赠送业务
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="bizNo"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(DonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            //初始化输出参数
            bizNo = null;
            errorMsg = null;
            
            // DonateItems must not be null, because it is enumerated without a check. When any
            // auto stock-managed product is present, systemConfig.BizConfigInfo.Item_Count_PerBill
            // must be above zero. Every thrown failure, including one from bill-number generation
            // before the transaction opens, leaves the outer catch as a new Exception whose
            // message starts with CODE_PATH.
            try
            {
                //生成业务单号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.CHARGEITEM_DONATE, systemConfig);

                //添加记录
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // The business number is generated before the transaction and only written
                    // onto the entity. Its sequence is updated near the end through
                    // UpdateSequenceNo on the same transaction, so that update is rolled back
                    // together with everything else if a later step fails.
                    try
                    {
                        //开启数据库连接，启动事务
                        transWrapper.BeginTrans();

                        //插入记录
                        int insertedPKValue = 0;
                        // Insert reports success and the new primary key separately, and both are
                        // checked. A key of 0 counts as a failed insert, because the item rows
                        // would otherwise be saved with MasterID 0.
                        if (!donateObj.Insert(entity, transWrapper.Transaction, out insertedPKValue))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        if (insertedPKValue == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }

                        // bizNo is filled once the master row exists. If a later out bill is
                        // refused and the method returns false, the caller still receives this
                        // number along with the error message.
                        bizNo = entity.BizNo;

                        // Each item row gets the new master id before it is inserted, so the items
                        // are saved under this donation.
                        foreach (DonateItemInfo item in entity.DonateItems)
                        {
                            item.MasterID = insertedPKValue;
                            donateItemObj.Insert(item, transWrapper.Transaction);
                        }

                        //组建项目代码查询条件
                        List<string> items = new List<string>();
                        // Builds a quoted IN list from the item codes. Any single quote is
                        // doubled, so a code A'B becomes 'A''B', and a null code becomes ''. A
                        // code that appears on several items is listed once for each item.
                        foreach (DonateItemInfo item in entity.DonateItems)
                        {
                            items.Add("'" + (item.Item_Code ?? string.Empty).Replace("'", "''") + "'");
                        }
                        string uniqueItemCodes = string.Join(",", items.ToArray());
                        string filter = "Item_Code IN (" + uniqueItemCodes + ")";
                        // The charge-item dictionary is read on the open transaction. Its
                        // Is_Auto_StockManage column decides, in the loop below, which product
                        // items need an out bill.
                        DataTable dtChargeItemDicts = (new ChargeItemDict()).GetDataList(filter, "RID ASC", transWrapper.Transaction);
                        
                        //逐项判断哪些项目是由商品表示的
                        List<BillItemInfo> autoStockManagedProductItems = new List<BillItemInfo>();
                        // billItem and amount carry across iterations. amount ends as the total of
                        // Price × Quantity over the auto stock-managed product items only, and it
                        // becomes the out bill's Bill_Amount.
                        BillItemInfo billItem = null;
                        decimal amount = 0;
                        for (int i = 0; i < entity.DonateItems.Count; i++)
                        {
                            // Stays empty when the dictionary has no row for the item code, so
                            // such an item is never treated as auto stock-managed.
                            string isAutoStockManage = string.Empty;

                            //获取项目数据
                            string item_Type = entity.DonateItems[i].Item_Type;
                            string item_Category = entity.DonateItems[i].Item_Category;
                            string item_Name = entity.DonateItems[i].Item_Name;
                            string item_Code = entity.DonateItems[i].Item_Code;
                            string unit = entity.DonateItems[i].Unit;
                            decimal price = entity.DonateItems[i].Price;
                            decimal quantity = entity.DonateItems[i].Quantity;
                            decimal itemAmount = entity.DonateItems[i].Amount;

                            if (dtChargeItemDicts != null && dtChargeItemDicts.Rows.Count > 0)
                            {
                                // DataTable.Select uses the same quote doubling. When one code
                                // matches several dictionary rows, only the first row's flag is
                                // used.
                                DataRow[] rows = dtChargeItemDicts.Select("Item_Code='" + (item_Code ?? string.Empty).Replace("'", "''") + "'");
                                if (rows != null && rows.Length > 0)
                                {
                                    isAutoStockManage = rows[0]["Is_Auto_StockManage"].ToString();
                                }
                            }

                            // Both enum values are compared as their numeric strings from
                            // ToString("d"), so the stored Item_Type and Is_Auto_StockManage must
                            // hold exactly those digits. Service items, and products without the
                            // flag, get no out bill and only affect the member account below.
                            if (item_Type == ChargeItemType.Product.ToString("d") && isAutoStockManage == GiftAutoStockManage.Yes.ToString("d"))
                            {
                                billItem = new BillItemInfo();
                                billItem.Item_Type = item_Type;
                                billItem.Item_Category = item_Category;
                                billItem.Item_Name = item_Name;
                                billItem.Item_Code = item_Code;
                                billItem.Unit = unit;
                                billItem.Price = price;
                                billItem.Quantity = quantity;
                                // Amount is recomputed as Price × Quantity instead of being copied
                                // from the donation item. For price 12.50 and quantity 2, the
                                // out-bill line carries 25.00 whatever the item's stored Amount
                                // is.
                                billItem.Amount = billItem.Price * billItem.Quantity;
                                amount += billItem.Amount;

                                autoStockManagedProductItems.Add(billItem);
                            }
                        }

                        //如果有自动库存管理的商品项目，生成出库单
                        if (autoStockManagedProductItems.Count > 0)
                        {
                            //赠送出库单
                            OutBillInfo outBillInfo = new OutBillInfo();
                            outBillInfo.Bill_No = string.Empty; //单据号由存储过程生成
                            outBillInfo.In_Bill_No = "";
                            outBillInfo.Storage_Code = "";
                            outBillInfo.Storage_Name = "";
                            outBillInfo.Out_Class_Code = ChargeItemOutClass.赠送出库_Code; //出库类型代码
                            outBillInfo.Out_Class_Name = "赠送出库"; //出库类型名称
                            outBillInfo.Receiver_Code = entity.MemberID; //领用人（会员）代码
                            outBillInfo.Receiver_Name = entity.Name; //领用人（会员）名称
                            outBillInfo.Receiver_Type = "2"; //领用人类型
                            outBillInfo.Register_Code = entity.Operator_Code;
                            outBillInfo.Register_Name = entity.Operator_Name;
                            // The register and check fields both take the operator and the operate
                            // date, and Status is set to Checked, so each out bill is created
                            // already checked.
                            outBillInfo.Register_Date = entity.Operate_Date;
                            outBillInfo.Checker_Code = entity.Operator_Code;
                            outBillInfo.Checker_Name = entity.Operator_Name;
                            outBillInfo.Check_Date = entity.Operate_Date;
                            outBillInfo.Bill_Amount = amount; //总金额
                            outBillInfo.Print_Count = 0;
                            outBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                            outBillInfo.Status = ChargeItemBillStatus.Checked.ToString("d");
                            // The remark carries the donation's business number, which ties the
                            // out bill to this donation in text as well as through the link rows
                            // written below.
                            outBillInfo.Remark = "赠送单号：" + entity.BizNo;
                            outBillInfo.Shop_Code = entity.Shop_Code;
                            outBillInfo.Shop_Name = entity.Shop_Name;
                            // This combined bill holds every auto stock-managed line. It only
                            // serves as a template for the split bills and is never saved itself.
                            outBillInfo.Items = autoStockManagedProductItems;
                            //拆单
                            List<OutBillInfo> outBillInfoList = new List<OutBillInfo>();
                            // Must be positive. A value of zero makes the % and / on the next line
                            // throw DivideByZeroException, which the outer catch rewraps.
                            int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            // Ceiling division. For 7 lines at 3 per bill, 7 % 3 = 1, so the count
                            // is 7 / 3 + 1 = 3 bills. For 6 lines, 6 % 3 = 0 and the count is 6 /
                            // 3 = 2 bills.
                            int cnt = outBillInfo.Items.Count % itemCountPerBill == 0 ? outBillInfo.Items.Count / itemCountPerBill : outBillInfo.Items.Count / itemCountPerBill + 1;
                            // index walks the template's lines once across all the split bills, so
                            // every line lands in exactly one bill and in its original order.
                            int index = 0;
                            for (int i = 0; i < cnt; i++)
                            {
                                // Each split bill starts from a Clone(false) copy of the template
                                // header and then receives its own slice of cloned lines.
                                OutBillInfo rowObj = outBillInfo.Clone(false);
                                for (int j = 0; j < itemCountPerBill; j++)
                                {
                                    // The guard lets the last bill take fewer lines. With 7 lines
                                    // at 3 per bill, the third pass adds only index 6 and skips j
                                    // = 1 and j = 2.
                                    if (index < outBillInfo.Items.Count)
                                    {
                                        BillItemInfo rowDtlObj = outBillInfo.Items[index].Clone();
                                        rowObj.Items.Add(rowDtlObj);
                                        ++index;
                                    }
                                }
                                // All split bills are queued first; numbering and saving happen in
                                // the next loop, so any refusal there occurs before any link row
                                // is written.
                                outBillInfoList.Add(rowObj);
                            }

                            // Each split bill gets its own out-bill number from BillNoHelper on
                            // the open transaction, replacing the empty Bill_No copied from the
                            // template.
                            BillNoHelper billNoHelper = new BillNoHelper(); 
                            OutBill outBillObj = new OutBill();
                            foreach (OutBillInfo item in outBillInfoList)
                            {
                                //生成出库单据单号
                                item.Bill_No = billNoHelper.GetNewBillNo(item.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, transWrapper.Transaction);
                                //生成出库单
                                if (!outBillObj.ChargeItemOut(item, transWrapper.Transaction, out errorMsg))
                                {
                                    // When ChargeItemOut refuses a bill, the method rolls back and
                                    // returns false with ChargeItemOut's message in errorMsg,
                                    // instead of throwing like the other failures. The finally
                                    // block still disposes the wrapper.
                                    transWrapper.Rollback();
                                    return false;
                                }
                            }

                            // Link rows are written only after every out bill has been created.
                            // Each row pairs the donation's business number with one out-bill
                            // number under type code "1", and CXBill reads them back with the same
                            // code to find the bills it must reverse.
                            foreach (OutBillInfo item in outBillInfoList)
                            {
                                //生成赠送业务与商品出库单的对应关系
                                bool result = (new ChargeItemOutHelper()).InsertChargeItemOutBill("1", entity.BizNo, item.Bill_No, transWrapper.Transaction);
                                // A link row that cannot be written throws, which rolls back the
                                // out bills already created in this transaction.
                                if (!result)
                                {
                                    throw new Exception("创建赠送业务与商品出库单的对照关系！");
                                }
                            }
                        }

                        //如果赠送对象是会员，则更新会员账户
                        if (entity.Customer_Type == CustomerType.Member.ToString("d"))
                        {
                            // sumAmount adds the donation items' own Amount values, not Price ×
                            // Quantity, and it covers every item type. It is applied once, after
                            // the loop, to the member's total received amount.
                            decimal sumAmount = 0.0M;
                            MemberChargeItem memberChargeItemObj = new MemberChargeItem();
                            MemberChargeItemInfo memberChargeItemEntity = null;
                            foreach (DonateItemInfo item in entity.DonateItems)
                            {
                                sumAmount += item.Amount;

                                // The quantity update is tried first against the member's account
                                // for this item code. When it reports false, a new account row is
                                // added that holds the donated quantity with a consumed quantity
                                // of 0.
                                bool result = memberChargeItemObj.UpdateDonateQuantity(entity.MemberID, item.Item_Code, item.Quantity, transWrapper.Transaction);
                                if (!result)
                                {
                                    memberChargeItemEntity = new MemberChargeItemInfo();
                                    memberChargeItemEntity.MemberID = entity.MemberID;
                                    memberChargeItemEntity.Item_Type = item.Item_Type;
                                    memberChargeItemEntity.Item_Code = item.Item_Code;
                                    memberChargeItemEntity.Item_Name = item.Item_Name;
                                    memberChargeItemEntity.Unit = item.Unit;
                                    memberChargeItemEntity.Quantity = item.Quantity;
                                    memberChargeItemEntity.Consumed_Quantity = 0;
                                    if (!memberChargeItemObj.Add(memberChargeItemEntity, transWrapper.Transaction, out errorMsg))
                                    {
                                        return false;
                                    }
                                }
                            }

                            Member member = new Member();
                            // Called once with the loop's sum, so items with amounts 30 and 45 are
                            // passed as a single amount of 75.
                            if (!member.UpdateTotalBeDonatedAmount(entity.MemberID, sumAmount, transWrapper.Transaction))
                            {
                                throw new Exception("更新会员累计受赠金额失败！");
                            }
                        }

                        // The last write before commit. It updates the sequence behind the number
                        // generated at the start, on the same transaction, so it is only kept when
                        // every step above has succeeded.
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.CHARGEITEM_DONATE, transWrapper.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }

                        //提交事务
                        transWrapper.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception rolls back here and is rethrown to the outer catch, which
                        // replaces it with a new Exception carrying only the message prefixed with
                        // CODE_PATH.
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
                throw new Exception(CODE_PATH + "Donate.Add(...):" + ex.Message);
            }
        } 
        #endregion

        #region 商品赠送业务 ++ DonateCX(...)
        /// <summary>
        /// 商品赠送业务,冲红方式
        /// (2012/4/17作废)
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="bizNo"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool DonateCX(DonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // Every call throws at once; no argument is read.
            throw new Exception("该方法已作废！");
        }  
        #endregion

        #region 商品赠送业务 ++ CXBill(...)
        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="key"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="shopCode"></param>
        /// <param name="reason"></param>
        /// <param name="systemConfig"></param>
        /// <param name="cxBillNo"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, 
            out string cxBillNo, out string errorMsg, params object[] args)
        {
            //初始化输出参数
            cxBillNo = null;
            errorMsg = null;
            
            // Reverses a donation. It checks the original bill, builds a counter-bill with negated
            // items, marks the original Canceled and points it at the counter-bill, and negates
            // any linked out bills and member quantities, all in one transaction. Validation
            // failures return false with errorMsg set, and failures inside the transaction mostly
            // throw.
            try
            {
                //step1 获取原单信息
                DonateInfo entity = this.GetEntity(key);
                // A missing key can come back as null or as an entity whose RID is 0, and both are
                // treated as not found.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";

                    return false;
                }

                // A bill that is already Canceled cannot be reversed again.
                if (entity.Bill_Status == BillStatus.Canceled.ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";

                    return false;
                }

                // Only the shop that issued the bill may reverse it. The codes are compared with
                // string !=, which is an exact, case-sensitive match.
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";

                    return false;
                }

                //获取目标会员的服务类项目账户余额信息，比较其中每条账户记录的已经消耗数量，消耗数量都为0才允许撤单
                MemberChargeItem memberChargeItemObj = new MemberChargeItem();
                DataTable dtMemberChargeItems = null;

                // The member's service-item accounts with Quantity > 0 are loaded only for member
                // bills, with MemberID quote-doubled. For other customers dtMemberChargeItems
                // stays null, and the loop below only reads it under the same member condition.
                if (entity.Customer_Type == CustomerType.Member.ToString("d"))
                {
                    dtMemberChargeItems = memberChargeItemObj.GetDataList("MemberID='" + (entity.MemberID ?? string.Empty).Replace("'", "''") + "' AND Item_Type='" + ChargeItemType.ServiceItem.ToString("d") + "' AND Quantity>0", "RID ASC");
                }

                List<DonateItemInfo> items = new List<DonateItemInfo>();
                List<string> objectServiceItems = new List<string>();

                // The original items are read fresh by MasterID and copied into new DonateItemInfo
                // objects, which become the counter-bill's items.
                DataTable dtTemp = donateItemObj.GetDataList("MasterID=" + entity.RID.ToString(), "i.RID ASC");
                foreach (DataRow row in dtTemp.Rows)
                {
                    string item_Type = row["Item_Type"].ToString();
                    string item_Code = row["Item_Code"].ToString();
                    string item_Name = row["Item_Name"].ToString();
                    decimal quantity = Convert.ToDecimal(row["Quantity"]);

                    DonateItemInfo donateItem = new DonateItemInfo();
                    donateItem.MasterID = Convert.ToInt32(row["MasterID"]);
                    donateItem.Item_Type = row["Item_Type"].ToString();
                    donateItem.Item_Code = row["Item_Code"].ToString();
                    donateItem.Item_Name = row["Item_Name"].ToString();
                    donateItem.Unit = row["Unit"].ToString();
                    donateItem.Price = Convert.ToDecimal(row["Price"]);
                    donateItem.Quantity = Convert.ToDecimal(row["Quantity"]);
                    donateItem.Amount = Convert.ToDecimal(row["Amount"]);

                    items.Add(donateItem);

                    // A donated service item blocks the reversal unless the member holds an
                    // account row with the same item code and a consumed quantity of exactly 0.
                    // Any one such row is enough.
                    if (entity.Customer_Type == CustomerType.Member.ToString("d") && item_Type == ChargeItemType.ServiceItem.ToString("d"))
                    {
                        //判断目标会员是否拥有该项服务及恰当的可消费数量
                        bool isSufficient = false;
                        foreach (DataRow objRow in dtMemberChargeItems.Rows)
                        {
                            string objItemCode = objRow["Item_Code"].ToString();
                            decimal objQuantity = Convert.ToDecimal(objRow["Quantity"]);
                            decimal objConsumed = Convert.ToDecimal(objRow["Consumed_Quantity"]);
                            
                            if (item_Code == objItemCode && objConsumed == 0)
                            {
                                isSufficient = true;
                                break;
                            }
                        }

                        // The names of blocking items are collected so the error message lists all
                        // of them at once, joined with commas, for example "Massage,Facial".
                        if (!isSufficient)
                        {
                            objectServiceItems.Add(item_Name);
                        }
                    }
                }

                if (entity.Customer_Type == CustomerType.Member.ToString("d") && objectServiceItems.Count > 0)
                {
                    string consumedItemNames = string.Join(",", objectServiceItems.ToArray());
                    errorMsg = "赠送给会员的服务项目（" + consumedItemNames + "）已经消费，无法撤单！";

                    return false;
                }

                entity.DonateItems = items;
                entity.Bill_Status = BillStatus.Normal.ToString("d"); //与冲红单不同，冲红单应该是“作废”状态, 当被冲红时才更改为“已冲红”状态
                entity.Bill_Type = BillType.CXBill.ToString("d");
                // The counter-bill takes the current time and the reversing operator, and the
                // reason text replaces the original remark.
                entity.Operate_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // The original business number is kept in BCX_BizNo. It is also the key used later
                // to find the linked out bills.
                entity.BCX_BizNo = entity.BizNo;
                // The counter-bill number swaps prefixes. With NormalBillNo_Prefix "ZS" and
                // CXBillNo_Prefix "CX", "ZS00123" becomes "CX00123". Only the prefix length is
                // used, not its text, and a number shorter than the normal prefix makes Remove
                // throw, which the outer catch rewraps.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                cxBillNo = entity.BizNo;

                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        //开启数据库连接，启动事务
                        transWrapper.BeginTrans();

                        int insertedPKValue = 0;
                        //插入冲红单
                        if (!donateObj.Insert(entity, transWrapper.Transaction, out insertedPKValue))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // As in Add, a key of 0 counts as a failed insert.
                        if (insertedPKValue == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // The original row is marked Canceled and given the counter-bill number on
                        // the same transaction as the counter-bill insert, so a rollback undoes
                        // all three writes together.
                        if (!donateObj.UpdateBillStatus(key, BillStatus.Canceled.ToString("d"), transWrapper.Transaction))
                        {
                            throw new Exception("更新原单据状态失败！");
                        }
                        if (!donateObj.UpdateCXBizNo(key, entity.BizNo, transWrapper.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }
                        foreach (DonateItemInfo item in entity.DonateItems)
                        {
                            // Item rows are negated in place and attached to the counter-bill, so
                            // quantity 3 and amount 90 are stored as -3 and -90. The same negated
                            // values feed the member account updates below.
                            item.Quantity *= -1;
                            item.Amount *= -1;
                            item.MasterID = insertedPKValue;
                            donateItemObj.Insert(item, transWrapper.Transaction);
                        }

                        //生成对应的出库退货单
                        List<string> lstOutBillNos = null;
                        ChargeItemOutHelper chargeItemOutHelper = new ChargeItemOutHelper();
                        // Finds the out bills that Add linked under type code "1" and the original
                        // number. When none were linked, for example because the donation had no
                        // auto stock-managed product, no stock reversal is issued.
                        bool found = chargeItemOutHelper.TryGetOutBillNos("1", entity.BCX_BizNo, out lstOutBillNos, transWrapper.Transaction);
                        if (found)
                        {
                            OutBillInfo currRowObj = null;
                            List<OutBillInfo> outBillInfoList = new List<OutBillInfo>();
                            OutBill outBillObj = new OutBill();
                            foreach (string outBillNo in lstOutBillNos)
                            {
                                // Each linked out bill is loaded and turned into a reversal.
                                // Bill_Amount and every line's Quantity and Amount are negated, so
                                // a line of 2 × 10 = 20 becomes -2 and -20. The register and check
                                // fields take the current operator, and the remark names the
                                // counter-bill number.
                                currRowObj = outBillObj.GetEntityByBillNo(outBillNo, true, transWrapper.Transaction);
                                currRowObj.Bill_Amount *= -1;
                                currRowObj.Register_Code = entity.Operator_Code;
                                currRowObj.Register_Name = entity.Operator_Name;
                                currRowObj.Register_Date = entity.Operate_Date;
                                currRowObj.Checker_Code = entity.Operator_Code;
                                currRowObj.Checker_Name = entity.Operator_Name;
                                currRowObj.Check_Date = entity.Operate_Date;
                                currRowObj.Remark = "赠送单号：" + entity.BizNo;
                                currRowObj.Shop_Code = entity.Shop_Code;
                                currRowObj.Shop_Name = entity.Shop_Name;
                                foreach (BillItemInfo billItem in currRowObj.Items)
                                {
                                    billItem.Quantity *= -1;
                                    billItem.Amount *= -1;
                                }
                                outBillInfoList.Add(currRowObj);
                            }

                            //生成退货出库单
                            BillNoHelper billNoHelper = new BillNoHelper();
                            // Each reversal bill gets a fresh out-bill number before
                            // ChargeItemOut, replacing the number it was loaded under.
                            foreach (OutBillInfo item in outBillInfoList)
                            {
                                //生成退货出库单单号
                                item.Bill_No = billNoHelper.GetNewBillNo(item.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, transWrapper.Transaction);
                                //生成商品销售出库单
                                if (!outBillObj.ChargeItemOut(item, transWrapper.Transaction, out errorMsg))
                                {
                                    // As in Add, a refused out bill rolls back and returns false
                                    // with ChargeItemOut's message. cxBillNo has already been set
                                    // by this point.
                                    transWrapper.Rollback();
                                    return false;
                                }
                            }
                        }

                        //如果赠送对象是会员，则冲销会员账户
                        if (entity.Customer_Type == CustomerType.Member.ToString("d"))
                        {
                            // The quantities and amounts here are the negated ones, so items with
                            // amounts 90 and 60 give a sumAmount of -150, and each quantity update
                            // receives a negative quantity. Unlike Add, a false result throws here
                            // instead of adding a new account row.
                            decimal sumAmount = 0.0M;
                            foreach (DonateItemInfo item in entity.DonateItems)
                            {
                                sumAmount += item.Amount;

                                bool result = memberChargeItemObj.UpdateDonateQuantity(entity.MemberID, item.Item_Code, item.Quantity, transWrapper.Transaction);
                                if (!result)
                                {
                                    throw new Exception("更新" + item.Item_Name + "的赠送数量失败！");
                                }
                            }

                            Member member = new Member();
                            // The member's total received amount is updated with the negative sum,
                            // the counterpart of the positive sum Add passes for the same items.
                            if (!member.UpdateTotalBeDonatedAmount(entity.MemberID, sumAmount, transWrapper.Transaction))
                            {
                                throw new Exception("更新会员累计受赠金额失败！");
                            }
                        }

                        //提交事务
                        transWrapper.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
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
                // Failures before the transaction opens are rewrapped here as well, including
                // those from GetEntity, the item query and the prefix swap.
                throw new Exception(CODE_PATH + "Donate.Add(...):" + ex.Message);
            }
        } 
        #endregion

        #region 商品赠送业务 ++ Delete(...)
        /// <summary>
        /// 删除商品赠送单
        /// </summary>
        /// <param name="rID">RID</param>
        /// <param name="errorMsg">出错消息</param>
        /// <param name="args"></param>
        /// <returns>操作结果</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            //初始化输出参数
            errorMsg = null;

            // Hands the RID straight to the master data-access object and returns its result. No
            // bill status is checked here, and errorMsg is always left null.
            try
            {
                return donateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.Delete(...):" + ex.Message);
            }
        } 
        #endregion

        #region 商品赠送业务 ++ Update(...)
        /// <summary>
        /// 更新商品赠送单
        /// </summary>
        /// <param name="entity">商品赠送单</param>
        /// <param name="oldName">原名称</param>
        /// <param name="errorMsg">出错消息</param>
        /// <param name="args"></param>
        /// <returns>操作结果</returns>
        public bool Update(DonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            //初始化输出参数
            errorMsg = null;

            // The duplicate check runs only when Shop_Name differs from oldName, so saving with an
            // unchanged name never clashes with the record itself. A clash returns false with
            // errorMsg set instead of throwing.
            try
            {
                //名称相同则认为创建不成功
                if (entity.Shop_Name != oldName && ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的商品赠送！";
                    return false;
                }

                return donateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.Update(...):" + ex.Message);
            }
        } 
        #endregion

        #region 商品赠送业务 ++ 数据查询方法
        /// <summary>
        /// 根据Key查询单据是否存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // This wrapper, like the other query wrappers below, passes the call through and
                // rethrows any exception as a new Exception. Its message is CODE_PATH, a method
                // label and the original message, and the original exception object is not
                // attached.
                return donateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称查询是否存在
        /// </summary>
        /// <param name="shop_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                return donateObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public DonateInfo GetEntity(int rID)
        {
            try
            {
                return donateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取对象实体
        /// </summary>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        public DonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return donateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件表达式(不带WHERE)</param>
        /// <returns>商品赠送单数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return donateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件表达式(不带WHERE)</param>
        /// <returns>商品赠送单数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return donateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送记录数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件表达式(不带WHERE)</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return donateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送对象列表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<DonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Loads the same rows as GetDataList and maps them to DonateInfo objects.
                DataTable dtbResult = donateObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送对列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<DonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbResult = donateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转化为对象实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<DonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Maps fourteen master columns onto a new DonateInfo for each row. A DBNull value
            // leaves that property at its default, and the entity's item list is not loaded. The
            // table must contain every one of these columns, because indexing a missing column
            // throws ArgumentException.
            List<DonateInfo> resultList = new List<DonateInfo>();
            DonateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new DonateInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = row["Shop_Name"].ToString();
                }
                if (row["Donate_Type"] != DBNull.Value)
                {
                    entity.Donate_Type = row["Donate_Type"].ToString();
                }
                if (row["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = row["BizNo"].ToString();
                }
                if (row["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = row["CardNo"].ToString();
                }
                if (row["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = row["MemberID"].ToString();
                }
                if (row["Name"] != DBNull.Value)
                {
                    entity.Name = row["Name"].ToString();
                }
                if (row["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = row["MobileNo"].ToString();
                }
                if (row["Customer_Type"] != DBNull.Value)
                {
                    entity.Customer_Type = row["Customer_Type"].ToString();
                }
                if (row["Operate_Date"] != DBNull.Value)
                {
                    // Goes through Convert.ToDateTime, so a value in this column that cannot be
                    // read as a date throws, and the wrapping caller rewraps it.
                    entity.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    entity.Remark = row["Remark"].ToString();
                }
                resultList.Add(entity);
            }

            return resultList;
        }

        /// <summary>
        /// 获取商品赠送的收费项目列表
        /// </summary>
        /// <param name="masterID">主单RID</param>
        /// <param name="sqlFilter">SQL查询条件表达式(不带WHERE)</param>
        /// <param name="orderBy"></param>
        /// <returns>项目数据集</returns>
        public DataTable GetDonateChargeItems(int masterID, string sqlFilter, string orderBy)
        {
            try
            {
                // For masterID 15 with no filter, the condition is just "MasterID=15". With a
                // filter F it becomes "F AND MasterID='15'", so the id is quoted only in that
                // branch.
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";
                }

                return donateItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetDonateChargeItems(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得商品明细数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDonateItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return donateItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得商品明细总记录
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDonateItemDataListCnt(string sqlFilter)
        {
            try
            {
                return donateItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetDonateItemDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品赠送的总金额
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="totalDonateAmount"></param>
        public void GetTotalDonateAmount(string sqlFilter, out decimal totalDonateAmount)
        {
            try
            {
                // The total comes back through the out parameter from the item data-access object.
                // On an exception it is rethrown wrapped with CODE_PATH, and the caller never gets
                // to read the value.
                donateItemObj.GetTotalDonateAmount(sqlFilter, out totalDonateAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetTotalDonateAmount(...):" + ex.Message);
            }
        } 
        #endregion
    }
}
