/*
 * Records member wallet top-ups and their reversals, and reads stored charge records. Add checks
 * the member, takes a new bill number, then in one database transaction inserts the charge, links
 * any online-payment order, posts the amount to the member's account book, raises the member's
 * charge totals and advances the shop's bill sequence. CXBill loads an existing charge and checks
 * that it can still be reversed. It then turns that record into a negated reversal bill and, in
 * one transaction, inserts it, marks the original canceled, links the two and posts the negative
 * amounts. Validation failures return false with errorMsg set, while every public method wraps any
 * thrown exception in a new one whose message starts with CODE_PATH.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.Transaction;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using Member = PRINENOR.BizComponents.Member.API.Member;

namespace PRINENOR.Modules.Membershop.Core.Business.Charge
{
    /// <summary>
    /// 会员充值
    /// </summary>
    public class WalletCharge
    {
        #region 常量
        /// <summary>
        /// Prefix for every wrapped exception message, so a failure in Add reads
        /// "Core.WalletCharge.WalletCharge.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.WalletCharge.";
        #endregion

        #region 字段

        /// <summary>
        /// Data-access object for charge rows, shared by all methods of this instance; writes run
        /// on whatever transaction is passed to them.
        /// </summary>
        private DataAccess.Charge.WalletCharge walletChargeObj;

        #endregion

        #region 构造函数

        /// <summary>
        /// Each instance creates its own data-access object, so nothing is shared between
        /// instances.
        /// </summary>
        public WalletCharge()
        {
            walletChargeObj = new DataAccess.Charge.WalletCharge();
        }

        #endregion

        #region Add
        /// <summary>
        /// Add
        /// </summary>
        public bool Add(WalletChargeInfo entity, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg, params object[] args)
        {
            // Both out values are cleared first, so they are null on every early false return.
            chargeBizNo = null;
            errorMsg = null;
            try
            {
                #region 检查会员是否存在，是否挂失...
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = Member.GetEntity(entity.MemberID);
                // A missing member and a record with an empty MemberID are treated the same way.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = string.Format("MemberID为“{0}”的会员不存在或已丢失！", entity.MemberID);
                    return false;
                }
                else
                {
                    //挂失检查
                    string memberStatus = memberInfo.Status;
                    // Status is stored as text, so the enum's integer value is formatted as
                    // decimal digits before comparing; a member in the Freezed state cannot be
                    // charged.
                    if (memberStatus == ((int)MemberStatus.Freezed).ToString("d"))
                    {
                        errorMsg = "该会员已经挂失，不能充值！";
                        return false;
                    }
                    //账户余额验证检查
                    if (Member.CheckAccountBalance(entity.MemberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, systemConfig) == false)
                    {
                        // The stored balance failed the check against its verification code, so
                        // the charge is refused before any write.
                        errorMsg = "该会员账户余额异常，暂时不能充值！";
                        return false;
                    }
                }
                #endregion

                #region 插入数据
                // The bill number is taken before the transaction starts; the matching sequence
                // update runs last inside the transaction, so it is committed only together with
                // this bill.
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, BizTransactionType.WALLET_CHARGE, systemConfig);
                //数据库事务
                using (TransactionWrapper transactionWrapper = new TransactionWrapper())
                {
                    // The inner try rolls back and rethrows; the outer catch then wraps the
                    // message with CODE_PATH.
                    try
                    {
                        // The transaction has to be begun before its Transaction is handed to any
                        // of the writes below.
                        transactionWrapper.BeginTrans();
                        int newPK = 0;

                        #region 添加会员充值数据
                        // A new charge is always a normal bill in normal status with no reversal
                        // links; CXBill reads these fields to decide whether a bill may be
                        // reversed.
                        entity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                        entity.Bill_Type = ((int)BillType.NormalBill).ToString("d");
                        entity.BCX_BizNo = "";
                        entity.CX_BizNo = "";
                        // A failed insert is turned into an exception so the catch block rolls the
                        // transaction back.
                        if (walletChargeObj.Insert(entity, transactionWrapper.Transaction, out newPK) == false)
                        {
                            throw new Exception("添加充值记录失败！");
                        }
                        // The out value is set before commit, but any later failure throws rather
                        // than returning, so callers only use it after a true result.
                        chargeBizNo = entity.BizNo;
                        #endregion

                        #region 更新在线支付本地系统订单号
                        //更新在线支付本地系统订单号
                        if (string.IsNullOrEmpty(entity.Payonline_OrderNo) == false)
                        {
                            // Runs only when an online order number is present and ties that order
                            // to this bill inside the same transaction.
                            bool isUpdated = new Payonline().UpdateLocalSystemOrderInfo(entity.Payonline_OrderNo, entity.BizNo, transactionWrapper.Transaction);
                            if (isUpdated == false)
                            {
                                throw new Exception("更新在线支付本地系统订单信息失败！");
                            }
                        }
                        #endregion

                        #region 更新会员账户余额
                        //充值到会员账户（赠送到会员账户不另外计）
                        //1、写会员账户日志
                        Member.AddAccountBookItem(
                            entity.MemberID,
                            entity.Charge_Amount,
                            entity.Charge_Date,
                            entity.Operator_Code,
                            entity.Operator_Name,
                            entity.Shop_Code,
                            entity.Shop_Name,
                            string.Format("账户充值，交易流水号：{0}", entity.BizNo),
                            systemConfig,
                            transactionWrapper.Transaction
                            );
                        #endregion

                        #region 更新会员相应的统计信息
                        // The account book above received Charge_Amount, but the cumulative charge
                        // total grows by Pay_Amount, so the two figures can differ.
                        if (Member.UpdateTotalChargeAmount(entity.MemberID, entity.Pay_Amount, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新会员累计充值金额失败！");
                        }
                        // The charge count always rises by exactly one per call.
                        if (Member.UpdateTotalChargeCount(entity.MemberID, 1, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新会员累计充值次数失败！");
                        }
                        //消费时间更新为最近（充值）时间
                        if (Member.UpdateLastConsumeDate(entity.MemberID, entity.Charge_Date, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新最后一次充值时间失败！");
                        }
                        #endregion

                        #region 更新单据序号表
                        // Advances the sequence behind the number taken at the start; a rollback
                        // leaves it with the other writes undone.
                        if (BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, BizTransactionType.WALLET_CHARGE, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新单据序号失败！");
                        }
                        #endregion

                        #region 提交事务
                        // Commit; this is the only path that returns true.
                        transactionWrapper.Complete();
                        return true;
                        #endregion
                    }
                    catch (Exception)
                    {
                        // Rolls back every write made so far in this transaction, then passes the
                        // exception on.
                        transactionWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        transactionWrapper.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception is not attached as the
                // inner exception.
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region CXBill
        /// <summary>
        /// CXBill
        /// </summary>
        public bool CXBill(int key, string operatorCode, string operatorName, string proxyCode, string proxyName, string shopCode, string reason, string actType, SystemConfig systemConfig, out string cxBillNo, out string errorMsg, params object[] args)
        {
            // Both out values start as null so every early return leaves them unset.
            cxBillNo = null;
            errorMsg = null;
            try
            {
                #region 检查
                // The key is the record's RID; a null result or an RID of 0 counts as not found.
                WalletChargeInfo entity = GetEntity(key);
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "交易记录不存在或已经删除！";
                    return false;
                }
                //检查：是否已经撤销
                if (entity.Bill_Status == ((int)BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该笔交易已经撤销过，不能再次撤销！";
                    return false;
                }
                // A reversal bill cannot itself be reversed; only normal, uncanceled bills pass
                // these two checks.
                if (entity.Bill_Type == ((int)BillType.CXBill).ToString("d"))
                {
                    errorMsg = "该笔交易是撤销单，不能撤销！";
                    return false;
                }
                //检查：跨店撤销交易
                if (shopCode != entity.Shop_Code)
                {
                    // The reversal must come from the same shop that recorded the original charge.
                    errorMsg = "不能跨店撤销交易！";
                    return false;
                }
                //检查：操作员/线上
                if (actType == "2" && operatorCode != entity.Operator_Code)
                {
                    // Only when actType is "2" must the operator match the original; any other
                    // value skips this check.
                    errorMsg = "所选操作员与原交易的操作员必须是同一个人！";
                    return false;
                }
                //检查：撤单时限
                if (systemConfig.BizConfigInfo.WalletCharge_Cx_TimeLimit != 0)
                {
                    // Elapsed hours since the original charge. With a limit of 24, a charge made
                    // 30 hours ago is refused; one made exactly 24 hours ago passes because the
                    // comparison is strict. A limit of 0 turns the check off.
                    double hour = (DateTime.Now - entity.Charge_Date).TotalHours;
                    if (hour > systemConfig.BizConfigInfo.WalletCharge_Cx_TimeLimit)
                    {
                        errorMsg = "已超过撤单时限（撤单时限："+ systemConfig.BizConfigInfo.WalletCharge_Cx_TimeLimit.ToString() +"小时）！";
                        return false;
                    }
                }
                //检查：会员是否存在，是否挂失...
                PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = Member.GetEntity(entity.MemberID);
                // Same member existence rule as in Add.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorMsg = string.Format("MemberID为“{0}”的会员不存在或已丢失！", entity.MemberID);
                    return false;
                }
                else
                {
                    //检查账户余额，如果已透支则不能撤单
                    if(memberInfo.Account_Balance < entity.Charge_Amount)
                    {
                        // The whole Charge_Amount leaves the account on reversal, so the balance
                        // must cover it; with a balance of 80.00 and a charge of 100.00 the
                        // reversal is refused.
                        errorMsg = "会员账户余额不足，无法撤单！ \n注：会员账户当前余额为："+ memberInfo.Account_Balance.ToString("F2") +"，撤单需要从会员账户中扣除："+ entity.Charge_Amount.ToString("F2");
                        return false;
                    }
                    //账户余额验证检查
                    if (Member.CheckAccountBalance(entity.MemberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, systemConfig) == false)
                    {
                        // Same balance verification as in Add, checked after the coverage test.
                        errorMsg = "该会员账户余额异常，暂时不能撤单！";
                        return false;
                    }
                }
                #endregion

                #region 保存历史记录
                // The loaded original is reused as the reversal record. Its amounts are negated,
                // for example 100 becomes -100, so the account book and total updates below
                // subtract instead of add.
                entity.Charge_Amount = entity.Charge_Amount * -1;
                entity.Donate_Amount = entity.Donate_Amount * -1;
                entity.Pay_Amount = entity.Pay_Amount * -1;
                // The reversal itself is stored in normal status with the reversal bill type,
                // which later blocks reversing it again.
                entity.Bill_Status = ((int)BillStatus.Normal).ToString("d");
                entity.Bill_Type = ((int)BillType.CXBill).ToString("d");
                // Date and operator now describe the reversal, not the original charge.
                entity.Charge_Date = DateTime.Now;
                entity.Operator_Code = operatorCode;
                entity.Operator_Name = operatorName;
                entity.Remark = reason;
                // The reversal starts as not yet settled by the operator.
                entity.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                // BCX_BizNo keeps the original bill number, since BizNo is replaced on the next
                // line.
                entity.BCX_BizNo = entity.BizNo;
                // The reversal number is the reversal prefix plus the original number with the
                // normal prefix's length cut off. With a normal prefix of length 2 and an original
                // of "XY123", the result is the reversal prefix followed by "123". An original
                // shorter than the prefix makes Remove throw, which the outer catch wraps.
                entity.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + entity.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);
                // The reversal number comes from the original, so no sequence number is taken or
                // updated here.
                cxBillNo = entity.BizNo;
                #endregion

                #region 插入数据
                //数据库事务
                using (TransactionWrapper transactionWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // Begin before any write so that all three bill updates commit or roll
                        // back together.
                        transactionWrapper.BeginTrans();
                        int newPK = 0;

                        #region 添加会员充值数据
                        // Inserts the reversal row, then marks the original row canceled and
                        // stores the reversal number on it, always in this order within the
                        // transaction.
                        if (walletChargeObj.Insert(entity, transactionWrapper.Transaction, out newPK) == false)
                        {
                            throw new Exception("添加充值记录失败！");
                        }
                        //设置原单据的状态为“已经撤销”
                        if (walletChargeObj.UpdateBillStatus(key, ((int)BillStatus.Canceled).ToString("d"), transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新原单据的Bill_Status失败！");
                        }
                        //设置原单据的CX_BizNo
                        if (walletChargeObj.UpdateCXBizNo(key, entity.BizNo, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！");
                        }
                        #endregion

                        #region 更新会员账户余额
                        //充值到会员账户（赠送到会员账户不另外计）
                        //1、写会员账户日志
                        Member.AddAccountBookItem(
                            entity.MemberID,
                            entity.Charge_Amount,
                            entity.Charge_Date,
                            entity.Operator_Code,
                            entity.Operator_Name,
                            entity.Shop_Code,
                            entity.Shop_Name,
                            string.Format("账户充值，交易流水号：{0}", entity.BizNo),
                            systemConfig,
                            transactionWrapper.Transaction
                            );
                        #endregion

                        #region 更新会员相应的统计信息
                        // Pay_Amount is now negative, so the cumulative total drops by the
                        // original amount paid; the count then drops by one. The last consume date
                        // is left unchanged.
                        if (Member.UpdateTotalChargeAmount(entity.MemberID, entity.Pay_Amount, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新会员累计充值金额失败！");
                        }
                        if (Member.UpdateTotalChargeCount(entity.MemberID, -1, transactionWrapper.Transaction) == false)
                        {
                            throw new Exception("更新会员累计充值次数失败！");
                        }
                        #endregion

                        #region 提交事务
                        // Commit; this is the only path that returns true.
                        transactionWrapper.Complete();
                        return true;
                        #endregion
                    }
                    catch (Exception)
                    {
                        // Undoes the insert and both updates to the original row, then passes the
                        // exception on.
                        transactionWrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        transactionWrapper.Dispose();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message survives the wrap, with the method name after CODE_PATH.
                throw new Exception(CODE_PATH + "WalletCharge.CXBill(...):" + ex.Message);
            }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 获取
        /// </summary>
        public WalletChargeInfo GetEntity(int RID)
        {
            try
            {
                // Returns whatever the data layer returns; CXBill treats null or an RID of 0 as a
                // missing record.
                return this.walletChargeObj.GetEntity(RID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region GetEntityByBizNo
        /// <summary>
        /// 获取
        /// </summary>
        public WalletChargeInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Lookup by bill number, the same value Add returns as chargeBizNo and CXBill as
                // cxBillNo.
                return this.walletChargeObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntityByBizNo(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList
        /// <summary>
        /// 获取所有实体列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The filter and order text are handed to the data layer as they are.
                return this.walletChargeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获得指定页的数据列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form of the same query; the data layer interprets currPage and pageSize.
                return this.walletChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得数据列表的总个数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for the same filter, for use with the paged query.
                return this.walletChargeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得总计金额
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDonate)
        {
            try
            {
                // Both totals are filled by the data layer; when it throws, the wrapped exception
                // replaces any result.
                this.walletChargeObj.GetTotalCharges(sqlFilter, out totalCharges, out totalDonate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件获取实体列表
        /// </summary>
        public List<WalletChargeInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the same query as GetDataList and maps the resulting table to entities.
                DataTable dataList = this.walletChargeObj.GetDataList(sqlCondition, orderBy);
                return this.ConvertDataTableToEntityList(dataList);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到当前页面的数据列表
        /// </summary>
        public List<WalletChargeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged form; the mapping is the same as for the unpaged list.
                DataTable dataList = walletChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dataList);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换成List
        /// </summary>
        private List<WalletChargeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Rows are mapped in table order. An empty table gives an empty list, and a table
            // missing any named column makes the row indexer throw.
            List<WalletChargeInfo> list = new List<WalletChargeInfo>();
            WalletChargeInfo entity = null;
            for (int order = 0; order < dtb.Rows.Count; order++)
            {
                // A fresh entity for each row, so no two list items share an object.
                entity = new WalletChargeInfo();
                DataRow dr = dtb.Rows[order];
                // A column holding DBNull is skipped, so that property keeps the entity's default
                // value.
                if (dr["RID"] != System.DBNull.Value)
                {
                    entity.RID = System.Convert.ToInt32(dr["RID"]);
                }
                if (dr["CardNo"] != System.DBNull.Value)
                {
                    entity.CardNo = dr["CardNo"].ToString();
                }
                if (dr["MemberID"] != System.DBNull.Value)
                {
                    entity.MemberID = dr["MemberID"].ToString();
                }
                if (dr["Name"] != System.DBNull.Value)
                {
                    entity.Name = dr["Name"].ToString();
                }
                if (dr["Sex"] != System.DBNull.Value)
                {
                    entity.Sex = dr["Sex"].ToString();
                }
                if (dr["MobileNo"] != System.DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["BizNo"] != System.DBNull.Value)
                {
                    entity.BizNo = dr["BizNo"].ToString();
                }
                if (dr["Charge_Date"] != System.DBNull.Value)
                {
                    // Date and money columns are converted with Convert, so the stored values must
                    // convert to DateTime and decimal.
                    entity.Charge_Date = System.Convert.ToDateTime(dr["Charge_Date"]);
                }
                if (dr["Operator_Code"] != System.DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != System.DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["PayType_Code"] != System.DBNull.Value)
                {
                    entity.PayType_Code = dr["PayType_Code"].ToString();
                }
                if (dr["PayType_Name"] != System.DBNull.Value)
                {
                    entity.PayType_Name = dr["PayType_Name"].ToString();
                }
                if (dr["Pay_Amount"] != System.DBNull.Value)
                {
                    entity.Pay_Amount = System.Convert.ToDecimal(dr["Pay_Amount"]);
                }
                if (dr["Charge_Type"] != System.DBNull.Value)
                {
                    entity.Charge_Type = dr["Charge_Type"].ToString();
                }
                if (dr["Donate_Amount"] != System.DBNull.Value)
                {
                    entity.Donate_Amount = System.Convert.ToDecimal(dr["Donate_Amount"]);
                }
                if (dr["Charge_Amount"] != System.DBNull.Value)
                {
                    entity.Charge_Amount = System.Convert.ToDecimal(dr["Charge_Amount"]);
                }
                if (dr["Remark"] != System.DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                if (dr["Bill_Status"] != System.DBNull.Value)
                {
                    entity.Bill_Status = dr["Bill_Status"].ToString();
                }
                if (dr["Bill_Type"] != System.DBNull.Value)
                {
                    entity.Bill_Type = dr["Bill_Type"].ToString();
                }
                if (dr["BCX_BizNo"] != System.DBNull.Value)
                {
                    entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
                }
                if (dr["CX_BizNo"] != System.DBNull.Value)
                {
                    entity.CX_BizNo = dr["CX_BizNo"].ToString();
                }
                if (dr["Settle_Account_Flag"] != System.DBNull.Value)
                {
                    entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
                }
                if (dr["Payonline_OrderNo"] != System.DBNull.Value)
                {
                    entity.Payonline_OrderNo = dr["Payonline_OrderNo"].ToString();
                }
                // Every row is added, including rows whose columns were all DBNull.
                list.Add(entity);
            }
            return list;
        }
        #endregion
    }
}
