/*
 * Keeps each member's stored balance and points matched with check codes and with the member's
 * ledgers. A code is built from the member ID, the value and the configured key, and the Check
 * methods rebuild a code and compare it with a given or stored one. MemberAccountCorrect resets
 * balance and points to the newest After_Amount and After_Quantity in the account and point books.
 * Then, inside one TransactionWrapper, it writes each value, its new code and a history record. A
 * failure at any step triggers Rollback on that transaction. The two Update wrappers only pass a
 * caller's transaction on to the data-access layer.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员账户守护者
    /// </summary>
    public class MemberAccountGuard
    {
        /// <summary>
        /// Prefix put before wrapped exception messages so the text shows which class raised them;
        /// MemberAccountCorrect and both Update wrappers add it.
        /// </summary>
        private const string CODE_PATH = "Core.MemberAccountGuard.";
        /// <summary>
        /// Data-access object created once per instance by the constructor; the balance, points and
        /// code writes in this class go through it, while the history inserts use a new
        /// DataAccess.MemberKeyInfoHistory each time.
        /// </summary>
        private DataAccess.MemberAccountGuard memberAccountGuardObj;
        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberAccountGuard()
        {
            memberAccountGuardObj = new DataAccess.MemberAccountGuard();
        }
        /// <summary>
        /// 修正会员账户（账户余额、账户积分）
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="shopCode">商铺代码</param>
        /// <param name="shopName">商铺名称</param>
        /// <param name="errorMsg">错误消息</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool MemberAccountCorrect(string memberID, string operatorCode, string operatorName, DateTime operateDate, string shopCode, string shopName, SystemConfig systemConfig, out string errorMsg, params object[] args)
        {
            // errorMsg is filled only for the two refusals below (member missing, member frozen),
            // which return false; every other failure, including a failed write, comes out as an
            // exception instead.
            errorMsg = null;
            try
            {
                Member memberObj = new Member();
                MemberBasicInfo memberInfo = memberObj.GetEntity(memberID);
                // A null entity and one with an empty MemberID both count as a missing or deleted
                // member.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = "该会员不存在或已经删除!"; return false;
                }
                string statusNow = memberInfo.Status;
                // Status is stored as a numeric string, so the Freezed enum value is turned into
                // its number text before the string comparison; any other status, including an
                // unknown one, may be corrected.
                if (statusNow == ((int)MemberStatus.Freezed).ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能对其账户进行修正！";
                    return false;
                }
                // The current values are kept only for the Old_Value fields of the two history
                // records.
                decimal accountBalanceOld = memberInfo.Account_Balance;
                int accountPointsOld = memberInfo.Account_Points;
                decimal accountBalanceNew = 0.0m;
                int accountPointsNew = 0;
                // Asks for one row sorted by RID DESC, the newest ledger entry, and takes its
                // After_Amount as the correct balance. These reads happen before the transaction
                // begins. If the member has no ledger rows, Rows[0] throws and the outer catch
                // reports it as a wrapped exception rather than returning false.
                DataTable lastAccountBook = memberObj.GetAccountBookDataList(1, 1, memberID, "", "RID DESC");
                // Example: stored balance 100 while the newest account-book row has After_Amount
                // 95.5; the balance becomes 95.5 and the history row records Old_Value "100.00"
                // and New_Value "95.50".
                accountBalanceNew = Convert.ToDecimal(lastAccountBook.Rows[0]["After_Amount"]);
                DataTable lastPointBook = memberObj.GetPointBookDataList(1, 1, memberID, "", "RID DESC");
                // Points follow the same rule from the point book's After_Quantity;
                // Convert.ToInt32 throws if that column is DBNull.
                accountPointsNew = Convert.ToInt32(lastPointBook.Rows[0]["After_Quantity"]);
                
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    try
                    {
                        // Every write below passes tw.Transaction, so the updates and history
                        // inserts are committed or rolled back together.
                        tw.BeginTrans();
                        #region 修正账户余额
                        // A false result is turned into an exception so that the catch below rolls
                        // back everything already written in this transaction.
                        bool ret = memberAccountGuardObj.UpdateAccountBalanceToCorrect(memberID, accountBalanceNew, tw.Transaction);
                        if (ret == false)
                        {
                            throw new Exception("修正账户余额失败！");
                        }

                        // The code has to be regenerated from the new balance after the balance
                        // itself changes; if this step were skipped, CheckAccountBalance would
                        // report the corrected account as not matching.
                        string accountBalanceVerificationCode = CreateAccountBalanceVerificationCode(memberID, accountBalanceNew, systemConfig);
                        ret = memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, accountBalanceVerificationCode, tw.Transaction);
                        if (ret == false)
                        {
                            throw new Exception("修正账户余额失败！");
                        }

                        MemberKeyInfoHistoryInfo historyInfo = new MemberKeyInfoHistoryInfo();
                        // Info_Type stores the enum's number as text, the same way Status is
                        // compared above.
                        historyInfo.Info_Type = ((int)MemberKeyInfoType.MemberAccountBalance).ToString("d");
                        historyInfo.MemberID = memberID;
                        historyInfo.Old_Value = accountBalanceOld.ToString("F2");
                        historyInfo.New_Value = accountBalanceNew.ToString("F2");
                        historyInfo.Operate_Date = operateDate;
                        historyInfo.Operator_Code = operatorCode;
                        historyInfo.Operator_Name = operatorName;
                        historyInfo.Shop_Code = shopCode;
                        historyInfo.Shop_Name = shopName;
                        historyInfo.Remark = "账户余额修正";
                        int newRID = 0;
                        if (!new DataAccess.MemberKeyInfoHistory().Insert(historyInfo, tw.Transaction, out newRID))
                        {
                            throw new Exception("记录账户余额变更日志失败！");
                        }
                        #endregion

                        #region 修正账户积分
                        // Points are corrected second in the same transaction, so a failure here
                        // also undoes the balance correction written above.
                        ret = memberAccountGuardObj.UpdateAccountPointsToCorrect(memberID, accountPointsNew, tw.Transaction);
                        if (ret == false)
                        {
                            throw new Exception("修正账户积分失败！");
                        }

                        // Same order as for the balance: value first, then its code, then the
                        // history record.
                        string accountPointsVerificationCode = CreateAccountPointsVerificationCode(memberID, accountPointsNew, systemConfig);
                        ret = memberAccountGuardObj.UpdateAccountPointsVerificationCode(memberID, accountPointsVerificationCode, tw.Transaction);
                        if (ret == false)
                        {
                            throw new Exception("修正账户积分失败！");
                        }

                        historyInfo = new MemberKeyInfoHistoryInfo();
                        historyInfo.Info_Type = ((int)MemberKeyInfoType.MemberAccountPoints).ToString("d");
                        historyInfo.MemberID = memberID;
                        // Points are logged as plain integer text, e.g. 250 becomes "250", unlike
                        // the two-decimal balance values.
                        historyInfo.Old_Value = accountPointsOld.ToString();
                        historyInfo.New_Value = accountPointsNew.ToString();
                        historyInfo.Operate_Date = operateDate;
                        historyInfo.Operator_Code = operatorCode;
                        historyInfo.Operator_Name = operatorName;
                        historyInfo.Shop_Code = shopCode;
                        historyInfo.Shop_Name = shopName;
                        historyInfo.Remark = "账户积分修正";
                        if (!new DataAccess.MemberKeyInfoHistory().Insert(historyInfo, tw.Transaction, out newRID))
                        {
                            throw new Exception("记录账户积分变更日志失败！");
                        }
                        #endregion

                        // Complete is reached only after all six writes succeeded.
                        tw.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any failure inside the transaction rolls it back and rethrows the same
                        // exception to the outer handler.
                        tw.Rollback(); throw;
                    }
                    finally
                    {
                        tw.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception, including the rethrown one and a missing ledger row, leaves
                // here as a new Exception whose message is CODE_PATH, a fixed label and the inner
                // message; the original exception is not attached as InnerException.
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + e.Message);
            }
        }
        /// <summary>
        /// 生成余额校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountBalance">账户余额</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>成功返回余额校验码，出错则抛出异常</returns>
        public string CreateAccountBalanceVerificationCode(string memberID, decimal accountBalance, SystemConfig systemConfig)
        {
            // Worked example: member "M001" with balance 12.5 gives "M001|12.50|" followed by the
            // key, and that string is hashed with SHA256bit (as 009's guard does). F2 uses the current culture's number
            // format, so codes must be created and checked under the same culture. Changing
            // MemberAccountVerificationKey makes every stored code fail its check until the code
            // is regenerated.
            string mixStr = memberID + "|" + accountBalance.ToString("F2") + "|" + systemConfig.BizConfigInfo.MemberAccountVerificationKey;
            return SecurityHelper.Encrypt(mixStr, CryptProvider.SHA256bit);
        }
        /// <summary>
        /// 生成积分校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountPoints">账户积分</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>成功返回积分校验码，出错则抛出异常</returns>
        public string CreateAccountPointsVerificationCode(string memberID, int accountPoints, SystemConfig systemConfig)
        {
            // Same layout as the balance code but with plain integer text: member "M001" with 250
            // points gives "M001|250|" followed by the key before it is passed to
            // SecurityHelper.Encrypt.
            string mixStr = memberID + "|" + accountPoints.ToString() + "|" + systemConfig.BizConfigInfo.MemberAccountVerificationKey;
            return SecurityHelper.Encrypt(mixStr, CryptProvider.SHA256bit);
        }
        /// <summary>
        /// 校验账户余额
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountBalance">账户余额</param>
        /// <param name="verificationCode">余额校验码</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>账户余额正确返回true，否则返回false</returns>
        public bool CheckAccountBalance(string memberID, decimal accountBalance, string verificationCode, SystemConfig systemConfig)
        {
            // Rebuilds the code from the given values; the caller supplies both the value and the
            // code it claims to match, so nothing is read from the database.
            string verCode = CreateAccountBalanceVerificationCode(memberID, accountBalance, systemConfig);
            // Plain string equality, exact and case-sensitive; a null verificationCode is false
            // unless the rebuilt code is also null.
            return (verificationCode == verCode);
        }
        /// <summary>
        /// 校验账户余额
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>账户余额正确返回true，否则返回false</returns>
        public bool CheckAccountBalance(string memberID, SystemConfig systemConfig)
        {
            Member memberObj = new Member();
            MemberBasicInfo memberInfo = memberObj.GetEntity(memberID);
            // A missing member gives false, the same result as a mismatch, so callers cannot tell
            // the two apart from the return value.
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                return false;
            }

            // Checks the balance and code as stored on the member row, so a balance changed
            // without regenerating its code fails here.
            string verCode = CreateAccountBalanceVerificationCode(memberInfo.MemberID, memberInfo.Account_Balance, systemConfig);
            return (memberInfo.AccountBalance_Verification_Code == verCode);
        }
        /// <summary>
        /// 校验积分
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="accountPoints">积分</param>
        /// <param name="verificationCode">积分校验码</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>积分正确返回true，否则返回false</returns>
        public bool CheckAccountPoints(string memberID, int accountPoints, string verificationCode, SystemConfig systemConfig)
        {
            // Same check as the balance overload, using the integer points code.
            string verCode = CreateAccountPointsVerificationCode(memberID, accountPoints, systemConfig);
            return (verificationCode == verCode);
        }
        /// <summary>
        /// 校验账户积分
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <returns>账户积分正确返回true，否则返回false</returns>
        public bool CheckAccountPoints(string memberID, SystemConfig systemConfig)
        {
            Member memberObj = new Member();
            MemberBasicInfo memberInfo = memberObj.GetEntity(memberID);
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                return false;
            }

            // The code is rebuilt from the memberID argument and the stored points, then compared
            // with the stored points code.
            string verCode = CreateAccountPointsVerificationCode(memberID, memberInfo.Account_Points, systemConfig);
            return (memberInfo.AccountPoints_Verification_Code == verCode);
        }
        /// <summary>
        /// 更新账户余额的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newAccountVerificationCode">新的余额账户校验码</param>
        /// <param name="trans">SqlTransaction实例</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool UpdateAccountBalanceVerificationCode(string memberID, string newAccountVerificationCode, SqlTransaction trans)
        {
            try
            {
                // Pass-through for callers that already own a transaction: the write joins trans,
                // and committing or rolling back stays with the caller. MemberAccountCorrect calls
                // the data-access method directly instead of this wrapper.
                return memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, newAccountVerificationCode, trans);
            }
            catch (Exception e)
            {
                // Failures are rethrown with the CODE_PATH prefix and the inner message only.
                throw new Exception(CODE_PATH + "Member.UpdateAccountBalanceVerificationCode(...):" + e.Message);
            }
        }
        /// <summary>
        /// 更新积分的校验码
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="newVerificationCode">新的积分校验码</param>
        /// <param name="trans">SqlTransaction实例</param>
        /// <returns>成功返回true,失败返回false</returns>
        public bool UpdateAccountPointsVerificationCode(string memberID, string newVerificationCode, SqlTransaction trans)
        {
            try
            {
                // Same pass-through as the balance wrapper, for the points code.
                return memberAccountGuardObj.UpdateAccountPointsVerificationCode(memberID, newVerificationCode, trans);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Member.UpdatePointsVerificationCode(...):" + e.Message);
            }
        }
    }
}
