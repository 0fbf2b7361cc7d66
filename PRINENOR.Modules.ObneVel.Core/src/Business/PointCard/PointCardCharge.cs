/*
 * Sells, batch-sells and reverses count-based consumption cards for members, and forwards plain
 * reads, deletes and updates to the charge data-access object. A sale copies the charge entity
 * into a member card record and derives its begin and end dates from the card type and term. One
 * transaction then inserts the charge row, inserts the member card tied to the new charge ID, adds
 * the paid amount to the member's running total and advances the shop's bill sequence. A reversal,
 * also in one transaction, inserts a negated mirror charge, marks the original canceled and linked
 * to it, cancels the member card and subtracts the amount. Rule violations return false with
 * errorMsg set; failures throw, wrapped with the class path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.Core.Business.PointCard
{
    /// <summary>
    /// Holds no state apart from its data-access object, so one instance can serve successive
    /// calls.
    /// </summary>
    public class PointCardCharge
    {
        /// <summary>
        /// Prefix for wrapped exception messages, so a caller can tell which class and method
        /// failed.
        /// </summary>
        private const string CODE_PATH = "Core.PointCardCharge.";

        /// <summary>
        /// Data-access object for charge rows, created once per instance and used by every method
        /// here.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard.PointCardCharge pointCardChargeObj;

        public PointCardCharge()
        {
            pointCardChargeObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.PointCard.PointCardCharge();
        }
        
        #region 计次消费卡售卡
        /// <summary>
        /// Sells one term of a card. term is read only for FixedConsume cards, where it must start
        /// with a four-digit year and, for monthly cards, a two-digit month, for example "202403".
        /// cardInfo supplies the enable rule and the validity unit and number. Returns false with
        /// errorMsg when the member already holds that term; otherwise returns true or throws.
        /// </summary>
        public bool Add(PointCardChargeInfo entity, string term, PointCardInfo cardInfo, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Every new sale starts as a normal, non-reversal bill with no links to an
                // original or reversing bill; ToString("d") stores each enum as its numeric text.
                entity.Bill_Status = BillStatus.Normal.ToString("d");
                entity.Bill_Type = BillType.NormalBill.ToString("d");
                entity.BCX_BizNo = "";
                entity.CX_BizNo = "";

                //获取新的 BillNo
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.POINTCARD_CHARGE, systemConfig);

                #region 构造会员计次账户对象
                // The member card mirrors the charge entity. RemainingCount starts equal to
                // SrvCount, and CXBill later treats any gap between the two as consumption.
                MemberPointCardInfo memPointCard = new MemberPointCardInfo();
                memPointCard.MemberID = entity.MemberID;
                memPointCard.PointCard_ID = entity.PointCard_ID;
                memPointCard.PointCard_Type = entity.PointCard_Type;
                memPointCard.PointCard_Name = entity.PointCard_Name;
                memPointCard.PointCard_Price = entity.PointCard_Price;
                memPointCard.PointCard_SrvCount = entity.PointCard_SrvCount;
                memPointCard.PointCard_RemainingCount = entity.PointCard_SrvCount;
                memPointCard.Got_Date = entity.Charge_Date;
                memPointCard.Status = MemberPointCardStatus.Normal.ToString("d");
                memPointCard.PointCard_Term = entity.PointCard_Term;

                // Created per call; both the duplicate-term lookup and the member card insert go
                // through this instance.
                PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard memPointCardObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard();

                #region 计算有效日期
                // FreeConsume cards take their dates from the sale moment and the card's validity
                // settings. FixedConsume cards take the calendar span of the purchased term. Any
                // other type throws before anything is written.
                if (entity.PointCard_Type == PointCardType.FreeConsume.ToString("d"))
                {
                    //生效规则
                    if (cardInfo.PointCard_Enable_Rule == PointCardEnableRule.Enable_Immediate.ToString("d"))
                    {
                        // Immediate cards begin now, including the time of day; AddBatchlly uses
                        // midnight today instead.
                        memPointCard.PointCard_Begin_Date = DateTime.Now;
                    }
                    else if (cardInfo.PointCard_Enable_Rule == PointCardEnableRule.Enable_NextMonth.ToString("d"))
                    {
                        // AddMonths clamps the day, so a sale on 31 January lands in February and
                        // the card begins on 1 February. A sale on 15 December begins on 1 January
                        // of the next year.
                        DateTime nextMonthDate = DateTime.Now.AddMonths(1);
                        memPointCard.PointCard_Begin_Date = new DateTime(nextMonthDate.Year, nextMonthDate.Month, 1);
                    }
                    else
                    {
                        // An unknown enable rule aborts the sale before any write; the outer catch
                        // wraps the message.
                        throw new Exception("未知的生效规则：" + cardInfo.PointCard_Enable_Rule);
                    }

                    //得到截止日期
                    if (cardInfo.PointCard_ValidTerm_Unit == "周")
                    {
                        // Weeks are converted to days: a validity number of 2 adds 14 days to the
                        // begin date.
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddDays(cardInfo.PointCard_ValidTerm_Number * 7);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        // AddMonths keeps the day of month where it can, so a card beginning 1
                        // March with a number of 1 ends on 1 April.
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddMonths(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddYears(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else
                    {
                        throw new Exception("未知的 PointCard_ValidTerm_Unit :" + cardInfo.PointCard_ValidTerm_Unit);
                    }
                }
                else if (entity.PointCard_Type == PointCardType.FixedConsume.ToString("d"))
                {
                    //查看是否已经购买过这个期次
                    DataTable memCardDB = memPointCardObj.GetTopXDataList(100, "MemberID='" + SqlEscape(entity.MemberID) + "' AND PointCard_Type='" + SqlEscape(entity.PointCard_Type) + "' AND PointCard_ID='" + SqlEscape(entity.PointCard_ID) + "' AND Status='" + MemberPointCardStatus.Normal.ToString("d") + "'", "RID DESC");
                    // Only the 100 newest Normal member cards matching this member, type and card
                    // ID are checked, newest RID first. An exactly equal term string among them
                    // blocks the sale.
                    foreach (DataRow memPointCardItem in memCardDB.Rows)
                    {
                        string pointCardTerm = memPointCardItem["PointCard_Term"].ToString();
                        if (pointCardTerm.Equals(term))
                        {
                            errorMsg = "您已购买过 " + pointCardTerm + " 计次卡，不能再重复购买！";
                            return false;
                        }
                    }

                    //生成日期
                    if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        // For monthly terms the first four characters are the year and the next
                        // two the month. "202403" gives year 2024 and month text "03", trimmed to
                        // "3", so the card runs from 2024-03-01 to 2024-03-31. A term shorter than
                        // six characters throws from Substring.
                        int year = Int32.Parse(term.Substring(0, 4));
                        int month = 0;

                        string monthStr = term.Substring(4, 2);
                        if (monthStr.StartsWith("0"))
                        {
                            monthStr = monthStr.Remove(0, ("0".Length));
                        }
                        month = Int32.Parse(monthStr);
                        DateTime beginDate = new DateTime(year, month, 1);
                        // Going forward one month and back one day lands on the last day of the
                        // start month, so February 2024 ends on the 29th.
                        DateTime endDate = beginDate.AddMonths(1).AddDays(-1);

                        memPointCard.PointCard_Begin_Date = beginDate;
                        memPointCard.PointCard_End_Date = endDate;
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        // Yearly terms read only the year: "2024" covers 2024-01-01 through
                        // 2024-12-31.
                        int year = Int32.Parse(term.Substring(0, 4));

                        DateTime beginDate = new DateTime(year, 1, 1);
                        DateTime endDate = beginDate.AddYears(1).AddDays(-1);

                        memPointCard.PointCard_Begin_Date = beginDate;
                        memPointCard.PointCard_End_Date = endDate;
                    }
                }
                else
                {
                    throw new Exception("未知的计次消费卡类型：" + entity.PointCard_Type);
                }
                #endregion

                // The span is copied back onto the charge entity so the sales row and the member
                // card record the same dates. For a FixedConsume card whose unit is neither month
                // nor year, no date was assigned above, so whatever defaults MemberPointCardInfo
                // holds are copied.
                entity.PointCard_Begin_Date = memPointCard.PointCard_Begin_Date;
                entity.PointCard_End_Date = memPointCard.PointCard_End_Date;

                #endregion

                // Set by the charge insert and stamped on the member card, which is how CXBill
                // later finds the card from its charge.
                int pCharge_ID = 0;
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        // All four writes share tw.Transaction. Each reports failure with a false
                        // return, which is turned into an exception so the catch rolls back every
                        // write together.
                        tw.BeginTrans();

                        //记录寿烟卡的售出记录
                        if (!pointCardChargeObj.Insert(entity, tw.Transaction, out pCharge_ID))
                        {
                            throw new Exception("添加计次卡销售记录失败！");
                        }

                        memPointCard.PointCardCharge_ID = pCharge_ID;
                        //发给会员
                        if (!memPointCardObj.Insert(memPointCard, tw.Transaction))
                        {
                            throw new Exception("将计次卡记入到会员账下失败！");
                        }
                        //更新会员的计次消费总金额
                        if (!new Member().UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, tw.Transaction))
                        {
                            throw new Exception("更新会员累计充次金额失败！");
                        }

                        //保存单据编号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.POINTCARD_CHARGE, tw.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }

                        // Reached only after the charge, member card, member total and sequence
                        // updates have all succeeded.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback undoes all writes made so far in this sale before the exception
                        // is rethrown to the outer wrapper.
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message survives this wrap, prefixed with the class path; the original
                // exception type and stack are lost.
                throw new Exception(CODE_PATH + "PointCardCharge.Add(...):" + ex.Message);
            }
        }


        #region 计次消费卡批量售卡
        /// <summary>
        /// Sells several terms of one card in a single transaction, writing one charge row and one
        /// member card per entry of termList. The duplicate check covers the whole list before any
        /// write. FixedConsume dates are then derived per term inside the loop, while FreeConsume
        /// dates are computed once and shared by every term.
        /// </summary>
        public bool AddBatchlly(PointCardChargeInfo entity, List<string> termList, PointCardInfo cardInfo, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                entity.Bill_Status = BillStatus.Normal.ToString("d");
                entity.Bill_Type = BillType.NormalBill.ToString("d");
                entity.BCX_BizNo = "";
                entity.CX_BizNo = "";

                #region 构造会员计次账户对象
                MemberPointCardInfo memPointCard = new MemberPointCardInfo();
                memPointCard.MemberID = entity.MemberID;
                memPointCard.PointCard_ID = entity.PointCard_ID;
                memPointCard.PointCard_Type = entity.PointCard_Type;
                memPointCard.PointCard_Name = entity.PointCard_Name;
                memPointCard.PointCard_Price = entity.PointCard_Price;
                memPointCard.PointCard_SrvCount = entity.PointCard_SrvCount;
                memPointCard.PointCard_RemainingCount = entity.PointCard_SrvCount;
                memPointCard.Got_Date = entity.Charge_Date;
                memPointCard.Status = MemberPointCardStatus.Normal.ToString("d");
                memPointCard.PointCard_Term = entity.PointCard_Term;

                // Unlike Add, this stores the member's own shop code on the member card. If
                // GetEntity returns null, reading Shop_Code throws and the batch aborts before any
                // write.
                MemberBasicInfo memberInfo = new Member().GetEntity(entity.MemberID);
                memPointCard.Member_Shop_Code = memberInfo.Shop_Code;

                PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard memPointCardObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointCard();

                #region FreeConsume
                if (entity.PointCard_Type == PointCardType.FreeConsume.ToString("d"))
                {
                    //生效规则
                    if (cardInfo.PointCard_Enable_Rule == PointCardEnableRule.Enable_Immediate.ToString("d"))
                    {
                        // DateTime.Today is midnight of the current date, so immediate cards sold
                        // in a batch begin at 00:00.
                        memPointCard.PointCard_Begin_Date = DateTime.Today;
                    }
                    else if (cardInfo.PointCard_Enable_Rule == PointCardEnableRule.Enable_NextMonth.ToString("d"))
                    {
                        DateTime nextMonthDate = DateTime.Now.AddMonths(1);
                        memPointCard.PointCard_Begin_Date = new DateTime(nextMonthDate.Year, nextMonthDate.Month, 1);
                    }
                    else
                    {
                        throw new Exception("未知的生效规则：" + cardInfo.PointCard_Enable_Rule);
                    }

                    //得到截止日期
                    if (cardInfo.PointCard_ValidTerm_Unit == "周")
                    {
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddDays(cardInfo.PointCard_ValidTerm_Number * 7);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddMonths(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        memPointCard.PointCard_End_Date = memPointCard.PointCard_Begin_Date.AddYears(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else
                    {
                        throw new Exception("未知的 PointCard_ValidTerm_Unit :" + cardInfo.PointCard_ValidTerm_Unit);
                    }

                    // FreeConsume dates are copied onto the entity once, before the loop, and stay
                    // the same for every term.
                    entity.PointCard_Begin_Date = memPointCard.PointCard_Begin_Date;
                    entity.PointCard_End_Date = memPointCard.PointCard_End_Date;
                }
                #endregion
                else if (entity.PointCard_Type == PointCardType.FixedConsume.ToString("d"))
                {
                    //查看是否已经购买过这些期次
                    DataTable memCardDB = memPointCardObj.GetTopXDataList(100, "MemberID='" + SqlEscape(entity.MemberID) + "' AND PointCard_ID='" + SqlEscape(entity.PointCard_ID) + "' AND Status='" + MemberPointCardStatus.Normal.ToString("d") + "'", "RID DESC");
                    // This lookup filters by member, card ID and Normal status but not by type,
                    // again over at most 100 rows. Any stored term that also appears in termList
                    // blocks the whole batch; the loop direction only decides which match errorMsg
                    // names. Repeated entries within termList are not compared with each other.
                    for (int i = memCardDB.Rows.Count - 1; i >= 0; i--)
                    {
                        string pointCardTerm = memCardDB.Rows[i]["PointCard_Term"].ToString();
                        if (termList.Contains(pointCardTerm))
                        {
                            errorMsg = "您已购买过 " + pointCardTerm + " 计次卡，不能再重复购买！";
                            return false;
                        }
                    }

                    //批量购买计次卡的有效日期在逐期保存时生成
                    
                }
                else
                {
                    throw new Exception("未知的计次消费卡类型：" + entity.PointCard_Type);
                }
                #endregion

                // An empty termList skips the loop, so the transaction completes and true is
                // returned with nothing written.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        // pCharge_ID is overwritten by each term's charge insert. Bill numbers are
                        // fetched within tw.Transaction, and UpdateSequenceNo closes each
                        // iteration, so every term requests its number after the previous term's
                        // sequence update.
                        int pCharge_ID = 0;

                        //遍历每期计次卡的 销售记录、领用、单据编号、累计充次金额
                        foreach (string term in termList)
                        {
                            // entity and memPointCard are reused for every term and overwritten
                            // field by field, so each iteration must set the term, bill number,
                            // dates and charge ID before its inserts.
                            entity.PointCard_Term = term;

                            //获取新的单据编号BillNo
                            entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.POINTCARD_CHARGE, systemConfig, tw.Transaction);

                            memPointCard.PointCard_Term = term;

                            #region 构造会员计次账户对象
                            // The type was already validated above; this check only limits
                            // per-term date derivation to FixedConsume cards.
                            if (entity.PointCard_Type == PointCardType.FixedConsume.ToString("d"))
                            {
                                //生成日期
                                if (cardInfo.PointCard_ValidTerm_Unit == "月")
                                {
                                    // This uses the same yyyyMM parsing as Add. With termList
                                    // {"202312","202401"}, the first iteration runs 2023-12-01 to
                                    // 2023-12-31 and the second 2024-01-01 to 2024-01-31.
                                    int year = Int32.Parse(term.Substring(0, 4));
                                    int month = 0;

                                    string monthStr = term.Substring(4, 2);
                                    if (monthStr.StartsWith("0"))
                                    {
                                        monthStr = monthStr.Remove(0, ("0".Length));
                                    }
                                    month = Int32.Parse(monthStr);
                                    DateTime beginDate = new DateTime(year, month, 1);
                                    DateTime endDate = beginDate.AddMonths(1).AddDays(-1);

                                    memPointCard.PointCard_Begin_Date = beginDate;
                                    memPointCard.PointCard_End_Date = endDate;
                                }
                                else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                                {
                                    int year = Int32.Parse(term.Substring(0, 4));

                                    DateTime beginDate = new DateTime(year, 1, 1);
                                    DateTime endDate = beginDate.AddYears(1).AddDays(-1);

                                    memPointCard.PointCard_Begin_Date = beginDate;
                                    memPointCard.PointCard_End_Date = endDate;
                                }

                                // Only FixedConsume cards copy dates here; FreeConsume cards
                                // already copied their shared dates before the transaction.
                                entity.PointCard_Begin_Date = memPointCard.PointCard_Begin_Date;
                                entity.PointCard_End_Date = memPointCard.PointCard_End_Date;
                            }
                            #endregion

                            //记录寿烟卡的售出记录
                            if (!pointCardChargeObj.Insert(entity, tw.Transaction, out pCharge_ID))
                            {
                                throw new Exception("添加计次卡销售记录失败！");
                            }

                            // Links this term's member card to the charge row just inserted. Each
                            // term then adds the full Pay_Amount to the member's total, so three
                            // terms with Pay_Amount 100 raise the total by 300.
                            memPointCard.PointCardCharge_ID = pCharge_ID;
                            //发给会员
                            if (!memPointCardObj.Insert(memPointCard, tw.Transaction))
                            {
                                throw new Exception("将计次卡记入到会员账下失败！");
                            }

                            //更新会员的计次消费总金额
                            if (!new Member().UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, tw.Transaction))
                            {
                                throw new Exception("更新会员累计充次金额失败！");
                            }

                            //保存单据编号
                            if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.POINTCARD_CHARGE, tw.Transaction))
                            {
                                throw new Exception("更新单据序号失败！");
                            }
                        }

                        // Reached only after every term's writes have succeeded; one failing term
                        // rolls back all earlier terms as well.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.Add(...):" + ex.Message);
            }
        }
        #endregion


        #endregion


        #region 计次消费卡撤单

        /// <summary>
        /// Reverses a sale identified by its charge RID. The business checks return false with
        /// errorMsg; the writes then run in one transaction. shopCode must equal the sale's shop,
        /// and the sale's member card must have no consumption.
        /// </summary>
        public bool CXBill(int key, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                //查单据状态是否可撤单
                PointCardChargeInfo entity = GetEntity(key);
                // An RID of 0 counts as not found, the same as a null entity.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                if (entity.Bill_Status == BillStatus.Canceled.ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }
                //不允许跨店撤单
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                //查该售卡记录对应的会员计次卡是否已划次消费
                MemberPointCardInfo memberPointCardInfo = new MemberPointCard().GetEntityByPointCardChargeID(entity.RID);
                if (memberPointCardInfo == null || memberPointCardInfo.RID == 0)
                {
                    errorMsg = "会员记次卡信息不存在或已丢失！";
                    return false;
                }
                // Any consumption leaves RemainingCount below SrvCount. A 10-count card with 9
                // remaining cannot be reversed, while one with 10 of 10 remaining can.
                if (memberPointCardInfo.PointCard_SrvCount > memberPointCardInfo.PointCard_RemainingCount)
                {
                    errorMsg = "该卡已经进行过划次消费，不能再撤单！";
                    return false;
                }

                //----计次卡购销记录 逻辑----
                //售卡金额 取反
                entity.Pay_Amount *= -1;
                //默认售卡 换成 撤单
                entity.Bill_Status = BillStatus.Normal.ToString("d");
                // The reversal is a new row built from the loaded sale. Its Pay_Amount has been
                // negated, so 300 becomes -300. Its status is Normal and its type CXBill, so only
                // the original row will carry Canceled status.
                entity.Bill_Type = BillType.CXBill.ToString("d");
                entity.Charge_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // The reversal always starts as not settled for the operator, whatever flag the
                // original had.
                entity.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                // BCX_BizNo points back to the original bill. The new number swaps the normal
                // prefix for the reversal prefix: with prefixes "N" and "C", "N0001" would become
                // "C0001". Remove throws if the original number is shorter than the normal prefix.
                entity.BCX_BizNo = entity.BizNo;
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        // The reversal row is inserted first. The original is then marked Canceled
                        // and given the reversal's number as CX_BizNo, the member card is canceled
                        // and the total is reduced. Any false return throws and rolls back every
                        // step.
                        tw.BeginTrans();

                        //-->计次卡 撤单 售卡记录 正常情况
                        //新增 计次卡 售卡 撤单记录
                        int pCharge_ID = 0;
                        if (!pointCardChargeObj.Insert(entity, tw.Transaction, out pCharge_ID))
                        {
                            throw new Exception("添加计次卡销售记录失败！");
                        }

                        //设原 计次卡 售卡记录 Bill_Status=作废 Bill_Type不变
                        if (!pointCardChargeObj.UpdateBillStatus(key, BillStatus.Canceled.ToString("d"), tw.Transaction))
                        {
                            throw new Exception("更新原单据的Bill_Status失败！");
                        }

                        //设原 计次卡 售卡记录 CX_BizNo = 新的 计次卡 售卡撤单记录 CX_BizNo 
                        if (!pointCardChargeObj.UpdateCXBizNo(key, entity.BizNo, tw.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }

                        //会员账号下对应的 memberpointcard 表中 status 设成 作废
                        if (!new MemberPointCard().UpdateStatus(memberPointCardInfo.PointCardCharge_ID, MemberPointCardStatus.Canceld.ToString("d"), tw.Transaction))
                        {
                            // The status update above is keyed by the charge ID stored on the
                            // member card, not by the member card's own RID.
                            throw new Exception("作废会员账下的计次卡失败！");
                        }

                        //累计充次金额 取反
                        if (!new Member().UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, tw.Transaction))
                        {
                            // Adding the negated amount lowers the member's running total by the
                            // original sale amount.
                            throw new Exception("更新会员累计充次金额失败！");
                        }

                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 计次消费卡售卡删除

        /// <summary>
        /// Deletes the charge row directly, outside any transaction. None of the bill-status or
        /// member-card checks that CXBill makes run here, and errorMsg stays null.
        /// </summary>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return pointCardChargeObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新计次消费卡售卡记录
        /// <summary>
        /// 更新计次消费卡售卡记录
        /// </summary>
        public bool Update(PointCardChargeInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Writes the entity through the data layer in a single call, without a transaction
                // or any of the sale checks.
                return pointCardChargeObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 获得一个对象实体
        /// <summary>
        /// Returns whatever the data layer yields; CXBill treats both null and RID 0 as a missing
        /// record.
        /// </summary>
        public PointCardChargeInfo GetEntity(int rID)
        {
            try
            {
                return pointCardChargeObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 得到寿烟卡持卡列表
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The readers in this region forward their arguments unchanged and only rewrap
                // failures with the class path.
                return pointCardChargeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetDataList(...):" + ex.Message);
            }
        }
		/// <summary>
        /// 获取会员充值明细记录
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql过虑条件</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
                return pointCardChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "PointCardCharge.GetDataList(...):" + ex.Message);
			}
		}
        /// <summary>
        /// 获取会员充值明细记录行数
        /// </summary>
        /// <param name="sqlFilter">sql过虑条件</param>
        /// <returns></returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                return pointCardChargeObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "PointCardCharge.GetDataListCnt(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 计次卡充值统计
        /// </summary>
        public void GetTotalCharges(string sqlFilter,out decimal totalCharges)
        {
            try
            {
                // totalCharges is assigned by the data-layer call. If that call throws, the
                // wrapped exception propagates and the out value is never used.
                pointCardChargeObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetTotalCharges(...):" + ex.Message);
            }
        }
       
        #endregion

        #region 转换为List<PointCardChargeInfo>
        public List<PointCardChargeInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as GetDataList, then maps every row to an entity.
                DataTable dtb = pointCardChargeObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取list列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">sql过虑条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public List<PointCardChargeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = pointCardChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Maps each row column by column, and a DBNull column leaves the entity's default in
        /// place. The table must contain every column read here, including member columns such as
        /// Name, Sex and MobileNo, or the DataRow indexer throws. A null table throws when Rows is
        /// read.
        /// </summary>
        private List<PointCardChargeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<PointCardChargeInfo> entityList = new List<PointCardChargeInfo>();
            PointCardChargeInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new PointCardChargeInfo();
                DataRow dr = dtb.Rows[i];
                //RID
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                //CardNo
                if (dr["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }
                //MemberID
                if (dr["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }
                //Name
                if (dr["Name"] != DBNull.Value)
                {
                    entity.Name = dr["Name"].ToString();
                }
                //Sex
                if (dr["Sex"] != DBNull.Value)
                {
                    entity.Sex = dr["Sex"].ToString();
                }
                //MobileNo
                if (dr["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                //BizNo
                if (dr["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
                }
                //Charge_Date
                if (dr["Charge_Date"] != DBNull.Value)
                {
                    entity.Charge_Date = Convert.ToDateTime(dr["Charge_Date"]);
                }
                //Operator_Code
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                //Operator_Name
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                //Shop_Code
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                //Shop_Name
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                //PayType_Code
                if (dr["PayType_Code"] != DBNull.Value)
                {
                    entity.PayType_Code = dr["PayType_Code"].ToString();
                }
                //PayType_Name
                if (dr["PayType_Name"] != DBNull.Value)
                {
                    entity.PayType_Name = dr["PayType_Name"].ToString();
                }
                //Pay_Amount
                if (dr["Pay_Amount"] != DBNull.Value)
                {
                    entity.Pay_Amount = Convert.ToDecimal(dr["Pay_Amount"]);
                }
                //PointCard_ID
                if (dr["PointCard_ID"] != DBNull.Value)
                {
                    entity.PointCard_ID = dr["PointCard_ID"].ToString();
                }
                //PointCard_Type
                if (dr["PointCard_Type"] != DBNull.Value)
                {
                    entity.PointCard_Type = dr["PointCard_Type"].ToString();
                }
                //PointCard_Name
                if (dr["PointCard_Name"] != DBNull.Value)
                {
                    entity.PointCard_Name = dr["PointCard_Name"].ToString();
                }
                //PointCard_Price
                if (dr["PointCard_Price"] != DBNull.Value)
                {
                    entity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
                }
                //PointCard_SrvCount
                if (dr["PointCard_SrvCount"] != DBNull.Value)
                {
                    entity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
                }
                //PointCard_Begin_Date
                if (dr["PointCard_Begin_Date"] != DBNull.Value)
                {
                    entity.PointCard_Begin_Date = Convert.ToDateTime(dr["PointCard_Begin_Date"]);
                }
                //PointCard_End_Date
                if (dr["PointCard_End_Date"] != DBNull.Value)
                {
                    entity.PointCard_End_Date = Convert.ToDateTime(dr["PointCard_End_Date"]);
                }
                //PointCard_Term
                if (dr["PointCard_Term"] != DBNull.Value)
                {
                    entity.PointCard_Term = dr["PointCard_Term"].ToString();
                }
                //Remark
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                //单据状态
                if (dr["Bill_Status"] != DBNull.Value)
                {
                    entity.Bill_Status = dr["Bill_Status"].ToString();
                }
                //单据类型
                if (dr["Bill_Type"] != DBNull.Value)
                {
                    entity.Bill_Type = dr["Bill_Type"].ToString();
                }
                //原单号
                if (dr["BCX_BizNo"] != DBNull.Value)
                {
                    entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }
                //撤单号
                if (dr["CX_BizNo"] != DBNull.Value)
                {
                    entity.CX_BizNo = dr["CX_BizNo"].ToString();
                }
                //会员清帐标志
                if (dr["Settle_Account_Flag"] != DBNull.Value)
                {
                    entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }
                entityList.Add(entity);
            }
            return entityList;
        }
        #endregion

        #region 转义 SQL 字符串值
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, turning O'Brien
        /// into O''Brien. A null value becomes an empty string, so the filter then compares against
        /// an empty value.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion

    }
}
