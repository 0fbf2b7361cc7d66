/*
 * Records signed changes to a member's account balance and reads back the ledger rows. Add works
 * inside the caller's transaction. It loads the member and rejects frozen members, balances that
 * fail their verification-code check, and debits larger than the balance. It then writes one
 * ledger row, applies the amount to the wallet, and stores a new verification code for the
 * resulting balance. The query methods pass filter, order and paging text to the data-access
 * object, and the GetList overloads map the returned rows to entities through
 * ConvertDataTableToEntityList. Add and every query method rethrow failures as a plain Exception
 * whose message starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.BizComponents.Member.Core.Business
{
    /// <summary>
    /// 会员账户流水业务处理
    /// </summary>
    public class MemberAccountBook
    {
        #region 变量定义

        /// <summary>
        /// Put in front of the method name in each rethrown exception message, so the message shows
        /// which business class the error passed through.
        /// </summary>
        private const string CODE_PATH = "Core.MemberAccountBook.";
        /// <summary>
        /// The constructor creates this one data-access instance and every method here reuses it.
        /// Add gives it the caller's transaction, while the query methods pass none.
        /// </summary>
        private DataAccess.MemberAccountBook memberAccountBookObj;

        #endregion

        #region 构造函数

        public MemberAccountBook()
        {
            this.memberAccountBookObj = new DataAccess.MemberAccountBook();
        }

        #endregion


        #region 外部方法列表（新增、修改、删除）

        /// <summary>
        /// 添加会员账户流水账记录
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="amount">账户变动金额</param>
        /// <param name="operateDate">操作时间</param>
        /// <param name="operatorCode">操作人编码</param>
        /// <param name="operatorName">操作人名称</param>
        /// <param name="shopCode">门店编码</param>
        /// <param name="shopName">门店名称</param>
        /// <param name="summary">备注</param>
        /// <param name="systemConfig">系统配置对象</param>
        /// <param name="trans">事务对象</param>
        /// <returns>成功或失败</returns>
        public bool Add(string memberID, decimal amount
            , DateTime operateDate, string operatorCode, string operatorName
            , string shopCode, string shopName, string summary
            , SystemConfig systemConfig, SqlTransaction trans)
        {
            // Any failed check or false result from a write ends as an exception, so the method as
            // written only ever returns true. Steps that already ran are not undone here, so the
            // caller must roll back trans.
            try
            {
                #region 业务简要说明
                //（1）检查账户余额是否异常；
                //（2）记录账户流水账记录；
                //（3）更新会员账户的金额变动记录；
                //（4）返回成功或失败
                #endregion

                Member memberObj = new Member();
                // The member is read with the caller's transaction, so the checks below and the
                // writes that follow use the same unit of work.
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = memberObj.GetEntity(memberID, trans);
                // A null result and an entity with an empty MemberID are both treated as "member
                // not found".
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    throw new Exception("没有找到MemberID值为“" + memberID + "”的记录！");
                }

                //（1）如果账户余额异常，则不能操作账户
                string statusMember = memberInfo.Status;
                // ToString("d") turns the Freezed enum member into its integer as text, so Status
                // must hold that number, not the member name.
                if (statusMember == Entities.Enums.MemberStatus.Freezed.ToString("d"))
                {
                    throw new Exception("该会员已经挂失！");
                }

                //如果账户余额检测不成功，则说明余额存在问题，需要修正。则不能操作账户
                MemberAccountGuard memberAccountGuardObj = new MemberAccountGuard();
                // The stored balance is checked against its stored verification code before any
                // change, so no new row is computed from a balance that fails the check.
                if (!memberAccountGuardObj.CheckAccountBalance(memberID, memberInfo.Account_Balance
                    , memberInfo.AccountBalance_Verification_Code, systemConfig))
                {
                    throw new Exception("该会员账户余额异常！");
                }

                //如果账户余额小于操作金额且操作账户的金额不增加，则提示账户余额不足。多个地方都需要考虑这个特殊情况
                if (amount < 0 && Math.Abs(amount) > memberInfo.Account_Balance)
                {
                    // Only debits are limited, and a debit equal to the balance passes and leaves
                    // zero. For example, with a balance of 50.00, an amount of -60 throws, -50
                    // passes, and +100 is never checked. F2 formats the balance with two decimals.
                    throw new Exception("会员账户余额（" + memberInfo.Account_Balance.ToString("F2") + "）不足！");
                }

                //（2）无论金额怎么变动，都记录流水账本

                //组装会员账户流水账记录对象
                PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo info = new PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo();
                info.MemberID = memberID;
                info.This_Amount = amount;
                info.Pre_Amount = memberInfo.Account_Balance;
                // Both snapshots come from the balance read above. For example, a balance of
                // 120.50 with an amount of -20.50 gives Pre_Amount 120.50 and After_Amount 100.00.
                // This_Amount keeps its sign, so the row shows the direction of the change.
                info.After_Amount = info.Pre_Amount + amount;
                info.Operate_Date = operateDate;
                info.Operator_Code = operatorCode;
                info.Operator_Name = operatorName;

                info.Shop_Code = shopCode;
                info.Shop_Name = shopName;
                info.Remark = summary;

                // The ledger row is written before the wallet update. If a later step throws, this
                // row stays pending in the transaction until the caller rolls it back.
                if (!this.memberAccountBookObj.Insert(info, trans))
                {
                    throw new Exception("记录账户流水账记录失败！");
                }

                //（3）更新会员账户余额
                if (!this.memberAccountBookObj.UpdateMemberWalletInfo(memberID, amount, operateDate, trans))
                {
                    // The wallet update receives the signed amount, not After_Amount, so
                    // After_Amount here and the stored balance agree only if both start from the
                    // same balance.
                    throw new Exception("更新账户余额失败！");
                }

                //变更账户余额校验码
                string verificationCode = memberAccountGuardObj.CreateAccountBalanceVerificationCode(memberID, info.After_Amount, systemConfig);
                // The new code is built from After_Amount, and later CheckAccountBalance calls
                // compare the stored balance against it. If the wallet update and this code
                // disagree, the next Add for this member fails its balance check.
                if (!memberAccountGuardObj.UpdateAccountBalanceVerificationCode(memberID, verificationCode, trans))
                {
                    throw new Exception("更新账户余额校验码失败！");
                }

                //（4）返回成功或失败
                return true;
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, so the original exception type and stack trace
                // are lost. Nested failures read as a chain of prefixes joined by colons.
                throw new Exception(CODE_PATH + "MemberAccountBook.Insert(...):"
                    + ex.Message);
            }
        }

        #endregion


        #region 外部方法列表：依据条件查询会员账户流水账记录表列表

        /// <summary>
        /// 依据条件查询会员账户流水账记录表列表
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员账户流水账记录表列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed to the data-access object unchanged.
                return this.memberAccountBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员账户流水账记录表列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员账户流水账记录表列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // How currPage and pageSize turn into a page of rows, including whether pages
                // count from 0 or 1, is decided by the data-access object.
                return this.memberAccountBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员账户流水账记录表列表,限制记录总数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <returns>会员账户流水账记录表记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter text as GetDataList, so a caller can pair the count with
                // the paged overload to work out page totals.
                return this.memberAccountBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataListCnt(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员账户流水账记录表列表
        /// </summary>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员账户流水账记录表列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo> GetList(
            string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as the DataTable overload, so GetDataList and GetList return
                // the same rows for the same arguments.
                DataTable dtb = this.memberAccountBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 依据条件查询会员账户流水账记录表列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>会员账户流水账记录表列表</returns>
        public List<PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo> GetList(
            int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.memberAccountBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetList(...):"
                    + ex.Message);
            }
        }

        /// <summary>
        /// 转换DataTable到实体列表
        /// </summary>
        /// <param name="dtb">内存数据表对象</param>
        /// <returns>实体列表</returns>
        private List<PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, not null. Columns are read by name, so the
            // result must contain all eleven names used below, or the DataRow indexer throws.
            List<PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo> list = new List<PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo>();
            PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo info = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new PRINENOR.BizComponents.Member.Entities.Models.MemberAccountBookInfo();
                DataRow dtr = dtb.Rows[i];

                // A DBNull column leaves the property at the entity's default value, so a database
                // null and a value never set look the same to callers.
                if (dtr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type. A value it cannot convert
                    // throws, and the calling GetList rewraps that exception.
                    info.RID = Convert.ToInt32(dtr["RID"]);
                }
                if (dtr["MemberID"] != DBNull.Value)
                {
                    info.MemberID = dtr["MemberID"].ToString();
                }
                if (dtr["This_Amount"] != DBNull.Value)
                {
                    // The amounts are read as decimal, so This_Amount keeps the sign Add gave it,
                    // and After_Amount minus Pre_Amount equals it for rows written by Add.
                    info.This_Amount = Convert.ToDecimal(dtr["This_Amount"]);
                }
                if (dtr["Pre_Amount"] != DBNull.Value)
                {
                    info.Pre_Amount = Convert.ToDecimal(dtr["Pre_Amount"]);
                }
                if (dtr["After_Amount"] != DBNull.Value)
                {
                    info.After_Amount = Convert.ToDecimal(dtr["After_Amount"]);
                }
                if (dtr["Operate_Date"] != DBNull.Value)
                {
                    info.Operate_Date = Convert.ToDateTime(dtr["Operate_Date"]);
                }
                if (dtr["Operator_Code"] != DBNull.Value)
                {
                    info.Operator_Code = dtr["Operator_Code"].ToString();
                }
                if (dtr["Operator_Name"] != DBNull.Value)
                {
                    info.Operator_Name = dtr["Operator_Name"].ToString();
                }

                if (dtr["Shop_Code"] != DBNull.Value)
                {
                    info.Shop_Code = dtr["Shop_Code"].ToString();
                }
                if (dtr["Shop_Name"] != DBNull.Value)
                {
                    info.Shop_Name = dtr["Shop_Name"].ToString();
                }
                if (dtr["Remark"] != DBNull.Value)
                {
                    info.Remark = dtr["Remark"].ToString();
                }

                // A new entity is created for each row, so the list entries do not share state.
                list.Add(info);
            }
            return list;
        }

        #endregion
    }
}
