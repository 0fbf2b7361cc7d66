/*
 * Manages service cards: it creates, edits, voids, renews and reverses renewals, and runs queries
 * over them. Each write first checks its business rules outside any transaction. It then opens a
 * TransactionWrapper, runs its writes through that transaction, and calls Complete. A failure
 * rolls everything back and is rethrown with the class path added. Renew writes one transaction
 * containing a sale bill, a member consume record, a points gift, the bill sequence, a renewal
 * log, the card update and an operation log. RenewCX writes the negative mirror of all of these.
 * The nested OprLog class logs each write inside the caller's transaction.
 */
#region I/O
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Sale;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using Status = PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductService.Status;
using Member = PRINENOR.BizComponents.Member.API.Member;
using ConsumeCharge = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
#endregion

namespace PRINENOR.Modules.Membershop.Core.Business.MemberService
{
    /// <summary>
    /// 消费收银模块 -> 商品服务信息业务实体类
    /// </summary>
    public class ProductService
    {

        #region 公共属性、字段

        /// <summary>
        /// 本类隶属的完整程序集名称
        /// </summary>
        private const string CODE_PATH = "Core.ProductService.";

        /// <summary>
        /// 要操纵的数据访问对象
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductService productServiceObj;

        #endregion

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        public ProductService()
        {
            // One data-access object serves every method of this instance; transactional methods
            // pass their transaction to it explicitly rather than storing it here.
            productServiceObj = new PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductService();
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 保存新增的商品服务实体
        /// (注意：增加新的商品服务实体成功后，实体实例中的RID将变成新增加的商品服务RID)
        /// </summary>
        /// <param name="entity">商品服务实体</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <param name="args">可变参数。各方法具体的扩展参数，请各自查看各个方法的说明。</param>
        /// <returns>是否正确保存 true：正确保存；false：未正确保存</returns>
        public bool Add(ProductServiceInfo entity, out string errorMsg, params object[] args)
        {
            // Cleared first so that a successful call always leaves errorMsg null; only the
            // business-rule rejections below fill it.
            errorMsg = null;
            // Stays false unless the transaction reaches Complete.
            bool successFlag = false;
            // The outer try also covers the pre-checks, so a database error inside ExistsByUID or
            // ExistsByConsumeID is rethrown with this method's path.
            try
            {
                //如果业务单据唯一识别码不为空时
                if (!string.IsNullOrEmpty(entity.UID) && this.ExistsByUID(entity.UID))
                {
                    // Reached only when UID is non-empty and already stored. A null or empty UID
                    // skips the lookup, so any number of cards may be saved without a UID.
                    errorMsg = "系统中已经存在商品唯一识别码为 " + entity.Name + "] 的服务卡！";
                    // Returning here happens before the transaction opens, so nothing has been
                    // written.
                    return false;
                }

                // A Consume_ID of 0 means the card is not tied to a sale. A non-zero one may
                // create only one card, so repeating the same sale cannot make two cards.
                if (entity.Consume_ID != 0 && this.ExistsByConsumeID(entity.Consume_ID))
                {
                    // This message tells the operator the sale already produced a card; the caller
                    // sees false, and the database is untouched.
                    errorMsg = "已经为本次消费创建过服务卡，请不要重复创建！";
                    return false;
                }


                //开始处理
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // The inner try exists only to roll back. The outer try then wraps the
                    // message, so every failure passes through both handlers in that order.
                    try
                    {
                        #region 事务内处理过程
                        // BeginTrans must come before any use of transWrapper.Transaction, since
                        // the insert and every log write below are given that transaction.
                        transWrapper.BeginTrans();

                        #region 1. 添加商品服务主体表记录信息
                        // Filled by the out parameter of Insert; the value stays 0 if Insert
                        // fails, but that case throws before the ID is used.
                        int productService_ID = 0;
                        // The insert returns the new key, which the operation log needs before it
                        // can be written.
                        if (!productServiceObj.Insert(entity, transWrapper.Transaction, out productService_ID))
                        {
                            // Throwing instead of returning false sends control to the inner
                            // catch, which rolls the transaction back.
                            throw new Exception("添加服务主记录失败！");
                        }

                        #endregion

                        #region 2. 添加操作日志表记录信息
                        // Any logs already on the entity are dropped, so a create writes exactly
                        // one "created" log.
                        entity.OprLogs.Clear();
                        // The log is dated with the card's Register_Date, not the current time,
                        // and names the card's own shop as the operator's shop.
                        entity.OprLogs.Add(new ProductServiceOprLogInfo()
                        {
                            ProductService_ID = productService_ID,
                            Operator_Code = entity.Operator_Code,
                            Operator_Name = entity.Operator_Name,
                            Operator_Shop_Code = entity.Shop_Code,
                            Operator_Shop_Name = entity.Shop_Name,
                            Opr_Date = entity.Register_Date,
                            Opr_Desc = "创建了该服务卡。",
                            Opr_IP = ""
                        });

                        // The list holds exactly the one entry added above, so this loop writes a
                        // single log row.
                        foreach (ProductServiceOprLogInfo oprLog in entity.OprLogs)
                        {
                            // A fresh OprLog wrapper per write is enough because it keeps no state
                            // besides its data-access object.
                            if (!new OprLog().Add(oprLog, transWrapper.Transaction))
                            {
                                // Failing here also undoes the card insert, because both writes
                                // share the transaction.
                                throw new Exception("添加操作日志失败！");
                            }
                        }
                        #endregion

                        //提交事务
                        transWrapper.Complete();

                        // successFlag is set only after Complete; any exception rolls back and is
                        // rethrown, so the method never returns false after a failed write.
                        successFlag = true;

                        #endregion
                    }
                    catch (Exception)
                    {
                        // Rollback runs before the rethrow, so the outer catch always sees an
                        // already rolled-back transaction.
                        transWrapper.Rollback();
                        // A bare throw keeps the original exception for the outer catch, which
                        // reads only its Message.
                        throw;
                    }
                }
                // Every path that reaches here has passed Complete, so the value returned here is
                // true.
                return successFlag;
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the class and method path prepended; only the message
                // is kept, not the inner exception.
                throw new Exception(CODE_PATH + "ProductService.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除商品服务实体
        /// </summary>
        /// <param name="rID">ProductServiceID</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <param name="args">可变参数。各方法具体的扩展参数，请各自查看各个方法的说明。</param>
        /// 如果本方法确实不需要可变参数，则此参数可以忽略，不用填写。
        /// <returns>成功：true；失败：false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Delete never fills errorMsg; failure is signalled by a false return or an exception.
            errorMsg = null;
            try
            {
                // Deletion writes no operation log and does not run in a transaction.
                return productServiceObj.Delete(rID);
            }
            catch (Exception ex)
            {
                // The prefix identifies the class and method, so callers logging the message can
                // tell a delete failure from other writes.
                throw new Exception(CODE_PATH + "ProductService.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新商品服务信息
        /// </summary>
        /// <param name="entity">商品服务实体</param>
        /// <param name="oldUID">旧UID</param>
        /// <param name="employeeID">操作员ID</param>
        /// <param name="employeeName">操作员名称</param>
        /// <param name="shopCode">操作员所属门店代码</param>
        /// <param name="shopName">操作员所属门店名称</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <param name="args">可变参数。各方法具体的扩展参数，请各自查看各个方法的说明。</param>
        /// <returns>成功：true；失败：false</returns>
        public bool Update(ProductServiceInfo entity, string oldUID,
            string employeeID, string employeeName, string shopCode, string shopName,
            out string errorMsg, params object[] args)
        {
            // As in Add, errorMsg stays null unless the UID rule rejects the change.
            errorMsg = null;
            // Set to true only after Complete below.
            bool successFlag = false;
            try
            {
                //如果业务单据唯一识别码不为空时
                if (!string.IsNullOrEmpty(entity.UID) && entity.UID != oldUID && this.ExistsByUID(entity.UID))
                {
                    // The UID lookup runs only when the new UID is non-empty and differs from
                    // oldUID. The comparison is ordinal and case-sensitive, so "A1" to "a1" still
                    // counts as a change.
                    errorMsg = "系统中已经存在商品唯一识别码为 " + entity.Name + "] 的服务卡！";
                    // Rejection happens before the transaction opens, so the card row is
                    // unchanged.
                    return false;
                }

                //开始处理
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // Inner try for rollback; the outer catch adds the method path to whatever is
                    // thrown.
                    try
                    {
                        #region 事务内处理过程
                        // Must precede both the update and the log insert, which use this
                        // transaction.
                        transWrapper.BeginTrans();

                        #region 1. 更新商品服务主体表记录
                        // A false result from the data layer is turned into an exception so that
                        // the rollback path runs.
                        if (!productServiceObj.Update(entity, transWrapper.Transaction))
                        {
                            // Thrown inside the inner try, so the catch below rolls back before
                            // the outer handler wraps this text.
                            throw new Exception("更新服务卡状态失败！");
                        }
                        #endregion

                        #region 2. 添加操作日志表记录信息
                        // The update and its log share one transaction; if the log fails, the edit
                        // is rolled back too.
                        ProductServiceOprLogInfo oprLog = new ProductServiceOprLogInfo()
                        {
                            ProductService_ID = entity.RID,
                            Operator_Code = employeeID,
                            Operator_Name = employeeName,
                            Operator_Shop_Code = shopCode,
                            Operator_Shop_Name = shopName,
                            Opr_Date = DateTime.Now,
                            Opr_Desc = "修改了服务卡。",
                            Opr_IP = ""
                        };

                        // The log takes its operator fields from the parameters, not from the
                        // entity, so the editing employee is recorded even if the entity names
                        // someone else.
                        if (!new OprLog().Add(oprLog, transWrapper.Transaction))
                        {
                            // A failed log write rolls back the card update as well.
                            throw new Exception("添加操作日志失败！");
                        }
                        #endregion

                        //提交事务
                        transWrapper.Complete();

                        // Reached only after Complete, so true means both rows were committed.
                        successFlag = true;

                        #endregion
                    }
                    catch (Exception)
                    {
                        // Rollback precedes the rethrow; the outer handler then prefixes the
                        // message.
                        transWrapper.Rollback();
                        throw;
                    }
                }
                // Normal completion always returns true here; the only false return is the UID
                // rejection above.
                return successFlag;
            }
            catch (Exception ex)
            {
                // Only the message survives; the inner exception and its stack are not attached.
                throw new Exception(CODE_PATH + "ProductService.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 设置商品服务的状态
        /// </summary>
        /// <param name="rID">商品服务记录ID</param>
        /// <param name="employeeID">操作员ID</param>
        /// <param name="employeeName">操作员名称</param>
        /// <param name="shopCode">操作员所属门店代码</param>
        /// <param name="shopName">操作员所属门店名称</param>
        /// <param name="reason">作废原因</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <returns>成功：true；失败：false</returns>
        public bool SetInvalid(int rID, string employeeID, string employeeName, string shopCode, string shopName, string reason, out string errorMsg)
        {
            // Cleared first; no rule check in this method sets it, so it stays null on every path.
            errorMsg = null;
            // Set to true only after the commit below.
            bool successFlag = false;
            // The outer try wraps database and transaction failures with the method path.
            try
            {
                //操作的状态码
                string statusCode = Status.Invalid.ToString("d");

                //开始处理
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // Inner try for rollback; the outer one for the message prefix.
                    try
                    {
                        #region 事务内处理过程
                        // The status update and the log must share this transaction, so it is
                        // opened before either.
                        transWrapper.BeginTrans();

                        #region 1. 更新服务卡DataStatus状态
                        // Voiding only changes the status column. Renewal logs and sale records
                        // stay as they are.
                        if (!productServiceObj.UpdateStatus(rID, statusCode, transWrapper.Transaction))
                        {
                            // A false status update is converted to an exception so that the catch
                            // rolls back.
                            throw new Exception("更新服务卡状态失败！");
                        }
                        #endregion

                        #region 2. 添加操作日志表记录信息
                        // The reason is appended after a colon in the description, so an empty
                        // reason leaves the text ending at that colon.
                        ProductServiceOprLogInfo oprLog = new ProductServiceOprLogInfo()
                        {
                            ProductService_ID = rID,
                            Operator_Code = employeeID,
                            Operator_Name = employeeName,
                            Operator_Shop_Code = shopCode,
                            Operator_Shop_Name = shopName,
                            Opr_Date = DateTime.Now,
                            Opr_Desc = "作废了该服务卡，原因为：" + reason,
                            Opr_IP = ""
                        };

                        // The log uses the same transaction, so a failed log leaves the card
                        // status unchanged after rollback.
                        if (!new OprLog().Add(oprLog, transWrapper.Transaction))
                        {
                            // Thrown inside the inner try, so the rollback below runs before the
                            // message is wrapped.
                            throw new Exception("添加操作日志失败！");
                        }

                        #endregion

                        //提交
                        transWrapper.Complete();

                        // True is set only after Complete has run.
                        successFlag = true;

                        #endregion
                    }
                    catch (Exception)
                    {
                        // Rollback, then rethrow to the outer handler.
                        transWrapper.Rollback();
                        throw;
                    }
                }
                // Every path that reaches here has completed the transaction, so the value is
                // true.
                return successFlag;
            }
            catch (Exception ex)
            {
                // The prefix names UpdateStatus rather than SetInvalid, so logged failures from
                // this method appear under that name.
                throw new Exception(CODE_PATH + "ProductService.UpdateStatus(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 更新续期意向信息
        /// </summary>
        /// <param name="rID">服务卡记录ID</param>
        /// <param name="renewIntention">续期意向</param>
        /// <returns>成功：true；失败：false</returns>
        public bool UpdateRenewIntention(int rID, string renewIntention)
        {
            // Only exceptions are wrapped; a false result from the data layer is returned as it
            // is.
            try
            {
                // This write goes straight through, without a transaction or an operation log.
                return productServiceObj.UpdateRenewIntention(rID, renewIntention);
            }
            catch (Exception ex)
            {
                // The path prefix is the only context added to the message.
                throw new Exception(CODE_PATH + "ProductService.UpdateRenewIntention(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新提醒TA续期的最近提示信息
        /// </summary>
        /// <param name="rID">服务卡记录ID</param>
        /// <param name="lastNotifyTimes">缴费提醒累计操作次数</param>
        /// <param name="lastNotifyDate">上次缴费提醒的时间</param>
        /// <param name="lastNotifyOperatorCode">上次提醒缴费的操作员代码</param>
        /// <param name="lastNotifyOperatorName">上次提醒缴费的操作员名称</param>
        /// <returns>成功：true；失败：false</returns>
        public bool UpdateLastNotifyInfo(int rID, int lastNotifyTimes, DateTime lastNotifyDate, string lastNotifyOperatorCode, string lastNotifyOperatorName)
        {
            // The date and operator are written as given, so the caller supplies DateTime.Now or
            // another chosen time.
            try
            {
                // The caller passes the new reminder count. This method does not increment it.
                return productServiceObj.UpdateLastNotifyInfo(rID, lastNotifyTimes, lastNotifyDate, lastNotifyOperatorCode, lastNotifyOperatorName);
            }
            catch (Exception ex)
            {
                // Only the message is kept in the rethrown exception.
                throw new Exception(CODE_PATH + "ProductService.UpdateLastNotifyInfo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 为会员办理服务续期
        /// </summary>
        /// <param name="renewLogInfo">renewLogInfo.ProductService_ID 服务卡记录ID</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <returns>成功：true；失败：false</returns>
        public bool Renew(ProductServiceRenewLogInfo renewLogInfo, SystemConfig systemConfig, out string errorMsg)
        {
            // Cleared first; each business-rule rejection below sets it, and the member API may
            // set it later.
            errorMsg = null;
            // The checks and the bill-number lookup all run before the transaction, so a rejection
            // writes nothing.
            try
            {
                //--------会员账户余额不足时，不能续期，提示“会员账户余额不足，不能续期！”(稽核点)------
                //1：获取会员的账户余额
                ProductServiceInfo serviceInfo = this.GetEntity(renewLogInfo.ProductService_ID);
                // The member is loaded through the service card's MemberID, so a card whose member
                // was removed cannot be renewed.
                MemberBasicInfo memberInfo = Member.GetEntity(serviceInfo.MemberID);
                // Both a null result and an entity with an empty MemberID count as a missing
                // member.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Returned before the transaction opens, so no bill number is consumed and no
                    // rows are written.
                    errorMsg = "该会员不存在或已经删除!";
                    return false;
                }
                //若门店当前挂失此会员会员，不能修改会员信息
                string status = memberInfo.Status;
                // Lost members are refused before any money checks, whatever the pay type.
                if (status == ((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed).ToString("d"))
                {
                    // Status is compared as the text of the enum's numeric value; only the Freezed
                    // value blocks a renewal, and every other status passes.
                    errorMsg = "该会员已经挂失，不能进行服务续期！";
                    // Refused before the pay type is even looked at.
                    return false;
                }
                //2：判断，会员账户余额不足时，不能续期，提示“会员账户余额不足，不能续期！”(稽核点)
                if (renewLogInfo.PayType_Code == ((int)PayType.Wallet).ToString("d"))
                {
                    //2.0 计算会员账户余额时先进行验证，如果验证不通过，则不允许进行与账户余额有交易的业务操作
                    if (!(Member.CheckAccountBalance(serviceInfo.MemberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, systemConfig)))
                    {
                        //若积分校验码验证不通过，则不允许继续进行积分的消费操作
                        errorMsg = "该会员账户余额异常，暂时不能使用账户余额进行服务续期！";
                        // The verification runs before the amount comparison, so a balance that
                        // fails verification is refused even when it would cover the renewal.
                        return false;
                    }

                    //判断该会员账户余额否足以支付此，不能续期，提示“会员账户余额不足，不能续期！
                    if (memberInfo.Account_Balance < renewLogInfo.Renew_Amount)
                    {
                        // The comparison is strictly less-than, so a balance of 150.00 covers a
                        // renewal of 150.00. "F2" shows two decimals, for example 80 becomes
                        // "80.00".
                        errorMsg = "会员账户余额（" + memberInfo.Account_Balance.ToString("F2") + "）不足！";
                        // Pay types other than the wallet skip both balance checks and go straight
                        // to building the bill.
                        return false;
                    }
                }

                //1.1 构建本次续期生成的consumeInfo.MasterInfo消费收银主记录实例
                ChargeMasterInfo newChargeMasterInfo = new ChargeMasterInfo();
                // Both names refer to the same object, so assignments made through masterInfo
                // inside the transaction change this bill.
                ChargeMasterInfo masterInfo = newChargeMasterInfo;
                // These card-shop values are overwritten inside the transaction by the renewing
                // shop's code and the configured company name.
                newChargeMasterInfo.Shop_Code = serviceInfo.Shop_Code; //这个实体类在生成前商店号需要赋值的
                // Overwritten below as well; the name written with the bill is the company name
                // from the configuration.
                newChargeMasterInfo.Shop_Name = serviceInfo.Shop_Name;
                // The bill number is taken from the shop's "03" sequence before the transaction
                // starts. The sequence is advanced inside the transaction, so a rolled-back
                // renewal does not use up a number.
                newChargeMasterInfo.BizNo = BizTransactionBillNoCreator.GetNewBillNo(renewLogInfo.Shop_Code, BizTransactionType.CONSUME_CHARGE, systemConfig);

                // The same renewal-log object is used later inside the transaction to add the new
                // log.
                ProductServiceRenewLog renewLogObj = ProductServiceRenewLog.CreateInstance();


                //开始处理
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // Inner try for rollback; the outer catch adds the method path.
                    try
                    {
                        //开启事务
                        transWrapper.BeginTrans();

                        #region 事务内处理过程
                        // A new sale-bill business object for this renewal; it receives the
                        // transaction on each call.
                        ChargeMaster chargeMasterObj = new ChargeMaster();
                        // Filled by chargeMasterObj.Add and stored on the renewal log, which is
                        // how RenewCX later finds this bill.
                        int consumeID = 0;

                        #region 1. (门店结算强相关)调用消费收银业务类，生成消费收银记录
                        // The shop code on the bill is replaced by the renewing operator's shop,
                        // so the sale settles to the shop that took the money, not to the one that
                        // created the card.
                        masterInfo.Shop_Code = renewLogInfo.Shop_Code;
                        // The bill's shop name is the configured company name, not the shop's own
                        // name.
                        masterInfo.Shop_Name = systemConfig.BizConfigInfo.CompanyName;
                        // This value is also copied into the member record's Settle_Type, so both
                        // records carry the renewal business type.
                        masterInfo.Charge_Biz_Type = ((int)ConsumeCharge.ChargeBizType.ServiceRenewCharge).ToString("d");  //业务类型
                        // Card number, member ID, name, sex and mobile come from the card row, not
                        // from the member record loaded above.
                        masterInfo.CardNo = serviceInfo.CardNo;
                        masterInfo.MemberID = serviceInfo.MemberID;
                        masterInfo.Name = serviceInfo.Name;
                        masterInfo.Sex = serviceInfo.Sex;
                        masterInfo.MobileNo = serviceInfo.MobileNo;
                        // The renewal date becomes the bill date and from there the member
                        // record's consume and upload dates and the points record's date.
                        masterInfo.Operate_Date = renewLogInfo.Renew_Date;
                        masterInfo.Operator_Code = renewLogInfo.Operator_Code;
                        masterInfo.Operator_Name = renewLogInfo.Operator_Name;
                        // A renewal has no discount: Costs and Charges are both the renewal
                        // amount, so Discounts is always 0 and the payment equals the charge.
                        masterInfo.Costs = renewLogInfo.Renew_Amount; //原价（等于应付金额+优惠金额）
                        // Charges equals Costs here, which is what makes the discount below come
                        // out as zero.
                        masterInfo.Charges = renewLogInfo.Renew_Amount;  //应付金额
                        // Worked through: 150.00 - 150.00 = 0.00.
                        masterInfo.Discounts = masterInfo.Costs - masterInfo.Charges; //优惠金额
                        // The paid amount equals the charge; it is also the base for the bonus
                        // points below.
                        masterInfo.PayAmount = masterInfo.Charges; //实付
                        // A renewal spends no points; only bonus points are given.
                        masterInfo.Cost_Points = 0;
                        // Bonus points are the paid amount times the configured consume rate,
                        // converted to an integer. Convert.ToInt32 rounds to the nearest integer
                        // and takes the even one on a tie. Example: 150.00 × 0.5 = 75, and 75.5
                        // rounds to 76 while 74.5 rounds to 74.
                        masterInfo.Donate_Points = Convert.ToInt32(masterInfo.PayAmount * systemConfig.BizConfigInfo.Point_XS_Consume_Donate);
                        // The full payment counts as sales credit, and there is never change.
                        masterInfo.SK_Amount = masterInfo.PayAmount; //实际收款  (应分销售指标的基数金额)
                        // Change is zero because the single payment equals the charge exactly.
                        masterInfo.ZL_Amount = 0; //找零
                        // Setting Member here makes the member-record step inside the transaction
                        // run for every renewal.
                        masterInfo.Customer_Type = ((int)CustomerType.Member).ToString("d");
                        masterInfo.Gift_Desc = string.Empty;
                        // The count-card fields are zeroed or emptied because a renewal uses no
                        // count card.
                        masterInfo.Member_PointCardID = 0;
                        masterInfo.PointCard_ConsumeQuantity = 0;
                        masterInfo.PointCard_ID = string.Empty;
                        masterInfo.PointCard_Name = string.Empty;
                        // The fixed remark marks the bill as produced by a renewal rather than
                        // entered at the till.
                        masterInfo.Remark = "本记录由会员服务续期自动生成";
                        // Starts Normal; RenewCX later sets the original to Canceled and writes a
                        // separate reversal bill.
                        masterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        masterInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        // Both links start empty; RenewCX fills CX_BizNo on this bill and
                        // BCX_BizNo on the reversal, linking the two.
                        masterInfo.BCX_BizNo = string.Empty;
                        masterInfo.CX_BizNo = string.Empty;
                        // A new bill always starts in the not-settled state for operator
                        // settlement.
                        masterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");//操作员结算标志为未结算（默认）
                        // The data-source marker is the fixed text "1".
                        masterInfo.DataFrom = "1";        //记录来自(默认为“1”插入)
                        masterInfo.DebtCustomerName = string.Empty;
                        masterInfo.DebtMobileNo = string.Empty;
                        //2.增加“消费收银支付方式表”实例 begin
                        List<ChargePaymentInfo> payInfoList = new List<ChargePaymentInfo>();
                        // Declared here and filled with the single payment line below.
                        ChargePaymentInfo payInfo = null;

                        // A renewal always has exactly one payment line, for the full amount in
                        // the chosen pay type.
                        payInfo = new ChargePaymentInfo();
                        // The payment equals Renew_Amount, so the payment lines sum to the bill's
                        // PayAmount.
                        payInfo.PayAmount = renewLogInfo.Renew_Amount;
                        payInfo.PayType_Code = renewLogInfo.PayType_Code;
                        // The line's pay-type name comes from the converter, while the bill's
                        // PayType_Desc below uses renewLogInfo.PayType_Name.
                        payInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                        // No certificate number is recorded for a renewal payment.
                        payInfo.Certificate_No = "";
                        payInfoList.Add(payInfo);
                        // The bill's Payments list is replaced by this new list, which the
                        // member-record copy below walks.
                        masterInfo.Payments = payInfoList;
                        //消费方式描述（由多种消费收银方式组成）
                        masterInfo.PayType_Desc = renewLogInfo.PayType_Name;
                        //2.增加“消费收银支付方式表”实例 end 
                        //3.增加“消费收银明细表”实例 begin
                        List<ChargeItemInfo> list = new List<ChargeItemInfo>();
                        // Declared here and filled with the single item line below.
                        ChargeItemInfo item = null;

                        // A renewal always has exactly one item line, quantity 1, priced at the
                        // renewal amount, so item totals equal the bill totals.
                        item = new ChargeItemInfo();
                        // These fixed type, category, code, name and unit values mark the line as
                        // a service renewal, and they flow unchanged into the member item record.
                        item.Item_Type = "1";
                        item.Item_Category = "9999";
                        item.Item_Name = "服务续期";
                        item.Item_Code = "00002";
                        item.Unit = "次";
                        item.Price = renewLogInfo.Renew_Amount;
                        // A quantity of exactly 1 makes the charge equal the price.
                        item.Quantity = 1.0m;
                        item.Costs = renewLogInfo.Renew_Amount;
                        // Worked through: 150.00 × 1.0 = 150.00.
                        item.Charges = item.Price * item.Quantity;
                        // Costs and Charges are equal, so this is 0.
                        item.Discounts = item.Costs - item.Charges;
                        item.Discount_Desc = "";
                        // The item's waiter is the renewal salesman, who takes the sales credit
                        // for this item.
                        item.Waiter_Name = renewLogInfo.Salesman_Name;//续费业务员|创建服务营业员
                        item.Waiter_Code = renewLogInfo.Salesman_Code;

                        // The item is appended to the bill's ChargeItems, which the member-record
                        // copy below walks.
                        masterInfo.ChargeItems.Add(item);
                        //3.增加“消费收银明细表”实例 end   
                        if (!chargeMasterObj.Add(masterInfo, null, transWrapper.Transaction, out consumeID, out errorMsg))
                        {
                            // The specific reason from Add is not carried in this exception; only
                            // this generic text reaches the outer message.
                            throw new Exception("添加消费收银记录失败！");
                        }
                        #endregion

                        #region 2. (会员关系强相关)调用会员消费处理业务API，生成会员消费处理相关的记录
                        // Customer_Type was set to Member above, so this branch always runs for a
                        // renewal.
                        if (masterInfo.Customer_Type == ((int)ConsumeCharge.CustomerType.Member).ToString("d"))
                        {
                            MemberConsumeTransactionInfo memberMasterInfo = new MemberConsumeTransactionInfo();
                            //创建MemberConsumeTran.MasterInfo实例，添加新的会员消费处理记录：消费类型为消费，交易类型为商品销售，交易单号固定
                            MemberConsumeTransactionInfo newObj = new MemberConsumeTransactionInfo();
                            // The consume type is the ordinary in-shop consume, the same value
                            // RenewCX uses.
                            newObj.Consume_Type = ((int)MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d");    //消费类型: 1 消费 2 取消
                            // Copies the bill's business type, so the member record is tagged as a
                            // service renewal.
                            newObj.Settle_Type = masterInfo.Charge_Biz_Type;        //业务类型: 1 商品销售 2 服务续期 3 消费撤单 4会员注册费
                            // The goods/service type is fixed at "1" for a renewal.
                            newObj.Biz_Type = "1";      //商品服务类型: "1" 商品 "2" 项目 "3" 服务
                            // BizNo is left empty for the member API. The shop bill number goes in
                            // Merchant_BizNo so the two records can be matched.
                            newObj.BizNo = "";          //业务号 来自getNewBillNo

                            // Links the member record to the shop bill through the shop's bill
                            // number.
                            newObj.Merchant_BizNo = masterInfo.BizNo;
                            newObj.CardNo = masterInfo.CardNo;
                            newObj.MemberID = masterInfo.MemberID;
                            newObj.Member_Name = masterInfo.Name;
                            // Sex comes from the member record here, while the bill's Sex was
                            // taken from the card.
                            newObj.Sex = memberInfo.Sex;
                            newObj.MobileNo = masterInfo.MobileNo;
                            newObj.Consume_Date = masterInfo.Operate_Date;
                            // Amounts map one to one: Costs to Consume_Amount, Charges to
                            // Pay_Amount, Discounts to Discount_Amount.
                            newObj.Consume_Amount = masterInfo.Costs;
                            newObj.Pay_Amount = masterInfo.Charges;
                            newObj.Discount_Amount = masterInfo.Discounts;
                            newObj.Cost_Points = masterInfo.Cost_Points;
                            // The same bonus-point value goes to the points-gift record below, so
                            // the two stay equal.
                            newObj.Donate_Points = masterInfo.Donate_Points;
                            newObj.PayType_Desc = masterInfo.PayType_Desc;
                            newObj.Member_PointCardID = masterInfo.Member_PointCardID;
                            newObj.PointCard_ConsumeQuantity = masterInfo.PointCard_ConsumeQuantity;
                            newObj.PointCard_ID = masterInfo.PointCard_ID;
                            newObj.PointCard_Name = masterInfo.PointCard_Name;
                            newObj.Operator_Code = masterInfo.Operator_Code;
                            newObj.Operator_Name = masterInfo.Operator_Name;
                            newObj.Shop_Code = masterInfo.Shop_Code;
                            newObj.Shop_Name = masterInfo.Shop_Name;
                            newObj.Order_No = string.Empty;
                            // The record is marked as coming from this internal system, named by
                            // the running software's name.
                            newObj.DataFrom_Type = ((int)MemberConsumeTransaction.DataFromType.InternalSystem).ToString("d");
                            newObj.DataFrom_SystemCode = "";
                            newObj.DataFrom_SystemName = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftName;
                            // The upload date equals the bill date rather than the current time.
                            newObj.Upload_Date = masterInfo.Operate_Date;

                            // Stays null until the first item; a bill with no items therefore
                            // sends Items as null.
                            List<MemberConsumeItemInfo> itemList = null;
                            MemberConsumeItemInfo newItem = null;

                            #region //如果"直接交易"人中的消费项目不为空的时候 创建MemberConsumeTran.ItemInfo实例
                            // Items are copied one for one so member spending matches the shop
                            // bill. The list is created on the first item, so with no items Items
                            // stays null.
                            foreach (ChargeItemInfo itemObj in masterInfo.ChargeItems)
                            {
                                //如果当前类的消费明细项目集合列表中的数量为0的时候,创建新的MemberConsumeTran的表的实体类实例 "5705 添加新表集合"
                                if (itemList == null)
                                {
                                    // Created on the first pass only.
                                    itemList = new List<MemberConsumeItemInfo>();
                                }

                                // A fresh member item per bill item, so no values carry over
                                // between items.
                                newItem = new MemberConsumeItemInfo();
                                newItem.Item_Type = itemObj.Item_Type;
                                //除了"1" 商品 "2" 项目 "3" 服务
                                newItem.Item_Code = itemObj.Item_Code;
                                newItem.Item_Name = itemObj.Item_Name;
                                // The renewal item never sets a spec code or spec, so these copy
                                // whatever defaults ChargeItemInfo has.
                                newItem.Item_SpecCode = itemObj.Item_SpecCode;
                                newItem.Item_Spec = itemObj.Item_Spec;
                                newItem.Unit = itemObj.Unit;
                                newItem.Price = itemObj.Price;
                                newItem.Quantity = itemObj.Quantity;
                                newItem.Costs = itemObj.Costs;
                                newItem.Charges = itemObj.Charges;
                                newItem.Discounts = itemObj.Discounts;
                                newItem.Discount_Desc = itemObj.Discount_Desc;
                                newItem.Waiter_Code = itemObj.Waiter_Code;
                                newItem.Waiter_Name = itemObj.Waiter_Name;
                                //////////会员业务扩展//////////////////
                                if (itemObj.DeviceIDs.Count > 0)
                                {
                                    // Built only when the item has device IDs; otherwise
                                    // newItem.DeviceIDs is left untouched. itemObj.DeviceIDs must
                                    // be non-null because Count is read first.
                                    List<MemberConsumeItemDeviceIDInfo> deviceIDList = null;
                                    MemberConsumeItemDeviceIDInfo deviceID = null;
                                    foreach (ChargeItemDeviceIDInfo deviceObj in itemObj.DeviceIDs)
                                    {
                                        // Created on the first device ID.
                                        if (deviceIDList == null)
                                        {
                                            deviceIDList = new List<MemberConsumeItemDeviceIDInfo>();
                                        }
                                        deviceID = new MemberConsumeItemDeviceIDInfo();
                                        deviceID.DeviceID = deviceObj.DeviceID;
                                        deviceIDList.Add(deviceID);
                                    }
                                    // Assigned after the loop, once all device IDs are copied.
                                    newItem.DeviceIDs = deviceIDList;
                                }
                                //////////////////////////////////////
                                itemList.Add(newItem);
                            }
                            //如果有实付明细 就给明细赋值到消费记录信息中

                            newObj.Items = itemList;

                            #endregion

                            #region //如果"直接交易"中的"付款方式"不为空的时候 创建MemberConsumeTran.PaymentInfo实例"5703 添加新表集合"
                            // Stays null until the first payment.
                            List<MemberConsumePaymentInfo> payList = null;
                            MemberConsumePaymentInfo newPay = null;
                            // Payments are copied one for one. With none, Payments stays null.
                            foreach (ChargePaymentInfo payObj in masterInfo.Payments)
                            {
                                //如果当前类的“付款方式集合列表”的数量为0的时候，创建新的MemberConsumeTran的付款方式实体类实例 "5703 添加新表集合"
                                if (payList == null)
                                {
                                    // Created on the first payment only.
                                    payList = new List<MemberConsumePaymentInfo>();
                                }

                                // One member payment per bill payment; a renewal has exactly one.
                                newPay = new MemberConsumePaymentInfo();
                                newPay.PayType_Code = payObj.PayType_Code;
                                newPay.PayType_Name = payObj.PayType_Name;
                                newPay.PayAmount = payObj.PayAmount;
                                newPay.Certificate_No = payObj.Certificate_No;
                                // The copied amount is positive for a renewal; RenewCX copies the
                                // negated amounts instead.
                                payList.Add(newPay);
                            }
                            //如果有支付方式明细就 把这些明细给 消费信息做完新的记录来改动
                            newObj.Payments = payList;
                            #endregion

                            #region  调用会员消费处理业务API，生成会员消费处理相关的记录
                            // Returning false here leaves the using block without Complete, so the
                            // transaction is not committed. errorMsg carries the member API's
                            // message.
                            if (!Member.Consume(newObj, systemConfig, transWrapper.Transaction, out errorMsg))
                            {
                                return false;
                            }
                            #endregion
                        }
                        #endregion

                        #region 3. 增加门店续期时赠送的积分 增加“赠送积分日志表”记录 begin
                        // A points-gift record is written for the same points the member record
                        // shows, keyed by the bill number, so RenewCX can write the matching
                        // negative record.
                        PointDonateInfo pointDonateInfo = new PointDonateInfo();
                        // The points record uses the bill's shop code and name, which are the
                        // renewing shop's code and the configured company name.
                        pointDonateInfo.Shop_Code = masterInfo.Shop_Code;
                        pointDonateInfo.Shop_Name = masterInfo.Shop_Name;
                        pointDonateInfo.CardNo = masterInfo.CardNo;
                        pointDonateInfo.MemberID = masterInfo.MemberID;
                        pointDonateInfo.Name = masterInfo.Name;
                        pointDonateInfo.MobileNo = masterInfo.MobileNo;
                        // Recorded as a consume-type gift, the same type RenewCX uses for its
                        // negative record.
                        pointDonateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                        // The bill number is the key that ties this gift to the sale.
                        pointDonateInfo.Donate_BizNo = masterInfo.BizNo;
                        // The record's own business number is left empty.
                        pointDonateInfo.BizNo = string.Empty;
                        // Equals the bill's Donate_Points, for example 75 for a 150.00 renewal at
                        // a rate of 0.5.
                        pointDonateInfo.Donate_Points = masterInfo.Donate_Points;
                        pointDonateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        pointDonateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        pointDonateInfo.BCX_BizNo = "";
                        pointDonateInfo.CX_BizNo = "";
                        pointDonateInfo.Remark = string.Empty;
                        pointDonateInfo.Operate_Date = masterInfo.Operate_Date;
                        pointDonateInfo.Operator_Code = masterInfo.Operator_Code;
                        pointDonateInfo.Operator_Name = masterInfo.Operator_Name;

                        string pointDonateID = null;
                        // The points gift is written inside the same transaction, so it is undone
                        // if any later step fails.
                        if (!new PointDonate().Add(pointDonateInfo, systemConfig, out pointDonateID, transWrapper.Transaction))
                        {
                            // Throwing here rolls back the bill and member record written earlier.
                            throw new Exception("记录积分赠送日志失败！");
                        }
                        #endregion

                        #region 4. 增加服务续期记录，并添加操作日志表记录信息
                        //更新店铺单据序列号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(masterInfo.Shop_Code, BizTransactionType.CONSUME_CHARGE, transWrapper.Transaction))
                        {
                            // The sequence advance is the last bill-related write; a failure rolls
                            // back the bill that used the number.
                            throw new Exception("更新单据序号失败！");
                        }

                        //设置续期记录与消费的关联信息
                        renewLogInfo.Consume_ID = consumeID;
                        //增加续期记录
                        if (!renewLogObj.Add(renewLogInfo, out errorMsg, transWrapper.Transaction))
                        {
                            // The renewal log's own Add may set errorMsg, but only this generic
                            // text reaches the thrown message.
                            throw new Exception("添加续期记录失败！");
                        }

                        //更新服务卡续期信息
                        serviceInfo.Renew_Times += 1;
                        // The renewal log keeps its own Old_Service_EndDate and Service_EndDate.
                        // The card takes the new end date here, and RenewCX puts back the old one.
                        serviceInfo.Service_EndDate = renewLogInfo.Service_EndDate;
                        // A new service period starts, so the reminder count, date and operator
                        // are reset.
                        serviceInfo.Last_Notify_Times = 0;
                        // The reset date is DateHelper.NULL_DATE rather than a database null.
                        serviceInfo.Last_Notify_Date = DateHelper.NULL_DATE;
                        serviceInfo.Last_Notify_OperatorCode = string.Empty;
                        serviceInfo.Last_Notify_OperatorName = string.Empty;
                        // serviceInfo was read before the transaction began; its changed copy is
                        // written back inside it.
                        if (!productServiceObj.Update(serviceInfo, transWrapper.Transaction))
                        {
                            // Throwing here undoes the bill, member record, points, sequence and
                            // renewal log written so far.
                            throw new Exception("续期失败！");
                        }

                        //操作日志
                        ProductServiceOprLogInfo oprLog = new ProductServiceOprLogInfo()
                        {
                            ProductService_ID = renewLogInfo.ProductService_ID,
                            Operator_Code = renewLogInfo.Operator_Code,
                            Operator_Name = renewLogInfo.Operator_Name,
                            Operator_Shop_Code = renewLogInfo.Shop_Code,
                            Operator_Shop_Name = renewLogInfo.Shop_Name,
                            Opr_Date = DateTime.Now,
                            Opr_Desc = string.Format("为该服务卡办理了续期，续期金额：{0:F2}，续期时长：{1}{2}，续期后服务到期日期为：{3}",
                                renewLogInfo.Renew_Amount, renewLogInfo.Renew_Number, renewLogInfo.Renew_Unit, renewLogInfo.Service_EndDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)),
                            Opr_IP = ""
                        };

                        // The operation log is the last write before Complete.
                        if (!new OprLog().Add(oprLog, transWrapper.Transaction))
                        {
                            // Thrown inside the inner try, so the rollback below undoes every
                            // earlier step.
                            throw new Exception("添加操作日志失败！");
                        }

                        #endregion

                        // Complete commits the bill, member record, points, sequence, renewal log,
                        // card update and operation log together. Any exception before it rolls
                        // them all back.
                        transWrapper.Complete();
                        // True is returned only after Complete.
                        return true;
                        #endregion
                    }
                    catch (Exception)
                    {
                        // Rollback precedes the rethrow, so the outer handler sees a rolled-back
                        // transaction.
                        transWrapper.Rollback();
                        // The original exception passes unchanged to the outer handler, which
                        // keeps only its message.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // The path prefix names Renew, so callers can tell which operation failed.
                throw new Exception(CODE_PATH + "ProductService.Renew(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 撤销续期记录
        /// </summary>
        /// <param name="renewLogID">服务续期记录ID</param>
        /// <param name="employeeID">操作员ID</param>
        /// <param name="employeeName">操作员名称</param>
        /// <param name="shopCode">操作员所属门店代码</param>
        /// <param name="shopName">操作员所属门店名称</param>
        /// <param name="reason">撤销原因</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="errorMsg">返回“错误信息”</param>
        /// <returns>成功：true；失败：false</returns>
        public bool RenewCX(int renewLogID, string employeeID, string employeeName, string shopCode, string shopName, string reason,
            SystemConfig systemConfig, out string errorMsg)
        {
            // Cleared first; the rejections below and the member API fill it.
            errorMsg = null;
            try
            {
                // The renewal log is read outside the transaction; the checks below use this
                // snapshot.
                ProductServiceRenewLog renewLogObj = ProductServiceRenewLog.CreateInstance();
                // The renewal log supplies the card ID, the bill ID, the shop and the old end date
                // used below.
                ProductServiceRenewLogInfo renewLogInfo = renewLogObj.GetEntity(renewLogID);

                // Read before the transaction; its Renew_Times and end date are changed and
                // written back inside it.
                ProductServiceInfo serviceInfo = this.GetEntity(renewLogInfo.ProductService_ID);

                //检查是否可以撤销续期
                if (renewLogInfo.Status == ((int)Status.Invalid).ToString("d"))
                {
                    // Reversing an already reversed log is refused before any money or points are
                    // touched.
                    errorMsg = "该续期记录已被撤销过，不能重复撤销！";
                    return false;
                }

                //不能跨店撤销
                if (renewLogInfo.Shop_Code != shopCode)
                {
                    // The log's shop must equal the operator's shop exactly; the comparison is
                    // ordinal and case-sensitive.
                    errorMsg = "不能跨店撤销续期！";
                    return false;
                }

                //如果不是从最近一次的续期开始撤销，则提示错误
                if (renewLogObj.GetDataListCnt("ProductService_ID=" + serviceInfo.RID.ToString() 
                    + " AND RID>" + renewLogID.ToString() 
                    + " AND Status='" + ((int)Status.Normal).ToString("d") + "'") > 0)
                {
                    // Any Normal log for the same card with a larger RID blocks the reversal.
                    // Example: with Normal logs 10, 12 and 15, reversing 12 finds 15 and is
                    // refused, while reversing 15 finds none and proceeds.
                    errorMsg = "必须从最后一条续期记录依次撤销！";
                    return false;
                }

                // One bill object serves the lookups here and the writes inside the transaction.
                ChargeMaster chargeMasterObj = new ChargeMaster();

                // The original bill ID is saved separately because the loaded entity becomes the
                // reversal bill, and the original row is updated by this ID later.
                int oldConsumeCharge_ID = renewLogInfo.Consume_ID;
                // Loaded outside the transaction; the reversal is built from this snapshot.
                ChargeMasterInfo oldConsumeMasterInfo = chargeMasterObj.GetEntity(renewLogInfo.Consume_ID);
                // A Charge_ID of 0 is treated like a missing row, since the lookup may return an
                // empty entity rather than null.
                if (oldConsumeMasterInfo == null || oldConsumeMasterInfo.Charge_ID == 0)
                {
                    // Returned before the transaction, so nothing is written.
                    errorMsg = "对应的消费收银记录不存在或已经删除！";
                    // Nothing has been written at this point.
                    return false;
                }

                // A Canceled bill has already been reversed by this or another path; reversing it
                // again would double the negative amounts.
                if (oldConsumeMasterInfo.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    // Returned before any write.
                    errorMsg = "对应的消费收银已经撤销过，不能再次撤销！";
                    return false;
                }

                // GetEntity fills only the master row. Items and payments are loaded separately
                // because they are negated and copied into the reversal bill below.
                oldConsumeMasterInfo.ChargeItems = chargeMasterObj.GetChargeItems(renewLogInfo.Consume_ID);
                // After these two calls the entity has everything needed to write a full reversal
                // bill.
                oldConsumeMasterInfo.Payments = chargeMasterObj.GetChargePayments(renewLogInfo.Consume_ID);

                //增加会员账户余额不足时，不能撤单的功能点
                int donate_points = 0;
                // Read before the amounts are negated, so this holds the original positive gift.
                donate_points = oldConsumeMasterInfo.Donate_Points;
                // The member is loaded through the bill's MemberID, not the card's.
                MemberBasicInfo memberInfo = Member.GetEntity(oldConsumeMasterInfo.MemberID);

                #region 增加会员账户余额不足的验证

                //1）获取会员的账户余额
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    // Refused before the transaction opens.
                    errorMsg = "会员信息不存在或已经丢失，不能撤单！";
                    return false;
                }

                //2）判断 ，积分账户余额低于此次退单时应该收回的积分时，不允许撤单，这是保证退单时所做的第二次检验
                if (memberInfo.Account_Points < Math.Abs(donate_points))
                {
                    // Example: a member with 50 points whose renewal gave 75 is refused, since 50
                    // < 75. Math.Abs makes the check work whatever the sign stored on the bill.
                    errorMsg = "该会员当前积分不足，不能满足撤单后积分回收的要求！\n注：该会员当前积分为：" + memberInfo.Account_Points.ToString() + "，撤单要求收回积分：" + Math.Abs(donate_points).ToString();
                    // Nothing has been written yet.
                    return false;
                }

                //3) 计算会员账户余额时先进行验证，如果验证不通过，则不允许进行与账户积分有交易的业务操作
                if (!(Member.CheckAccountPoints(oldConsumeMasterInfo.MemberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, systemConfig)))
                {
                    //若积分校验码验证不通过，则不允许继续进行积分的消费操作
                    errorMsg = "该会员账户积分异常，暂时不能撤单！";
                    // The points verification runs after the amount check and also blocks the
                    // reversal on failure.
                    return false;
                }

                // The balance check runs only when the original sale was paid, at least partly,
                // from the account balance, because only then does the reversal move money back
                // into that balance.
                ChargePaymentInfo payObj = oldConsumeMasterInfo.Payments.Find(payment => (payment.PayType_Code == ((int)PayType.Wallet).ToString("d")));
                // Only the first wallet payment is needed to decide whether the balance check
                // runs.
                if (payObj != null)
                {
                    //4) 计算会员账户余额时先进行验证，如果验证不通过，则不允许进行与账户余额有交易的业务操作
                    if (!(Member.CheckAccountBalance(oldConsumeMasterInfo.MemberID, systemConfig)))
                    {
                        //若积分校验码验证不通过，则不允许继续进行积分的消费操作
                        errorMsg = "该会员账户余额异常，暂时不能进行撤单！";
                        // Uses the overload that takes only the member ID and configuration,
                        // unlike the one used in Renew.
                        return false;
                    }

                }

                #endregion

                //修改原单字段并保存begin
                oldConsumeMasterInfo.PointCard_ConsumeQuantity = oldConsumeMasterInfo.PointCard_ConsumeQuantity * -1;                //服务卡消费次数
                // Every amount on the bill is negated. Example: Costs 150 becomes -150,
                // Donate_Points 75 becomes -75, and ZL_Amount 0 stays 0.
                oldConsumeMasterInfo.Costs = oldConsumeMasterInfo.Costs * -1;                            //消费成本（当前实际商品的成本，注意不是原价，而是根据当前折扣反算出的原价）
                oldConsumeMasterInfo.Charges = oldConsumeMasterInfo.Charges * -1;                          //消费金额
                oldConsumeMasterInfo.Discounts = oldConsumeMasterInfo.Discounts * -1;                        //消费优惠
                oldConsumeMasterInfo.PayAmount = oldConsumeMasterInfo.PayAmount * -1;                       //消费实付金额
                oldConsumeMasterInfo.Cost_Points = oldConsumeMasterInfo.Cost_Points * -1;                      //消费积分
                // From here the bill holds the negative gift while donate_points still holds the
                // positive original.
                oldConsumeMasterInfo.Donate_Points = oldConsumeMasterInfo.Donate_Points * -1;                    //消费赠送积分
                oldConsumeMasterInfo.SK_Amount = oldConsumeMasterInfo.SK_Amount * -1;                       //实收金额(应分成销售额)
                oldConsumeMasterInfo.ZL_Amount = oldConsumeMasterInfo.ZL_Amount * -1;                       //找零 2010-05-06 增加找零记录

                // The reversal is a live bill of type CXBill. Only the original is set to
                // Canceled, inside the transaction below.
                oldConsumeMasterInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");                //单据状态0初始化单据1正常单据2改动3冲正
                oldConsumeMasterInfo.Bill_Type = ((int)BillType.CXBill).ToString("d");                   //单据类型0普通单据1反结算单据(撤单)
                // The reversal is dated now; this date also goes to the member record and the
                // points record.
                oldConsumeMasterInfo.Operate_Date = DateTime.Now;               //录入时间
                // The cancelling employee becomes the bill's operator, replacing the original
                // cashier.
                oldConsumeMasterInfo.Operator_Code = employeeID;                 //收银人代码
                oldConsumeMasterInfo.Operator_Name = employeeName;         //收银人姓名
                // The reversal reason is stored as the bill's remark.
                oldConsumeMasterInfo.Remark = reason;
                // The reversal starts not settled, like any new bill.
                oldConsumeMasterInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");//操作员结算标志为未结算（默认）
                // BCX_BizNo must be set from BizNo before BizNo is replaced; reversing these two
                // lines would lose the original bill number.
                oldConsumeMasterInfo.BCX_BizNo = oldConsumeMasterInfo.BizNo;     //被撤消的业务单据号
                // The reversal number is the original number with its normal prefix swapped for
                // the reversal prefix. Example: with prefixes "N" and "C", "N0005" becomes
                // "C0005". This throws if the original number is shorter than the normal prefix.
                oldConsumeMasterInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + oldConsumeMasterInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length); //外部文件规定的的业务单据ID20091229大年三十刚刚添加 

                // Item quantities and amounts are negated as well, so item-level sales totals net
                // to zero. Price is kept positive, so Price × Quantity still equals Charges.
                // Example: 150 × -1 = -150.
                foreach (ChargeItemInfo itemInfo in oldConsumeMasterInfo.ChargeItems)
                {
                    // Example: a quantity of 1 becomes -1.
                    itemInfo.Quantity = itemInfo.Quantity * -1;       //商品数量
                    itemInfo.Costs = itemInfo.Costs * -1;           //成本(当前实际商品的成本，注意不是原价，而是根据当前折扣反算出的原价)
                    itemInfo.Charges = itemInfo.Charges * -1;        //收款金额
                    itemInfo.Discounts = itemInfo.Discounts * -1;     //优惠
                }


                // Payment amounts are negated so that each pay type, including account balance,
                // nets back to zero.
                foreach (ChargePaymentInfo payInfo in oldConsumeMasterInfo.Payments)
                {
                    // Example: a single payment of 150.00 becomes -150.00.
                    payInfo.PayAmount = payInfo.PayAmount * -1;             //付款金额
                }

                //修改原单字段并保存end


                #region 开始处理
                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    // Inner try for rollback; the outer catch adds the method path.
                    try
                    {
                        //开启事务
                        transWrapper.BeginTrans();

                        #region 事务内处理过程

                        #region 1. (门店结算强相关)把老单记录作为新单记录写入数据库
                        // Filled by Add with the reversal bill's ID; nothing below reads it.
                        int newConsumeTran_id = 0;
                        // The description is rebuilt from the negated payments. Example: one cash
                        // payment gives ",Cash(-150.00)", and the leading comma is then trimmed
                        // off.
                        oldConsumeMasterInfo.PayType_Desc = "";

                        foreach (ChargePaymentInfo chargePayObj in oldConsumeMasterInfo.Payments)
                        {
                            // Each payment adds a comma, its name and its negated amount with two
                            // decimals.
                            oldConsumeMasterInfo.PayType_Desc += "," + chargePayObj.PayType_Name + "(" + chargePayObj.PayAmount.ToString("F2") + ")";
                        }

                        if (oldConsumeMasterInfo.PayType_Desc.StartsWith(","))
                        {
                            // Only the single leading comma is removed; with no payments the
                            // description stays empty.
                            oldConsumeMasterInfo.PayType_Desc = oldConsumeMasterInfo.PayType_Desc.Remove(0, 1);
                        }

                        //将撤销生成的原单据另存为撤单收银记录，此过程为门店结算强相关（必须保障的数据存储过程）
                        if (!chargeMasterObj.Add(oldConsumeMasterInfo, null, transWrapper.Transaction, out newConsumeTran_id, out errorMsg))
                        {
                            // Throwing here rolls back before the original bill is touched.
                            throw new Exception("添加收银记录失败！");
                        }

                        //把对应的原单的BizTran_Status置为3撤单
                        if (!chargeMasterObj.UpdateBillStatus(oldConsumeCharge_ID, ((int)BillStatus.Canceled).ToString("d"), transWrapper.Transaction))
                        {
                            // The original is found by the saved ID and marked Canceled, which
                            // later blocks a second reversal of this bill.
                            throw new Exception("更新原单据Bill_Status失败！");
                        }
                        //把对应的原单的撤单单号赋值为0CX+20091229+00000004格式的撤单单号
                        if (!chargeMasterObj.UpdateCXBizNo(oldConsumeCharge_ID, oldConsumeMasterInfo.BizNo, transWrapper.Transaction))
                        {
                            // The original now carries the reversal's number, and the reversal
                            // carries the original's in BCX_BizNo, so each bill points to the
                            // other.
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }
                        #endregion

                        #region 2. (会员关系强相关)调用会员消费处理业务API，生成会员消费处理相关的记录
                        // The member-side record mirrors the reversal bill with its negative
                        // amounts. Consume_Type stays Consume, so the negative values are what
                        // undo the member's spending and points.
                        if (oldConsumeMasterInfo.Customer_Type == ((int)ConsumeCharge.CustomerType.Member).ToString("d"))
                        {

                            //创建MemberConsumeTran.MasterInfo实例"5701 添加新主表"
                            MemberConsumeTransactionInfo memberMasterInfo = new MemberConsumeTransactionInfo();
                            memberMasterInfo = new MemberConsumeTransactionInfo();//5701 添加新主表"
                            //消费类型: 1 消费 2 取消
                            memberMasterInfo.Consume_Type = ((int)MemberConsumeTransaction.ConsumeType.ConsumeInMemberShop).ToString("d");
                            //业务类型: 1 商品销售 2 服务续期 3 消费撤单 4会员注册费
                            memberMasterInfo.Settle_Type = oldConsumeMasterInfo.Charge_Biz_Type;
                            // The goods/service type is fixed at "1", as in Renew.
                            memberMasterInfo.Biz_Type = "1";           //商品服务类型: "1" 商品 "2" 项目 "3" 服务
                            // The member API's business number is left empty, as in Renew.
                            memberMasterInfo.BizNo = "";      //业务号

                            // Links the member record to the reversal bill's number.
                            memberMasterInfo.Merchant_BizNo = oldConsumeMasterInfo.BizNo;
                            memberMasterInfo.CardNo = oldConsumeMasterInfo.CardNo;
                            memberMasterInfo.MemberID = oldConsumeMasterInfo.MemberID;
                            memberMasterInfo.Member_Name = oldConsumeMasterInfo.Name;
                            // Sex comes from the member record loaded before the transaction.
                            memberMasterInfo.Sex = memberInfo.Sex;
                            memberMasterInfo.MobileNo = oldConsumeMasterInfo.MobileNo;
                            // The consume date is the reversal time set above.
                            memberMasterInfo.Consume_Date = oldConsumeMasterInfo.Operate_Date;
                            // Amounts are the negated bill amounts, for example -150 for a 150.00
                            // renewal.
                            memberMasterInfo.Consume_Amount = oldConsumeMasterInfo.Costs;
                            memberMasterInfo.Pay_Amount = oldConsumeMasterInfo.Charges;
                            memberMasterInfo.Discount_Amount = oldConsumeMasterInfo.Discounts;
                            memberMasterInfo.Cost_Points = oldConsumeMasterInfo.Cost_Points;
                            memberMasterInfo.Donate_Points = oldConsumeMasterInfo.Donate_Points;
                            memberMasterInfo.PayType_Desc = oldConsumeMasterInfo.PayType_Desc;
                            memberMasterInfo.Member_PointCardID = oldConsumeMasterInfo.Member_PointCardID;
                            memberMasterInfo.PointCard_ConsumeQuantity = oldConsumeMasterInfo.PointCard_ConsumeQuantity;
                            memberMasterInfo.PointCard_ID = oldConsumeMasterInfo.PointCard_ID;
                            memberMasterInfo.PointCard_Name = oldConsumeMasterInfo.PointCard_Name;
                            memberMasterInfo.Operator_Code = oldConsumeMasterInfo.Operator_Code;
                            memberMasterInfo.Operator_Name = oldConsumeMasterInfo.Operator_Name;
                            memberMasterInfo.Shop_Code = oldConsumeMasterInfo.Shop_Code;
                            // The shop name here comes from the company name in the configuration,
                            // not from the bill, which matches what Renew writes.
                            memberMasterInfo.Shop_Name = systemConfig.BizConfigInfo.CompanyName;
                            memberMasterInfo.Order_No = string.Empty;
                            memberMasterInfo.DataFrom_Type = ((int)MemberConsumeTransaction.DataFromType.InternalSystem).ToString("d");
                            memberMasterInfo.DataFrom_SystemCode = "";
                            memberMasterInfo.DataFrom_SystemName = PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftName;
                            memberMasterInfo.Upload_Date = oldConsumeMasterInfo.Operate_Date;

                            // Stays null until the first item.
                            List<MemberConsumeItemInfo> itemList = null;
                            MemberConsumeItemInfo newItem = null;

                            #region //如果"直接交易"人中的消费项目不为空的时候 创建MemberConsumeTran.ItemInfo实例
                            foreach (ChargeItemInfo itemObj in oldConsumeMasterInfo.ChargeItems)
                            {
                                //如果当前类的消费明细项目集合列表中的数量为0的时候,创建新的MemberConsumeTran的表的实体类实例 "5705 添加新表集合"
                                if (itemList == null)
                                {
                                    // Created on the first item only.
                                    itemList = new List<MemberConsumeItemInfo>();
                                }
                                // A fresh member item per bill item, carrying the negated quantity
                                // and amounts.
                                newItem = new MemberConsumeItemInfo();
                                newItem.Item_Type = itemObj.Item_Type;
                                //除了"1" 商品 "2" 项目 "3" 服务
                                newItem.Item_Code = itemObj.Item_Code;
                                newItem.Item_Name = itemObj.Item_Name;
                                newItem.Item_SpecCode = itemObj.Item_SpecCode;
                                newItem.Item_Spec = itemObj.Item_Spec;
                                newItem.Unit = itemObj.Unit;
                                newItem.Price = itemObj.Price;
                                newItem.Quantity = itemObj.Quantity;
                                newItem.Costs = itemObj.Costs;
                                newItem.Charges = itemObj.Charges;
                                newItem.Discounts = itemObj.Discounts;
                                newItem.Discount_Desc = itemObj.Discount_Desc;
                                newItem.Waiter_Code = itemObj.Waiter_Code;
                                newItem.Waiter_Name = itemObj.Waiter_Name;
                                //////////会员业务扩展//////////////////
                                if (itemObj.DeviceIDs.Count > 0)
                                {
                                    // Built only when the item has device IDs; DeviceIDs must be
                                    // non-null because Count is read first.
                                    List<MemberConsumeItemDeviceIDInfo> deviceIDList = null;
                                    MemberConsumeItemDeviceIDInfo deviceID = null;
                                    foreach (ChargeItemDeviceIDInfo deviceObj in itemObj.DeviceIDs)
                                    {
                                        if (deviceIDList == null)
                                        {
                                            deviceIDList = new List<MemberConsumeItemDeviceIDInfo>();
                                        }
                                        deviceID = new MemberConsumeItemDeviceIDInfo();
                                        deviceID.DeviceID = deviceObj.DeviceID;
                                        deviceIDList.Add(deviceID);
                                    }
                                    // Assigned after every device ID is copied.
                                    newItem.DeviceIDs = deviceIDList;
                                }
                                //////////////////////////////////////
                                itemList.Add(newItem);
                            }
                            //如果有实付明细 就给明细赋值到消费记录信息中
                            memberMasterInfo.Items = itemList;

                            #endregion
                            #region //如果"直接交易"中的"付款方式"不为空的时候 创建MemberConsumeTran.PaymentInfo实例"5703 添加新表集合"
                            // Stays null until the first payment.
                            List<MemberConsumePaymentInfo> payList = null;
                            MemberConsumePaymentInfo newPay = null;

                            foreach (ChargePaymentInfo chargePayObj in oldConsumeMasterInfo.Payments)
                            {
                                //如果当前类的“付款方式集合列表”的数量为0的时候，创建新的MemberConsumeTran的付款方式实体类实例 "5703 添加新表集合"
                                if (payList == null)
                                {
                                    payList = new List<MemberConsumePaymentInfo>();
                                }

                                newPay = new MemberConsumePaymentInfo();
                                newPay.PayType_Code = chargePayObj.PayType_Code;
                                newPay.PayType_Name = chargePayObj.PayType_Name;
                                // The copied amount is already negated.
                                newPay.PayAmount = chargePayObj.PayAmount;
                                newPay.Certificate_No = chargePayObj.Certificate_No;
                                payList.Add(newPay);
                            }
                            //如果有支付方式明细就 把这些明细给 消费信息做完新的记录来改动
                            memberMasterInfo.Payments = payList;
                            #endregion
                            #region  调用会员消费处理业务API，生成会员消费处理相关的记录
                            // Returning false here leaves the using block without Complete, so the
                            // transaction is not committed. errorMsg carries the member API's
                            // message.
                            if (!(Member.Consume(memberMasterInfo, systemConfig, transWrapper.Transaction, out errorMsg)))
                            {
                                return false;
                            }
                            #endregion
                        }
                        #endregion

                        #region 增加门店续期时，撤消所赠送积分的记录 begin

                        // Unlike the member record, the points record takes its shop name from the
                        // bill.
                        PointDonateInfo pointDonateInfo = new PointDonateInfo();
                        pointDonateInfo.Shop_Code = oldConsumeMasterInfo.Shop_Code;
                        pointDonateInfo.Shop_Name = oldConsumeMasterInfo.Shop_Name;
                        pointDonateInfo.CardNo = oldConsumeMasterInfo.CardNo;
                        pointDonateInfo.MemberID = oldConsumeMasterInfo.MemberID;
                        pointDonateInfo.Name = oldConsumeMasterInfo.Name;
                        pointDonateInfo.MobileNo = oldConsumeMasterInfo.MobileNo;
                        pointDonateInfo.Donate_Type = ((int)PointDonateType.ConsumeDonate).ToString("d");
                        // The negative record is keyed by the reversal bill number, not the
                        // original one.
                        pointDonateInfo.Donate_BizNo = oldConsumeMasterInfo.BizNo;
                        pointDonateInfo.BizNo = string.Empty;
                        // The points record gets the negative of the original gift. donate_points
                        // was read before the bill was negated, so -75 is written here, not +75.
                        pointDonateInfo.Donate_Points = donate_points * -1;
                        // The negative gift is stored as a normal bill with a normal bill type;
                        // only its points are negative.
                        pointDonateInfo.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        pointDonateInfo.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        pointDonateInfo.BCX_BizNo = "";
                        pointDonateInfo.CX_BizNo = "";
                        // Dated with the reversal time and operator set on the bill above.
                        pointDonateInfo.Operate_Date = oldConsumeMasterInfo.Operate_Date;
                        pointDonateInfo.Operator_Code = oldConsumeMasterInfo.Operator_Code;
                        pointDonateInfo.Operator_Name = oldConsumeMasterInfo.Operator_Name;
                        // The fixed remark marks the record as points taken back after a
                        // cancellation.
                        pointDonateInfo.Remark = "消费撤单，收回积分。";

                        string pointDonateID = null;

                        // Written in the same transaction as the reversal bill.
                        if (!new PointDonate().Add(pointDonateInfo, systemConfig, out pointDonateID, transWrapper.Transaction))
                        {
                            // Failing here undoes the reversal bill, the original's status and the
                            // member record.
                            throw new Exception("消费撤单后回收赠送给会员的积分失败！");
                        }
                        #endregion

                        #region 3. 作废续期记录，并添加操作日志表记录信息
                        //作废续期记录
                        string status = ((int)Status.Invalid).ToString("d");
                        // The renewal log is only marked Invalid, not deleted. It stays in
                        // history, and the newest-first check above skips it from now on.
                        if (!renewLogObj.UpdateStatus(renewLogID, status, transWrapper.Transaction))
                        {
                            // Failing here rolls back every reversal write made so far.
                            throw new Exception("作废续期记录失败！");
                        }

                        //修改服务卡信息
                        serviceInfo.Renew_Times -= 1;
                        // Clamped so the count never goes below zero. Example: 0 - 1 = -1, which
                        // is stored as 0.
                        if (serviceInfo.Renew_Times < 0)
                        {
                            serviceInfo.Renew_Times = 0;
                        }
                        // The card's end date returns to the value saved in the log at renewal
                        // time. This is correct only because later renewals must be reversed
                        // first.
                        serviceInfo.Service_EndDate = renewLogInfo.Old_Service_EndDate;
                        // The card copy read before the transaction is written back with the new
                        // count and end date.
                        if (!productServiceObj.Update(serviceInfo, transWrapper.Transaction))
                        {
                            // Thrown inside the inner try, so the catch rolls back all earlier
                            // steps.
                            throw new Exception("撤销续期失败！");
                        }

                        //增加操作日志
                        ProductServiceOprLogInfo oprLog = new ProductServiceOprLogInfo()
                        {
                            ProductService_ID = renewLogInfo.ProductService_ID,
                            Operator_Code = employeeID,
                            Operator_Name = employeeName,
                            Operator_Shop_Code = shopCode,
                            Operator_Shop_Name = shopName,
                            Opr_Date = DateTime.Now,
                            Opr_Desc = string.Format("撤销了续期（原续期记录ID:{0}，续期金额：{1:F2}，续期时长：{2}{3}，撤销续期后服务到期日期为：{4})，原因为：",
                                renewLogID, renewLogInfo.Renew_Amount, renewLogInfo.Renew_Number, renewLogInfo.Renew_Unit, renewLogInfo.Old_Service_EndDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture))
                                + reason,
                            Opr_IP = ""
                        };

                        // The reason is appended after the formatted description, so the log shows
                        // both the reversed renewal and the reason.
                        if (!new OprLog().Add(oprLog, transWrapper.Transaction))
                        {
                            // A failed log undoes the whole reversal.
                            throw new Exception("添加操作日志失败！");
                        }
                        #endregion

                        // Complete commits every step above: the reversal bill, the original's
                        // status, the member record, the points, the log status, the card and the
                        // operation log. Any exception before this line rolls all of them back.
                        transWrapper.Complete();
                        #endregion
                        // Reached only after Complete.
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback, then rethrow to the outer handler.
                        transWrapper.Rollback();
                        // The original exception is kept for the outer handler, which reads only
                        // its message.
                        throw;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The path prefix names RenewCX for logged failures.
                throw new Exception(CODE_PATH + "ProductService.RenewCX(...):" + ex.Message);
            }
        }

        public bool GetRenewDataList()
        {
            return true;
        }

        /// <summary>
        /// 检查本商品服务的UID是否已经存在
        /// </summary>
        /// <param name="UID">系统自动生成并记录的唯一识别码（根据各种要素计算生成）</param>
        /// <returns>是否存在 true：存在；false：不存在</returns>
        public bool ExistsByUID(string UID)
        {
            try
            {
                // The UID is passed unchanged; Add and Update call this only for a non-empty UID.
                return productServiceObj.ExistsByUID(UID);
            }
            catch (Exception ex)
            {
                // Only the message is kept.
                throw new Exception(CODE_PATH + "ProductService.ExistsByUID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查服务是否已经存在对应的消费记录
        /// </summary>
        /// <param name="consumeID">消费收银记录ID</param>
        /// <returns>是否存在 true：存在；false：不存在</returns>
        public bool ExistsByConsumeID(int consumeID)
        {
            try
            {
                // Add uses this to allow at most one card per sale ID.
                return productServiceObj.ExistsByConsumeID(consumeID);
            }
            catch (Exception ex)
            {
                // Only the message is kept.
                throw new Exception(CODE_PATH + "ProductService.ExistsByConsumeID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定ID的商品服务信息实例
        /// </summary>
        /// <param name="rID">数据主键ID</param>
        /// <returns>ProductServiceInfo</returns>
        public ProductServiceInfo GetEntity(int rID)
        {
            // Loads only the card row, without renewal or operation logs.
            return this.GetEntity(rID, false, false);
        }

        /// <summary>
        /// 获取指定ID的商品服务信息实例
        /// </summary>
        /// <param name="rID">数据主键ID</param>
        /// <param name="loadRenewLogs">是否加载续期记录信息</param>
        /// <param name="loadOprLogs">是否加载操作记录信息</param>
        /// <returns>ProductServiceInfo</returns>
        public ProductServiceInfo GetEntity(int rID, bool loadRenewLogs, bool loadOprLogs)
        {
            try
            {
                // The card row is loaded first; the two lists are filled only on request.
                ProductServiceInfo entity = productServiceObj.GetEntity(rID);
                if (loadRenewLogs)
                {
                    // Only Normal renewal logs are loaded, newest first, so reversed renewals are
                    // hidden.
                    entity.RenewLogs = ProductServiceRenewLog.CreateInstance().GetList("ProductService_ID=" + rID.ToString() + " AND Status='" + ((int)Status.Normal).ToString("d") + "'", "RID DESC");
                }
                // When false, OprLogs keeps whatever the entity holds by default.
                if (loadOprLogs)
                {
                    // Operation logs are loaded newest first and include every kind of action.
                    entity.OprLogs = new OprLog().GetList("ProductService_ID=" + rID.ToString(), "RID DESC");
                }

                // The same instance is returned with the requested lists attached.
                return entity;
            }
            catch (Exception ex)
            {
                // Failures in the card load or either list load all surface under GetEntity.
                throw new Exception(CODE_PATH + "ProductService.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据集合DataTable(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
        /// </summary>
        /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
        /// <param name="orderBy">自定义的排序条件SQL语句（不带ORDER BY）</param>
        /// <returns>数据集合DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order text reach the data layer as raw SQL, so they must be built
                // only from values the code controls.
                return productServiceObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取本类实体对象的数据集合DataTable(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
        /// </summary>
        /// <param name="currPage">当前页号(页号从1开始算)</param>
        /// <param name="pageSize">每页尺寸</param>
        /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
        /// <param name="orderBy">自定义的排序条件SQL语句（不带ORDER BY）</param>
        /// <returns>本类实体对象的数据集合DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Pair this with GetDataListCnt on the same filter to size the pager. Example: 45
                // rows at pageSize 10 gives 5 pages.
                return productServiceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定过滤条件的记录行数(数据来源：根据自定义过滤条件读取数据库获得)
        /// </summary>
        /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
        /// <returns>记录总条数，其中异常时返回-1</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Must get the same filter as the paged query, or the count and the pages describe
                // different rows.
                return productServiceObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取本类实体对象列表(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
        /// </summary>
        /// <param name="sqlCondition">自定义过滤条件对象（注意：不带WHERE）</param>
        /// <param name="orderBy">自排序条件语句（注意：不带ORDER BY）</param>
        /// <returns>商品服务信息集合列表</returns>
        public List<ProductServiceInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The whole result is loaded and converted, so a filter that matches every row
                // loads the full table.
                DataTable dtb = productServiceObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据"分页查询"模式获取记录集合列表(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
        /// </summary>
        /// <param name="currPage">当前页号(页号从1开始算)</param>
        /// <param name="pageSize">每页尺寸</param>
        /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
        /// <param name="orderBy">自排序条件语句（注意：不带ORDER BY）</param>
        /// <returns>根据"分页查询"模式获取记录集合列表</returns>
        public List<ProductServiceInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the requested page is converted.
                DataTable dtb = productServiceObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductService.GetList(...):" + ex.Message);
            }
        }

        #endregion

        #region 内部私有方法

        /// <summary>
        /// 转换为实体列表（从“数据源DataTable”转换为“实体列表实例”）
        /// </summary>
        /// <param name="dtb">数据源DataTable</param>
        /// <returns>实体列表实例</returns>
        private List<ProductServiceInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null.
            List<ProductServiceInfo> objList = new List<ProductServiceInfo>();
            ProductServiceInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity per row, so no value carries over from the previous row.
                info = new ProductServiceInfo();
                DataRow dr = dtb.Rows[i];
                // Each column is copied only when it is not DBNull, so a null column leaves the
                // entity's default value. The named columns must exist in the result, or the
                // indexer throws.
                if (dr["RID"] != System.DBNull.Value)
                {
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Consume_ID"] != System.DBNull.Value)
                {
                    // A null Consume_ID leaves 0, which Add treats as a card not tied to a sale.
                    info.Consume_ID = Convert.ToInt32(dr["Consume_ID"]);
                }
                if (dr["Consume_BizNo"] != System.DBNull.Value)
                {
                    info.Consume_BizNo = dr["Consume_BizNo"].ToString();
                }
                if (dr["CardNo"] != System.DBNull.Value)
                {
                    info.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != System.DBNull.Value)
                {
                    info.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != System.DBNull.Value)
                {
                    info.Name = dr["Name"].ToString();
                }
                if (dr["Sex"] != System.DBNull.Value)
                {
                    info.Sex = dr["Sex"].ToString();
                }
                if (dr["MobileNo"] != System.DBNull.Value)
                {
                    info.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["Item_Type"] != System.DBNull.Value)
                {
                    info.Item_Type = dr["Item_Type"].ToString();
                }
                if (dr["Item_Category"] != System.DBNull.Value)
                {
                    info.Item_Category = dr["Item_Category"].ToString();
                }
                if (dr["Item_Code"] != System.DBNull.Value)
                {
                    info.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != System.DBNull.Value)
                {
                    info.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Charges"] != System.DBNull.Value)
                {
                    // Read as decimal, so the amount keeps its exact value.
                    info.Charges = Convert.ToDecimal(dr["Charges"]);
                }
                if (dr["Salesman_Code"] != System.DBNull.Value)
                {
                    info.Salesman_Code = dr["Salesman_Code"].ToString();
                }
                if (dr["Salesman_Name"] != System.DBNull.Value)
                {
                    info.Salesman_Name = dr["Salesman_Name"].ToString();
                }
                if (dr["Service_BeginDate"] != System.DBNull.Value)
                {
                    info.Service_BeginDate = Convert.ToDateTime(dr["Service_BeginDate"]);
                }
                if (dr["Service_EndDate"] != System.DBNull.Value)
                {
                    info.Service_EndDate = Convert.ToDateTime(dr["Service_EndDate"]);
                }
                // A null UID leaves the entity's default; Add and Update skip the UID check when
                // it is empty.
                if (dr["UID"] != System.DBNull.Value)
                {
                    info.UID = dr["UID"].ToString();
                }
                if (dr["Service_Desc"] != System.DBNull.Value)
                {
                    info.Service_Desc = dr["Service_Desc"].ToString();
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    info.Remark = dr["Remark"].ToString();
                }
                if (dr["Register_Date"] != System.DBNull.Value)
                {
                    // A null register date keeps the entity's default DateTime.
                    info.Register_Date = Convert.ToDateTime(dr["Register_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value)
                {
                    info.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value)
                {
                    info.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != System.DBNull.Value)
                {
                    info.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Status"] != System.DBNull.Value)
                {
                    info.Status = dr["Status"].ToString();
                }
                if (dr["Renew_Times"] != System.DBNull.Value)
                {
                    // Renew increments this and RenewCX decrements it, never below zero.
                    info.Renew_Times = Convert.ToInt32(dr["Renew_Times"]);
                }
                if (dr["Renew_Intention"] != System.DBNull.Value)
                {
                    info.Renew_Intention = dr["Renew_Intention"].ToString();
                }
                if (dr["Last_Notify_Times"] != System.DBNull.Value)
                {
                    info.Last_Notify_Times = Convert.ToInt32(dr["Last_Notify_Times"]);
                }
                if (dr["Last_Notify_Date"] != System.DBNull.Value)
                {
                    // Renew stores DateHelper.NULL_DATE rather than a database null, so a reset
                    // card reads back that date here.
                    info.Last_Notify_Date = Convert.ToDateTime(dr["Last_Notify_Date"]);
                }
                if (dr["Last_Notify_OperatorCode"] != System.DBNull.Value)
                {
                    info.Last_Notify_OperatorCode = dr["Last_Notify_OperatorCode"].ToString();
                }
                if (dr["Last_Notify_OperatorName"] != System.DBNull.Value)
                {
                    info.Last_Notify_OperatorName = dr["Last_Notify_OperatorName"].ToString();
                }

                // Added only after every column has been read.
                objList.Add(info);
            }
            // The list keeps the row order of the DataTable.
            return objList;
        }

        #endregion

        //-------------------------------------------------内嵌子类----------------------------------------------

        /// <summary>
        /// 内部子类ProductServiceOprLog
        /// </summary>
        public class OprLog
        {
            #region 公共属性、字段

            /// <summary>
            /// 本类隶属的完整程序集名称
            /// </summary>
            private const string CODE_PATH = "Core.ProductServiceOprLog.";

            /// <summary>
            /// 要操纵的数据访问对象
            /// </summary>
            private PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductServiceOprLog productServiceOprLogObj;
            #endregion

            #region 构造方法
            /// <summary>
            /// 构造方法
            /// </summary>
            public OprLog()
            {
                // Each OprLog instance owns one data-access object and no transaction; callers
                // supply that.
                productServiceOprLogObj = new PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductServiceOprLog();
            }

            #endregion

            #region 公共方法
            /// <summary>
            /// 删除 商品服务操作日志实体            #region 公共方法
            /// <summary>
            /// 添加 商品服务操作日志（使用调用方事务）
            /// </summary>
            public bool Add(ProductServiceOprLogInfo entity, SqlTransaction trans)
            {
                try
                {
                    // No transaction is opened here; the caller's transaction decides whether the
                    // log is committed or rolled back.
                    return productServiceOprLogObj.Insert(entity, trans);
                }
                catch (Exception ex)
                {
                    // Only the message survives into the caller's rollback path.
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.Add(...):" + ex.Message);
                }
            }


            /// </summary>
            /// <param name="rID">记录ID</param>
            /// <param name="errorMsg">返回“错误信息”</param>
            /// <param name="args">可变参数。各方法具体的扩展参数，请各自查看各个方法的说明。</param>
            /// 如果本方法确实不需要可变参数，则此参数可以忽略，不用填写。
            /// <returns>成功：true；失败：false</returns>
            public bool Delete(int rID, out string errorMsg, params object[] args)
            {
                // Delete never fills errorMsg.
                errorMsg = null;
                try
                {
                    // Operation logs can be removed one at a time; the card is left as it is.
                    return productServiceOprLogObj.Delete(rID);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.Delete(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 更改 商品服务操作日志
            /// </summary>
            /// <param name="entity">商品服务操作日志实体</param>
            /// <param name="oldName">旧Operator_Name</param>
            /// <param name="errorMsg">返回“错误信息”</param>
            /// <param name="args">可变参数。各方法具体的扩展参数，请各自查看各个方法的说明。</param>
            /// <returns>成功：true；失败：false</returns>
            public bool Update(ProductServiceOprLogInfo entity, string oldName, out string errorMsg, params object[] args)
            {
                // Stays null unless the name rule rejects the update.
                errorMsg = null;
                try
                {
                    // Operator names must be unique among operation logs, but the check is skipped
                    // while the name is unchanged.
                    if (entity.Operator_Name != oldName && this.ExistsByName(entity.Operator_Name))
                    {
                        // The caller sees false with this message, and nothing is written.
                        errorMsg = "系统中已经存在名称为[" + entity.Operator_Name + "]的产品服务操作日志！";
                        return false;
                    }
                    // Reached only when the name is unchanged or unused.
                    return productServiceOprLogObj.Update(entity);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.Update(...):" + ex.Message);
                }
            }

            /// <summary>
            ///  检查本商品服务操作日志的记录ID是否已经存在
            /// </summary>
            /// <param name="rID">RID</param>
            /// <returns>是否存在 true：存在；false：不存在</returns>
            public bool ExistsByID(int rID)
            {
                try
                {
                    // The ID is passed through as it is.
                    return productServiceOprLogObj.ExistsByID(rID);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.ExistsByID(...):" + ex.Message);
                }
            }

            /// <summary>
            ///  检查本商品服务操作日志的Operator_Name是否已经存在
            /// </summary>
            /// <param name="operator_Name">Operator_Name</param>
            /// <returns>是否存在 true：存在；false：不存在</returns>
            public bool ExistsByName(string operator_Name)
            {
                try
                {
                    // Update calls this only when the operator name has changed.
                    return productServiceOprLogObj.ExistsByName(operator_Name);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.ExistsByName(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取指定ID的本类实例
            /// </summary>
            /// <param name="rID">记录ID</param>
            /// <returns>本类实例</returns>
            public ProductServiceOprLogInfo GetEntity(int rID)
            {
                try
                {
                    // Exceptions from the data layer are wrapped with this class's path.
                    return productServiceOprLogObj.GetEntity(rID);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetEntity(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取数据集合DataTable(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
            /// </summary>
            /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
            /// <param name="orderBy">自定义的排序条件SQL语句（不带ORDER BY）</param>
            /// <returns>数据集合DataTable</returns>
            public DataTable GetDataList(string sqlFilter, string orderBy)
            {
                try
                {
                    // The filter and order text are raw SQL fragments.
                    return productServiceOprLogObj.GetDataList(sqlFilter, orderBy);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataList(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取本类实体对象的数据集合DataTable(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
            /// </summary>
            /// <param name="currPage">当前页号(页号从1开始算)</param>
            /// <param name="pageSize">每页尺寸</param>
            /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
            /// <param name="orderBy">自定义的排序条件SQL语句（不带ORDER BY）</param>
            /// <returns>本类实体对象的数据集合DataTable</returns>
            public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
            {
                try
                {
                    // Use the same filter with GetDataListCnt to size the pager.
                    return productServiceOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataList(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取指定过滤条件的记录行数(数据来源：根据自定义过滤条件读取数据库获得)
            /// </summary>
            /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
            /// <returns>记录总条数，其中异常时返回-1</returns>
            public int GetDataListCnt(string sqlFilter)
            {
                try
                {
                    // The count should use the same filter as the paged list.
                    return productServiceOprLogObj.GetDataListCnt(sqlFilter);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetDataListCnt(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 获取本类实体对象列表(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
            /// </summary>
            /// <param name="sqlFilter">自定义过滤条件对象（注意：不带WHERE）</param>
            /// <param name="orderBy">排序条件语句（注意：不带ORDER BY）</param>
            /// <returns>商品服务操作日志信息实体实例集合列表</returns>
            public List<ProductServiceOprLogInfo> GetList(string sqlFilter, string orderBy)
            {
                try
                {
                    // The full result is loaded; GetEntity uses this method with the card filter
                    // and newest-first order.
                    DataTable dtb = productServiceOprLogObj.GetDataList(sqlFilter, orderBy);
                    return ConvertDataTableToEntityList(dtb);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetList(...):" + ex.Message);
                }
            }

            /// <summary>
            /// 根据"分页查询"模式获取记录集合列表(数据来源：根据自定义过滤条件和排序条件读取数据库获得)
            /// </summary>
            /// <param name="currPage">当前页号(页号从1开始算)</param>
            /// <param name="pageSize">每页尺寸</param>
            /// <param name="sqlFilter">自定义过滤条件的SQL语句（不带WHERE）</param>
            /// <param name="orderBy">自排序条件语句（注意：不带ORDER BY）</param>
            /// <returns>根据"分页查询"模式获取记录集合列表</returns>
            public List<ProductServiceOprLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
            {
                try
                {
                    // Only the requested page is converted.
                    DataTable dtb = productServiceOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                    return ConvertDataTableToEntityList(dtb);
                }
                catch (Exception ex)
                {
                    throw new Exception(CODE_PATH + "ProductServiceOprLog.GetList(...):" + ex.Message);
                }
            }

            #endregion

            #region 内部私有方法
            /// <summary>
            /// 转换为实体列表（从“数据源DataTable”转换为“实体列表实例”）
            /// </summary>
            /// <param name="dtb">数据源DataTable</param>
            /// <returns>实体列表实例</returns>
            private List<ProductServiceOprLogInfo> ConvertDataTableToEntityList(DataTable dtb)
            {
                // An empty table gives an empty list, never null.
                List<ProductServiceOprLogInfo> objList = new List<ProductServiceOprLogInfo>();
                ProductServiceOprLogInfo info = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    // A new entity per row.
                    info = new ProductServiceOprLogInfo();
                    DataRow dr = dtb.Rows[i];
                    // Same rule as for cards: DBNull columns keep the entity's defaults.
                    if (dr["RID"] != System.DBNull.Value)
                    {
                        info.RID = Convert.ToInt32(dr["RID"]);
                    }
                    if (dr["ProductService_ID"] != System.DBNull.Value)
                    {
                        info.ProductService_ID = Convert.ToInt32(dr["ProductService_ID"]);
                    }
                    if (dr["Operator_Code"] != System.DBNull.Value)
                    {
                        info.Operator_Code = dr["Operator_Code"].ToString();
                    }
                    if (dr["Operator_Name"] != System.DBNull.Value)
                    {
                        info.Operator_Name = dr["Operator_Name"].ToString();
                    }
                    if (dr["Opr_Desc"] != System.DBNull.Value)
                    {
                        info.Opr_Desc = dr["Opr_Desc"].ToString();
                    }
                    if (dr["Opr_IP"] != System.DBNull.Value)
                    {
                        info.Opr_IP = dr["Opr_IP"].ToString();
                    }
                    if (dr["Opr_Date"] != System.DBNull.Value)
                    {
                        // A null date leaves the entity's default DateTime.
                        info.Opr_Date = Convert.ToDateTime(dr["Opr_Date"]);
                    }
                    if (dr["Operator_Shop_Code"] != System.DBNull.Value)
                    {
                        info.Operator_Shop_Code = dr["Operator_Shop_Code"].ToString();
                    }
                    if (dr["Operator_Shop_Name"] != System.DBNull.Value)
                    {
                        info.Operator_Shop_Name = dr["Operator_Shop_Name"].ToString();
                    }

                    // Added after all nine columns are read.
                    objList.Add(info);
                }
                // The list keeps the order of the query, newest first when called from GetEntity.
                return objList;
            }
            #endregion
        }

    }
}
