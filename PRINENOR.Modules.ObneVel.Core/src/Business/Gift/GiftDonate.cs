/*
 * Business logic for gift donation bills. Add saves a donation and its item rows; for items
 * flagged for automatic stock handling it also creates checked outbound bills, split by a
 * configured item count, in the same transaction. CXBill reverses a donation. It inserts a negated
 * copy under a cancellation number, marks the original bill canceled and issues negated copies of
 * the outbound bills linked to it. Both methods do all their writes through one TransactionWrapper
 * and roll back on an exception or on a failed ChargeItemOut. The other methods pass queries to
 * the header and item data-access objects and rewrap errors with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Gift;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 业务逻辑类赠送单GiftDonate
    /// </summary>
    public class GiftDonate
    {
        private const string CODE_PATH = "Core.GiftDonate.";

        /// <summary>
        /// Header table access; item rows go through giftDonateDetailObj. The constructor creates
        /// both once per instance.
        /// </summary>
        private DataAccess.Gift.GiftDonate giftDonateObj;
        private DataAccess.Gift.GiftDonateItem giftDonateDetailObj;

        public GiftDonate()
        {
            giftDonateObj = new DataAccess.Gift.GiftDonate();
            giftDonateDetailObj = new DataAccess.Gift.GiftDonateItem();
        }
        #region 业务逻辑操作

        /// <summary>
        /// 新增礼品赠送单,并自动生成相应的赠送类出库单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="bizNo">赠送单单据编号（输出参数）</param>
        /// <param name="errorMsg"></param>
        /// <param name="args">变参列表</param>
        /// <returns>成功返回true否则false</returns>
        public bool Add(GiftDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // bizNo stays null unless the header insert succeeds; it is set before any item or
            // outbound-bill write, so after a later failure it can hold a number that was rolled
            // back.
            bizNo = null;
            errorMsg = null;
            try
            {
                //①生成本次业务的单据编号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.GIFT_DONATE, systemConfig);

                // The number is generated before the transaction opens. Its sequence update runs
                // at step ④ on tran.Transaction, so it belongs to the same transaction as the
                // inserts.
                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();
                        //②插入赠送单主表数据
                        int recordID = 0;
                        if (!this.giftDonateObj.Insert(entity, tran.Transaction, out recordID))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // A zero recordID also counts as a failed insert, because every item row
                        // below needs the new header ID as its MasterID.
                        if (recordID == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        bizNo = entity.BizNo;

                        //②插入赠送单明细表数据
                        foreach (GiftDonateItemInfo detailEntity in entity.DonateItems)
                        {
                            // Each item row is linked to the header just inserted and written
                            // inside the same transaction.
                            detailEntity.MasterID = recordID;
                            //②插入赠送单明细数据
                            this.giftDonateDetailObj.Insert(detailEntity, tran.Transaction);
                        }

                        //③如果赠送中有需要需要进行自动出库，则创建赠送类出库单
                        //③1根据赠送品项编码，获取<自动出出库>值为1的品项编码
                        List<string> codeList = new List<string>();
                        foreach (GiftDonateItemInfo info in entity.DonateItems)
                        {
                            // Each code is quoted with its single quotes doubled, and a null code
                            // becomes ''. For codes 10001 and 10002 this gives Item_Code IN
                            // ('10001','10002').
                            codeList.Add("'" + (info.Item_Code ?? string.Empty).Replace("'", "''") + "'");//添加""将其加入自动转换为字符串
                        }
                        string strCodes = string.Join(",", codeList.ToArray());
                        string filter = "Item_Code IN (" + strCodes + ")";
                        // This read passes tran.Transaction, so it runs in the same transaction as
                        // the header and item inserts.
                        DataTable dtbInfosel = new GiftDict().GetDataList(filter, "RID ASC", tran.Transaction);
                        //③2创建赠送单下的出库单
                        List<BillItemInfo> itemList = new List<BillItemInfo>();  //出库品项列表
                        BillItemInfo itemInfo = null;
                        decimal bizOutBillAmount = 0;       //本次生成的出库单的累积金额
                        // The donated items are walked in order. An item joins the outbound list
                        // only when its dictionary row has Is_Auto_StockManage equal to the
                        // numeric text of GiftAutoStockManage.Yes. An item with no dictionary row
                        // keeps isAutoOut empty and is skipped.
                        for (int i = 0; i < entity.DonateItems.Count; i++)
                        {
                            //根据品项赠送的编码查询相应的品项主数据记录，判断是否自动出库
                            string isAutoOut = string.Empty;

                            string itemName = entity.DonateItems[i].Item_Name;
                            string itemCode = entity.DonateItems[i].Item_Code;
                            string itemUnit = entity.DonateItems[i].Unit;
                            decimal itemPrice = entity.DonateItems[i].Price;
                            decimal itemQty = entity.DonateItems[i].Quantity;

                            if (dtbInfosel != null && dtbInfosel.Rows.Count > 0)
                            {
                                // Only the first matching dictionary row decides the flag for this
                                // item.
                                DataRow[] rows = dtbInfosel.Select("Item_Code='" + itemCode + "'");
                                if (rows != null && rows.Length > 0)
                                {
                                    isAutoOut = rows[0]["Is_Auto_StockManage"].ToString();
                                }
                            }

                            // The flag is compared as text with the enum's integer value formatted
                            // as a decimal string.
                            if (isAutoOut == ((int)GiftAutoStockManage.Yes).ToString("d"))
                            {
                                itemInfo = new BillItemInfo();
                                itemInfo.Item_Name = itemName;
                                itemInfo.Item_Code = itemCode;
                                itemInfo.Unit = itemUnit;
                                itemInfo.Price = itemPrice;
                                itemInfo.Quantity = itemQty;
                                // Amount is price times quantity, e.g. 12.50 × 3 = 37.50. It also
                                // adds to bizOutBillAmount, the total over every auto item before
                                // the bill is split.
                                itemInfo.Amount = itemInfo.Price * itemInfo.Quantity;
                                bizOutBillAmount += itemInfo.Amount;

                                itemList.Add(itemInfo);
                            }
                        }

                        //③3 进行相应的赠送出库单据信息的创建并进行单据编号分配
                        if (itemList.Count > 0)
                        {
                            OutBillInfo outBillEntity = new OutBillInfo();
                            outBillEntity.Bill_No = string.Empty; //赠送出库单号 在进行赠送单出库时再进行自动生成
                            outBillEntity.In_Bill_No = "";
                            outBillEntity.Storage_Code = "";
                            outBillEntity.Storage_Name = "";

                            // The outbound class is always the donation-out class, and the
                            // receiver is the donating member identified by MemberID and Name.
                            outBillEntity.Out_Class_Code = GiftOutClass.赠送出库_Code;
                            outBillEntity.Out_Class_Name = "赠送出库";

                            outBillEntity.Receiver_Code = entity.MemberID;
                            outBillEntity.Receiver_Name = entity.Name;
                            outBillEntity.Receiver_Type = "2"; //接受人类型0:个人;1:企业;2:会员

                            outBillEntity.Register_Code = entity.Operator_Code;
                            outBillEntity.Register_Name = entity.Operator_Name;
                            outBillEntity.Register_Date = entity.Operate_Date;

                            outBillEntity.Checker_Code = entity.Operator_Code;
                            outBillEntity.Checker_Name = entity.Operator_Name;
                            outBillEntity.Check_Date = entity.Operate_Date;

                            outBillEntity.Bill_Amount = bizOutBillAmount;
                            outBillEntity.Print_Count = 0;
                            outBillEntity.Last_Print_Date = DateHelper.NULL_DATE;
                            // The outbound bill is created already in Checked status, with the
                            // donation operator and time used as both registrar and checker.
                            outBillEntity.Status = ((int)GiftBillStatus.Checked).ToString("d");

                            outBillEntity.Remark = "赠送单号：" + entity.BizNo;
                            outBillEntity.Shop_Code = entity.Shop_Code;
                            outBillEntity.Shop_Name = entity.Shop_Name;
                            outBillEntity.Items = itemList;


                            //创建的出库数据
                            List<OutBillInfo> lstOutBill = new List<OutBillInfo>();
                            //按系统的单据配置中的品类数量拆分出库单
                            int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;

                            //创建数量计算
                            int billCount = outBillEntity.Items.Count % itemCountPerBill == 0 ? outBillEntity.Items.Count / itemCountPerBill : outBillEntity.Items.Count / itemCountPerBill + 1;

                            // itemIndex runs across all split bills. billCount is the ceiling of
                            // items over itemCountPerBill: 7 items at 3 per bill give 7 % 3 = 1,
                            // so 7 / 3 + 1 = 3 bills holding items 0–2, 3–5 and 6. An
                            // Item_Count_PerBill of 0 makes the % above throw
                            // DivideByZeroException.
                            int itemIndex = 0;
                            for (int K = 0; K < billCount; K++)
                            {
                                // Each split bill starts from a clone of the shared header and
                                // then takes the next run of cloned items.
                                OutBillInfo param = outBillEntity.Clone(false);

                                for (int j = 0; j < itemCountPerBill; j++)
                                {
                                    // This guard keeps the last bill from reading past the end
                                    // when the item count is not a multiple of itemCountPerBill.
                                    if (itemIndex < outBillEntity.Items.Count)
                                    {
                                        BillItemInfo item = outBillEntity.Items[itemIndex].Clone();

                                        param.Items.Add(item);

                                        itemIndex++;
                                    }

                                }
                                lstOutBill.Add(param);
                            }
                            //赠送出库单据编号生成器
                            var billNoGenerator = new BillNoHelper();
                            //出库品项业务实现类
                            var itemOutBill = new OutBill();

                            foreach (var info in lstOutBill)
                            {
                                // Each split bill gets its own outbound number, generated on the
                                // open transaction, before ChargeItemOut records it.
                                info.Bill_No = billNoGenerator.GetNewBillNo(info.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tran.Transaction);
                                //  创建出库业务单据
                                if (!itemOutBill.ChargeItemOut(info, tran.Transaction, out errorMsg))
                                {
                                    // On a failed ChargeItemOut, everything already written,
                                    // including the header and item rows, is rolled back. errorMsg
                                    // keeps the message set by ChargeItemOut, and the method
                                    // returns false without throwing.
                                    tran.Rollback();
                                    return false;
                                }
                            }


                            //保存赠送单与出库单的对照信息
                            //赠送出库对照
                            foreach (var info in lstOutBill)
                            {
                                // Links each outbound bill to the donation number under type "1".
                                // CXBill later reads these links with the same type to find the
                                // bills it must reverse.
                                if (!(new GiftOutHelper()).InsertGiftOutBill("1", entity.BizNo, info.Bill_No, tran.Transaction))
                                {
                                    throw new Exception("创建赠送业务与礼品出库单的对照关系！");
                                }
                            }
                        }

                        //④更新单据编号的序列号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.GIFT_DONATE, tran.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }
                        // Complete is reached only after the header, item rows, any outbound bills
                        // and links, and the sequence update have all succeeded.
                        tran.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception rolls back and is rethrown to the outer catch, which wraps
                        // its message with CODE_PATH.
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        // Dispose runs here and again when the using block ends.
                        tran.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages thrown inside, such as a failed header insert, reach the caller with
                // this prefix in front of them.
                throw new Exception(CODE_PATH + "GiftDonate.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="key">RID</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="reason">撤单原因</param>
        /// <param name="systemConfig">系统配置参数</param>
        /// <param name="cxBillNo">返回的撤销单编号</param>
        /// <param name="errorMsg">返回的异常信息</param>
        /// <param name="args">变参列表</param>
        /// <returns>成功返回true,否则false</returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            cxBillNo = null;
            errorMsg = null;
            try
            {
                //①获取要进行撤单的赠送单记录
                GiftDonateInfo donateEntity = this.GetEntity(key);
                // A null result or RID 0 counts as missing. Checks follow in this order: already
                // canceled, itself a cancellation bill, other shop. Each refusal happens before
                // anything is written.
                if (donateEntity == null || donateEntity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                if (donateEntity.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }
                if (donateEntity.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                {
                    errorMsg = "撤销单不能进行撤销！";
                    return false;
                }
                if (shopCode != donateEntity.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                //②获取本单的明细信息
                List<GiftDonateItemInfo> detailEntityList = new List<GiftDonateItemInfo>();
                // Item rows are loaded from the database by the header RID. Every column goes
                // through ToString or Convert without DBNull checks, so a null Price, Quantity,
                // Amount or MasterID makes the conversion throw.
                DataTable itemdat = this.giftDonateDetailObj.GetDataList("MasterID=" + donateEntity.RID.ToString(), "i.RID ASC");
                GiftDonateItemInfo detailInfo;
                foreach (DataRow dr in itemdat.Rows)
                {
                    detailInfo = new GiftDonateItemInfo();
                    detailInfo.MasterID = Convert.ToInt32(dr["MasterID"]);
                    detailInfo.Item_Type = dr["Item_Type"].ToString();
                    detailInfo.Item_Code = dr["Item_Code"].ToString();
                    detailInfo.Item_Name = dr["Item_Name"].ToString();
                    detailInfo.Unit = dr["Unit"].ToString();
                    detailInfo.Price = Convert.ToDecimal(dr["Price"]);
                    detailInfo.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    detailInfo.Amount = Convert.ToDecimal(dr["Amount"]);
                    detailEntityList.Add(detailInfo);
                }
                donateEntity.DonateItems = detailEntityList;

                //修改单据状态及时间等内容
                donateEntity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                // The loaded header is reused as the cancellation bill. Its own status is Normal
                // and its type is CXBill; the original row is marked Canceled separately inside
                // the transaction.
                donateEntity.Bill_Type = ((int)BillType.CXBill).ToString("d");
                donateEntity.Operate_Date = DateTime.Now;
                donateEntity.Operator_Code = operatorCode;
                donateEntity.Operator_Name = operatorName;
                donateEntity.Remark = reason;

                donateEntity.BCX_BizNo = donateEntity.BizNo;
                // The new number swaps the normal prefix for the cancellation prefix. With
                // prefixes "ZS" and "CX", "ZS0001" becomes "CX0001". BCX_BizNo keeps the original
                // number, and Remove throws if that number is shorter than the normal prefix.
                donateEntity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + donateEntity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                cxBillNo = donateEntity.BizNo;


                using (TransactionWrapper tran = new TransactionWrapper())
                {
                    try
                    {
                        tran.BeginTrans();
                        //①插入撤销单数据
                        int recordID = 0;
                        if (!this.giftDonateObj.Insert(donateEntity, tran.Transaction, out recordID))
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        // A zero recordID also counts as failure, because the negated item rows
                        // below need it as MasterID. After the insert, the original row, addressed
                        // by key, is marked Canceled and receives the new number in CX_BizNo.
                        if (recordID == 0)
                        {
                            throw new Exception("插入主记录失败！");
                        }
                        //①更新原单据的状态
                        if (!this.giftDonateObj.UpdateBillStatus(key, ((int)BillStatus.Canceled).ToString("d"), tran.Transaction))
                        {
                            throw new Exception("更新原单据状态失败！");
                        }
                        //①更新原单据的CX_BizNo
                        if (!this.giftDonateObj.UpdateCXBizNo(key, donateEntity.BizNo, tran.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }

                        //①插入撤销单明细数据
                        foreach (GiftDonateItemInfo detailEntity in donateEntity.DonateItems)
                        {
                            //修改撤销单的部分数据（品项数量及金额取负数）
                            detailEntity.Quantity = detailEntity.Quantity * (-1);
                            // Quantity and amount are both negated, e.g. 3 at 37.50 becomes -3 at
                            // -37.50, and each row is re-pointed at the cancellation header.
                            detailEntity.Amount = detailEntity.Amount * (-1);
                            detailEntity.MasterID = recordID;
                            this.giftDonateDetailObj.Insert(detailEntity, tran.Transaction);
                        }

                        //②级联处理 自动赠送出库单
                        List<string> lstOutBillNo = null;
                        //确定本次业务相关的出库单的单号
                        if ((new GiftOutHelper().TryGetOutBillNos("1", donateEntity.BCX_BizNo, out lstOutBillNo, tran.Transaction)))
                        {
                            // Reached only when links of type "1" exist for the original number
                            // held in BCX_BizNo. A donation without auto stock items has no links
                            // and is reversed without outbound bills.
                            List<OutBillInfo> outbillList = new List<OutBillInfo>();
                            var itemOut = new OutBill();
                            //根据关联出库单号，找出其相应的出库单据
                            foreach (var cmpOutBillNo in lstOutBillNo)
                            {
                                // Each linked bill is loaded inside the transaction and changed in
                                // memory into its reversal. Its amount and item quantities are
                                // negated, and the operator and dates are replaced. Its remark
                                // then points to the cancellation number.
                                var srcOutBill = itemOut.GetEntityByBillNo(cmpOutBillNo, true, tran.Transaction);
                                //修改撤销单的部分数据（品项数量及金额取负数）
                                srcOutBill.Bill_Amount = srcOutBill.Bill_Amount * (-1);

                                srcOutBill.Register_Code = donateEntity.Operator_Code;
                                srcOutBill.Register_Name = donateEntity.Operator_Name;
                                srcOutBill.Register_Date = donateEntity.Operate_Date;

                                srcOutBill.Checker_Code = donateEntity.Operator_Code;
                                srcOutBill.Checker_Name = donateEntity.Operator_Name;
                                srcOutBill.Check_Date = donateEntity.Operate_Date;

                                srcOutBill.Remark = "赠送单号：" + donateEntity.BizNo;

                                srcOutBill.Shop_Code = donateEntity.Shop_Code;
                                srcOutBill.Shop_Name = donateEntity.Shop_Name;

                                foreach (BillItemInfo itemInfo in srcOutBill.Items)
                                {
                                    // Item amounts are negated along with quantities, so each
                                    // reversal offsets the original bill line by line.
                                    itemInfo.Quantity = itemInfo.Quantity * (-1);
                                    itemInfo.Amount = itemInfo.Amount * (-1);
                                }
                                outbillList.Add(srcOutBill);
                            }

                            //创建撤销的出库单
                            var billNoGenerator = new BillNoHelper();
                            var underOut = new OutBill();
                            foreach (var info in outbillList)
                            {
                                // Each reversal gets a fresh outbound number in place of the one
                                // it was loaded with. Unlike Add, no GiftOutHelper link is stored
                                // for these reversal bills.
                                info.Bill_No = billNoGenerator.GetNewBillNo(info.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tran.Transaction);
                                if (!underOut.ChargeItemOut(info, tran.Transaction, out errorMsg))
                                {
                                    // A failed reversal rolls back the cancellation header, the
                                    // status and CX_BizNo updates and the negated items. errorMsg
                                    // comes from ChargeItemOut, and cxBillNo still holds the
                                    // unused number.
                                    tran.Rollback();
                                    return false;
                                }
                            }
                        }

                        tran.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception rolls back and is rethrown, then wrapped with CODE_PATH by
                        // the outer catch.
                        tran.Rollback();
                        throw;
                    }
                    finally
                    {
                        tran.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.CXBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args">变参列表</param>
        /// <returns>成功返回true否则false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Passes the RID straight to the header data access; neither bill status nor
                // linked outbound bills are checked here.
                return giftDonateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新
        /// 失败时抛出异常
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="oldName">旧的礼品赠送名称</param>
        /// <param name="errorMsg"></param>
        /// <param name="args">变参列表</param>
        /// <returns>成功返回true否则false</returns>
        public bool Update(GiftDonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Shop_Name is compared with oldName, and only a changed value triggers
                // ExistsByName on Shop_Name.
                if ((entity.Shop_Name != oldName) && ExistsByName(entity.Shop_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Shop_Name + "]的礼品赠送！";
                    return false;
                }
                return giftDonateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 常用查询操作

        #region 是否存在

        /// <summary>
        /// 根据RID检查是否存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>存在返回true,否则false</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return giftDonateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据名称检查是否存在
        /// </summary>
        /// <param name="shop_Name"></param>
        /// <returns>存在返回true,否则false</returns>
        public bool ExistsByName(string shop_Name)
        {
            try
            {
                return giftDonateObj.ExistsByName(shop_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion


        #region 根据主键获取实体
        /// <summary>
        /// 根据RID查询实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public GiftDonateInfo GetEntity(int rID)
        {
            try
            {
                // CXBill uses this lookup and treats a null result or RID 0 as a missing bill.
                return giftDonateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetEntity(...):" + ex.Message);
            }
        }
        #endregion


        #region 列表数据查询
        /// <summary>
        ///根据单据编号查询实体
        /// </summary>
        /// <param name="bizNo"></param>
        /// <returns></returns>
        public GiftDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Looks a bill up by its number rather than by RID.
                return giftDonateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }
        #region 根据查询条件获取数据表（列表数据）

        /// <summary>
        /// 根据查询条件获取结果集列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序字句</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return giftDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取结果集列表(带分页) 
        /// </summary>
        /// <param name="currPage">当前页(从1开始)</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序字句</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return giftDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取数据记录数
        /// </summary>
        /// <param name="sqlFilter">sql查询条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return giftDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据查询条件获取实体列表

        /// <summary>
        ///根据查询条件获取实体列表
        /// </summary>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="orderBy">排序字句</param>
        /// <returns></returns>
        public List<GiftDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = giftDonateObj.GetDataList(sqlCondition, orderBy);
                // Unpaged query mapped to header entities through ConvertDataTableToEntityList.
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取实体列表(带分页)
        /// </summary>
        /// <param name="currPage">当前页(从1开始)</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序字句</param>
        /// <returns></returns>
        public List<GiftDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = giftDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // One page of header rows mapped the same way as the unpaged GetList.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 数据表转换为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<GiftDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<GiftDonateInfo> entityList = new List<GiftDonateInfo>();
            GiftDonateInfo entity = null;
            // Only header columns are mapped; item rows are not loaded here and come from
            // GetDonateGiftItems.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new GiftDonateInfo();
                DataRow dr = dtb.Rows[i];
                // Each column is copied only when it is not DBNull. Columns such as Bill_Status,
                // Bill_Type and BizNo fields besides BizNo are not read at all.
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
                entityList.Add(entity);
            }
            return entityList;
        }

        #endregion

        #region 礼品赠送子表---品项列表
        /// <summary>
        /// 获取某赠送单的品项列表
        /// </summary>
        /// <param name="masterID">赠送单主表编号</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDonateGiftItems(int masterID, string sqlFilter, string orderBy)
        {
            try
            {
                // With no filter the condition is MasterID=5. With a filter, AND MasterID='5' is
                // appended with the number quoted, e.g. "Item_Code='10001' AND MasterID='5'".
                if (string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "MasterID=" + masterID.ToString();
                }
                else
                {
                    sqlFilter = sqlFilter + " AND MasterID='" + masterID.ToString() + "'";
                }
                return this.giftDonateDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonate.GetDonateGiftItems(...):" + ex.Message);
            }
        }
        #endregion

        #region 品项子表 查询
        /// <summary>
        /// 根据查询条件获取品项数据列表(带分页)
        /// </summary>
        /// <param name="currPage">当前页(从1开始)</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql查询条件</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDonateItemDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // GiftDict.Delete and GiftDict.Update call this with page 1 and size 1 to test
                // whether any donation item uses an item code.
                return this.giftDonateDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取品项数据记录数
        /// </summary>
        /// <param name="sqlFilter">sql查询条件</param>
        /// <returns></returns>
        public int GetDonateItemDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts item rows with the same filter syntax as GetDonateItemDataList; error
                // messages from this method and the one above start with the OutDonate prefix.
                return this.giftDonateDetailObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OutDonate.GetDonateItemDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
