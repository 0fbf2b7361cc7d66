/*
 * Handles stored-value wallet top-ups for members. It checks the member and account, writes the
 * charge bill, posts the amount to the member's account book and running charge total, and
 * reverses a bill by writing a negative copy of it. Add and CXBill run all their checks first and
 * return false with errorMsg when a rule fails. After that, they do every write inside one
 * TransactionWrapper, so a failing step rolls all the writes back. Reads and lists pass straight
 * to the data-access object held in walletChargeObj, and list results are mapped row by row into
 * WalletChargeInfo entities. Every public method rewraps exceptions with CODE_PATH in front of the
 * message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Charge;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
namespace PRINENOR.Modules.ObneVel.Core.Business.Charge
{
    /// <summary>
    /// BPET:会员储值业务逻辑类
    /// 备    注：基于BizProcessEntityFramework（BPET）框架设计而成
    /// </summary>
    public class WalletCharge
    {
        #region 构造方法
        /// <summary>
        /// Prefix for every wrapped exception message. A message reads CODE_PATH, then the class
        /// and method, then the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.WalletCharge.";
        /// <summary>
        /// Data-access object that runs the SQL for charge bills. It is created once in the
        /// constructor and shared by every method, including inside the transactions, where its
        /// calls get wrapper.Transaction.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Charge.WalletCharge walletChargeObj;
        /// <summary>
        /// MemberWalletCharge构造方法
        /// </summary>
        public WalletCharge()
        {
            walletChargeObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Charge.WalletCharge();
        }
        #endregion

        #region 添加信息方法
        /// <summary>
        /// 新增充值信息
        /// </summary>
        /// <param name="entity">充值信息实体</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="chargeBizNo">充值单号</param>
        /// <param name="errorMsg">提示消息</param>
        /// <param name="args">0：操作者Code</param>
        /// <param name="args">1：操作者Name</param>
        /// <param name="args">2：登录的店铺Code</param>
        /// <param name="args">3：登录的店铺Name</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool Add(WalletChargeInfo entity, SystemConfig systemConfig, out string chargeBizNo, out string errorMsg,params object[] args)
        {
            // chargeBizNo stays null on every false return. errorMsg is set only on those returns
            // and stays null on success.
            chargeBizNo = null;
            errorMsg = null;
            try
            {
                //判断会员是否存在，其状态是否异常，账户余额是否异常
                Member memberObj=new Member();
                // A null entity and an entity with an empty MemberID are both treated as a missing
                // member.
                MemberBasicInfo memberBasicInfo=memberObj.GetEntity(entity.MemberID);
                if (memberBasicInfo == null || string.IsNullOrEmpty(memberBasicInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + entity.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }
                // Status is stored as the enum's numeric value in text form, so the enum is turned
                // into an int and then into its decimal string before the compare. A frozen member
                // cannot be charged.
                string status = memberBasicInfo.Status;
                //判断会员当前状态是否已经挂失
                if (status == Convert.ToInt32(MemberStatus.Freezed).ToString("d"))
                {
                    errorMsg = "该会员已经挂失，不能充值！";
                    return false;
                }
                //判断账户信息是否异常
                MemberAccountGuard accountGuard = new MemberAccountGuard();
                // The guard gets the stored balance together with its verification code and the
                // system config. A false result refuses the charge before anything is written.
                bool checkResult = accountGuard.CheckAccountBalance(entity.MemberID, memberBasicInfo.Account_Balance,
                    memberBasicInfo.AccountBalance_Verification_Code, systemConfig);
                if (!checkResult)
                {
                    errorMsg = "该会员账户余额异常，暂时不能充值！";
                    return false;
                }
                //生成单据号
                entity.BizNo = BizTransactionBillNoCreator.GetNewBillNo(entity.Shop_Code, Enums.BizTransactionType.WALLET_CHARGE, systemConfig);
                
                // Every write below gets wrapper.Transaction, so the bill row, account book entry,
                // charge total and sequence number commit or roll back together.
                using (TransactionWrapper wrapper = new TransactionWrapper())
                {
                    try
                    {
                        wrapper.BeginTrans();
                        int billRid = 0;
                        //添加充值单记录
                        entity.Bill_Status = Convert.ToInt32( BillStatus.Normal).ToString("d");
                        entity.Bill_Type = Convert.ToInt32(BillType.NormalBill).ToString("d");
                        entity.BCX_BizNo = "";
                        entity.CX_BizNo = "";
                        //插入记录
                        if (!walletChargeObj.Insert(entity, wrapper.Transaction, out billRid))
                        {
                            throw new Exception("添加充值记录失败！");
                        }
                        chargeBizNo = entity.BizNo;
                        //添加会员账户账簿记录
                        MemberAccountBook memberAccountBookObj = new MemberAccountBook();
                        // The account book is credited with Charge_Amount, while the member's
                        // running total below grows by Pay_Amount. With Pay_Amount 100 and
                        // Charge_Amount 120, the book entry is 120 and the total rises by 100.
                        // Donate_Amount is passed to neither call.
                        memberAccountBookObj.Add(entity.MemberID, entity.Charge_Amount, entity.Charge_Date, entity.Operator_Code, entity.Operator_Name, entity.Shop_Code, entity.Shop_Name,
                            "充值，充值单号：" + entity.BizNo, systemConfig,wrapper.Transaction);

                        //更新累计充值
                        if (!memberObj.UpdateTotalChargeAmount(entity.MemberID, entity.Pay_Amount,wrapper.Transaction))
                        {
                            throw new Exception("更新会员累计充值金额失败！"); 
                        }
                        //更新单据序号
                        if (!BizTransactionBillNoCreator.UpdateSequenceNo(entity.Shop_Code, Enums.BizTransactionType.WALLET_CHARGE, wrapper.Transaction))
                        {
                            throw new Exception("更新单据序号失败！");
                        }
                        
                        // Complete is the commit point. Any throw before it reaches the catch,
                        // which rolls back and rethrows to the outer handler.
                        wrapper.Complete();
                        return true;
                    }
                    catch (Exception) 
                    {
                        wrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Rule failures return false with errorMsg, but any exception surfaces here as a
                // new Exception that carries only the prefixed message. The original is not
                // attached as inner exception, so its type and stack trace are lost.
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 作废充值单
        /// <summary>
        /// 作废充值单：其作废方式是插入与作废的单据金额相同，但金额为负数的记录。
        /// 同时将原单据的单据状态设置为已撤销；并且在原单据的记录上补充该负数单据的单据号信息。
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="operatorCode">当前操作员Code</param>
        /// <param name="operatorName">当前操作员姓名</param>
        /// <param name="shopCode">当前店铺Code</param>
        /// <param name="reason">撤单原因</param>
        /// <param name="systemConfig">系统配置信息</param>
        /// <param name="cxBillNo">作废的单据的负数单据单据号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool CXBill(int key, string operatorCode, string operatorName,string shopCode, string reason, SystemConfig systemConfig,
            out string cxBillNo, out string errorMsg, params object[] args)
        {
            // cxBillNo stays null on every false return and is set only once all checks pass.
            cxBillNo = null; 
            errorMsg = null;
            try
            {
                // The bill is loaded by its RID. A null result or an RID of 0 is treated as no
                // such row.
                WalletChargeInfo walletChargeInfo = GetEntity(key);
                if (walletChargeInfo==null || walletChargeInfo.RID==0)
                {
                    errorMsg = "该记录不存在或已经删除！";
                    return false;
                }
                // A bill already marked Canceled is refused. A bill whose type is CXBill has
                // normal status, so it is refused by its type below.
                if (walletChargeInfo.Bill_Status == Convert.ToInt32(BillStatus.Canceled).ToString("d"))
                {
                    errorMsg = "该单已经撤销过，不能再次撤销！";
                    return false;
                }
                if (walletChargeInfo.Bill_Type == Convert.ToInt32(BillType.CXBill).ToString("d"))
                {
                    errorMsg = "该单是撤销单，不能撤销！";
                    return false;
                }
                //判断是否是同店撤单
                if (shopCode != walletChargeInfo.Shop_Code)
                {
                    errorMsg = "不能跨店撤单！";
                    return false;
                }
                //判断会员是否存在，账户余额是否足够、是否异常
                Member memberObj = new Member();
                MemberBasicInfo memberBasicInfo = memberObj.GetEntity(walletChargeInfo.MemberID);
                if (memberBasicInfo == null || string.IsNullOrEmpty(memberBasicInfo.MemberID))
                {
                    errorMsg = "MemberID为“" + walletChargeInfo.MemberID + "”的会员不存在或已丢失！";
                    return false;
                }
                // The reversal takes the full Charge_Amount back out of the wallet, so the current
                // balance must cover it. A balance of 50.00 against a bill of 80.00 is refused,
                // and both figures appear in the message with two decimals.
                if (memberBasicInfo.Account_Balance<walletChargeInfo.Charge_Amount)
                {
                    errorMsg = "会员账户余额不足，无法撤单！ \n注：会员账户当前余额为：" + memberBasicInfo.Account_Balance.ToString("F2")
                        + "，撤单需要从会员账户中扣除：" + walletChargeInfo.Charge_Amount.ToString("F2");
                    return false;
                }
                //判断账户信息是否异常
                MemberAccountGuard accountGuard = new MemberAccountGuard();
                // Same balance verification as in Add, run after the sufficiency check and before
                // any write.
                bool checkResult = accountGuard.CheckAccountBalance(walletChargeInfo.MemberID, memberBasicInfo.Account_Balance,
                    memberBasicInfo.AccountBalance_Verification_Code, systemConfig);
                if (!checkResult)
                {
                    errorMsg = "该会员账户余额异常，暂时不能撤单！";
                    return false;
                }

               
                //构建负数充值单记录
                walletChargeInfo.Charge_Amount = walletChargeInfo.Charge_Amount * (-1);//充值金额取负
                walletChargeInfo.Donate_Amount = walletChargeInfo.Donate_Amount * (-1);//赠送金额取负
                walletChargeInfo.Pay_Amount = walletChargeInfo.Pay_Amount * (-1);//实付金额取负
                walletChargeInfo.Bill_Status = Convert.ToInt32(BillStatus.Normal).ToString("d");
                walletChargeInfo.Bill_Type = Convert.ToInt32(BillType.CXBill).ToString("d");
                // The reversal is dated with the current local time, stamped with the current
                // operator, carries the reason as its remark and starts as not settled, whatever
                // the original's settle flag was.
                walletChargeInfo.Charge_Date = DateTime.Now;
                walletChargeInfo.Operator_Code = operatorCode;
                walletChargeInfo.Operator_Name = operatorName;
                walletChargeInfo.Remark = reason;
                walletChargeInfo.Settle_Account_Flag = Convert.ToInt32(OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                // BCX_BizNo on the negative bill points back to the original number. The new
                // number swaps the normal prefix for the reversal prefix by cutting as many
                // leading characters as NormalBillNo_Prefix has, so with prefixes AB and CD,
                // AB0001 becomes CD0001. The cut goes by length only, and a number shorter than
                // the prefix makes Remove throw ArgumentOutOfRangeException.
                walletChargeInfo.BCX_BizNo = walletChargeInfo.BizNo;
                walletChargeInfo.BizNo = systemConfig.BizConfigInfo.CXBillNo_Prefix + walletChargeInfo.BCX_BizNo.Remove(0, systemConfig.BizConfigInfo.NormalBillNo_Prefix.Length);

                cxBillNo = walletChargeInfo.BizNo;

                // All writes share wrapper.Transaction, so the negative bill, the original's
                // Canceled status and link, the account book entry and the charge total change
                // commit or roll back as one. No sequence number is advanced, since the reversal
                // number is derived from the original's.
                using (TransactionWrapper wrapper = new TransactionWrapper())
                {
                    try
                    {
                        wrapper.BeginTrans();
                        int billRid = 0;
                        //插入负数充值单记录
                        if (!walletChargeObj.Insert(walletChargeInfo, wrapper.Transaction, out billRid))
                        {
                            throw new Exception("添加充值记录失败！");
                        }
                        //将原单据的状态修改为Canceled
                        if (!walletChargeObj.UpdateBillStatus(key,Convert.ToInt32(BillStatus.Canceled).ToString("d"), wrapper.Transaction))
                        {
                            throw new Exception("更新原单据的Bill_Status失败！");
                        }
                        //补填CX_BizNo
                        if (!walletChargeObj.UpdateCXBizNo(key, walletChargeInfo.BizNo, wrapper.Transaction))
                        {
                            throw new Exception("更新原单据的CX_BizNo失败！"); 
                        }

                        //添加会员账户账簿记录
                        MemberAccountBook memberAccountBookObj = new MemberAccountBook();
                        // Charge_Amount is now negative, so this entry takes the amount back out
                        // of the wallet. The memo uses the top-up wording but carries the reversal
                        // number.
                        memberAccountBookObj.Add(walletChargeInfo.MemberID, walletChargeInfo.Charge_Amount, walletChargeInfo.Charge_Date, walletChargeInfo.Operator_Code, walletChargeInfo.Operator_Name, walletChargeInfo.Shop_Code, walletChargeInfo.Shop_Name,
                            "充值，充值单号：" + walletChargeInfo.BizNo, systemConfig, wrapper.Transaction);

                        //更新累计充值
                        if (!memberObj.UpdateTotalChargeAmount(walletChargeInfo.MemberID, walletChargeInfo.Pay_Amount, wrapper.Transaction))
                        {
                            throw new Exception("更新会员累计充值金额失败！");
                        }
                      
                        wrapper.Complete();
                        return true;
                    }
                    catch (Exception)
                    {
                        wrapper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wrapper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.Add(...):" + ex.Message);
            }
        }
        #endregion

        #region 得到实体方法
        /// <summary>
        /// 通过主键得到会员充值信息实体
        /// </summary>
        /// <param name="RID">主键</param>
        /// <returns>实体对象</returns>
        public WalletChargeInfo GetEntity(int RID)
        {
            try
            {
                // The result goes back unchanged, including whatever the data access returns for
                // an unknown RID. CXBill relies on it being null or having RID 0 in that case.
                return walletChargeObj.GetEntity(RID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 通过单据号得到会员充值信息实体
        /// </summary>
        /// <param name="bizNo">充值单据号</param>
        /// <returns></returns>
        public WalletChargeInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Lookup by bill number instead of RID. No checks are done here, only exception
                // rewrapping.
                return walletChargeObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetEntityByBizNo(...):" + ex.Message);
            }
        }
        #endregion

        #region 得到充值记录列表方法

        /// <summary>
        /// 得到会员充值信息记录列表
        /// </summary>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are handed to the data access as raw SQL fragments, so
                // callers must escape any values in them themselves, as
                // ChargeItemCategoryDict.Delete does.
                return walletChargeObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到会员充值信息记录列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged variant. Page numbering and bounds are left to the data access.
                return walletChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取记录条数方法
        /// <summary>
        /// 获取会员充值信息记录条数
        /// </summary>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <returns>记录条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter fragment as GetDataList, so the two can be used together
                // to work out a page count.
                return walletChargeObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员充值信息合计
        /// </summary>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="totalCharges">充值总额</param>
        /// <param name="totalDonate">赠送总额</param>
        public void GetTotalCharges(string sqlFilter,out decimal totalCharges,out decimal totalDonate)
        {
            try
            {
                // Both totals come back through out parameters filled by the data access. If it
                // throws, the exception is rewrapped and no totals reach the caller.
                walletChargeObj.GetTotalCharges(sqlFilter, out totalCharges, out totalDonate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取对象列表方法
        /// <summary>
        /// 获取会员充值信息表
        /// </summary>
        /// <param name="sqlCondition">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>List</returns>
        public List<WalletChargeInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // The full unpaged result is converted into entities.
                DataTable dtb = walletChargeObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员充值信息列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="sqlFilter">SQL条件过滤语句，不带Where</param>
        /// <param name="orderBy">排序语句，不带OrderBy</param>
        /// <returns>List</returns>
        public List<WalletChargeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the requested page is converted.
                DataTable dtb = walletChargeObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "WalletCharge.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region 数据转换方法
        /// <summary>
        /// DataTable数据转换成EntityList
        /// </summary>
        /// <param name="dtb">DataTable</param>
        /// <returns>EntityList对象列表</returns>
        private List<WalletChargeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row, in row order, and an empty table gives an empty list.
            // Every listed column must exist in the table, because a missing one makes the DataRow
            // indexer throw. A DBNull value just leaves that property at its default.
            List<WalletChargeInfo> modulesList = new List<WalletChargeInfo>();
            WalletChargeInfo modulesInfo = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                modulesInfo = new WalletChargeInfo();
                DataRow row = dtb.Rows[i];

                // Id, amount and date columns go through Convert, which accepts whatever boxed
                // type the provider returns. Status, type and flag columns stay strings, matching
                // how Add and CXBill compare them with enum numbers in text form.
                if (row["RID"]!= System.DBNull.Value) modulesInfo.RID = Convert.ToInt32(row["RID"]);
                if (row["CardNo"] != System.DBNull.Value) modulesInfo.CardNo = row["CardNo"].ToString();
                if (row["MemberID"]!= System.DBNull.Value) modulesInfo.MemberID = row["MemberID"].ToString();
                if (row["Name"]!= System.DBNull.Value) modulesInfo.Name = row["Name"].ToString();
                if (row["Sex"]!= System.DBNull.Value) modulesInfo.Sex = row["Sex"].ToString();
                if (row["MobileNo"]!= System.DBNull.Value) modulesInfo.MobileNo = row["MobileNo"].ToString();
                if (row["BizNo"]!= System.DBNull.Value) modulesInfo.BizNo = row["BizNo"].ToString();
                if (row["Charge_Date"]!= System.DBNull.Value) modulesInfo.Charge_Date = Convert.ToDateTime(row["Charge_Date"]);
                if (row["Operator_Code"]!= System.DBNull.Value) modulesInfo.Operator_Code = row["Operator_Code"].ToString();
                if (row["Operator_Name"]!= System.DBNull.Value) modulesInfo.Operator_Name = row["Operator_Name"].ToString();
                if (row["Shop_Code"]!= System.DBNull.Value) modulesInfo.Shop_Code = row["Shop_Code"].ToString();
                if (row["PayType_Code"]!= System.DBNull.Value) modulesInfo.PayType_Code = row["PayType_Code"].ToString();
                if (row["PayType_Name"]!= System.DBNull.Value) modulesInfo.PayType_Name = row["PayType_Name"].ToString();
                if (row["Pay_Amount"]!= System.DBNull.Value) modulesInfo.Pay_Amount = Convert.ToDecimal( row["Pay_Amount"]);
                if (row["Charge_Type"]!= System.DBNull.Value) modulesInfo.Charge_Type = row["Charge_Type"].ToString();
                if (row["Donate_Amount"]!= System.DBNull.Value) modulesInfo.Donate_Amount = Convert.ToDecimal( row["Donate_Amount"]);
                if (row["Charge_Amount"]!= System.DBNull.Value) modulesInfo.Charge_Amount = Convert.ToDecimal( row["Charge_Amount"]);
                if (row["Remark"]!= System.DBNull.Value) modulesInfo.Remark = row["Remark"].ToString();
                if (row["Bill_Status"]!= System.DBNull.Value) modulesInfo.Bill_Status = row["Bill_Status"].ToString();
                if (row["Bill_Type"] != System.DBNull.Value) modulesInfo.Bill_Type = row["Bill_Type"].ToString();
                if (row["BCX_BizNo"] != System.DBNull.Value) modulesInfo.BCX_BizNo = row["BCX_BizNo"].ToString();
                if (row["CX_BizNo"] != System.DBNull.Value) modulesInfo.CX_BizNo = row["CX_BizNo"].ToString();
                if (row["Settle_Account_Flag"]!= System.DBNull.Value) modulesInfo.Settle_Account_Flag = row["Settle_Account_Flag"].ToString();

                modulesList.Add(modulesInfo);
            }
            return modulesList;
        }
        #endregion
    }
}
