/*
 * Records signed changes to a member's stored-value balance and serves queries over the resulting
 * ledger rows. Add does all its work inside a SqlTransaction supplied by the caller. It loads the
 * member, refuses frozen members and balances that fail their verification code, then writes a
 * ledger row, updates the wallet and stores a new verification code. The caller can therefore
 * commit or roll back all three writes together. The query methods hand filter and ordering text
 * to DataAccess.MemberAccountBook, and the GetList overloads map rows to MemberAccountBookInfo.
 * Every failure is rethrown with a message that starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 充值实体业务类
    /// </summary>
    public class MemberAccountBook
    {
        #region 成员变量

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "Core.MemberAccountBook.";

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccess.MemberAccountBook memberAccountBookObj;

        #endregion

        #region 构造方法

        /// <summary>
        /// Each instance creates one data access object, and every method below reuses it.
        /// </summary>
        public MemberAccountBook()
        {
            memberAccountBookObj = new DataAccess.MemberAccountBook();
        }

        #endregion

        #region 业务方法

        #region 新增方法

        /// <summary>
        /// amount is signed: a positive value adds to the balance and a negative one spends from
        /// it. The method returns true or throws; no path returns false. The member read and all
        /// three writes go through trans.
        /// </summary>
        public bool Add(string memberID, decimal amount, DateTime operateDate, string operatorCode, string operatorName, string shopCode, string shopName, string summary, SystemConfig systemConfig, SqlTransaction trans)
        {
            try
            {
                // The member is read under the same transaction, so the balance checked below is
                // the one the later writes build on.
                MemberBasicInfo member = new Member().GetEntity(memberID, trans);
                if (member == null || string.IsNullOrEmpty(member.MemberID))
                {
                    throw new Exception("没有找到MemberID值为“" + memberID + "”的记录！");
                }
                string status = member.Status;
                // Status is compared with the enum's numeric string ("d" format), so a frozen
                // member is refused before any write.
                if (status == MemberStatus.Freezed.ToString("d"))
                {
                    throw new Exception("该会员已经挂失！");
                }

                MemberAccountGuard accountGuard = new MemberAccountGuard();
                // The stored balance must agree with its stored verification code before any
                // change is made to it.
                if (!accountGuard.CheckAccountBalance(memberID, member.Account_Balance, member.AccountBalance_Verification_Code, systemConfig))
                {
                    throw new Exception("该会员账户余额异常！");
                }

                // Only debits are checked. With a balance of 50.00 and an amount of -80, Abs gives
                // 80 > 50, so this throws. An amount of -50 is allowed and leaves 0. Credits skip
                // the check.
                if (amount < 0 && Math.Abs(amount) > member.Account_Balance)//如果当前金额小于0，则为消费操作，此时需检查余额是否够支出
                {
                    throw new Exception("会员账户余额（" + member.Account_Balance.ToString("F2") + "）不足！");
                }

                // The ledger row keeps both balances: a Pre of 50.00 plus an amount of -20 gives
                // an After of 30.00. The new verification code below is built from that After
                // value.
                MemberAccountBookInfo entity = new MemberAccountBookInfo();
                entity.MemberID = memberID;
                entity.This_Amount = amount;
                entity.Pre_Amount = member.Account_Balance;
                entity.After_Amount = entity.Pre_Amount + amount;
                entity.Operate_Date = operateDate;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Shop_Code = shopCode;
                entity.Shop_Name = shopName;
                entity.Remark = summary;

                // The ledger row is inserted first. A false result becomes an exception, and
                // rolling back is left to the caller's transaction.
                if (!memberAccountBookObj.Insert(entity, trans))
                {
                    throw new Exception("记录账户流水账记录失败！");
                }

                // The wallet update receives only the delta. The new verification code is computed
                // from entity.After_Amount, so both values come from the same pre-read balance.
                if (!memberAccountBookObj.UpdateMemberWalletInfo(memberID, amount, operateDate, trans))
                {
                    throw new Exception("更新账户余额失败！");
                }

                // The code is regenerated for After_Amount after the wallet update, so the stored
                // code corresponds to the new balance.
                string account_Balance_Verification_Code = accountGuard.CreateAccountBalanceVerificationCode(memberID, entity.After_Amount, systemConfig);
                if (!accountGuard.UpdateAccountBalanceVerificationCode(memberID, account_Balance_Verification_Code, trans))
                {
                    throw new Exception("更新账户余额校验码失败！");
                }
                return true;
            }
            catch (Exception e)
            {
                // Business-rule messages from above are rewrapped too. Only e.Message is carried
                // into the new exception; the original exception is not attached as an inner
                // exception.
                throw new Exception(CODE_PATH + "MemberAccountBook.Insert(...):" + e.Message);
            }
        } 

        #endregion

        #region 查询方法

        /// <summary>
        /// Returns the data layer's table unchanged; sqlFilter and orderBy are passed on as text.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return memberAccountBookObj.GetDataList(sqlFilter, orderBy);

            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// How currPage and pageSize are interpreted, such as whether the first page is 0 or 1, is
        /// left to DataAccess.MemberAccountBook.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberAccountBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Counts rows matching sqlFilter. It can be paired with the paged GetDataList to work out
        /// a page count.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberAccountBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetDataListCnt(...):" + e.Message);
            }
        }


        /// <summary>
        /// Uses the same data layer call as GetDataList(sqlFilter, orderBy), then maps each row to
        /// an entity.
        /// </summary>
        public List<MemberAccountBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = memberAccountBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetList(...):" + e.Message);
            }
        }


        /// <summary>
        /// Paged counterpart of GetList; any page-range handling happens in the data layer.
        /// </summary>
        public List<MemberAccountBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = memberAccountBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "MemberAccountBook.GetList(...):" + e.Message);
            }
        }
        
        #endregion

        #region 公共方法

        /// <summary>
        /// Creates one MemberAccountBookInfo per row in table order. A DBNull column leaves that
        /// property at its default. Every named column must exist in the table, because DataRow's
        /// string indexer throws for an unknown column. An empty table yields an empty list.
        /// </summary>
        private List<MemberAccountBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberAccountBookInfo> entityList = new List<MemberAccountBookInfo>();
            MemberAccountBookInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberAccountBookInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                    entity.RID = Convert.ToInt32(row["RID"]);
                if (row["MemberID"] != DBNull.Value)
                    entity.MemberID = row["MemberID"].ToString();
                if (row["This_Amount"] != DBNull.Value)
                    entity.This_Amount = Convert.ToDecimal(row["This_Amount"]);
                if (row["Pre_Amount"] != DBNull.Value)
                    entity.Pre_Amount = Convert.ToDecimal(row["Pre_Amount"]);
                if (row["After_Amount"] != DBNull.Value)
                    entity.After_Amount = Convert.ToDecimal(row["After_Amount"]);
                if (row["Operate_Date"] != DBNull.Value)
                    entity.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                if (row["Operator_Code"] != DBNull.Value)
                    entity.Operator_Code = row["Operator_Code"].ToString();
                if (row["Operator_Name"] != DBNull.Value)
                    entity.Operator_Name = row["Operator_Name"].ToString();
                if (row["Shop_Code"] != DBNull.Value)
                    entity.Shop_Code = row["Shop_Code"].ToString();
                if (row["Shop_Name"] != DBNull.Value)
                    entity.Shop_Name = row["Shop_Name"].ToString();
                if (row["Remark"] != DBNull.Value)
                    entity.Remark = row["Remark"].ToString();
                entityList.Add(entity);
            }
            return entityList;
        }
        
        #endregion

        #endregion
    }
}
