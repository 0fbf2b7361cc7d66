/*
 * Records a wallet withdrawal for a member and lists stored withdrawals. Add checks, in order,
 * that the member exists, is not in the frozen status, has a balance that passes
 * MemberAccountGuard, and has at least the requested amount; a failed check returns false with
 * errorMsg set. It then takes a new bill number and, in one transaction, inserts the withdrawal,
 * writes a negative account-book entry, adds to the member's total withdrawal amount and updates
 * the bill sequence, so either all four writes commit or none do. Query methods wrap the
 * data-access object and map DataTable rows to WalletWithdrawInfo. Every method rethrows
 * exceptions prefixed with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Charge;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.Core.Business.Charge
{
	/// <summary>
	/// 钱包提现 对象:(T_Wallet_Withdraw)业务类
	/// </summary>
	public class WalletWithdraw
	{
		#region 属性字段...

        /// <summary>
        /// Prefix for rethrown messages, e.g. "Core.WalletWithdraw.WalletWithdraw.Add(...):"
        /// followed by the original message.
        /// </summary>
        private String CODE_PATH = "Core.WalletWithdraw.";
		/// <summary>
		/// Data-access object created once in the constructor and shared by every method, including
		/// the insert inside Add's transaction.
		/// </summary>
		private PRINENOR.Modules.ObneVel.Core.DataAccess.Charge.WalletWithdraw walletWithdrawObj;
		
		#endregion

		#region 构造函数...
		
		/// <summary>
		/// 构造函数
		/// </summary>
		public WalletWithdraw()
		{
            walletWithdrawObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Charge.WalletWithdraw();			
		}
		
		#endregion	
				
		#region 插入...
		
		/// <summary>
		/// Rule failures found before any write return false with errorMsg; failures during the
		/// writes throw instead. withdrawBizNo receives the new bill number on success.
		/// </summary>
		public bool Add(WalletWithdrawInfo entity, SystemConfig systemConfig, out string withdrawBizNo, out string errorMsg, params Object[] args)						
		{
            // Both out values start as null, so a false return leaves withdrawBizNo null.
            withdrawBizNo = null;
            errorMsg = null;

			try
			{
                //检查会员，并检查会员账户是否已经被篡改！
                PRINENOR.Modules.ObneVel.Core.Model.MemberBasicInfo mbInfo = (new PRINENOR.Modules.ObneVel.Core.Business.Member()).GetEntity(entity.MemberID);
                // A missing member, or one with an empty MemberID, is rejected before any balance
                // check.
                if (mbInfo == null || string.IsNullOrEmpty(mbInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }

                //检查会员状态

                string Status = mbInfo.Status;
                // Status is compared with Freezed formatted by ToString("d"), which gives the
                // enum's underlying number as text.
                if (Status == PRINENOR.Modules.ObneVel.Core.Enums.MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能提现！";
                    return false;
                }

                MemberAccountGuard guard = new MemberAccountGuard();
                // The stored balance is checked against its verification code; a failed check
                // stops the withdrawal before the amount is compared with that balance.
                if (!guard.CheckAccountBalance(entity.MemberID, mbInfo.Account_Balance, mbInfo.AccountBalance_Verification_Code, systemConfig))
                {
                    errorMsg = "该会员账户余额异常，暂时不能提现！";
                    return false;
                }
                                
                // Withdrawing the full balance is allowed; only a strictly larger amount is
                // refused, e.g. 100.00 against a balance of 100.00 passes and 100.01 fails.
                if (entity.Withdraw_Amount > mbInfo.Account_Balance)
                {
                    errorMsg = "提现金额（" + entity.Withdraw_Amount.ToString("F2") + "）不能多于会员账户余额（" + mbInfo.Account_Balance.ToString("F2") + "）！";
                    return false;
                }

                //取得新单据编号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.WALLET_WITHDRAW, systemConfig);

                //插入记录

	            using (TransactionWrapper trans = new TransactionWrapper())
	            {
		            try
		            {
			            // The bill number was taken in its own short transaction before this one
			            // begins; this transaction holds all four writes.
			            trans.BeginTrans();

                        int RID;
                        // A false result from the insert is turned into an exception so the catch
                        // below rolls back.
                        if (!walletWithdrawObj.Insert(entity, trans.Transaction, out RID)) throw new Exception("添加提现记录失败！");

                        // withdrawBizNo is set right after the insert, before the remaining
                        // writes.
                        withdrawBizNo = entity.BizNo;

                        //添加账本
                        PRINENOR.Modules.ObneVel.Core.Business.MemberAccountBook accountBookObj = new PRINENOR.Modules.ObneVel.Core.Business.MemberAccountBook();
                        // Math.Abs followed by times -1 makes the ledger amount negative whatever
                        // the sign of Withdraw_Amount, e.g. 50.00 becomes -50.00; the entry shares
                        // trans.Transaction, so it rolls back with the insert.
                        accountBookObj.Add(entity.MemberID, Math.Abs(entity.Withdraw_Amount) * (-1), entity.Withdraw_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, "提现，提现单号：" + entity.BizNo, systemConfig, trans.Transaction);

                        //更新会员账户里的 Total_WithdrawAmount_ByChance
                        PRINENOR.Modules.ObneVel.Core.Business.Member memberObj = new PRINENOR.Modules.ObneVel.Core.Business.Member();
                        // The total is updated with Withdraw_Amount as given, not negated.
                        if (!memberObj.UpdateTotalWithdrawAmount(entity.MemberID, entity.Withdraw_Amount, trans.Transaction)) throw new Exception("更新会员累计提现金额失败！");

                        //更新已经使用的单号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.WALLET_WITHDRAW, trans.Transaction)) throw new Exception("更新单据序号失败！");

			            // Commit comes only after the sequence update, so the used bill number and
			            // the records it labels are committed together.
			            trans.Complete();

			            return true;
		            }
		            catch (Exception)
		            {
			            // Rollback undoes every write made in this transaction, then the exception
			            // goes on to the outer catch for wrapping.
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
                throw new Exception(CODE_PATH + "WalletWithdraw.Add(...):" + ex.Message);
			}
		}		
		
		#endregion	
		
		#region 查询...

        public WalletWithdrawInfo GetEntityByBizNo(string bizNo)
		{
			try
			{
                // Looks up one withdrawal by its bill number, with no checks at this level.
                return walletWithdrawObj.GetEntityByBizNo(bizNo);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetEntityByBizNo(...):" + ex.Message);
			}
		}
				
		/// <summary>
		/// 得到数据,返回DataTable
		/// </summary>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)							
		{
			try
			{                
				// Filter and ordering text are passed through unchanged.
				return walletWithdrawObj.GetDataList(sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 获取分页对象(DataTable)
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页大小</param>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns></returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)											
		{
			try
			{
				return walletWithdrawObj.GetDataList(currPage, pageSize, sqlFilter , orderBy);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 得到记录数
		/// </summary>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                return walletWithdrawObj.GetDataListCnt(sqlFilter);                
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetDataListCnt(...):" + ex.Message);
			}
		}
        
		/// <summary>
		/// 获得模型列表 参数:sqlCondition:传入的 Sql查询条件 orderBy:排序方式
		/// </summary>
		/// <param name="sqlCondition"></param>
		/// <returns></returns>		
		public List<WalletWithdrawInfo> GetList(string sqlCondition, string orderBy)								
       	{
			try
			{
				// Runs the same query as GetDataList(sqlFilter, orderBy), then converts the rows.
				DataTable dtb = walletWithdrawObj.GetDataList(sqlCondition, orderBy);
				
				return ConvertDataTableToEntityList(dtb);
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 列表(可用于分页页面)
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页面大小</param>
		/// <param name="sqlFilter">Sql查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns></returns>
        public List<WalletWithdrawInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				DataTable dtb = walletWithdrawObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
				List<WalletWithdrawInfo> list = ConvertDataTableToEntityList(dtb);		
						
				return list;    
			}
			catch (Exception ex)
			{
                throw new Exception(CODE_PATH + "WalletWithdraw.GetList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 将DataTable转化为实体对象的LIST
		/// </summary>
		/// <param name="dtb"></param>
		/// <returns></returns>
        private List<WalletWithdrawInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
            // An empty table gives an empty list; each row gets its own new WalletWithdrawInfo.
            List<WalletWithdrawInfo> list = new List<WalletWithdrawInfo>();
            WalletWithdrawInfo entity = null;
			for (int i = 0; i < dtb.Rows.Count; i++)
			{
                entity = new WalletWithdrawInfo();
				DataRow dtr = dtb.Rows[i];	
				
				//取表中的字段:
            
				if (dtr["RID"] != DBNull.Value) { entity.RID = Convert.ToInt32(dtr["RID"]); }
                // Each listed column must be present or the row indexer throws; DBNull leaves the
                // property at its default. RID and Settle_Account_ID use Convert.ToInt32,
                // Withdraw_Amount uses Convert.ToDecimal and Withdraw_Date uses
                // Convert.ToDateTime.
                if (dtr["CardNo"] != DBNull.Value) { entity.CardNo = dtr["CardNo"].ToString(); }
				if (dtr["MemberID"] != DBNull.Value) { entity.MemberID = dtr["MemberID"].ToString(); }
				if (dtr["Name"] != DBNull.Value) { entity.Name = dtr["Name"].ToString(); }
				if (dtr["Sex"] != DBNull.Value) { entity.Sex = dtr["Sex"].ToString(); }
				if (dtr["MobileNo"] != DBNull.Value) { entity.MobileNo = dtr["MobileNo"].ToString(); }
                if (dtr["BizNo"] != DBNull.Value) { entity.BizNo = dtr["BizNo"].ToString(); }
                if (dtr["Withdraw_Date"] != DBNull.Value) { entity.Withdraw_Date = Convert.ToDateTime(dtr["Withdraw_Date"]); }
                if (dtr["Withdraw_Amount"] != DBNull.Value) { entity.Withdraw_Amount = Convert.ToDecimal(dtr["Withdraw_Amount"]); }
                if (dtr["Operator_Code"] != DBNull.Value) { entity.Operator_Code = dtr["Operator_Code"].ToString(); }
                if (dtr["Operator_Name"] != DBNull.Value) { entity.Operator_Name = dtr["Operator_Name"].ToString(); }
                if (dtr["Shop_Code"] != DBNull.Value) { entity.Shop_Code = dtr["Shop_Code"].ToString(); }
                if (dtr["Shop_Name"] != DBNull.Value) { entity.Shop_Name = dtr["Shop_Name"].ToString(); }
                if (dtr["PayType_Code"] != DBNull.Value) { entity.PayType_Code = dtr["PayType_Code"].ToString(); }
                if (dtr["PayType_Name"] != DBNull.Value) { entity.PayType_Name = dtr["PayType_Name"].ToString(); }
                if (dtr["Remark"] != DBNull.Value) { entity.Remark = dtr["Remark"].ToString(); }
                if (dtr["Settle_Account_Flag"] != DBNull.Value) { entity.Settle_Account_Flag = dtr["Settle_Account_Flag"].ToString(); }
                if (dtr["Settle_Account_ID"] != DBNull.Value) { entity.Settle_Account_ID = Convert.ToInt32(dtr["Settle_Account_ID"]); }
				
				list.Add(entity); 
			}
			return list;
		}

        /// <summary>
        /// 计算提现总额
        /// </summary>
        /// <returns></returns>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount)
        {
            // totalAmount is set by the data layer's GetTotalAmount for the same filter text.
            try
            {
                //统计总额
                walletWithdrawObj.GetTotalAmount(sqlFilter, out totalAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletWithdraw.GetTotalAmount(...):" + ex.Message);
            }
        }

		#endregion
			
	}
}
