/*
 * Records a member's wallet withdrawal. Add first checks that the member exists, is not frozen,
 * has a balance that passes verification and holds enough money. It then writes the withdrawal
 * row, a negative account book entry, the member's withdrawn total and the bill sequence, all on
 * one transaction. The other methods pass queries to a single data access object and rethrow any
 * failure with a prefix naming the class and method.
 */
using System;
using System.Data;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using Member = PRINENOR.BizComponents.Member.API.Member;

namespace PRINENOR.Modules.Membershop.Core.Business.Charge
{
    /// <summary>
    /// 钱包提现 业务类 (written from the callers in 023, as ObneVel's WalletWithdraw and this part's
    /// WithdrawRequest.Approve do it: checks, new bill "90", withdrawal row, account book debit,
    /// member's withdrawn total and bill sequence in one transaction)
    /// </summary>
    public class WalletWithdraw
    {
        private const string CODE_PATH = "Core.WalletWithdraw.";
        /// <summary>
        /// Created once in the constructor and shared by every method of the instance.
        /// </summary>
        private DataAccess.Charge.WalletWithdraw walletWithdrawObj;

        public WalletWithdraw()
        {
            walletWithdrawObj = new DataAccess.Charge.WalletWithdraw();
        }

        /// <summary>
        /// Validation failures return false with errorMsg set. Database failures throw.
        /// </summary>
        public bool Add(WalletWithdrawInfo entity, SystemConfig systemConfig, out string withdrawBizNo, out string errorMsg, params object[] args)
        {
            // Both out values are assigned up front so every return path leaves them set;
            // withdrawBizNo gets a value only after the insert succeeds.
            withdrawBizNo = null;
            errorMsg = null;
            try
            {
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo mbInfo = Member.GetEntity(entity.MemberID);
                if (mbInfo == null || string.IsNullOrEmpty(mbInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }
                // Status is held as text, so the enum is formatted with "d" to compare its numeric
                // value as a string.
                if (mbInfo.Status == ((int)MemberStatus.Freezed).ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能提现！";
                    return false;
                }
                // The stored balance is checked against its verification code before it is trusted
                // for the amount test below.
                if (!Member.CheckAccountBalance(entity.MemberID, mbInfo.Account_Balance, mbInfo.AccountBalance_Verification_Code, systemConfig))
                {
                    errorMsg = "该会员账户余额异常，暂时不能提现！";
                    return false;
                }
                // Withdrawing the whole balance is allowed: with a balance of 100.00, an amount of
                // 100.00 passes and 100.01 fails.
                if (entity.Withdraw_Amount > mbInfo.Account_Balance)
                {
                    errorMsg = "提现金额（" + entity.Withdraw_Amount.ToString("F2") + "）不能多于会员账户余额（" + mbInfo.Account_Balance.ToString("F2") + "）！";
                    return false;
                }

                // The bill number is read before the transaction starts. The shop's sequence only
                // advances through UpdateSequenceNo at the end of the transaction, so a rollback
                // leaves the sequence unchanged.
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.Transaction.BizTransactionType.WALLET_WITHDRAW, systemConfig);

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        int RID;
                        // A false result is turned into an exception so the catch below rolls back
                        // the transaction.
                        if (!walletWithdrawObj.Insert(entity, trans.Transaction, out RID)) throw new Exception("添加提现记录失败！");
                        withdrawBizNo = entity.BizNo;

                        // Math.Abs times -1 always books a debit: an amount of 50 or -50 both
                        // record -50.
                        Member.AddAccountBookItem(entity.MemberID, Math.Abs(entity.Withdraw_Amount) * (-1), entity.Withdraw_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, "提现，交易流水号：" + entity.BizNo, systemConfig, trans.Transaction);

                        // The raw Withdraw_Amount is added to the member's total, without the sign
                        // handling used for the account book.
                        if (!Member.UpdateTotalWithdrawAmount(entity.MemberID, entity.Withdraw_Amount, trans.Transaction)) throw new Exception("更新会员累计提现金额失败！");

                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.Transaction.BizTransactionType.WALLET_WITHDRAW, trans.Transaction)) throw new Exception("更新单据序号失败！");

                        trans.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Rolls back every write made since BeginTrans, then rethrows so the outer
                        // catch can add the prefix.
                        trans.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                // Validation failures return false before this point, so only database or lookup
                // failures reach here. The new exception keeps just the message text, so the
                // original exception type is lost.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        public WalletWithdrawInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return walletWithdrawObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntityByBizNo(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return walletWithdrawObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return walletWithdrawObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return walletWithdrawObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
        {
            try
            {
                // The data layer assigns totalAmount. Passing the same filter as GetDataList makes
                // the total match the listed rows.
                walletWithdrawObj.GetTotalAmount(sqlFilter, out totalAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalAmount(...):" + ex.Message);
            }
        }
    }
}
