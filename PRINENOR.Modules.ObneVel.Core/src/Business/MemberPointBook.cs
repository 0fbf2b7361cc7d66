/*
 * Records changes to a member's point balance as ledger rows and keeps the member's balance and
 * its verification code in step. Add runs inside a transaction supplied by the caller. It loads
 * the member, checks status, verification code and sufficient balance, writes a ledger row with
 * before and after amounts, applies the change to the member, and stores a new verification code
 * computed from the new balance. Any failure throws, leaving commit or rollback to the caller. The
 * read methods pass queries to the data layer and convert rows to entities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.Business
{
    /// <summary>
    /// 会员积分流水账表业务类
    /// </summary>
    public class MemberPointBook
    {
        #region 变量声明...

        /// <summary>
        /// Message prefix. A failed Add surfaces as
        /// 'Core.MemberPointBook.MemberPointBook.Add(...):' plus the inner text.
        /// </summary>
        private const string CODE_PATH = "Core.MemberPointBook.";

        /// <summary>
        /// Data access object shared by all methods of one instance.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointBook memberPointBookObj;

        #endregion

        #region 类初始化...

        public MemberPointBook()
        {
            memberPointBookObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.MemberPointBook();
        }

        #endregion

        #region 方法...

        #region 记录积分流水账...

        /// <summary>
        /// 记录积分流水账
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <param name="points">积分（正值表示增加，负值表示减少）</param>
        /// <param name="operateDate">操作日期</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员名称</param>
        /// <param name="shopCode">归属门店代码</param>
        /// <param name="shopName">门店名称</param>
        /// <param name="summary">摘要</param>
        /// <param name="systemConfig">系统配置实体</param>
        /// <param name="trans">事务</param>
        /// <returns>是否成功</returns>
        public bool Add(string memberID, int points, 
            DateTime operateDate, string operatorCode, string operatorName, string shopCode, string shopName, string summary, 
            SystemConfig systemConfig, SqlTransaction trans)
        {
            // Add never returns false. It returns true after every step succeeds and otherwise
            // throws, so a caller can treat any exception as the signal to roll back trans.
            try
            {
                #region 校验数据...

                // The member is read through trans, so this lookup takes part in the caller's
                // transaction.
                MemberBasicInfo member = new PRINENOR.Modules.ObneVel.Core.Business.Member().GetEntity(memberID, trans);
                // A null entity and an entity with an empty MemberID both count as not found.
                if (member == null || string.IsNullOrEmpty(member.MemberID)) { throw new Exception("没有找到MemberID值为“" + memberID + "”的记录！"); }

                string mStatus = member.Status;
                // A member in Freezed status is rejected before any points check.
                if (mStatus == MemberStatus.Freezed.ToString("d")) { throw new Exception("该会员已经挂失！"); }

                // The guard first verifies the stored balance against its stored verification code
                // under systemConfig. A mismatch aborts with an exception before anything is
                // written, and the same guard later issues the new code.
                PRINENOR.Modules.ObneVel.Core.Business.MemberAccountGuard guardBiz = new MemberAccountGuard();

                //检查账户积分是否异常
                if (!guardBiz.CheckAccountPoints(memberID, member.Account_Points, member.AccountPoints_Verification_Code, systemConfig))
                {
                    throw new Exception("该会员账户积分异常！");
                }

                // Only deductions are checked. With a balance of 20, points = -30 throws, while
                // -20 is allowed and leaves 0. Math.Abs of int.MinValue raises an
                // OverflowException, which is wrapped like any other failure.
                if (points < 0 && Math.Abs(points) > member.Account_Points) { throw new Exception("会员剩余积分不足！"); }

                #endregion

                #region 记录账务流水...

                MemberPointBookInfo inf = new MemberPointBookInfo();
                inf.MemberID = memberID;
                inf.This_Quantity = points;

                // Pre_Quantity is the balance read above, so After_Quantity is computed here
                // rather than read back: 100 plus 25 gives 125, and 100 plus -40 gives 60.
                inf.Pre_Quantity = member.Account_Points;
                inf.After_Quantity = inf.Pre_Quantity + points;

                inf.Operate_Date = operateDate;
                inf.Operator_Code = operatorCode;
                inf.Operator_Name = operatorName;
                inf.Shop_Code = shopCode;
                inf.Shop_Name = shopName;
                inf.Remark = summary;

                // The ledger row is written before the balance changes. Both writes use trans, so
                // a failure in either can be undone by the caller's rollback.
                if (!memberPointBookObj.Insert(inf, trans)) { throw new Exception("记录积分流水账记录失败！"); }
                // The member balance is adjusted by the delta in points, not set to
                // After_Quantity.
                if (!memberPointBookObj.UpdateMemberPointInfo(inf.MemberID, points, trans)) { throw new Exception("更新账户积分失败！"); }

                // The new verification code is derived from After_Quantity. It therefore matches
                // the stored balance only when the update above changed it by exactly points from
                // the value read earlier.
                string newApVerificationCode = guardBiz.CreateAccountPointsVerificationCode(memberID, inf.After_Quantity, systemConfig);
                if (!guardBiz.UpdateAccountPointsVerificationCode(memberID, newApVerificationCode, trans))
                {
                    throw new Exception("更新账户积分校验码失败！");
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // Only the message is carried into the rethrown exception, with no inner
                // exception.
                throw new Exception(CODE_PATH + "MemberPointBook.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体...

        /// <summary>
        /// 根据主键获取实体
        /// </summary>
        /// <param name="rID">流水ID</param>
        /// <returns>实体对象</returns>
        public MemberPointBookInfo GetEntity(int rID)
        {
            try
            {
                return memberPointBookObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取某一表达式在表中的值...

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and order are passed as SQL text unchanged.
                return memberPointBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据表信息列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>数据集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values go to the data layer without validation.
                return memberPointBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取列表数据数量
        /// </summary>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <returns>列表数据数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts ledger rows for the same kind of filter the list methods take.
                return memberPointBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取实体列表...

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="sqlCondition">条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberPointBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Unpaged query; each matching row becomes a ledger entity.
                DataTable tb = memberPointBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>实体对象列表</returns>
        public List<MemberPointBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable tb = memberPointBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Converts each row to a ledger entity in table order, copying the id, member, three
        /// quantities, date, operator, shop and remark. A DBNull leaves that property at its
        /// default. Convert.ToInt32 and Convert.ToDateTime raise exceptions on values they cannot
        /// convert, and GetList wraps them.
        /// </summary>
        private List<MemberPointBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MemberPointBookInfo> list = new List<MemberPointBookInfo>();
            MemberPointBookInfo inf = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                inf = new MemberPointBookInfo();
                DataRow row = dtb.Rows[i];

                if (row["RID"] != DBNull.Value) { inf.RID = Convert.ToInt32(row["RID"]); }

                if (row["MemberID"] != DBNull.Value) { inf.MemberID = row["MemberID"].ToString(); }
                if (row["This_Quantity"] != DBNull.Value) { inf.This_Quantity = Convert.ToInt32(row["This_Quantity"]); }
                if (row["Pre_Quantity"] != DBNull.Value) { inf.Pre_Quantity = Convert.ToInt32(row["Pre_Quantity"]); }
                if (row["After_Quantity"] != DBNull.Value) { inf.After_Quantity = Convert.ToInt32(row["After_Quantity"]); }
                if (row["Operate_Date"] != DBNull.Value) { inf.Operate_Date = Convert.ToDateTime(row["Operate_Date"]); }
                if (row["Operator_Code"] != DBNull.Value) { inf.Operator_Code = row["Operator_Code"].ToString(); }
                if (row["Operator_Name"] != DBNull.Value) { inf.Operator_Name = row["Operator_Name"].ToString(); }
                if (row["Shop_Code"] != DBNull.Value) { inf.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { inf.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["Remark"] != DBNull.Value) { inf.Remark = row["Remark"].ToString(); }

                list.Add(inf);
            }

            return list;
        }
        #endregion

        #endregion
    }
}
