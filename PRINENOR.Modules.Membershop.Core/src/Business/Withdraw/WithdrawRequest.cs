/*
 * Handles member withdrawal requests through the WithdrawRequest data-access object held in
 * withdrawRequestObj. Member records and balance checks come from the Member API. Add validates
 * the member and the amount and stores a new request. PayInfoRegister pays out a pending request
 * in one transaction and marks it Approved, while Refuse marks a pending request Refused. A
 * request leaves NewRequest status only through these two methods, and both check that status
 * first. Read methods forward to the data layer, and every method rethrows failures as a new
 * Exception prefixed with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Withdraw;

namespace PRINENOR.Modules.Membershop.Core.Business.Withdraw
{
	/// <summary>
	/// WithdrawRequest
	/// </summary>
	public class WithdrawRequest
	{
		/// <summary>
		/// Prefix for rethrown exception messages, for example "Core.WithdrawRequest.Add(...):"
		/// followed by the inner message.
		/// </summary>
		private const string CODE_PATH = "Core.WithdrawRequest.";

		/// <summary>
		/// Created once in the constructor and shared by every method of this object.
		/// </summary>
		private PRINENOR.Modules.Membershop.Core.DataAccess.Withdraw.WithdrawRequest withdrawRequestObj = null;

		public WithdrawRequest()
		{
			withdrawRequestObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Withdraw.WithdrawRequest();
		}

		/// <summary>
		/// 新增一条
		/// </summary>
		/// <returns></returns>
		public bool Add(WithdrawRequestInfo entity, PRINENOR.FX.Core.Config.SystemConfig systemConfig, out string errorMsg, params object[] args)
		{
			errorMsg = null;

			try
			{
				//检查会员账户状态和余额有效性
				PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo mbInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(entity.MemberID);
				// A member counts as missing both when the result is null and when it has an empty
				// MemberID.
				if (mbInfo == null || string.IsNullOrEmpty(mbInfo.MemberID))
				{
					errorMsg = "该会员不存在或已经删除!";
					return false;
				}

				string mbStatus = mbInfo.Status;
				// Status is a string, so it is compared with the Freezed enum value written as a
				// decimal string.
				if (mbStatus == (((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed)).ToString("d"))
				{
					errorMsg = "该会员已经挂失，暂时不能提现！";
					return false;
				}

				// The stored balance and its verification code are checked together with
				// systemConfig. A false result blocks the request before any amount is compared.
				if (!PRINENOR.BizComponents.Member.API.Member.CheckAccountBalance(entity.MemberID, mbInfo.Account_Balance, mbInfo.AccountBalance_Verification_Code, systemConfig))
				{
					errorMsg = "该会员账户余额异常，暂时不能提现！";
					return false;
				}
				
				// First bound: the request alone may not exceed the balance, so 150.00 against a
				// balance of 100.00 is refused.
				if (entity.Withdraw_Amount > mbInfo.Account_Balance)
				{
					errorMsg = "提现金额（" + entity.Withdraw_Amount.ToString("F2") + "）不能大于账户余额（" + mbInfo.Account_Balance.ToString("F2") + "）！";
					return false;
				}

				// The mobile number and name are copied from the member record onto the request
				// before it is saved.
				entity.MobileNo = mbInfo.MobileNo;
				entity.Member_Name = mbInfo.MemberName;

				decimal totalAmount = 0.0M;
				// Sums this member's requests still in NewRequest status. The MemberID has its
				// single quotes doubled, and a null MemberID becomes an empty string.
				GetTotalAmount("MemberID='" + (entity.MemberID ?? string.Empty).Replace("'", "''") + "' AND Status='" + ((int)PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.NewRequest).ToString("d") + "'", out totalAmount);

				// Second bound: pending requests plus this one must fit in the balance. With a
				// balance of 100.00 and 60.00 pending, a new 50.00 (total 110.00) is refused,
				// while 40.00 is accepted.
				if (totalAmount + entity.Withdraw_Amount > mbInfo.Account_Balance)
				{
					errorMsg = "待审核的提现金额（" + totalAmount.ToString("F2") + "） + 本次申请提现金额（" + entity.Withdraw_Amount.ToString("F2") + "）不能大于账户余额（" + mbInfo.Account_Balance.ToString("F2") + "）！";
					return false;
				}

				// Reached only after every check has passed; the insert result is returned as is.
				return this.withdrawRequestObj.Insert(entity);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "Add(...):" + Ex.Message);
			}
		}

		/// <summary>
		/// Pays out pending request RID, re-checking the member's state and balance against current
		/// data before building a wallet-withdraw record. In one transaction it then inserts that
		/// record, posts an account-book entry, raises the member's total withdrawn, marks the
		/// request Approved with the bill number, and advances the bill sequence. Check failures
		/// return false with errorMsg set; failures inside the transaction roll back and are
		/// rethrown.
		/// </summary>
		public bool PayInfoRegister(int RID, 
			string processDesc, 
			DateTime processDate, 
			string operatorCode,
			string operatorName,
			string shopCode, 
			string shopName, 
			string payTypeCode,
			string payTypeName,
			string payRemark,
			PRINENOR.FX.Core.Config.SystemConfig systemConfig,
			out string errorMsg, params object[] args)
		{
			errorMsg = null;

			WithdrawRequestInfo requestInfo = this.GetEntity(RID);
			// Here a row with RID 0 also counts as missing.
			if (requestInfo == null || requestInfo.RID == 0)
			{
				errorMsg = "提现申请不存在或已删除！";
				return false;
			}

			// Only a request still in NewRequest can be paid, which stops the same request from
			// being paid twice.
			if (requestInfo.Status != (((int)PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.NewRequest)).ToString("d"))
			{
				errorMsg = "该申请已经处理过，不能重复处理！";
				return false;
			}

			//检查会员账户状态和余额有效性
			PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo mbInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(requestInfo.MemberID);
			if (mbInfo == null || string.IsNullOrEmpty(mbInfo.MemberID))
			{
				errorMsg = "MemberID为“" + requestInfo.MemberID + "”的会员不存在或已丢失！";
				return false;
			}

			string mbStatus = mbInfo.Status;
			if (mbStatus == (((int)PRINENOR.BizComponents.Member.Entities.Enums.MemberStatus.Freezed)).ToString("d"))
			{
				errorMsg = "该会员已经挂失，暂时不能提现！";
				return false;
			}

			if (!PRINENOR.BizComponents.Member.API.Member.CheckAccountBalance(requestInfo.MemberID, mbInfo.Account_Balance, mbInfo.AccountBalance_Verification_Code, systemConfig))
			{
				errorMsg = "该会员账户余额异常，暂时不能提现！";
				return false;
			}
			
			// The balance may have changed since the request was made, so the amount is compared
			// again with the current balance.
			if (requestInfo.Withdraw_Amount > mbInfo.Account_Balance)
			{
				errorMsg = "提现金额（" + requestInfo.Withdraw_Amount.ToString("F2") + "）不能多于会员账户余额（" + mbInfo.Account_Balance.ToString("F2") + "）！";
				return false;
			}

			//构造提现记录信息
			PRINENOR.Modules.Membershop.Core.Models.Charge.WalletWithdrawInfo walletWithdrawInfo = new PRINENOR.Modules.Membershop.Core.Models.Charge.WalletWithdrawInfo();

			walletWithdrawInfo.CardNo = mbInfo.CardNo;
			walletWithdrawInfo.MemberID = requestInfo.MemberID;
			walletWithdrawInfo.Member_Name = requestInfo.Member_Name;
			walletWithdrawInfo.Sex = mbInfo.Sex;
			walletWithdrawInfo.MobileNo = requestInfo.MobileNo;
			// Withdraw_Date is the current server time; processDate is written only onto the
			// request row.
			walletWithdrawInfo.Withdraw_Date = DateTime.Now;
			walletWithdrawInfo.Withdraw_Amount = requestInfo.Withdraw_Amount;
			walletWithdrawInfo.Operator_Code = operatorCode;
			walletWithdrawInfo.Operator_Name = operatorName;
			walletWithdrawInfo.Shop_Code = shopCode;
			walletWithdrawInfo.Shop_Name = shopName;
			walletWithdrawInfo.PayType_Code = payTypeCode;
			walletWithdrawInfo.PayType_Name = payTypeName;
			walletWithdrawInfo.Member_Account_No = requestInfo.Account_No;
			walletWithdrawInfo.Member_Account_Type = requestInfo.Account_Type;
			walletWithdrawInfo.Member_Bank_Name = requestInfo.Bank_Name;
			walletWithdrawInfo.Member_Account_Name = requestInfo.Account_Name;
			walletWithdrawInfo.Remark = payRemark;
			// Request_No links the wallet record back to the request it pays.
			walletWithdrawInfo.Request_No = RID.ToString();
			walletWithdrawInfo.Settle_Account_Flag = (((int)PRINENOR.Modules.Membershop.Core.Enums.OperatorSettleAccountFlag.NotSettleAccount).ToString("d"));
			walletWithdrawInfo.Settle_Account_ID = 0;
			// The bill number is generated before the transaction starts. The sequence it is drawn
			// from is advanced only by UpdateSequenceNo at the end of the transaction.
			walletWithdrawInfo.BizNo = BizTransactionBillNoCreator.GetNewBillNo(walletWithdrawInfo.Shop_Code, Enums.Transaction.BizTransactionType.WALLET_WITHDRAW, systemConfig);

			try
			{
				using (TransactionWrapper tlw = new TransactionWrapper())
				{
					try
					{
						PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletWithdraw charge = new PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletWithdraw();
						string newBillNo = walletWithdrawInfo.BizNo;

						// Every write below takes tlw.Transaction, so they all commit or roll back
						// together.
						tlw.BeginTrans();

						int wltWithdrawID = 0;
						// Insert returns the new wallet record's ID in wltWithdrawID. The
						// account-book entry that follows is always negative whatever the sign of
						// Withdraw_Amount, so 50.00 or -50.00 both post -50.00. The member's total
						// withdrawn is increased by the amount as given.
						if (!charge.Insert(walletWithdrawInfo, tlw.Transaction, out wltWithdrawID))
						{
							throw new Exception("生成提现记录失败！");
						}

						//新增会员帐本记录
						PRINENOR.BizComponents.Member.API.Member.AddAccountBookItem(walletWithdrawInfo.MemberID,
								Math.Abs(walletWithdrawInfo.Withdraw_Amount) * -1, 
								walletWithdrawInfo.Withdraw_Date, 
								walletWithdrawInfo.Operator_Code, 
								walletWithdrawInfo.Operator_Name, 
								walletWithdrawInfo.Shop_Code, 
								walletWithdrawInfo.Shop_Name, 
								"提现，交易流水号：" + walletWithdrawInfo.BizNo,
								systemConfig,
								tlw.Transaction);
						
						//更新累计提现金额
						if (!PRINENOR.BizComponents.Member.API.Member.UpdateTotalWithdrawAmount(walletWithdrawInfo.MemberID, walletWithdrawInfo.Withdraw_Amount, tlw.Transaction))
						{
							throw new Exception("更新会员累计提现金额失败！");
						}

						//更新提现申请处理信息
						if (!this.withdrawRequestObj.UpdateProcessInfo(RID, (((int)PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.Approved)).ToString("d"), processDesc, processDate, operatorCode, operatorName, shopCode, shopName, newBillNo, tlw.Transaction))
						{
							throw new Exception("更新提现申请处理信息失败！");
						}

						if (!BizTransactionBillNoCreator.UpdateSequenceNo(walletWithdrawInfo.Shop_Code, Enums.Transaction.BizTransactionType.WALLET_WITHDRAW, tlw.Transaction))
						{
							throw new Exception("更新提现单据序号失败！");
						}

						// Complete runs only after every step has succeeded; returning inside the
						// using block then disposes the wrapper.
						tlw.Complete();

						return true;
					}
					catch (Exception Ex)
					{
						// Any failure rolls back the writes made under the transaction before the
						// exception reaches the outer catch.
						tlw.Rollback();
						throw Ex;
					}
				}
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + Ex.Message);
			}
		}

		/// <summary>
		/// Marks pending request RID as Refused with the processing details and an empty bill
		/// number. No money moves, so only the request row changes.
		/// </summary>
		public bool Refuse(int RID, 
			string processDesc, 
			DateTime processDate,
			string operatorCode, 
			string operatorName,
			string shopCode, 
			string shopName, 
			out string errorMsg, params object[] args)
		{
			errorMsg = null;

			WithdrawRequestInfo requestInfo = this.GetEntity(RID);
			if (requestInfo == null)
			{
				errorMsg = "提现申请不存在或已删除！";
				return false;
			}

			// The same NewRequest guard as in PayInfoRegister, so a request can be refused only
			// while it is pending.
			if (requestInfo.Status != (((int)PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.NewRequest)).ToString("d"))
			{
				errorMsg = "只有当申请的状态为“待审核”时，才能执行该操作！";
				return false;
			}

			try
			{
				using (TransactionWrapper tlw = new TransactionWrapper())
				{
					try
					{
						tlw.BeginTrans();

						PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletWithdraw charge = new PRINENOR.Modules.Membershop.Core.DataAccess.Charge.WalletWithdraw();

						//更新提现申请处理信息
						if (this.withdrawRequestObj.UpdateProcessInfo(RID, (((int)PRINENOR.Modules.Membershop.Core.Enums.Withdraw.Status.Refused)).ToString("d"), processDesc, processDate, operatorCode, operatorName, shopCode, shopName, "", tlw.Transaction))
						{
							// The transaction is committed only when the status update reports
							// success.
							tlw.Complete();

							return true;
						}

						// Reached when UpdateProcessInfo returns false. The wrapper is disposed
						// without Complete, and errorMsg stays null.
						return false;
					}
					catch (Exception Ex)
					{
						tlw.Rollback();
						throw Ex;
					}
				}
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "Refuse(...):" + Ex.Message);
			}
		}

		public WithdrawRequestInfo GetEntity(int rID)
		{
			try
			{
				// The entity is returned as the data layer gives it. PayInfoRegister and Refuse
				// both decide whether it is missing.
				return this.withdrawRequestObj.GetEntity(rID);

			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + Ex.Message);
			}
		}

		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			try
			{
				// sqlFilter and orderBy are raw SQL fragments passed unchanged, so callers must
				// escape their own values.
				return withdrawRequestObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + Ex.Message);
			}
		}

		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				// Page selection is done by the data layer.
				return withdrawRequestObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + Ex.Message);
			}
		}

		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				return withdrawRequestObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + Ex.Message);
			}
		}

		public List<WithdrawRequestInfo> GetList(string sqlFilter, string orderBy)
		{
			try
			{
				DataTable dtbData = withdrawRequestObj.GetDataList(sqlFilter, orderBy);
				return ConvertDataTableToEntityList(dtbData);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetList(...):" + Ex.Message);
			}
		}

		public List<WithdrawRequestInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				DataTable dtbData = withdrawRequestObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				return ConvertDataTableToEntityList(dtbData);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetList(...):" + Ex.Message);
			}
		}

		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			try
			{
				// Returns at most topNum matching rows, as the data layer applies the limit.
				return withdrawRequestObj.GetTopXDataList(topNum, sqlFilter, orderBy);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + Ex.Message);
			}
		}

		private List<WithdrawRequestInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
			try
			{
				List<WithdrawRequestInfo> infoList = new List<WithdrawRequestInfo>();
				WithdrawRequestInfo info = null;

				// An empty table gives an empty list, never null.
				for (int si = 0; si < dtb.Rows.Count; si++)
				{
					info = new WithdrawRequestInfo();
					DataRow dr = dtb.Rows[si];
					// Rows are mapped by the data layer, so this list holds the same entities that
					// ConvertDataRowToEntity below returns.
					info = withdrawRequestObj.ConvertDataRowToEntity(dr);

					infoList.Add(info);
				}

				return infoList;
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + Ex.Message);
			}
		}

		public WithdrawRequestInfo ConvertDataRowToEntity(DataRow row)
		{
			try
			{
				return withdrawRequestObj.ConvertDataRowToEntity(row);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + Ex.Message);
			}
		}

		#region other functions

		/// <summary>
		/// 取得提现金额合计
		/// </summary>
		/// <param name="sqlFilter"></param>
		/// <param name="totalAmount"></param>
		public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
		{
			try
			{
				// totalAmount is filled by the data layer. Add calls this with a MemberID and
				// NewRequest filter to get the sum still pending.
				this.withdrawRequestObj.GetTotalAmount(sqlFilter, out totalAmount);
			}
			catch (Exception Ex)
			{
				throw new Exception(CODE_PATH + "WithdrawRequest.GetTotalAmount(...):" + Ex.Message);
			}
		}

		#endregion
	}
}
