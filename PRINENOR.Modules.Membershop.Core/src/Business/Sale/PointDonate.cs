/*
 * Records point donations to members and reverses them, writing to both the donation table and the
 * member point book. The public Add checks that the member exists, is not frozen and has valid
 * account points. It then opens a TransactionWrapper and hands its transaction to the
 * transactional Add, which issues a bill number, inserts the row, posts the points and advances
 * the bill sequence. CXBill reverses a free donation inside its own transaction: it inserts a
 * negated copy under a derived number, marks the original canceled and posts the negative points.
 * Rule failures come back as false with errorMsg; unexpected errors are rethrown with CODE_PATH
 * prepended.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.Sale
{
    #region
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    
    using PRINENOR.BizComponents.SystemBasic;
    using PRINENOR.Modules.Membershop.Core.DataAccess.Sale;
    using PRINENOR.Modules.Membershop.Core.Enums;
    using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
    using PRINENOR.Modules.Membershop.Core.Models.Sale;
    using PRINENOR.FX.Core.Config;
    using PRINENOR.BizComponents.Member.API;
    using PRINENOR.BizComponents.Member.Entities.Enums;
    using PRINENOR.BizComponents.Member.Entities.Models;
using Member = PRINENOR.BizComponents.Member.API.Member;
    #endregion
    public class PointDonate
    {
        /// <summary>
        /// Prefix put in front of every rethrown exception message, followed by the class and
        /// method name, e.g. "Core.PointDonate.PointDonate.Add(...):" plus the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.PointDonate.";

        /// <summary>
        /// One data-access instance created by the constructor and shared by every method; each
        /// call passes its own transaction, or none, explicitly.
        /// </summary>
        private DataAccess.Sale.PointDonate pointDonateObj;

        public PointDonate()
        {
            pointDonateObj = new DataAccess.Sale.PointDonate();
        }
        /// <summary>
        /// Transactional worker: the caller owns trans and must commit or roll it back. Every
        /// failure is thrown rather than reported, so when this method returns at all it returns
        /// true.
        /// </summary>
        public bool Add(PointDonateInfo entity, SystemConfig systemConfig, out string bizNo, SqlTransaction trans)
        {
            // The bill number is generated before the insert so that the stored row, the
            // point-book remark and the out parameter all carry the same BizNo.
            entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.POINT_DONATE, systemConfig, trans);
            bizNo = entity.BizNo;
            int no;
            // The identity returned in no is not used further here; only success of the insert
            // matters.
            if (!this.pointDonateObj.Insert(entity, trans, out no))
            {
                throw new Exception("添加积分赠送记录失败！");
            }

            string pointBookRemark = string.Empty;
            // Donate_Type holds the enum's numeric value as a string, because ToString("d")
            // formats an enum as its decimal number, so the comparison is against that digit
            // string, not the member name.
            if (entity.Donate_Type == PointDonateType.ChargeDonate.ToString("d"))
            {
                pointBookRemark = "充值赠送，交易流水号：" + entity.BizNo;
            }
            else if (entity.Donate_Type == PointDonateType.ConsumeDonate.ToString("d"))
            {
                pointBookRemark = "消费赠送，交易流水号：" + entity.BizNo;
            }
            else if (entity.Donate_Type == PointDonateType.FreeDonate.ToString("d"))
            {
                pointBookRemark = "自由赠送，交易流水号：" + entity.BizNo;
            }
            else
            {
                pointBookRemark = "交易流水号：" + entity.BizNo;
            }
            // Posts Donate_Points to the member's point book in the same transaction as the
            // donation row, so a failure here also rolls back the insert once the caller rolls
            // back.
            Member.AddPointBookItem(entity.MemberID, entity.Donate_Points, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, pointBookRemark, systemConfig, trans);

            // The shop's sequence counter is advanced only after the insert and the point posting
            // succeed. A failure throws so that the caller's rollback also discards the issued
            // number.
            if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.POINT_DONATE, trans))
            {
                throw new Exception("更新单据序号失败！");
            }

            return true;
        }
        /// <summary>
        /// 添加积分赠送记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="systemConfig"></param>
        /// <param name="errorMsg">返回的错误消息，如果为null则说明添加成功</param>
        /// <param name="args">参数，暂时无用</param>
        /// <returns></returns>
        public bool Add(PointDonateInfo entity, SystemConfig systemConfig, out string bizNo, out string errorMsg, params object[] args)
        {
            // The out parameters are cleared first so that every early return, whether it succeeds
            // or fails a rule, leaves them defined.
            bizNo = null;
            errorMsg = null;
            try
            {
                //判定会员信息是否完整且合法
                MemberBasicInfo mbrInfo = Member.GetEntity(entity.MemberID);
                // An entity without a MemberID counts as missing, just like a null result.
                if (mbrInfo == null || string.IsNullOrEmpty(mbrInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }
                string status = mbrInfo.Status;
                if (status == MemberStatus.Freezed.ToString("d"))
                {
                    errorMsg = "该会员已经挂失，暂时不能赠送积分！";
                    return false;
                }

                // The stored Account_Points is checked against its verification code before any
                // points are added, so a balance that fails the check is never built on.
                if (!Member.CheckAccountPoints(entity.MemberID, mbrInfo.Account_Points, mbrInfo.AccountPoints_Verification_Code, systemConfig))
                {
                    errorMsg = "该会员账户积分异常，暂时不能赠送积分！";
                    return false;
                }

                // Validation above runs outside the transaction; only the writes made by the
                // transactional Add are covered by it.
                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();
                        // On success bizNo holds the number assigned by the transactional Add. If
                        // it throws, the catch below rolls back and rethrows to the outer handler.
                        this.Add(entity, systemConfig, out bizNo, trans.Transaction);
                        trans.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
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
                // All exceptions, including rollback failures, reach the caller as a new Exception
                // whose message is CODE_PATH plus the method name plus the inner message; only the
                // message text of the inner exception is carried over.
                throw new Exception(CODE_PATH + "PointDonate.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// Reverses one donation identified by its key. Checks run in order: the record exists, it
        /// is not already canceled, it is not itself a reversal, it is in the caller's shop, and it
        /// is a free donation. When actType is "2" the same operator is also required, and the
        /// member must have enough points. The first failed check sets errorMsg and returns false.
        /// </summary>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            cxBillNo = null;
            errorMsg = null;
            try
            {
                PointDonateInfo entity = this.GetEntity(key);
                // RID 0 is treated the same as a null result, meaning no record was found.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }
                // A canceled original cannot be reversed twice; the reversal itself is stored as
                // Normal but with the reversal bill type, so the next check blocks reversing a
                // reversal.
                if (entity.Bill_Status == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"))
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }
                if (entity.Bill_Type == PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d"))
                {
                    errorMsg = "该笔交易是撤销交易，不能撤销！";
                    return false;
                }
                if (shopCode != entity.Shop_Code)
                {
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }
                if (entity.Donate_Type != PointDonateType.FreeDonate.ToString("d"))
                {
                    errorMsg = "赠送类型不是“自由赠送”的积分，不能在此进行撤销！";
                    return false;
                }
                // The same-operator rule applies only when actType is "2"; any other value skips
                // it.
                if (actType == "2" && operatorCode != entity.Operator_Code)
                {
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }
                MemberBasicInfo member = Member.GetEntity(entity.MemberID);
                // The full donated amount must still be available. For example, with 30 points and
                // a 50-point donation the check fails, while a balance of exactly 50 passes and
                // drops to 0.
                if (member.Account_Points < entity.Donate_Points)
                {
                    errorMsg = "会员当前可用积分不足！";
                    return false;
                }

                //准备主记录数据
                entity.Donate_Points = entity.Donate_Points * -1;
                entity.Bill_Status = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Normal.ToString("d");
                entity.Bill_Type = PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillType.CXBill.ToString("d");
                entity.Operate_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // BCX_BizNo links the reversal back to the original bill number; it must be set
                // before BizNo is overwritten on the next line.
                entity.BCX_BizNo = entity.BizNo;
                // The reversal number drops as many leading characters as the normal prefix has
                // and puts the reversal prefix in front. With prefixes "N" and "C", "N0001"
                // becomes "C0001". No new sequence number is issued, so the shop counter is not
                // touched.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                //传递出新单据的业务流水号
                cxBillNo = entity.BizNo;

                using (TransactionWrapper trans = new TransactionWrapper())
                {
                    try
                    {
                        trans.BeginTrans();

                        int insertedID = 0;

                        //插入积分赠送类型撤销单
                        if (!this.pointDonateObj.Insert(entity, trans.Transaction, out insertedID))
                        {
                            throw new Exception("插入主记录失败！");
                        }

                        //更新被撤销本单为已撤销状态
                        if (!this.pointDonateObj.UpdateBillStatus(key, PRINENOR.Modules.Membershop.Core.Enums.Transaction.BillStatus.Canceled.ToString("d"), trans.Transaction))
                        {
                            throw new Exception("更新原单据状态失败！");
                        }
                        // Stores the reversal's BizNo on the original row, which with BCX_BizNo on
                        // the reversal links the two bills in both directions.
                        if (!this.pointDonateObj.UpdateCXBizNo(key, entity.BizNo, trans.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo字段失败！");
                        }

                        string pointBookRemark = string.Empty;
                        // Because the earlier check admits only free donations, the remark built
                        // here carries the free-donation text with the reversal's bill number.
                        if (entity.Donate_Type == PointDonateType.ChargeDonate.ToString("d"))
                        {
                            pointBookRemark = "充值赠送，交易流水号：" + entity.BizNo;
                        }
                        else if (entity.Donate_Type == PointDonateType.ConsumeDonate.ToString("d"))
                        {
                            pointBookRemark = "消费赠送，交易流水号：" + entity.BizNo;
                        }
                        else if (entity.Donate_Type == PointDonateType.FreeDonate.ToString("d"))
                        {
                            pointBookRemark = "自由赠送，交易流水号：" + entity.BizNo;
                        }
                        else
                        {
                            pointBookRemark = "交易流水号：" + entity.BizNo;
                        }
                        // Posts the negated amount, so the member's points drop by the original
                        // donation inside the same transaction.
                        Member.AddPointBookItem(entity.MemberID, entity.Donate_Points, entity.Operate_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name, pointBookRemark, systemConfig, trans.Transaction);

                        trans.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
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
                // Same rewrapping as Add: the caller sees CODE_PATH, the method name and the inner
                // message.
                throw new Exception(CODE_PATH + "PointDonate.CXBill(...):" + ex.Message);
            }
        }
        #region"原来的普通增删改查方法"

        /// <summary>
        /// 删除指定主键的积分赠送日志
        /// </summary>
        /// <param name="rID"></param>
        /// <param name="errorMsg">返回的错误消息，如果为null则说明删除成功</param>
        /// <param name="args">参数，暂时无用</param>
        /// <returns></returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // errorMsg is never set here; the result is whatever the data-access Delete returns,
            // and exceptions are rewrapped.
            errorMsg = null;
            try
            {
                return this.pointDonateObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.Delete(...):" + ex.Message);
            }
        }

        public bool Update(PointDonateInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                #region 如果更新名称则判断名称是否重复
                // The duplicate-name check runs only when the name changed. Otherwise ExistsByName
                // would find the record being updated and reject an unchanged name.
                if (entity.Name != oldName)
                {
                    if (this.ExistsByName(entity.Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Name + "]的礼品赠送日志！";
                        return false;
                    }
                }
                #endregion
                // The data-access Update runs without a transaction, so it commits on its own.
                return this.pointDonateObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.Update(...):" + ex.Message);
            }
        }

        public bool ExistsByID(int rID)
        {
            try
            {
                // Thin pass-through; like the other lookups it only adds the CODE_PATH prefix to
                // any exception message.
                return this.pointDonateObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string name)
        {
            try
            {
                return this.pointDonateObj.ExistsByName(name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.ExistsByName(...):" + ex.Message);
            }
        }

        public PointDonateInfo GetEntity(int rID)
        {
            try
            {
                // Returns whatever the data-access layer gives back; CXBill treats a null result
                // or RID 0 as a missing record.
                return this.pointDonateObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetEntity(...):" + ex.Message);
            }
        }
        public PointDonateInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                return this.pointDonateObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetEntityByBizNo(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据过滤条件及排序取得数据表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed to the data-access layer unchanged.
                return this.pointDonateObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataList(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 根据指定的过滤条件及排序取得数据表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments are forwarded as given; this layer does not check page number
                // or size.
                return this.pointDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据过滤条件返回数据表记录条数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows for the same sqlFilter, so with the paged GetDataList it lets
                // callers work out the number of pages.
                return this.pointDonateObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetDataListCnt(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 根据过滤条件及排序取得数据表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<PointDonateInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Loads the unpaged table and maps it to entities, so the columns it returns must
                // match those read by the converter.
                DataTable dtb = this.pointDonateObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetList(...):" + ex.Message);
            }

        }
        /// <summary>
        /// 根据指定的过滤条件及排序取得数据表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<PointDonateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same mapping over one page of rows.
                DataTable dtb = this.pointDonateObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one entity per row in table order; an empty table gives an empty list. Only the
        /// fourteen columns named below are read, and each must exist in the table, since indexing
        /// a DataRow by a missing column name throws.
        /// </summary>
        private List<PointDonateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<PointDonateInfo> list = new List<PointDonateInfo>();
            PointDonateInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new PointDonateInfo();
                DataRow row = dtb.Rows[i];
                #region
                // A DBNull column is skipped, so the property keeps the default it had on the new
                // PointDonateInfo.
                if (row["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["CardNo"] != DBNull.Value)
                {
                    entity.CardNo = row["CardNo"].ToString();
                }
                if (row["MemberID"] != DBNull.Value)
                {
                    entity.MemberID = row["MemberID"].ToString();
                }
                if (row["Name"] != DBNull.Value)
                {
                    entity.Name = row["Name"].ToString();
                }
                if (row["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = row["MobileNo"].ToString();
                }
                if (row["Donate_Type"] != DBNull.Value)
                {
                    entity.Donate_Type = row["Donate_Type"].ToString();
                }
                if (row["BizNo"] != DBNull.Value)
                {
                    entity.BizNo = row["BizNo"].ToString();
                }
                if (row["Donate_Points"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws if the stored value cannot be read as a 32-bit
                    // integer, and the caller's catch then rewraps that exception.
                    entity.Donate_Points = Convert.ToInt32(row["Donate_Points"]);
                }
                if (row["Operate_Date"] != DBNull.Value)
                {
                    entity.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    entity.Remark = row["Remark"].ToString();
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = row["Shop_Name"].ToString();
                }
                #endregion
                // A fresh entity is created on each pass, so every list element is a separate
                // object even though one variable is reused.
                list.Add(entity);
            }
            return list;
        }       
        #endregion
    }
}
