/*
 * Records online-payment orders and settles them once a payment platform reports success. A caller
 * first stores a pending order with CreateOrder. OrderPay later finds that order by number, checks
 * the reported seller ID and amount against it, then runs a single transaction. Inside it the
 * business step runs (a wallet top-up through WalletCharge, or a product order payment), a success
 * record is written and the pending order is deleted. TransactionWrapper ties each transaction to
 * this module's connection string, and its Transaction is passed to every data-access call so the
 * writes commit or roll back together. The other static methods are thin reads over the success,
 * failed and pending order data that rewrap any exception with the method's path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Payonline.Core;
using PRINENOR.FX.Core.Tools;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.DataAccess;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.DataAccess.Charge;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;
using PRINENOR.Modules.Membershop.Core.Business;
using PayonlineEnums = PRINENOR.Modules.Payonline.Core.Enums.Payonline;
using Member = PRINENOR.BizComponents.Member.API.Member;

namespace PRINENOR.Modules.Payonline.Core.Business {
    /// <summary>
    /// Description:	支付事务包装(所有支付类的事务均为Complete(...)结束，而不是Commited)
    /// </summary>
    class TransactionWrapper : IDisposable {
        #region "-- 私有成员变量 --"

        /// <summary>
        /// Shared utility wrapper that owns the connection and transaction; every member of this
        /// class forwards to it, so this class only chooses the connection string.
        /// </summary>
        private PRINENOR.Utils.TransactionWrapper wrapper;

        #endregion

        #region "-- 构造函数 --"

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransactionWrapper() {
            // Uses the module's connection string with ReadCommitted isolation; CreateSucOrder and
            // OrderPay both use this constructor, so that is the level they run at.
            wrapper = new PRINENOR.Utils.TransactionWrapper(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted);
        }
        /// <summary>
        /// 构造函数。可以指定事务隔离级别
        /// </summary>
        /// <param name="isolationLevel"></param>
        public TransactionWrapper(IsolationLevel isolationLevel) {
            // Same connection string, but the caller chooses the isolation level.
            wrapper = new PRINENOR.Utils.TransactionWrapper(PRINENOR.Modules.Payonline.Core.Config.DBConfig.ConnectionString, isolationLevel);
        }

        #endregion

        #region"-- 公开接口属性和方法 --"

        /// <summary>
        /// 连接(如需内部逻辑做参数传递需要，其他情况不允许调用)
        /// </summary>
        public SqlConnection Connection {
            get { return wrapper.Connection; }
        }
        /// <summary>
        /// 事务(如需内部逻辑做参数传递需要，其他情况不允许调用)
        /// </summary>
        public SqlTransaction Transaction {
            // Data-access methods receive this value so their writes join this transaction instead
            // of running on their own.
            get { return wrapper.Transaction; }
        }

        /// <summary>
        /// 开启事务
        /// </summary>
        public void BeginTrans() {
            wrapper.BeginTrans();
        }

        /// <summary>
        /// 提交事务生效
        /// </summary>
        public void Complete() {
            // This is the commit step for this module's payment transactions: call it after the
            // last write succeeds, before the wrapper is disposed.
            wrapper.Complete();
        }

        /// <summary>
        /// 撤消更改
        /// </summary>
        public void Rollback() {
            // Called from the catch blocks before rethrowing, so a failed step leaves none of the
            // transaction's writes behind.
            wrapper.Rollback();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose() {
            wrapper.Dispose();
        }

        #endregion
    }

    /// <summary>
    /// 在线支付类（支持支付宝、财付通等目前所有支付接口）
    /// </summary>
    public class Payonline {
        private const string CODE_PATH = "Core.Payment.Payonline.";

        #region "-- 业务操作 --"

        /// <summary>
        /// 产生支付宝预下单记录
        /// </summary>
        /// <param name="orderInfo">订单临时表信息实体</param>
        /// <param name="errorMsg">错误描述</param>
        public static bool CreateOrder(PayonlineTempOrderInfo orderInfo, out string errorMsg) {
            // errorMsg stays empty on success and when Insert returns false; it is filled only for
            // a duplicate order number.
            errorMsg = "";
            try {
                PayonlineTempOrder alipayTempOrder = new PayonlineTempOrder();
                // Order numbers must be unique among pending orders: a second CreateOrder with the
                // same number returns false with a message instead of inserting.
                if (alipayTempOrder.ExistsByOrderNo(orderInfo.Order_No)) {
                    errorMsg = "订单号 " + orderInfo.Order_No + " 已经存在！";
                    return false;
                }
                return alipayTempOrder.Insert(orderInfo);
            }
            catch (Exception ex) {
                // The rewrap keeps only the inner message, prefixed with this method's path; the
                // original exception is not attached as an inner exception.
                throw new Exception("Core.Payment.Payonline.CreateOrder():" + ex.Message);
            }
        }

        /// <summary>
        /// 创建支付成功网关订单
        /// </summary>
        /// <param name="orderInfo">成功支付订单表信息实体</param>
        /// <param name="errorMsg">错误描述</param>
        public static bool CreateSucOrder(PayonlineSucOrderInfo orderInfo, out string errorMsg) {
            errorMsg = "";
            PayonlineSucOrder alipaySucOrder = new PayonlineSucOrder();

            try {
                // The single insert runs in a module transaction so that a false return becomes an
                // exception, a rollback and a wrapped rethrow; this method therefore returns true
                // or throws, never false.
                using (TransactionWrapper transWrapper = new TransactionWrapper()) {
                    try {
                        transWrapper.BeginTrans();

                        if (!alipaySucOrder.Insert(orderInfo, transWrapper.Transaction)) {
                            throw new Exception("创建支付订单失败！");
                        }
                        transWrapper.Complete();
                        return true;
                    }
                    catch {
                        transWrapper.Rollback();
                        throw;
                    }
                    finally {
                        transWrapper.Dispose();
                    }
                }

            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.CreateSucOrder():" + ex.Message);
            }
        }


        /// <summary>
        /// 检测订单关系是否支付
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public static bool CheckOrder_IsPayed(string orderNo) {
            try {
                // Looks at the success record, not the pending order, so an order counts as paid
                // only after OrderPay has committed.
                PayonlineSucOrderInfo orderInfo = GetEntityByOrderNo(orderNo);

                // A null lookup and an entity with RID 0 both count as unpaid.
                return (orderInfo != null && orderInfo.RID != 0);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.CheckOrder_IsPayed():" + ex.Message);
            }
        }


        /// <summary>
        /// 支付，并做支付后的业务处理
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        /// <param name="paymentplatTradeNo">支付平台单流水号</param>
        /// <param name="paymentInterfaceID">支付接口代码</param>
        /// <param name="payTypeCode">支付方式编码</param>
        /// <param name="payTypeName">支付方式名称</param>
        /// <param name="sellerID">卖家账户</param>
        /// <param name="totalFee">支付金额</param>
        /// <param name="returnData">支付返回报文数据集合</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="errorMsg">错误描述</param>
        public static bool OrderPay(string orderNo, string paymentplatTradeNo, string paymentInterfaceID,  string payTypeCode, string payTypeName, string sellerID, string totalFee, Dictionary<string, object> returnData, 
            SystemConfig systemConfig, out string errorMsg) {
            // errorMsg is filled on the validation returns below; after the business step it
            // carries that step's failure text into the success record's Remark.
            errorMsg = "";

            PayonlineTempOrder paymentTempOrder = new PayonlineTempOrder();
            // The pending order from CreateOrder is the reference for every check. A missing one,
            // or one with RID 0, stops here before any transaction is opened.
            PayonlineTempOrderInfo orderInfo = paymentTempOrder.GetEntityByOrderNo(orderNo);
            if (orderInfo == null || orderInfo.RID == 0) {
                errorMsg = "订单（订单号：" + orderNo + "）不存在！";
                return false;
            }
            #region "-- 判断是否已支付 --"

            // IsPayed is compared with the enum's numeric string ("d" format), so the stored value
            // must use that same form.
            if (orderInfo.IsPayed == PayonlineEnums.OrderIsPayed.Yes.ToString("d")) {
                errorMsg = "订单已经支付过，不能重复支付！";
                return false;
            }

            #endregion

            #region "-- 校验订单关系  --"

            //订单关系校验失败的话，则不允许继续下一步操作
            if (orderInfo.Seller_ID != sellerID) {
                errorMsg = "支付接口返回的卖家账户ID(" + sellerID + ")与本地系统存储的卖家账户ID(" + orderInfo.Seller_ID + ")不一致！";
                return false;
            }
            // The amount check is an exact string match against the stored amount formatted with
            // two decimals in the current culture. A stored 100m becomes "100.00", so a report of
            // "100" or "100.0" fails while "100.00" passes.
            if (orderInfo.Order_Charges.ToString("F2") != totalFee) {
                errorMsg = "支付接口返回的订单金额(" + totalFee + ")与本地系统存储的订单金额(" + orderInfo.Order_Charges.ToString("F2") + ")不一致！";
                return false;
            }

            #endregion

            #region "-- 更改订单状态为已支付 --"

            //全流程事物
            try {
                // Everything from here to Complete shares one transaction: the business step, the
                // success record and the pending-order delete all commit together. On any
                // exception they all roll back and the exception is rethrown with this method's
                // path.
                using (TransactionWrapper transWrapper = new TransactionWrapper()) {
                    try {
                        transWrapper.BeginTrans();

                        #region "-- 业务逻辑 --"

                        // result starts false, so a Biz_Type matching neither branch still gets a
                        // success record marked FAILED, with an empty Remark.
                        bool result = false;
                        // One timestamp is used for both the wallet charge date and the success
                        // record's Payed_Date, so the two rows agree.
                        DateTime payedDate = DateTime.Now;
                        // Only WalletCharge sets this. For product orders it stays null and the
                        // success record keeps the pending order's Biz_No.
                        string chargeBizNo = null;

                        //钱包充值
                        if (orderInfo.Biz_Type == PayonlineEnums.OrderBizType.WalletCharge.ToString("d")) {
                            // The top-up is booked to shop "000" with no operator and no bonus, so
                            // Pay_Amount and Charge_Amount both equal the order amount.
                            WalletChargeInfo walletChargeInfo = new WalletChargeInfo() {
                                CardNo = orderInfo.CardNo,
                                MemberID = orderInfo.MemberID,
                                Name = orderInfo.Member_Name,
                                Sex = string.Empty,
                                MobileNo = orderInfo.MobileNo,
                                Charge_Date = payedDate,
                                Operator_Code = string.Empty,
                                Operator_Name = string.Empty,
                                Shop_Code = "000",
                                Shop_Name = "",
                                PayType_Code = payTypeCode,
                                PayType_Name = payTypeName,
                                Pay_Amount = orderInfo.Order_Charges,                              
                                Charge_Type = PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType.ChargeByPayOnline.ToString("d"),
                                Donate_Amount = 0,
                                Charge_Amount = orderInfo.Order_Charges,
                                Remark = string.Empty,
                                Bill_Status = BillStatus.Normal.ToString("d"),
                                Bill_Type = BillType.NormalBill.ToString("d"),
                                BCX_BizNo = "",
                                CX_BizNo = "",
                                Settle_Account_Flag = OperatorSettleAccountFlag.SettleAccounted.ToString("d")
                            };

                            // WalletCharge returns false with a message, before any write of its
                            // own, for a missing, frozen or balance-mismatched member. Failures
                            // after its first write throw and roll back the whole payment.
                            result = WalletCharge(walletChargeInfo, systemConfig, out chargeBizNo, out errorMsg, transWrapper.Transaction);
                        }
                        //产品订单支付
                        else if (orderInfo.Biz_Type == PayonlineEnums.OrderBizType.ProductOrder.ToString("d")) {
                            string operatorId = orderInfo.MemberID;
                            string operatorName = orderInfo.Member_Name;
                            // For a product order, Biz_No holds the shop order's number. It is
                            // read here without the payment transaction to get the Order_ID that
                            // Pay needs.
                            int orderId = new Order().GetEntity(orderInfo.Biz_No, false).Order_ID;
                            // Order.Pay joins this transaction, so its writes roll back with the
                            // paid record. The member stands in as the operator.
                            result = new Order().Pay(orderId, OperatorType.Member.ToString("d"), operatorId, operatorName, payTypeCode, payTypeName, paymentInterfaceID, ref errorMsg, transWrapper.Transaction);
                        }
                        #endregion

                        //记录支付成功信息
                        PayonlineSucOrder sucOrder = new PayonlineSucOrder();

                        // The success record is built mostly from the pending order. The seller
                        // ID, platform trade number, amount and buyer details come from the
                        // platform's report.
                        PayonlineSucOrderInfo sucOrderInfo = new PayonlineSucOrderInfo();
                        sucOrderInfo.Order_No = orderInfo.Order_No;

                        sucOrderInfo.Factory_Code = orderInfo.Factory_Code;
                        sucOrderInfo.Factory_Name = orderInfo.Factory_Name;
                        sucOrderInfo.Payment_Interface_ID = orderInfo.Payment_Interface_ID;
                        sucOrderInfo.Payment_Interface_Name = orderInfo.Payment_Interface_Name;
                        sucOrderInfo.Seller_ID = sellerID;
                        sucOrderInfo.Seller_Account_No = orderInfo.Seller_Account_No;

                        sucOrderInfo.PaymentPlat_Trade_No = paymentplatTradeNo;

                        sucOrderInfo.Biz_Type = orderInfo.Biz_Type;
                        //钱包充值时，业务编号替换为累加值充值单号
                        if (orderInfo.Biz_Type == PayonlineEnums.OrderBizType.WalletCharge.ToString("d")) {
                            // For a top-up the stored business number becomes the new charge bill
                            // number, which is null if WalletCharge returned false.
                            sucOrderInfo.Biz_No = chargeBizNo;
                        }
                        else {
                            sucOrderInfo.Biz_No = orderInfo.Biz_No;
                        }
                        sucOrderInfo.CardNo = orderInfo.CardNo;
                        sucOrderInfo.MemberID = orderInfo.MemberID;
                        sucOrderInfo.Member_Name = orderInfo.Member_Name;
                        sucOrderInfo.MobileNo = orderInfo.MobileNo;

                        #region "-- 支付返回数据集合解析 --"

                        // Each optional report field is copied only when its key is present. A
                        // present key with a null value becomes "", and an absent key leaves the
                        // property at its default. returnData itself must not be null.
                        if (returnData.ContainsKey("Buyer_ID")) {
                            object objBuyerID = null;
                            if (returnData.TryGetValue("Buyer_ID", out objBuyerID))
                                sucOrderInfo.Buyer_ID = objBuyerID == null ? "" : objBuyerID.ToString();
                        }
                        if (returnData.ContainsKey("Buyer_Account_No")) {
                            object objBuyerAccountNo = null;
                            if (returnData.TryGetValue("Buyer_Account_No", out objBuyerAccountNo))
                                sucOrderInfo.Buyer_Account_No = objBuyerAccountNo == null ? "" : objBuyerAccountNo.ToString();
                        }
                        if (returnData.ContainsKey("Buyer_Account_Name")) {
                            object objBuyerAccountName = null;
                            if (returnData.TryGetValue("Buyer_Account_Name", out objBuyerAccountName))
                                sucOrderInfo.Buyer_Account_Name = objBuyerAccountName == null ? "" : objBuyerAccountName.ToString();
                        }
                        if (returnData.ContainsKey("Certificate_Type")) {
                            object objCertificateType = null;
                            if (returnData.TryGetValue("Certificate_Type", out objCertificateType))
                                sucOrderInfo.Certificate_Type = objCertificateType == null ? "" : objCertificateType.ToString();
                        }
                        if (returnData.ContainsKey("Certificate_No")) {
                            object objCertificateNo = null;
                            if (returnData.TryGetValue("Certificate_No", out objCertificateNo))
                                sucOrderInfo.Certificate_No = objCertificateNo == null ? "" : objCertificateNo.ToString();
                        }

                        if (returnData.ContainsKey("Bank_Code")) {
                            object objBankCode = null;
                            if (returnData.TryGetValue("Bank_Code", out objBankCode))
                                sucOrderInfo.Bank_Code = objBankCode == null ? "" : objBankCode.ToString();
                        }
                        if (returnData.ContainsKey("Bank_Name")) {
                            object objBankName = null;
                            if (returnData.TryGetValue("Bank_Name", out objBankName))
                                sucOrderInfo.Bank_Name = objBankName == null ? "" : objBankName.ToString();
                        }
                        if (returnData.ContainsKey("Bank_Card_Type")) {
                            object objBankCardType = null;
                            if (returnData.TryGetValue("Bank_Card_Type", out objBankCardType))
                                sucOrderInfo.Bank_Card_Type = objBankCardType == null ? "" : objBankCardType.ToString();
                        }

                        if (returnData.ContainsKey("Pay_Type_Desc")) {
                            object objPayTypeDesc = null;
                            if (returnData.TryGetValue("Pay_Type_Desc", out objPayTypeDesc))
                                sucOrderInfo.Pay_Type_Desc = objPayTypeDesc == null ? "" : objPayTypeDesc.ToString();
                        }

                        if (returnData.ContainsKey("Notify_ID")) {
                            object objNotifyID = null;
                            if (returnData.TryGetValue("Notify_ID", out objNotifyID))
                                sucOrderInfo.Notify_ID = objNotifyID == null ? "" : objNotifyID.ToString();
                        }
                        if (returnData.ContainsKey("Notify_Time")) {
                            object objNotifyTime = null;
                            if (returnData.TryGetValue("Notify_Time", out objNotifyTime)) {
                                sucOrderInfo.Notify_Time = objNotifyTime == null ? "" : objNotifyTime.ToString();
                            }
                        }
                        if (returnData.ContainsKey("Notify_Type")) {
                            object objNotifyType = null;
                            if (returnData.TryGetValue("Notify_Type", out objNotifyType))
                                sucOrderInfo.Notify_Type = objNotifyType == null ? "" : objNotifyType.ToString();
                        }

                        #endregion

                        sucOrderInfo.Product_Desc = orderInfo.Product_Desc;

                        // Parsing matches the check above: totalFee already equalled a two-decimal
                        // string formatted in the same culture, so it parses back to the stored
                        // amount.
                        sucOrderInfo.Payed_Amount = decimal.Parse(totalFee);
                        sucOrderInfo.Payed_Date = payedDate;
                        sucOrderInfo.Order_Create_Date = orderInfo.Order_Create_Date;

                        // A business step that returned false does not abort the payment. The
                        // record is still saved as FAILED with the step's message in Remark, the
                        // pending order is deleted, the transaction commits and OrderPay returns
                        // true.
                        if (result) {
                            sucOrderInfo.Biz_ProcessResult = PayonlineEnums.BizProcessResult.SUCCESSFUL.ToString("d");
                        }
                        else {
                            sucOrderInfo.Biz_ProcessResult = PayonlineEnums.BizProcessResult.FAILED.ToString("d");
                            sucOrderInfo.Remark = errorMsg;
                        }

                        sucOrderInfo.BizTransaction_Type = orderInfo.BizTransaction_Type;
                        sucOrderInfo.Shop_Code = orderInfo.Shop_Code;
                        sucOrderInfo.Shop_Name = orderInfo.Shop_Name;
                        sucOrderInfo.Operator_Code = orderInfo.Operator_Code;
                        sucOrderInfo.Operator_Name = orderInfo.Operator_Name;

                        // A false insert is turned into an exception so that the catch also rolls
                        // back the business step.
                        if (!sucOrder.Insert(sucOrderInfo, transWrapper.Transaction)) {
                            throw new Exception("记录支付成功信息失败！");
                        }
                        // Deleting the pending order in the same transaction means a later call
                        // for this order number stops at the lookup at the top and returns false.
                        paymentTempOrder.DeleteByOrderNo(orderNo, transWrapper.Transaction);
                        transWrapper.Complete();

                        return true;
                    }
                    catch {
                        transWrapper.Rollback();
                        throw;
                    }
                    finally {
                        transWrapper.Dispose();
                    }
                }
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.OrderPay():" + ex.Message);
            }
            #endregion

        }

        /// <summary>
        /// 客户端页面（非服务器异步通知）完成订单 orderFinish.aspx
        /// </summary>
        /// <param name="orderNo">订单编号</param>
        public static bool OrderFinish(string orderNo) {
            try {
                PayonlineSucOrder sucOrder = new PayonlineSucOrder();
                // Completion for the success record is left entirely to the data layer's
                // OrderFinish; this layer only rewraps exceptions.
                return sucOrder.OrderFinish(orderNo);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.OrderFinish(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 钱包充值
        /// </summary>
        /// <param name="entity">充值信息实体</param>
        /// <param name="systemConfig">系统配置</param>
        /// <param name="chargeBizNo">充值单号</param>
        /// <param name="errorMsg">错误描述</param>
        /// <param name="trans">事务</param>
        private static bool WalletCharge(WalletChargeInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, SqlTransaction trans) {
            // chargeBizNo is set only after the charge row is inserted. errorMsg is set only on
            // the three validation failures.
            chargeBizNo = null;
            errorMsg = null;

            try {
                #region "-- 获取会员账户状态及账户余额 --"

                MemberBasicInfo memberbasic = Member.GetEntity(entity.MemberID, trans);
                if (memberbasic == null || string.IsNullOrEmpty(memberbasic.MemberID)) {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }

                string m_Status = memberbasic.Status;
                // Only the Freezed status blocks a top-up; any other status passes.
                if (m_Status == MemberStatus.Freezed.ToString("d")) {
                    errorMsg = "该会员已经挂失，不能充值！";
                    return false;
                }

                #region "-- 检查充值前账户余额和验证码是否能匹配 --"

                // The stored balance must agree with its verification code under the system
                // configuration. A mismatch returns false before any write, so OrderPay records
                // FAILED rather than rolling back.
                if (!Member.CheckAccountBalance(entity.MemberID, memberbasic.Account_Balance, memberbasic.AccountBalance_Verification_Code, systemConfig)) {
                    errorMsg = "该会员账户余额异常，暂时不能充值！";
                    return false;
                }

                #endregion

                #endregion

                #region "-- 业务处理 --"

                //获取交易单据号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, "01", systemConfig, trans);


                #region "-- 1、添加充值记录 --"

                int walletLogID = 0;//消费记录自增编号

                // The bill fields are reset to a normal, unreversed bill whatever the caller
                // passed in.
                entity.Bill_Status = BillStatus.Normal.ToString("d");
                entity.Bill_Type = BillType.NormalBill.ToString("d");
                entity.BCX_BizNo = "";
                entity.CX_BizNo = "";

                PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletCharge walletCharge = new PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletCharge();
                // An insert failure throws, so the whole payment transaction rolls back instead of
                // recording a FAILED result.
                if (!walletCharge.Insert(entity, trans, out walletLogID)) {
                    throw new Exception("添加充值记录失败！");
                }

                // This is the bill number drawn just before the insert; OrderPay stores it as the
                // success record's Biz_No.
                chargeBizNo = entity.BizNo;

                #endregion


                #region "-- 2、添加账本记录 --"

                // The account-book entry uses Charge_Amount and a remark carrying the bill number,
                // while the running total below uses Pay_Amount; OrderPay sets both to the order
                // amount.
                Member.AddAccountBookItem(entity.MemberID, entity.Charge_Amount, entity.Charge_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, "在线充值，交易号："+entity.BizNo, systemConfig, trans);

                #endregion


                #region "-- 3、更新会员信息（累计充值金额、累计充值次数、最后一次充值时间） --"

                //更新会员累计充值金额
                if (!Member.UpdateTotalChargeAmount(entity.MemberID, entity.Pay_Amount, trans)) {
                    throw new Exception("更新会员累计充值金额失败！");
                }

                //更新会员累计充值次数
                if (!Member.UpdateTotalChargeCount(entity.MemberID, 1, trans)) {
                    throw new Exception("更新会员累计充值次数失败！");
                }
                //更新最后一次充值时间
                if (!Member.UpdateLastChargeDate(entity.MemberID, entity.Charge_Date, trans)) {
                    throw new Exception("更新最后一次充值时间失败！");
                }

                #endregion


                #region "-- 4、更新充值单据序号 --"

                // The shop's "01" sequence is advanced only after every earlier write has
                // succeeded, using the same shop code and series as GetNewBillNo above. It shares
                // the payment transaction, so a failure anywhere in OrderPay rolls it back
                // together with the charge that used the number.
                if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, "01", trans)) {
                    throw new Exception("更新充值单据序号失败！");
                }

                #endregion

                #endregion

                // true means every write succeeded; committing is still up to the caller's
                // transaction.
                return true;
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.WalletCharge(...):" + ex.Message);
            }

        }

        #endregion
        #region "-- 业务查询 --"

        /// <summary>
        /// 获取成功支付的订单集合（分页）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>        
        public static DataTable GetPaySucOrderDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // The paging values, filter and sort are passed to the data layer unchanged.
                return new PayonlineSucOrder().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPaySucOrderDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取成功支付的订单集合总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        public static int GetPaySucOrderDataListCnt(string sqlFilter) {
            try {
                // Use the same sqlFilter as GetPaySucOrderDataList to get the matching row total
                // for paging.
                return new PayonlineSucOrder().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPaySucOrderDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取成功支付的订单集合总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="totalCharges">订单总金额</param>
        public static void GetPaySucOrderTotalCharges(string sqlFilter, out decimal totalCharges) {
            // totalCharges reads 0 until the data layer assigns it. Exceptions are rewrapped, not
            // swallowed, so a caller never receives that 0 after a failure.
            totalCharges = 0.0m;
            try {
                new PayonlineSucOrder().GetTotalCharges(sqlFilter, out totalCharges);

            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPaySucOrderTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取支付失败的订单集合（分页）
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序条件</param>        
        public static DataTable GetPayFailedOrderDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // Same as the success-list query, but over the failed-order data access.
                return new PayonlineFailedOrder().GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPayFailedOrderDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取支付失败的订单集合总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        public static int GetPayFailedOrderDataListCnt(string sqlFilter) {
            try {
                return new PayonlineFailedOrder().GetDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPayFailedOrderDataListCnt(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取支付失败的订单集合总数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="totalCharges">订单总金额</param>
        public static void GetPayFailedOrderTotalCharges(string sqlFilter, out decimal totalCharges) {
            totalCharges = 0.0m;
            try {
                // Same as the success total, but over failed orders; an exception is rewrapped
                // rather than returning 0.
                new PayonlineFailedOrder().GetTotalCharges(sqlFilter, out totalCharges);

            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetPayFailedOrderTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据订单号获取订单信息
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public static PayonlineSucOrderInfo GetEntityByOrderNo(string orderNo) {
            try {
                // null means no success record exists, which CheckOrder_IsPayed treats as unpaid.
                return new PayonlineSucOrder().GetEntityByOrderNo(orderNo);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetEntityByLogSeqNo(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据业务类型和业务号获取订单信息
        /// </summary>
        /// <param name="bizType">支付业务类型</param>
        /// <param name="bizNo">业务编号</param>
        public static PayonlineSucOrderInfo GetEntityByBizNo(string bizType, string bizNo) {
            try {
                // For a top-up, the business number stored by OrderPay is the charge bill number,
                // not the pending order's Biz_No.
                return new PayonlineSucOrder().GetEntityByBizNo(bizType, bizNo);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据订单号获取订单信息
        /// </summary>
        /// <param name="orderNo">订单号</param>
        public static PayonlineTempOrderInfo GetTempOrderEntity(string orderNo) {
            try {
                // OrderPay deletes the pending order once payment commits, so this lookup only
                // finds orders that have not been settled.
                return new PayonlineTempOrder().GetEntityByOrderNo(orderNo);
            }
            catch (Exception ex) {
                throw new Exception("Core.Payment.Payonline.GetTempOrderEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
