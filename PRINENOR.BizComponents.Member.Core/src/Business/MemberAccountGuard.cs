/*
 * Recomputes a member's stored balance and points from the newest rows of the balance and points
 * ledgers. It writes both values, both check codes and two history rows in one transaction. The
 * check-code builders join the member ID, the formatted value and a configured key with "|" and
 * pass that string to SecurityHelper with the SHA256bit provider. The check methods rebuild a code
 * the same way and compare it with a given or stored one, so they only agree with a code made from
 * the same member ID, value formatting and key. The update wrappers forward to the data-access
 * object with the caller's transaction and rewrap errors with the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// 会员账户箱子处理
    /// </summary>
    public class MemberAccountGuard
    {
        #region 变量定义

        /// <summary>
        /// Prefix for the messages of rethrown exceptions, so a caller can tell which class raised
        /// them.
        /// </summary>
        private const string CODE_PATH = "Core.MemberAccountGuard.";
        /// <summary>
        /// Data-access object shared by every method here; it carries the balance, points and
        /// check-code updates.
        /// </summary>
        private DataAccess.MemberAccountGuard memberAccountGuardObj;

        #endregion


        #region 构造函数

        public MemberAccountGuard()
        {
            // Created in the constructor so every method can use the field without a null check.
            this.memberAccountGuardObj = new DataAccess.MemberAccountGuard();
        }
        #endregion


        #region 账户余额修正方法

        /// <summary>
        /// 会员账户修正
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="operatorCode">操作人编码</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="shopName">门店名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>成功或失败</returns>
        /// <param name="args">扩展参数</param>
        /// <param name="systemConfig">系统配置对象</param>
        public bool MemberAccountCorrect(string memberID
            , string operatorCode, string operatorName, DateTime operateDate
            , string shopCode, string shopName
            , SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg is filled only for the two refusals below, a missing member and a lost
            // member; every other failure surfaces as an exception, not as false.
            errorMsg = null;

            #region 简要说明
            //（1）账户余额以余额流水账中最后一条记录的余额作为修正值，没有流水账数据则修正为零；
            //（2）账户积分以积分流水账中最后一条记录的积分作为修正值，没有流水账数据则修正为零；
            //（3）在同一事务中更新余额、积分及其校验码，并记录关键信息变更历史。
            #endregion

            try
            {
                Member memberObj = new Member();
                // This read runs outside the transaction opened below, so the old values logged
                // are those seen before it began.
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo entity = memberObj.GetEntity(memberID);
                // Both a null entity and an entity with an empty MemberID are treated as no such
                // member.
                if (entity == null || string.IsNullOrEmpty(entity.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除!";
                    return false;
                }

                //检测账户是否已经挂失
                string memberStatus = entity.Status;
                // A lost member is refused with a message, not an exception, so the caller can
                // show errorMsg.
                if (memberStatus == MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能对其账户进行修正！";
                    return false;
                }

                //具体的修正在这里进行操作
                //（1）获取账户余额
                decimal accountBalance = entity.Account_Balance;
                // The current values are kept only to fill Old_Value in the history rows; they
                // play no part in computing the new values.
                int accountPoints = entity.Account_Points;

                //（2）查找出会员余额、积分等流水账数据的记录
                decimal newAccountBalance = 0.0M;
                // Zero stays as the result when a ledger has no rows, e.g. a member with no point
                // history ends with 0 points.
                int newAccountPoints = 0;

                //（3）以流水账数据中的账户余额为准，没有流水账数据则为零
                DataTable dtbAccountBook = memberObj.GetAccountBookDataList(1, 1, memberID, "", "RID DESC");
                // Page 1 with page size 1, ordered "RID DESC", returns only the newest ledger row.
                // Example: rows with RID 7 (After_Amount 80.00) and RID 9 (After_Amount 120.50)
                // give 120.50, whatever the stored balance was.
                if (dtbAccountBook != null && dtbAccountBook.Rows.Count > 0)
                {
                    // Convert.ToDecimal throws on a DBNull After_Amount, and the outer catch wraps
                    // it; nothing has been written at that point.
                    newAccountBalance = Convert.ToDecimal(dtbAccountBook.Rows[0]["After_Amount"]);
                }

                //（4）以积分流水账数据中的账户积分为准，没有流水账数据则为零
                DataTable dtbPointBook = memberObj.GetPointBookDataList(1, 1, memberID, "", "RID DESC");
                if (dtbPointBook != null && dtbPointBook.Rows.Count > 0)
                {
                    // Convert.ToInt32 rounds a fractional value to the nearest integer, with
                    // halves going to the even one, rather than truncating it.
                    newAccountPoints = Convert.ToInt32(dtbPointBook.Rows[0]["After_Quantity"]);
                }

                // Balance, points, both check codes and both history rows are written in one
                // transaction, so either all of them change or none do.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        // BeginTrans must run before trans.Transaction is handed to any update,
                        // because every write below uses that same transaction.
                        trans.BeginTrans();

                        //（1）修正账户余额
                        if (!this.memberAccountGuardObj.UpdateAccountBalanceToCorrect(memberID, newAccountBalance, trans.Transaction))
                        {
                            // Throwing rather than returning false sends control to the catch
                            // below, which rolls back before the failure is reported.
                            throw new Exception("修正账户余额失败！");
                        }

                        //生成新的余额校验码
                        string accountBalanceVerificationCode = CreateAccountBalanceVerificationCode(memberID, newAccountBalance, systemConfig);
                        // The new code is built from newAccountBalance, the value just written, so
                        // the stored balance and its code agree with each other.
                        if (!this.memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, accountBalanceVerificationCode, trans.Transaction))
                        {
                            throw new Exception("修正账户余额失败！");
                        }

                        //记录一条账户余额变化的历史记录
                        PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo info = new PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo();
                        // The history row keeps old and new values as text, balances with two
                        // decimals ("F2"), points as whole numbers.
                        info.Info_Type = MemberKeyInfoType.MemberAccountBalance.ToString("d");
                        // A history row is written even when the value does not change, e.g. 50.00
                        // to 50.00.
                        info.MemberID = memberID;
                        // Example of the F2 format: 118 becomes "118.00" and 120.5 becomes
                        // "120.50".
                        info.Old_Value = accountBalance.ToString("F2");
                        info.New_Value = newAccountBalance.ToString("F2");
                        info.Operate_Date = operateDate;
                        info.Operator_Code = operatorCode;
                        info.Operator_Name = operatorName;
                        info.Shop_Code = shopCode;
                        info.Shop_Name = shopName;
                        info.Remark = "账户余额修正";
                        int rid = 0;
                        // A fresh history data-access object writes the row through the same
                        // transaction; a false result aborts the whole correction.
                        if (!new DataAccess.MemberKeyInfoHistory().Insert(info, trans.Transaction, out rid))
                        {
                            throw new Exception("记录账户余额变更日志失败！");
                        }

                        //（2）修正账户积分
                        if (!this.memberAccountGuardObj.UpdateAccountPointsToCorrect(memberID, newAccountPoints, trans.Transaction))
                        {
                            // The points steps run after the balance steps, so a failure here also
                            // rolls back the balance update already made.
                            throw new Exception("修正账户积分失败！");
                        }

                        //修正账户积分校验码
                        string newAccountPointsVerificationCode = CreateAccountPointsVerificationCode(memberID, newAccountPoints, systemConfig);
                        // The points code is built from newAccountPoints, e.g. 300 gives the plain
                        // string "M001|300|" followed by the configured key.
                        if (!this.memberAccountGuardObj.UpdateAccountPointsVerificationCode(memberID, newAccountPointsVerificationCode, trans.Transaction))
                        {
                            throw new Exception("修正账户积分失败！");
                        }

                        //记录一条账户积分变化的历史记录
                        info = new PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo();
                        // A new entity is used for the points row, so no field set for the balance
                        // row carries over.
                        info.Info_Type = MemberKeyInfoType.MemberAccountPoints.ToString("d");
                        info.MemberID = memberID;
                        info.Old_Value = accountPoints.ToString();
                        info.New_Value = newAccountPoints.ToString();
                        info.Operate_Date = operateDate;
                        info.Operator_Code = operatorCode;
                        info.Operator_Name = operatorName;
                        info.Shop_Code = shopCode;
                        info.Shop_Name = shopName;
                        info.Remark = "账户积分修正";
                        if (!new DataAccess.MemberKeyInfoHistory().Insert(info, trans.Transaction, out rid))
                        {
                            throw new Exception("记录账户积分变更日志失败！");
                        }

                        // Complete is called before returning; any exception above skips it and
                        // rolls back instead.
                        trans.Complete();
                        // The finally block below still runs after this return.
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rollback runs for any exception in the block, including false results
                        // turned into exceptions above; the rethrow then reaches the outer catch.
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
                // Errors are wrapped with the class path prefix; the message carries the inner
                // message only.
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):"
                    + ex.Message);
            }
        }

        #endregion

        #region 账户余额变动控制方法


        #region 余额校验码方法

        /// <summary>
        /// 生成账户余额的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountBalance">原账户余额</param>
        /// <param name="systemConfig">系统配置对象</param>
        public string CreateAccountBalanceVerificationCode(string memberID, decimal accountBalance, SystemConfig systemConfig)
        {
            //新的账户余额信息
            string plain = memberID + "|" + accountBalance.ToString("F2") + "|" + systemConfig.BizConfigInfo.MemberAccountVerificationKey;
            // Example: member "M001" with balance 12.5 gives "M001|12.50|" followed by the key, so
            // 12.5 and 12.50 yield the same plain string. F2 uses the current culture's decimal
            // separator, so a culture with a comma separator builds a different string for the
            // same value.
            string verificationCode = SecurityHelper.Encrypt(plain, CryptProvider.SHA256bit);

            return verificationCode;
        }


        /// <summary>
        /// 生成账户积分的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountPoints">原账户积分</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns></returns>
        public string CreateAccountPointsVerificationCode(string memberID, int accountPoints, SystemConfig systemConfig)
        {
            //新的账户积分信息
            string plain = memberID + "|" + accountPoints.ToString() + "|" + systemConfig.BizConfigInfo.MemberAccountVerificationKey;
            // Points use a plain ToString, so no decimal places are added: 300 gives "M001|300|"
            // followed by the key.
            string verificationCode = SecurityHelper.Encrypt(plain, CryptProvider.SHA256bit);

            return verificationCode;
        }


        /// <summary>
        /// 检测账户余额是否正确(提供传参检测方式)
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountBalance">会员账户余额</param>
        /// <param name="verificationCode">余额校验码</param>
        /// <returns>账户余额是否正确</returns>
        public bool CheckAccountBalance(string memberID
            , decimal accountBalance, string verificationCode, SystemConfig systemConfig)
        {
            // A plain string equality; a null stored code never matches, so such accounts fail the
            // check.
            return verificationCode ==
                this.CreateAccountBalanceVerificationCode(memberID, accountBalance, systemConfig);
        }

        /// <summary>
        /// 检测账户余额是否正确(按会员ID取数据库中的会员账户余额和余额校验码来检测)
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>账户余额是否正确</returns>
        public bool CheckAccountBalance(string memberID, SystemConfig systemConfig)
        {
            //取得会员账户信息
            Member memberObj = new Member();
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = memberObj.GetEntity(memberID);
            // A missing member counts as a failed check rather than an error.
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                //会员不存在，则返回错误
                return false;
            }

            // The balance and its stored code come from the same read of the member row, so they
            // are compared as they stood together.
            decimal accountBalance = memberInfo.Account_Balance;
            string verificationCode = memberInfo.AccountBalance_Verification_Code;

            // Reads outside any transaction, so it sees only committed data.
            return verificationCode == this.CreateAccountBalanceVerificationCode(memberInfo.MemberID, accountBalance, systemConfig);
        }

        /// <summary>
        /// 检测账户积分是否正确(提供传参检测方式)
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountPoints">会员账户积分</param>
        /// <param name="verificationCode">余额校验码</param>
        /// <returns>账户积分是否正确</returns>
        public bool CheckAccountPoints(string memberID
            , int accountPoints, string verificationCode, SystemConfig systemConfig)
        {
            // Mirrors the balance check but builds the code with the points format.
            return verificationCode ==
                this.CreateAccountPointsVerificationCode(memberID, accountPoints, systemConfig);
        }

        /// <summary>
        /// 检测账户积分是否正确(按会员ID取数据库中的会员账户积分和积分校验码来检测)
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>账户积分是否正确</returns>
        public bool CheckAccountPoints(string memberID, SystemConfig systemConfig)
        {
            //取得会员账户信息
            Member memberObj = new Member();
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = memberObj.GetEntity(memberID);
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                //会员不存在，则返回错误
                return false;
            }

            int accountPoints = memberInfo.Account_Points;
            string verificationCode = memberInfo.AccountPoints_Verification_Code;

            // Unlike the balance overload, this overload passes the memberID argument rather than
            // the ID read from the row.
            return verificationCode == this.CreateAccountPointsVerificationCode(memberID, accountPoints, systemConfig);
        }

        /// <summary>
        /// 更新会员账户余额的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newAccountVerificationCode">新的账户余额校验码</param>
        /// <param name="trans">事务对象</param>
        /// <returns>成功或失败</returns>
        public bool UpdateAccountBalanceVerificationCode(string memberID, string newAccountVerificationCode, SqlTransaction trans)
        {
            try
            {
                // Passes the caller's SqlTransaction straight through, so committing or rolling
                // back stays with the caller. MemberAccountCorrect calls the data-access object
                // directly, not this wrapper.
                return this.memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, newAccountVerificationCode, trans);
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the inner message, so callers lose the
                // original exception type and stack trace.
                throw new Exception(CODE_PATH + "Member.UpdateAccountBalanceVerificationCode(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 更新会员账户积分的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newVerificationCode">新的账户积分校验码</param>
        /// <param name="trans">事务对象</param>
        /// <returns>成功或失败</returns>
        public bool UpdateAccountPointsVerificationCode(string memberID, string newVerificationCode, SqlTransaction trans)
        {
            try
            {
                // Same pass-through as the balance wrapper; the caller's transaction decides
                // whether the new points code is kept.
                return this.memberAccountGuardObj.UpdateAccountPointsVerificationCode(memberID, newVerificationCode, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePointsVerificationCode(...):"
                    + ex.Message);
            }
        }

        #endregion

        #endregion
    }
}
