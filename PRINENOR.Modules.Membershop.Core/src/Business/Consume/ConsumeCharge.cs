/*
 * Runs a shop checkout and voids a saved one. Charge first checks the bill without writing
 * anything: stopped items, customer type and member account, any voucher, and prepaid service
 * counts. It then writes the checkout record and each of its effects in one TransactionWrapper
 * transaction, and advances the bill-number sequence last. CXBill checks that a checkout may be
 * voided, negates every figure to make a void bill, and in one transaction writes that bill and
 * reverses each effect it finds under the original number. Both return false with errorMsg when a
 * check fails, and rethrow other errors prefixed with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;

using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Business;

using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.DataAccess.Consume;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

using CustomerType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType;
using ChargeBizType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType;
using VoucherUsingFlag = PRINENOR.Modules.Membershop.Core.Enums.Voucher.VoucherUsingFlag;
using BillStatus = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus;
using BillType = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType;
using IsAutoStockManage = PRINENOR.Modules.Membershop.Core.Enums.StockManage.IsAutoStockManage;
using PayType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType;
using ChargeItemType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType;
using Member = PRINENOR.BizComponents.Member.API.Member;
using ChargeItemInfo = PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo;
using BizEntityExtendColumn = PRINENOR.Modules.Membershop.Core.Business.Basic.BizEntityExtendColumn;

namespace PRINENOR.Modules.Membershop.Core.Business.Consume
{
    /// <summary>
    /// 收银业务
    /// </summary>
    public class ConsumeCharge
    {
        /// <summary>
        /// This prefix is placed in front of every message rethrown by this class.
        /// </summary>
        private const string CODE_PATH = "Core.ConsumeCharge.";

        /// <summary>
        /// The data-access counterpart of this class, created once per instance by the constructor.
        /// Both Charge and CXBill use it only for PointCardConsume. Charge passes the point-card
        /// quantity as entered, and CXBill passes it after negation, so the same call both adds
        /// point-card uses and gives them back.
        /// </summary>
        private DataAccess.Consume.ConsumeCharge chargeObj = null;

        /// <summary>
        /// Nothing else is prepared here. Every other business or data-access object either method
        /// needs is created inside the call that uses it, so an instance holds no state between
        /// calls apart from chargeObj.
        /// </summary>
        public ConsumeCharge()
        {
            this.chargeObj = new DataAccess.Consume.ConsumeCharge();
        }

        /// <summary>
        /// 收银
        /// </summary>
        /// <param name="chargeMasterInfo">收银主表模型实体</param>
        /// <param name="extendColumnMetas">业务对象扩展字段元数据模型集合</param> 
        /// <param name="systemConfig"></param>
        /// <param name="chargeBizNo">返回交易业务编号</param>
        /// <param name="errorMsg">返回错误信息</param>
        /// <param name="args">参数数组（为了保持收银接口与会员收银接口签名的一致性而增加的参数数组）</param>
        /// <returns></returns>
        public bool Charge(ChargeMasterInfo chargeMasterInfo, List<BizEntityExtendColumnInfo> extendColumnMetas, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, params object[] args)
        {
            // Both out values are set first so every early return, including the validation
            // failures below, hands the caller defined values. chargeBizNo gets the real number
            // only after the checkout row has been added inside the transaction.
            chargeBizNo = null;
            errorMsg = null;

            // The checks in this outer block only read data. When a rule fails they return false
            // with errorMsg, and nothing has been written at that point. Any exception reaches the
            // catch at the end and is rewrapped, including one rethrown from the inner transaction
            // block after its rollback.
            try
            {
                #region >> 收银前置条件检测

                #region >> 检查未上架商品是否已停售！

                // Each bill line adds one quoted code. A code repeated on several lines therefore
                // appears several times in the list, which does not change the set of rows the IN
                // condition returns.
                List<string> itemCodeList = new List<string>();
                foreach (ChargeItemInfo item in chargeMasterInfo.ChargeItems)
                {
                    // Single quotes are doubled because the codes are built into an IN (...)
                    // condition string.
                    itemCodeList.Add("'" + EscapeSqlValue(item.Item_Code) + "'");
                }
                string codeStr = string.Join(",", itemCodeList.ToArray());
                string queryConditions = "Item_Code IN (" + codeStr + ")";
                // The item rows read here are kept in chargeItemDT and searched again during
                // stock-out, where their Is_Auto_StockManage flag decides whether a product line
                // leaves stock. Only codes that have a row in this table are tested for stopped
                // status. A bill code with no row passes this test.
                DataTable chargeItemDT = new Basic.ChargeItem().GetDataList(queryConditions, "RID ASC");
                foreach (DataRow dr in chargeItemDT.Rows)
                {
                    string itemName = dr["Item_Name"].ToString();
                    // Status is compared as text with the enum's numeric form from ToString("d").
                    // The column is therefore expected to hold the number, not the enum name.
                    string status = dr["Status"].ToString();
                    // One stopped item rejects the whole checkout.
                    if (status == DictDataStatus.Disabled.ToString("d"))
                    {
                        // Rows are walked in RID order, so the first stopped item found names the
                        // message. Any remaining items are not reported.
                        errorMsg = itemName + " 已停售！";
                        return false;
                    }
                }

                #endregion

                #region >> 检测和准备会员消费记录

                // At this point the object only carries MemberID into ConsumePrepare. Inside the
                // transaction a fresh MemberConsumeTransactionInfo is built from scratch for the
                // actual member posting.
                MemberConsumeTransactionInfo consumeTranInfo = new MemberConsumeTransactionInfo();

                // Both stay null for a walk-in customer. Later member-only steps read them:
                // memberBasicInfo for Sex and Introducer_ID, and memberRelationshipInfo for
                // Life_Line. The commission condition tests Customer_Type before Introducer_ID,
                // and && stops at the first false test, so a walk-in bill never reaches the null
                // reference.
                MemberBasicInfo memberBasicInfo = null;
                MemberRelationshipInfo memberRelationshipInfo = null;
                // Cost_Points is forced to 0, so this checkout never spends points.
                chargeMasterInfo.Cost_Points = 0;
                // Customer types other than Member and FreeCustomer match neither branch. They get
                // neither the member account checks nor the refusal of wallet payment.
                if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                {
                    consumeTranInfo.MemberID = chargeMasterInfo.MemberID;
                    // ConsumePrepare fills memberBasicInfo, including the Account_Balance used in
                    // the next check. When it fails, its own errorMsg is returned unchanged.
                    if (!Member.ConsumePrepare(consumeTranInfo, systemConfig, out memberBasicInfo, out errorMsg))
                    {
                        return false;
                    }

                    // Find returns the first matching payment, so only the first Wallet line is
                    // compared with the balance. For example, a balance of 80.00 against a Wallet
                    // line of 100.00 gives the insufficient-balance message. A balance of exactly
                    // 100.00 passes, because the test is strictly less than.
                    ChargePaymentInfo accountBalancePaymentInfo = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == PayType.Wallet.ToString("d");
                    });
                    // A deposit payment must not exceed the member's current balance at the time
                    // of this check.
                    if (accountBalancePaymentInfo != null && memberBasicInfo.Account_Balance < accountBalancePaymentInfo.PayAmount)
                    {
                        errorMsg = "账户余额不足！";
                        return false;
                    }

                    // The relationship row is read here, outside the transaction. It is used later
                    // only to build the introducer chain for commissions, and only when the member
                    // has an Introducer_ID.
                    memberRelationshipInfo = new MemberRelationship().GetEntity(chargeMasterInfo.MemberID);
                }
                else if (chargeMasterInfo.Customer_Type == CustomerType.FreeCustomer.ToString("d"))
                {
                    ChargePaymentInfo paymentInfo = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        // Wallet (balance) payment is refused for walk-in customers.
                        return payment.PayType_Code == PayType.Wallet.ToString("d");
                    });
                    // The message shows the PayType_Name of the refused payment, so it names the
                    // payment line that blocks the checkout.
                    if (paymentInfo != null)
                    {
                        errorMsg = "对于散客，支付方式不能为：" + paymentInfo.PayType_Name + "！";
                        return false;
                    }
                }

                #endregion

                #region >> 检查代金券可用性

                // The voucher checks apply to every customer type. Only the first Voucher payment
                // is examined. The instance read here is kept in voucherInstanceInfo so the
                // transaction can later mark the same instance Used.
                ChargePaymentInfo voucherPayment = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == PayType.Voucher.ToString("d");
                    });
                VoucherInstanceInfo voucherInstanceInfo = null;
                if (voucherPayment != null)
                {
                    // The payment's Certificate_No is the voucher instance number. A missing
                    // instance and one with an empty VoucherNo are treated alike: both count as
                    // not found.
                    voucherInstanceInfo = new Voucher.Voucher().GetVoucherInstanceEntity(voucherPayment.Certificate_No);
                    if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券不存在或已删除!";
                        return false;
                    }
                    // The tests run in a fixed order: used, ownership, not yet valid, expired,
                    // minimum spend. The first one that fails supplies the message, and the tests
                    // after it are not run.
                    if (voucherInstanceInfo.Using_Flag == VoucherUsingFlag.Used.ToString("d"))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券已经使用过，不能再次使用!";
                        return false;
                    }
                    // A member may only use their own voucher.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d") && voucherInstanceInfo.MemberID != chargeMasterInfo.MemberID)
                    {
                        // The message names the bill's customer through chargeMasterInfo.Name, not
                        // the voucher's owner.
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券的拥有者不是" + chargeMasterInfo.Name + "!";
                        return false;
                    }
                    // A walk-in may only use a voucher that has no owner.
                    if (chargeMasterInfo.Customer_Type == CustomerType.FreeCustomer.ToString("d") && !string.IsNullOrEmpty(voucherInstanceInfo.MemberID))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券的拥有者不是散客，而是会员" + voucherInstanceInfo.MemberID;
                        return false;
                    }
                    // The voucher is valid only between its take-effect and expiry dates,
                    // inclusive, measured against Operate_Date.
                    if (chargeMasterInfo.Operate_Date < voucherInstanceInfo.Voucher_TakeEffect_Date)
                    {
                        errorMsg = "该代金券尚未生效，暂不能使用！";
                        return false;
                    }
                    if (chargeMasterInfo.Operate_Date > voucherInstanceInfo.Voucher_Expire_Date)
                    {
                        errorMsg = "该代金券已过期，不能再使用！";
                        return false;
                    }
                    // The minimum spend is compared with Charges, the amount after discounts, not
                    // with Costs.
                    if (chargeMasterInfo.Charges < voucherInstanceInfo.VoucherDictInfo.Limit_MinConsumeAmount_PerBill)
                    {
                        // The minimum is shown with two decimals. For example, a limit of 100 is
                        // displayed as 100.00.
                        errorMsg = "只有当消费总额满" + string.Format("{0:F2}", voucherInstanceInfo.VoucherDictInfo.Limit_MinConsumeAmount_PerBill) + "元时，才能使用该代金券！";
                        return false;
                    }
                }

                #endregion

                #region >> 检查划次消费项目的可消费数量

                // The prepaid rows read here are a snapshot taken before the transaction. The
                // allocation inside the transaction walks this same table, not a fresh read, so
                // the availability check and the allocation use identical figures. For other
                // checkout types it stays null.
                DataTable memberChargeDT = null;

                // Only NormalPointConsumeCharge uses prepaid service counts. Rows count only if
                // they have units left and expire strictly after now.
                if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalPointConsumeCharge.ToString("d"))
                {
                    MemberChargeItem memberChargeObj = new MemberChargeItem();
                    // The member ID is quote-doubled before it is placed in the condition. The
                    // cut-off is the current time to the minute, written in invariant-culture
                    // text, so the condition string does not depend on the machine's date format.
                    string condStr = "MemberID='" + EscapeSqlValue(chargeMasterInfo.MemberID) + "' AND (Quantity-Consumed_Quantity)>0 AND Expire_Date>'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) + "'";
                    // The sort by Item_Code then Expire_Date is what the allocation later relies
                    // on to draw the soonest-expiring row first. An empty result rejects the whole
                    // checkout before any bill line is examined.
                    memberChargeDT = memberChargeObj.GetDataList(condStr, "Item_Code ASC,Expire_Date ASC");
                    if (memberChargeDT == null || memberChargeDT.Rows.Count == 0)
                    {
                        errorMsg = "该会员无可划次消费项目！";
                        return false;
                    }
                    // For example, two bill lines of code A ask for 2 and 3, with 4 available in
                    // total. The first line compares 2 with 4 and passes. The second adds both
                    // lines to get 5, which exceeds 4, so the bill is refused with 5.00 and 4.00
                    // in the message. A code with no rows has a total of 0 and fails on any
                    // positive quantity.
                    for (int i = 0; i < chargeMasterInfo.ChargeItems.Count; i++)
                    {
                        string itemCode = chargeMasterInfo.ChargeItems[i].Item_Code;
                        string itemName = chargeMasterInfo.ChargeItems[i].Item_Name;

                        decimal totalQuantity = 0.0M;
                        // Availability for an item is summed over all of the member's unexpired
                        // rows with the same code. A repeated item code in the bill is checked
                        // against the full total together with earlier lines of the same code.
                        foreach (DataRow dr in memberChargeDT.Rows)
                        {
                            string mci_itemCode = dr["Item_Code"].ToString();

                            decimal mci_quantity = Convert.ToDecimal(dr["Quantity"]);
                            decimal mic_consumedQuantity = Convert.ToDecimal(dr["Consumed_Quantity"]);
                            // Each row's available amount is Quantity minus Consumed_Quantity. The
                            // query already left out rows where this is zero or less, so every row
                            // summed here adds a positive amount.
                            decimal mici_availableQuantity = mci_quantity - mic_consumedQuantity;
                            if (itemCode.Equals(mci_itemCode))
                            {
                                totalQuantity += mici_availableQuantity;
                            }
                        }

                        // j runs up to and including i, so the current line is counted together
                        // with every earlier line of the same code. Later lines of that code are
                        // left for their own turn.
                        decimal requestedQuantity = 0.0M;
                        for (int j = 0; j <= i; j++)
                        {
                            if (itemCode.Equals(chargeMasterInfo.ChargeItems[j].Item_Code))
                            {
                                requestedQuantity += chargeMasterInfo.ChargeItems[j].Quantity;
                            }
                        }

                        // If this line and earlier lines of the same code together ask for more
                        // than the code's total, the whole checkout is rejected before any write.
                        if (requestedQuantity > totalQuantity)
                        {
                            // Both figures are printed with two decimals. For example, 5 requested
                            // against 4 available reads 5.00 and 4.00.
                            errorMsg = "[" + itemName + "]划次数量（" + requestedQuantity.ToString("F2") + "）超过了该会员剩余可消费数量（" + totalQuantity.ToString("F2") + "）！";
                            return false;
                        }
                    }
                }

                #endregion

                #endregion

                #region >> 执行收银，更新必要的数据信息

                // The bill number is taken before the transaction starts, but the shop's "03"
                // sequence is only advanced at the end of the transaction. A rollback therefore
                // leaves the sequence untouched.
                chargeMasterInfo.BizNo = BizTransactionBillNoCreator.GetNewBillNo(chargeMasterInfo.Shop_Code, Enums.Transaction.BizTransactionType.CONSUME_CHARGE, systemConfig);

                // Every write below receives the wrapper's Transaction. Complete commits. An
                // exception in this block rolls the transaction back in the catch, and Dispose
                // runs in the finally whatever the outcome.
                TransactionWrapper transWrapper = new TransactionWrapper();
                try
                {
                    transWrapper.BeginTrans();

                    ChargeMaster chargeMasterObj = new ChargeMaster();
                    ChargeBookMaster chargeBookMasterObj = new ChargeBookMaster();
                    int chargeID = 0;
                    // The new bill starts as Normal and NormalBill, with both bill-number links
                    // empty. A later void fills them: CXBill sets BCX_BizNo on the void bill and
                    // writes CX_BizNo onto this original through UpdateCXBizNo.
                    chargeMasterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                    chargeMasterInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                    chargeMasterInfo.BCX_BizNo = "";
                    chargeMasterInfo.CX_BizNo = "";
                    // Charges is truncated to an int before the multiply. For example, 99.90 with
                    // Point_XS_Consume_Donate = 2 gives 99 * 2 = 198 points.
                    chargeMasterInfo.Donate_Points = (int)chargeMasterInfo.Charges * systemConfig.BizConfigInfo.Point_XS_Consume_Donate;
                    chargeMasterInfo.DataFrom = "1";
                    // Add receives the extension column metadata passed in by the caller and
                    // returns the new row's ID through chargeID. A false result throws with a
                    // fixed message, and the text Add wrote into errorMsg does not appear in it.
                    if (!chargeMasterObj.Add(chargeMasterInfo, extendColumnMetas, transWrapper.Transaction, out chargeID, out errorMsg))
                    {
                        throw new Exception("添加收银记录失败！");
                    }
                    // chargeBizNo is set as soon as the checkout row exists. The member posting,
                    // commission logs and stock-out remarks that follow all take the checkout
                    // number from the bill.
                    chargeBizNo = chargeMasterInfo.BizNo;

                    #region >> 更新在线支付本地系统订单信息

                    // When the bill came from an online payment, its order is linked to this bill
                    // number. The update receives the same transaction as the checkout row, and a
                    // false result throws.
                    if (!string.IsNullOrEmpty(chargeMasterInfo.Payonline_OrderNo))
                    {
                        var payonline = new Payonline();
                        if (!payonline.UpdateLocalSystemOrderInfo(chargeMasterInfo.Payonline_OrderNo, chargeMasterInfo.BizNo, transWrapper.Transaction))
                        {
                            throw new Exception("更新在线支付本地系统订单信息失败！");
                        }
                    }

                    #endregion
                    
                    // The member posting copies the bill header, every line with its device IDs,
                    // and every payment into the member module's own types, then hands them to
                    // Member.Consume.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                    {
                        consumeTranInfo = new MemberConsumeTransactionInfo();
                        consumeTranInfo.Consume_Type = ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d");
                        consumeTranInfo.Settle_Type = chargeMasterInfo.Charge_Biz_Type;
                        consumeTranInfo.Biz_Type = "1";
                        consumeTranInfo.BizNo = "";
                        // Merchant_BizNo links the member record to this checkout number, while
                        // BizNo is left empty. A void posts a second record with the void number
                        // in the same field.
                        consumeTranInfo.Merchant_BizNo = chargeBizNo;
                        consumeTranInfo.CardNo = chargeMasterInfo.CardNo;
                        consumeTranInfo.MemberID = chargeMasterInfo.MemberID;
                        consumeTranInfo.Member_Name = chargeMasterInfo.Name;
                        consumeTranInfo.Sex = memberBasicInfo.Sex;
                        consumeTranInfo.MobileNo = chargeMasterInfo.MobileNo;
                        consumeTranInfo.Consume_Date = chargeMasterInfo.Operate_Date;
                        // Consume_Amount takes Costs, the amount before discounts, and Pay_Amount
                        // takes Charges, the amount after them. Cost_Points copied below is 0
                        // here, because it was forced to 0 before the checks.
                        consumeTranInfo.Consume_Amount = chargeMasterInfo.Costs;
                        consumeTranInfo.Pay_Amount = chargeMasterInfo.Charges;
                        consumeTranInfo.Discount_Amount = chargeMasterInfo.Discounts;
                        consumeTranInfo.Cost_Points = chargeMasterInfo.Cost_Points;
                        consumeTranInfo.Donate_Points = chargeMasterInfo.Donate_Points;
                        consumeTranInfo.PayType_Desc = chargeMasterInfo.PayType_Desc;
                        consumeTranInfo.Member_PointCardID = chargeMasterInfo.Member_PointCardID;
                        consumeTranInfo.PointCard_ConsumeQuantity = chargeMasterInfo.PointCard_ConsumeQuantity;
                        consumeTranInfo.PointCard_ID = chargeMasterInfo.PointCard_ID;
                        consumeTranInfo.PointCard_Name = chargeMasterInfo.PointCard_Name;
                        consumeTranInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                        consumeTranInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                        // Mode "1" books under the shop code with the company name. Mode "2" books
                        // under the merchant. Any other mode aborts and rolls back.
                        if (systemConfig.BizConfigInfo.System_Apply_Mode == "1")
                        {
                            // In mode "1" the company name from configuration is used as the shop
                            // name. In mode "2" the merchant code and name from the bill are used
                            // instead. The same choice is repeated when a void is posted.
                            consumeTranInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                            consumeTranInfo.Shop_Name = systemConfig.BizConfigInfo.CompanyName;
                        }
                        else if (systemConfig.BizConfigInfo.System_Apply_Mode == "2")
                        {
                            consumeTranInfo.Shop_Code = chargeMasterInfo.Merchant_Code;
                            consumeTranInfo.Shop_Name = chargeMasterInfo.Merchant_Name;
                        }
                        else
                        {
                            throw new Exception("未知的系统应用模式(System_Apply_Mode)：" + systemConfig.BizConfigInfo.System_Apply_Mode);
                        }
                        consumeTranInfo.Order_No = string.Empty;
                        consumeTranInfo.DataFrom_Type = ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.DataFromType.InternalSystem).ToString("d");
                        consumeTranInfo.DataFrom_SystemCode = "";
                        consumeTranInfo.DataFrom_SystemName = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftName;
                        consumeTranInfo.Upload_Date = chargeMasterInfo.Operate_Date;
                        List<MemberConsumeItemInfo> itemsInfo = null;
                        MemberConsumeItemInfo itemInfo = null;
                        // itemsInfo is only created for the first line, so a bill with no lines
                        // leaves consumeTranInfo.Items null. The payment list below follows the
                        // same pattern.
                        foreach (ChargeItemInfo cii in chargeMasterInfo.ChargeItems)
                        {
                            if (itemsInfo == null)
                            {
                                itemsInfo = new List<MemberConsumeItemInfo>();
                            }
                            itemInfo = new MemberConsumeItemInfo();
                            itemInfo.Item_Type = cii.Item_Type;
                            itemInfo.Item_Code = cii.Item_Code;
                            itemInfo.Item_Name = cii.Item_Name;
                            itemInfo.Item_SpecCode = cii.Item_SpecCode;
                            itemInfo.Item_Spec = cii.Item_Spec;
                            itemInfo.Unit = cii.Unit;
                            itemInfo.Price = cii.Price;
                            itemInfo.Quantity = cii.Quantity;
                            itemInfo.Costs = cii.Costs;
                            itemInfo.Charges = cii.Charges;
                            itemInfo.Discounts = cii.Discounts;
                            itemInfo.Discount_Desc = cii.Discount_Desc;
                            itemInfo.Waiter_Code = cii.Waiter_Code;
                            itemInfo.Waiter_Name = cii.Waiter_Name;

                            // Device IDs are copied only when the line has any. Otherwise
                            // itemInfo.DeviceIDs keeps the value MemberConsumeItemInfo starts
                            // with.
                            if (cii.DeviceIDs.Count > 0)
                            {
                                List<MemberConsumeItemDeviceIDInfo> itemDeviceIDsInfo = null;
                                MemberConsumeItemDeviceIDInfo itemDeviceIDInfo = null;
                                foreach (ChargeItemDeviceIDInfo ciDeviceid in cii.DeviceIDs)
                                {
                                    if (itemDeviceIDsInfo == null)
                                    {
                                        itemDeviceIDsInfo = new List<MemberConsumeItemDeviceIDInfo>();
                                    }
                                    itemDeviceIDInfo = new MemberConsumeItemDeviceIDInfo();
                                    itemDeviceIDInfo.DeviceID = ciDeviceid.DeviceID;
                                    itemDeviceIDsInfo.Add(itemDeviceIDInfo);
                                }
                                itemInfo.DeviceIDs = itemDeviceIDsInfo;
                            }

                            itemsInfo.Add(itemInfo);
                        }
                        consumeTranInfo.Items = itemsInfo;

                        List<MemberConsumePaymentInfo> paymentsInfo = null;
                        MemberConsumePaymentInfo paymentInfo = null;
                        foreach (ChargePaymentInfo cpi in chargeMasterInfo.Payments)
                        {
                            if (paymentsInfo == null)
                            {
                                paymentsInfo = new List<MemberConsumePaymentInfo>();
                            }
                            paymentInfo = new MemberConsumePaymentInfo();
                            // Certificate_No travels with each payment, so a voucher payment
                            // reaches the member module with its voucher number.
                            paymentInfo.PayType_Code = cpi.PayType_Code;
                            paymentInfo.PayType_Name = cpi.PayType_Name;
                            paymentInfo.PayAmount = cpi.PayAmount;
                            paymentInfo.Certificate_No = cpi.Certificate_No;
                            paymentsInfo.Add(paymentInfo);
                        }
                        consumeTranInfo.Payments = paymentsInfo;

                        // The member account is posted in the same transaction as the checkout
                        // row. On false the method returns with the member module's errorMsg.
                        if (!Member.Consume(consumeTranInfo, systemConfig, transWrapper.Transaction, out errorMsg))
                        {
                            return false;
                        }
                    }

                    // Debt recording and voucher use apply only to normal and simple checkouts.
                    if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                        || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d"))
                    {
                        // Only the first Qianfeijizhang payment becomes a debt record, and only
                        // for normal and simple checkouts.
                        ChargePaymentInfo debtPaymentInfo = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == PayType.Qianfeijizhang.ToString("d");
                        });
                        if (debtPaymentInfo != null)
                        {
                            CustomerDebtInfo customerDebtInfo = new CustomerDebtInfo();
                            customerDebtInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                            customerDebtInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                            customerDebtInfo.Customer_Name = chargeMasterInfo.DebtCustomerName;
                            customerDebtInfo.MobileNo = chargeMasterInfo.DebtMobileNo;
                            // Consume_BizNo holds the checkout number. CXBill later finds the debt
                            // by this number and deletes it, unless it has been repaid.
                            customerDebtInfo.Consume_BizNo = chargeMasterInfo.BizNo;
                            customerDebtInfo.Consume_Date = chargeMasterInfo.Operate_Date;
                            customerDebtInfo.Consume_Operator_Code = chargeMasterInfo.Operator_Code;
                            customerDebtInfo.Consume_Operator_Name = chargeMasterInfo.Operator_Name;
                            // The debt is only the Qianfeijizhang share of the bill. For example,
                            // a 100.00 bill paid with 60.00 cash and 40.00 Qianfeijizhang records
                            // a debt of 40.00. The debtor's name and mobile come from
                            // DebtCustomerName and DebtMobileNo, not from the bill's customer
                            // fields.
                            customerDebtInfo.Consume_Amount = debtPaymentInfo.PayAmount;
                            // A new debt starts unpaid, with NULL_DATE as its repay date.
                            customerDebtInfo.Is_Repaied = ((int)CustomerDebtIsRepaied.No).ToString("d");
                            customerDebtInfo.Repay_Operator_Code = string.Empty;
                            customerDebtInfo.Repay_Operator_Name = string.Empty;
                            customerDebtInfo.Repay_Date = DateHelper.NULL_DATE;
                            customerDebtInfo.Remark = string.Empty;
                            if (!new Customer.CustomerDebt().Add(customerDebtInfo, transWrapper.Transaction))
                            {
                                throw new Exception("记录挂账信息失败！");
                            }
                        }

                        // voucherPayment is only non-null here when voucherInstanceInfo passed
                        // every check above. The validated instance is marked Used together with
                        // this shop and the checkout date.
                        if (voucherPayment != null)
                        {
                            // The voucher is marked Used inside the transaction, so a later
                            // failure puts it back.
                            if (!new Voucher.Voucher().ConsumeVoucher(voucherInstanceInfo, chargeMasterInfo.Shop_Code, chargeMasterInfo.Shop_Name, chargeMasterInfo.Operate_Date, VoucherUsingFlag.Used.ToString("d"), transWrapper.Transaction))
                            {
                                throw new Exception("代金券消费失败！");
                            }
                        }
                    }
                    else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
                    {
                        //增加计次卡计次消费数量
                        if (!this.chargeObj.PointCardConsume(chargeMasterInfo.Member_PointCardID, chargeMasterInfo.PointCard_ConsumeQuantity, transWrapper.Transaction))
                        {
                            throw new Exception("计次卡划次失败！");
                        }
                    }
                    else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalPointConsumeCharge.ToString("d"))
                    {
                        // drawnQuantityDict lasts for the whole bill and records how much each row
                        // RID has already given to earlier lines, since memberChargeDT is not
                        // refreshed between lines. For example, lines of code A ask for 2 and 3,
                        // and rows R1 and R2 have 3 and 4 available. The first line takes 2 from
                        // R1. For the second line R1 shows 3 - 2 = 1, so R1 gives 1 and R2 gives
                        // the remaining 2.
                        MemberChargeItem memberChargeObj = new MemberChargeItem();
                        Dictionary<int, decimal> drawnQuantityDict = new Dictionary<int, decimal>();
                        foreach (ChargeItemInfo cii in chargeMasterInfo.ChargeItems)
                        {
                            // The earlier availability check guarantees the matching rows can
                            // cover quantityToConsume.
                            decimal quantityToConsume = cii.Quantity;
                            decimal allocatedQuantity = 0.0M;
                            // memberChargeDict is rebuilt for each line and holds only that line's
                            // draws, keyed by member row RID. They are written for that line alone
                            // once its allocation loop ends.
                            Dictionary<int, string> memberChargeDict = new Dictionary<int, string>();
                            foreach (DataRow dr in memberChargeDT.Rows)
                            {
                                int mci_RID = Convert.ToInt32(dr["RID"]);
                                string mci_itemCode = dr["Item_Code"].ToString();
                                DateTime ed = Convert.ToDateTime(dr["Expire_Date"]);

                                if (cii.Item_Code.Equals(mci_itemCode))
                                {
                                    decimal mci_quantity = Convert.ToDecimal(dr["Quantity"]);
                                    decimal mic_consumedQuantity = Convert.ToDecimal(dr["Consumed_Quantity"]);
                                    decimal mici_availableQuantity = mci_quantity - mic_consumedQuantity;
                                    decimal drawnQuantity = 0.0M;
                                    // When the RID is not yet in the dictionary, TryGetValue
                                    // leaves drawnQuantity at 0, so the running totals below start
                                    // from zero.
                                    if (drawnQuantityDict.TryGetValue(mci_RID, out drawnQuantity))
                                    {
                                        mici_availableQuantity -= drawnQuantity;
                                    }
                                    // A row already used up by earlier lines of this bill is
                                    // skipped, so no row is drawn below zero.
                                    if (mici_availableQuantity <= 0)
                                    {
                                        continue;
                                    }

                                    // Earliest-expiry-first allocation. The rows were read ordered
                                    // by Item_Code then Expire_Date, so the same code is drawn
                                    // from the soonest-expiring row first. For example, if 5 units
                                    // are needed and the rows have 3 and 4 available, the result
                                    // is 3 from the first row and 2 from the second, and the loop
                                    // then breaks.
                                    if ((allocatedQuantity + mici_availableQuantity) < quantityToConsume)
                                    {
                                        // The row RID maps to "quantity|expire date". These two
                                        // parts are split back out and parsed at the update step
                                        // below, so the separator and both formats must stay in
                                        // step with that parsing.
                                        memberChargeDict.Add(mci_RID, mici_availableQuantity.ToString("F2") + "|" + ed.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                                        allocatedQuantity += mici_availableQuantity;
                                        drawnQuantityDict[mci_RID] = drawnQuantity + mici_availableQuantity;
                                    }
                                    else
                                    {
                                        // This is the last row needed. Only the remainder quantityToConsume - allocatedQuantity
                                        // is taken from it, which is never more than this row's
                                        // available quantity.
                                        memberChargeDict.Add(mci_RID, (quantityToConsume - allocatedQuantity).ToString() + "|" + ed.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                                        drawnQuantityDict[mci_RID] = drawnQuantity + (quantityToConsume - allocatedQuantity);
                                        break;
                                    }
                                }
                            }

                            // Each entry produces two writes. The member row's Consumed_Quantity
                            // is raised, and a detail row links this bill line to that member row
                            // with the quantity and expiry. CXBill reads those detail rows to give
                            // the counts back.
                            if (memberChargeDict.Keys.Count > 0)
                            {
                                DataAccess.Consume.ChargeItem chargeItemObj = new DataAccess.Consume.ChargeItem();
                                foreach (int key in memberChargeDict.Keys)
                                {
                                    string value = null;
                                    decimal value_quantity = 0.0M;
                                    // The 1900-01-01 value is only a starting value. TryGetValue
                                    // with a key taken from the same dictionary always finds it,
                                    // so both parts are overwritten from the stored text.
                                    DateTime value_expire = new DateTime(1900, 1, 1);
                                    if (memberChargeDict.TryGetValue(key, out value))
                                    {
                                        // The quantity part is the text written during allocation.
                                        // A full row was written with two decimals by F2, and a
                                        // final remainder with the decimal's own ToString, and
                                        // both are parsed back to a decimal here.
                                        value_quantity = decimal.Parse(value.Split('|')[0]);
                                        value_expire = DateTime.Parse(value.Split('|')[1]);
                                        //增加划次消费数量
                                        if (!memberChargeObj.UpdateConsumedQuantity(key, value_quantity, transWrapper.Transaction))
                                        {
                                            // A failure on either write for any row throws. The
                                            // rollback then undoes the rows already updated for
                                            // this line and for earlier lines.
                                            throw new Exception(cii.Item_Name + "划次失败！");
                                        }

                                        //记录本次划次消费数量
                                        if (!chargeItemObj.AddItemConsumeQuantity(cii.RID, key, value_expire, value_quantity, transWrapper.Transaction))
                                        {
                                            throw new Exception("记录项目 " + cii.Item_Name + " 划次数量明细失败！");
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // Consumption points are granted for normal, simple and point-card checkouts
                    // by members, not for prepaid-count use.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d")
                        && (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d")))
                    {
                        // Points are granted through a separate PointDonate record. It carries
                        // Donate_Points computed before the checkout row was added, so the
                        // checkout row and the donation hold the same figure.
                        PointDonateInfo donateInfo = new PointDonateInfo();
                        donateInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                        donateInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                        donateInfo.CardNo = chargeMasterInfo.CardNo;
                        donateInfo.MemberID = chargeMasterInfo.MemberID;
                        donateInfo.Name = chargeMasterInfo.Name;
                        donateInfo.MobileNo = chargeMasterInfo.MobileNo;
                        donateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                        // Donate_BizNo ties the donation to the checkout number. BizNo is left
                        // empty, and Add returns a number through its out parameter.
                        donateInfo.Donate_BizNo = chargeMasterInfo.BizNo;
                        donateInfo.BizNo = string.Empty;
                        donateInfo.Donate_Points = chargeMasterInfo.Donate_Points;
                        donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        donateInfo.BCX_BizNo = "";
                        donateInfo.CX_BizNo = "";
                        donateInfo.Remark = string.Empty;
                        donateInfo.Operate_Date = chargeMasterInfo.Operate_Date;
                        donateInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                        donateInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                        string bizNo = null;
                        if (!new PointDonate().Add(donateInfo, systemConfig, out bizNo, transWrapper.Transaction))
                        {
                            throw new Exception("记录积分赠送日志失败！");
                        }
                    }

                    // Stock-out applies to normal and point-card checkouts only.
                    if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                        || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
                    {
                        // outItems collects one entry for each product line with automatic stock
                        // management, in bill order. Lines that do not qualify leave no gap in the
                        // list.
                        List<BillItemInfo> outItems = new List<BillItemInfo>();
                        BillItemInfo outItem = null;
                        for (int i = 0; i < chargeMasterInfo.ChargeItems.Count; i++)
                        {
                            string autoStockManage = string.Empty;
                            string item_Type = chargeMasterInfo.ChargeItems[i].Item_Type;
                            string item_Category = chargeMasterInfo.ChargeItems[i].Item_Category;
                            string item_Name = chargeMasterInfo.ChargeItems[i].Item_Name;
                            string item_Code = chargeMasterInfo.ChargeItems[i].Item_Code;
                            string item_SpecCode = chargeMasterInfo.ChargeItems[i].Item_SpecCode;
                            string item_Spec = chargeMasterInfo.ChargeItems[i].Item_Spec;
                            string unit = chargeMasterInfo.ChargeItems[i].Unit;
                            // Is_Auto_StockManage comes from the item table read at the start. An
                            // item with no row there keeps an empty flag and is never stocked out.
                            if (chargeItemDT != null && chargeItemDT.Rows.Count > 0)
                            {
                                // The DataTable.Select filter uses the same quote doubling,
                                // because Select parses an expression in which a single quote ends
                                // a string literal.
                                DataRow[] itemDTs = chargeItemDT.Select("Item_Code='" + EscapeSqlValue(item_Code) + "'");
                                if (itemDTs != null && itemDTs.Length > 0)
                                {
                                    // When several item rows share a code, only the first match's
                                    // flag is read.
                                    autoStockManage = itemDTs[0]["Is_Auto_StockManage"].ToString();
                                }
                            }
                            // The unit price is derived from the charged amount, not the list
                            // price. For example, 30.00 charged for 3 units gives 10.00, so Amount
                            // equals the line's Charges. A line with quantity 0 makes this throw.
                            decimal price = (chargeMasterInfo.ChargeItems[i].Charges / chargeMasterInfo.ChargeItems[i].Quantity);
                            decimal quantity = chargeMasterInfo.ChargeItems[i].Quantity;
                            decimal charges = chargeMasterInfo.ChargeItems[i].Charges;
                            // Only goods flagged for automatic stock management go onto the
                            // out-bill; services and unflagged goods are skipped.
                            if (item_Type == ((int)ChargeItemType.Product).ToString("d") && autoStockManage == ((int)IsAutoStockManage.Yes).ToString("d"))
                            {
                                outItem = new BillItemInfo();
                                outItem.Item_Type = item_Type;
                                outItem.Item_Category = item_Category;
                                outItem.Item_Name = item_Name;
                                outItem.Item_Code = item_Code;
                                outItem.Item_SpecCode = item_SpecCode;
                                outItem.Item_Spec = item_Spec;
                                outItem.Unit = unit;
                                outItem.Price = price;
                                outItem.Quantity = quantity;
                                // Amount is recomputed from the derived price rather than copied
                                // from Charges. For example, 10.00 charged for 3 units gives a
                                // price of 3.3333333333333333333333333333 and an Amount of
                                // 9.9999999999999999999999999999 in decimal arithmetic.
                                outItem.Amount = outItem.Price * outItem.Quantity;
                                if (chargeMasterInfo.ChargeItems[i].DeviceIDs != null && chargeMasterInfo.ChargeItems[i].DeviceIDs.Count > 0)
                                {
                                    foreach (ChargeItemDeviceIDInfo cid in chargeMasterInfo.ChargeItems[i].DeviceIDs)
                                    {
                                        BillItemDeviceIDInfo bionfo = new BillItemDeviceIDInfo();
                                        bionfo.DeviceID = cid.DeviceID;
                                        bionfo.ItemID = 0;
                                        outItem.DeviceIDs.Add(bionfo);
                                    }
                                }
                                outItems.Add(outItem);
                            }
                        }
                        if (outItems.Count > 0)
                        {
                            // The template holds the header shared by every split bill. It is
                            // posted already Checked, with the checkout operator as both register
                            // and checker, the checkout date for both dates, and the checkout
                            // number in Remark.
                            OutBillInfo outBillInfo = new OutBillInfo();
                            outBillInfo.Bill_No = string.Empty;
                            outBillInfo.In_Bill_No = "";
                            outBillInfo.Storage_Code = "";
                            outBillInfo.Storage_Name = "";
                            outBillInfo.Out_Class_Code = Enums.StockManage.Product.OutClass.销售出库_Code;
                            outBillInfo.Out_Class_Name = "销售出库";
                            // The receiver is the bill's MemberID and Name whatever the customer
                            // type, so for a walk-in it is whatever those fields hold on the bill.
                            outBillInfo.Receiver_Code = chargeMasterInfo.MemberID;
                            outBillInfo.Receiver_Name = chargeMasterInfo.Name;
                            outBillInfo.Receiver_Type = "2";
                            outBillInfo.Register_Code = chargeMasterInfo.Operator_Code;
                            outBillInfo.Register_Name = chargeMasterInfo.Operator_Name;
                            outBillInfo.Register_Date = chargeMasterInfo.Operate_Date;
                            outBillInfo.Checker_Code = chargeMasterInfo.Operator_Code;
                            outBillInfo.Checker_Name = chargeMasterInfo.Operator_Name;
                            outBillInfo.Check_Date = chargeMasterInfo.Operate_Date;
                            outBillInfo.Bill_Amount = 0.0M;//销售价格总额应该是0，因为这里是和送健康师对应的商品自动出库单
                            outBillInfo.Print_Count = 0;
                            outBillInfo.Last_Print_Date = DateHelper.NULL_DATE;
                            outBillInfo.Status = ((int)Enums.StockManage.BillStatus.Checked).ToString("d");
                            outBillInfo.Remark = "交易流水号：" + chargeMasterInfo.BizNo;
                            outBillInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                            outBillInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                            outBillInfo.Items = outItems;

                            //按每次录入的最大记录数分拆商品出库单
                            List<OutBillInfo> outBillList = new List<OutBillInfo>();
                            int itemCountPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
                            // Ceiling division gives the number of out-bills. For example, 7
                            // stock-out items with Item_Count_PerBill = 3 give 7 / 3 + 1 = 3 bills
                            // holding 3, 3 and 1 items. If itemCountPerBill is 0 this throws, and the
                            // transaction is rolled back.
                            int total = outBillInfo.Items.Count % itemCountPerBill == 0 ? outBillInfo.Items.Count / itemCountPerBill : outBillInfo.Items.Count / itemCountPerBill + 1;
                            // index runs across all stock-out items and is not reset per bill.
                            // Each pass of the outer loop continues where the previous bill
                            // stopped, and the last bill takes what is left.
                            int index = 0;
                            for (int i = 0; i < total; i++)
                            {
                                // Clone(false) is used because each split bill is filled with its
                                // own slice of items below.
                                OutBillInfo newOutBillInfo = outBillInfo.Clone(false);
                                // total_amount restarts at 0 for each split bill, so each bill
                                // sums only the items placed in it.
                                decimal total_amount = 0.0M;
                                for (int j = 0; j < itemCountPerBill; j++)
                                {
                                    if (index < outBillInfo.Items.Count)
                                    {
                                        BillItemInfo oldItemInfo = outBillInfo.Items[index].Clone();
                                        newOutBillInfo.Items.Add(oldItemInfo);
                                        total_amount += oldItemInfo.Amount;
                                        index++;
                                    }
                                }
                                // Each split bill carries the sum of its own item amounts,
                                // replacing the 0 set on the template.
                                newOutBillInfo.Bill_Amount = total_amount;
                                outBillList.Add(newOutBillInfo);
                            }

                            BillNoHelper billNoHelper = new BillNoHelper();
                            OutBill outBillObj = new OutBill();
                            foreach (OutBillInfo obi in outBillList)
                            {
                                // Each split bill gets its own number from the "2" sequence inside
                                // the same transaction.
                                obi.Bill_No = billNoHelper.GetNewBillNo(obi.Shop_Code, "2", systemConfig, transWrapper.Transaction);
                                // If ChargeItemOut reports false, the transaction is rolled back
                                // here and false is returned with its errorMsg. Nothing is thrown,
                                // so the catch is skipped, and the finally still disposes the
                                // wrapper.
                                if (!outBillObj.ChargeItemOut(obi, transWrapper.Transaction, out errorMsg))
                                {
                                    transWrapper.Rollback();
                                    return false;
                                }
                            }

                            // The mapping from the checkout number to each out-bill is what lets a
                            // void find and reverse these bills.
                            foreach (OutBillInfo obi in outBillList)
                            {
                                // One mapping row is written per out-bill, each keyed by the
                                // checkout number. A bill split into three out-bills gets three
                                // rows, and the void reverses all three.
                                if (!new ChargeExtend().Insert_ChargeItem_VS_Stock(chargeMasterInfo.BizNo, obi.Bill_No, transWrapper.Transaction))
                                {
                                    throw new Exception("创建消费收银记录与商品出库记录的对照关系失败！");
                                }
                            }
                        }
                    }

                    #region 计算返点和提成

                    // Commissions need the feature switched on, a member customer and an
                    // introducer.
                    if (systemConfig.BizConfigInfo.Member_Commission_Enabled && chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d") && !string.IsNullOrEmpty(memberBasicInfo.Introducer_ID))
                    {
                        // Commissions follow the same three checkout types that earn points.
                        // NormalPointConsumeCharge pays no commission.
                        if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
                        {
                            MemberCommissionSetting memberCommissionSettingObj = new MemberCommissionSetting();
                            // The settings are read inside the transaction, sorted by Level, and
                            // matched to each introducer by level number. An empty list still lets
                            // a log row be written for every introducer, each with Commissions 0.
                            List<MemberCommissionSettingInfo> memberCommissionSettingInfos = memberCommissionSettingObj.GetList("", "Level ASC", transWrapper.Transaction);

                            MemberCommissionLog memberCommissionLogObj = new MemberCommissionLog();
                            MemberCommissionLogInfo memberCommissionLogInfo = null;

                            MemberCommissionMonthReport memberCommissionMonthReportObj = new MemberCommissionMonthReport();
                            MemberCommissionMonthReportInfo memberCommissionMonthReportInfo = null;

                            //获取推荐者列表
                            List<string> introducerIDList = new List<string>();
                            // Introducer_ID only decides whether commissions run at all. The
                            // introducers who receive them come from Life_Line on the relationship
                            // row read before the transaction.
                            string[] introducerIDArry = memberRelationshipInfo.Life_Line.Split('|');
                            // Life_Line is split on '|' and walked from the last element down to
                            // index 1; index 0 is never read. The last entry gets level 1, the one
                            // before it level 2, and so on. For example, "|A|B|C" yields C, B, A
                            // at levels 1, 2, 3. Empty segments are skipped and do not use up a
                            // level.
                            for (int t = introducerIDArry.Length - 1; t > 0; t--)
                            {
                                if (!string.IsNullOrEmpty(introducerIDArry[t]))
                                {
                                    introducerIDList.Add(introducerIDArry[t]);
                                }
                            }

                            // level starts at 1 for the nearest introducer. It goes up by one
                            // after each log row, whether or not a setting was found for that
                            // level.
                            int level = 1;

                            foreach (string memberID in introducerIDList)
                            {
                                memberCommissionLogInfo = new MemberCommissionLogInfo();
                                memberCommissionLogInfo.MemberID = memberID;
                                memberCommissionLogInfo.ConsumerID = memberBasicInfo.MemberID;
                                memberCommissionLogInfo.ConsumerName = memberBasicInfo.MemberName;
                                memberCommissionLogInfo.Consumer_ParentID = memberBasicInfo.Introducer_ID;
                                memberCommissionLogInfo.Consumer_Life_Line = memberRelationshipInfo.Life_Line;
                                memberCommissionLogInfo.Consumer_Life_Level = memberRelationshipInfo.Life_Level;
                                // Every level is computed from the same base, the bill's Charges,
                                // not from the commission of the level below. For example, with
                                // Charges 200.00 and percentages 0.05 and 0.02, level 1 gets 10.00
                                // and level 2 gets 4.00.
                                memberCommissionLogInfo.Transaction_Amount = chargeMasterInfo.Charges;
                                memberCommissionLogInfo.Transaction_Date = chargeMasterInfo.Operate_Date;
                                memberCommissionLogInfo.Transaction_Type = "1";
                                memberCommissionLogInfo.Commissions = 0.0M;
                                MemberCommissionSettingInfo memberCommissionSettingInfo = memberCommissionSettingInfos.Find(
                                    delegate(MemberCommissionSettingInfo p)
                                    {
                                        return p.Level == level;
                                    });
                                if (memberCommissionSettingInfo != null)
                                {
                                    // Commission is the charged amount times the level's
                                    // Percentage. For example, 200.00 * 0.05 = 10.00. A level with
                                    // no setting still writes a log row with Commissions 0.
                                    memberCommissionLogInfo.Commissions = memberCommissionLogInfo.Transaction_Amount * memberCommissionSettingInfo.Percentage;
                                }
                                memberCommissionLogInfo.Transaction_Shop_Code = chargeMasterInfo.Shop_Code;
                                memberCommissionLogInfo.Transaction_Shop_Name = chargeMasterInfo.Shop_Name;
                                // The receipt number is the checkout number. CXBill selects the
                                // rows to reverse by exactly this value together with
                                // Transaction_Type "1".
                                memberCommissionLogInfo.Transaction_ReceiptNo = chargeBizNo;
                                if (!memberCommissionLogObj.Add(memberCommissionLogInfo, transWrapper.Transaction, out errorMsg))
                                {
                                    throw new Exception("更新推荐者提成明细数据失败：" + errorMsg);
                                }

                                // Monthly totals are keyed per introducer by "yyyyMM" of the
                                // transaction date, with the invariant culture so the key does not
                                // depend on the machine's calendar.
                                string monthStr = memberCommissionLogInfo.Transaction_Date.ToString("yyyyMM", CultureInfo.InvariantCulture);
                                // A month row counts as present only when the result is non-null
                                // with a non-zero RID. For example, an introducer's March row
                                // holding 30.00 becomes 40.00 after a 10.00 commission on a March
                                // checkout.
                                memberCommissionMonthReportInfo = memberCommissionMonthReportObj.GetEntity(memberID, monthStr, transWrapper.Transaction);
                                if (memberCommissionMonthReportInfo != null && memberCommissionMonthReportInfo.RID != 0)
                                {
                                    // An existing month row is increased. Otherwise a new row
                                    // starts at this commission.
                                    memberCommissionMonthReportInfo.Commissions += memberCommissionLogInfo.Commissions;
                                    if (!memberCommissionMonthReportObj.Update(memberCommissionMonthReportInfo, transWrapper.Transaction, out errorMsg))
                                    {
                                        throw new Exception("更新推荐者提成月报数据失败：" + errorMsg);
                                    }
                                }
                                else
                                {
                                    // The new row is filled on the object GetEntity returned, so
                                    // that call must return an object even when nothing is stored
                                    // for the month.
                                    memberCommissionMonthReportInfo.MemberID = memberID;
                                    memberCommissionMonthReportInfo.MonthStr = monthStr;
                                    memberCommissionMonthReportInfo.Commissions = memberCommissionLogInfo.Commissions;
                                    if (!memberCommissionMonthReportObj.Add(memberCommissionMonthReportInfo, transWrapper.Transaction, out errorMsg))
                                    {
                                        throw new Exception("添加推荐者提成月报数据失败：" + errorMsg);
                                    }
                                }

                                level++;
                            }
                        }
                    }

                    #endregion

                    // This runs last, so a sequence number is only used up when every other write
                    // has succeeded.
                    if (!BizTransactionBillNoCreator.UpdateSequenceNo(chargeMasterInfo.Shop_Code, Enums.Transaction.BizTransactionType.CONSUME_CHARGE, transWrapper.Transaction))
                    {
                        throw new Exception("更新单据序号失败！");
                    }

                    // Complete commits everything written since BeginTrans. True is returned only
                    // after it, so a true result always means a committed checkout.
                    transWrapper.Complete();

                    return true;
                }
                catch (Exception ex)
                {
                    // Rollback undoes every write made through transWrapper.Transaction, including
                    // the voucher use, count draws, stock-out and commissions. The exception then
                    // goes on to the outer catch, which rewraps it.
                    transWrapper.Rollback();
                    throw ex;
                }
                finally
                {
                    // Dispose runs after commit, rollback or an early return alike, so the wrapper
                    // is released on every path out of the transaction block.
                    transWrapper.Dispose();
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The message is rethrown with CODE_PATH and the method name in front of it.
                throw new Exception(CODE_PATH + "ConsumeCharge.Charge(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 会员收银
        /// </summary>
        /// <param name="chargeMasterInfo">收银主表模型实体</param>
        /// <param name="systemConfig"></param>
        /// <param name="chargeBizNo">返回交易业务编号</param>
        /// <param name="errorMsg">返回错误信息</param>
        /// <param name="args">参数数组</param>
        /// <returns></returns>
        public bool MemberChargeByInterface(ChargeMasterInfo chargeMasterInfo, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, params object[] args)
        {
            // This member checkout entry point always throws; Charge handles both member and
            // walk-in checkouts.
            throw new Exception("该方法已过时！");
        }

        /// <summary>
        /// 撤销单据
        /// </summary>
        /// <param name="chargeID">要撤销的单据ID</param>
        /// <param name="operatorCode">操作员编码</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="proxyCode">代理商编码</param>
        /// <param name="proxyName">代理商名称</param>
        /// <param name="shopCode">店铺编码</param>
        /// <param name="reason">撤销原因</param>
        /// <param name="actType">撤销操作方式（1：先退款，后撤单；2：先撤单，再退款）</param>
        /// <param name="systemConfig"></param>
        /// <param name="cxBillNo">撤销单据业务编号</param>
        /// <param name="errorMsg">错误提示信息</param>
        /// <param name="args">参数数组</param>
        /// <returns>删除成功，返回true，否则返回false</returns>
        public bool CXBill(int chargeID, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            // As in Charge, both out values start null. cxBillNo is set once the void number has
            // been built, before the transaction starts.
            cxBillNo = null;
            errorMsg = null;

            try
            {
                ChargeMaster chargeMasterObj = new ChargeMaster();
                ChargeBookMaster chargeBookMasterObj = new ChargeBookMaster();

                #region >> 情况检查

                // A null result and one with Charge_ID 0 both count as not found.
                ChargeMasterInfo chargeMasterInfo = chargeMasterObj.GetEntity(chargeID);
                if (chargeMasterInfo == null || chargeMasterInfo.Charge_ID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }

                if (chargeMasterInfo.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }
                // Bills created by service renewal are voided through that renewal, not here.
                if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.ServiceRenewCharge).ToString("d"))
                {
                    errorMsg = "该笔交易是由服务续期自动创建的，不能在此撤销！（注：可通过撤销服务续期来实现撤销该笔交易）";
                    return false;
                }
                // Voids are limited to the shop that made the checkout.
                if (shopCode != chargeMasterInfo.Shop_Code)
                {
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }
                // Under actType "2" only the operator who made the original checkout may void it.
                // actType "1" has no such rule here.
                if (actType == "2" && operatorCode != chargeMasterInfo.Operator_Code)
                {
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }

                #region 时效性检查

                // A limit of 0 turns off the time check. Otherwise, for example, a limit of 24
                // rejects voids more than 24 hours after Operate_Date.
                if (systemConfig.BizConfigInfo.ConsumeCharge_Cx_TimeLimit != 0f)
                {
                    // Elapsed time is measured from Operate_Date to now in fractional hours, so
                    // the limit may be a fraction. For example, with a limit of 0.5, a checkout 40
                    // minutes old gives about 0.67 hours and is refused, while one 20 minutes old
                    // gives about 0.33 and passes.
                    TimeSpan ts = DateTime.Now - chargeMasterInfo.Operate_Date;
                    double hoursElapsed = ts.TotalHours;
                    if (hoursElapsed > systemConfig.BizConfigInfo.ConsumeCharge_Cx_TimeLimit)
                    {
                        errorMsg = "已超过撤销交易时限（撤销时限：交易发生后的" + systemConfig.BizConfigInfo.ConsumeCharge_Cx_TimeLimit + "小时内）！";
                        return false;
                    }
                }

                #endregion

                // Items and payments are loaded by the same ID and attached to the record. The
                // negation, the member posting and the reversal steps all read them from here.
                chargeMasterInfo.ChargeItems = chargeMasterObj.GetChargeItems(chargeID);
                chargeMasterInfo.Payments = chargeMasterObj.GetChargePayments(chargeID);

                #region >> 检查原单使用的代金券可用性

                // Only existence is checked here, not the Used flag. For normal and simple
                // checkouts the transaction later sets the voucher back to NoUse.
                ChargePaymentInfo voucherPayment = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == PayType.Voucher.ToString("d");
                    });
                VoucherInstanceInfo voucherInstanceInfo = null;
                if (voucherPayment != null)
                {
                    voucherInstanceInfo = new Voucher.Voucher().GetVoucherInstanceEntity(voucherPayment.Certificate_No);
                    if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券不存在或已删除!";
                        return false;
                    }
                }

                #endregion

                // giveBackPoints stays 0 for anyone but a member, and the reclaim step below runs
                // only for members.
                int giveBackPoints = 0;
                if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                {
                    #region 获取必要的信息

                    // This is read before the amounts are negated, so it holds the points
                    // originally granted. It is negated again when the reclaim record is written.
                    giveBackPoints = chargeMasterInfo.Donate_Points;

                    // The member is read fresh, not taken from the bill. A missing member, or one
                    // with an empty MemberID, stops the void before any write.
                    MemberBasicInfo memberInfo = Member.GetEntity(chargeMasterInfo.MemberID);
                    if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        errorMsg = "会员信息不存在或已经丢失，不能撤单！";
                        return false;
                    }
                    // The member must still hold at least the granted points, because the void
                    // takes them back.
                    if (memberInfo.Account_Points < Math.Abs(giveBackPoints))
                    {
                        errorMsg = "该会员当前积分不足，不能满足撤单后积分回收的要求！\n注：该会员当前积分为：" + memberInfo.Account_Points + "，撤单要求收回积分：" + Math.Abs(giveBackPoints);
                        return false;
                    }
                    // CheckAccountPoints receives the points just read together with
                    // AccountPoints_Verification_Code. A false result blocks the void before any
                    // write.
                    if (!Member.CheckAccountPoints(chargeMasterInfo.MemberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, systemConfig))
                    {
                        errorMsg = "该会员账户积分异常，暂时不能撤单！";
                        return false;
                    }

                    ChargePaymentInfo accoutBalancePaymentInfo = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == PayType.Wallet.ToString("d");
                        });
                    if (accoutBalancePaymentInfo != null)
                    {
                        // The balance is only checked when the original bill drew on the deposit,
                        // since only then does the void touch it.
                        if (!Member.CheckAccountBalance(chargeMasterInfo.MemberID, systemConfig))
                        {
                            errorMsg = "该会员账户余额异常，暂时不能进行撤单！";
                            return false;
                        }
                    }

                    #endregion
                }

                // From here the record becomes the void bill: every quantity, amount and point
                // figure is negated so that posting it cancels the original bill's effects.
                chargeMasterInfo.PointCard_ConsumeQuantity = chargeMasterInfo.PointCard_ConsumeQuantity * -1;
                chargeMasterInfo.Costs = chargeMasterInfo.Costs * -1.0M;
                chargeMasterInfo.Charges = chargeMasterInfo.Charges * -1.0M;
                chargeMasterInfo.Discounts = chargeMasterInfo.Discounts * -1.0M;
                chargeMasterInfo.PayAmount = chargeMasterInfo.PayAmount * -1.0M;
                chargeMasterInfo.Cost_Points = chargeMasterInfo.Cost_Points * -1;
                chargeMasterInfo.Donate_Points = chargeMasterInfo.Donate_Points * -1;
                // SK_Amount and ZL_Amount are negated like the other amounts, so the void bill
                // mirrors the original in every money field.
                chargeMasterInfo.SK_Amount = chargeMasterInfo.SK_Amount * -1.0M;
                chargeMasterInfo.ZL_Amount = chargeMasterInfo.ZL_Amount * -1.0M;
                // The void bill itself is Normal with type CXBill. The original bill is marked
                // Canceled inside the transaction, and that status blocks a second void.
                chargeMasterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                chargeMasterInfo.Bill_Type = ((int)BillType.CXBill).ToString("d");
                // Operate_Date becomes the void time. Everything built from it below uses that
                // time: the member record's Consume_Date, the point donation, the reversed
                // out-bills and the month of the negative commissions.
                chargeMasterInfo.Operate_Date = DateTime.Now;
                chargeMasterInfo.Operator_Code = operatorCode;
                chargeMasterInfo.Operator_Name = operatorName;
                chargeMasterInfo.Remark = reason;
                // The void bill starts with the not-settled flag, whatever flag the original
                // carried.
                chargeMasterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                // BCX_BizNo points back to the original bill. It is the key used below to find its
                // debt, out-bills and commission rows.
                chargeMasterInfo.BCX_BizNo = chargeMasterInfo.BizNo;
                // The void bill number reuses the original number with its prefix swapped. For
                // example, with NormalBillNo_Prefix "XS" and CXBillNo_Prefix "CX", "XS0001"
                // becomes "CX0001". The original number must begin with a prefix of
                // NormalBillNo_Prefix's length, or Remove throws.
                chargeMasterInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + chargeMasterInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                // The same number is written onto the original as its CX_BizNo and is used as the
                // receipt number on every reversal record.
                cxBillNo = chargeMasterInfo.BizNo;

                foreach (ChargeItemInfo item in chargeMasterInfo.ChargeItems)
                {
                    // Line figures are negated in place on the loaded objects. Price is left as it
                    // was.
                    item.Quantity = item.Quantity * -1.0M;
                    item.Costs = item.Costs * -1.0M;
                    item.Charges = item.Charges * -1.0M;
                    item.Discounts = item.Discounts * -1.0M;
                }

                foreach (ChargePaymentInfo payment in chargeMasterInfo.Payments)
                {
                    // Payments are negated in place, so the member posting below sends each
                    // payment with a negative amount. Type codes are untouched, so the debt step
                    // still finds a Qianfeijizhang payment by its code.
                    payment.PayAmount = payment.PayAmount * -1.0M;
                }
                string PayType_Desc = "";
                // The payment description is rebuilt from the negated amounts. For example,
                // "Cash(-50.00),Deposit(-20.00)", with the leading comma removed.
                foreach (ChargePaymentInfo payment in chargeMasterInfo.Payments)
                {
                    // Each amount is printed with two decimals after negation. For example, a cash
                    // payment of 50 shows as -50.00.
                    PayType_Desc = PayType_Desc + "," + payment.PayType_Name + "(" + payment.PayAmount.ToString("F2") + ")";
                }
                if (PayType_Desc.StartsWith(","))
                {
                    PayType_Desc = PayType_Desc.Remove(0, 1);
                }
                chargeMasterInfo.PayType_Desc = PayType_Desc;

                #endregion

                // This clone is taken after every amount has been negated. Its ChargeItems keep
                // the RIDs loaded from the original bill, and the per-use quantity rows written at
                // checkout are looked up by those RIDs.
                ChargeMasterInfo oldChargeMasterInfo = chargeMasterInfo.Clone();

                #region >> 执行撤单，并作相应的记录（事务级）

                // The metadata for va_Charge_Items is read before the transaction and passed to
                // Add for the void bill. A checkout instead receives its metadata from the caller
                // of Charge.
                List<BizEntityExtendColumnInfo> columnMetas = GetChargeItemExtendColumns();//获取业务对象扩展字段元数据模型集合

                TransactionWrapper transWrapper = new TransactionWrapper();
                try
                {
                    transWrapper.BeginTrans();

                    #region 更新收银信息

                    int chargeNewID = 0;
                    // The void bill is added first, and then the original's status and link are
                    // set in the same transaction. A failure in any of the three throws and rolls
                    // all of them back.
                    if (!chargeMasterObj.Add(chargeMasterInfo, columnMetas, transWrapper.Transaction, out chargeNewID, out errorMsg))
                    {
                        throw new Exception("添加收银记录失败！");
                    }
                    // The original bill is marked Canceled and linked to the void number in the
                    // same transaction as the new record.
                    if (!chargeMasterObj.UpdateBillStatus(chargeID, ((int)BillStatus.Canceled).ToString("d"), transWrapper.Transaction))
                    {
                        throw new Exception("更新原单据Bill_Status失败！");
                    }
                    // The original's CX_BizNo gets the void number, while the void bill's
                    // BCX_BizNo already points back, so each bill names the other.
                    if (!chargeMasterObj.UpdateCXBizNo(chargeID, chargeMasterInfo.BizNo, transWrapper.Transaction))
                    {
                        throw new Exception("更新原单据的CX_BizNo失败！");
                    }

                    #endregion

                    #region 更新会员账户信息

                    // This posting mirrors the one in Charge field by field, but every figure now
                    // carries its negated value and Merchant_BizNo is the void number. Sex comes
                    // from the stored bill rather than a fresh member read.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                    {
                        MemberConsumeTransactionInfo consumeTranInfo = new MemberConsumeTransactionInfo();
                        consumeTranInfo = new MemberConsumeTransactionInfo();
                        consumeTranInfo.Consume_Type = ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d");
                        consumeTranInfo.Settle_Type = chargeMasterInfo.Charge_Biz_Type;
                        consumeTranInfo.Biz_Type = "1";
                        consumeTranInfo.BizNo = "";
                        consumeTranInfo.Merchant_BizNo = chargeMasterInfo.BizNo;
                        consumeTranInfo.CardNo = chargeMasterInfo.CardNo;
                        consumeTranInfo.MemberID = chargeMasterInfo.MemberID;
                        consumeTranInfo.Member_Name = chargeMasterInfo.Name;
                        consumeTranInfo.Sex = chargeMasterInfo.Sex;
                        consumeTranInfo.MobileNo = chargeMasterInfo.MobileNo;
                        consumeTranInfo.Consume_Date = chargeMasterInfo.Operate_Date;
                        consumeTranInfo.Consume_Amount = chargeMasterInfo.Costs;
                        consumeTranInfo.Pay_Amount = chargeMasterInfo.Charges;
                        consumeTranInfo.Discount_Amount = chargeMasterInfo.Discounts;
                        consumeTranInfo.Cost_Points = chargeMasterInfo.Cost_Points;
                        consumeTranInfo.Donate_Points = chargeMasterInfo.Donate_Points;
                        consumeTranInfo.PayType_Desc = chargeMasterInfo.PayType_Desc;
                        consumeTranInfo.Member_PointCardID = chargeMasterInfo.Member_PointCardID;
                        consumeTranInfo.PointCard_ConsumeQuantity = chargeMasterInfo.PointCard_ConsumeQuantity;
                        consumeTranInfo.PointCard_ID = chargeMasterInfo.PointCard_ID;
                        consumeTranInfo.PointCard_Name = chargeMasterInfo.PointCard_Name;
                        consumeTranInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                        consumeTranInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                        if (systemConfig.BizConfigInfo.System_Apply_Mode == "1")//单店模式
                        {
                            consumeTranInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                            consumeTranInfo.Shop_Name = systemConfig.BizConfigInfo.CompanyName;
                        }
                        else if (systemConfig.BizConfigInfo.System_Apply_Mode == "2")//连锁模式
                        {
                            consumeTranInfo.Shop_Code = chargeMasterInfo.Merchant_Code;
                            consumeTranInfo.Shop_Name = chargeMasterInfo.Merchant_Name;
                        }
                        else
                        {
                            throw new Exception("未知的系统应用模式(System_Apply_Mode)：" + systemConfig.BizConfigInfo.System_Apply_Mode);
                        }
                        consumeTranInfo.Order_No = string.Empty;
                        consumeTranInfo.DataFrom_Type = ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction.DataFromType.InternalSystem).ToString("d");
                        consumeTranInfo.DataFrom_SystemCode = "";
                        consumeTranInfo.DataFrom_SystemName = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftName;
                        consumeTranInfo.Upload_Date = chargeMasterInfo.Operate_Date;
                        List<MemberConsumeItemInfo> itemsInfo = null;
                        MemberConsumeItemInfo itemInfo = null;
                        foreach (ChargeItemInfo cii in chargeMasterInfo.ChargeItems)
                        {
                            if (itemsInfo == null)
                            {
                                itemsInfo = new List<MemberConsumeItemInfo>();
                            }
                            itemInfo = new MemberConsumeItemInfo();
                            itemInfo.Item_Type = cii.Item_Type;
                            itemInfo.Item_Code = cii.Item_Code;
                            itemInfo.Item_Name = cii.Item_Name;
                            itemInfo.Item_SpecCode = cii.Item_SpecCode;
                            itemInfo.Item_Spec = cii.Item_Spec;
                            itemInfo.Unit = cii.Unit;
                            itemInfo.Price = cii.Price;
                            itemInfo.Quantity = cii.Quantity;
                            itemInfo.Costs = cii.Costs;
                            itemInfo.Charges = cii.Charges;
                            itemInfo.Discounts = cii.Discounts;
                            itemInfo.Discount_Desc = cii.Discount_Desc;
                            itemInfo.Waiter_Code = cii.Waiter_Code;
                            itemInfo.Waiter_Name = cii.Waiter_Name;
                            if (cii.DeviceIDs.Count > 0)
                            {
                                List<MemberConsumeItemDeviceIDInfo> itemDeviceIDsInfo = null;
                                MemberConsumeItemDeviceIDInfo itemDeviceIDInfo = null;
                                foreach (ChargeItemDeviceIDInfo ciDeviceid in cii.DeviceIDs)
                                {
                                    if (itemDeviceIDsInfo == null)
                                    {
                                        itemDeviceIDsInfo = new List<MemberConsumeItemDeviceIDInfo>();
                                    }
                                    itemDeviceIDInfo = new MemberConsumeItemDeviceIDInfo();
                                    itemDeviceIDInfo.DeviceID = ciDeviceid.DeviceID;
                                    itemDeviceIDsInfo.Add(itemDeviceIDInfo);
                                }
                                itemInfo.DeviceIDs = itemDeviceIDsInfo;
                            }
                            itemsInfo.Add(itemInfo);
                        }
                        consumeTranInfo.Items = itemsInfo;

                        List<MemberConsumePaymentInfo> paymentsInfo = null;
                        MemberConsumePaymentInfo paymentInfo = null;
                        foreach (ChargePaymentInfo cpi in chargeMasterInfo.Payments)
                        {
                            if (paymentsInfo == null)
                            {
                                paymentsInfo = new List<MemberConsumePaymentInfo>();
                            }
                            paymentInfo = new MemberConsumePaymentInfo();
                            paymentInfo.PayType_Code = cpi.PayType_Code;
                            paymentInfo.PayType_Name = cpi.PayType_Name;
                            paymentInfo.PayAmount = cpi.PayAmount;
                            paymentInfo.Certificate_No = cpi.Certificate_No;
                            paymentsInfo.Add(paymentInfo);
                        }
                        consumeTranInfo.Payments = paymentsInfo;

                        // The negated record goes to the member module through the same Consume
                        // call as a checkout. A false result returns with its errorMsg.
                        if (!Member.Consume(consumeTranInfo, systemConfig, transWrapper.Transaction, out errorMsg))
                        {
                            return false;
                        }
                    }

                    #endregion

                    #region 更新会员划次消费项目可用数量信息

                    // Debt and voucher reversal follow the same two checkout types that created
                    // them in Charge.
                    if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                        || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d"))
                    {
                        ChargePaymentInfo debtPaymentInfo = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == PayType.Qianfeijizhang.ToString("d");
                        });
                        if (debtPaymentInfo != null)
                        {
                            PRINENOR.Modules.Membershop.Core.Business.Customer.CustomerDebt customerDebtObj = new Core.Business.Customer.CustomerDebt();
                            // The debt is looked up by the original bill number. A debt already
                            // marked repaid blocks the void, and the thrown exception rolls
                            // everything back.
                            CustomerDebtInfo customerDebtInfo = customerDebtObj.GetEntityByBizNo(chargeMasterInfo.BCX_BizNo, transWrapper.Transaction);
                            if (customerDebtInfo != null && customerDebtInfo.RID != 0)
                            {
                                if (customerDebtInfo.Is_Repaied == ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
                                {
                                    throw new Exception("挂账信息已结账，如需撤销本笔交易，请先撤销挂账结账信息！");
                                }
                                // A matching unpaid debt is deleted outright, keyed by the
                                // original number. When no debt row is found, this step is passed
                                // over without error.
                                if (!customerDebtObj.DeleteByConsumeBizNo(chargeMasterInfo.BCX_BizNo, transWrapper.Transaction))
                                {
                                    throw new Exception("删除挂账信息失败！");
                                }
                            }
                        }

                        // voucherInstanceInfo is only set when the original had a Voucher payment
                        // whose instance was found during the checks.
                        if (voucherInstanceInfo != null)//更新代金券消费状态
                        {
                            // Setting the voucher back to NoUse, with an empty shop and NULL_DATE,
                            // makes it usable again.
                            if (!new Voucher.Voucher().ConsumeVoucher(voucherInstanceInfo, string.Empty, string.Empty, DateHelper.NULL_DATE, VoucherUsingFlag.NoUse.ToString("d"), transWrapper.Transaction))
                            {
                                throw new Exception("撤销代金券消费失败！");
                            }
                        }
                    }
                    else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
                    {
                        //返还计次卡已消费数量
                        if (!this.chargeObj.PointCardConsume(chargeMasterInfo.Member_PointCardID, chargeMasterInfo.PointCard_ConsumeQuantity, transWrapper.Transaction))
                        {
                            throw new Exception("返还计次卡划次数量失败！");
                        }
                    }
                    else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalPointConsumeCharge.ToString("d"))
                    {
                        // Prepaid counts are not allocated again. Instead the detail rows written
                        // at checkout are replayed, one for each member row the original line drew
                        // from.
                        DataAccess.Consume.ChargeItem chargeItemObj = new DataAccess.Consume.ChargeItem();
                        MemberChargeItem memberChargeObj = new MemberChargeItem();

                        foreach (ChargeItemInfo cii in oldChargeMasterInfo.ChargeItems)
                        {
                            int charge_ItemID = cii.RID;
                            // For example, a line that drew 3 from row R1 and 2 from row R2 at
                            // checkout has two detail rows, and the updates below apply -3 to R1
                            // and -2 to R2. A line with no detail rows changes nothing.
                            DataTable consumeQuantityDT = chargeItemObj.GetItemConsumeQuantityDataList(charge_ItemID, "RID ASC", transWrapper.Transaction);
                            if (consumeQuantityDT != null && consumeQuantityDT.Rows.Count > 0)
                            {
                                foreach (DataRow dr in consumeQuantityDT.Rows)
                                {
                                    int member_ChargeItemID = Convert.ToInt32(dr["Member_ChargeItem_ID"]);
                                    // The quantity recorded at checkout is negated so
                                    // UpdateConsumedQuantity lowers Consumed_Quantity by exactly
                                    // what this bill drew from each row.
                                    decimal consume_Quantity = Convert.ToDecimal(dr["Consume_Quantity"]) * -1.0M;
                                    //返还划次统计数量
                                    if (!memberChargeObj.UpdateConsumedQuantity(member_ChargeItemID, consume_Quantity, transWrapper.Transaction))
                                    {
                                        throw new Exception("返还\"" + cii.Item_Name + "\"划次消费数量明细失败！ ");
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    #region 收回赠送给会员的积分

                    // Points are reclaimed only for members and only for the three checkout types
                    // that earned them in Charge.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                    {
                        if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
                        {
                            PointDonateInfo donateInfo = new PointDonateInfo();
                            donateInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                            donateInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                            donateInfo.CardNo = chargeMasterInfo.CardNo;
                            donateInfo.MemberID = chargeMasterInfo.MemberID;
                            donateInfo.Name = chargeMasterInfo.Name;
                            donateInfo.MobileNo = chargeMasterInfo.MobileNo;
                            donateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                            // Donate_BizNo holds the void number here, while the checkout's
                            // donation holds the original number.
                            donateInfo.Donate_BizNo = chargeMasterInfo.BizNo;
                            donateInfo.BizNo = string.Empty;
                            // A negative donation takes back the points granted by the original
                            // checkout. The balance was checked against Math.Abs of this amount
                            // earlier.
                            donateInfo.Donate_Points = giveBackPoints * -1;
                            donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                            donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                            donateInfo.BCX_BizNo = "";
                            donateInfo.CX_BizNo = "";
                            donateInfo.Operate_Date = chargeMasterInfo.Operate_Date;
                            donateInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                            donateInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                            // The remark marks this record as points taken back by a void.
                            donateInfo.Remark = "消费撤单，收回积分。";
                            string bizNo = null;
                            if (!new PointDonate().Add(donateInfo, systemConfig, out bizNo, transWrapper.Transaction))
                            {
                                throw new Exception("消费撤单后回收赠送给会员的积分失败！");
                            }
                        }
                    }

                    #endregion

                    #region 撤单后，撤销生成的商品出库单

                    List<string> outBillNoList = null;
                    // The out-bills are found through the mapping written at checkout. A bill with
                    // no mapping, such as one without auto-stocked goods, skips this step.
                    if (new ChargeExtend().TryGetChargeItemOutBillNo(chargeMasterInfo.BCX_BizNo, out outBillNoList, transWrapper.Transaction))
                    {
                        List<OutBillInfo> outBillList = new List<OutBillInfo>();
                        OutBill outBillObj = new OutBill();
                        foreach (string outBillNo in outBillNoList)
                        {
                            // The reversal reloads each out-bill with its items and posts it again
                            // through ChargeItemOut with negated quantities and amounts, under a
                            // new bill number.
                            OutBillInfo obi = outBillObj.GetEntityByBillNo(outBillNo, true, transWrapper.Transaction);
                            //销售价格总额
                            obi.Bill_Amount = obi.Bill_Amount * -1.0M;
                            //入库员
                            obi.Register_Code = chargeMasterInfo.Operator_Code;
                            obi.Register_Name = chargeMasterInfo.Operator_Name;
                            obi.Register_Date = chargeMasterInfo.Operate_Date;
                            //审核员
                            obi.Checker_Code = chargeMasterInfo.Operator_Code;
                            obi.Checker_Name = chargeMasterInfo.Operator_Name;
                            obi.Check_Date = chargeMasterInfo.Operate_Date;
                            //备注
                            obi.Remark = "交易流水号：" + chargeMasterInfo.BizNo;
                            //当前店铺
                            obi.Shop_Code = chargeMasterInfo.Shop_Code;
                            obi.Shop_Name = chargeMasterInfo.Shop_Name;
                            foreach (BillItemInfo bii in obi.Items)
                            {
                                //出库数量
                                bii.Quantity = bii.Quantity * -1.0M;
                                //销售价格总额
                                bii.Amount = bii.Amount * -1.0M;
                            }
                            // Every out-bill is loaded and negated before any is posted, so the
                            // numbering and posting loop below works on the finished list.
                            outBillList.Add(obi);
                        }

                        BillNoHelper billNoHelper = new BillNoHelper();
                        foreach (OutBillInfo obi in outBillList)
                        {
                            // Each reversal gets a fresh number from the same "2" sequence used at
                            // checkout, inside the void's transaction.
                            obi.Bill_No = billNoHelper.GetNewBillNo(obi.Shop_Code, "2", systemConfig, transWrapper.Transaction);
                            if (!outBillObj.ChargeItemOut(obi, transWrapper.Transaction, out errorMsg))
                            {
                                // As at checkout, a false result from ChargeItemOut rolls back
                                // here and returns false with its errorMsg, without passing
                                // through the catch.
                                transWrapper.Rollback();
                                return false;
                            }
                        }
                    }

                    #endregion

                    #region >> 撤销返点和提成

                    // Commission reversal runs for any member void, whatever the checkout type. A
                    // type that earned no commission simply finds no rows.
                    if (chargeMasterInfo.Customer_Type == CustomerType.Member.ToString("d"))
                    {
                        MemberCommissionLog memberCommissionLogObj = new MemberCommissionLog();
                        // This picks up only consume-type ("1") commission rows posted under the
                        // original bill number. Each row is mirrored with negated amounts, so the
                        // monthly totals fall back by the same figures.
                        DataTable memberCommissionDT = memberCommissionLogObj.GetDataList("Transaction_Type='1' AND Transaction_ReceiptNo='" + EscapeSqlValue(chargeMasterInfo.BCX_BizNo) + "'", "RID ASC");
                        if (memberCommissionDT != null && memberCommissionDT.Rows.Count > 0)
                        {
                            MemberCommissionLogInfo oldMemberCommissionLogInfo = null;
                            MemberCommissionLogInfo newMemberCommissionLogInfo = null;
                            foreach (DataRow dr in memberCommissionDT.Rows)
                            {
                                oldMemberCommissionLogInfo = memberCommissionLogObj.ConvertDataRowToEntity(dr);

                                newMemberCommissionLogInfo = new MemberCommissionLogInfo();
                                newMemberCommissionLogInfo.MemberID = oldMemberCommissionLogInfo.MemberID;
                                newMemberCommissionLogInfo.ConsumerID = oldMemberCommissionLogInfo.ConsumerID;
                                newMemberCommissionLogInfo.ConsumerName = oldMemberCommissionLogInfo.ConsumerName;
                                newMemberCommissionLogInfo.Consumer_ParentID = oldMemberCommissionLogInfo.Consumer_ParentID;
                                newMemberCommissionLogInfo.Consumer_Life_Line = oldMemberCommissionLogInfo.Consumer_Life_Line;
                                newMemberCommissionLogInfo.Consumer_Life_Level = oldMemberCommissionLogInfo.Consumer_Life_Level;
                                // The mirror row keeps the introducer and consumer details of the
                                // original row but negates Transaction_Amount and Commissions. For
                                // example, an original row of 10.00 on 200.00 becomes -10.00 on
                                // -200.00.
                                newMemberCommissionLogInfo.Transaction_Amount = oldMemberCommissionLogInfo.Transaction_Amount * -1.0M;
                                newMemberCommissionLogInfo.Transaction_Date = chargeMasterInfo.Operate_Date;
                                newMemberCommissionLogInfo.Transaction_Type = oldMemberCommissionLogInfo.Transaction_Type;
                                newMemberCommissionLogInfo.Commissions = oldMemberCommissionLogInfo.Commissions * -1.0M;
                                newMemberCommissionLogInfo.Transaction_Shop_Code = chargeMasterInfo.Shop_Code;
                                newMemberCommissionLogInfo.Transaction_Shop_Name = chargeMasterInfo.Shop_Name;
                                // The mirror row's receipt number is the void number, so the
                                // original-number query above does not return it.
                                newMemberCommissionLogInfo.Transaction_ReceiptNo = chargeMasterInfo.BizNo;
                                if (!memberCommissionLogObj.Add(newMemberCommissionLogInfo, transWrapper.Transaction, out errorMsg))
                                {
                                    throw new Exception("更新推荐者提成明细数据失败：" + errorMsg);
                                }

                                // Each row adjusts its own introducer's month total. For example,
                                // an April void of a March checkout lowers April by 10.00 and
                                // leaves March as it was. If April has no row yet, a new row
                                // starts at -10.00.
                                MemberCommissionMonthReport memberCommissionMonthReportObj = new MemberCommissionMonthReport();
                                // The negative commission is posted to the month of the void date,
                                // which may differ from the month of the original checkout.
                                string monthStr = newMemberCommissionLogInfo.Transaction_Date.ToString("yyyyMM", CultureInfo.InvariantCulture);
                                MemberCommissionMonthReportInfo memberCommissionMonthReportInfo = memberCommissionMonthReportObj.GetEntity(newMemberCommissionLogInfo.MemberID, monthStr, transWrapper.Transaction);
                                if (memberCommissionMonthReportInfo != null && memberCommissionMonthReportInfo.RID != 0)
                                {
                                    memberCommissionMonthReportInfo.Commissions += newMemberCommissionLogInfo.Commissions;
                                    if (!memberCommissionMonthReportObj.Update(memberCommissionMonthReportInfo, transWrapper.Transaction, out errorMsg))
                                    {
                                        throw new Exception("更新推荐者提成月报数据失败：" + errorMsg);
                                    }
                                }
                                else
                                {
                                    memberCommissionMonthReportInfo.MemberID = newMemberCommissionLogInfo.MemberID;
                                    memberCommissionMonthReportInfo.MonthStr = monthStr;
                                    memberCommissionMonthReportInfo.Commissions = newMemberCommissionLogInfo.Commissions;
                                    if (!memberCommissionMonthReportObj.Add(memberCommissionMonthReportInfo, transWrapper.Transaction, out errorMsg))
                                    {
                                        throw new Exception("添加推荐者提成月报数据失败：" + errorMsg);
                                    }
                                }
                            }
                        }
                    }

                    #endregion

                    // Complete commits the void bill, the original's new status and link, and
                    // every reversal in one step.
                    transWrapper.Complete();

                    return true;
                }
                catch (Exception ex)
                {
                    transWrapper.Rollback();
                    // The rollback has already run when this rethrows. The outer catch then
                    // prefixes the message with CODE_PATH and the method name.
                    throw ex;
                }
                finally
                {
                    transWrapper.Dispose();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Same wrapping as in Charge, with this method's name in the prefix.
                throw new Exception(CODE_PATH + "ConsumeCharge.CXBill(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取收银项目附属表的扩展字段模型集合
        /// </summary>
        /// <returns></returns>
        public List<BizEntityExtendColumnInfo> GetChargeItemExtendColumns()
        {
            // A failure while reading the definitions is rethrown with CODE_PATH and this method's
            // name, like the other public methods.
            try
            {
                BizEntityExtendColumn extendColumnObj = new BizEntityExtendColumn();
                // These extension column definitions are used when the void bill is added.
                return extendColumnObj.GetList("Entity_Table_Name='va_Charge_Items'", "RID ASC");
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConsumeCharge.GetChargeItemExtendColumns(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义查询条件中的字符串值
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Null is passed through unchanged; any other value has each single quote doubled.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
