/*
 * Records the sale of point cards to members and their reversal, and gives thin pass-through
 * access to stored sale records. Add sells a card for one term and AddBatchlly sells one card per
 * term in a list. Each first checks that the card is enabled, fills in the dates the card is
 * valid, and checks for terms already bought. It then writes, inside one transaction, the sale
 * row, the card held by the member, the member's running totals and the shop's bill sequence.
 * CXBill undoes an unused sale by writing a negative reversal bill, marking the original canceled
 * and voiding the member's card. The remaining methods wrap data-access calls and add this class's
 * exception prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.DataAccess.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using API = PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.Membershop.Core.Business.PointCard
{
    /// <summary>
    /// 会员计次卡购买业务类
    /// </summary>
    public class PointCardCharge
    {
        #region 属性和字段

        /// <summary>
        /// Prefix for the message of every exception this class rethrows. Only the inner message
        /// text is carried into the new exception.
        /// </summary>
        private const string CODE_PATH = "Core.PointCardCharge.";

        /// <summary>
        /// Core
        /// </summary>
        private DataAccess.PointCard.PointCardCharge pointCardChargeObj;

        #endregion


        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PointCardCharge()
        {
            // The single data-access object for sale records, shared by every method of this
            // instance. It is built once here and never replaced.
            pointCardChargeObj = new DataAccess.PointCard.PointCardCharge();
        }

        #endregion


        #region 购买计次卡
        /// <summary>
        /// 购买计次卡
        /// </summary>
        /// <param name="entity">计次卡销售实体类</param>
        /// <param name="term">期</param>
        /// <param name="cardInfo">计次卡信息</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        public bool Add(PointCardChargeInfo entity, string term, PointCardInfo cardInfo, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg is filled only for business rejections that return false. On success it
            // stays null, and any other failure is thrown instead of reported here.
            errorMsg = null;

            // Status codes are compared as the enum's integer written as a decimal string, so a
            // stored status of "1" matches an enum value of 1. The same pattern is used for every
            // status, type and rule below.
            if (cardInfo.Status == ((int)DictDataStatus.Disabled).ToString("d"))
            {
                errorMsg = "该计次卡已停用！";
                return false;
            }

            // Every exception inside this block, including those rethrown after rollback, reaches
            // the catch at the end. There it becomes a new Exception whose message is CODE_PATH
            // plus the method name plus the original message.
            try
            {
                // A new sale is a normal, active bill, so both links to a reversal bill
                // (BCX_BizNo, CX_BizNo) start empty. The bill number comes before the transaction
                // opens. Its sequence is advanced only near the end of the transaction, so a
                // rollback leaves the sequence unchanged.
                entity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                entity.BCX_BizNo = "";
                entity.CX_BizNo = "";
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.POINTCARD_CHARGE, systemConfig);

                // The member's copy of the card starts with all of its uses left: RemainingCount
                // equals SrvCount. CXBill later relies on that equality to tell whether the card
                // has been used.
                var memberPointCardModel = new MemberPointCardInfo();
                memberPointCardModel.MemberID = entity.MemberID;
                memberPointCardModel.PointCard_ID = entity.PointCard_ID;
                memberPointCardModel.PointCard_Type = entity.PointCard_Type;
                memberPointCardModel.PointCard_Name = entity.PointCard_Name;
                memberPointCardModel.PointCard_Price = entity.PointCard_Price;
                memberPointCardModel.PointCard_SrvCount = entity.PointCard_SrvCount;
                memberPointCardModel.PointCard_RemainingCount = entity.PointCard_SrvCount;
                memberPointCardModel.Got_Date = entity.Charge_Date;
                memberPointCardModel.Status = ((int)MemberPointCardStatus.Normal).ToString("d");
                memberPointCardModel.PointCard_Term = entity.PointCard_Term;

                var memberPointCardObj = new DataAccess.MemberPointCard();

                // Free-use cards start from today or from the next month. They end after a number
                // of weeks, months or years taken from the card definition. Any other enable rule
                // or unit throws, which rolls nothing back because no transaction is open yet.
                if (entity.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_Enable_Rule == ((int)PointCardEnableRule.Enable_Immediate).ToString("d"))
                    {
                        // Takes the current time including the time of day, so the end date
                        // carries the same clock time.
                        memberPointCardModel.PointCard_Begin_Date = DateTime.Now;
                    }
                    else if (cardInfo.PointCard_Enable_Rule == ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        // Moves one month ahead and keeps only its year and month. For example, a
                        // purchase on 31 January first becomes 28 or 29 February, and then the 1st
                        // of February, so the day of month never overflows.
                        DateTime nextDate = DateTime.Now.AddMonths(1);
                        memberPointCardModel.PointCard_Begin_Date = new DateTime(nextDate.Year, nextDate.Month, 1);
                    }
                    else
                    {
                        throw new Exception("未知的生效规则：" + cardInfo.PointCard_Enable_Rule);
                    }

                    if (cardInfo.PointCard_ValidTerm_Unit == "周")
                    {
                        // Weeks are converted to days, so a ValidTerm_Number of 2 ends 14 days
                        // after the begin date.
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddDays(cardInfo.PointCard_ValidTerm_Number * 7);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        // AddMonths clamps to the last valid day. A begin date on the 31st plus
                        // one month ends on the 30th, 29th or 28th of the next month.
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddMonths(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddYears(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else
                    {
                        throw new Exception("未知的 PointCard_ValidTerm_Unit :" + cardInfo.PointCard_ValidTerm_Unit);
                    }
                }
                else if (entity.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    // Duplicate check for fixed-period cards: the same member, card type and card
                    // may hold each term only once while its card is in Normal status. Only the
                    // 100 newest rows, by RID, are examined.
                    DataTable dtbData = memberPointCardObj.GetTopXDataList(100, "MemberID='" + EscapeSqlValue(entity.MemberID) + "' AND PointCard_Type='" + EscapeSqlValue(entity.PointCard_Type) + "' AND PointCard_ID='" + EscapeSqlValue(entity.PointCard_ID.ToString()) + "' AND Status='" + MemberPointCardStatus.Normal.ToString("d") + "'", "RID DESC");
                    // Each stored term is compared with the term argument as an exact,
                    // case-sensitive string. The first match rejects the purchase.
                    foreach (DataRow dr in dtbData.Rows)
                    {
                        string bcTerm = dr["PointCard_Term"].ToString();
                        if (bcTerm.Equals(term))
                        {
                            errorMsg = "您已购买过 " + bcTerm + " 计次卡，不能再重复购买！";
                            return false;
                        }
                    }

                    // For fixed cards the term string supplies the period. The first four
                    // characters are the year and characters five and six are the month, so the
                    // term must be at least six characters long or Substring throws.
                    if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        int year = int.Parse(term.Substring(0, 4));
                        int month = 0;
                        string monthStr = term.Substring(4, 2);
                        // A leading zero is dropped before parsing, so month digits "03" become
                        // "3" and then the number 3.
                        if (monthStr.StartsWith("0"))
                        {
                            monthStr = monthStr.Remove(0, "0".Length);
                        }
                        month = int.Parse(monthStr);
                        // The card covers one whole calendar month. For month 3 it begins on the
                        // 1st of March, and adding a month then subtracting a day ends it on the
                        // 31st of March. For month 2 the end falls on the 28th or 29th as the
                        // calendar requires.
                        DateTime beginDate = new DateTime(year, month, 1);
                        DateTime endDate = beginDate.AddMonths(1).AddDays(-1);

                        memberPointCardModel.PointCard_Begin_Date = beginDate;
                        memberPointCardModel.PointCard_End_Date = endDate;
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        // For yearly terms only the first four characters are used. The card then
                        // runs from 1 January to 31 December of that year.
                        int year = int.Parse(term.Substring(0, 4));
                        DateTime beginDate = new DateTime(year, 1, 1);
                        DateTime endDate = beginDate.AddYears(1).AddDays(-1);

                        memberPointCardModel.PointCard_Begin_Date = beginDate;
                        memberPointCardModel.PointCard_End_Date = endDate;
                    }
                }
                else
                {
                    throw new Exception("未知的计次消费卡类型：" + entity.PointCard_Type);
                }

                // The computed dates are copied onto the sale row as well, so the sale record and
                // the member's card record hold the same validity period.
                entity.PointCard_Begin_Date = memberPointCardModel.PointCard_Begin_Date;
                entity.PointCard_End_Date = memberPointCardModel.PointCard_End_Date;

                int outNewRID = 0;

                // All of the writes below either commit together or not at all. Every step that
                // returns false is turned into an exception so that the catch rolls the whole set
                // back.
                using (var trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        // The sale row goes in first because its new RID is needed to link the
                        // member's card to this sale.
                        if (!pointCardChargeObj.Insert(entity, trans.Transaction, out outNewRID))
                        {
                            throw new Exception("添加计次卡销售记录失败！");
                        }

                        //在线支付需要更新支付表的status和线下支付流水号字段
                        if (!string.IsNullOrEmpty(entity.Payonline_OrderNo))
                        {
                            // Only sales paid online carry an order number. For those, the local
                            // payment order is tied to this bill number in the same transaction.
                            if (!new Payonline().UpdateLocalSystemOrderInfo(entity.Payonline_OrderNo, entity.BizNo, trans.Transaction))
                            {
                                throw new Exception("更新在线支付本地系统订单信息失败！");
                            }
                        }

                        // Stores the sale RID on the member's card. CXBill later finds this card
                        // through the same link.
                        memberPointCardModel.PointCardCharge_ID = outNewRID;
                        if (!memberPointCardObj.Insert(memberPointCardModel, trans.Transaction))
                        {
                            throw new Exception("将计次卡记入到会员账下失败！");
                        }

                        // Adds the amount paid to the member's running total of card purchases.
                        // CXBill subtracts it again by passing a negative amount.
                        if (!API.Member.UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, trans.Transaction))
                        {
                            throw new Exception("更新会员累计充次金额失败！");
                        }

                        // Counts this purchase as one more card bought by the member. CXBill
                        // passes -1 to undo it.
                        if (!API.Member.UpdateTotalPointCardChargeCount(entity.MemberID, 1, trans.Transaction))
                        {
                            throw new Exception("更新会员累计充次次数失败！");
                        }

                        // Advances the shop's bill sequence last. A failure anywhere earlier rolls
                        // back without consuming the bill number made at the start.
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.POINTCARD_CHARGE, trans.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }

                        // Commits the transaction. Reaching the return means every write above
                        // succeeded.
                        trans.Complete();

                        return true;
                    }
                    catch (Exception)
                    {
                        // Undoes every write made so far. The rethrow then passes the failure to
                        // the outer catch for wrapping.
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
                // Wraps the failure message with the class prefix and method name.
                throw new Exception(CODE_PATH + "PointCardCharge.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 批量下单
        /// <summary>
        /// 批量下单
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="termList"></param>
        /// <param name="cardInfo"></param>
        /// <param name="systemConfig"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool AddBatchlly(PointCardChargeInfo entity, List<string> termList, PointCardInfo cardInfo, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // Same contract as Add: null on success, a message only for the disabled-card or
            // already-bought rejections, and exceptions for everything else.
            errorMsg = null;

            if (cardInfo.Status == ((int)DictDataStatus.Disabled).ToString("d"))
            {
                errorMsg = "该计次卡已停用！";
                return false;
            }

            try
            {
                // These bill fields are shared by every sale row the loop writes. BizNo and
                // PointCard_Term are set per term inside the transaction instead.
                entity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                entity.BCX_BizNo = "";
                entity.CX_BizNo = "";

                // One member-card model is reused for every term. Each loop pass overwrites its
                // term, dates and charge link before inserting it, so every inserted row reflects
                // the current term.
                var memberPointCardModel = new MemberPointCardInfo();
                memberPointCardModel.MemberID = entity.MemberID;
                memberPointCardModel.PointCard_ID = entity.PointCard_ID;
                memberPointCardModel.PointCard_Type = entity.PointCard_Type;
                memberPointCardModel.PointCard_Name = entity.PointCard_Name;
                memberPointCardModel.PointCard_Price = entity.PointCard_Price;
                memberPointCardModel.PointCard_SrvCount = entity.PointCard_SrvCount;
                memberPointCardModel.PointCard_RemainingCount = entity.PointCard_SrvCount;
                memberPointCardModel.Got_Date = entity.Charge_Date;
                memberPointCardModel.Status = ((int)MemberPointCardStatus.Normal).ToString("d");
                memberPointCardModel.PointCard_Term = entity.PointCard_Term;

                //会员门店Code是会员所绑定的门店
                MemberBasicInfo memberInfo = API.Member.GetEntity(entity.MemberID);
                // The member's card is tagged with the shop the member is bound to, which can
                // differ from the selling shop in entity.Shop_Code. If the member lookup yields
                // null, reading Shop_Code throws and the outer catch wraps the error.
                memberPointCardModel.Member_Shop_Code = memberInfo.Shop_Code;

                var memberPointCardObj = new DataAccess.MemberPointCard();

                if (entity.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    if (cardInfo.PointCard_Enable_Rule == ((int)PointCardEnableRule.Enable_Immediate).ToString("d"))
                    {
                        // Unlike Add, this path truncates to midnight, so the begin and end dates
                        // of a free-use card carry no time of day.
                        memberPointCardModel.PointCard_Begin_Date = DateTime.Now.Date;
                    }
                    else if (cardInfo.PointCard_Enable_Rule == ((int)PointCardEnableRule.Enable_NextMonth).ToString("d"))
                    {
                        DateTime nextDate = DateTime.Now.AddMonths(1);
                        memberPointCardModel.PointCard_Begin_Date = new DateTime(nextDate.Year, nextDate.Month, 1);
                    }
                    else
                    {
                        throw new Exception("未知的生效规则：" + cardInfo.PointCard_Enable_Rule);
                    }

                    if (cardInfo.PointCard_ValidTerm_Unit == "周")
                    {
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddDays(cardInfo.PointCard_ValidTerm_Number * 7);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "月")
                    {
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddMonths(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                    {
                        memberPointCardModel.PointCard_End_Date = memberPointCardModel.PointCard_Begin_Date.AddYears(cardInfo.PointCard_ValidTerm_Number);
                    }
                    else
                    {
                        throw new Exception("未知的 PointCard_ValidTerm_Unit :" + cardInfo.PointCard_ValidTerm_Unit);
                    }

                    // For free-use cards the dates are set once here. Every term in the list then
                    // gets the same validity period.
                    entity.PointCard_Begin_Date = memberPointCardModel.PointCard_Begin_Date;
                    entity.PointCard_End_Date = memberPointCardModel.PointCard_End_Date;
                }
                else if (entity.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    // This filter matches the member, card ID and Normal status but not the card
                    // type. Every stored term among the 100 newest rows is then checked against
                    // the whole requested list.
                    DataTable dtbData = memberPointCardObj.GetTopXDataList(100, "MemberID='" + EscapeSqlValue(entity.MemberID) + "' AND PointCard_ID='" + EscapeSqlValue(entity.PointCard_ID.ToString()) + "' AND Status='" + MemberPointCardStatus.Normal.ToString("d") + "'", "RID DESC");
                    int memberpointCount = dtbData.Rows.Count;
                    // Walks the rows backwards; the query returned them newest first, so this goes
                    // from oldest to newest among them. The first stored term found in termList
                    // rejects the entire batch before anything is written.
                    for (int i = memberpointCount - 1; i >= 0; i--)
                    {
                        string bcTerm = dtbData.Rows[i]["PointCard_Term"].ToString();
                        if (termList.Contains(bcTerm))
                        {
                            errorMsg = "您已购买过 " + bcTerm + " 计次卡，不能再重复购买！";
                            return false;
                        }
                    }
                }
                else
                {
                    throw new Exception("未知的计次消费卡类型：" + entity.PointCard_Type);
                }

                // Every term shares one transaction, so a failure on any term rolls back the terms
                // already written in this call.
                using (var trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        int outNewRID = 0;

                        // Each term gets its own sale row, member card, bill number and total
                        // updates. An empty termList therefore writes nothing and still returns
                        // true.
                        foreach (string s in termList)
                        {
                            entity.PointCard_Term = s;
                            // The bill number is fetched through the same transaction that
                            // advances the sequence at the end of each pass. The lookup therefore
                            // runs alongside that pass's sequence update.
                            entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.POINTCARD_CHARGE, systemConfig, trans.Transaction);
                            memberPointCardModel.PointCard_Term = s;

                            // Fixed cards take their dates from each term, using the same month
                            // and year parsing as Add. For example, month digits "07" give the 1st
                            // to the 31st of July.
                            if (entity.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                            {
                                if (cardInfo.PointCard_ValidTerm_Unit == "月")
                                {
                                    int year = int.Parse(s.Substring(0, 4));
                                    int month = 0;
                                    string monthStr = s.Substring(4, 2);
                                    if (monthStr.StartsWith("0"))
                                    {
                                        monthStr = monthStr.Remove(0, "0".Length);
                                    }
                                    month = int.Parse(monthStr);
                                    DateTime beginDate = new DateTime(year, month, 1);
                                    DateTime endDate = beginDate.AddMonths(1).AddDays(-1);

                                    memberPointCardModel.PointCard_Begin_Date = beginDate;
                                    memberPointCardModel.PointCard_End_Date = endDate;
                                }
                                else if (cardInfo.PointCard_ValidTerm_Unit == "年")
                                {
                                    int year = int.Parse(s.Substring(0, 4));
                                    DateTime beginDate = new DateTime(year, 1, 1);
                                    DateTime endDate = beginDate.AddYears(1).AddDays(-1);

                                    memberPointCardModel.PointCard_Begin_Date = beginDate;
                                    memberPointCardModel.PointCard_End_Date = endDate;
                                }

                                entity.PointCard_Begin_Date = memberPointCardModel.PointCard_Begin_Date;
                                entity.PointCard_End_Date = memberPointCardModel.PointCard_End_Date;
                            }

                            // Each pass inserts a fresh sale row and links the member's card to
                            // its new RID. The same entity object is reused, with its term, bill
                            // number and dates already updated for this pass.
                            if (!pointCardChargeObj.Insert(entity, trans.Transaction, out outNewRID))
                            {
                                throw new Exception("添加计次卡销售记录失败！");
                            }

                            memberPointCardModel.PointCardCharge_ID = outNewRID;
                            if (!memberPointCardObj.Insert(memberPointCardModel, trans.Transaction))
                            {
                                throw new Exception("将计次卡记入到会员账下失败！");
                            }

                            // The full Pay_Amount is added once per term. Three terms at 100 each
                            // raise the member's total by 300 and the purchase count by 3.
                            if (!API.Member.UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, trans.Transaction))
                            {
                                throw new Exception("更新会员累计充次金额失败！");
                            }

                            if (!API.Member.UpdateTotalPointCardChargeCount(entity.MemberID, 1, trans.Transaction))
                            {
                                throw new Exception("更新会员累计充次次数失败！");
                            }

                            if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.POINTCARD_CHARGE, trans.Transaction))
                            {
                                throw new Exception("更新单据序号失败！");
                            }
                        }

                        // Commits all terms at once, after the loop has finished without an
                        // exception.
                        trans.Complete();

                        return true;
                    }
                    catch (Exception)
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
                // Wraps the failure message with the class prefix, which names Add even for this
                // batch method.
                throw new Exception(CODE_PATH + "PointCardCharge.Add(...):" + ex.Message);
            }
        }
        #endregion


        #region 撤销计次卡购买记录
        /// <summary>
        /// 撤销计次卡购买记录
        /// </summary>
        /// <param name="key"></param>
        /// <param name="errorMsg"></param>
        /// <param name="args"></param>
        /// <returns>操作成功返回true，否则返回false</returns>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg is set only for the business rejections below. Failures while writing are
            // thrown and wrapped instead.
            errorMsg = null;

            try
            {
                // Loads the original sale. A null result or a zero RID means no such record and is
                // treated as missing.
                var entity = GetEntity(key);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }

                // A bill already marked Canceled cannot be reversed again.
                if (entity.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }

                // The reversal must be made by the shop that made the sale.
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }

                // When actType is "2", the operator making the reversal must be the same as the
                // original sale's operator. Other actType values skip this check.
                if ((actType == "2") && (operatorCode != entity.Operator_Code))
                {
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }

                // Finds the member's card through the sale RID that Add or AddBatchlly stored on
                // it.
                var pointCardInfo = new MemberPointCard().GetEntityByPointCardChargeID(entity.RID);

                if (pointCardInfo == null || pointCardInfo.RID == 0)
                {
                    errorMsg = "会员记次卡信息不存在或已丢失！";
                    return false;
                }

                // Any use of the card lowers RemainingCount below SrvCount and blocks the
                // reversal. For example, a 10-use card with 8 left has been used twice and cannot
                // be reversed.
                if (pointCardInfo.PointCard_SrvCount > pointCardInfo.PointCard_RemainingCount)
                {
                    errorMsg = "该计次卡已经进行过划次消费，不能再撤销交易！";
                    return false;
                }

                //将原金额取负值
                entity.Pay_Amount = entity.Pay_Amount * new decimal(-1);
                // The loaded original entity is reused as the reversal bill. Its amount was
                // negated just above, so a sale of 100 becomes a reversal of -100. The reversal
                // itself is a Normal bill of type CXBill, dated now and recorded under the current
                // operator.
                entity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)BillType.CXBill).ToString("d");
                entity.Charge_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // The reversal starts as not yet settled by the operator, whatever the original's
                // settlement state was.
                entity.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                // The reversal points back to the original's bill number, and the original will
                // point forward to the reversal at the CX_BizNo update.
                entity.BCX_BizNo = entity.BizNo;

                // The reversal number is the original number with its normal prefix swapped for
                // the reversal prefix. If the normal prefix is two characters long, the first two
                // characters are dropped and the rest is kept. An original number shorter than
                // that prefix makes Remove throw.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                // The reversal row, both updates to the original, voiding the card and the total
                // adjustments commit or roll back together.
                using (var trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        int outNewRID = 0;


                        // Writes the reversal bill as a separate sale row. The original row stays
                        // in place and is only re-marked by the next two steps.
                        if (!pointCardChargeObj.Insert(entity, trans.Transaction, out outNewRID))
                        {
                            throw new Exception("添加计次卡销售记录失败！");
                        }

                        // Marks the original sale as Canceled, found by its RID key. This is the
                        // state the check above looks for on a second attempt.
                        if (!pointCardChargeObj.UpdateBillStatus(key, ((int)BillStatus.Canceled).ToString("d"), trans.Transaction))
                        {
                            throw new Exception("更新原单据的Bill_Status失败！");
                        }

                        // Stores the reversal's bill number on the original, completing the
                        // two-way link between the two bills.
                        if (!pointCardChargeObj.UpdateCXBizNo(key, entity.BizNo, trans.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }

                        // Voids the member's card, found through its link to the original sale, so
                        // it can no longer be used.
                        if (!new MemberPointCard().UpdateStatus(pointCardInfo.PointCardCharge_ID, ((int)MemberPointCardStatus.Canceld).ToString("d"), trans.Transaction))
                        {
                            throw new Exception("作废会员账下的计次卡失败！");
                        }

                        // Pay_Amount is already negative here, so this lowers the member's running
                        // purchase total by the original amount.
                        if (!API.Member.UpdateTotalPointCardChargeAmount(entity.MemberID, entity.Pay_Amount, trans.Transaction))
                        {
                            throw new Exception("更新会员累计充次金额失败！");
                        }

                        // Undoes the +1 that the purchase added to the member's purchase count.
                        if (!API.Member.UpdateTotalPointCardChargeCount(entity.MemberID, -1, trans.Transaction))
                        {
                            throw new Exception("更新会员累计充次次数失败！");
                        }

                        // Commits the reversal.
                        trans.Complete();

                        return true;
                    }
                    catch (Exception)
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
                // Wraps the failure message with the class prefix and the method label written
                // here.
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + ex.Message);
            }

        }
        #endregion

        #region 删除计次卡购买记录
        /// <summary>
        /// 删除计次卡购买记录
        /// </summary>
        /// <param name="rID">计次卡销售编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数</param>
        /// <returns>操作成功返回true，否则返回false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Always null. Failures surface only as exceptions or as a false return.
            errorMsg = null;

            try
            {
                // Passes the RID straight to data access. This method itself makes no change to
                // the member's card or running totals.
                return (pointCardChargeObj.Delete(rID));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.Delete(...):" + ex.Message);
            }

        }
        #endregion

        #region 更新计次卡购买记录
        /// <summary>
        /// 更新计次卡购买记录
        /// </summary>
        /// <param name="entity">计次卡销售实体类</param>
        /// <param name="oldName">修改前的名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">参数</param>
        /// <returns>操作成功返回true，否则返回false</returns>        
        public bool Update(PointCardChargeInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Hands the entity straight to data access. oldName and args are not read here.
                return (pointCardChargeObj.Update(entity));
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取计次卡购买记录信息

        /// <summary>
        /// 获取计次卡购买记录信息
        /// </summary>
        /// <param name="rID">计次卡销售编号</param>
        /// <returns>计次卡购买记录实体</returns>
        public PointCardChargeInfo GetEntity(int rID)
        {
            try
            {
                // Looks a sale up by its RID. CXBill uses this overload to load the original bill.
                return pointCardChargeObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取计次卡购买记录信息
        /// </summary>
        /// <param name="bizNo">单据号</param>
        /// <returns>计次卡购买记录实体</returns>
        public PointCardChargeInfo GetEntity(string bizNo)
        {
            try
            {
                // Looks a sale up by its bill number (BizNo) rather than its RID.
                return pointCardChargeObj.GetEntity(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据sql过滤条件得到所有结果
        /// <summary>
        /// 根据sql过滤条件得到所有结果
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>经过查询过滤后记录的DataTable类型</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through unchanged, so callers must supply text
                // that data access can place into its query.
                return pointCardChargeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据sql过滤条件得到所有结果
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
                // Paged form of the same query. How page numbers and sizes are counted is decided
                // by data access.
                return pointCardChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取所有符合条件数据项的数量
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns>符合条件的记录总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts the rows that match the same kind of filter, for use alongside the paged
                // list.
                return pointCardChargeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定SQL条件下的总金额
        /// </summary>
        /// <param name="sqlFilter">指定SQL过滤条件</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            try
            {
                // totalCharges is filled by the data-access call. If that call throws, the wrapped
                // exception replaces any result.
                pointCardChargeObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据过滤条件得到所有结果
        /// <summary>
        /// 根据过滤条件得到所有结果
        /// </summary>
        /// <param name="sqlCondition">SQL过滤条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>经过查询过滤后的实体集合</returns>
        public List<PointCardChargeInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtbEntities = pointCardChargeObj.GetDataList(sqlCondition, orderBy);
                // Converts the unpaged query result into entities with the shared row converter.
                return ConvertDataTableToEntityList(dtbEntities);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据过滤条件得到所有结果
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<PointCardChargeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbEntities = pointCardChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Converts the paged query result into entities with the same converter.
                return ConvertDataTableToEntityList(dtbEntities);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointCardCharge.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region 将DataTable转换成实体集合
        /// <summary>
        /// 将DataTable转换成实体集合
        /// </summary>
        /// <param name="dtbEntities"></param>
        /// <returns></returns>
        private List<PointCardChargeInfo> ConvertDataTableToEntityList(DataTable dtbEntities)
        {
            // Builds one entity per row, in table order. A DBNull column leaves that property at
            // the entity's default value. Every named column must exist in the table, or the
            // DataRow indexer throws.
            var collections = new List<PointCardChargeInfo>();
            PointCardChargeInfo entity = null;
            for (int i = 0; i < dtbEntities.Rows.Count; i++)
            {
                entity = new PointCardChargeInfo();
                DataRow dr = dtbEntities.Rows[i];

                // Numeric, date and decimal columns go through Convert. Text columns go through
                // ToString.
                if (dr["RID"] != System.DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["CardNo"] != System.DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != System.DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != System.DBNull.Value)
                {
                    entity.Name = dr["Name"].ToString();
                }
                if (dr["Sex"] != System.DBNull.Value)
                {
                    entity.Sex = dr["Sex"].ToString();
                }
                if (dr["MobileNo"] != System.DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["BizNo"] != System.DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
                }
                if (dr["Charge_Date"] != System.DBNull.Value)
                {
                    entity.Charge_Date = Convert.ToDateTime(dr["Charge_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["PayType_Code"] != System.DBNull.Value)
                {
                    entity.PayType_Code = dr["PayType_Code"].ToString();
                }
                if (dr["PayType_Name"] != System.DBNull.Value)
                {
                    entity.PayType_Name = dr["PayType_Name"].ToString();
                }
                if (dr["Pay_Amount"] != System.DBNull.Value)
                {
                    entity.Pay_Amount = Convert.ToDecimal(dr["Pay_Amount"]);
                }
                if (dr["PointCard_ID"] != System.DBNull.Value)
                {
                    entity.PointCard_ID = dr["PointCard_ID"].ToString();
                }
                if (dr["PointCard_Type"] != System.DBNull.Value)
                {
                    entity.PointCard_Type = dr["PointCard_Type"].ToString();
                }
                if (dr["PointCard_Name"] != System.DBNull.Value)
                {
                    entity.PointCard_Name = dr["PointCard_Name"].ToString();
                }
                if (dr["PointCard_Price"] != System.DBNull.Value)
                {
                    entity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
                }
                if (dr["PointCard_SrvCount"] != System.DBNull.Value)
                {
                    entity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
                }
                if (dr["PointCard_Begin_Date"] != System.DBNull.Value)
                {
                    entity.PointCard_Begin_Date = Convert.ToDateTime(dr["PointCard_Begin_Date"]);
                }
                if (dr["PointCard_End_Date"] != System.DBNull.Value)
                {
                    entity.PointCard_End_Date = Convert.ToDateTime(dr["PointCard_End_Date"]);
                }
                if (dr["PointCard_Term"] != System.DBNull.Value)
                {
                    entity.PointCard_Term = dr["PointCard_Term"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Bill_Status"] != System.DBNull.Value)
                {
                    entity.Bill_Status = dr["Bill_Status"].ToString();
                }
                if (dr["Bill_Type"] != System.DBNull.Value)
                {
                    entity.Bill_Type = dr["Bill_Type"].ToString();
                }
                if (dr["BCX_BizNo"] != System.DBNull.Value)
                {
                    entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }
                if (dr["CX_BizNo"] != System.DBNull.Value)
                {
                    entity.CX_BizNo = dr["CX_BizNo"].ToString();
                }
                if (dr["Settle_Account_Flag"] != DBNull.Value)
                {
                    entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }

                if (dr["Payonline_OrderNo"] != DBNull.Value)
                {
                    entity.Payonline_OrderNo = dr["Payonline_OrderNo"].ToString();
                }

                // Every row is added even when all of its columns were null, so the list count
                // always equals the row count.
                collections.Add(entity);
            }
            return collections;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example a'b becomes a''b. A null stays null, and string concatenation turns that
            // null into an empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
