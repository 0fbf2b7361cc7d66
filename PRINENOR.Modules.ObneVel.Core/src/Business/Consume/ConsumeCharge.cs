/*
 * Records shop sales and cancels them through three public methods that share one pattern. Each
 * method first checks the customer, the payments and the remaining balances with no transaction
 * open, and a failed rule returns false with a message. All writes then run inside one
 * TransactionWrapper. Charge handles a counter sale, MemberChargeByInterface handles a reduced
 * member-only sale, and CXBill writes a negated mirror bill and reverses each side effect of the
 * original. A failure inside the transaction rolls back and reaches the caller as an exception
 * whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Utils;
using static PRINENOR.Modules.ObneVel.Core.Enums.ConsumeCharge;
using BillStatus = PRINENOR.Modules.ObneVel.Core.Enums.BillStatus;
using CustomerType = PRINENOR.Modules.ObneVel.Core.Enums.CustomerType;
using static PRINENOR.Modules.ObneVel.Core.Enums.Voucher;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;
using PRINENOR.Modules.ObneVel.Core.Model.Voucher;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.Customer;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume
{
    /// <summary>
    /// 收银记录业务类 -- 业务流程中的收银功能
    /// 提供记录收银信息、记录收银流水账等功能
    /// </summary>
    public class ConsumeCharge  //V2.6
    {
        /// <summary>
        /// Prefix for the messages of the exceptions that the public methods re-throw. Each outer
        /// catch adds the class and method name after it, giving text such as
        /// Core.ConsumeCharge.ConsumeCharge.Charge(...): followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.ConsumeCharge.";

        #region -- 公共属性、构造函数 --

        /// <summary>
        /// -- 默认构造函数 --
        /// </summary>
        public ConsumeCharge()
        {
            // Creates the data-access object kept in chargeObj. Charge uses it to deduct
            // count-card uses and CXBill uses it to give them back, so it must exist before either
            // method runs.
            chargeObj = new DataAccess.Consume.ConsumeCharge();
        }

        #endregion

        #region -- 公共方法 --

        /// <summary>
        /// 收银操作。采取事务模式、包含以下功能：
        /// (1)记录收银记录
        /// (2)记录收银流水账
        /// (3)如果是会员，且使用钱包支付款项的，要记存款消费流水账
        /// (4)如果是会员，且利用积分支付款项的，要记积分消费流水账
        /// (5)如果是会员，便产生赠送积分，则要记录积分赠送日志
        /// (6)如果是会员，则更新会员消费累计金额
        /// (7)记录挂账信息，将收银记录ID记入挂账信息表(e_Customer_Debt)中的“消费记录ID”字段
        /// (8)更新代金券数据信息，将收银记录ID记入代金券数据信息表(e_Voucher_Instance)中的“消费记录ID”字段
        /// (9)如果是计次卡消费收银，需要更新 计次卡划次数量
        /// (10)如果是折上折消费，则需要更新 购买次卡或赠品的消费次（数）量
        /// (11)更新单据序号
        /// </summary>
        /// <param name="chargeMasterInfo">收银记录实体</param>
        /// <param name="systemConfig">系统配置变量</param>
        /// <param name="chargeBizNo">out返回参数：本单据的业务号</param>
        /// <param name="errorMsg">out返回参数，返回错误信息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功 -- true or 失败 -- false</returns>
        public bool Charge(ChargeMasterInfo chargeMasterInfo, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, params object[] args)  //V2.2
        {
            // Both out values start as null, so every early validation return gives the caller a
            // null business number. errorMsg is filled when a rule fails. Failures during the
            // writes reach the caller as a wrapped exception, not as false with a message.
            chargeBizNo = null;
            errorMsg = null;
            // Everything up to the transaction is validation only: a failed rule sets errorMsg and
            // returns false with nothing written. Cost_Points is reset just before this so a value
            // supplied by the caller never survives; only a point payment sets it again.
            try
            {
                //1、业务检查
                chargeMasterInfo.Cost_Points = 0;

                #region -- (1)会员相关的检查 --

                // Customer and payment codes are strings, compared with the enum value written as
                // plain decimal digits. Members and free customers each get their own checks
                // below, and any other customer type skips this whole block.
                if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                {
                    Member memberObj = new Member();
                    // The member is read again from storage, so balance, points, status and their
                    // verification codes come from the stored row, not from the bill the caller
                    // built.
                    MemberBasicInfo memberBasicInfo = memberObj.GetEntity(chargeMasterInfo.MemberID);
                    if (memberBasicInfo == null || string.IsNullOrEmpty(memberBasicInfo.MemberID))
                    {
                        errorMsg = "该会员不存在或已经删除!";
                        return false;
                    }

                    //会员状态：03--挂失
                    string memberStatus = memberBasicInfo.Status;
                    // Only the Freezed status blocks the sale at this point; every other stored
                    // status lets the member continue.
                    if (memberStatus == ((int)MemberStatus.Freezed).ToString("d"))
                    {
                        errorMsg = "该会员已经挂失，不能消费！";
                        return false;
                    }

                    // Find returns the first payment with the wallet code. If the bill holds
                    // several wallet lines, only the first line's amount is compared with the
                    // balance here and deducted later.
                    ChargePaymentInfo walletPayment = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Wallet).ToString("d");
                        }
                        );
                    if (walletPayment != null)  //如果有使用钱包支付款项
                    {
                        //是否进行账户余额验证
                        if (!new MemberAccountGuard().CheckAccountBalance(chargeMasterInfo.MemberID, memberBasicInfo.Account_Balance, memberBasicInfo.AccountBalance_Verification_Code, systemConfig))
                        {
                            errorMsg = "该会员账户余额异常，暂时不能使用账户余额进行消费！";
                            return false;
                        }

                        // Only an amount strictly greater than the balance fails. A balance of
                        // 50.00 accepts a wallet payment of 50.00 and rejects 50.01.
                        if (memberBasicInfo.Account_Balance < walletPayment.PayAmount)
                        {
                            errorMsg = "会员账户余额（" + memberBasicInfo.Account_Balance.ToString("F2") + "）不足！";
                            return false;
                        }
                    }

                    //是否进行账户积分验证
                    if (!new MemberAccountGuard().CheckAccountPoints(chargeMasterInfo.MemberID, memberBasicInfo.Account_Points, memberBasicInfo.AccountPoints_Verification_Code, systemConfig))
                    {
                        // Reached when the stored points fail their verification check. This check
                        // runs for every member sale, whether or not points are part of the
                        // payment.
                        errorMsg = "该会员账户积分异常，暂时不能进行消费！";
                        return false;
                    }

                    ChargePaymentInfo pointPayment = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Point).ToString("d");
                        }
                        );
                    if (pointPayment != null)  //如果有使用积分支付款项
                    {
                        // The money paid by points becomes a point count through
                        // Point_XS_Equal_Money. Convert.ToInt32 rounds a decimal to the nearest
                        // integer, with exact halves going to the even one. With a factor of 10,
                        // paying 12.50 needs 125 points, while a product of exactly 2.5 becomes 2.
                        int needCostPoints = Convert.ToInt32(pointPayment.PayAmount * systemConfig.BizConfigInfo.Point_XS_Equal_Money);  //兑换后需要扣除的积分
                        // Only a balance strictly below the need fails. With 125 points needed, an
                        // account holding exactly 125 passes and is left at zero by the later
                        // ledger entry.
                        if (memberBasicInfo.Account_Points < needCostPoints)
                        {
                            errorMsg = "会员剩余积分（" + memberBasicInfo.Account_Points + "）不足，共需积分：" + needCostPoints + "！";
                            return false;
                        }

                        // The count is stored on the bill. The master row keeps it, and the point
                        // ledger entry written inside the transaction uses its negative.
                        chargeMasterInfo.Cost_Points = needCostPoints;  //本单消费积分
                    }
                }
                else if (chargeMasterInfo.Customer_Type == ((int)CustomerType.FreeCustomer).ToString("d"))  //散客
                {
                    // A free customer has no point account, so a point payment line rejects the
                    // sale outright. Only the first point line is looked at, and its display name
                    // goes into the message.
                    ChargePaymentInfo pointPayment = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Point).ToString("d");
                        }
                        );
                    if (pointPayment != null)  //如果有使用积分支付款项
                    {
                        errorMsg = "对于散客，支付方式不能为：" + pointPayment.PayType_Name + "！";
                        return false;
                    }
                }

                #endregion

                #region -- (2)代金券相关的检查 --

                // Voucher checks run for every customer type and business type. Only the first
                // voucher payment line is looked up, by its Certificate_No.
                ChargePaymentInfo voucherPayment = chargeMasterInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Voucher).ToString("d");
                        }
                        );
                // Declared outside the block so that the consume step inside the transaction can
                // pass this same loaded instance to ConsumeVoucher.
                VoucherInstanceInfo voucherInstanceInfo = null;
                if (voucherPayment != null)  //如果有使用代金券支付款项
                {
                    Business.Voucher.Voucher voucher = new Business.Voucher.Voucher();
                    voucherInstanceInfo = voucher.GetVoucherInstanceEntity(voucherPayment.Certificate_No);
                    // A missing instance or one with an empty VoucherNo is treated as not found,
                    // and the sale stops before any write.
                    if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券不存在或已删除!";
                        return false;
                    }

                    // A voucher already flagged Used cannot pay again. ConsumeVoucher sets that
                    // flag for this sale later, inside the transaction.
                    if (voucherInstanceInfo.Using_Flag == ((int)VoucherUsingFlag.Used).ToString("d"))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券已经使用过，不能再次使用!";
                        return false;
                    }

                    if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                    {
                        // For a member, the voucher's MemberID must equal the bill's MemberID
                        // exactly. For a free customer, the voucher must have no owner. Other
                        // customer types skip the owner check.
                        if (voucherInstanceInfo.MemberID != chargeMasterInfo.MemberID)
                        {
                            errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券的拥有者不是" + chargeMasterInfo.Name + "!";
                            return false;
                        }
                    }
                    else if (chargeMasterInfo.Customer_Type == ((int)CustomerType.FreeCustomer).ToString("d"))
                    {
                        if (!string.IsNullOrEmpty(voucherInstanceInfo.MemberID))
                        {
                            errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券的拥有者不是散客，而是会员" + voucherInstanceInfo.MemberID;
                            return false;
                        }
                    }

                    // The validity window includes both ends, since only a strictly earlier or
                    // later Operate_Date fails. Full date-time values are compared, so the time of
                    // day counts.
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

                    // The bill total in Charges must reach the per-bill minimum of the voucher
                    // type, and equality passes. A minimum of 100.00 accepts a bill of exactly
                    // 100.00 and rejects 99.99.
                    if (chargeMasterInfo.Charges < voucherInstanceInfo.VoucherDictInfo.Limit_MinConsumeAmount_PerBill)
                    {
                        errorMsg = "只有当消费总额多于" + voucherInstanceInfo.VoucherDictInfo.Limit_MinConsumeAmount_PerBill.ToString("F2") + "元时，才能使用该代金券！";
                        return false;
                    }
                }

                #endregion

                #region -- (3)检查折上折消费的相关信息 --

                // In this business type every charge line uses up quantities the member holds from
                // earlier purchases. So the quantity requested so far for each item code is
                // checked against the remainder of each stored row before anything is written.
                if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))  //折上折消费
                {
                    // Single quotes in the member id are doubled so the id stays inside the quoted
                    // literal of the filter text, and a null id becomes an empty string. Rows come
                    // back ordered by RID.
                    DataTable memberChargeItemTable = new MemberChargeItem().GetDataList("MemberID='" + (chargeMasterInfo.MemberID ?? "").Replace("'", "''") + "'", "RID ASC");
                    for (int i = 0; i < chargeMasterInfo.ChargeItems.Count; i++)
                    {
                        string cItemCode = chargeMasterInfo.ChargeItems[i].Item_Code;
                        // Collects the quantity of this line plus every earlier line with the same
                        // item code. For lines A 2, B 1 and A 3, the third line yields 5 for A, so
                        // the check at that line covers the whole amount of A requested up to it.
                        decimal cItemQuantity = 0.0M;
                        for (int j = 0; j <= i; j++)
                        {
                            if (cItemCode.Equals(chargeMasterInfo.ChargeItems[j].Item_Code))
                            {
                                cItemQuantity += chargeMasterInfo.ChargeItems[j].Quantity;
                            }
                        }
                        // Each charge line, together with earlier lines of the same item code, is
                        // compared with every matching stored row.
                        foreach (DataRow row in memberChargeItemTable.Rows)
                        {
                            string sItemCode = row["Item_Code"].ToString();
                            string sItemName = row["Item_Name"].ToString();
                            // The remainder is the bought Quantity minus Consumed_Quantity. With
                            // 10 bought and 7 consumed, 3 remain: a running request of 3 passes
                            // and 3.5 fails.
                            decimal sItemLeftQuantity = Convert.ToDecimal(row["Quantity"]) - Convert.ToDecimal(row["Consumed_Quantity"]);
                            if (cItemCode.Equals(sItemCode) && cItemQuantity > sItemLeftQuantity)
                            {
                                errorMsg = "[" + sItemName + "]划次数量（" + cItemQuantity.ToString("F2") + "）不能大于该会员剩余可消费数量（" + sItemLeftQuantity.ToString("F2") + "）！";
                                return false;
                            }
                        }
                    }
                }

                #endregion

                #region -- (4)正式记录收银信息 --

                // The business number is generated before the transaction opens. The sequence
                // advance that goes with it is the last write inside the transaction, so a
                // rollback undoes it together with the rows that carry this number.
                chargeMasterInfo.BizNo = BizTransactionBillNoCreator.GetNewBillNo(chargeMasterInfo.Shop_Code, Enums.BizTransactionType.CONSUME_CHARGE, systemConfig);  //本业务的业务号，系统生成
                // Every write from here on uses tw.Transaction. A failed step throws; the catch
                // below rolls back and re-throws, so no row written earlier in the block remains.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        ChargeMaster chargeMasterObj = new ChargeMaster();
                        ChargeBookMaster chargeBookMasterObj = new ChargeBookMaster();
                        int insertId = 0;

                        //(1)正式记录收银记录
                        chargeMasterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        // A new sale is always stored as a normal, not-cancelled bill with empty
                        // cancellation links. CXBill later fills CX_BizNo on this row and
                        // BCX_BizNo on its mirror bill.
                        chargeMasterInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        chargeMasterInfo.BCX_BizNo = "";
                        chargeMasterInfo.CX_BizNo = "";
                        // The cast applies to Charges before the multiplication, so the decimal
                        // total is cut to a whole number first. With Charges 198.60 and a factor
                        // of 2 the bill earns 198 × 2 = 396 points. The value is stored for every
                        // customer and business type, but a donation record is written only in
                        // step (7).
                        chargeMasterInfo.Donate_Points = (int)chargeMasterInfo.Charges * systemConfig.BizConfigInfo.Point_XS_Consume_Donate;  //本单消费积分
                        // MemberChargeByInterface does not set this field, so bills taken through
                        // that path keep whatever value the caller supplied.
                        chargeMasterInfo.DataFrom = "1";  //数据来源	1:店面系统	2:微信商城	3:微信餐厅	4:第三方抓单
                        // A false result becomes an exception, so the catch rolls back and the
                        // caller gets the wrapped message instead of a false return.
                        if (!chargeMasterObj.Add(chargeMasterInfo, tw.Transaction, out insertId, out errorMsg))
                        {
                            throw new Exception("添加收银记录失败！");
                        }
                        // Filled only after the master row is stored. Later failures end in an
                        // exception, not a return value.
                        chargeBizNo = chargeMasterInfo.BizNo;

                        //(2)记录收银流水账
                        ChargeBookMasterInfo chargeBookMasterInfo = new ChargeBookMasterInfo();
                        // The cash ledger row is a separate copy of the bill header. CXBill finds
                        // it by BizNo, marks it cancelled and links it to the mirror bill's ledger
                        // row.
                        chargeBookMasterInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                        chargeBookMasterInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                        chargeBookMasterInfo.BizID = chargeMasterInfo.Charge_ID;
                        chargeBookMasterInfo.Charge_Biz_Type = chargeMasterInfo.Charge_Biz_Type;
                        chargeBookMasterInfo.BizNo = chargeMasterInfo.BizNo;
                        chargeBookMasterInfo.CardNo = chargeMasterInfo.CardNo;
                        chargeBookMasterInfo.MemberID = chargeMasterInfo.MemberID;
                        chargeBookMasterInfo.Name = chargeMasterInfo.Name;
                        chargeBookMasterInfo.Sex = chargeMasterInfo.Sex;
                        chargeBookMasterInfo.MobileNo = chargeMasterInfo.MobileNo;
                        chargeBookMasterInfo.Operate_Date = chargeMasterInfo.Operate_Date;
                        chargeBookMasterInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                        chargeBookMasterInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                        chargeBookMasterInfo.Charges = chargeMasterInfo.Charges;
                        chargeBookMasterInfo.Customer_Type = chargeMasterInfo.Customer_Type;
                        chargeBookMasterInfo.Member_PointCardID = chargeMasterInfo.Member_PointCardID;
                        chargeBookMasterInfo.PointCard_ConsumeQuantity = chargeMasterInfo.PointCard_ConsumeQuantity;
                        chargeBookMasterInfo.PointCard_ID = chargeMasterInfo.PointCard_ID;
                        chargeBookMasterInfo.PointCard_Name = chargeMasterInfo.PointCard_Name;
                        chargeBookMasterInfo.Remark = chargeMasterInfo.Remark;
                        chargeBookMasterInfo.Bill_Status = chargeMasterInfo.Bill_Status;
                        chargeBookMasterInfo.Bill_Type = chargeMasterInfo.Bill_Type;
                        chargeBookMasterInfo.BCX_BizNo = chargeMasterInfo.BCX_BizNo;
                        chargeBookMasterInfo.CX_BizNo = chargeMasterInfo.CX_BizNo;
                        // The ledger row is written as NotSettleAccount ("1"). The sale row's own
                        // flag is left as the caller set it.
                        chargeBookMasterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");

                        //支付方式摘要
                        string payTypeDesc = "";
                        // The payment summary adds a comma, the payment name and the amount with
                        // two decimals for each payment, then drops the leading comma. Cash 50 and
                        // Wallet 20 give Cash:50.00,Wallet:20.00, and a bill with no payments
                        // gives an empty string. CXBill writes its summary in a different shape.
                        foreach (ChargePaymentInfo paymentItem in chargeMasterInfo.Payments)
                        {
                            payTypeDesc += "," + paymentItem.PayType_Name + ":" + paymentItem.PayAmount.ToString("F2");
                        }
                        if (payTypeDesc.StartsWith(","))
                        {
                            payTypeDesc = payTypeDesc.Remove(0, 1);
                        }
                        chargeBookMasterInfo.PayType_Desc = payTypeDesc;

                        //赠品摘要
                        string giftDesc = "";
                        foreach (ChargeGiftInfo gift in chargeMasterInfo.Gifts)
                        {
                            // Types 1 and 2 show the quantity with its unit, type 3 shows the
                            // quantity cut to an integer followed by 分, and type 4 shows two
                            // decimals followed by 元. A gift of any other type is left out of the
                            // summary, and the leading comma is removed afterwards.
                            if (gift.Gift_Type == "1" || gift.Gift_Type == "2")
                            {
                                giftDesc = giftDesc + "," + gift.Item_Name + "(" + gift.Quantity.ToString() + gift.Unit + ")";
                            }
                            else if (gift.Gift_Type == "3")
                            {
                                giftDesc = giftDesc + "," + gift.Item_Name + "(" + (int)gift.Quantity + "分)";
                            }
                            else if (gift.Gift_Type == "4")
                            {
                                giftDesc = giftDesc + "," + gift.Item_Name + "(" + gift.Quantity.ToString("F2") + "元)";
                            }
                        }
                        if (giftDesc.StartsWith(","))
                        {
                            giftDesc = giftDesc.Remove(0, 1);
                        }
                        chargeBookMasterInfo.Gift_Desc = giftDesc;

                        //转移消费项目
                        ChargeBookItemInfo chargeBookItemInfo = null;
                        // Each charge line becomes a ledger line carrying type, code, name, unit,
                        // price, quantity, charges and waiter. Item remarks are cleared, and costs
                        // and discounts are not carried over.
                        foreach (ChargeItemInfo item in chargeMasterInfo.ChargeItems)
                        {
                            chargeBookItemInfo = new ChargeBookItemInfo();
                            chargeBookItemInfo.MasterID = 0;
                            chargeBookItemInfo.Item_Type = item.Item_Type;
                            chargeBookItemInfo.Item_Code = item.Item_Code;
                            chargeBookItemInfo.Item_Name = item.Item_Name;
                            chargeBookItemInfo.Unit = item.Unit;
                            chargeBookItemInfo.Price = item.Price;
                            chargeBookItemInfo.Quantity = item.Quantity;
                            chargeBookItemInfo.Charges = item.Charges;
                            chargeBookItemInfo.Remark = "";
                            chargeBookItemInfo.Waiter_Code = item.Waiter_Code;
                            chargeBookItemInfo.Waiter_Name = item.Waiter_Name;
                            chargeBookMasterInfo.ChargeItems.Add(chargeBookItemInfo);
                        }

                        // The ledger row and its lines are written in one Add call under the same
                        // transaction. A failure here also removes the master row written just
                        // before it.
                        if (!chargeBookMasterObj.Add(chargeBookMasterInfo, tw.Transaction, out errorMsg))
                        {
                            throw new Exception("添加收银流水账失败！");
                        }

                        // The side effects depend on the business type. Normal and simple sales
                        // handle wallet, points, debt and voucher. A count-card sale deducts card
                        // uses, and a bought-item sale draws down the member's stored quantities.
                        // Other types do none of these.
                        if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                        {
                            // Wallet and point ledger movements happen only for members and only
                            // in this branch. The validation above ran regardless of business
                            // type.
                            if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                            {
                                //(3)如果是会员，且使用了钱包支付款项，记录存款账户流水账
                                ChargePaymentInfo walletPayment = chargeMasterInfo.Payments.Find(
                                    delegate(ChargePaymentInfo payment)
                                    {
                                        return payment.PayType_Code == ((int)PayType.Wallet).ToString("d");
                                    }
                                    );
                                if (walletPayment != null)  //如果有使用钱包支付款项
                                {
                                    // The wallet amount is negated so the ledger entry takes money
                                    // off the account. A payment of 30.00 is booked as -30.00 with
                                    // the new bill number in its remark.
                                    decimal balanceChange = walletPayment.PayAmount * (-1);
                                    new MemberAccountBook().Add(chargeMasterInfo.MemberID, balanceChange, chargeMasterInfo.Operate_Date, chargeMasterInfo.Operator_Code, chargeMasterInfo.Operator_Name,
                                        chargeMasterInfo.Shop_Code, chargeMasterInfo.Shop_Name, "消费扣款，消费单号：" + chargeMasterInfo.BizNo, systemConfig, tw.Transaction);
                                }

                                //(4)如果是会员，且利用积分，记录积分消费日志
                                ChargePaymentInfo pointPayment = chargeMasterInfo.Payments.Find(
                                    delegate(ChargePaymentInfo payment)
                                    {
                                        return payment.PayType_Code == ((int)PayType.Point).ToString("d");
                                    }
                                    );
                                if (pointPayment != null)  //如果有使用积分支付款项
                                {
                                    // Uses the count fixed during validation, negated. 125 points
                                    // spent are booked as -125.
                                    int pointChange = chargeMasterInfo.Cost_Points * (-1);
                                    string remark = "消费抵扣，消费单号：" + chargeMasterInfo.BizNo;
                                    new MemberPointBook().Add(chargeMasterInfo.MemberID, pointChange, chargeMasterInfo.Operate_Date,
                                        chargeMasterInfo.Operator_Code, chargeMasterInfo.Operator_Name, chargeMasterInfo.Shop_Code, chargeMasterInfo.Shop_Name,
                                            remark, systemConfig, tw.Transaction);
                                }
                            }

                            //(5)记录挂账信息，将挂账信息记入 e_Customer_Debt 表中
                            ChargePaymentInfo debtPayment = chargeMasterInfo.Payments.Find(
                                delegate(ChargePaymentInfo payment)
                                {
                                    return payment.PayType_Code == ((int)PayType.Qianfeijizhang).ToString("d");
                                }
                                );
                            // Debt is recorded for any customer type, using only the first debt
                            // payment line. Debtor name and phone come from the bill's Debt
                            // fields, not from the member record.
                            if (debtPayment != null)  //如果有使用“挂账”支付款项
                            {
                                //记录挂账信息表 e_Customer_Debt
                                CustomerDebtInfo customerDebtInfo = new CustomerDebtInfo();
                                customerDebtInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                                customerDebtInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                                customerDebtInfo.Customer_Name = chargeMasterInfo.DebtCustomerName;
                                customerDebtInfo.MobileNo = chargeMasterInfo.DebtMobileNo;
                                // The sale's BizNo is the link back to this debt row. CXBill uses
                                // it to find the row, refuses to continue if it has been repaid,
                                // and otherwise deletes it.
                                customerDebtInfo.Consume_BizNo = chargeMasterInfo.BizNo;
                                customerDebtInfo.Consume_Date = chargeMasterInfo.Operate_Date;
                                customerDebtInfo.Consume_Operator_Code = chargeMasterInfo.Operator_Code;
                                customerDebtInfo.Consume_Operator_Name = chargeMasterInfo.Operator_Name;
                                customerDebtInfo.Consume_Amount = debtPayment.PayAmount;
                                // A new debt always starts unpaid. The repayment operator fields
                                // stay empty and the repayment date is DateHelper.NULL_DATE until
                                // a repayment fills them.
                                customerDebtInfo.Is_Repaied = ((int)CustomerDebtIsRepaied.No).ToString("d");
                                customerDebtInfo.Repay_Operator_Code = string.Empty;
                                customerDebtInfo.Repay_Operator_Name = string.Empty;
                                customerDebtInfo.Repay_Date = DateHelper.NULL_DATE;
                                customerDebtInfo.Remark = string.Empty;
                                if (!new CustomerDebt().Add(customerDebtInfo, tw.Transaction))
                                {
                                    throw new Exception("记录挂账信息失败！");
                                }

                            }

                            //(6)更新代金券数据信息，记录到 e_Voucher_Instance 表，标识着代金券已经使用过
                            #region [...略...]  //说明都收缩起来了
                            if (voucherPayment != null)  //如果有使用代金券支付款项
                            {
                                // Marks the loaded voucher Used with this shop and Operate_Date.
                                // CXBill calls the same method with empty shop fields, NULL_DATE
                                // and the NoUse flag to release the voucher.
                                if (
                                    !new Business.Voucher.Voucher().ConsumeVoucher(
                                        voucherInstanceInfo,
                                        chargeMasterInfo.Shop_Code,
                                        chargeMasterInfo.Shop_Name,
                                        chargeMasterInfo.Operate_Date,
                                        ((int)VoucherUsingFlag.Used).ToString("d"),
                                        tw.Transaction)
                                   )
                                {
                                    throw new Exception("代金券消费失败！");
                                }
                            }
                            #endregion
                        }
                        else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                        {
                            // Deducts PointCard_ConsumeQuantity uses from the member's count card.
                            // CXBill passes the negated quantity to the same method to give them
                            // back.
                            if (
                                !chargeObj.PointCardConsume(
                                    chargeMasterInfo.Member_PointCardID,
                                    chargeMasterInfo.PointCard_ConsumeQuantity,
                                    tw.Transaction)
                                )
                            {
                                throw new Exception("计次卡划次失败！");
                            }
                        }
                        else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))
                        {
                            // Each line reduces the member's stored remainder for its item code by
                            // the line quantity. Repeated codes are applied once per line,
                            // matching the running totals checked before the transaction.
                            MemberChargeItem memberChargeItemObj = new MemberChargeItem();
                            foreach (ChargeItemInfo chargeItemInfo in chargeMasterInfo.ChargeItems)
                            {
                                // A positive quantity here counts as consumed. CXBill passes the
                                // negated line quantity to the same call to restore it.
                                decimal currConsumedQuantity = chargeItemInfo.Quantity;  //本次扣减的数量
                                if (!memberChargeItemObj.UpdateConsumedQuantity(
                                        chargeMasterInfo.MemberID,
                                        chargeItemInfo.Item_Code,
                                        currConsumedQuantity,
                                        tw.Transaction)
                                    )
                                {
                                    throw new Exception(chargeItemInfo.Item_Name + "划次失败！");
                                }
                            }
                        }

                        //(7)如果是会员，则赠送消费积分，记录积分赠送记录
                        if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            // Donated points are logged only for members in normal, simple and
                            // count-card sales. A bought-item sale stores Donate_Points on its
                            // master row but gets no donation record.
                            if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                //增加单独的积分赠送记录
                                PointDonateInfo donateInfo = new PointDonateInfo();
                                donateInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                                donateInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                                donateInfo.CardNo = chargeMasterInfo.CardNo;
                                donateInfo.MemberID = chargeMasterInfo.MemberID;
                                donateInfo.Name = chargeMasterInfo.Name;
                                donateInfo.MobileNo = chargeMasterInfo.MobileNo;
                                donateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                                donateInfo.Donate_BizNo = chargeMasterInfo.BizNo;
                                donateInfo.BizNo = string.Empty; ;
                                donateInfo.Donate_Points = chargeMasterInfo.Donate_Points;
                                donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                                donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                                donateInfo.BCX_BizNo = "";
                                donateInfo.CX_BizNo = "";
                                donateInfo.Remark = string.Empty;
                                donateInfo.Operate_Date = chargeMasterInfo.Operate_Date;
                                donateInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                                donateInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                                string pointBizNo = null;  //读取积分赠送记录的业务号 BizNo
                                if (!new PointDonate().Add(donateInfo, systemConfig, out pointBizNo, tw.Transaction))
                                {
                                    throw new Exception("记录积分赠送日志失败！");
                                }
                            }
                        }

                        //(8)如果是会员，则更新会员消费累计金额
                        if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            // Each business type adds Charges to its own running total: plain
                            // consumption for normal and simple sales, count-card total for card
                            // sales, and the bought-item total for the last type. CXBill calls the
                            // same methods with negated Charges.
                            if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计消费金额失败!");
                                }
                            }
                            else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalPointCardConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计划次金额失败！");
                                }
                            }
                            else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalDonatedConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计赠品划次金额失败！");
                                }
                            }
                        }

                        //(9)添加销售出库信息
                        #region [...略...]
                        if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                            || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d")
                            )
                        {
                            //将消费项目中的商品 转换为 出库单信息（商品项目为自动扣减库存的）
                            List<string> chargeItemCodes = new List<string>();
                            // Stock leaves the store only for normal and count-card sales; simple
                            // and bought-item sales never create out bills. The codes of all lines
                            // are collected first to read the item dictionary in one query.
                            foreach (ChargeItemInfo item in chargeMasterInfo.ChargeItems)
                            {
                                // Each code is wrapped in quotes with inner single quotes doubled,
                                // and a null code becomes an empty literal. Codes A1 and B2 give
                                // 'A1','B2' for the IN list.
                                chargeItemCodes.Add("'" + (item.Item_Code ?? "").Replace("'", "''") + "'");
                            }
                            string strChargeItemCodes = string.Join(",", chargeItemCodes.ToArray());
                            string where = "Item_Code IN (" + strChargeItemCodes + ")";
                            // The dictionary read uses the open transaction, so it runs on the
                            // same connection as the writes made so far.
                            DataTable chargeItemTable = new ChargeItemDict().GetDataList(where, "RID ASC", tw.Transaction);  //读取本单消费商品中涉及到的 消费项目号 清单
                            List<BillItemInfo> billItemList = new List<BillItemInfo>();  //商品出库单项目表
                            BillItemInfo billItem = null;
                            decimal outbillAmount = 0;  //出库单金额 = 所有商品的 和
                            for (int i = 0; i < chargeMasterInfo.ChargeItems.Count; i++)
                            {
                                // An empty flag means the item is not handled automatically. It
                                // stays empty when the dictionary has no row for the code, so such
                                // a line never reaches an out bill.
                                string currItemIsAutoStockManage = string.Empty;  //当前商品是否自动扣减库存
                                string currItemType = chargeMasterInfo.ChargeItems[i].Item_Type;  //商品类型
                                string currItemCategory = chargeMasterInfo.ChargeItems[i].Item_Category;  //商品分类 可为空 ""
                                string currItemName = chargeMasterInfo.ChargeItems[i].Item_Name;  //商品名称
                                string currItemCode = chargeMasterInfo.ChargeItems[i].Item_Code;  //商品编号
                                string currItemUnit = chargeMasterInfo.ChargeItems[i].Unit;  //商品单位
                                if (chargeItemTable != null && chargeItemTable.Rows.Count > 0)
                                {
                                    // Only the first dictionary row with the exact code is used to
                                    // decide whether stock is reduced automatically.
                                    DataRow[] rows = chargeItemTable.Select(" Item_Code='" + currItemCode + "'");
                                    if (rows != null && rows.Length > 0)
                                    {
                                        currItemIsAutoStockManage = rows[0]["Is_Auto_StockManage"].ToString();
                                    }
                                }
                                // The unit price is derived from the line total, not from the
                                // Price field, so discounts are included. Charges 45.00 over 3
                                // units gives 15.00. A line with Quantity 0 throws
                                // DivideByZeroException for any item type, which rolls back the
                                // whole sale.
                                decimal tempItemPrice = chargeMasterInfo.ChargeItems[i].Charges / chargeMasterInfo.ChargeItems[i].Quantity;  //单价
                                decimal tempItemQty = chargeMasterInfo.ChargeItems[i].Quantity;  //数量
                                // A line goes on the out bill only if it is a product and its
                                // dictionary flag says stock is reduced automatically. Services
                                // and other types are skipped.
                                if (currItemType == ((int)ChargeItemType.Product).ToString("d"))  //判断是否为商品项目
                                {
                                    if (currItemIsAutoStockManage == ((int)ChargeItemStockManage.Yes).ToString("d"))  //如果是自动扣减库存的，则需要进行出库
                                    {
                                        billItem = new BillItemInfo();
                                        billItem.Item_Type = currItemType;
                                        billItem.Item_Category = currItemCategory;
                                        billItem.Item_Name = currItemName;
                                        billItem.Item_Code = currItemCode;
                                        billItem.Unit = currItemUnit;
                                        billItem.Price = tempItemPrice;
                                        billItem.Quantity = tempItemQty;
                                        // Amount is the derived price times quantity. 15.00 × 3
                                        // gives back 45.00, but for 10.00 over 3 units decimal
                                        // division gives 3.3333333333333333333333333333 and the
                                        // amount becomes 9.9999999999999999999999999999.
                                        billItem.Amount = billItem.Price * billItem.Quantity;

                                        outbillAmount += billItem.Amount;  //出库单金额

                                        billItemList.Add(billItem);
                                    }
                                }
                            }//for
                            // When no line qualifies, nothing is written for stock and no link
                            // rows exist, so a later CXBill finds nothing to return.
                            if (billItemList.Count > 0)  
                            {
                                //构建 出库单 实体，后面可能分单记录（这个要跟配置有关）
                                OutBillInfo boInfo = new OutBillInfo();  //出库单实体
                                // The header is built once with an empty number. Each chunk
                                // produced below receives its own number just before it is
                                // written.
                                boInfo.Bill_No = string.Empty;  //分单记录后再形成，所以这里为空
                                boInfo.In_Bill_No = "";
                                boInfo.Storage_Code = "";
                                boInfo.Storage_Name = "";
                                boInfo.Out_Class_Code = ChargeItemOutClass.销售出库_Code;// 销售出库
                                boInfo.Out_Class_Name = "销售出库";
                                boInfo.Receiver_Code = chargeMasterInfo.MemberID;
                                boInfo.Receiver_Name = chargeMasterInfo.Name;
                                boInfo.Receiver_Type = "2";  // 1:其它，2:会员
                                boInfo.Register_Code = chargeMasterInfo.Operator_Code;
                                boInfo.Register_Name = chargeMasterInfo.Operator_Name;
                                boInfo.Register_Date = chargeMasterInfo.Operate_Date;
                                boInfo.Checker_Code = chargeMasterInfo.Operator_Code;
                                boInfo.Checker_Name = chargeMasterInfo.Operator_Name;
                                boInfo.Check_Date = chargeMasterInfo.Operate_Date;
                                boInfo.Bill_Amount = outbillAmount;
                                boInfo.Print_Count = 0;
                                boInfo.Last_Print_Date = DateHelper.NULL_DATE;
                                // The out bill is created already checked, with the sale's
                                // operator and date as both register and check data. The receiver
                                // is the bill's MemberID and name.
                                boInfo.Status = ((int)ChargeItemBillStatus.Checked).ToString("d");  //01 --  已审核
                                boInfo.Remark = "收银单号：" + chargeMasterInfo.BizNo;
                                boInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                                boInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                                boInfo.Items = billItemList;

                                //分单处理
                                List<OutBillInfo> boInfoList = new List<OutBillInfo>();
                                // Item_Count_PerBill caps the number of lines on one out bill. A
                                // value of 0 makes the division below throw, rolling back the
                                // sale.
                                int itemsPerBill = systemConfig.BizConfigInfo.Item_Count_PerBill;
                                // This is integer ceiling division. 7 lines with 3 per bill give 7
                                // / 3 = 2 plus 1 for the remainder, so 3 bills; 6 lines give
                                // exactly 2.
                                int boxLen = boInfo.Items.Count % itemsPerBill == 0 ? boInfo.Items.Count / itemsPerBill : boInfo.Items.Count / itemsPerBill + 1;
                                int boxItemIndex = 0;
                                for (int m = 0; m < boxLen; m++)
                                {
                                    // Each chunk starts from the header cloned with false and
                                    // receives cloned copies of its own lines. Chunks never share
                                    // line objects with the combined header or with each other.
                                    OutBillInfo tempBoxBoInfo = boInfo.Clone(false);
                                    for (int n = 0; n < itemsPerBill; n++)
                                    {
                                        // boxItemIndex continues across chunks, so 7 lines at 3
                                        // per bill fill the chunks with 3, 3 and 1 lines in their
                                        // original order.
                                        if (boxItemIndex < boInfo.Items.Count)
                                        {
                                            BillItemInfo itemInfo = boInfo.Items[boxItemIndex].Clone();
                                            tempBoxBoInfo.Items.Add(itemInfo);
                                            boxItemIndex += 1;
                                        }//if
                                    }//for	记录多个，结束			 
                                    boInfoList.Add(tempBoxBoInfo);
                                }

                                //记录提取出库单
                                BillNoHelper billHelper = new BillNoHelper();
                                OutBill boObj = new OutBill();  //出库单资料类型
                                foreach (OutBillInfo boInfoX in boInfoList)
                                {
                                    // Every chunk gets its own out-bill number from BillNoHelper
                                    // under the open transaction, so a sale can produce several
                                    // out bills.
                                    boInfoX.Bill_No = billHelper.GetNewBillNo(boInfoX.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tw.Transaction);
                                    // ChargeItemOut writes the bill and reduces stock. Its message
                                    // arrives in errorMsg, and the sale ends with false after the
                                    // explicit rollback rather than with an exception.
                                    if (!boObj.ChargeItemOut(boInfoX, tw.Transaction, out errorMsg))  //记录提取出库单，同时更新库存
                                    {
                                        tw.Rollback();  //回滚
                                        return false;//自身返回，防止退出事务后自动提交
                                    }
                                }

                                //记录 消费单、项目单号与提取出库单单号 的对应关系
                                foreach (OutBillInfo boInfoX in boInfoList)
                                {
                                    // Links the sale's BizNo to every out-bill number. CXBill
                                    // reads these links through the original BizNo to know which
                                    // out bills to reverse.
                                    if (!new DataAccess.Consume.ChargeExtend().Insert_ChargeItem_VS_Stock(chargeMasterInfo.BizNo, boInfoX.Bill_No, tw.Transaction))
                                    {
                                        throw new Exception("创建消费收银记录与商品出库记录的对照关系失败！");
                                    }
                                }

                            }//if  判断是否可以出库
                        }
                        #endregion

                        //(10)更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(chargeMasterInfo.Shop_Code, Enums.BizTransactionType.CONSUME_CHARGE, tw.Transaction))
                        {
                            // Reached when the shop's CONSUME_CHARGE sequence could not be
                            // advanced. The throw undoes every earlier write, including the stock
                            // movements.
                            throw new Exception("更新单据序号失败！");
                        }

                        // Complete commits all the writes made above as one unit. Only then does
                        // the method return true with chargeBizNo set.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception from a write or from a called method lands here. The
                        // explicit rollback happens before the wrapping catch at the end of the
                        // method builds its message.
                        tw.Rollback();  //回滚
                        throw;
                    }
                    finally
                    {
                        // Runs on every exit from the try, including the early false return after
                        // a stock failure and the re-throw above.
                        tw.Dispose();
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Every exception is replaced by a new one holding only the prefixed message text.
                // The original type and stack trace are not attached, so callers can only read the
                // message.
                throw new Exception(CODE_PATH + "ConsumeCharge.Charge(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [微信]会员消费。采取事务模式、包含以下功能：
        /// (1)记录收银记录
        /// (2)记录收银流水账
        /// (3)如果是会员，且使用钱包支付款项的，要记存款消费流水账
        /// (4)如果是会员，且利用积分支付款项的，要记积分消费流水账
        /// (5)如果是会员，便产生赠送积分，则要记录积分赠送日志
        /// (6)如果是会员，则更新会员消费累计金额
        /// (7)更新单据序号
        /// </summary>
        /// <param name="chargeMasterInfo">收银记录实体</param>
        /// <param name="systemConfig">系统配置变量</param>
        /// <param name="chargeBizNo">out返回参数：本单据的业务号</param>
        /// <param name="errorMsg">out返回参数，返回错误信息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功 -- true or 失败 -- false</returns>
        public bool MemberChargeByInterface(ChargeMasterInfo chargeMasterInfo, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, params object[] args)
        {
            // Validation failures return false with errorMsg and leave chargeBizNo null, in the
            // same way as Charge.
            chargeBizNo = null;
            errorMsg = null;
            try
            {
                //1、业务检查
                chargeMasterInfo.Cost_Points = 0;

                #region -- (1)会员相关的检查 --

                // Unlike Charge, the member is loaded whatever Customer_Type says, so this path
                // needs an existing member. There are no voucher, bought-item or stock checks, and
                // no payment check for free customers.
                Member memberObj = new Member();
                MemberBasicInfo memberBasicInfo = memberObj.GetEntity(chargeMasterInfo.MemberID);
                if (memberBasicInfo == null || string.IsNullOrEmpty(memberBasicInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除!";
                    return false;
                }

                //会员状态：03--挂失
                string memberStatus = memberBasicInfo.Status;
                if (memberStatus == ((int)MemberStatus.Freezed).ToString("d"))
                {
                    errorMsg = "该会员已经挂失，不能消费！";
                    return false;
                }

                // The wallet and point payments found here are kept for the writes inside the
                // transaction. The deduction uses exactly the lines that were validated, again the
                // first match of each code.
                ChargePaymentInfo walletPayment = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == ((int)PayType.Wallet).ToString("d");
                    }
                    );
                if (walletPayment != null)  //如果有使用钱包支付款项
                {
                    //是否进行账户余额验证
                    if (!new MemberAccountGuard().CheckAccountBalance(chargeMasterInfo.MemberID, memberBasicInfo.Account_Balance, memberBasicInfo.AccountBalance_Verification_Code, systemConfig))
                    {
                        errorMsg = "该会员账户余额异常，暂时不能使用账户余额进行消费！";
                        return false;
                    }

                    if (memberBasicInfo.Account_Balance < walletPayment.PayAmount)
                    {
                        errorMsg = "会员账户余额（" + memberBasicInfo.Account_Balance.ToString("F2") + "）不足！";
                        return false;
                    }
                }

                //是否进行账户积分验证
                if (!new MemberAccountGuard().CheckAccountPoints(chargeMasterInfo.MemberID, memberBasicInfo.Account_Points, memberBasicInfo.AccountPoints_Verification_Code, systemConfig))
                {
                    errorMsg = "该会员账户积分异常，暂时不能进行消费！";
                    return false;
                }

                ChargePaymentInfo pointPayment = chargeMasterInfo.Payments.Find(
                    delegate(ChargePaymentInfo payment)
                    {
                        return payment.PayType_Code == ((int)PayType.Point).ToString("d");
                    }
                    );
                if (pointPayment != null)  //如果有使用积分支付款项
                {
                    // Same conversion as in Charge: Convert.ToInt32 rounds the decimal product to
                    // the nearest integer, halves to even. 8.00 paid with a factor of 10 needs 80
                    // points.
                    int needCostPoints = Convert.ToInt32(pointPayment.PayAmount * systemConfig.BizConfigInfo.Point_XS_Equal_Money);  //兑换后需要扣除的积分
                    if (memberBasicInfo.Account_Points < needCostPoints)
                    {
                        errorMsg = "会员剩余积分（" + memberBasicInfo.Account_Points + "）不足，共需积分：" + needCostPoints + "！";
                        return false;
                    }

                    chargeMasterInfo.Cost_Points = needCostPoints;  //本单消费积分
                }

                #endregion

                #region -- (2)正式记录收银信息 --

                // The number comes from the same CONSUME_CHARGE sequence as counter sales, so
                // numbers from both paths share one series per shop.
                chargeMasterInfo.BizNo = BizTransactionBillNoCreator.GetNewBillNo(chargeMasterInfo.Shop_Code, Enums.BizTransactionType.CONSUME_CHARGE, systemConfig);  //本业务的业务号，系统生成
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        ChargeMaster chargeMasterObj = new ChargeMaster();
                        ChargeBookMaster chargeBookMasterObj = new ChargeBookMaster();
                        int insertId = 0;

                        //(1)正式记录收银记录
                        chargeMasterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        chargeMasterInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        chargeMasterInfo.BCX_BizNo = "";
                        chargeMasterInfo.CX_BizNo = "";
                        // Computed as in Charge: Charges is cut to a whole number before the
                        // multiplication, so 59.90 with a factor of 1 earns 59 points.
                        chargeMasterInfo.Donate_Points = (int)chargeMasterInfo.Charges * systemConfig.BizConfigInfo.Point_XS_Consume_Donate;  //本单消费积分
                        if (!chargeMasterObj.Add(chargeMasterInfo, tw.Transaction, out insertId, out errorMsg))
                        {
                            throw new Exception("添加收银记录失败！");
                        }
                        // Unlike Charge, no cash ledger row, debt, voucher, count-card,
                        // bought-item or stock step follows. The bill is written only to the
                        // master record and the member's own ledgers.
                        chargeBizNo = chargeMasterInfo.BizNo;

                        //(2)如果是会员，且使用了钱包支付款项，记录存款账户流水账
                        if (walletPayment != null)  //如果有使用钱包支付款项
                        {
                            // The wallet entry is written whatever the business type, as soon as a
                            // wallet payment exists. A payment of 20.00 is booked as -20.00.
                            decimal balanceChange = walletPayment.PayAmount * (-1);
                            new MemberAccountBook().Add(chargeMasterInfo.MemberID, balanceChange, chargeMasterInfo.Operate_Date, chargeMasterInfo.Operator_Code, chargeMasterInfo.Operator_Name,
                                chargeMasterInfo.Shop_Code, chargeMasterInfo.Shop_Name, "消费扣款，消费单号：" + chargeMasterInfo.BizNo, systemConfig, tw.Transaction);
                        }

                        //(3)如果是会员，且利用积分，记录积分消费日志
                        if (pointPayment != null)  //如果有使用积分支付款项
                        {
                            // Cost_Points was set during validation from the same point payment,
                            // so the entry takes exactly the checked count off the account.
                            int pointChange = chargeMasterInfo.Cost_Points * (-1);
                            string remark = "消费抵扣，消费单号：" + chargeMasterInfo.BizNo;
                            new MemberPointBook().Add(chargeMasterInfo.MemberID, pointChange, chargeMasterInfo.Operate_Date,
                                chargeMasterInfo.Operator_Code, chargeMasterInfo.Operator_Name, chargeMasterInfo.Shop_Code, chargeMasterInfo.Shop_Name,
                                    remark, systemConfig, tw.Transaction);
                        }

                        //(4)如果是会员，则赠送消费积分，记录积分赠送记录
                        if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            // The donation record still depends on Customer_Type and business
                            // type, even though the member was loaded regardless of Customer_Type.
                            if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                //增加单独的积分赠送记录
                                PointDonateInfo donateInfo = new PointDonateInfo();
                                donateInfo.Shop_Code = chargeMasterInfo.Shop_Code;
                                donateInfo.Shop_Name = chargeMasterInfo.Shop_Name;
                                donateInfo.CardNo = chargeMasterInfo.CardNo;
                                donateInfo.MemberID = chargeMasterInfo.MemberID;
                                donateInfo.Name = chargeMasterInfo.Name;
                                donateInfo.MobileNo = chargeMasterInfo.MobileNo;
                                donateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                                donateInfo.Donate_BizNo = chargeMasterInfo.BizNo;
                                donateInfo.BizNo = string.Empty; ;
                                donateInfo.Donate_Points = chargeMasterInfo.Donate_Points;
                                donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                                donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                                donateInfo.BCX_BizNo = "";
                                donateInfo.CX_BizNo = "";
                                donateInfo.Remark = string.Empty;
                                donateInfo.Operate_Date = chargeMasterInfo.Operate_Date;
                                donateInfo.Operator_Code = chargeMasterInfo.Operator_Code;
                                donateInfo.Operator_Name = chargeMasterInfo.Operator_Name;
                                string pointBizNo = null;  //读取积分赠送记录的业务号 BizNo
                                if (!new PointDonate().Add(donateInfo, systemConfig, out pointBizNo, tw.Transaction))
                                {
                                    throw new Exception("记录积分赠送日志失败！");
                                }
                            }
                        }

                        //(5)如果是会员，则更新会员消费累计金额
                        if (chargeMasterInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            // Same running-total rule as Charge, with the total chosen by business
                            // type. A Customer_Type other than member skips it.
                            if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计消费金额失败!");
                                }
                            }
                            else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalPointCardConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计划次金额失败！");
                                }
                            }
                            else if (chargeMasterInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalDonatedConsumeAmount(chargeMasterInfo.MemberID, chargeMasterInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计赠品划次金额失败！");
                                }
                            }
                        }

                        //(6)更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(chargeMasterInfo.Shop_Code, Enums.BizTransactionType.CONSUME_CHARGE, tw.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }

                        // Commits the master row, ledger entries, donation, totals and sequence
                        // advance together.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        tw.Rollback();  //回滚
                        throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // As in Charge, only the message text survives the wrap, prefixed with the class
                // and method name.
                throw new Exception(CODE_PATH + "ConsumeCharge.MemberChargeByInterface(...):" + ex.Message);
            }
        }

        /// <summary>
        /// [通用]撤单操作。采取事务模式、包含以下功能：
        /// (1)判断是否已经撤单 和 是否为跨店撤单
        /// (2)将原单据的状态标注为 -- Bill_Status = 9 -- 撤单
        /// (3)正式生成一张撤单单据，并记录撤单流水账
        /// (4)正式生成一张撤单单据，并记录撤单流水账
        /// (5)如果是会员，且使用钱包支付款项的，撤销该次消费信息
        /// (6)如果是会员，且利用积分支付款项的，回收该次撤单抵扣的积分
        /// (7)如果是会员，且赠送了积分，则回收该次撤单消费赠送的积分
        /// (8)如果是会员，则撤销会员消费累计金额
        /// (9)如果已经记录了挂账信息，将挂账信息删除
        /// (10)如果已经记录了代金券消费信息，将该代金券标示着未消费
        /// (11)如果是计次卡消费收银，需要更新 计次卡划次数量
        /// (12)如果省过消费单，还需要更新 消费项目的 用金额购买的商品或赠品的消费金额
        /// (13)进行退货
        /// </summary>
        /// <param name="chargeID">收银记录ID</param>
        /// <param name="operatorCode">操作员编号</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="shopCode">门店编号 -- 限制本店撤单</param>
        /// <param name="reason">原因（包括线下记录小票）</param>
        /// <param name="systemConfig">系统配置变量</param>
        /// <param name="cxBillNo">out返回参数：本单据的业务号</param>
        /// <param name="errorMsg">out返回参数，返回错误信息</param>
        /// <param name="args">拓展参数</param>
        /// <returns>成功 -- true or 失败 -- false</returns>
        public bool CXBill(int chargeID, string operatorCode, string operatorName, string shopCode, string reason, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            // cxBillNo stays null on every validation failure and is set just before the
            // transaction opens.
            cxBillNo = null;
            errorMsg = null;
            try
            {
                //1、业务检查
                ChargeMaster chargeMasterObj = new ChargeMaster();
                ChargeBookMaster chargeBookMasterObj = new ChargeBookMaster();

                // The bill to cancel is loaded by its ID. The rules below require it to exist, not
                // be cancelled already, and belong to the calling shop.
                ChargeMasterInfo initialCMInfo = chargeMasterObj.GetEntity(chargeID);
                if (initialCMInfo == null || initialCMInfo.Charge_ID == 0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                // Once cancelled, the original carries the Canceled status written inside the
                // transaction below, so a second call stops here.
                if (initialCMInfo.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }
                // Shop codes must match exactly, so a bill can only be cancelled by the shop that
                // recorded it.
                if (shopCode != initialCMInfo.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";
                    return false;
                }

                // The matching cash ledger row is found through the original BizNo. Without it the
                // cancellation stops before any write.
                ChargeBookMasterInfo initialCBMInfo = chargeBookMasterObj.GetEntityByBizNo(initialCMInfo.BizNo);  //收银流水账表
                if (initialCBMInfo == null || initialCBMInfo.Book_ID == 0)
                {
                    errorMsg = "收银记录流水账不存在或已经删除！";
                    return false;
                }

                //读取目标单据信息 -- 消费项目信息、支付方式、会员信息、代金券
                initialCMInfo.ChargeItems = chargeMasterObj.GetChargeItems(chargeID);
                // Lines and payments are loaded separately because the cancellation negates and
                // rewrites all of them.
                initialCMInfo.Payments = chargeMasterObj.GetChargePayments(chargeID);
                // Only the first voucher payment line is considered, the same one Charge consumed,
                // and its instance is loaded so it can be released later.
                ChargePaymentInfo voucherPayment = initialCMInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Voucher).ToString("d");
                        }
                        );
                VoucherInstanceInfo voucherInstanceInfo = null;
                if (voucherPayment != null)  //如果有使用代金券支付款项
                {
                    Business.Voucher.Voucher voucher = new Business.Voucher.Voucher();
                    voucherInstanceInfo = voucher.GetVoucherInstanceEntity(voucherPayment.Certificate_No);
                    if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
                    {
                        errorMsg = "编号为" + voucherPayment.Certificate_No + "的代金券不存在或已删除!";
                        return false;
                    }
                }

                //退分
                int originalDonatePoints = 0;
                // Only member bills check points and balance. Other customer types go straight to
                // building the mirror bill.
                if (initialCMInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                {
                    // Keeps the originally awarded points before Donate_Points is negated below,
                    // so the take-back amount stays available.
                    originalDonatePoints = initialCMInfo.Donate_Points;

                    //判断会员账户积分是否足够，即当前剩余积分大于需要回收的积分
                    MemberBasicInfo tmpMemberBasicInfo = new Member().GetEntity(initialCMInfo.MemberID);
                    if (tmpMemberBasicInfo == null || string.IsNullOrEmpty(tmpMemberBasicInfo.MemberID))
                    {
                        errorMsg = "会员信息不存在或已经丢失，不能撤单！";
                        return false;
                    }
                    // The member must still hold at least the awarded points. With 396 awarded and
                    // 300 left, the cancellation is refused.
                    if (tmpMemberBasicInfo.Account_Points < Math.Abs(originalDonatePoints))
                    {
                        errorMsg = "该会员当前积分不足，不能满足撤单后积分回收的要求！\n注：该会员当前积分为：" + tmpMemberBasicInfo.Account_Points.ToString() + "，撤单要求收回积分：" + Math.Abs(originalDonatePoints).ToString();
                        return false;
                    }

                    //是否进行账户积分验证
                    if (!new MemberAccountGuard().CheckAccountPoints(initialCMInfo.MemberID, tmpMemberBasicInfo.Account_Points, tmpMemberBasicInfo.AccountPoints_Verification_Code, systemConfig))
                    {
                        errorMsg = "该会员账户积分异常，暂时不能撤单！";
                        return false;
                    }

                    //是否使用钱包支付款项进行账户余额验证
                    ChargePaymentInfo walletPayment = initialCMInfo.Payments.Find(
                        delegate(ChargePaymentInfo payment)
                        {
                            return payment.PayType_Code == ((int)PayType.Wallet).ToString("d");
                        }
                    );
                    if (walletPayment != null) {
                        // This overload receives only the member id and the configuration, unlike
                        // the one used when charging. It runs only when the original bill used the
                        // wallet.
                        if (!new MemberAccountGuard().CheckAccountBalance(initialCMInfo.MemberID, systemConfig))
                        {
                            errorMsg = "该会员账户余额异常，暂时不能进行撤单！";
                            return false;
                        }
                    }

                }


                //需撤消消费项目的划次数量
                initialCMInfo.PointCard_ConsumeQuantity = initialCMInfo.PointCard_ConsumeQuantity * (-1);

                //生成撤单数据
                initialCMInfo.Costs = initialCMInfo.Costs * (-1);
                // The mirror bill carries every amount with the opposite sign, so adding both
                // bills gives zero. Charges of 120.00 becomes -120.00 and Cost_Points of 125
                // becomes -125.
                initialCMInfo.Charges = initialCMInfo.Charges * (-1);
                initialCMInfo.Discounts = initialCMInfo.Discounts * (-1);
                initialCMInfo.PayAmount = initialCMInfo.PayAmount * (-1);
                initialCMInfo.Cost_Points = initialCMInfo.Cost_Points * (-1);
                initialCMInfo.Donate_Points = initialCMInfo.Donate_Points * (-1);
                initialCMInfo.SK_Amount = initialCMInfo.SK_Amount * (-1);
                initialCMInfo.ZL_Amount = initialCMInfo.ZL_Amount * (-1);
                // The mirror is a normal bill of type CXBill. The original is marked Canceled
                // separately inside the transaction.
                initialCMInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                initialCMInfo.Bill_Type = ((int)BillType.CXBill).ToString("d");
                // The mirror and all its ledger entries use the current time, not the original
                // sale date.
                initialCMInfo.Operate_Date = System.DateTime.Now;
                initialCMInfo.Operator_Code = operatorCode;
                initialCMInfo.Operator_Name = operatorName;
                initialCMInfo.Remark = reason;
                // The mirror starts unsettled, whatever the original's flag was.
                initialCMInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                initialCMInfo.BCX_BizNo = initialCMInfo.BizNo;
                // The new number swaps the normal prefix for the cancellation prefix by length
                // only. With prefixes XF and CX, XF000123 becomes CX000123. A number shorter than
                // the normal prefix makes Remove throw.
                initialCMInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + initialCMInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                cxBillNo = initialCMInfo.BizNo;
                foreach (ChargeItemInfo chargeItemInfo in initialCMInfo.ChargeItems)
                {
                    // Quantities are negated too. Later steps pass these negative quantities to
                    // the same update methods the sale used, which restores the consumed amounts.
                    chargeItemInfo.Quantity = chargeItemInfo.Quantity * (-1);
                    chargeItemInfo.Costs = chargeItemInfo.Costs * (-1);
                    chargeItemInfo.Charges = chargeItemInfo.Charges * (-1);
                    chargeItemInfo.Discounts = chargeItemInfo.Discounts * (-1);
                }
                foreach (ChargePaymentInfo chargePaymentInfo in initialCMInfo.Payments)
                {
                    // Negating each payment makes the wallet and point entries below add value
                    // back when they negate it once more.
                    chargePaymentInfo.PayAmount = chargePaymentInfo.PayAmount * (-1);
                }

                //生成撤单支付方式摘要
                string payTypeDesc = "";
                foreach (ChargePaymentInfo paymentItem in initialCMInfo.Payments)
                {
                    // The mirror's summary uses a different shape from Charge, with the amount in
                    // brackets and the negated value, for example Cash(-50.00),Wallet(-20.00).
                    payTypeDesc += "," + paymentItem.PayType_Name + "(" + paymentItem.PayAmount.ToString("F2") + ")";
                }
                if (payTypeDesc.StartsWith(","))
                {
                    payTypeDesc = payTypeDesc.Remove(0, 1);
                }
                initialCMInfo.PayType_Desc = payTypeDesc;

                // All writes from here on share one transaction. A failure rolls back, so the
                // original stays uncancelled and no mirror remains.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        tw.BeginTrans();

                        int insertId = 0;  //记录收银记录时传入的参数
                        //(1)正式生成一张撤单单据
                        if (!chargeMasterObj.Add(initialCMInfo, tw.Transaction, out insertId, out errorMsg))  //记录收银记录
                        {
                            // Stores the mirror bill with its negated amounts, new number and
                            // BCX_BizNo pointing to the original.
                            throw new Exception("添加收银记录失败！");
                        }
                        //(2)正式记录原单据的Bill_Status
                        if (!chargeMasterObj.UpdateBillStatus(chargeID, ((int)BillStatus.Canceled).ToString("d"), tw.Transaction))
                        {
                            // Reached when the original cannot be marked Canceled, the status that
                            // blocks any later attempt.
                            throw new Exception("更新原单据Bill_Status失败！");
                        }
                        //(3)记录原单据的冲销单据号
                        if (!chargeMasterObj.UpdateCXBizNo(chargeID, initialCMInfo.BizNo, tw.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }

                        //(4)记录收银流水账
                        ChargeBookMasterInfo newBookMasterInfo = new ChargeBookMasterInfo();
                        // The mirror's ledger row copies the mirror header, including its negative
                        // Charges and the summary built above.
                        newBookMasterInfo.Shop_Code = initialCMInfo.Shop_Code;
                        newBookMasterInfo.Shop_Name = initialCMInfo.Shop_Name;
                        newBookMasterInfo.BizID = initialCMInfo.Charge_ID;
                        newBookMasterInfo.Charge_Biz_Type = initialCMInfo.Charge_Biz_Type;
                        newBookMasterInfo.BizNo = initialCMInfo.BizNo;
                        newBookMasterInfo.CardNo = initialCMInfo.CardNo;
                        newBookMasterInfo.MemberID = initialCMInfo.MemberID;
                        newBookMasterInfo.Name = initialCMInfo.Name;
                        newBookMasterInfo.Sex = initialCMInfo.Sex;
                        newBookMasterInfo.MobileNo = initialCMInfo.MobileNo;
                        newBookMasterInfo.Operate_Date = initialCMInfo.Operate_Date;
                        newBookMasterInfo.Operator_Code = initialCMInfo.Operator_Code;
                        newBookMasterInfo.Operator_Name = initialCMInfo.Operator_Name;
                        newBookMasterInfo.Charges = initialCMInfo.Charges;
                        newBookMasterInfo.Customer_Type = initialCMInfo.Customer_Type;
                        newBookMasterInfo.Member_PointCardID = initialCMInfo.Member_PointCardID;
                        newBookMasterInfo.PointCard_ConsumeQuantity = initialCMInfo.PointCard_ConsumeQuantity;
                        newBookMasterInfo.PointCard_ID = initialCMInfo.PointCard_ID;
                        newBookMasterInfo.PointCard_Name = initialCMInfo.PointCard_Name;
                        newBookMasterInfo.Remark = initialCMInfo.Remark;
                        newBookMasterInfo.Bill_Status = initialCMInfo.Bill_Status;
                        newBookMasterInfo.Bill_Type = initialCMInfo.Bill_Type;
                        newBookMasterInfo.BCX_BizNo = initialCMInfo.BCX_BizNo;
                        newBookMasterInfo.CX_BizNo = initialCMInfo.CX_BizNo;
                        newBookMasterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                        newBookMasterInfo.PayType_Desc = initialCMInfo.PayType_Desc;
                        newBookMasterInfo.Gift_Desc = initialCMInfo.Gift_Desc;

                        //转移消费项目
                        ChargeBookItemInfo chargeBookItemInfo = null;
                        foreach (ChargeItemInfo item in initialCMInfo.ChargeItems)
                        {
                            chargeBookItemInfo = new ChargeBookItemInfo();
                            chargeBookItemInfo.MasterID = 0;
                            chargeBookItemInfo.Item_Type = item.Item_Type;
                            chargeBookItemInfo.Item_Code = item.Item_Code;
                            chargeBookItemInfo.Item_Name = item.Item_Name;
                            chargeBookItemInfo.Unit = item.Unit;
                            chargeBookItemInfo.Price = item.Price;
                            chargeBookItemInfo.Quantity = item.Quantity;
                            chargeBookItemInfo.Charges = item.Charges;
                            chargeBookItemInfo.Remark = "";
                            chargeBookItemInfo.Waiter_Code = item.Waiter_Code;
                            chargeBookItemInfo.Waiter_Name = item.Waiter_Name;
                            newBookMasterInfo.ChargeItems.Add(chargeBookItemInfo);
                        }

                        // Writes the mirror ledger row with negated copies of every line.
                        if (!chargeBookMasterObj.Add(newBookMasterInfo, tw.Transaction, out errorMsg))
                        {
                            throw new Exception("添加收银流水账失败！");
                        }

                        //(5)记录原收银流水账的Bill_Status
                        if (!chargeBookMasterObj.UpdateBillStatus(initialCBMInfo.Book_ID, ((int)BillStatus.Canceled).ToString("d"), tw.Transaction))
                        {
                            // Marks the original ledger row, found earlier by Book_ID, as
                            // cancelled.
                            throw new Exception("更新收银流水账表原单据Bill_Status失败！");
                        }

                        //(6)记录原收银流水账的冲销单据号
                        if (!chargeBookMasterObj.UpdateCXBizNo(initialCBMInfo.Book_ID, newBookMasterInfo.BizNo, tw.Transaction))
                        {
                            // Links the original ledger row to the mirror's number, in the same
                            // way as the bill rows.
                            throw new Exception("更新收银流水账表原单据的CX_BizNo失败！");
                        }

                        //(7)如果是会员，且使用了钱包支付款项，撤消存款账户流水账
                        if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                            || initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                        {
                            // Wallet money goes back only for normal and simple sales, the only
                            // types whose sale wrote a wallet entry.
                            ChargePaymentInfo walletPayment = initialCMInfo.Payments.Find(
                                delegate(ChargePaymentInfo payment)
                                {
                                    return payment.PayType_Code == ((int)PayType.Wallet).ToString("d");
                                }
                                );
                            if (walletPayment != null)  //如果有使用钱包支付款项
                            {
                                // PayAmount was already negated above, so negating again gives a
                                // positive change. A 30.00 wallet payment is returned as +30.00.
                                decimal balanceChange = walletPayment.PayAmount * (-1);
                                new MemberAccountBook().Add(initialCMInfo.MemberID, balanceChange, initialCMInfo.Operate_Date,
                                    initialCMInfo.Operator_Code, initialCMInfo.Operator_Name, initialCMInfo.Shop_Code, initialCMInfo.Shop_Name,
                                    "撤单返还，消费单号：" + initialCMInfo.BizNo, systemConfig, tw.Transaction);
                            }
                        }

                        //(8)如果是会员，且利用积分，撤销积分消费日志
                        if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                            || initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                        {
                            // The point entry applies only to normal and simple sales, matching
                            // where the sale took points.
                            ChargePaymentInfo pointPayment = initialCMInfo.Payments.Find(
                                delegate(ChargePaymentInfo payment)
                                {
                                    return payment.PayType_Code == ((int)PayType.Point).ToString("d");
                                }
                                );
                            if (pointPayment != null)  //如果有使用积分支付款项
                            {
                                // Cost_Points was negated above, so this restores the spent
                                // points. 125 spent comes back as +125.
                                int pointChange = initialCMInfo.Cost_Points * (-1);
                                string remark = "撤单返还，消费单号：" + initialCMInfo.BizNo;
                                new MemberPointBook().Add(initialCMInfo.MemberID, pointChange, initialCMInfo.Operate_Date,
                                    initialCMInfo.Operator_Code, initialCMInfo.Operator_Name, initialCMInfo.Shop_Code, initialCMInfo.Shop_Name,
                                        remark, systemConfig, tw.Transaction);
                            }

                            //撤单不需要处理计次卡划次

                            //撤销挂账信息
                            ChargePaymentInfo debtPayment = initialCMInfo.Payments.Find(
                                delegate(ChargePaymentInfo payment)
                                {
                                    return payment.PayType_Code == ((int)PayType.Qianfeijizhang).ToString("d");
                                }
                                );
                            // Only the first debt payment line is considered, the same one Charge
                            // recorded.
                            if (debtPayment != null)  //如果有使用“挂账”支付款项
                            {
                                //判断挂账信息是否已经结账，如已经结账，需要提示先撤单结账信息
                                CustomerDebt customerDebtBLL = new CustomerDebt();
                                // The debt row is found by the original number, stored as its
                                // Consume_BizNo when the sale was made.
                                CustomerDebtInfo customerDebtInfo = customerDebtBLL.GetEntityByBizNo(initialCMInfo.BCX_BizNo, tw.Transaction);
                                if (customerDebtInfo != null && customerDebtInfo.RID != 0)
                                {
                                    // A repaid debt stops the cancellation with an exception, not
                                    // a false result, so the caller receives it wrapped.
                                    if (customerDebtInfo.Is_Repaied == ((int)CustomerDebtIsRepaied.Yes).ToString("d"))
                                    {
                                        throw new Exception("挂账信息已结账，如需撤销本笔交易，请先撤销挂账结账信息！");
                                    }

                                    // The debt row is deleted rather than marked. If no row
                                    // exists, this step is skipped and nothing fails.
                                    if (!customerDebtBLL.DeleteByConsumeBizNo(initialCMInfo.BCX_BizNo, tw.Transaction))
                                    {
                                        throw new Exception("删除挂账信息失败！");
                                    }
                                }
                            }

                            //撤销代金券消费
                            if (voucherPayment != null)  //如果有使用代金券支付款项
                            {
                                // Releases the voucher by clearing its shop and date and setting
                                // NoUse, so it can pay again.
                                if (
                                    !new Business.Voucher.Voucher().ConsumeVoucher(
                                        voucherInstanceInfo,
                                        string.Empty,
                                        string.Empty,
                                        DateHelper.NULL_DATE,
                                        ((int)VoucherUsingFlag.NoUse).ToString("d"),
                                        tw.Transaction)
                                   )
                                {
                                    throw new Exception("撤销代金券消费失败！");
                                }
                            }
                        }
                        else if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                        {
                            //撤销计次卡消费划次数量（向上恢复）
                            if (
                                !chargeObj.PointCardConsume(
                                    initialCMInfo.Member_PointCardID,
                                    initialCMInfo.PointCard_ConsumeQuantity,
                                    tw.Transaction)
                                )
                            {
                                // Reached when giving the card uses back fails. The negated
                                // PointCard_ConsumeQuantity passed in, for example -2, restores
                                // the uses the sale deducted.
                                throw new Exception("返还计次卡划次数量失败！");
                            }
                        }
                        else if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))
                        {
                            //撤销 消费项目中已经划次份数
                            MemberChargeItem memberChargeItemObj = new MemberChargeItem();
                            // Each negated line quantity is passed to the same update the sale
                            // used, so 3 units consumed are returned as -3.
                            foreach (ChargeItemInfo chargeItemInfo in initialCMInfo.ChargeItems)
                            {
                                // This value is already negative here, since the line quantities
                                // were negated before the transaction.
                                decimal currConsumedQuantity = chargeItemInfo.Quantity;  //本次扣减的数量
                                if (!memberChargeItemObj.UpdateConsumedQuantity(
                                        initialCMInfo.MemberID,
                                        chargeItemInfo.Item_Code,
                                        currConsumedQuantity,
                                        tw.Transaction)
                                    )
                                {
                                    throw new Exception("返回\"" + chargeItemInfo.Item_Name + "\"划次消费数量失败！ ");
                                }
                            }
                        }

                        //(9)撤销该次撤单消费赠送的积分
                        if (initialCMInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            // Awarded points are taken back only in the three business types whose
                            // sale logged a donation.
                            if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d")
                                || initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                //增加单独的积分赠送记录
                                PointDonateInfo donateInfo = new PointDonateInfo();
                                donateInfo.Shop_Code = initialCMInfo.Shop_Code;
                                donateInfo.Shop_Name = initialCMInfo.Shop_Name;
                                donateInfo.CardNo = initialCMInfo.CardNo;
                                donateInfo.MemberID = initialCMInfo.MemberID;
                                donateInfo.Name = initialCMInfo.Name;
                                donateInfo.MobileNo = initialCMInfo.MobileNo;
                                donateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                                // The take-back record is tied to the mirror's number, while the
                                // original donation stays tied to the original number.
                                donateInfo.Donate_BizNo = initialCMInfo.BizNo;
                                donateInfo.BizNo = string.Empty; ;
                                // originalDonatePoints holds the original positive award, so this is
                                // negative. For example, 198 points awarded gives -198.
                                donateInfo.Donate_Points = originalDonatePoints * (-1);
                                donateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                                donateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                                donateInfo.BCX_BizNo = "";
                                donateInfo.CX_BizNo = "";
                                donateInfo.Operate_Date = initialCMInfo.Operate_Date;
                                donateInfo.Operator_Code = initialCMInfo.Operator_Code;
                                donateInfo.Operator_Name = initialCMInfo.Operator_Name;
                                donateInfo.Remark = "消费撤单，收回积分。";
                                string pointBizNo = null;
                                if (!new PointDonate().Add(donateInfo, systemConfig, out pointBizNo, tw.Transaction))
                                {
                                    throw new Exception("消费撤单后回收赠送给会员的积分失败！");
                                }
                            }
                        }

                        //(10)撤消会员累计金额
                        if (initialCMInfo.Customer_Type == ((int)CustomerType.Member).ToString("d"))
                        {
                            if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalConsumeCharge).ToString("d")
                                || initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.SimpleConsumeCharge).ToString("d"))
                            {
                                // Charges is negative here, so the same methods reduce the
                                // member's running totals. A 120.00 sale lowers the total by
                                // 120.00.
                                if (!new Member().UpdateTotalConsumeAmount(initialCMInfo.MemberID, initialCMInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计消费金额失败!");
                                }
                            }
                            else if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.PointCardConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalPointCardConsumeAmount(initialCMInfo.MemberID, initialCMInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计划次金额失败！");
                                }
                            }
                            else if (initialCMInfo.Charge_Biz_Type == ((int)ChargeBizType.NormalPointConsumeCharge).ToString("d"))
                            {
                                if (!new Member().UpdateTotalDonatedConsumeAmount(initialCMInfo.MemberID, initialCMInfo.Charges, tw.Transaction))
                                {
                                    throw new Exception("更新会员累计赠品划次金额失败！");
                                }
                            }
                        }

                        //撤单退货：从extend表中收集，该消费单下，商品项目自动扣减库存并自动形成了商品出库单的 商品出库单 号，进行撤单处理形成新的出库单
                        #region [...略...]

                        //从extend表中收集，该消费单下，商品项目自动扣减库存并自动形成了商品出库单的 商品出库单 号
                        List<string> chargeOutbillNos = null;
                        DataAccess.Consume.ChargeExtend chargeExtendObj = new DataAccess.Consume.ChargeExtend();
                        // The out-bill links were stored under the original number, which the
                        // mirror now holds in BCX_BizNo. If no links are found, no stock is
                        // returned.
                        if (chargeExtendObj.TryGetChargeItemOutBillNo(initialCMInfo.BCX_BizNo, out chargeOutbillNos, tw.Transaction))
                        {
                            // Each original out bill is reloaded with its lines and turned into a
                            // negative bill that puts the goods back into stock.
                            List<OutBillInfo> boInfoList = new List<OutBillInfo>();
                            OutBill boObj = new OutBill();  //出库单资料类型
                            foreach (string chargeOutbillNo in chargeOutbillNos)
                            {
                                // Passing true loads the lines. Class, storage and receiver stay
                                // as on the original, while operator, dates, remark and shop are
                                // replaced.
                                OutBillInfo boInfo = boObj.GetEntityByBillNo(chargeOutbillNo, true, tw.Transaction);
                                // Bill, line quantities and amounts are negated, while prices keep
                                // their sign. A line of 3 at 15.00 becomes -3 and -45.00.
                                boInfo.Bill_Amount = boInfo.Bill_Amount * (-1);  //转换到负数

                                //生成一个新的出库单（红单），从原出库单 copy 出来
                                boInfo.Register_Code = initialCMInfo.Operator_Code;
                                boInfo.Register_Name = initialCMInfo.Operator_Name;
                                boInfo.Register_Date = initialCMInfo.Operate_Date;
                                boInfo.Checker_Code = initialCMInfo.Operator_Code;
                                boInfo.Checker_Name = initialCMInfo.Operator_Name;
                                boInfo.Check_Date = initialCMInfo.Operate_Date;
                                boInfo.Remark = "收银单号：" + initialCMInfo.BizNo;
                                boInfo.Shop_Code = initialCMInfo.Shop_Code;
                                boInfo.Shop_Name = initialCMInfo.Shop_Name;

                                //执行负数转换处理
                                foreach (BillItemInfo itemInfo in boInfo.Items)
                                {
                                    itemInfo.Quantity = itemInfo.Quantity * (-1);  //转换到负数
                                    itemInfo.Amount = itemInfo.Amount * (-1);  //转换到负数
                                }

                                boInfoList.Add(boInfo);
                            }

                            //记录提取出库单
                            BillNoHelper billHelper = new BillNoHelper();
                            OutBill outBillObj = new OutBill();  //出库单资料类型
                            foreach (OutBillInfo boInfoX in boInfoList)
                            {
                                // Each negative bill gets a fresh out-bill number under the open
                                // transaction, just as the sale's bills did.
                                boInfoX.Bill_No = billHelper.GetNewBillNo(boInfoX.Shop_Code, BillNoHelper.BillType.出库单, systemConfig, tw.Transaction);
                                // ChargeItemOut writes the negative bill and returns the stock.
                                // Its message stays in errorMsg when the cancellation ends with
                                // false.
                                if (!outBillObj.ChargeItemOut(boInfoX, tw.Transaction, out errorMsg))  //记录提取出库单，同时更新库存
                                {
                                    tw.Rollback();  //回滚
                                    return false;//自身返回，防止退出事务后自动提交
                                }
                            }


                        }
                        #endregion

                        // Commits the mirror bill, status changes, ledger reversals and stock
                        // returns together.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any exception thrown inside the transaction, including the repaid-debt
                        // case, is rolled back here before the outer wrap.
                        tw.Rollback();  //回滚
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
                // Only the message text survives the wrap. The repaid-debt message, for example,
                // reaches the caller behind the method prefix.
                throw new Exception(CODE_PATH + "ConsumeCharge.CXBill(...):" + ex.Message);
            }
        }

        #endregion

        #region -- 私有成员 --

        /// <summary>
        /// Data-access object created once in the constructor. Charge uses it to deduct count-card
        /// uses and CXBill uses it to give them back.
        /// </summary>
        private DataAccess.Consume.ConsumeCharge chargeObj;

        #endregion
    }
}
