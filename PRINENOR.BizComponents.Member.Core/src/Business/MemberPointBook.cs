/*
 * Posts a change to a member's point balance and reads back the point ledger. Add loads the member
 * in the caller's transaction and refuses frozen members. It checks the stored balance against its
 * verification code through MemberAccountGuard, writes a ledger row with before and after
 * balances, updates the member's point totals, and stores a new verification code for the new
 * balance. Every step of Add uses the same SqlTransaction, which this method never commits. The
 * query methods forward to one data-access object and wrap any exception with the CODE_PATH
 * prefix.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Transactions;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using PRINENOR.FX.Core.Config;


namespace PRINENOR.BizComponents.Member.Core.Business
{
    public class MemberPointBook
    {
        #region internal variable
        /// <summary>
        /// 代码文件路径
        /// </summary>
        private const string CODE_PATH = "Core.MemberPointBook.";
        /// <summary>
        /// “会员积分流水帐”对象
        /// </summary>
        private PRINENOR.BizComponents.Member.Core.DataAccess.MemberPointBook memberPointBookObj;
        #endregion /* internal variable */
        #region constructor
        public MemberPointBook()
        {
            memberPointBookObj = new PRINENOR.BizComponents.Member.Core.DataAccess.MemberPointBook();
        }
        #endregion /* constructor */

        //增加
        public bool Add(string memberID, int points, DateTime operateDate, string operatorCode, string operatorName,
            string shopCode, string shopName, string summary, SystemConfig systemConfig, System.Data.SqlClient.SqlTransaction trans)
        {
            // Every check below throws instead of returning false, and the catch at the end
            // rewraps it, so a caller sees messages such as
            // "Core.MemberPointBook.MemberPointBook.Add(...):" plus the original text; Add either
            // returns true or throws.
            try
            {
                Member memberObj = new Member();
                // The member is read through the same transaction as the writes below, so the
                // balance used for the checks and the ledger comes from inside that transaction.
                MemberBasicInfo memberInfo = memberObj.GetEntity(memberID,trans);
                // A null result and a result with an empty MemberID both count as not found.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID) == true)
                {
                    throw new Exception("没有找到MemberID值为“" + memberID + "”的记录！");
                }
                // Status is compared with the numeric text of MemberStatus.Freezed, which the "d"
                // enum format produces.
                string status = memberInfo.Status;
                //若会员已挂失，则不允平当前操作
                if (status == MemberStatus.Freezed.ToString("d"))
                {
                    throw new Exception("该会员已经挂失！");
                }

                #region 账户积分安全校验

                MemberAccountGuard guard = new MemberAccountGuard();
                // The stored balance must match its stored verification code before any change is
                // made; a mismatch stops the operation before anything is written.
                if (!guard.CheckAccountPoints(memberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, systemConfig))
                {
                    throw new Exception("该会员账户积分异常！");
                }
                #endregion

                // Only deductions are checked against the balance; positive points and zero always
                // pass. With Account_Points 120, points -150 is refused because 150 > 120, while
                // -120 is allowed and leaves 0.
                if (points < 0 && Math.Abs(points) > memberInfo.Account_Points)
                {
                    throw new Exception("会员剩余积分不足！");
                }

                //登记积分流水帐
                MemberPointBookInfo entity = new MemberPointBookInfo();
                entity.MemberID = memberID;
                entity.This_Quantity = points;
                // Before and after balances come from the member read above: balance 120 with
                // points -50 gives Pre_Quantity 120 and After_Quantity 70.
                entity.Pre_Quantity = memberInfo.Account_Points;
                entity.After_Quantity = entity.Pre_Quantity + points;
                entity.Operate_Date = operateDate;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Shop_Code = shopCode;
                entity.Shop_Name = shopName;
                entity.Remark = summary;
                // The ledger insert comes first and the totals update second, both in trans; a
                // false result from either becomes an exception, so the later steps are skipped.
                if (!memberPointBookObj.Insert(entity,trans))
                {
                    throw new Exception("记录积分流水账记录失败！");
                }
                //更新账户积分统计信息
                if (!memberPointBookObj.UpdateMemberPointInfo(entity.MemberID, points,trans))
                {
                    throw new Exception("更新账户积分失败！");
                }
                //重新计算账户积分校验码
                string verificationCode = guard.CreateAccountPointsVerificationCode(memberID, entity.After_Quantity, systemConfig);
                //更新账户校验码
                if (!guard.UpdateAccountPointsVerificationCode(memberID, verificationCode, trans))
                {
                    // The new verification code is built from After_Quantity computed above, so
                    // the next CheckAccountPoints for this member compares against that figure; if
                    // storing it fails, the whole Add is reported as failed.
                    throw new Exception("更新账户积分校验码失败！");
                }
                // Reached only after the ledger row, the totals and the verification code have all
                // been written.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.Add(...):" + ex.Message );
            }
        }

        //获取指定的记录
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

        //按过滤条件得到DataTable
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy pass to the data-access layer unchanged; nothing is quoted
                // or checked here.
                return memberPointBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件及分页得到DataTable
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return memberPointBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataList(...):" + ex.Message);
            }
        }

        //按过滤条件得到结果集数量
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return memberPointBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetDataListCnt(...):" + ex.Message);
            }
        }

        //根据过滤条件取实体列表
        public List<MemberPointBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Maps the unpaged query result to entities with the local converter below.
                DataTable dt = memberPointBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetList(...):" + ex.Message);
            }
        }
        //根据过滤条件及分页去实体列表
        public List<MemberPointBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dt = memberPointBookObj.GetDataList(currPage,pageSize,sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberPointBook.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<MemberPointBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // One entity per row in table order; an empty table gives an empty list.
            List<MemberPointBookInfo> list = new List<MemberPointBookInfo>();
            MemberPointBookInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new MemberPointBookInfo();

                DataRow dr = dtb.Rows[i];
                // DBNull columns are skipped, leaving the entity's default value; each named
                // column must be present in the table, or the DataRow indexer throws.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["This_Quantity"] != DBNull.Value)
                {
                    // Quantities go through Convert.ToInt32, so a non-numeric value or one outside
                    // the int range throws.
                    entity.This_Quantity = Convert.ToInt32(dr["This_Quantity"]);
                }
                if (dr["Pre_Quantity"] != DBNull.Value)
                {
                    entity.Pre_Quantity = Convert.ToInt32(dr["Pre_Quantity"]);
                }
                if (dr["After_Quantity"] != DBNull.Value)
                {
                    entity.After_Quantity = Convert.ToInt32(dr["After_Quantity"]);
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                list.Add(entity);
            }
            return list;
        }
    }
}
