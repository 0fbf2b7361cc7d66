using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;


using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using OperatorType = PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType;

namespace PRINENOR.BizComponents.Member.API
{
    /// <summary>
    /// Static entry point for the membership business layer. Each method builds a business object
    /// from Core.Business for that one call and passes its arguments through unchanged, so no state
    /// is kept between calls. Most methods catch any exception and throw a new plain Exception
    /// whose message is CODE_PATH, the method label and the original message. The original
    /// exception type and stack trace are not kept, so callers can only tell failures apart by
    /// message text.
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Prefix for every wrapped error message. It ends with a dot so that appending "Add(...):"
        /// gives a message such as "PRINENOR.BizComponents.Member.API.Member.Add(...):" followed by
        /// the original message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.BizComponents.Member.API.Member.";

        #region AddMember

        /// <summary>
        /// Adds the member.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="autoCreateMemberID">if set to <c>true</c> [automatic create member ID].</param>
        /// <param name="initialAccountBalance">The initial account balance.</param>
        /// <param name="initialAccountPoints">The initial account points.</param>
        /// <param name="memberID">The member ID.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        public static bool Create(MemberBasicInfo entity, bool autoCreateMemberID, decimal initialAccountBalance, int initialAccountPoints, SystemConfig systemConfig, SystemTicket systemTicket, Dictionary<string, string> extendColAndValues, List<BizEntityExtendColumnInfo> extendColumnMetas, out string memberID, out string errorMsg, params object[] args)
        {
            // Creates a member through the business layer. The member ID and error text come back
            // through the out parameters, and the bool result reports success. Any exception is
            // rethrown as a plain Exception labelled "Add(...)", not "Create", so log searches
            // must use that label.
            try
            {
                // CreateInstance is used here while some other methods call the constructor
                // directly. Both give a fresh business object for this single call.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.Add(entity, autoCreateMemberID, initialAccountBalance, initialAccountPoints, systemConfig, systemTicket, extendColAndValues, extendColumnMetas, out memberID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        #endregion

        #region ConsumePrepare

        /// <summary>
        /// Consumes the prepare.
        /// </summary>
        /// <param name="consumeInfo">The consume info.</param>
        /// <param name="memberInfo">The member info.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool ConsumePrepare(MemberConsumeTransactionInfo consumeInfo, SystemConfig systemConfig, out MemberBasicInfo memberInfo, out string errorMsg)
        {
            // ConsumePrepare and Consume have no try/catch, unlike most methods here. Exceptions
            // from the business layer reach the caller with their original type and stack trace,
            // and without the CODE_PATH prefix.
            PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
            // Looks up the member for a consume transaction and returns it through memberInfo, so
            // the caller can check it before calling Consume.
            return member.ConsumePrepare(consumeInfo, systemConfig, out memberInfo, out errorMsg);
        }

        /// <summary>
        /// Consumes the specified consume info.
        /// </summary>
        /// <param name="consumeInfo">The consume info.</param>
        /// <param name="systemConfig">The system config.</param>
        /// <param name="trans">The trans.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool Consume(MemberConsumeTransactionInfo consumeInfo, SystemConfig systemConfig, SqlTransaction trans, out string errorMsg)
        {
            // Runs inside the caller's SqlTransaction. This method neither commits nor rolls back,
            // so the caller owns the transaction and decides whether the consume is kept.
            PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
            // A false result with errorMsg set means the business layer refused the consume. An
            // exception propagates unwrapped, so the caller must roll back trans in both cases.
            return member.Consume(consumeInfo, systemConfig, trans, out errorMsg);
        }

        #endregion

        #region AddAccountBookItem

        /// <summary>
        /// Adds the account book item.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">1 表示收入；-1 表示支出</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">The operator name.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">The shop name.</param>
        /// <param name="summary">The summary.</param>
        /// <param name="trans">The trans.</param>
        /// <returns></returns>
        public static bool AddAccountBookItem(string memberID, decimal amount, DateTime operateDate, string operatorCode, string operatorName, string shopCode, string shopName, string summary, SystemConfig systemConfig, SqlTransaction trans)
        {
            // Writes one balance ledger entry inside the caller's transaction. Per the existing
            // parameter note, the sign of amount marks income (positive) or expense (negative).
            // The caller commits or rolls back together with the related balance change.
            try
            {
                MemberAccountBook member = new MemberAccountBook();
                return member.Add(memberID, amount, operateDate, operatorCode, operatorName, shopCode, shopName, summary, systemConfig, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddAccountBookItem(...):" + ex.Message);
            }
        }

        #endregion

        #region AddPointBookItem

        /// <summary>
        /// Adds the point book item.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="points">The points.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">The operator name.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">The shop name.</param>
        /// <param name="summary">The summary.</param>
        /// <param name="trans">The trans.</param>
        /// <returns></returns>
        public static bool AddPointBookItem(string memberID, int points, DateTime operateDate, string operatorCode, string operatorName, string shopCode, string shopName, string summary, SystemConfig systemConfig, SqlTransaction trans)
        {
            // Writes one points ledger entry inside the caller's transaction. points is passed
            // through as given, so its sign is what the ledger records.
            try
            {
                MemberPointBook member = new MemberPointBook();
                return member.Add(memberID, points, operateDate, operatorCode, operatorName, shopCode, shopName, summary, systemConfig, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddPointBookItem(...):" + ex.Message);
            }
        }
        #endregion

        #region CheckAccountBalance

        /// <summary>
        /// 检查账户余额的合法性
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="accountBalance">The account balance.</param>
        /// <param name="verificationCode">The verification code.</param>
        /// <returns></returns>
        public static bool CheckAccountBalance(string memberID, decimal accountBalance, string verificationCode, SystemConfig systemConfig)
        {
            // Balance and points checks have no try/catch, so exceptions from MemberAccountGuard
            // reach the caller unwrapped. This overload checks the given balance against the given
            // verification code for the member.
            MemberAccountGuard guard = new MemberAccountGuard();
            return guard.CheckAccountBalance(memberID, accountBalance, verificationCode, systemConfig);
        }

        /// <summary>
        /// Checks the account balance.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="systemConfig">The system config.</param>
        /// <returns></returns>
        public static bool CheckAccountBalance(string memberID, SystemConfig systemConfig)
        {
            // Overload without a balance or code. The guard does the check using only the member
            // ID and the system config.
            MemberAccountGuard guard = new MemberAccountGuard();
            return guard.CheckAccountBalance(memberID, systemConfig);
        }

        #endregion

        #region CheckAccountPoints

        /// <summary>
        /// 检查账户积分的合法性
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="accountPoints">The account points.</param>
        /// <param name="verificationCode">The verification code.</param>
        /// <returns></returns>
        public static bool CheckAccountPoints(string memberID, int accountPoints, string verificationCode, SystemConfig systemConfig)
        {
            // Same pattern as the balance check, for the points value and its verification code.
            MemberAccountGuard guard = new MemberAccountGuard();
            return guard.CheckAccountPoints(memberID, accountPoints, verificationCode, systemConfig);
        }

        /// <summary>
        /// Checks the account points.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="systemConfig">The system config.</param>
        /// <returns></returns>
        public static bool CheckAccountPoints(string memberID, SystemConfig systemConfig)
        {
            // Points check by member ID only. Like the other guard calls it is not wrapped in
            // try/catch.
            MemberAccountGuard guard = new MemberAccountGuard();
            return guard.CheckAccountPoints(memberID, systemConfig);
        }

        #endregion

        #region CheckPassword

        /// <summary>
        /// Checks the password.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public static bool CheckPassword(string memberID, string password)
        {
            // Verifies a plain password through the business layer. The bool result is the answer,
            // and exceptions are rewrapped with the CheckPassword label.
            try
            {
                Core.Business.Member member = new Core.Business.Member();
                return member.CheckPassword(memberID, password);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CheckPassword(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Checks the password by open API.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="MD5EncyrptedPassword">The password.</param>
        /// <returns></returns>
        public static bool CheckPasswordByOpenAPI(string memberID, string MD5EncyrptedPassword)
        {
            // Variant for callers that already send an MD5 hash of the password. The value is
            // forwarded as received, with no hashing done here.
            try
            {
                Core.Business.Member member = new Core.Business.Member();
                return member.CheckPasswordByOpenAPI(memberID, MD5EncyrptedPassword);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CheckPasswordByOpenAPI(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdatePasswordBySelf

        /// <summary>
        /// Updates the password by self.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="newPassword">The new password.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpdatePasswordBySelf(string memberID, string newPassword, out string errorMsg)
        {
            // Self-service reset that takes only the new password. The overload below also takes
            // the old password and passes it to the business layer as well.
            try
            {
                return new Core.Business.Member().UpdatePasswordBySelf(memberID, newPassword, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePasswordBySelf(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the password by self.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="oldPassword">The old password.</param>
        /// <param name="newPassword">The new password.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpdatePasswordBySelf(string memberID, string oldPassword, string newPassword, out string errorMsg)
        {
            // Overload with oldPassword, passed to the business layer together with the new
            // password. Failure is reported through the bool result and errorMsg.
            try
            {
                return new Core.Business.Member().UpdatePasswordBySelf(memberID, oldPassword, newPassword, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePasswordBySelf(...):" + ex.Message);
            }
        }

        #endregion

        #region UpdatePasswordByOperator

        /// <summary>
        /// Updates the password by operator.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="newPassword">The new password.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">The operator name.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">The shop name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpdatePasswordByOperator(string memberID, string newPassword, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out string errorMsg)
        {
            // errorMsg gets a value before the call. The business call overwrites it on every
            // normal return, and on an exception the catch always throws, so the caller never
            // reads this default.
            errorMsg = "";
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Records the operator, shop and date of the change by passing them through. A
                // failure reported by the business layer comes back as false plus errorMsg, not as
                // an exception.
                return member.UpdatePasswordByOperator(memberID, newPassword, operatorCode, operatorName, operateDate, shopCode, shopName, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdatePasswordByOperator(...):" + ex.Message);
            }
        }

        #endregion

        #region UpdateMobileNo

        /// <summary>
        /// Updates the mobile no.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="oldMobileNo">The old mobile no.</param>
        /// <param name="newMobileNo">The new mobile no.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">The operator name.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">The shop name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpdateMobileNo(string memberID, string oldMobileNo, string newMobileNo, string operatorType, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out string errorMsg)
        {
            try
            {
                // Both the old and the new mobile number are passed on. operatorType is a string
                // here; the upgrade methods below fill such a value with the numeric value of an
                // OperatorType member written as text.
                return new Core.Business.Member().UpdateMobileNo(memberID, oldMobileNo, newMobileNo, operatorType, operatorCode, operatorName, operateDate, shopCode, shopName, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateMobileNo(...):" + ex.Message);
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Saves the member's basic info together with its extension columns. oldInfo is forwarded
        /// next to the new entity. args is accepted but never passed on.
        /// </summary>
        public static bool Update(MemberBasicInfo entity, MemberBasicInfo oldInfo, Dictionary<string, string> extendColAndValues, List<BizEntityExtendColumnInfo> extendColumnMetas, string operatorType, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out string errorMsg, params object[] args)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                return member.Update(entity, oldInfo, extendColAndValues, extendColumnMetas, operatorType, operatorCode, operatorName, operateDate, shopCode, shopName, out errorMsg);
            }
            catch (Exception ex)
            {

                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        #endregion

        #region UpdateStatus

        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="oldStatus">The old status.</param>
        /// <param name="newStatus">The new status.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">The operator name.</param>
        /// <param name="operateDate">The operate date.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">The shop name.</param>
        /// <param name="logID">The log ID.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpdateStatus(string memberID, string oldStatus, string newStatus, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, out int logID, out string errorMsg)
        {
            // The defaults of 0 and "" are overwritten by the business call on every normal
            // return. logID receives the ID of the status-change log record that the business
            // layer writes.
            logID = 0;
            errorMsg = "";
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                return member.UpdateStatus(memberID, oldStatus, newStatus, operatorCode, operatorName, operateDate, shopCode, shopName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateStatus(...):" + ex.Message);
            }
        }

        #endregion

        #region Update Account Accumulative Amount

        /// <summary>
        /// Updates the total charge amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="chargeAmount">The charge amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalChargeAmount(string memberID, decimal chargeAmount, SqlTransaction trans)
        {
            try
            {
                // The cumulative-total updaters below all take the caller's SqlTransaction. They
                // should run in the same transaction as the ledger entry or consume that caused
                // them, so the totals roll back with it. This one adds to the charge total.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalChargeAmount(memberID, chargeAmount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalChargeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total consume amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="consumeAmount">The consume amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalConsumeAmount(string memberID, decimal consumeAmount, SqlTransaction trans)
        {
            try
            {
                // Consume total. amount is forwarded unchanged, and the sign it must have is
                // decided by the business layer, not here.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalConsumeAmount(memberID, consumeAmount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total withdraw amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalWithdrawAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Withdraw total, updated inside the caller's transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalWithdrawAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalWithdrawAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total point card charge amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalPointCardChargeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Point-card charge total, updated inside the caller's transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalPointCardChargeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalPointCardChargeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total point card consume amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalPointCardConsumeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Point-card consume total, updated inside the caller's transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalPointCardConsumeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalPointCardConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total be donated amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalBeDonatedAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Total of amounts donated to this member, updated inside the caller's
                // transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalBeDonatedAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalBeDonatedAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total donated consume amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalDonatedConsumeAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Total consumed out of donated funds, updated inside the caller's transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalDonatedConsumeAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalDonatedConsumeAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total order amount.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalOrderAmount(string memberID, decimal amount, SqlTransaction trans)
        {
            try
            {
                // Order amount total. The matching order count is updated separately by
                // UpdateTotalOrderCount.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalOrderAmount(memberID, amount, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalOrderAmount(...):" + ex.Message);
            }
        }
        #endregion

        #region Update Account Accumulative Count

        /// <summary>
        /// Updates the total order count.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="count">The count.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalOrderCount(string memberID, int count, SqlTransaction trans)
        {
            try
            {
                // The count updaters match the amount updaters above. A caller recording one order
                // normally updates both the order amount and the order count in the same
                // transaction.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateTotalOrderCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalOrderCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total charge count.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="count">The count.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalChargeCount(string memberID, int count, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Charge count, updated inside the caller's transaction.
                return member.UpdateTotalChargeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalChargeCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total consume count.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="count">The count.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalConsumeCount(string memberID, int count, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Consume count, updated inside the caller's transaction.
                return member.UpdateTotalConsumeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalConsumeCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the total point card charge count.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="count">The count.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateTotalPointCardChargeCount(string memberID, int count, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Point-card charge count, updated inside the caller's transaction.
                return member.UpdateTotalPointCardChargeCount(memberID, count, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateTotalPointCardChargeCount(...):" + ex.Message);
            }
        }
        #endregion

        #region Update Date

        /// <summary>
        /// Updates the last login date.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="lastLoginDate">The last login date.</param>
        /// <returns></returns>
        public static bool UpdateLastLoginDate(string memberID, DateTime lastLoginDate)
        {
            try
            {
                // Unlike the charge and consume dates, the login date takes no SqlTransaction, so
                // it is written on its own.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.UpdateLastLoginDate(memberID, lastLoginDate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateLastLoginDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the last charge date.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="lastChargeDate">The last charge date.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateLastChargeDate(string memberID, DateTime lastChargeDate, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Last charge date, written inside the caller's transaction so it stays consistent
                // with the charge.
                return member.UpdateLastChargeDate(memberID, lastChargeDate, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateLastChargeDate(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Updates the last consume date.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="lastConsumeDate">The last consume date.</param>
        /// <param name="trans">The transaction.</param>
        /// <returns></returns>
        public static bool UpdateLastConsumeDate(string memberID, DateTime lastConsumeDate, SqlTransaction trans)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Last consume date, written inside the caller's transaction.
                return member.UpdateLastConsumeDate(memberID, lastConsumeDate, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateLastConsumeDate(...):" + ex.Message);
            }
        }

        #endregion

        #region Upgrade

        /// <summary>
        /// Upgrades the test.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="canUpgrdeToLevelCode">The can upgrde to level code.</param>
        /// <param name="canUpgrdeToLevelName">The can upgrde to level name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpgradeTest(string memberID, out string canUpgrdeToLevelCode, out string canUpgrdeToLevelName, out string errorMsg)
        {
            // UpgradeTest only reports which level the member could move up to. Its name suggests
            // a check only; this wrapper itself writes nothing. When no upgrade is possible the
            // level code and name may stay null.
            canUpgrdeToLevelCode = null;
            canUpgrdeToLevelName = null;
            errorMsg = null;

            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // The result and all three out values come from the business layer.
                return member.UpgradeTest(memberID, out canUpgrdeToLevelCode, out canUpgrdeToLevelName, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpgradeTest(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Upgrades the member.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="upgradeToLevelCode">The upgrade to level code.</param>
        /// <param name="upgradeToLevelName">The upgrade to level name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool Upgrade(string memberID, string operatorType, string operatorCode, string operatorName, string shopCode, string shopName, out string upgradeToLevelCode, out string upgradeToLevelName, out int logID, out string errorMsg)
        {
            // Performs the upgrade and writes a level-change log entry. Its ID comes back in logID
            // and can be read later with GetMemberLevelChangedLogEntity.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            errorMsg = null;
            logID = 0;
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // operatorType is a string holding the number of an OperatorType value. The two
                // wrappers below build it with Convert.ToString((int)…), for example "3" if that
                // member's value were 3.
                return member.Upgrade(memberID, operatorType, operatorCode, operatorName, shopCode, shopName, out upgradeToLevelCode, out upgradeToLevelName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Upgrade(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Upgrades the member by the member himself.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="upgradeToLevelCode">The upgrade to level code.</param>
        /// <param name="upgradeToLevelName">The upgrade to level name.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpgradeBySelf(string memberID, out string upgradeToLevelCode, out string upgradeToLevelName, out int logID, out string errorMsg)
        {
            // Upgrade started by the member: the operator and shop fields are sent as empty
            // strings.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            errorMsg = null;
            logID = 0;
            try
            {
                // Calls the public Upgrade above, so a failure is wrapped twice. The message then
                // starts with the "UpgradeBySelf(...)" label followed by the "Upgrade(...)" label.
                return Upgrade(memberID, Convert.ToString((int)OperatorType.Member), string.Empty, string.Empty, string.Empty, string.Empty, out upgradeToLevelCode, out upgradeToLevelName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpgradeBySelf(...):" + ex.Message);
            }
        }

        #endregion

        #region Upgrade

        /// <summary>
        /// Upgrades the by shop operator.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="operatorCode">The operator code.</param>
        /// <param name="operatorName">Name of the operator.</param>
        /// <param name="shopCode">The shop code.</param>
        /// <param name="shopName">Name of the shop.</param>
        /// <param name="upgradeToLevelCode">The upgrade to level code.</param>
        /// <param name="upgradeToLevelName">Name of the upgrade to level.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool UpgradeByShopOperator(string memberID, string operatorCode, string operatorName, string shopCode, string shopName, out string upgradeToLevelCode, out string upgradeToLevelName, out int logID, out string errorMsg)
        {
            // Upgrade done by shop staff. The operator and shop identities are recorded, and
            // operatorType is fixed to the shop-operator value.
            upgradeToLevelCode = null;
            upgradeToLevelName = null;
            logID = 0;
            errorMsg = null;

            try
            {
                // A failure here is also wrapped twice, once by Upgrade and once by this method.
                return Upgrade(memberID, Convert.ToString((int)OperatorType.Shop), operatorCode, operatorName, shopCode, shopName, out upgradeToLevelCode, out upgradeToLevelName, out logID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpgradeByShopOperator(...):" + ex.Message);
            }
        }
        #endregion

        #region Exists

        /// <summary>
        /// Existses the member by card no.
        /// </summary>
        /// <param name="cardNo">The card no.</param>
        /// <returns></returns>
        public static bool ExistsByCardNo(string cardNo)
        {
            try
            {
                // Used to check that a card number is not yet in use, for example before calling
                // Create.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.ExistsByCardNo(cardNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByCardNo(...):" + ex.Message);
            }
        }
        #endregion

        #region Exists

        /// <summary>
        /// Existses the member by mobile no.
        /// </summary>
        /// <param name="mobileNo">The mobile no.</param>
        /// <returns></returns>
        public static bool ExistsByMobileNo(string mobileNo)
        {
            try
            {
                // Used to check that a mobile number is not yet in use, for example before calling
                // UpdateMobileNo.
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.ExistsByMobileNo(mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByMobileNo(...):" + ex.Message);
            }
        }
        #endregion

        #region Exists

        /// <summary>
        /// Existses the by ID card no.
        /// </summary>
        /// <param name="IDCardNo">The ID card no.</param>
        /// <returns></returns>
        public static bool ExistsByIDCardNo(string IDCardNo)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                return member.ExistsByIDCardNo(IDCardNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByIDCardNo(...):" + ex.Message);
            }
        }
        #endregion

        #region GetWalletAccountBalance

        /// <summary>
        /// Gets the wallet account balance.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <returns></returns>
        public static decimal GetWalletAccountBalance(string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Reads the current wallet balance without a transaction, so a value read during
                // another caller's open transaction reflects whatever the database isolation level
                // allows.
                return member.GetWalletAccountBalance(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetWalletAccountBalance(...):" + ex.Message);
            }
        }
        #endregion

        #region GetEntity

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <returns></returns>
        public static MemberBasicInfo GetEntity(string memberID)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // GetEntity without a transaction. Whether a missing member gives null is decided
                // by the business layer.
                return member.GetEntity(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <param name="trans">The trans.</param>
        /// <returns></returns>
        public static MemberBasicInfo GetEntity(string memberID, SqlTransaction trans)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Overload that reads within the caller's transaction. Use it when the row was
                // just changed in that transaction and the change must be visible before commit.
                return member.GetEntity(memberID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the entity by card no.
        /// </summary>
        /// <param name="cardNo">The card no.</param>
        /// <returns></returns>
        public static MemberBasicInfo GetEntityByCardNo(string cardNo)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                return member.GetEntityByCardNo(cardNo);
            }
            catch (Exception ex)
            {
                // The error label here is "GetEntity(...)", not the name of this method.
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the entity by mobile no.
        /// </summary>
        /// <param name="mobileNo">The mobile no.</param>
        /// <returns></returns>
        public static MemberBasicInfo GetEntityByMobileNo(string mobileNo)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                return member.GetEntityByMobileNo(mobileNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntityByMobileNo(...):" + ex.Message);
            }
        }
        #endregion

        #region GetStatus

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <returns></returns>
        public static string GetStatus(string memberID)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Returns the status as a string, the same form UpdateStatus takes for oldStatus
                // and newStatus.
                return member.GetStatus(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetStatus(...):" + ex.Message);
            }
        }

        #endregion

        #region DataList

        /// <summary>
        /// Gets the data list.
        /// </summary>
        /// <param name="sqlFilter">The part of sql statement.</param>
        /// <param name="orderBy">The specified column and sorting pattern.(e.g 'UpdateDate DESC')</param>
        /// <returns></returns>
        public static DataTable GetMemberDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through as raw SQL fragments. orderBy takes a
                // form such as "UpdateDate DESC", and the caller is responsible for their content.
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                return member.GetMemberDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the data list.
        /// </summary>
        /// <param name="topNum">The recordset count which will be got.</param>
        /// <param name="sqlFilter">The part of sql statement.</param>
        /// <param name="orderBy">The specified column and sorting pattern.(e.g 'UpdateDate DESC')</param>
        /// <returns>datatable</returns>
        public static DataTable GetMemberDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // topNum limits how many rows come back, for example 10 for the first ten rows in
                // orderBy order.
                return member.GetMemberDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the data list.
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sqlFilter">The part of sql statement.</param>
        /// <param name="orderBy">The specified column and sorting pattern.(e.g 'UpdateDate DESC')</param>
        /// <returns></returns>
        public static DataTable GetMemberDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Paged overload. Use GetMemberDataListCnt with the same sqlFilter to get the
                // total row count and so the page count, for example 95 rows with pageSize 20
                // gives 5 pages.
                return member.GetMemberDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region DataList Count

        /// <summary>
        /// Counts the qualified records in database table.
        /// </summary>
        /// <param name="sqlFilter">The part of sql statement.(e.g where status=1)</param>
        /// <returns>recordset's count</returns>
        public static int GetMemberDataListCnt(string sqlFilter)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // The error label is "GetDataListCnt(...)".
                return member.GetMemberDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 对满足条件的记录获取账户余额的总额

        /// <summary>
        /// 对满足条件的记录获取账户余额的总额
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="totalAccountBalance">总账户余额</param>
        public static void GetTotalAccountBalance(string sqlFilter, out decimal totalAccountBalance)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // totalAccountBalance is assigned by the business call. It is the sum of account
                // balances over the members that match sqlFilter.
                member.GetTotalAccountBalance(sqlFilter, out totalAccountBalance);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalAccountBalance(...):" + ex.Message);
            }
        }
        #endregion

        #region GetList

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <param name="sqlCondition">The SQL condition.</param>
        /// <returns></returns>
        public static List<MemberBasicInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Same filtering as GetMemberDataList, but the rows come back as MemberBasicInfo
                // entities instead of a DataTable.
                return member.GetList(sqlCondition, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="sqlFilter">The sql filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns></returns>
        public static List<MemberBasicInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                return member.GetList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region Convert

        /// <summary>
        /// Converts the data table to entities.
        /// </summary>
        /// <param name="dtb">The DTB.</param>
        /// <returns></returns>
        public static List<MemberBasicInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Converts rows from the DataTable list methods into entities, using the business
                // layer's own column mapping.
                return member.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Converts the data row to entity.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public static MemberBasicInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                Core.Business.Member member = Core.Business.Member.CreateInstance();
                return member.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
        #region Member Consume
        #region GetConsumeDataList

        /// <summary>
        /// Gets the member consume list.
        /// </summary>
        /// <param name="currPage">The curr page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="memberID">The member ID.</param>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="orderBy">The order by.</param>
        /// <returns></returns>
        public static DataTable GetConsumeDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Consume history for one member, paged. Pair it with GetConsumeDataListCnt, which
                // takes the same filter and member ID in the reverse argument order (sqlFilter
                // first).
                return member.GetConsumeDataList(currPage, pageSize, memberID, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeDataList(...):" + ex.Message);
            }
        }


        #endregion

        #region GetConsumeDataListCnt

        /// <summary>
        /// Gets the consume data list count.
        /// </summary>
        /// <param name="sqlFilter">The SQL filter.</param>
        /// <param name="memberID">The member ID.</param>
        /// <returns></returns>
        public static int GetConsumeDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Takes sqlFilter first and memberID second, the reverse of the list method's
                // order.
                return member.GetConsumeDataListCnt(sqlFilter, memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region GetTotalConsumeAmount

        /// <summary>
        /// 对满足条件的记录进行会员账户当期消费累加
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="totalConsumeAmount">会员账户当期消费累加金额</param>
        public static void GetTotalConsumeAmount(string sqlFilter, string memberID, out decimal totalConsumeAmount, out decimal totalPayAmount, out decimal totalDiscountAmount)
        {
            // The three totals start at zero and are then overwritten by the business call. On an
            // exception the catch always throws, so the caller never sees these zeros.
            totalConsumeAmount = 0.0M;
            totalPayAmount = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Returns three sums over the matching consume records: consume amount, paid
                // amount and discount amount.
                member.GetTotalConsumeAmount(sqlFilter, memberID, out totalConsumeAmount, out totalPayAmount, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalConsumeAmount(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region GetConsumeTransactionInfo

        /// <summary>
        /// Gets the consume transaction info.
        /// </summary>
        /// <param name="bizNo">The biz no.</param>
        /// <param name="loadItems">if set to <c>true</c> [load items].</param>
        /// <returns></returns>
        public static MemberConsumeTransactionInfo GetConsumeTransactionInfo(string bizNo, bool loadItems)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Finds a consume transaction by its business number. loadItems = false skips
                // loading its line items.
                return member.GetConsumeTransactionInfo(bizNo, loadItems);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeTransactionInfo(...):" + ex.Message);
            }
        }
        #endregion

        #region MemberConsumeItem

        #region GetConsumeItemDataList

        /// <summary>
        /// 获取会员消费明细数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">一页大小</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>数据列表</returns>
        public static DataTable GetConsumeItemDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Paged consume line items for one member. Unlike GetConsumeDataList this returns
                // line items, not whole transactions.
                return member.GetConsumeItemDataList(currPage, pageSize, memberID, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeItemDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetConsumeItemDataListCnt

        /// <summary>
        /// 获取会员消费明细数据量
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>数据量</returns>
        public static int GetConsumeItemDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                // Count that matches GetConsumeItemDataList, for working out the number of pages.
                return member.GetConsumeItemDataListCnt(sqlFilter, memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeItemDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region GetConsumeItemTotalCharges

        /// <summary>
        /// 对满足条件的记录进行会员消费明细金额累加
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="totalCharges">金额累加的结果数</param>
        public static void GetConsumeItemTotalCharges(string sqlFilter, string memberID, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            // Both sums start at zero and are overwritten by the business call.
            totalCharges = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();
                member.GetConsumeItemTotalCharges(sqlFilter, memberID, out totalCharges, out totalDiscountAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetConsumeItemTotalCharges(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region MemberAccountBook
        #region GetAccountBookDataList

        /// <summary>
        /// 获取会员账户明细数据集合
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">一页大小</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>会员账户明细数据集合</returns>
        public static DataTable GetAccountBookDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Paged balance-ledger entries, that is the rows written by AddAccountBookItem.
                return member.GetAccountBookDataList(currPage, pageSize, memberID, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAccountBookDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetAccountBookDataListCnt

        /// <summary>
        /// 获取会员账户明细数据总量
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员账户明细数据总量</returns>
        public static int GetAccountBookDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Balance-ledger count. Its sqlFilter and memberID must match those given to the
                // list call for the page count to be right.
                return member.GetAccountBookDataListCnt(sqlFilter, memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAccountBookDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region MemberPointBook
        #region GetPointBookDataList

        /// <summary>
        /// 获取会员积分明细数据集合
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">一页大小</param>
        /// <param name="memberID">会员ID</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>会员积分明细数据集合</returns>
        public static DataTable GetPointBookDataList(int currPage, int pageSize, string memberID, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Paged points-ledger entries, that is the rows written by AddPointBookItem.
                return member.GetPointBookDataList(currPage, pageSize, memberID, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetPointBookDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetPointBookDataListCnt

        /// <summary>
        /// 获取会员积分明细数据总量
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员积分明细数据总量</returns>
        public static int GetPointBookDataListCnt(string sqlFilter, string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = Core.Business.Member.CreateInstance();
                // Points-ledger count. Its filter must match that of the list call.
                return member.GetPointBookDataListCnt(sqlFilter, memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetPointBookDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region 扩展字段

        /// <summary>
        /// Gets the extend columns.
        /// </summary>
        /// <returns></returns>
        public static List<BizEntityExtendColumnInfo> GetExtendColumns()
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Returns the metadata of the extension columns. These are the extendColumnMetas
                // values that Create and Update expect alongside extendColAndValues.
                return member.GetExtendColumns();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetExtendColumns(...):" + ex.Message);
            }
        }
        #endregion

        #region 最后一次登录信息

        /// <summary>
        /// 获取会员最近的登录信息记录
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员登录记录实体</returns>
        public static MemberLoginLogInfo GetLastLoginInfo(string memberID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.Member member = PRINENOR.BizComponents.Member.Core.Business.Member.CreateInstance();
                // Returns the most recent login log record for the member, as opposed to the date
                // that UpdateLastLoginDate stores on the member.
                return member.GetLastLoginInfo(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetLastLoginInfo(...):" + ex.Message);
            }
        }
        #endregion

        #region 登录记录

        /// <summary>
        /// Adds the login log.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public static bool AddLoginLog(MemberLoginLogInfo entity, out string errorMsg)
        {
            try
            {
                // MemberLoginLog is called statically, so no instance is created. Writing a login
                // log does not update the member's last login date; call UpdateLastLoginDate
                // separately for that.
                return MemberLoginLog.Add(entity, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddLoginLog(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员登录记录数据集合
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>会员登录记录数据集合</returns>
        public static DataTable GetLoginLogDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The error label here is "MemberLoginLog.GetLoginLogDataList(...)".
                return MemberLoginLog.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetLoginLogDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员登录记录数据集合
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">一页大小</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>会员登录记录数据集合</returns>
        public static DataTable GetLoginLogDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged login-log rows. Use GetLoginLogDataListCnt with the same filter to get the
                // total count.
                return MemberLoginLog.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetLoginLogDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员登录记录数据总量
        /// </summary>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <returns>会员登录记录数据总量</returns>
        public static int GetLoginLogDataListCnt(string sqlFilter)
        {
            try
            {
                // Login-log count for the given filter.
                return MemberLoginLog.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberLoginLog.GetLoginLogDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 会员关系

        /// <summary>
        /// Gets the member relationship info.
        /// </summary>
        /// <param name="memberID">The member ID.</param>
        /// <returns></returns>
        public static MemberRelationshipInfo GetMemberRelationshipInfo(string memberID)
        {
            try
            {
                MemberRelationship bll = new MemberRelationship();
                // Reads the relationship record for the member.
                return bll.GetEntity(memberID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberRelationshipInfo(...):" + ex.Message);
            }
        }
        #endregion

        #region 会员等级变更日志

        /// <summary>
        /// 根据主键标识获取会员等级变更日志信息
        /// </summary>
        /// <param name="rID">主键标识</param>
        /// <returns>会员等级变更日志信息实体</returns>
        public static MemberLevelChangeLogInfo GetMemberLevelChangedLogEntity(int rID)
        {
            try
            {
                MemberLevelChangeLog bll = new MemberLevelChangeLog();
                // rID is the log key, for example the logID returned by Upgrade.
                return bll.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberLevelChangeLogInfo(...):" + ex.Message);
            }
        }
        #endregion

        #region 会员修改历史

        /// <summary>
        /// 根据主键标识获取会员修改历史信息
        /// </summary>
        /// <param name="rID">主键标识</param>
        /// <returns>会员修改历史信息实体</returns>
        public static MemberKeyInfoHistoryInfo GetMemberKeyInfoHistoryEntity(int rID)
        {
            try
            {
                MemberKeyInfoHistory bll = new MemberKeyInfoHistory();
                // Reads one history record by its key.
                return bll.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetMemberKeyInfoHistoryEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 会员地址

        /// <summary>
        /// 添加会员地址
        /// </summary>
        /// <param name="entity">会员地址的实体</param>
        /// <param name="errorMsg">错误说明</param>
        /// <returns>是否成功</returns>
        public static bool AddShippingAddress(MemberShippingAddressInfo entity, out string errorMsg)
        {
            try
            {
                // Adds a shipping address. Failure is reported through false plus errorMsg.
                MemberShippingAddress bll = new MemberShippingAddress();
                return bll.Add(entity, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AddShippingAddress(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除会员地址信息
        /// </summary>
        /// <param name="rID">会员ID标识</param>
        /// <param name="errorMsg">错误说明</param>
        /// <returns>是否删除成功</returns>
        public static bool DeleteShippingAddress(int rID, out string errorMsg)
        {
            try
            {
                MemberShippingAddress bll = new MemberShippingAddress();
                // rID is the address record key. Per the business layer, a refused delete gives
                // false plus errorMsg.
                return bll.Delete(rID, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DeleteShippingAddress(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员地址信息
        /// </summary>
        /// <param name="entity">会员地址信息实体</param>
        /// <param name="errorMsg">错误说明</param>
        /// <returns>是否更新成功</returns>
        public static bool UpdateShippingAddress(MemberShippingAddressInfo entity, out string errorMsg)
        {
            try
            {
                MemberShippingAddress bll = new MemberShippingAddress();
                // The entity must carry the key of an existing address for the update to find it.
                return bll.Update(entity, out errorMsg);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "UpdateShippingAddress(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据地址ID获取会员地址信息
        /// </summary>
        /// <param name="addrID">地址ID</param>
        /// <returns>会员地址信息实体</returns>
        public static MemberShippingAddressInfo GetShippingAddressEntity(int addrID)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress bll = new PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress();
                // Reads one shipping address by its ID.
                return bll.GetEntity(addrID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShippingAddressEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员地址数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>数据集合</returns>
        public static DataTable GetShippingAddressDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress bll = new PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress();
                // The error label here is "GetAccountBookDataList(...)", not the name of this
                // method.
                return bll.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetAccountBookDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员地址数据集合总量
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns>数据集合总量</returns>
        public static int GetShippingAddressDataListCnt(string sqlFilter)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress bll = new PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress();
                // Count that matches GetShippingAddressDataList for the same filter.
                return bll.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShippingAddressDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取会员地址实体列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序说明</param>
        /// <returns>数据集合</returns>
        public static List<MemberShippingAddressInfo> GetShippingAddressList(string sqlFilter, string orderBy)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress bll = new PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress();
                // Unpaged list of shipping address entities for the filter, sorted by orderBy.
                return bll.GetList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetShippingAddressList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Converts the data row to entity.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public static MemberShippingAddressInfo ConvertShippingAddressDataRowToEntity(DataRow row)
        {
            try
            {
                PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress bll = new PRINENOR.BizComponents.Member.Core.Business.MemberShippingAddress();
                // Converts one shipping address row to an entity, using the address business
                // class's column mapping.
                return bll.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertShippingAddressDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
